// Stand-in for the Unity engine (UnityEngine.SceneManagement): one active scene; loading destroys the roots not kept
// by DontDestroyOnLoad and raises sceneLoaded, at the end of the current frame (LoadSceneAsync a frame later).
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>
        /// Returns the scene name, whereas in Unity path is the scene's asset path in the project.
        /// </summary>
        public string path { get { return name; } }
        public int buildIndex { get { return Host.SceneNames.IndexOf(name); } }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
        public GameObject[] GetRootGameObjects()
        {
            // Every live root object is returned, including those kept by DontDestroyOnLoad, which
            // Unity moves into a separate scene.
            return Engine.LiveObjects().Where(g => g.transform.parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
        public override bool Equals(object o) { return o is Scene s && s.name == name; }
        public override int GetHashCode() { return (name ?? "").GetHashCode(); }
    }

    public static class SceneManager
    {
        static Scene active;
        static string pending;
        static LoadSceneMode pendingMode;
        static AsyncOperation pendingOp;
        static int pendingFrame;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;


        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending = sceneName;
            pendingMode = mode;
            pendingOp = null;
            pendingFrame = Engine.InFrame ? Time.frameCount : Time.frameCount + 1;
        }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            pendingFrame++;
            // Progress is 0.9 from the start here, while in Unity it climbs from 0 and holds at
            // 0.9 until activation is allowed.
            pendingOp = new AsyncOperation { progress = 0.9f };
            return pendingOp;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }

        static string NameOf(int index)
        {
            // An out-of-range build index loads a made-up name here, where Unity logs an error and
            // loads nothing.
            return index >= 0 && index < Host.SceneNames.Count ? Host.SceneNames[index] : "Scene" + index;
        }

        // Called by the frame loop at the end of each frame.
        internal static void ApplyPending()
        {
            if (pending == null || Time.frameCount < pendingFrame) return;
            if (pendingOp != null && !pendingOp.allowSceneActivation) return;
            string name = pending;
            LoadSceneMode mode = pendingMode;
            AsyncOperation op = pendingOp;
            pending = null;
            pendingOp = null;
            Scene old = active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.LiveObjects())
                    if (go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
                active = new Scene { name = name };
            }
            op?.Finish();
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(new Scene { name = name }, mode); }
                catch (Exception e) { Engine.Report(e); }
            }
        }

        internal static void Reset()
        {
            active = new Scene();
            pending = null;
            pendingOp = null;
        }
    }
}
