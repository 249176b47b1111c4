using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the jackpot win screens, built from the machine's "JackpotWinScreen" prefab. Each
	/// screen shows winAmount and calls OnScreenClose when it has closed, which runs Machine's
	/// callback.
	/// </summary>
	public abstract class AbstractJackpotWinScreen : MonoBehaviour
	{
		protected long winAmount;
		protected string resourceRequestTag = string.Empty;
		protected bool m_IsAutoSpin;

		private Action onClose;

		public static AbstractJackpotWinScreen Create(string resourceRequestTag, GameObject parent, long winAmount, Action onClose, bool isAutoSpin)
		{
			GameObject jackpotWinScreenPrefab = ResourceManager.sharedManager.LoadPrefab("JackpotWinScreen", resourceRequestTag);
			GameObject jackpotWinScreenObject = (GameObject)Instantiate(jackpotWinScreenPrefab);
			AbstractJackpotWinScreen jackpotWinScreen = (AbstractJackpotWinScreen)jackpotWinScreenObject.GetComponent(typeof(AbstractJackpotWinScreen));
			jackpotWinScreenObject.transform.parent = parent.transform;
			// Set before the screen's Start, which reads them.
			jackpotWinScreen.resourceRequestTag = resourceRequestTag;
			jackpotWinScreen.winAmount = winAmount;
			jackpotWinScreen.onClose = onClose;
			jackpotWinScreen.m_IsAutoSpin = isAutoSpin;
			return jackpotWinScreen;
		}

		protected void OnScreenClose()
		{
			if (onClose != null)
			{
				onClose();
			}
		}
	}
}
