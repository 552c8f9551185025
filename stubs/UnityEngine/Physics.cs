// Stand-in for the Unity engine (UnityEngine.Physics, Collider, BoxCollider, SphereCollider, CapsuleCollider,
// MeshCollider): rays against colliders of active objects; boxes by their world bounds, capsules and
// spheres as such, mesh colliders by their triangles (textureCoord from the mesh's uv). No simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>
        /// A plain Collider's bounds here are a zero-size box at the object's position, and its Hit
        /// tests only that point; Unity gives the collider's real world bounding box.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // World bounds of a local box.
        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            var b = new Bounds(transform.TransformPoint(center - h), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
            return b;
        }

        internal virtual bool Hit(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            // BoxCollider uses this test, so a rotated box is hit as its world axis-aligned bounds
            // with axis-aligned normals, unlike Unity's oriented box. A ray that starts inside is
            // hit at distance 0, where Unity does not detect a collider containing the ray's
            // origin.
            if (!Physics.RayBox(ray, bounds, out float d, out Vector3 n) || d > maxDistance) return false;
            hit = Physics.MakeHit(this, ray, d, n);
            return true;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
            return Hit(new Ray(ray.origin, ray.direction.normalized), maxDistance, out hitInfo);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return WorldBox(center, size); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        public override Bounds bounds
        {
            get
            {
                var size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
                float len = Math.Max(height, radius * 2f);
                if (direction == 0) size.x = len; else if (direction == 2) size.z = len; else size.y = len;
                return WorldBox(center, size);
            }
        }

        // A ray against the capsule itself: the cylinder between its two end spheres, and those spheres.
        internal override bool Hit(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 s = transform.lossyScale;
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y), sz = Math.Abs(s.z);
            float r = radius * (direction == 0 ? Math.Max(sy, sz) : direction == 2 ? Math.Max(sx, sy) : Math.Max(sx, sz));
            float half = Math.Max(0f, height * (direction == 0 ? sx : direction == 2 ? sz : sy) * 0.5f - r);
            Vector3 c = transform.TransformPoint(center);
            Vector3 a = transform.TransformDirection(direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up).normalized;
            float best = float.MaxValue;
            Vector3 normal = Vector3.zero;
            Vector3 m = ray.origin - c, d = ray.direction;
            Vector3 mp = m - a * Vector3.Dot(m, a), dp = d - a * Vector3.Dot(d, a);
            float A = Vector3.Dot(dp, dp), B = Vector3.Dot(mp, dp), C = Vector3.Dot(mp, mp) - r * r;
            if (A > 1e-8f && B * B - A * C >= 0f)
            {
                float t = (-B - Mathf.Sqrt(B * B - A * C)) / A;
                Vector3 p = ray.GetPoint(t) - c;
                if (t >= 0f && Math.Abs(Vector3.Dot(p, a)) <= half)
                {
                    best = t;
                    normal = (p - a * Vector3.Dot(p, a)).normalized;
                }
            }
            foreach (Vector3 end in new[] { c - a * half, c + a * half })
            {
                Vector3 oc = ray.origin - end;
                float b = Vector3.Dot(oc, d), disc = b * b - (Vector3.Dot(oc, oc) - r * r);
                if (disc < 0f) continue;
                float t = -b - Mathf.Sqrt(disc);
                if (t >= 0f && t < best)
                {
                    best = t;
                    normal = (ray.GetPoint(t) - end).normalized;
                }
            }
            if (best == float.MaxValue || best > maxDistance) return false;
            hit = Physics.MakeHit(this, ray, best, normal);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        public override Bounds bounds { get { float r = WorldRadius * 2f; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); } }

        internal override bool Hit(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - q;
            if (disc < 0f) return false;
            float d = -b - Mathf.Sqrt(disc);
            // A ray that starts inside the sphere is reported at its exit point on the far side;
            // Unity does not detect a collider the ray starts inside.
            if (d < 0f) d = -b + Mathf.Sqrt(disc);
            if (d < 0f || d > maxDistance) return false;
            hit = Physics.MakeHit(this, ray, d, (ray.GetPoint(d) - c).normalized);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        Mesh shared;
        bool set;

        // Until one is set, a placeholder's mesh is that of its renderer, or a quad.
        public Mesh sharedMesh
        {
            get
            {
                if (set || !gameObject.isPlaceholder || shared != null) return shared;
                var filter = gameObject.FindComponent(typeof(MeshFilter)) as MeshFilter;
                var skin = gameObject.FindComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
                Mesh m = filter != null ? filter.sharedMesh : skin != null ? skin.sharedMesh : null;
                return shared = m ?? Mesh.Quad(name);
            }
            set { shared = value; set = true; }
        }

        public override Bounds bounds
        {
            get
            {
                if (sharedMesh == null || sharedMesh.Verts.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Bounds local = sharedMesh.bounds;
                return WorldBox(local.center, local.size);
            }
        }

        // The nearest triangle hit (both faces), with its uv interpolated into textureCoord.
        internal override bool Hit(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.Verts;
            Vector2[] uv = sharedMesh.Uvs;
            int[] t = sharedMesh.Tris;
            var w = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) w[i] = transform.TransformPoint(v[i]);
            float best = maxDistance;
            int bestTri = -1;
            float bu = 0f, bv = 0f;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                // Back faces are hit too; Unity's Physics.Raycast skips mesh back faces unless
                // Physics.queriesHitBackfaces is set.
                if (!Physics.RayTriangle(ray, w[t[i]], w[t[i + 1]], w[t[i + 2]], out float d, out float u, out float vv) || d > best) continue;
                best = d; bestTri = i; bu = u; bv = vv;
            }
            if (bestTri < 0) return false;
            Vector3 a = w[t[bestTri]], b = w[t[bestTri + 1]], c = w[t[bestTri + 2]];
            // triangleIndex and barycentricCoordinate stay 0 here, whereas Unity fills them in for
            // a mesh collider hit.
            hit = Physics.MakeHit(this, ray, best, Vector3.Cross(b - a, c - a).normalized);
            if (uv.Length == v.Length)
            {
                Vector2 ua = uv[t[bestTri]], ub = uv[t[bestTri + 1]], uc = uv[t[bestTri + 2]];
                hit.textureCoord = ua * (1f - bu - bv) + ub * bu + uc * bv;
            }
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<RaycastHit> HitsAlong(Ray ray, float maxDistance, int layerMask)
        {
            ray = new Ray(ray.origin, ray.direction.normalized);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.Raycast(ray, out RaycastHit hit, maxDistance)) yield return hit;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            foreach (RaycastHit h in HitsAlong(ray, maxDistance, layerMask))
                if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
            return any;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return HitsAlong(ray, maxDistance, layerMask).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
        }

        internal static RaycastHit MakeHit(Collider c, Ray ray, float distance, Vector3 normal)
        {
            var hit = new RaycastHit();
            hit.collider = c;
            hit.distance = distance;
            hit.point = ray.GetPoint(distance);
            hit.normal = normal;
            return hit;
        }

        // Slab test against an axis-aligned box; the distance of entry (or 0 when the ray starts inside).
        internal static bool RayBox(Ray ray, Bounds b, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = -ray.direction;
            float tmin = 0f, tmax = float.MaxValue;
            Vector3 min = b.min, max = b.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = Vector3.zero;
                    normal[axis] = d > 0 ? -1f : 1f;
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }

        // Möller–Trumbore; u, v are the weights of the second and third corner.
        internal static bool RayTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance, out float u, out float v)
        {
            distance = u = v = 0f;
            Vector3 e1 = b - a, e2 = c - a;
            Vector3 p = Vector3.Cross(ray.direction, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-12f) return false;
            float inv = 1f / det;
            Vector3 s = ray.origin - a;
            u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f) return false;
            Vector3 q = Vector3.Cross(s, e1);
            v = Vector3.Dot(ray.direction, q) * inv;
            if (v < 0f || u + v > 1f) return false;
            distance = Vector3.Dot(e2, q) * inv;
            return distance >= 0f;
        }
    }
}
