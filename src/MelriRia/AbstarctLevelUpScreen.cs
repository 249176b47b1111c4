using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the level-up screens. Create takes the screen from the level-up scene Machine loaded,
	/// or builds it from the machine's "LevelUpScreen" prefab, then hands it the new level, the bonus
	/// and the close callback; each screen shows them and calls the callback when it closes.
	/// </summary>
	public abstract class AbstarctLevelUpScreen : MonoBehaviour
	{
		/// <summary>
		/// Called when the level-up screen has closed.
		/// </summary>
		public delegate void OnClose();

		public bool isAutoSpin;
		public bool isMinimized;
		public Action<bool> onMinimizedValueChanged;

		protected Screen screen;
		protected int newLevel;
		protected long bonusAmount;
		protected OnClose onCloseCallback;

		public abstract void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback);

		public static void Create(bool isInLoadedScene, int newLevel, long bonusAmount, string resourceRequestTag, OnClose onClose,
			bool isAutoSpin, bool isMinimized, Action<bool> onMinimizedValueChanged, GameObject parent)
		{
			AbstarctLevelUpScreen levelUpScreen;
			if (isInLoadedScene)
			{
				levelUpScreen = (AbstarctLevelUpScreen)FindObjectOfType(typeof(AbstarctLevelUpScreen));
			}
			else
			{
				GameObject levelUpScreenPrefab = ResourceManager.sharedManager.LoadPrefab("LevelUpScreen", resourceRequestTag);
				GameObject levelUpScreenObject = (GameObject)Instantiate(levelUpScreenPrefab);
				levelUpScreen = (AbstarctLevelUpScreen)levelUpScreenObject.GetComponent(typeof(AbstarctLevelUpScreen));
			}
			levelUpScreen.transform.parent = parent.transform;
			// The flags are read by Construct, so they are set first.
			levelUpScreen.isAutoSpin = isAutoSpin;
			levelUpScreen.isMinimized = isMinimized;
			levelUpScreen.onMinimizedValueChanged = onMinimizedValueChanged;
			levelUpScreen.Construct(newLevel, bonusAmount, onClose);
		}
	}
}
