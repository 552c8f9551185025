// Stand-in for the Unity engine (UnityEngine.RaycastHit): what Physics/Collider raycasts report.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public int triangleIndex { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// Always the collider's transform; Unity prefers an attached rigidbody's.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
