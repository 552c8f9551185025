// Stand-in for the Unity engine: the player loop (lifecycle by name, coroutines, Invoke, end-of-frame Destroy) and
// Instantiate's tree cloning. Internal; the host drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame runs Start for behaviours not yet started, then Update, ready coroutines, due
    /// Invokes, LateUpdate, end-of-frame coroutines, pending scene loads and due Destroy calls, in
    /// that order. Unlike Unity's player loop, it has no FixedUpdate, physics, OnGUI or rendering
    /// step. Instantiate copies fields by reflection rather than through Unity's serializer, and
    /// the notes below mark where that copy differs.
    /// </summary>
    internal static class Engine
    {
        static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<InvokeEntry> invokes = new List<InvokeEntry>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
        }

        internal static void Reset()
        {
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null).ToList())
                DestroyNow(go);
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            invokes = new List<InvokeEntry>();
            destroyQueue = new List<KeyValuePair<Object, float>>();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            objects.RemoveAll(g => g.destroyed);
            return objects.ToArray();
        }

        // ---------- lifecycle ----------

        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            var seen = new HashSet<int>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && seen.Add(m.GetParameters().Length))
                        list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        internal static object CallMethod(Object mb, string name, object arg, out bool found, bool exact = false)
        {
            MethodInfo[] ms = Methods(mb.GetType(), name);
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg != null ? 1 : 0)) ?? (exact ? null : ms.FirstOrDefault());
            found = m != null;
            if (!found) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null
                : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object arg)
        {
            CallMethod(mb, name, arg, out bool found);
            return found;
        }

        internal static void CallAssetMethod(Object asset, string name) { CallMethod(asset, name, null, out bool found, true); }

        static void Call(MonoBehaviour mb, string name)
        {
            object r = CallMethod(mb, name, null, out bool found, true);
            if (r is IEnumerator e) StartCoroutine(mb, e, null);
        }

        internal static void Report(Exception e)
        {
            // Unity only logs an exception thrown from a script callback. Here each one, from
            // CallMethod or from a coroutine step, is also added to Host.Exceptions, and the frame
            // still goes on.
            Host.Exceptions.Add(e);
            Debug.LogException(e);
        }

        static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            behaviours.Add(mb);
            Call(mb, "Awake");
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.enableCalled || mb.destroyed || mb.dying) return;
            mb.enableCalled = true;
            Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            Awake(mb);
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Enable(mb);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (!value) { Disable(mb); return; }
            if (!mb.awoken) Awake(mb);
            Enable(mb);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                    {
                        if (!mb.awoken) Awake(mb);
                        if (mb.enabled && go.activeInHierarchy) Enable(mb);
                    }
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        StopCoroutines(mb, x => true);
                    }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, nowActive);
        }

        // ---------- the frame ----------

        internal static bool InFrame;

        internal static void Frame(float dt)
        {
            InFrame = true;
            try { FrameBody(dt); }
            finally { InFrame = false; }
        }

        static void FrameBody(float dt)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            RunPhase("Update");
            RunCoroutines(false);
            RunInvokes();
            RunPhase("LateUpdate");
            RunCoroutines(true);
            SceneManager.ApplyPending();
            foreach (var entry in destroyQueue.ToArray())
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void RunPhase(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && Methods(mb.GetType(), name).Any(m => m.GetParameters().Length == 0))
                    Call(mb, name);
        }

        internal static void SendToAll(string name, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) CallMethod(mb, name, arg, out bool found, arg != null);
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.wait = null;
            c.endOfFrame = false;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; break; }
                if (c.done) break;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = y;
                c.minFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) { c.endOfFrame = true; c.minFrame = Time.frameCount; }
                break;
            }
            if (!c.done) return;
            coroutines.Remove(c);
            // As in Unity, a coroutine that waits on this one goes on at once, in the same frame (once).
            foreach (Coroutine parent in coroutines.ToArray())
                if (!parent.done && parent.wait == (object)c && !parent.owner.destroyed)
                {
                    resumedNow.Add(parent);
                    Advance(parent);
                }
        }

        static readonly HashSet<Coroutine> resumedNow = new HashSet<Coroutine>();

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.minFrame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeTime;
                case Coroutine h: return h.done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            resumedNow.Clear();
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.endOfFrame == endOfFrame && !resumedNow.Contains(c) && Ready(c))
                {
                    if (c.owner.destroyed || c.owner.gameObject.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                    Advance(c);
                }
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)mb && match(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
        }

        // ---------- Invoke ----------

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.time + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || e.due > Time.time) continue;
                if (e.owner.destroyed || e.owner.gameObject.destroyed) { invokes.Remove(e); continue; }
                if (e.rate > 0) e.due += e.rate;
                else invokes.Remove(e);
                // Unlike Unity's Invoke, which only calls methods without parameters, a method
                // here that has one parameter is still called, with null or with that type's
                // default value.
                if (!CallByName(e.owner, e.method, null))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(e => e.owner == (object)mb && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(e => e.owner == (object)mb && (method == null || e.method == method));
        }

        // ---------- Destroy ----------

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.resourceAsset || (obj as GameObject ?? (obj as Component)?.gameObject)?.isAsset == true)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
                return;
            }
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.dying) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            obj.dying = true;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree) g.dying = true;
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb) Disable(mb);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && !mb.dying)
                        {
                            mb.dying = true;
                            Call(mb, "OnDestroy");
                        }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) Forget(mb);
                    }
                    g.destroyed = true;
                }
                go.transform.Detach();
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    Forget(mb);
                }
                comp.destroyed = true;
                comp.gameObject?.RemoveComponent(comp);
            }
            else obj.destroyed = true;
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            CancelInvokes(mb, null);
        }

        static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children) CollectTree(child.gameObject, list);
        }

        // ---------- Instantiate ----------

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            if (parent != null) rt.SetParent(parent, false);
            if (pos.HasValue)
            {
                rt.position = pos.Value;
                rt.rotation = rot.Value;
            }
            else if (parent != null && worldStays)
            {
                rt.position = source.transform.position;
                rt.rotation = source.transform.rotation;
            }
            var all = new List<GameObject>();
            CollectTree(root, all);
            foreach (GameObject g in all)
            {
                g.isAsset = false;
                Register(g);
            }
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
            if (root.activeInHierarchy) ActiveChanged(root, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true, parent, src.transform is RectTransform);
            go.SetActiveRaw(src.activeSelf);
            go.layer = src.layer;
            go.tag = src.tag;
            go.isPlaceholder = src.isPlaceholder;
            go.transform.CopyFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    Component copy = go.AddComponentNoAwake(c.GetType());
                    if (c is Behaviour b) ((Behaviour)copy).SetEnabledRaw(b.enabled);
                    map[c] = copy;
                }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine"); }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), true);
        }

        // Instance fields of a component type, from the most derived type down to (not including) the engine bases.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            bool engine = IsEngineType(src.GetType());
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (f.IsStatic || (!engine && !IsSerialized(f))) continue;
                object v = f.GetValue(src);
                if (CopyValue(v, f.FieldType, map, depth, engine, out object copy)) f.SetValue(dst, copy);
            }
        }

        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, bool engine, out object copy)
        {
            copy = v;
            // A null value is copied as null. Unity's serializer has no null for a serialized
            // array, list or [Serializable] class field, and it gives the clone an empty or new
            // one instead.
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out Object mapped)) copy = mapped;
                return true;
            }
            if (v is Delegate) { copy = null; return engine; }
            // This cut-off is shallower than Unity's ten-level serialization limit. Past it,
            // script values are left out, so the clone keeps its own initializer, and engine
            // values are shared by reference.
            if (depth > 6) return engine;
            if (v is Array arr)
            {
                Array a = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    if (CopyValue(arr.GetValue(i), null, map, depth + 1, engine, out object e)) a.SetValue(e, i);
                copy = a;
                return true;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                if (!typeof(Delegate).IsAssignableFrom(vt.GetGenericArguments()[0]))
                    foreach (object item in (IList)v)
                        if (CopyValue(item, null, map, depth + 1, engine, out object e)) list.Add(e);
                copy = list;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(Dictionary<,>) && engine)
            {
                var dict = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry entry in (IDictionary)v)
                    if (CopyValue(entry.Value, null, map, depth + 1, engine, out object e)) dict[entry.Key] = e;
                copy = dict;
                return true;
            }
            // The copy takes the value's runtime type, so a derived instance held in a base-typed
            // field stays derived. Unity's serializer stores a [Serializable] class by the field's
            // declared type.
            if ((IsEngineType(vt) || vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsGenericType) && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                copy = Activator.CreateInstance(vt, true);
                CopyFields(v, copy, map, depth + 1);
                return true;
            }
            return engine;
        }
    }
}
