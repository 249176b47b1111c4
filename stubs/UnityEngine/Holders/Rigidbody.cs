// Stand-in for the Unity engine's 3D Rigidbody: there is no physics step here, so forces only add to the held velocity (force / mass).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass; }
    }
}
