using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The full-size screen that tells the player a machine is unlocked and lets them download and enter it;
	/// StageUnlock drives it. OnMachinePress asks for the machine; onMinimizedValueChanged reports the screen's
	/// "minimize" choice.
	/// </summary>
	public abstract class AbstarctStageUnlockScreen : MonoBehaviour
	{
		public Action<string, Player> OnMachinePress;
		public Action<bool> onMinimizedValueChanged;

		public bool IsAutoSpin { get; set; }

		protected Screen screen;
		protected Action onCloseCallback;

		public abstract bool CanChangeStage { get; }

		public abstract void Construct(string stageName, Player player, Action onCloseCallback);

		public abstract void CloseScreen();

		public abstract void onStageDownloadStarted(string stageName);

		public abstract void setStageDownloadProgress(string stageName, float progress);

		public abstract void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string downloadResultString);

		public abstract void Reset();

		public abstract void disablePlayButton();
	}
}
