/*
 * Displays wins that add free spins from symbols: the constructor loads the animation prefab for
 * the machine tag and parents it under the given object, and DisplaySideExperience unpacks a
 * matching win, hands its symbol list to the animation controller and then reports the win amount
 * through onWinEnd. The other hooks are empty or return fixed values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class AdditionalFreeSpinsFromSymbolDisplayer : ISideExperienceDisplayer
	{
		private AdditionalFreeSpinsFromSymbolAnimationController animationController;

		private string m_machineTag;

		public bool shouldDisableQuickSpin { get; set; }

		public bool shouldDisableStopSpin { get; set; }

		public AdditionalFreeSpinsFromSymbolDisplayer(string machineTag, GameObject parent)
		{
			this.m_machineTag = machineTag;
			// When the prefab is missing the error is logged and animationController stays null;
			// DisplaySideExperience then skips the animation but still reports the win.
			GameObject animationPrefab = ResourceManager.sharedManager.LoadPrefab("AdditionalFreeSpinsFromSymbolSideExperience", this.m_machineTag);
			if (animationPrefab != null)
			{
				GameObject tmpFreeSpinAnimator = UnityEngine.Object.Instantiate(animationPrefab) as GameObject;
				this.animationController = tmpFreeSpinAnimator.GetComponent<AdditionalFreeSpinsFromSymbolAnimationController>();
				tmpFreeSpinAnimator.transform.parent = parent.transform;
			}
			else
			{
				LogManager.sharedManager.LogError("AdditionalFreeSpinsFromSymbolSideExperience prefab was not found");
			}
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
		}

		public void Awake()
		{
		}

		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				// A side-experience win of any other side type falls through without calling
				// onWinEnd.
				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN)
				{
					AdditionalFreeSpinsFromSymbolWin sideExperienceWin = (AdditionalFreeSpinsFromSymbolWin)win;
					List<AdditionalFreeSpinsSymbolDataSideExperience> symbolsSideExperienceData = sideExperienceWin.getSymbolsSideExperienceData();
					// Copies the entries into a new list so the controller iterates its own list
					// rather than the one the win holds.
					List<AdditionalFreeSpinsSymbolDataSideExperience> symbolsData = new List<AdditionalFreeSpinsSymbolDataSideExperience>();
					foreach (AdditionalFreeSpinsSymbolDataSideExperience symbolData in symbolsSideExperienceData)
					{
						symbolsData.Add(symbolData);
					}
					Action onComplete = delegate
					{
						// For AdditionalFreeSpinsFromSymbolWin getWinAmount always returns 0, so
						// onWinEnd receives 0.
						onWinEnd(sideExperienceWin.getWinAmount());
					};
					if (this.animationController != null)
					{
						this.animationController.playAnimationOnSymbolList(symbolsData, onComplete);
					}
					else
					{
						onComplete();
					}
				}
			}
			else
			{
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
		}

		public void DisplaySideExperienceOnSpinEnd()
		{
		}

		public void DisplayInitialState(ResultSet spinResult)
		{
		}

		public void DisplayInitialState(CompositeResultSet compResultSet)
		{
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			// Checks the win type before casting, so wins of another type return false instead of
			// reaching the cast.
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				return sideWin.getSideWinType() == SIDE_WIN_TYPE.ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN;
			}
			return false;
		}

		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}

		public void OnMachineExit()
		{
		}

		public void onBetUpPressed()
		{
		}

		public void onBetDownPressed()
		{
		}

		public void onMaxBetPressed()
		{
		}

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
		}
	}
}
