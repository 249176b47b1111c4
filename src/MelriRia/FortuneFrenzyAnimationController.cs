/*
 * Relays scene-level events to listeners: each public on... method invokes its matching Action
 * only if one is subscribed, so a call with no listener does nothing. Awake installs the
 * serialized material as the global skybox, and OnDestroy clears it, so that skybox lasts only as
 * long as this component does. PlayHitSound plays the reel hit clip through the shared
 * SoundManager when one is assigned.
 */
using UnityEngine;
using System;

namespace MelriRia
{
    public class FortuneFrenzyAnimationController : MonoBehaviour 
    {
        public Action OnBonusWheelIntroEnd;
        public Action OnBonusWheelReelsReturn;
	    public Action OnMoneyDispenserInrto;
        public Action OnMachineIntro;

        [SerializeField]
        AudioClip m_ReelsHitSound;

        [SerializeField]
        private Material m_SkyBoxMaterial;

        private void Awake()
        {
            RenderSettings.skybox = m_SkyBoxMaterial;
        }

        public void onBonusWheelIntroFinished()
        {
            if (OnBonusWheelIntroEnd != null)
            {
                OnBonusWheelIntroEnd();
            }
        }

        public void onBonusWheelReelsReturn()
        {
            if (OnBonusWheelReelsReturn != null)
            {
                OnBonusWheelReelsReturn();
            }
        }

	    public void onMoneyDispenserIntro()
	    {
            if (OnMoneyDispenserInrto != null)
	        {
	            OnMoneyDispenserInrto();
	        }
	    }

        public void onMachineIntro()
        {
            if (OnMachineIntro != null)
            {
                OnMachineIntro();
            }
        }

        public void PlayHitSound()
        {
            if (m_ReelsHitSound != null)
            {
                SoundManager.sharedManager().playEffect(m_ReelsHitSound);
            }
        }

        private void OnDestroy()
        {
            RenderSettings.skybox = null;
        }
    }
}
