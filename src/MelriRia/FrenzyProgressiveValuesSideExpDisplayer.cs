/*
 * A MonoBehaviour displayer that recognises only side-experience wins of type
 * FRENZY_PROGRESSIVE_WIN. When asked to display one, it reports the win's amount straight back
 * through onWinEnd, with no animation. Setup stores the machine settings, player, bet index, GUI
 * and stop-spin flag. The bet buttons move the stored index up, or down to no lower than zero. The
 * remaining hooks do nothing, return false or return null.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Component on the frenzy machine: it keeps the settings, player and current bet index, and a
	/// frenzy progressive win ends at once with its amount.
	/// </summary>
	public class FrenzyProgressiveValuesSideExpDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		private MachineSettings m_Settings;
		private Player m_Player;
		private int m_CurrentBetIndex;
		private MachineGUI m_MachineGUI;
		private bool m_IsStopSpinEnabled;

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		public bool shouldDisableQuickSpin { get { return false; } }
		public bool shouldDisableStopSpin { get { return false; } }

		public void Setup(MachineSettings machineSettings, Player player, int currentBetIndex, MachineGUI machineGUI, bool isStopSpinEnabled)
		{
			m_Settings = machineSettings;
			m_Player = player;
			m_CurrentBetIndex = currentBetIndex;
			m_MachineGUI = machineGUI;
			m_IsStopSpinEnabled = isStopSpinEnabled;
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			// The && short-circuits, so the cast to ISideExperienceWin only runs for wins already
			// known to be side experiences.
			return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.FRENZY_PROGRESSIVE_WIN;
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// A win of any other type is ignored, and onWinEnd is never called for it.
			if (hasSideExperienceToDisplay(win))
			{
				onWinEnd(win.getWinAmount());
			}
		}

		public void onBetUpPressed() { m_CurrentBetIndex++; }
		/// <summary>
		/// Clamped at zero, so pressing bet down at index 0 leaves it at 0. Bet up has no upper
		/// bound here.
		/// </summary>
		public void onBetDownPressed() { m_CurrentBetIndex = Math.Max(0, m_CurrentBetIndex - 1); }
		public void onMaxBetPressed() {}

		public void DisplayInitialState(ResultSet spinResult) {}
		public void DisplayInitialState(CompositeResultSet compResultSet) {}
		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) {}
		public void SetOnDisplayWinGain(Action<long> onWinGain) {}
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {}
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {}
		public void DisplaySideExperienceOnSpinEnd() {}
		public bool shouldPromptProgressLossOnExit() { return false; }
		public void OnAutoSpinStatusChanged(bool isAutoSpinOn) {}
		public IStageData getStageDataByContext(MachineStageDataContext context) { return null; }
		public void OnMachineExit() {}
	}
}
