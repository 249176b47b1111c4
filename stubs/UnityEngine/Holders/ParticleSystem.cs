// Stand-in for the Unity engine's ParticleSystem: no particles are simulated or drawn; it keeps its settings and play state,
// and counts as holding live particles while playing and for startLifetime seconds (game time) after Stop, until Clear.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float m_StopTime = float.NegativeInfinity;

        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public int particleCount => isPlaying || Time.time < m_StopTime + startLifetime ? 1 : 0;

        public void Play() => isPlaying = true;
        public void Stop() { if (isPlaying) m_StopTime = Time.time; isPlaying = false; }
        public void Clear() => m_StopTime = float.NegativeInfinity;
    }
}
