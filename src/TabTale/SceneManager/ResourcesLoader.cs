/*
 * Works as a scene-load step that caches the names from the bundle lists first and then those from
 * the resource lists. Load flattens each kind of list into one name sequence and runs the two
 * cachers in that order. It passes every yielded value to whoever drives the coroutine.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace TabTale.SceneManager
{
    public class ResourcesLoader : MonoBehaviour, ISceneLoadAction
    {
        public StringListAsset[] resourceLists;
        public StringListAsset[] bundleLists;
        private float _progress;

        public System.Func<IEnumerator> Action
        {
            get
            {
                return Load;
            }
        }

        public float Progress
        {
            get
            {
                return _progress;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        private IEnumerator Load()
        {
            // Progress stays at 0 while caching runs and becomes 1 only after both cachers finish.
            _progress = 0.0f;

            var resourceCacher = GameApplication.Instance.AssetManager.GetResourceCacher(resourceLists.SelectMany(r => r.strings));
            var bundleCacher = GameApplication.Instance.AssetManager.GetBundleCacher(bundleLists.SelectMany(r => r.strings));

            var cacher = EnumerableAction.Concat(bundleCacher, resourceCacher)();
            while (cacher.MoveNext())
                yield return cacher.Current;

            _progress = 1.0f;
        }
    }
}
