// Stand-in for the Unity engine (UnityEngine.Camera, CameraClearFlags): one plain pinhole projection (or orthographic)
// used the same way in both directions; Render draws nothing but fills the target texture with the background colour.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Camera, pixelWidth, pixelHeight, aspect and ViewportPointToRay are private
    /// here, and aspect cannot be set: it always follows the target texture's size, or else the
    /// screen's.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static Camera madeUp;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera (a scene's own before the made-up one), else one made up (kept
        // across scenes) for the scene's main camera.
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                foreach (Camera c in all) if (c != madeUp && c.CompareTag("MainCamera")) return c;
                // Unity's Camera.main gives null when no camera is tagged MainCamera; here a
                // camera is built once at (0, 0, -10) and that same one is returned after that.
                if (madeUp == null)
                {
                    var go = new GameObject("Main Camera");
                    go.tag = "MainCamera";
                    go.transform.position = new Vector3(0f, 0f, -10f);
                    DontDestroyOnLoad(go);
                    madeUp = go.AddComponent<Camera>();
                }
                return madeUp;
            }
        }

        int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        float aspect { get { return (float)pixelWidth / Math.Max(1, pixelHeight); } }

        public void Render()
        {
            if (targetTexture != null)
                targetTexture.fill = new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, 1f);
        }

        // Half height of the view at distance z in front of the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeight(local.z);
            if (Math.Abs(half) < 1e-6f) half = 1e-6f;
            return new Vector3(0.5f + local.x / (2f * half * aspect), 0.5f + local.y / (2f * half), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float half = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * half * aspect, (position.y - 0.5f) * 2f * half, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.rotation * Vector3.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, (far - near).normalized);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
