/*
 * A small level-up notice shown through the minimized-screen manager. Awake starts a 3-second
 * timer that closes it, counted from Awake and not from displayScreen. Construct only stores the
 * level and bonus, and displayScreen shows the object and fills the texts. Closing calls
 * onCloseScreen and then onCloseEvent, and maximizing first reports false as the new minimize
 * preference.
 */
using UnityEngine;
using System;
using TMPro;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class WonderlandMinimizedLevelUpScreen : AbstractMinimizedScreen
	{
		[SerializeField] private tk2dUIItem m_MaximizeButton;
		[SerializeField] private GameObject m_BetUnlockGameObject;
		private Screen m_screen;
		private int m_NewMaxBet;
		[SerializeField]
		private TextMeshPro m_NewLevelText, m_CoinsText, m_NewBetText;
		private bool m_IsChecked;

		private int newLevel;
		private long bonusAmount;
		private Coroutine waitCoroutine;

		public System.Action<bool> onMinimizedValueChanged;
		public System.Action onCloseScreen;

		private void Awake()
		{
			// The bet text is cleared so it stays blank when the level unlocks no bet.
			m_NewBetText.text = string.Empty;
			m_screen = this.gameObject.GetComponent<Screen>();

			StartCoroutine(Tools.waitRoutine(3.0f, () =>
			{
				close();
			}));
		}

		private void close()
		{
			m_screen.Close(() =>
			{
				onClose();
			});
		}

		public void Construct(int newLevel, long bonusAmount)
		{
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
		}


		private void onClose()
		{
			if(onCloseScreen != null)
			{
				onCloseScreen();
			}
			if (onCloseEvent != null)
			{
				onCloseEvent();
			}
		}

		private void onMaximize()
		{
			m_MaximizeButton.enabled = false;
			if (onMinimizedValueChanged != null)
			{
				onMinimizedValueChanged(false);
			}

			close();
		}

		public override void disableButtons()
		{
			// Disabling the buttons closes the notice, and enableButtons does nothing.
			close();
		}

		public override void enableButtons()
		{
		}

		public override void displayScreen()
		{
			this.gameObject.SetActive(true);
			// The handler is added each time displayScreen runs.
			m_MaximizeButton.OnClick += onMaximize;
			if (LevelComponent.hasBetUnlock(newLevel) && LevelComponent.hasBetUnlock(newLevel))
			{
				m_BetUnlockGameObject.SetActive(true);
				m_NewMaxBet = LevelComponent.getMaxBetForLevel(newLevel);
				this.m_NewBetText.text = Tools.getNumericFormatString(m_NewMaxBet);
			}

			this.m_CoinsText.text = Tools.getNumericFormatString(bonusAmount);
			this.m_NewLevelText.text = newLevel.ToString();
		}
	}
}
