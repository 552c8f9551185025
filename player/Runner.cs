// The host example: plays the Unity player's part for the game's scripts. It starts the first scene with the
// project's start, steps frames, adds each loaded scene's scene manager and runs script commands (README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// Start comes first in Main; commands such as load rely on the game's context that Start
    /// creates. After that, each Run call parses and carries out one line.
    /// </summary>
    public class Runner
    {
        // Scene name -> scene manager class, as each scene would hold it. Empty holds nothing.
        static readonly Dictionary<string, string> SceneManagers = new Dictionary<string, string>
        {
            { "CoverPage", "TabTale.Zenmenia.GameCoverPageManager" },
            { "Home", "TabTale.Zenmenia.GameHomeSceneManager" },
            { "Role", "TabTale.Zenmenia.GameRoleSceneManager" },
            { "Map", "TabTale.Zenmenia.GameImageMapSceneManager" },
            { "Dressup", "TabTale.Zenmenia.GameDressupSceneManager" },
            { "MakeUp", "TabTale.Zenmenia.GameMakeupSceneManager" },
            { "Spa", "TabTale.Zenmenia.GameSpaSceneManager" },
            { "PhotoStudio", "TabTale.Zenmenia.GamePhotoSceneManager" },
            { "HairSalon", "TabTale.Zenmenia.GameHairSalonSceneManager" },
            { "Clinic", "TabTale.Zenmenia.GameClinicSceneManager" },
            { "Restaurant", "TabTale.Zenmenia.GameRestaurantSceneManager" },
            { "TrainingRoom", "TabTale.Zenmenia.GameTrainingSceneManager" },
            { "Show", "TabTale.Zenmenia.GameShowSceneManager" },
            { "TShow", "TabTale.Zenmenia.GameTShowSceneManager" },
            { "Theatre", "TabTale.Zenmenia.GameTheatreSceneManager" },
            { "CoverShoot", "TabTale.Zenmenia.GameCoverShootSceneManager" },
            { "Empty", null },
        };

        /// <summary>
        /// Start adds this type as a component on a new object named GameContext. If the type is
        /// missing, Start reports it and still loads the first scene.
        /// </summary>
        const string StartType = "TabTale.GameContextView";
        // Sent by the game's transition when a switch ends, then the locked place's mask; the host's load ends the same way.
        const string LoadFinishedSignal = "TabTale.Zenmenia.GameLoadLevelFinishedSignal";
        const string LockMaskSignal = "TabTale.Zenmenia.GameSceneLockMaskSignal";
        // Holds the current and last scene ids, which the game's transition sets before a switch.
        const string GameDataType = "TabTale.Zenmenia.GameData";

        /// <summary>
        /// Command results and problem reports go to this writer, which Main sets to standard
        /// output.
        /// </summary>
        readonly TextWriter output;
        // The runner whose game is on: one game at a time in a process, as in the Unity player.
        static Runner current;

        public Runner(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>A new game: fresh engine state, the start on a kept root, then the first scene.</summary>
        public void Start(string firstScene = "CoverPage")
        {
            // Host.Reset comes first, so the start object and the first scene are made in the
            // fresh engine state.
            Host.Reset();
            // The sceneLoaded handler is added once per process and forwards to the static current
            // runner. A later Runner's Start therefore redirects it instead of adding a second
            // handler.
            if (current == null)
                SceneManager.sceneLoaded += (scene, mode) => current.OnSceneLoaded(scene, mode);
            current = this;
            Type start = FindType(StartType);
            if (start != null)
                new GameObject("GameContext").AddComponent(start);
            else
                output.WriteLine("The start is not in the build: " + StartType);
            // The load is followed by one frame step before focus is sent; the load command uses
            // the same load-then-step pair.
            SceneManager.LoadScene(firstScene);
            Host.Step(Host.FrameStep);
            // As on the device, the application gains focus once it has started.
            Host.SendApplicationFocus(true);
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            string managerName;
            // Scenes missing from the table use their own name as the manager's type name. The
            // Empty entry maps to null, so that scene gets no manager.
            if (!SceneManagers.TryGetValue(scene.name, out managerName))
                managerName = scene.name;
            if (managerName == null)
                return;
            Type manager = FindType(managerName);
            if (manager == null)
            {
                output.WriteLine("No scene manager in the build for scene " + scene.name);
                return;
            }
            // The manager gets a fresh root named after its simple type name.
            GameObject root = new GameObject(manager.Name);
            Host.MarkPlaceholder(root);
            // SceneContent is passed as the setup hook of Host.AddComponent, the same hook Add
            // uses to set fields before Awake.
            Host.AddComponent(root, manager, SceneContent);
        }

        // What the scene file holds for its manager where a job needs it: the prefab Resources "Scenes/<manager type>",
        // an inactive root with that component. Its values go to the manager and its objects under the manager's object.
        static void SceneContent(Component manager)
        {
            // The prefab path is keyed by the manager's simple type name. When no matching .json
            // exists under Host.ResourcesFolder, nothing is instantiated and the manager keeps its
            // defaults.
            string name = "Scenes/" + manager.GetType().Name;
            if (!File.Exists(Path.Combine(Host.ResourcesFolder, name + ".json")))
                return;
            GameObject copy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name));
            // values is the copy's own instance of the manager type; its fields are read one by
            // one below.
            Component values = copy.GetComponent(manager.GetType());
            // Walks from the manager's class up to, but not including, MonoBehaviour. Taking
            // DeclaredOnly fields at each level means private fields of base classes are copied
            // too.
            for (Type k = manager.GetType(); k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Only fields a scene would serialize, public or marked SerializeField, are
                    // read; every other field yields null and so is skipped.
                    object v = f.IsPublic || f.IsDefined(typeof(SerializeField), false) ? f.GetValue(values) : null;
                    // Null values are not copied, so the manager keeps its own value. Unity
                    // objects use the engine's equality, so a destroyed or missing reference also
                    // counts as null.
                    if (v is UnityEngine.Object o ? o != null : v != null)
                        f.SetValue(manager, v);
                }
            // A call wired to the root (target "") goes to the manager's object, which the root stands for.
            foreach (Component c in copy.GetComponentsInChildren<Component>(true))
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (f.GetValue(c) is UnityEngine.Events.UnityEventBase e)
                        e.persistent.ForEach(p => { if (p.target == copy) p.target = manager.gameObject; });
            // Each SetParent takes child 0 out of the copy, so the loop drains it until childCount
            // is 0. worldPositionStays false keeps the children's local positions under the
            // manager.
            while (copy.transform.childCount > 0)
                copy.transform.GetChild(0).SetParent(manager.transform, false);
            // The emptied copy, with its duplicate manager component, is destroyed at once rather
            // than at frame end.
            UnityEngine.Object.DestroyImmediate(copy);
        }

        public void RunScript(TextReader script)
        {
            string line;
            // Lines are read to the end of the reader. Nothing here catches exceptions, so an
            // unknown command or a failing line ends the script.
            while ((line = script.ReadLine()) != null)
                Run(line);
        }

        /// <summary>Runs one command line.</summary>
        public void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return;
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs
            // of it, so "click   A/B" gives the words click and A/B.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string[] args = words.Skip(1).ToArray();
            // Command words are case-sensitive. A missing argument fails with an
            // IndexOutOfRangeException from args.
            switch (words[0])
            {
                case "wait":
                    Host.Run(Float(args[0]));
                    break;
                case "load":
                    // The scene ids set as the game's transition (GameLoadLevelButtonCommand) sets them, where GameData
                    // names the scene.
                    dynamic data = Bound(FindType(GameDataType));
                    // Each value of currentSceneId's enum type is tried in order, and the first
                    // whose GetSceneName equals the scene name is used. If GameData is not bound
                    // or no value matches, the ids stay as they are and the scene still loads.
                    foreach (dynamic id in data == null ? new object[0] : Enum.GetValues(data.currentSceneId.GetType()))
                        if (data.GetSceneName(id) == args[0])
                        {
                            // lastSceneId takes the old current id before it is overwritten;
                            // swapping these two lines would make both ids equal.
                            data.lastSceneId = data.currentSceneId;
                            data.currentSceneId = id;
                            break;
                        }
                    SceneManager.LoadScene(args[0]);
                    Host.Step(Host.FrameStep);
                    // Both signals are dispatched after the frame step: first the parameterless
                    // Dispatch of the finished signal, then the lock mask with true.
                    object finished = Bound(FindType(LoadFinishedSignal));
                    finished.GetType().GetMethod("Dispatch", Type.EmptyTypes).Invoke(finished, null);
                    object lockMask = Bound(FindType(LockMaskSignal));
                    lockMask.GetType().GetMethod("Dispatch").Invoke(lockMask, new object[] { true });
                    break;
                case "add":
                    Add(args);
                    break;
                case "set":
                    // Words after the member name are rejoined with single spaces, so a value may
                    // contain spaces, though runs of spaces collapse to one.
                    SetMember(Component(args[0], args[1]), args[2], string.Join(" ", args.Skip(3)));
                    break;
                case "call":
                    // With no fourth word the method is called without an argument; otherwise the
                    // rest of the line becomes its single argument.
                    Call(Component(args[0], args[1]), args[2], args.Length > 3 ? string.Join(" ", args.Skip(3)) : null);
                    break;
                case "click":
                    // The object is found, or made, by Object, and one frame step follows the
                    // click.
                    Host.Click(Object(args[0]));
                    Host.Step(Host.FrameStep);
                    break;
                case "drag":
                    // The optional fourth value defaults to 0.5.
                    Host.Drag(Object(args[0]), new Vector2(Float(args[1]), Float(args[2])), args.Length > 3 ? Float(args[3]) : 0.5f);
                    break;
                case "tap":
                    Host.Tap(new Vector2(Float(args[0]), Float(args[1])));
                    break;
                case "pinch":
                    Host.Pinch(new Vector2(Float(args[0]), Float(args[1])), Float(args[2]), args.Length > 3 ? Float(args[3]) : 0.5f);
                    break;
                case "key":
                    // Enum.Parse takes a KeyCode member name such as Space, and one frame step
                    // follows.
                    Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0]));
                    Host.Step(Host.FrameStep);
                    break;
                case "type":
                    // The user's typing: the field's new text (onValueChanged), then the end of the edit.
                    UnityEngine.UI.InputField field = Component(args[0], "UnityEngine.UI.InputField") as UnityEngine.UI.InputField;
                    // The remaining words are joined into the text, so "type Form/Name Ann Lee"
                    // enters "Ann Lee".
                    field.text = string.Join(" ", args.Skip(1));
                    field.onEndEdit.Invoke(field.text);
                    Host.Step(Host.FrameStep);
                    break;
                case "scene":
                    output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
                    break;
                case "tree":
                    // With a path, only that object's subtree is printed, found through
                    // Host.FindExisting without making anything. Without a path, every root of the
                    // active scene is printed.
                    if (args.Length > 0)
                    {
                        GameObject top = Host.FindExisting(args[0]);
                        if (top != null)
                            Tree(top.transform, "");
                        else
                            output.WriteLine("no object at " + args[0]);
                    }
                    else
                        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                            Tree(root.transform, "");
                    break;
                case "get":
                    // The first word is a type found by FindType and the second a member, printed
                    // through Show; a list prints as "T.m = [a, b]".
                    output.WriteLine(args[0] + "." + args[1] + " = " + Show(Get(FindType(args[0]), args[1])));
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + line);
            }
        }

        void Add(string[] args)
        {
            // Object makes the path when it is missing. An unknown type name throws before any
            // component is added.
            GameObject go = Object(args[0]);
            Type type = FindType(args[1]) ?? throw new ArgumentException("No type " + args[1]);
            // Fields are set before Awake, as a scene holds them.
            Host.AddComponent(go, type, c =>
            {
                foreach (string pair in args.Skip(2))
                {
                    // Each pair is split at its first '=', so "label=a=b" sets label to "a=b". The
                    // setting runs inside the AddComponent hook.
                    int eq = pair.IndexOf('=');
                    SetMember(c, pair.Substring(0, eq), pair.Substring(eq + 1));
                }
            });
        }

        /// <summary>The object at a path, made (as scene content) where missing.</summary>
        public GameObject Object(string path)
        {
            // A path found directly is returned as it is; otherwise the path is walked part by
            // part.
            GameObject go = GameObject.Find(path);
            if (go != null)
                return go;
            Transform parent = null;
            foreach (string part in path.Split('/'))
            {
                // The first part is looked up by name with GameObject.Find, and later parts only
                // among the current parent's children through Transform.Find.
                Transform next = parent != null ? parent.Find(part) : GameObject.Find(part)?.transform;
                if (next == null)
                {
                    // Each missing part is made, marked with Host.MarkPlaceholder and put under
                    // the previous part. For "Canvas/Panel/Ok" with only Canvas present, Panel is
                    // made under Canvas and Ok under Panel.
                    GameObject made = new GameObject(part);
                    Host.MarkPlaceholder(made);
                    if (parent != null)
                        made.transform.SetParent(parent, false);
                    next = made.transform;
                }
                parent = next;
            }
            return parent.gameObject;
        }

        Component Component(string path, string typeName)
        {
            Type type = FindType(typeName) ?? throw new ArgumentException("No type " + typeName);
            // Object makes a missing path, so a wrong path is reported as a missing component
            // rather than a missing object.
            return Object(path).GetComponent(type) ?? throw new ArgumentException(path + " has no " + typeName);
        }

        void SetMember(object target, string name, string text)
        {
            Type t = target.GetType();
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            // Searches from the runtime type up the base chain, trying a field before a property
            // at each level. A derived member therefore hides a base member of the same name, and
            // the first match takes the parsed text.
            for (Type k = t; k != null; k = k.BaseType)
            {
                FieldInfo f = k.GetField(name, all | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, Parse(f.FieldType, text));
                    return;
                }
                PropertyInfo p = k.GetProperty(name, all | BindingFlags.DeclaredOnly);
                if (p != null)
                {
                    p.SetValue(target, Parse(p.PropertyType, text));
                    return;
                }
            }
            throw new ArgumentException(t.Name + " has no " + name);
        }

        void Call(object target, string name, string arg)
        {
            // Picks the first method with this name and a parameter count of zero or one to match
            // arg, in GetMethods order. Overloads with the same count are not told apart by
            // parameter type.
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault()
                ?? throw new ArgumentException(target.GetType().Name + " has no method " + name);
            // The single argument is parsed for the chosen method's parameter type.
            object[] values = arg == null ? new object[0] : new[] { Parse(m.GetParameters()[0].ParameterType, arg) };
            object result = m.Invoke(target, values);
            // A returned IEnumerator is started as a coroutine on the target when the target is a
            // MonoBehaviour; other results are dropped.
            if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
                mb.StartCoroutine(routine);
            Host.Step(Host.FrameStep);
        }

        /// <summary>A value of a type from its text: numbers, bools, enum names, strings, vectors and colours as
        /// x,y[,z[,w]], PATHs for object fields, res:PATH for assets under Resources, and lists as items split by ';'.</summary>
        public object Parse(Type type, string text)
        {
            // Checks run in order. String comes first, so text starting with res: stays plain text
            // for a string field. Lists come before res:, so each list item may be res:PATH.
            if (type == typeof(string))
                return text;
            // bool.Parse accepts true or false in any letter case.
            if (type == typeof(bool))
                return bool.Parse(text);
            if (type.IsEnum)
                return Enum.Parse(type, text);
            // Other primitives use Convert with the invariant culture, so "2.5" parses the same
            // whatever the machine's culture.
            if (type.IsPrimitive)
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            // Arrays and List<T> are built from the text split by ';', each item parsed for the
            // item type. Empty text still yields one empty item.
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string[] parts = text.Split(';');
                Array items = Array.CreateInstance(item, parts.Length);
                for (int i = 0; i < parts.Length; i++)
                    items.SetValue(Parse(item, parts[i]), i);
                // A list is constructed from the filled array, which serves as its IEnumerable<T>
                // source.
                return type.IsArray ? items : Activator.CreateInstance(type, items);
            }
            // The text after res: is a Resources path, loaded as an asset of the target type.
            if (text.StartsWith("res:"))
                return Resources.Load(text.Substring(4), type);
            if (type == typeof(GameObject))
                return Object(text);
            // A component field takes that component from the object at the path, and the
            // component is added when the object lacks one.
            if (typeof(Component).IsAssignableFrom(type))
                return Object(text).GetComponent(type) ?? Object(text).AddComponent(type);
            // Anything else is read as comma-separated invariant floats: "1,2" gives
            // Vector3(1,2,0), and "1,0,0" gives a Color with alpha 1.
            float[] n = text.Split(',').Select(Float).ToArray();
            if (type == typeof(Vector2))
                return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3))
                return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Color))
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            throw new ArgumentException("Cannot read a " + type.Name + " from " + text);
        }

        /// <summary>A member of a bound instance (GameData, a state model) or of the first such component.</summary>
        public object Get(Type type, string member)
        {
            // The context's binding is tried first, then the first loaded object of that type; if
            // both are missing, it throws.
            object target = Bound(type) ?? UnityEngine.Object.FindObjectOfType(type);
            if (target == null)
                throw new ArgumentException("No " + type.Name + " in the game");
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            // At each level a property is tried before a field, the reverse of SetMember's order.
            for (Type k = target.GetType(); k != null; k = k.BaseType)
            {
                PropertyInfo p = k.GetProperty(member, all | BindingFlags.DeclaredOnly);
                if (p != null)
                    return p.GetValue(target);
                FieldInfo f = k.GetField(member, all | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f.GetValue(target);
            }
            throw new ArgumentException(type.Name + " has no " + member);
        }

        /// <summary>The instance the game's context gives for a type, or null.</summary>
        public object Bound(Type type)
        {
            // With no ContextView loaded, or its context not yet made, nothing is bound and null
            // is returned.
            var view = UnityEngine.Object.FindObjectOfType<strange.extensions.context.impl.ContextView>();
            if (view == null || view.context == null)
                return null;
            try
            {
                // The context is cast to MVCSContext. Any exception, such as a failed cast or a
                // type with no binding, turns into null.
                return ((strange.extensions.context.impl.MVCSContext)view.context).injectionBinder.GetInstance(type);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public T Bound<T>()
        {
            return (T)Bound(typeof(T));
        }

        static string Show(object value)
        {
            // Strings are IEnumerable too and are excluded so they print as text. A list prints as
            // "[a, b]", each item through its own ToString.
            if (value is System.Collections.IEnumerable list && !(value is string))
                return "[" + string.Join(", ", list.Cast<object>()) + "]";
            // Other values go through Convert.ToString with the invariant culture; null gives an
            // empty string.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        void Tree(Transform t, string indent)
        {
            // Prints one line per object: its name, " (inactive)" when its own active flag is off,
            // then its component type names in brackets, leaving out Transform. Children follow
            // depth-first, two spaces deeper per level.
            string comps = string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
            output.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + (comps.Length > 0 ? " [" + comps + "]" : ""));
            for (int i = 0; i < t.childCount; i++)
                Tree(t.GetChild(i), indent + "  ");
        }

        static float Float(string s)
        {
            // The invariant culture reads a point as the decimal mark, so "0.5" is a half on any
            // machine.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>A type of the game, the stand-ins or the engine, by full or simple name.</summary>
        public static Type FindType(string name)
        {
            // Assemblies are searched in the order Game, then Stubs, and null is returned when
            // neither has a match.
            foreach (Assembly a in new[] { "Game", "Stubs" }.Select(Assembly.Load))
            {
                // Within each assembly an exact full name wins. Otherwise the first type whose
                // simple name matches is used, so a simple name shared across namespaces resolves
                // to whichever GetTypes lists first.
                Type t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name);
                if (t != null)
                    return t;
            }
            return null;
        }
    }
}
