using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The plain level-up screen: shows the new level and its coin bonus; the close button closes the screen and
	/// then calls back.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class LevelUpScreen : AbstarctLevelUpScreen
	{
		public tk2dUIItem closeButton;
		[SerializeField] private GameObject m_LevelTextObject;
		[SerializeField] private GameObject m_BonusTextObject;
		private bool m_Closing;

		void Awake()
		{
			screen = GetComponent<Screen>();
			closeButton.OnClick += onCloseClick;
		}

		public override void Construct(int newLevel, long bonusAmount, OnClose onClose)
		{
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
			onCloseCallback = onClose;
			m_LevelTextObject.GetComponent<ITextComponent>().text = newLevel.ToString();
			m_BonusTextObject.GetComponent<ITextComponent>().text = Tools.getNumericFormatString(bonusAmount);
		}

		private void onCloseClick()
		{
			if (m_Closing)
			{
				return;
			}
			m_Closing = true;
			screen.Close(() =>
			{
				if (onCloseCallback != null) onCloseCallback();
			});
		}
	}
}
