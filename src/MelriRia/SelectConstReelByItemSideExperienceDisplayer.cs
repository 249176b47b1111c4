using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Places the prefab of the select-const-reel item collect bar on the machine; its win has no animation of its own and ends at once, the reels already show the result.
	/// </summary>
	public class SelectConstReelByItemSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private GameObject m_ExperienceObject;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.SELECT_CONST_REEL; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			SelectConstReelByItemSideExperienceDisplayer displayer = new SelectConstReelByItemSideExperienceDisplayer();
			displayer.m_ExperienceObject = LoadExperienceObject("SelectConstReelByItemCollectBar", machineSettings.MACHINE_TAG, machine);
			return displayer;
		}
	}
}
