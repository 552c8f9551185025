// Stand-in for the Unity engine: placeholders for scene content and art that are not written. Under an object the
// host marks as a placeholder, missing children and components are made up on demand, and a made-up component's
// null serialized fields get blank placeholders.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        static int depth;

        // Only Instantiate gives "(Clone)" names, and code tests those for existence: never made up.
        internal static bool NamesAClone(string path) { return path.Split('/').Any(p => p.EndsWith("(Clone)")); }

        internal static Transform MakeChild(Transform parent, string name)
        {
            var go = new GameObject(name, parent.gameObject.isAsset, parent, parent is RectTransform);
            go.isPlaceholder = true;
            return go.transform;
        }

        // GameObject.Find of a name or path nobody made: made up under the first placeholder root, if there is one.
        internal static GameObject MakeUpPath(string path)
        {
            GameObject root = Engine.LiveObjects().FirstOrDefault(g => g.isPlaceholder && g.transform.parent == null && g.activeInHierarchy);
            return root == null || NamesAClone(path) ? null : root.transform.Find(path).gameObject;
        }

        internal static void Fill(Component c)
        {
            if (depth > 2) return;
            depth++;
            try
            {
                if (c.transform.parent == null) FromSceneData(c);
                foreach (FieldInfo f in Engine.Fields(c.GetType()))
                {
                    if (!Engine.IsSerialized(f)) continue;
                    object v = f.GetValue(c);
                    if (v is Object o ? o != null : v != null) continue;
                    object blank = Blank(f.FieldType, f.Name, c.transform);
                    if (blank != null) f.SetValue(c, blank);
                }
            }
            finally { depth--; }
        }

        // The content a scene file holds for a component on a root (its serialized values and the objects they name):
        // a prefab "Scenes/<component type name>" whose root (inactive) has that component. Its set values go to the
        // component and its children under the component's object.
        static void FromSceneData(Component c)
        {
            var template = Resources.LoadFile("Scenes/" + c.GetType().Name, typeof(GameObject)) as GameObject;
            if (template == null) return;
            var copy = (GameObject)Object.Instantiate(template);
            Component values = copy.GetComponent(c.GetType());
            if (values != null)
                foreach (FieldInfo f in Engine.Fields(c.GetType()))
                {
                    if (!Engine.IsSerialized(f)) continue;
                    object v = f.GetValue(values);
                    if (v is Object o ? o != null : v != null) f.SetValue(c, v);
                }
            while (copy.transform.childCount > 0) copy.transform.GetChild(0).SetParent(c.transform, false);
            Object.DestroyImmediate(copy);
        }

        static object Blank(Type type, string name, Transform owner)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                return Activator.CreateInstance(type);
            if (type == typeof(GameObject)) return MakeChild(owner, name).gameObject;
            if (typeof(Component).IsAssignableFrom(type))
            {
                Type concrete = Concrete(type);
                if (concrete == null) return null;
                Transform child = MakeChild(owner, name);
                if (typeof(Transform).IsAssignableFrom(concrete))
                {
                    if (concrete == typeof(RectTransform)) child.gameObject.AddComponent<RectTransform>();
                    return child.gameObject.transform;
                }
                return child.gameObject.GetComponent(concrete);
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Blank(type, name);
            if (!type.IsValueType && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return null;
        }

        // A concrete type to make for a field of an abstract component type (Collider, Renderer, Graphic, ...).
        internal static Type Concrete(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                return null;
            Type preferred = new[] { "UnityEngine.BoxCollider", "UnityEngine.MeshRenderer", "UnityEngine.UI.Image" }
                .Select(n => typeof(Component).Assembly.GetType(n)).FirstOrDefault(t => t != null && t != type && type.IsAssignableFrom(t));
            return preferred ?? (type.IsAbstract ? null : type);
        }
    }
}
