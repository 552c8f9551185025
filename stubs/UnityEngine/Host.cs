// Stand-in for the Unity player's side of the engine: the host program steps frames, resets the engine between runs,
// names the data folders and settings, and sends application focus/pause/quit. (Input: HostInput.cs.)
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        static string dataFolder, downloadFolder, albumFolder, resourcesFolder;

        // Other stand-ins register their own reset here.
        public static event Action OnReset;
        // Exceptions thrown by scripts (logged and swallowed, as the Unity player does).
        public static readonly List<Exception> Exceptions = new List<Exception>();
        // Where Debug lines go (one line each).
        public static Action<string> Log = line => Console.Out.WriteLine(line);

        public static float FrameStep { get; set; } = 1f / 30f;
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage Language { get; set; } = SystemLanguage.English;
        // What Application.internetReachability answers (downloads come from DownloadFolder, never the network); env
        // GAME_NETWORK=offline: NotReachable.
        public static NetworkReachability Reachability { get; set; } =
            string.Equals(Environment.GetEnvironmentVariable("GAME_NETWORK"), "offline", StringComparison.OrdinalIgnoreCase)
            ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        // Scene names in build order (SceneManager.LoadScene(int), Scene.buildIndex).
        public static List<string> SceneNames { get; } = new List<string>();

        public static string DataFolder
        {
            get
            {
                return dataFolder ?? (dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string s && s != ""
                    ? s : Path.Combine(Path.GetTempPath(), "game-data"));
            }
            set { dataFolder = value; PlayerPrefs.Load(); }
        }
        public static string DownloadFolder
        {
            get { return downloadFolder ?? (Environment.GetEnvironmentVariable("GAME_DOWNLOAD_DIR") is string s && s != "" ? s : Path.Combine(DataFolder, "download")); }
            set { downloadFolder = value; }
        }
        public static string AlbumFolder
        {
            get { return albumFolder ?? (Environment.GetEnvironmentVariable("GAME_ALBUM_DIR") is string s && s != "" ? s : Path.Combine(DataFolder, "album")); }
            set { albumFolder = value; }
        }
        public static string ResourcesFolder
        {
            get { return resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { resourcesFolder = value; Resources.ClearCache(); }
        }

        // One frame: time advances by dt, then Start, Update, coroutines and Invoke, LateUpdate, end-of-frame
        // coroutines, a pending scene load, and the destroys queued by Destroy.
        public static void Step(float dt) { Engine.Frame(dt); }
        public static void Step() { Engine.Frame(FrameStep); }

        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameStep * 0.001f;
            do Engine.Frame(FrameStep); while (Time.unscaledTime < end);
        }

        // Destroys every object and clears scenes, coroutines, invokes, Time and the engine's statics.
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            SceneManager.Reset();
            Resources.ClearCache();
            PlayerPrefs.Load();
            Random.InitState(0);
            Exceptions.Clear();
            OnReset?.Invoke();
        }

        // Scene objects the host makes: find, GetChild and GetComponent make up what is missing under them.
        public static void MarkPlaceholder(GameObject go) { go.isPlaceholder = true; }

        // The object at a path as it stands (read as GameObject.Find reads it, inactive ones too), or null: nothing is
        // made up.
        public static GameObject FindExisting(string path)
        {
            string first = path.Split('/')[0];
            foreach (GameObject go in Engine.LiveObjects())
                if (go.name == first && go.transform.FindNoMakeUp(path.Substring(first.Length)) is Transform t)
                    return t.gameObject;
            return null;
        }

        // Adds a component the way a scene holds it: its fields set first (setFields), null serialized fields of a
        // placeholder filled, then Awake and OnEnable.
        public static Component AddComponent(GameObject go, Type type, Action<Component> setFields = null)
        {
            Component c = go.AddComponentNoAwake(type);
            setFields?.Invoke(c);
            if (go.isPlaceholder) Placeholders.Fill(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public static void SendApplicationFocus(bool focus) { Engine.SendToAll("OnApplicationFocus", focus); }
        public static void SendApplicationPause(bool pause) { Engine.SendToAll("OnApplicationPause", pause); }
        public static void SendApplicationQuit() { Engine.SendToAll("OnApplicationQuit", null); }
    }
}
