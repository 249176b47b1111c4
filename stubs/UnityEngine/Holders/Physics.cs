// Stand-in for the Unity engine's 3D Physics queries: there is no physics world here, so a ray never hits anything.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
    }
}
