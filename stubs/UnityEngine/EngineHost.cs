// Part of the engine stand-in: what the engine's player loop does, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the stand-in engine (not part of Unity's API).
    /// step(): one frame: pending Starts, then Updates, then LeanTween's delayed calls and tweens
    /// (each finishes on the step after it was made), then the Destroys of the frame.
    /// reset(): destroys every object of the scene at once and drops pending tweens and destroys.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> lifecycleMethods = new Dictionary<(Type, string), MethodInfo>();

        public static void step()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb && mb.enabledCalled && !mb.started)
                {
                    mb.started = true;
                    callLifecycle(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb && mb.enabledCalled && mb.started) callLifecycle(mb, "Update");
            }
            LeanTween.step();
            while (pendingDestroys.Count > 0)
            {
                List<Object> due = pendingDestroys.ToList();
                pendingDestroys.Clear();
                foreach (Object obj in due) Object.DestroyImmediate(obj);
            }
        }

        public static void reset()
        {
            foreach (GameObject root in roots.ToList()) Object.DestroyImmediate(root);
            pendingDestroys.Clear();
            LeanTween.reset();
        }

        internal static void callLifecycle(Component c, string method)
        {
            Type type = c.GetType();
            if (!lifecycleMethods.TryGetValue((type, method), out MethodInfo mi))
            {
                for (Type t = type; mi == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                lifecycleMethods[(type, method)] = mi;
            }
            if (mi == null) return;
            try
            {
                // A lifecycle method declared to return IEnumerator is only called here, so an
                // iterator body such as a Start coroutine never runs, whereas Unity runs a Start
                // that returns IEnumerator as a coroutine.
                mi.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Awake (once) and OnEnable, as when the component's object becomes active.</summary>
        internal static void activateComponent(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                callLifecycle(c, "Awake");
            }
            if (c.isEnabled && !c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enabledCalled = true;
                callLifecycle(c, "OnEnable");
            }
        }

        internal static void activationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) activate(go);
            else deactivate(go);
        }

        private static void activate(GameObject go)
        {
            foreach (Component c in go.components.ToList()) activateComponent(c);
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeInHierarchy) activate(child.gameObject);
            }
        }

        internal static void deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c.enabledCalled)
                {
                    c.enabledCalled = false;
                    callLifecycle(c, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) deactivate(child.gameObject);
            }
        }

        /// <summary>Object.Instantiate: a copy of the whole hierarchy with its serialized fields.</summary>
        internal static Object clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(), 0);
                // The copy of an object that is neither a GameObject nor a Component keeps the
                // original's name unchanged here, whereas Unity's Instantiate appends "(Clone)" to
                // it as it does for GameObjects.
                copy.name = original.name;
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = cloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                copyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            root.name = source.name + "(Clone)";
            if (parent == null) roots.Add(root);
            else
            {
                root.transform.attachTo(parent);
            }
            if (parent == null || worldPositionStays)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            if (root.activeInHierarchy) activate(root);
            return map[original];
        }

        private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.attach(copy);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = cloneTree(child.gameObject, map);
                childCopy.transform.attachTo(copy.transform);
            }
            return copy;
        }

        /// <summary>Serialized fields left null get what Unity's serializer gives a new component: "", empty lists, new instances.</summary>
        internal static void fillSerializedDefaults(Component c)
        {
            copyFields(c, c, c.GetType(), new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
        }

        private static bool isSerializedType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && isSerializedType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return isSerializedType(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        private static void copyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !isSerializedType(f.FieldType)) continue;
                    f.SetValue(to, copyValue(f.GetValue(from), f.FieldType, map, depth));
                }
            }
        }

        /// <summary>A serialized value as Unity's serializer would bring it back (nulls of strings, lists and classes come back empty).</summary>
        private static object copyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return value != null && map.TryGetValue((Object)value, out Object mapped) ? mapped : value;
            }
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Namespace == "UnityEngine")) return value;
            if (type == typeof(string)) return value ?? "";
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(value?.GetType() ?? type, true);
                foreach (KeyValuePair<Object, string> call in ((UnityEventBase)value)?.persistentCalls ?? copy.persistentCalls)
                {
                    copy.persistentCalls.Add(new KeyValuePair<Object, string>(map.TryGetValue(call.Key, out Object target) ? target : call.Key, call.Value));
                }
                return copy;
            }
            if (type.IsArray)
            {
                Array source = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(copyValue(source.GetValue(i), type.GetElementType(), map, depth), i);
                return copy;
            }
            if (type.IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(type);
                if (value != null)
                {
                    foreach (object item in (IList)value) list.Add(copyValue(item, type.GetGenericArguments()[0], map, depth));
                }
                return list;
            }
            if (depth >= 10) return null;
            object result = Activator.CreateInstance(type, true);
            if (value != null) copyFields(value, result, type, map, depth + 1);
            return result;
        }
    }
}
