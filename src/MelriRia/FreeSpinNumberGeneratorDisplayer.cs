using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Places the prefab of the free spins number generator on the machine; its win has no animation of its own and ends at once, the reels already show the result.
	/// </summary>
	public class FreeSpinNumberGeneratorDisplayer : SideExperienceDisplayerBase
	{
		private GameObject m_ExperienceObject;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.FREE_SPIN_NUMBER_GENERATOR; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			FreeSpinNumberGeneratorDisplayer displayer = new FreeSpinNumberGeneratorDisplayer();
			displayer.m_ExperienceObject = LoadExperienceObject("FreeSpinNumberGeneratorSideExperience", machineSettings.MACHINE_TAG, machine);
			return displayer;
		}
	}
}
