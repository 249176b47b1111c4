/*
 * Shows the level-up reward popup. Construct writes the coin bonus and, for levels that unlock a
 * bet, the new maximum bet. Start then fires ShowA when there is a bet reward and ShowB otherwise.
 * Collect closes the Screen and then calls the stored close callback.
 */
using UnityEngine;

namespace MelriRia
{
	public class RetroLevelUpScreen : AbstarctLevelUpScreen 
	{
		[SerializeField]private tk2dUIItem m_CollectBtn;
		[SerializeField]private GameObject m_BetTextObject;
		[SerializeField]private GameObject m_CoinTextObject;
		Animator m_RewardsAnimator;
		bool m_HasBetReward;
		Screen m_Screen;
		string m_ResourceRequestTag;

		void Awake()
		{
			m_RewardsAnimator = GetComponent<Animator> ();
			m_Screen = GetComponent<Screen> ();
		}

		void Start()
		{
			// Construct has to run before Start. Otherwise m_HasBetReward is still false and ShowB
			// plays.
			if (m_HasBetReward) {
				m_RewardsAnimator.SetTrigger ("ShowA");
			} else {
				m_RewardsAnimator.SetTrigger ("ShowB");
			}
		}

		public override void Construct (int newLevel, long bonusAmount, OnClose onClose)
		{
			onCloseCallback = onClose;
			m_CoinTextObject.GetComponent<ITextComponent> ().text = Tools.getNumericFormatString (bonusAmount);
			if (LevelComponent.hasBetUnlock (newLevel)) {
				m_HasBetReward = true;
				m_BetTextObject.GetComponent<ITextComponent> ().text = Tools.getNumericFormatString (
					LevelComponent.getMaxBetForLevel (newLevel));
			}

			// Each call to Construct adds one more click handler.
			m_CollectBtn.OnClick += onClick;
		}

		void onClick()
		{
			gameObject.GetComponent<Screen> ().Close (() => {
				onCloseCallback ();
			});
		}
	}
}
