using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows the free spins summary screen (spins played and their win) and ends the win when it closes.
	/// </summary>
	public class FreeSpinsSummaryDisplayer : SideExperienceDisplayerBase
	{
		private MachineSettings m_Settings;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.FREE_SPINS_SUMMARY_WIN; } }

		public FreeSpinsSummaryDisplayer(MachineSettings machineSettings)
		{
			m_Settings = machineSettings;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			FreeSpinSummaryWin summaryWin = (FreeSpinSummaryWin)win;
			ShowScreenThen("FreeSpinsSummaryScreen", m_Settings.MACHINE_TAG,
				(GameObject screen) => screen.GetComponent<FreeSpinsSummaryScreen>().Setup(summaryWin.freeSpinsPlayed, summaryWin.freeSpinsWinAmount), onEnd);
		}
	}
}
