// Stand-in for the Unity engine's MeshRenderer: draws its object's MeshFilter mesh (nothing is drawn here); its bounds follow that mesh and the transform.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        protected override Bounds localBounds { get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.localBounds; } }
    }
}
