// Stand-in for the Unity engine's Animator: there is no animation controller here, so it keeps the parameters and state it is given
// (a copy made by Instantiate starts with none, as a fresh Animator does).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, bool> m_Bools;
        HashSet<string> m_Triggers;
        string m_State;
        int m_Owner;

        void Own() { if (m_Owner != GetInstanceID()) { m_Owner = GetInstanceID(); m_Bools = new Dictionary<string, bool>(); m_Triggers = new HashSet<string>(); m_State = null; } }

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { Own(); m_Triggers.Add(name); }
        public void ResetTrigger(string name) { Own(); m_Triggers.Remove(name); }
        public void SetBool(string name, bool value) { Own(); m_Bools[name] = value; }
        public bool GetBool(string name) { Own(); return m_Triggers.Contains(name) || (m_Bools.TryGetValue(name, out bool v) && v); }
        public void Play(string stateName) { Own(); m_State = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Own(); return new AnimatorStateInfo(m_State); }
    }
}
