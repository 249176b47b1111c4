// Stand-in for the Unity engine's MeshFilter: holds the mesh its object's MeshRenderer draws.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
