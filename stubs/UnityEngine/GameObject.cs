// Stand-in for the Unity engine: GameObject, its components, activation and the lifecycle calls
// that adding a component or activating an object makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        internal int fillDepth;
        bool _activeSelf = true;
        internal SceneManagement.Scene sceneOf;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneOf = SceneManagement.SceneManager.GetActiveScene();
            this.components.Add(new Transform { gameObject = this });
            EngineLoop.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public SceneManagement.Scene scene { get { return transform.root.gameObject.sceneOf; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_activeSelf || isAsset) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            if (type == typeof(RectTransform) && !(transform is RectTransform)) return ReplaceTransform();
            // This stub still adds a second Transform or a second component marked
            // DisallowMultipleComponent, while Unity refuses it, logs an error and returns null.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            SceneFiller.Fill(component);
            if (activeInHierarchy) EngineLoop.Activate(component);
            return component;
        }

        /// <summary>A UI object's Transform becomes a RectTransform, keeping its place and children.</summary>
        RectTransform ReplaceTransform()
        {
            var old = transform;
            var rect = new RectTransform { gameObject = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            var parent = old.parent;
            if (parent != null) parent.children[parent.children.IndexOf(old)] = rect;
            rect.SetParentDirect(parent);
            foreach (var child in old.children) { rect.children.Add(child); child.SetParentDirect(rect); }
            components[0] = rect;
            return rect;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) EngineLoop.ActivateHierarchy(this);
            else EngineLoop.DeactivateHierarchy(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { results.AddRange(GetComponentsInChildren<T>()); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.children.ToArray())
                Collect(child.gameObject, type, includeInactive, found);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            return GetComponentsInParent(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents(type));
            return found.ToArray();
        }

        /// <summary>Finds an active object by name, or by a path of names from a root ("A/B/C").</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split('/');
                return EngineLoop.AllGameObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeSelf)
                    .Select(g => FindActive(g.transform, parts, 1)).FirstOrDefault(g => g != null);
            }
            return EngineLoop.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>The active object at the rest of the path; of children with the same name, the active ones are searched.</summary>
        static GameObject FindActive(Transform t, string[] parts, int index)
        {
            if (index == parts.Length) return t.gameObject;
            foreach (Transform child in t)
                if (child.name == parts[index] && child.gameObject.activeSelf)
                {
                    var found = FindActive(child, parts, index + 1);
                    if (found != null) return found;
                }
            return null;
        }
    }
}
