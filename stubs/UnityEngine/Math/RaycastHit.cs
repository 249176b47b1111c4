// Stand-in for the Unity engine's RaycastHit: what a ray hit (there is no physics here, so nothing is ever hit).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }
}
