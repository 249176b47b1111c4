using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Component on the hot road machine: it keeps the bar collection target, and a hot road win
	/// ends once shown.
	/// </summary>
	public class HotRoadExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		private int m_BarCollectionTarget;

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		public bool shouldDisableQuickSpin { get { return false; } }
		public bool shouldDisableStopSpin { get { return false; } }

		public void Setup(int barCollectionTarget)
		{
			m_BarCollectionTarget = barCollectionTarget;
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.HOT_ROAD_WIN;
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (hasSideExperienceToDisplay(win))
			{
				onWinEnd(win.getWinAmount());
			}
		}

		public void DisplayInitialState(ResultSet spinResult) {}
		public void DisplayInitialState(CompositeResultSet compResultSet) {}
		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) {}
		public void SetOnDisplayWinGain(Action<long> onWinGain) {}
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {}
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {}
		public void DisplaySideExperienceOnSpinEnd() {}
		public bool shouldPromptProgressLossOnExit() { return false; }
		public void onBetUpPressed() {}
		public void onBetDownPressed() {}
		public void onMaxBetPressed() {}
		public void OnAutoSpinStatusChanged(bool isAutoSpinOn) {}
		public IStageData getStageDataByContext(MachineStageDataContext context) { return null; }
		public void OnMachineExit() {}
	}
}
