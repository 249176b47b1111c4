// Stand-in for the Unity engine's AnimatorStateInfo: which state an Animator is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        internal AnimatorStateInfo(string name) { m_Name = name; }
        public bool IsName(string name) => name == m_Name;
    }
}
