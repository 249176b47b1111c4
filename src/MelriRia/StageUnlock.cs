/*
 * Connects an unlock screen with a StageOpener for one stage name. Construct must run first: it
 * stores the name, builds the opener with five callbacks, finds the screen on the same object and
 * subscribes to it. Each callback drops events whose stage name differs from m_MachineName. The
 * flow is: a press starts an open request, download progress and completion are forwarded to the
 * screen, then openStage either asks onWillChangeStage or calls ChangeStage directly. The static
 * helpers build machine lists from GameConfig and the stored unlock flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class StageUnlock : MonoBehaviour, IStageUnlock
	{
		private AbstarctStageUnlockScreen stageUnlockScreen;
		private StageOpener stageOpener;
		/// <summary>
		/// Once set, this stops openStage from triggering a second change; nothing here resets it.
		/// </summary>
		private bool enteredStage;
		private string m_MachineName;
		/// <summary>
		/// When this is assigned, openStage hands the decision to the subscriber, which may call
		/// ChangeStage later.
		/// </summary>
		public Action<string, IStageUnlock> onWillChangeStage;
		public Action<bool> onMinimizedValueChanged;
		public bool shouldEnterStageAfterDownload = true;

		public void Construct(string stageName, Player player, Action onClose, bool isAutoSpin)
		{
			m_MachineName = stageName;
			stageOpener = new StageOpener(
				new Action<string, bool, string>(onDownloadCompleted),
				new Action<string>(onStageDownloadStarted),
				new Action<string, float>(onDownloadProgressChange),
				new Action<string>(openStage),
				new Func<AssetBundleManager.DownloadCompletionInfo, bool>(shouldOpenStageAfterDownload)
			);
			stageUnlockScreen = GetComponent(typeof(AbstarctStageUnlockScreen)) as AbstarctStageUnlockScreen;
			stageUnlockScreen.OnMachinePress += onMachinePress;
			// += combines the delegate held in the field at this moment; assigning the field
			// afterwards does not reach the screen's event.
			stageUnlockScreen.onMinimizedValueChanged += onMinimizedValueChanged;
			stageUnlockScreen.Construct(stageName, player, onClose);
			stageUnlockScreen.IsAutoSpin = isAutoSpin;
		}
	
		private void onMachinePress(string machine, Player player)
		{
			if (machine != m_MachineName)
			{
				return;
			}
			stageOpener.startOpenStageRequest(machine, player);
		}
	
		private bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
		{
			if (m_MachineName != downloadInfo.stageName)
			{
				return false;
			}

			// A local download always opens the stage; a remote one opens it only when
			// shouldEnterStageAfterDownload is true.
			return downloadInfo.localDownload || shouldEnterStageAfterDownload;
		}

		public void ChangeStage(string stageName)
		{
			// If the trigger has been called for a different machine but we're on this one, no need to listen
			if (stageName != m_MachineName)
			{
				return;
			}
			// When the screen refuses, nothing happens and enteredStage stays false, so a later
			// openStage can try again.
			if (stageUnlockScreen.CanChangeStage)
			{
				stageUnlockScreen.CloseScreen();
				AdManager.instance.startTransition();
				SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
				stageOpener.openStage(stageName);
				enteredStage = true;
			}
		}
	
			
		private void openStage(string stageName)
		{
			if (stageName != m_MachineName)
			{
				return;
			}

			if (!enteredStage)
			{
				if (onWillChangeStage != null)
				{
					onWillChangeStage(stageName, this);
				}
				else
				{
					ChangeStage(stageName);
				}
			}
		}
	
		void onStageDownloadStarted(string stageName)
		{
			if (stageName != m_MachineName)
			{
				return;
			}
			stageUnlockScreen.onStageDownloadStarted(stageName);
		}
		
		void onDownloadProgressChange(string stageName, float progress)
		{
			if (stageName != m_MachineName)
			{
				return;
			}
			stageUnlockScreen.setStageDownloadProgress(stageName, progress);
		}

		private void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
		{
			if (stageName != m_MachineName)
			{
				return;
			}
			stageUnlockScreen.onStageDownloadCompleted(stageName, downloadSucceeded, downloadInfo);
		}
	
		/// <summary>
		/// A stage is listed only if every condition below holds.
		/// </summary>
		public static List<string> getNewMachinesUnlockedForPlayer(Player player)
		{
			List<string> newMachines = new List<string>();
			List<StageRequirements> stageRequirements = GameConfig.data.STAGES_REQUIREMENTS;
		
			foreach (StageRequirements stageRequrement in stageRequirements) 
			{
				// Find returns null when no bundle configuration matches; such a stage is skipped.
				AssetBundleConfiguration machineConfiguration = GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS.Find(
					delegate(AssetBundleConfiguration c)
					{
						if (c.name == stageRequrement.stageName)
					{
						return true;
					}
						return false;
					});

				// Level must equal requiredLevel exactly, not exceed it, so a stage is reported
				// only at the level where it unlocks; stages needing level 1 are never listed.
				if (player.getBalance() >= stageRequrement.requiredBalance && player.getLevel() == stageRequrement.requiredLevel && stageRequrement.requiredLevel > 1 && machineConfiguration != null && machineConfiguration.assetBundleType == AssetBundleType.Machine && isStageLocked(stageRequrement, player))
				{
					newMachines.Add(stageRequrement.stageName);
				}
		
			}
			return newMachines;
		}
	
		public static List<string> getAllMachinesList()
		{
			List<string> machinesList = new List<string>();
			// The list is copied so that sorting does not reorder the shared config list.
			List<StageRequirements> stageRequirements = new List<StageRequirements>(GameConfig.data.STAGES_REQUIREMENTS);
			
			stageRequirements.Sort(delegate(StageRequirements x, StageRequirements y)
			{
				// This orders by requiredLevel ascending; for example, levels 5 and 2 give 3, so
				// level 2 sorts first.
				return x.requiredLevel - y.requiredLevel;
			});
			
			foreach (StageRequirements stageRequrement in stageRequirements) 
			{
				AssetBundleConfiguration machineConfiguration = GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS.Find(
					delegate(AssetBundleConfiguration c)
					{
						if (c.name == stageRequrement.stageName)
					{
						return true;
					}
						return false;
					});
				
				// Stages without a matching bundle configuration, or whose bundle is not a
				// Machine, are left out.
				if (machineConfiguration != null && machineConfiguration.assetBundleType == AssetBundleType.Machine)
				{
					machinesList.Add(stageRequrement.stageName);
				}
				
			}
			return machinesList;
		}

		public static void setStageUnlockedToPlayerPreferences(string stageName)
		{
			// This writes the "yes" flag that isStageLocked treats as unlocked.
			PlayerPreferencesWriter.SetString(Lobby.STAGE_UNLOCKED_STRING + stageName, "yes");
		}

		/// <summary>
		/// A stored "yes" flag always counts as unlocked; otherwise the lobby's open state decides.
		/// </summary>
		public static bool isStageLocked(StageRequirements requirements, Player player)
		{
			string YES = "yes";
			string UNLOCKED_STRING = Lobby.STAGE_UNLOCKED_STRING;
			if (PlayerPreferencesWriter.HasKey(UNLOCKED_STRING + requirements.stageName))
			{
				string unlocked = PlayerPreferencesWriter.GetString(UNLOCKED_STRING + requirements.stageName);
				if (unlocked.Equals(YES))
				{
					return false;
				}
			}
			return !LobbyPersistentData.instance.IsStageOpen(requirements.stageName);
		}
	
		public void Reset()
		{
			stageUnlockScreen.Reset();
		}

		public void disablePlayButton()
		{
			stageUnlockScreen.disablePlayButton();
		}

		private void OnDestroy()
		{
			// This releases the opener subscriptions created in Construct.
			stageOpener.Unsubscribe();
		}
	}
}
