/*
 * Decides whether one lobby challenge machine must be shown locked after its challenge is
 * finished, and also sets its theme banner and minimum-bet label. Call setPlayerDetails before
 * setMachineComponent, because the level check reads the stored playerLevel. To lock a machine,
 * disableMachine grays the banner, shows the lock layer with its message and sets a flag that
 * callers read through getShouldDisablePlay.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class PandaTrailMachineLockComponent : MonoBehaviour, ITrailMachineLockComponent
	{
		public PandaSlotsLobbyMachineLockLayer lockLayer;
		public tk2dSprite lockLayerSprite;
		public GameObject lockLayerTextObject;
		public GameObject lockGraphics;
		public GameObject minimumBetComponent;
		private Material material;
		private int playerLevel;
		private long playerBalance;
		public tk2dSprite machineBanner;
		private bool shouldDisablePlay = false;

		private static readonly string THEME_SUFFIX = "_theme";
		private static readonly string LOCK_LAYER_LEVEL = "CHALLENGE\nCOMPLETE!\n<size=170>REACH LEVEL {0}\nTO CONTINUE THIS\nCHALLENGE</size>";
		private static readonly string LOCK_LAYER_BALANCE = "CHALLENGE\nCOMPLETE!\n<size=170>REACH A BALANCE OF\n{0}\nTO CONTINUE THIS\nCHALLENGE</size>";
		private static readonly string BALANCE_LOCK_LAYER_SPRITE_NAME = "highroller_lock";

		public void setMachineComponent(PandaTrailChallengesData challengeData)
		{
			bool lockedMachine = false;

			if (machineBanner != null)
			{
				machineBanner.SetSprite (challengeData.machine + THEME_SUFFIX);
			}

			// Locks are only considered once accumulated progress reaches the third reward target,
			// so rewardPerTarget needs at least three entries. Below that, the machine stays
			// playable.
			if (challengeData.dataPack.accumulated >= challengeData.rewardPerTarget [2].target)
			{
				StageRequirements requirementsForStage = GameConfig.data.getStageRequirements (challengeData.machine);

				// A balance requirement takes precedence, so the level check is skipped for any
				// stage that sets one. The stage stays locked unless its saved unlock value is
				// exactly "yes". A missing key also locks it.
				if (requirementsForStage.requiredBalance > 0) 
				{
					if (PlayerPreferencesWriter.HasKey (Lobby.STAGE_UNLOCKED_STRING + requirementsForStage.stageName, null)) {
						string stageUnlocked = PlayerPreferencesWriter.GetString(Lobby.STAGE_UNLOCKED_STRING + requirementsForStage.stageName, null);
						if(!stageUnlocked.Equals("yes")) 
						{
							disableMachine(false, String.Format(LOCK_LAYER_BALANCE, requirementsForStage.requiredBalance));
							lockedMachine = true;
						}
					} 
					else 
					{
						disableMachine(false, String.Format(LOCK_LAYER_BALANCE, requirementsForStage.requiredBalance));
						lockedMachine = true;
					}
				} 
				else if (requirementsForStage.requiredLevel > playerLevel) 
				{
					disableMachine(true, String.Format(LOCK_LAYER_LEVEL, requirementsForStage.requiredLevel));
					lockedMachine = true;
				}
			}

			if (machineBanner != null && minimumBetComponent != null)
			{
				// The bet label is filled only for an unlocked machine with a nonzero minimum bet.
				// Otherwise its parent holder is hidden.
				if (challengeData.minimumBetForChallenge != 0 && lockedMachine == false) 
				{
					((ITextComponent)minimumBetComponent.GetComponent (typeof(ITextComponent))).text = 
						Tools.getNumericFormatString (challengeData.minimumBetForChallenge);
				} 
				else 
				{
					minimumBetComponent.transform.parent.gameObject.SetActive (false);
				}
			}
		}

		private void disableMachine(bool isLevelLock, string lockLayerText)
		{
			// Balance locks hide the default lock graphics and swap in the high-roller sprite,
			// while level locks keep the defaults.
			if (!isLevelLock) {
				lockGraphics.SetActive (false);
				lockLayerSprite.SetSprite (BALANCE_LOCK_LAYER_SPRITE_NAME);
			}

			// Renderer.material returns this renderer's own material instance, so the grayscale
			// change does not reach other banners.
			material = machineBanner.gameObject.GetComponent<Renderer> ().material;
			material.SetFloat ("_GrayScale", 1.0f);
			lockLayer.SetLockLayerCompleteString (lockLayerText);
			lockLayer.gameObject.SetActive (true);
			shouldDisablePlay = true;
		}

		public void setPlayerDetails(int playerLevel, long playerBalance)
		{
			this.playerLevel = playerLevel;
			this.playerBalance = playerBalance;
		}

		/// <summary>
		/// Nothing resets this flag, so once a lock is applied it stays true for this component.
		/// </summary>
		public bool getShouldDisablePlay()
		{
			return shouldDisablePlay;
		}

		public GameObject getGameObject()
		{
			return this.gameObject;
		}
	}
}
