/*
 * Fronts the pay wheel screen: Awake caches the Screen on this object and hands the background
 * music clip to the SoundManager, init, SpinWheel and playWinAnimation pass straight through to
 * the PayWheelDisplay, and DestroyWheel closes that cached Screen before asking the SoundManager
 * for the spin sound.
 */
using MelriRia;
using UnityEngine;

namespace MelriRia
{
	public class PayWheelAnimationController : MonoBehaviour
	{
		public PayWheelDisplay payWheelDisplay;

		public AudioClip m_BackgroundMusic;

		private Screen m_Screen;

		private void Awake()
		{
			m_Screen = GetComponent<Screen>();
			SoundManager.sharedManager().crossInBackgroundMusic(m_BackgroundMusic);
		}

		public void init(RewardFromSymbolSideExperienceResultData resultData)
		{
			payWheelDisplay.init(resultData);
		}

		public void SpinWheel(float duration, int stopIndex)
		{
			payWheelDisplay.SpinWheel(duration, stopIndex);
		}

		public void DestroyWheel()
		{
			m_Screen.Close();
			SoundManager.sharedManager().crossInSpinSound();
		}

		public void playWinAnimation(float duration)
		{
			payWheelDisplay.playWinAnimation(duration);
		}

	}
}
