/*
 * Runs a pick-one-of-four screen. SetupScreen fills the win text and stores a completion that
 * closes the Screen component before it calls the caller back. Awake wires the four alien items to
 * one coroutine by index. A click disables every item, shrinks the others, and slides the picked
 * one with a glow to the first slot. It then reveals the win text and, after three seconds, fires
 * the completion. SetupScreen must run before any click, or the stored completion is null.
 */
using System;
using System.Collections;
using UnityEngine;
using Utils;

namespace MelriRia
{

	public class PandaAlienPickingScreen : MonoBehaviour
	{

		public tk2dUIItem[] aliens;
		public GameObject glowAnimation;
		public GameObject winTextObj;

		public AudioClip m_PickedAlienSound;
		public AudioClip m_WinDisplayEffect;

		public ITextComponent winTextText;
		public GameObject plusSign;

		private Screen m_Screen;
		private Action m_OnComplete;

		/// <summary>
		/// The text is built before the plus sign is shown again because getWinText may turn that
		/// sign back on. The text starts at zero scale and inactive until the reveal.
		/// </summary>
		public void SetupScreen(RewardOnTriggerSideExperience.RewardItem reward, long rewardAmount, Action onComplete)
		{
			plusSign.SetActive(false);
			winTextText.text = getWinText(reward, rewardAmount);
			winTextText.transform.localScale = Vector3.zero;
			winTextText.gameObject.SetActive(false);

			m_OnComplete = () => {
				m_Screen.Close();
				onComplete();	
			};
		}

		/// <summary>
		/// Needs at least four entries in aliens, because indexes 0 to 3 map to the four handlers
		/// below.
		/// </summary>
		void Awake()
		{
			aliens[0].OnClick += Alien1OnClick;
			aliens[1].OnClick += Alien2OnClick;
			aliens[2].OnClick += Alien3OnClick;
			aliens[3].OnClick += Alien4OnClick;

			m_Screen = GetComponent<Screen>();

			glowAnimation.SetActive(false);
			winTextText = winTextObj.GetComponent<ITextComponent>();
			winTextText.transform.localScale = Vector3.zero;
		}

		private void Alien4OnClick()
		{
			StartCoroutine(AlienPickedAnimation(3));
		}

		private void Alien3OnClick()
		{
			StartCoroutine(AlienPickedAnimation(2));
		}

		private void Alien2OnClick()
		{
			StartCoroutine(AlienPickedAnimation(1));
		}

		private void Alien1OnClick()
		{
			StartCoroutine(AlienPickedAnimation(0));
		}

		public float ALIEN_SLIDE_ANIMATION_DURATION = 0.5f;
		public float ALIEN_SCALE_ANIMATION_DURATION = 0.25f;

		private IEnumerator AlienPickedAnimation(int alienIndex)
		{
			SoundManager.sharedManager().playEffect(m_PickedAlienSound, null);
			// Disabling every item blocks further clicks, so one pick runs this coroutine once.
			for (int i = 0; i < aliens.Length; ++i) {
				aliens[i].enabled = false;
				if (i != alienIndex) {
					aliens[i].transform.scaleTo(ALIEN_SCALE_ANIMATION_DURATION, Vector3.zero);
				} else {
					glowAnimation.SetActive(true);
					glowAnimation.transform.SetParent(aliens[i].transform);
					glowAnimation.transform.position = aliens[i].transform.position + new Vector3(0, 0, 0.01f);
					// The picked alien moves to the position of alien 0, offset by -0.1 on z.
					aliens[i].transform.positionTo(ALIEN_SLIDE_ANIMATION_DURATION, (aliens[0].transform.position - new Vector3(0, 0, 0.1f)));
				}
			}
			// With the default durations the text appears 1.0 s after the click (0.5 s of slide
			// plus 0.5 s). The completion follows 3 s later.
			yield return new WaitForSeconds(ALIEN_SLIDE_ANIMATION_DURATION + 0.5f);
			SoundManager.sharedManager().playEffect(m_WinDisplayEffect, null);
			winTextText.gameObject.SetActive(true);
			winTextText.gameObject.transform.scaleTo(0.5f, Vector3.one);
			yield return new WaitForSeconds(3);
			m_OnComplete();
		}

		/// <summary>
		/// Bet multipliers show RewardAmount formatted by Tools over "COINS WON!". A win multiplier
		/// with Value 3 shows "X3" over "WIN MULTIPLIER!". Any other type leaves the result null.
		/// </summary>
		private String getWinText(RewardOnTriggerSideExperience.RewardItem reward, long rewardAmount)
		{
			string winTextString = null;

			switch (reward.type) {
				case RewardOnTriggerSideExperience.RewardType.BET_MULTIPLIER:
					plusSign.SetActive(true);
					winTextString = string.Format("{0}\n" + "COINS WON!", Tools.getNumericFormatString(rewardAmount));
					break;
				case RewardOnTriggerSideExperience.RewardType.RESPINS:
					plusSign.SetActive(true);
					winTextString = string.Format("{0}\n" + "RESPINS!", reward.Value);
					break;
				case RewardOnTriggerSideExperience.RewardType.WIN_MULTIPLIER:
					winTextString = string.Format("X{0}\n" + "WIN MULTIPLIER!", reward.Value);
					break;
			}

			return winTextString;
		}
	}
}
