/*
 * Binds the trail lobby's controls and texts: the home button's click is forwarded to
 * OnHomeButtonPressed, and balance and level calls write straight into their TextMeshPro fields.
 * Every balance overload sets the text at once, ignoring any animation duration, and the collect,
 * coin-shooting, stage lock and download hooks do nothing.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The Bonanza trail's lobby screen: the home button, and the player's balance and level. The
	/// trail has no stage buttons, so the stage calls only finish their sequences.
	/// </summary>
	public class BonanzaTrailGUI : AbstractLobbyGUI
	{
		/// <summary>
		/// Optional listener; a click with nothing assigned is ignored.
		/// </summary>
		public Action OnHomeButtonPressed;
		public tk2dUIItem homeButton;
		public TextMeshPro balanceText;
		public TextMeshPro levelText;

		private void Start()
		{
			// Subscribed once in Start; nothing here unsubscribes it.
			homeButton.OnClick += onHomeButtonClick;
		}

		private void onHomeButtonClick()
		{
			if (OnHomeButtonPressed != null)
			{
				OnHomeButtonPressed();
			}
		}

		/// <summary>
		/// Progress is dropped; only the level number is shown.
		/// </summary>
		public override void setLevelProgress(int level, long progress) { setLevel(level); }
		public override void setLevel(int level) { levelText.text = level.ToString(); }
		public override void setBalance(long balance) { setBalanceImmediate(balance); }
		public override void setBalanceImmediate(long balance) { balanceText.text = Tools.getNumericFormatString(balance); }
		public override void setBalance(long balance, float duration) { setBalanceImmediate(balance); }
		public override void setCollectState(bool canCollect, string collectTimeString) { }
		public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore) { }
		public override void disableCoinStoreCollectIndication() { }
		public override void shootCoinsAnimation() { }
		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition) { }
		public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition) { }
		public override void setStageLockState(string stageName, bool isLocked) { }
		public override void setStagesRequirements(List<StageRequirements> listOfRequirements) { }
		public override void setStageDownloadProgress(string stageName, float progress) { }
		public override void onStageDownloadStarted(string stageName) { }
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString) { }
		/// <summary>
		/// Calls onComplete right away, within the same call, so the caller's sequence continues
		/// without waiting for any animation.
		/// </summary>
		public override void runStageLaunchAnimationSequence(string stageName, Action onComplete) { onComplete(); }
		public override void runStageLockedAnimationSequence(string stageName, Action onComplete) { onComplete(); }
		/// <summary>
		/// Only the home button is toggled; the texts stay as they are.
		/// </summary>
		public override void SetUIStatus(bool enabled) { homeButton.enabled = enabled; }
		public override void setStageDownloadStatus(string stageName, bool isDownloading) { }
	}
}
