// Part of the engine stand-in: objects, game objects, components, transforms, lifecycle and cloning.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (b is null) return a.destroyed;
            if (a is null) return b.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Takes effect at the end of the current frame (the next EngineHost.step).</summary>
        public static void Destroy(Object obj)
        {
            if (obj && !EngineHost.pendingDestroys.Contains(obj)) EngineHost.pendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.destroyNow();
            else if (obj is Component c)
            {
                // A Transform is skipped without a message here, while Unity refuses to destroy it
                // and logs an error.
                if (!(c is Transform)) c.destroyNow();
            }
            else obj.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineHost.clone(original, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EngineHost.clone(original, parent, false);
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return findAll(typeof(T)).Cast<T>().ToArray(); }

        /// <summary>Components of the type on active objects of the scene.</summary>
        private static Object[] findAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject root in EngineHost.roots.ToList())
            {
                foreach (GameObject go in root.selfAndDescendants())
                {
                    if (!go.activeInHierarchy) continue;
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, while in Unity a plain new
            // GameObject has a plain Transform.
            RectTransform rt = new RectTransform();
            rt.attach(this);
            if (inScene) EngineHost.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineHost.activationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Runs Awake, then OnEnable, at once when the object is active.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            EngineHost.fillSerializedDefaults(c);
            c.attach(this);
            if (activeInHierarchy) EngineHost.activateComponent(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            // As in Unity, the object itself is searched even when inactive.
            return selfAndDescendants().Where(g => includeInactive || g == this || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        internal IEnumerable<GameObject> selfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject go in child.gameObject.selfAndDescendants()) yield return go;
            }
        }

        internal void destroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) EngineHost.deactivate(this);
            foreach (GameObject go in selfAndDescendants().Reverse().ToList())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (c.awoken) EngineHost.callLifecycle(c, "OnDestroy");
                    c.destroyed = true;
                    EngineHost.behaviours.Remove(c as MonoBehaviour);
                }
                go.destroyed = true;
            }
            transform.detach();
        }
    }

    public class Component : Object
    {
        private GameObject owner;
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        internal virtual void attach(GameObject go)
        {
            owner = go;
            go.components.Add(this);
            if (this is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
        }

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        internal virtual bool isEnabled { get { return true; } }

        internal void destroyNow()
        {
            if (destroyed) return;
            if (enabledCalled)
            {
                enabledCalled = false;
                EngineHost.callLifecycle(this, "OnDisable");
            }
            if (awoken) EngineHost.callLifecycle(this, "OnDestroy");
            destroyed = true;
            owner.components.Remove(this);
            EngineHost.behaviours.Remove(this as MonoBehaviour);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        internal override bool isEnabled { get { return m_Enabled; } }

        /// <summary>Runs OnEnable/OnDisable when the object is active.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!gameObject.activeInHierarchy) return;
                if (value) EngineHost.activateComponent(this);
                else if (enabledCalled)
                {
                    enabledCalled = false;
                    EngineHost.callLifecycle(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public int childCount { get { return children.Count; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
            return new Vector3(v.x / m_LocalScale.x, v.y / m_LocalScale.y, v.z / m_LocalScale.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Moves the object under p (null: to the scene root), last among its new siblings; its own parent changes nothing.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool was = gameObject.activeInHierarchy;
            if (p == parentTransform && p != null) return;
            detach();
            parentTransform = p;
            if (p == null) EngineHost.roots.Add(gameObject);
            else p.children.Add(this);
            // Only position and rotation are kept here; Unity also changes localScale so that the
            // world scale stays the same.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            EngineHost.activationChanged(gameObject, was);
        }

        /// <summary>Puts this under p, keeping local values, without lifecycle calls (for clones being built).</summary>
        internal void attachTo(Transform p)
        {
            parentTransform = p;
            p.children.Add(this);
        }

        internal void detach()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineHost.roots.Remove(gameObject);
            parentTransform = null;
        }

        public void SetAsLastSibling()
        {
            // At the scene root this stub leaves the order as it is, while Unity moves a root
            // object to the end of the scene's root list.
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        /// <summary>
        /// A root object always gives 0 in this stub, while Unity returns its index among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        /// <summary>The size around the pivot, in local space (anchors are not modelled).</summary>
        public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
