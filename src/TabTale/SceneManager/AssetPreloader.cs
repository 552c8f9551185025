/*
 * Loads a configured set of named assets when the component starts, then serves them by name.
 * Start launches a coroutine that passes resourceNames to the application's asset manager and
 * polls each frame until its callback delivers a dictionary, which then replaces the empty one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.SceneManager
{
    public class AssetPreloader : SceneEntry, IResourceLibrary
    {
        public string[] resourceNames;

        private DefaultingDictionary<string, UnityEngine.Object> _resources = new DefaultingDictionary<string, UnityEngine.Object> ();

        public TResource GetResource<TResource> (string name) where TResource : UnityEngine.Object
        {
            return GetResource<TResource> (name, false);
        }

        public TResource GetResource<TResource> (string name, bool isCascading) where TResource : UnityEngine.Object
        {
            // isCascading is not used here. An asset stored under the name with a different type
            // comes back as null because of the as cast.
            return _resources [name] as TResource;
        }

        private IEnumerator Load ()
        {
            DefaultingDictionary<string, UnityEngine.Object> resources = null;

            GameApplication.Instance.AssetManager.LoadResources (resourceNames, r => resources = r);

            while (resources == null)
            {
                yield return null;
            }

            _done = true;

            _resources = resources;
        }

        private void Start ()
        {
            StartCoroutine (Load ());
        }
    }
}
