// Stand-in for the Unity engine's legacy Animation component: no clips exist here, so a played animation runs for a fixed second of game time.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public const float PlayDuration = 1f;
        float m_EndTime = float.NegativeInfinity;

        public bool isPlaying => Time.time < m_EndTime;
        public bool Play(string animation) { m_EndTime = Time.time + PlayDuration; return true; }
    }
}
