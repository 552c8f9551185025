// Stand-in for the Unity engine (UnityEngine.WWW, AssetBundle): no network. A URL is read from Host.DownloadFolder by
// its path part (scheme and host dropped); file:// URLs and plain paths are local files. The request is done one
// frame later. Asset bundles are never real: every bundle is a placeholder whose assets are blank placeholders,
// or a model shipped as a prefab data file (below).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int doneFrame;
        readonly byte[] data;
        AssetBundle bundle;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return Time.frameCount >= doneFrame; } }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url)
        {
            this.url = url;
            doneFrame = Time.frameCount + 1;
            string path = LocalPath(url);
            if (path != null && File.Exists(path)) data = File.ReadAllBytes(path);
            else error = "Couldn't open file " + (path ?? url);
        }

        // The game's bundles ship with it, and each stands here as a placeholder: a bundle's request does not fail.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www = new WWW(url);
            www.error = null;
            return www;
        }

        // The local file a URL stands for.
        internal static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            int jar = url.IndexOf("!/assets/", StringComparison.Ordinal);
            if (url.StartsWith("jar:", StringComparison.Ordinal) && jar >= 0)
                return Path.Combine(Application.streamingAssetsPath, url.Substring(jar + 9));
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return Uri.UnescapeDataString(url.Substring(7));
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            if (scheme < 0) return url;
            string rest = url.Substring(scheme + 3);
            int slash = rest.IndexOf('/');
            string p = slash < 0 ? "" : rest.Substring(slash + 1);
            int q = p.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) p = p.Substring(0, q);
            return Path.Combine(Host.DownloadFolder, Uri.UnescapeDataString(p));
        }

        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                LoadImageIntoTexture(t);
                return t;
            }
        }
        public Texture2D textureNonReadable { get { return texture; } }

        // A file that is no PNG leaves the texture 8x8 white.
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (data == null || !tex.LoadImage(data)) tex.Resize(8, 8);
        }

        public AssetBundle assetBundle
        {
            get { return bundle ?? (bundle = new AssetBundle(Path.GetFileNameWithoutExtension(LocalPath(url) ?? url))); }
        }

        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        Object main;

        AssetBundle() { }
        internal AssetBundle(string name) { this.name = name ?? ""; }

        // Which placeholder the bundle's main asset is, guessed from the bundle's name. A bundle's asset that a job
        // needs ships as a data file "AssetBundles/<bundle name>" under Resources: a model's prefab (its
        // SkinnedMeshRenderer), or an asset of a type (a blank texture).
        public Object mainAsset
        {
            get
            {
                if (main != null) return main;
                if (File.Exists(Path.Combine(Host.ResourcesFolder, "AssetBundles", name + ".json")))
                {
                    Object shipped = Resources.Load("AssetBundles/" + name);
                    return main = shipped is GameObject model ? model.GetComponent<SkinnedMeshRenderer>() : shipped;
                }
                string n = name.ToLowerInvariant();
                Type t = n.Contains("mat") ? typeof(Material) : n.Contains("icon") ? typeof(Texture2D) : typeof(SkinnedMeshRenderer);
                return main = Placeholder(t, name);
            }
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new[] { mainAsset as T ?? (T)Placeholder(typeof(T), name) };
        }

        public void Unload(bool unloadAllLoadedObjects) { }

        // A blank asset of the asked type: a model is a template object with a SkinnedMeshRenderer (a quad mesh, a few
        // bones and a material over a white texture); materials have a white texture; textures are 256x256 white.
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true, null);
                var smr = go.AddComponentNoAwake(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
                var bones = new Transform[3];
                for (int i = 0; i < bones.Length; i++) bones[i] = new GameObject("Bone" + i, true, i == 0 ? go.transform : bones[i - 1]).transform;
                smr.sharedMesh = Mesh.Quad(name);
                smr.bones = bones;
                smr.sharedMaterials = new[] { (Material)Placeholder(typeof(Material), name) };
                if (type == typeof(GameObject)) return go;
                if (type == typeof(SkinnedMeshRenderer) || type == typeof(Renderer) || type == typeof(Component)) return smr;
                return go.GetComponent(type) ?? go.AddComponentNoAwake(type);
            }
            if (type == typeof(Material) || type == typeof(Object)) return new Material { name = name, mainTexture = new Texture2D { name = name } };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D { name = name };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D { name = name }, new Rect(0f, 0f, 256f, 256f), new Vector2(0.5f, 0.5f));
            var made = (Object)Activator.CreateInstance(type, true);
            made.name = name;
            return made;
        }
    }
}
