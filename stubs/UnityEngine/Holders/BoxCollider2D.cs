// Stand-in for the Unity engine's BoxCollider2D: a rectangle shape.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        protected override Bounds localBounds => new Bounds(offset, size);
    }
}
