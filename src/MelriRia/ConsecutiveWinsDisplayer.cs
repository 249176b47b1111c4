using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows a consecutive-wins win: the changed symbols are already in the result the reels show,
	/// so the win ends at once.
	/// </summary>
	public class ConsecutiveWinsDisplayer : SideExperienceDisplayerBase
	{
		private MachineSettings m_Settings;
		private GameObject m_Machine;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.CONSECUTIVE_WINS_WIN; } }

		public ConsecutiveWinsDisplayer(MachineSettings machineSettings, GameObject machine)
		{
			m_Settings = machineSettings;
			m_Machine = machine;
		}
	}
}
