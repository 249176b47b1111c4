// Stand-in for the Unity engine's 3D Collider: held settings only (there is no physics here).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World-space box around the collider's shape.
        public Bounds bounds => Bounds.ToWorld(transform, localBounds);
        protected virtual Bounds localBounds => new Bounds(Vector3.zero, Vector3.zero);
    }
}
