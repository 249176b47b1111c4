using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Places the prefab of the on-reels wild on the machine; its win has no animation of its own and ends at once, the reels already show the result.
	/// </summary>
	public class OnReelsWildDisplayer : SideExperienceDisplayerBase
	{
		private GameObject m_ExperienceObject;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.ON_REELS_WILD; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			OnReelsWildDisplayer displayer = new OnReelsWildDisplayer();
			displayer.m_ExperienceObject = LoadExperienceObject("OnReelsWildSideExperience", machineSettings.MACHINE_TAG, machine);
			return displayer;
		}
	}
}
