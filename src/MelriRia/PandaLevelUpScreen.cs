using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The Panda level-up screen: the new level, its coin bonus and, when the level raises the max bet, the new
	/// max bet. A tap on the screen brings up the collect button; collect or close closes the screen and calls
	/// back. In auto-spin it collects by itself after a delay.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class PandaLevelUpScreen : AbstarctLevelUpScreen
	{
		public tk2dUIItem closeButton;
		public tk2dUIItem collectButton;
		public tk2dUIItem screenButton;
		[SerializeField] private GameObject m_LevelTextObject;
		[SerializeField] private GameObject m_CoinsTextObject;
		[SerializeField] private GameObject m_BetUnlockObject;
		[SerializeField] private GameObject m_BetTextObject;
		[SerializeField] private float m_AutoCloseDelay = 5f;

		private bool m_Closing;

		void Awake()
		{
			screen = GetComponent<Screen>();
			closeButton.OnClick += collect;
			collectButton.OnClick += collect;
			screenButton.OnClick += showCollectButton;
			collectButton.gameObject.SetActive(false);
		}

		public override void Construct(int newLevel, long bonusAmount, OnClose onClose)
		{
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
			onCloseCallback = onClose;
			m_LevelTextObject.GetComponent<ITextComponent>().text = newLevel.ToString();
			m_CoinsTextObject.GetComponent<ITextComponent>().text = Tools.getNumericFormatString(bonusAmount);
			bool hasBetUnlock = LevelComponent.hasBetUnlock(newLevel);
			m_BetUnlockObject.SetActive(hasBetUnlock);
			if (hasBetUnlock)
			{
				m_BetTextObject.GetComponent<ITextComponent>().text = Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel));
			}
			if (isAutoSpin)
			{
				Invoke("collect", m_AutoCloseDelay);
			}
		}

		private void showCollectButton()
		{
			collectButton.gameObject.SetActive(true);
		}

		private void collect()
		{
			if (m_Closing)
			{
				return;
			}
			m_Closing = true;
			CancelInvoke();
			screen.Close(() =>
			{
				if (onCloseCallback != null) onCloseCallback();
			});
		}
	}
}
