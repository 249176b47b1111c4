// Stand-in for the Unity engine's 2D Rigidbody: there is no physics step here, so forces only add to the held velocity (force / mass).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }

        public void AddForce(Vector2 force) { if (!isKinematic) velocity += force / mass; }
    }
}
