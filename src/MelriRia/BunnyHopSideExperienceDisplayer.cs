using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows a bunny hop win: it ends at once and hands the coins won to the machine through onWinEnd.
	/// </summary>
	public class BunnyHopSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private GameObject m_Background;
		private string m_MachineTag;
		private GameObject m_SpinButton;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.BUNNY_HOP_WIN; } }

		public BunnyHopSideExperienceDisplayer(GameObject background, string machineTag, GameObject spinButton)
		{
			m_Background = background;
			m_MachineTag = machineTag;
			m_SpinButton = spinButton;
		}
	}
}
