// Stand-in for the publisher SDK's application object (TabTale.GameApplication,
// IGameApplication) with its scene switcher over the engine's scene loading and its asset
// manager, plus the scene-entry pieces that src/TabTale/SceneManager builds on (SceneEntry,
// ISceneLoadAction, IResourceLibrary, DefaultingDictionary, EnumerableAction, StringListAsset).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EngineScenes = UnityEngine.SceneManagement;

namespace TabTale
{
    public interface IGameApplication
    {
    }

    // A kept object made on first use.
    public class GameApplication : MonoBehaviour, IGameApplication
    {
        private static GameApplication _instance;
        private static bool _resetRegistered;

        public static GameApplication Instance
        {
            get
            {
                if (_instance == null)
                {
                    RegisterReset();
                    var go = new GameObject("GameApplication");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<GameApplication>();
                }
                return _instance;
            }
        }

        public static void RegisterReset()
        {
            if (_resetRegistered)
                return;
            _resetRegistered = true;
            Host.OnReset += () =>
            {
                if (_instance != null)
                    _instance.SceneManager.Detach();
                _instance = null;
            };
        }

        private GameSceneSwitcher _sceneManager;
        private AssetManager _assetManager;

        public GameSceneSwitcher SceneManager
        {
            get
            {
                if (_sceneManager == null)
                    _sceneManager = new GameSceneSwitcher();
                return _sceneManager;
            }
        }

        public AssetManager AssetManager
        {
            get
            {
                if (_assetManager == null)
                    _assetManager = new AssetManager();
                return _assetManager;
            }
        }

        private void OnDestroy()
        {
            if (_sceneManager != null)
                _sceneManager.Detach();
        }
    }

    public class GameSceneSwitcher
    {
        public event Action<string> SceneLoaded;

        public GameSceneSwitcher()
        {
            EngineScenes.SceneManager.sceneLoaded += OnEngineSceneLoaded;
        }

        internal void Detach()
        {
            EngineScenes.SceneManager.sceneLoaded -= OnEngineSceneLoaded;
        }

        public void SwitchScene(string sceneName)
        {
            Debug.Log("SwitchScene " + sceneName);
            EngineScenes.SceneManager.LoadScene(sceneName);
        }

        private void OnEngineSceneLoaded(EngineScenes.Scene scene, EngineScenes.LoadSceneMode mode)
        {
            if (SceneLoaded != null)
                SceneLoaded(scene.name);
        }
    }

    public class AssetManager
    {
        public void LoadResources(IEnumerable<string> names, Action<DefaultingDictionary<string, UnityEngine.Object>> done)
        {
            var result = new DefaultingDictionary<string, UnityEngine.Object>();
            if (names != null)
                foreach (var name in names)
                    result[name] = Resources.Load(name);
            done(result);
        }

        public Func<IEnumerator> GetResourceCacher(IEnumerable<string> names)
        {
            return () => CacheResources(names);
        }

        // Asset bundles are not cached ahead; the game loads them through WWW when it needs them.
        public Func<IEnumerator> GetBundleCacher(IEnumerable<string> names)
        {
            return () => Nothing();
        }

        private IEnumerator CacheResources(IEnumerable<string> names)
        {
            foreach (var name in names)
            {
                Resources.Load(name);
                yield return null;
            }
        }

        private IEnumerator Nothing()
        {
            yield break;
        }
    }

    // A dictionary whose indexer answers default(TValue) for a missing key.
    public class DefaultingDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                return TryGetValue(key, out value) ? value : default(TValue);
            }
            set { base[key] = value; }
        }
    }

    public static class EnumerableAction
    {
        public static Func<IEnumerator> Concat(params Func<IEnumerator>[] actions)
        {
            return () => Run(actions);
        }

        private static IEnumerator Run(Func<IEnumerator>[] actions)
        {
            foreach (var action in actions)
            {
                var e = action();
                while (e.MoveNext())
                    yield return e.Current;
            }
        }
    }

    public interface ISceneLoadAction
    {
        Func<IEnumerator> Action { get; }
        float Progress { get; }
        string Name { get; }
    }

    public interface IResourceLibrary
    {
        TResource GetResource<TResource>(string name) where TResource : UnityEngine.Object;
        TResource GetResource<TResource>(string name, bool isCascading) where TResource : UnityEngine.Object;
    }

    // A scene component that reports when its entry work is done.
    public class SceneEntry : MonoBehaviour
    {
        protected bool _done;
    }

    public class StringListAsset : ScriptableObject
    {
        public string[] strings = new string[0];
    }
}
