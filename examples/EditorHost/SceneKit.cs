using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using JALNERO.Editors.UI.Files;

namespace EditorHost
{
    /// <summary>
    /// Builds scene objects the way a Unity scene holds them: components are added under an inactive
    /// root, their inspector references are set, and the root is activated last, so Awake and
    /// OnEnable see a wired scene.
    /// </summary>
    public static class SceneKit
    {
        public static GameObject createObject(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.SetActive(active);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A new object holding T, its engine-typed references filled with blank controls.</summary>
        public static T create<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            GameObject go = createObject(name, parent, active);
            return wire(go.AddComponent<T>());
        }

        /// <summary>
        /// Fills each unset inspector reference of an engine type (controls, GameObjects, transforms)
        /// with a blank child object, as a scene would hold it. Project types are wired by the caller.
        /// </summary>
        public static T wire<T>(T component, int depth = 2) where T : Component
        {
            if (depth == 0) return component;
            foreach (FieldInfo field in serializedFields(component.GetType()))
            {
                Type type = field.FieldType;
                if (type.Assembly != typeof(GameObject).Assembly || !typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract) continue;
                if (field.GetValue(component) as UnityEngine.Object) continue;
                GameObject child = createObject(field.Name, component.transform);
                if (type == typeof(GameObject)) field.SetValue(component, child);
                else if (type == typeof(Transform) || type == typeof(RectTransform)) field.SetValue(component, child.transform);
                else if (typeof(Component).IsAssignableFrom(type)) field.SetValue(component, wire(child.AddComponent(type), depth - 1));
                else GameObject.DestroyImmediate(child);
            }
            return component;
        }

        /// <summary>A button whose click runs onClick (a listener the scene adds at start).</summary>
        public static Button button(string name, Transform parent, UnityAction onClick)
        {
            Button button = create<Button>(name, parent);
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>A button wired in the inspector to target's handler, so clones keep it.</summary>
        public static Button button(string name, Transform parent, UnityEngine.Object target, string handler)
        {
            Button button = create<Button>(name, parent);
            button.onClick.addPersistentListener(target, handler);
            return button;
        }

        /// <summary>A hidden file box: its row template's label, and its Submit and Cancel buttons.</summary>
        public static LoadBoxController loadBox(Transform parent)
        {
            LoadBoxController box = create<LoadBoxController>("LoadBoxController", parent, false);
            create<TextMeshProUGUI>("Label", box.fileItemTemplate.transform);
            button("Submit", box.transform, box.submit);
            button("Cancel", box.transform, box.cancel);
            return box;
        }

        /// <summary>A hidden row template holding T, for lists that clone their rows from it.</summary>
        public static GameObject template<T>(string name, Transform parent) where T : Component
        {
            T row = create<T>(name, parent, false);
            return row.gameObject;
        }

        static FieldInfo[] serializedFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)).ToArray();
        }
    }
}
