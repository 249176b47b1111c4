// Stand-in for the Unity engine's 2D Collider: held settings only (there is no physics here).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        // World-space box around the collider's shape.
        public Bounds bounds => Bounds.ToWorld(transform, localBounds);
        protected virtual Bounds localBounds => new Bounds(offset, Vector3.zero);
    }
}
