// Stand-in for the Unity engine (UnityEngine.Material, Shader, Mesh, MeshFilter, Renderer, MeshRenderer,
// SkinnedMeshRenderer): data only, nothing is drawn. A placeholder shader has every property.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, so Find never fails, unlike Unity, which returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Shader shader { get; set; }

        public Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; colors["_Color"] = Color.white; }
        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.CopyPropertiesFromMaterial(this);
            return copy;
        }

        void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader;
            colors = new Dictionary<string, Color>(mat.colors);
            textures = new Dictionary<string, Texture>(mat.textures);
            floats = new Dictionary<string, float>(mat.floats);
            offsets = new Dictionary<string, Vector2>(mat.offsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset
        {
            get { return offsets.TryGetValue("_MainTex", out Vector2 v) ? v : Vector2.zero; }
            set { offsets["_MainTex"] = value; }
        }

        /// <summary>
        /// Every property name is reported as present, unlike Unity, which returns false for a
        /// property that the material's shader does not have.
        /// </summary>
        public bool HasProperty(string propertyName) { return true; }
        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float f) ? f : 0f; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])(value ?? new int[0]).Clone(); } }

        internal Vector3[] Verts { get { return verts; } }
        internal Vector2[] Uvs { get { return uvs; } }
        internal int[] Tris { get { return tris; } }

        public Bounds bounds
        {
            get
            {
                if (verts.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(verts[0], Vector3.zero);
                foreach (Vector3 v in verts) b.Encapsulate(v);
                return b;
            }
        }

        public void Clear() { verts = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0]; }

        // A 1x1 quad in the XY plane facing -Z (towards a camera in front), uv over the whole texture.
        internal static Mesh Quad(string name)
        {
            return new Mesh
            {
                name = name,
                verts = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) },
                uvs = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) },
                tris = new[] { 0, 2, 1, 0, 3, 2 },
            };
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool set;

        // A placeholder's mesh is a quad until one is set.
        public Mesh sharedMesh
        {
            get { return set || !gameObject.isPlaceholder ? shared : shared ?? (shared = Mesh.Quad(name)); }
            set { shared = value; set = true; }
        }
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = false; }
        }
        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // As in Unity: asking for material(s) gives this renderer its own copies, made once.
        public Material[] materials
        {
            get
            {
                if (shared.Length == 0) shared = new[] { new Material { name = name } };
                if (!instanced)
                {
                    shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = true; }
        }
        public Material material
        {
            get { return materials[0]; }
            set { materials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh shared;
        bool set;

        // A placeholder's mesh is a quad until one is set.
        public Mesh sharedMesh
        {
            get { return set || !gameObject.isPlaceholder ? shared : shared ?? (shared = Mesh.Quad(name)); }
            set { shared = value; set = true; }
        }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }

        public void BakeMesh(Mesh mesh)
        {
            // The stored mesh is copied as it is, with no skinning by bones or pose, unlike Unity,
            // which bakes the mesh as it is currently deformed.
            if (sharedMesh == null) { mesh.Clear(); return; }
            mesh.vertices = sharedMesh.Verts;
            mesh.uv = sharedMesh.Uvs;
            mesh.triangles = sharedMesh.Tris;
        }
    }
}
