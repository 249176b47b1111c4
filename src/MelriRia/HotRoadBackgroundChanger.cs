/*
 * Toggles two fire particle systems as a background effect: both are stopped on Awake,
 * ChangeBackground plays them, and RestoreBackground stops them again.
 */
using UnityEngine;

namespace MelriRia
{
    public class HotRoadBackgroundChanger : MonoBehaviour, IBackgroundChanger
    {
        [SerializeField]
        private ParticleSystem m_LeftFire;

        [SerializeField]
        private ParticleSystem m_RightFire;

        public void ChangeBackground()
        {
            m_LeftFire.Play();
            m_RightFire.Play();
        }

        public void RestoreBackground()
        {
            m_LeftFire.Stop();
            m_RightFire.Stop();
        }

        void Awake()
        {
            m_LeftFire.Stop();
            m_RightFire.Stop();
        }
    }
}
