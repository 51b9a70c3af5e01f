// Stand-in for the Unity engine: UnityEngine.GameObject, a named holder of components in a
// transform hierarchy. Components added to an active object in a running scene get Awake and
// OnEnable at once; objects that are part of a prefab asset (Engine.Prefab) run no lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal SceneData sceneData;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneData = SceneManager.SceneForNewObject();
            Engine.Register(this);
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                var parent = transform.parent;
                return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public Scene scene
        {
            get { return new Scene(transform.root.gameObject.sceneData); }
        }

        /// <summary>Active in its hierarchy and part of a running scene (not a prefab asset).</summary>
        internal bool IsRunning
        {
            get { return !destroyed && activeInHierarchy && !transform.root.gameObject.isAsset; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            // The object's name is copied once, at attach time, so the component keeps the old
            // name if the object is renamed later, while in Unity a component's name always reads
            // its GameObject's current name.
            component.name = name;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                return ReplaceTransform();
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var type in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (type != null && GetComponent(type) == null)
                    {
                        AddComponent(type);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            Engine.Refresh(component);
            return component;
        }

        private RectTransform ReplaceTransform()
        {
            if (transform is RectTransform existing)
            {
                return existing;
            }
            var old = transform;
            var rect = new RectTransform();
            rect.gameObject = this;
            rect.name = name;
            rect.CopyFrom(old);
            components[0] = rect;
            old.destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.children.ToList())
            {
                Collect(child.gameObject, type, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentsInParent<T>().FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split('/');
                var root = Engine.LiveObjects().FirstOrDefault(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]);
                var found = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
                return parts.Length == 1 ? root : found == null || !found.gameObject.activeInHierarchy ? null : found.gameObject;
            }
            return Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
    }
}
