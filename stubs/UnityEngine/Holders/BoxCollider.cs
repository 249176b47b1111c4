// Stand-in for the Unity engine's BoxCollider: a box shape (center and size in local space).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        protected override Bounds localBounds => new Bounds(center, size);
    }
}
