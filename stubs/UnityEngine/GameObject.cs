// Stand-in for the Unity engine (UnityEngine.GameObject): components, active state, tags and layers, Find,
// placeholders (objects made up for scene content that is not written).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isAsset; // a prefab template from Resources: never in the scene, no lifecycle
        bool active = true;
        Transform tr;

        public bool isPlaceholder { get; set; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, false, null)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset, Transform parent, bool rect = false)
        {
            this.name = name;
            isAsset = asset;
            tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            if (parent != null) tr.SetParent(parent, false);
            if (!asset) Engine.Register(this);
        }

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = tr;
            t.go = this;
            t.TakeOver(old);
            components[components.IndexOf(old)] = t;
            tr = t;
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !isAsset && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Always the active scene in this stub; in Unity it is the scene that holds the object,
        /// which need not be the active one.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        internal void SetActiveRaw(bool value) { active = value; }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return AddComponentNoAwake(type);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (need != null && FindComponent(need) == null && !need.IsAbstract) AddComponent(need);
            Component c = AddComponentNoAwake(type);
            if (isPlaceholder) Placeholders.Fill(c);
            Engine.ComponentAdded(c);
            return c;
        }
        internal Component AddComponentNoAwake(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform(new RectTransform());
                return tr;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (need != null && FindComponent(need) == null && !need.IsAbstract) AddComponentNoAwake(need);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }
        internal void RemoveComponent(Component c) { components.Remove(c); }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // On a placeholder a missing component is made up here and passed to
            // Engine.ComponentAdded; Unity's GetComponent gives null when there is none.
            Type concrete = c == null && isPlaceholder ? Placeholders.Concrete(type) : null;
            if (concrete != null)
            {
                c = AddComponentNoAwake(concrete);
                Placeholders.Fill(c);
                Engine.ComponentAdded(c);
            }
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault() ?? (isPlaceholder ? GetComponent(type) : null);
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.active) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in go.tr.children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        /// <summary>
        /// Inactive objects on the way up are searched too, where Unity passes them by.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                Component c = t.gameObject.FindComponent(type);
                if (c != null) return c;
            }
            return isPlaceholder ? GetComponent(type) : null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// includeInactive is ignored, so inactive parents always count; Unity counts them only
        /// when it is true.
        /// </summary>
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (Transform t = tr; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        /// <summary>
        /// Where Unity gives null when nothing matches, this stub may make up an object for the
        /// path through Placeholders.MakeUpPath, though not for a path that
        /// Placeholders.NamesAClone accepts.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            string first = path.Split('/')[0];
            string rest = path.Substring(first.Length).TrimStart('/');
            GameObject root = null;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.StartsWith("/") || path.Contains('/'))
                {
                    if ((name.StartsWith("/") && go.tr.parent != null) || go.name != first) continue;
                    Transform t = rest == "" ? go.tr : go.tr.FindNoMakeUp(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    root = root ?? go;
                }
                else if (go.name == name) return go;
            }
            if (Placeholders.NamesAClone(path)) return null;
            if (root != null) return root.isPlaceholder ? root.tr.Find(rest)?.gameObject : null;
            return Placeholders.MakeUpPath(path);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// When no active object has the tag, this stub may make one up and tag it, where Unity
        /// gives null; a tag that is not defined is not checked, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects()) if (go.activeInHierarchy && go.tag == tag) return go;
            GameObject made = Placeholders.MakeUpPath(tag);
            if (made != null) made.tag = tag;
            return made;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

}
