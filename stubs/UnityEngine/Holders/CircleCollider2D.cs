// Stand-in for the Unity engine's CircleCollider2D: a circle shape.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        protected override Bounds localBounds => new Bounds(offset, new Vector3(radius * 2f, radius * 2f, 0f));
    }
}
