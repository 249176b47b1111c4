using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Joins a machine to the running race: it claims no win, it keeps the race manager and player
	/// so the race's screens can be queued through addScreenToScreenLaunchingQueue.
	/// </summary>
	public class RaceSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private RaceManager m_RaceManager;
		private Player m_Player;
		private MachineSettings m_Settings;

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings, RaceManager raceManager, Player player)
		{
			RaceSideExperienceDisplayer displayer = new RaceSideExperienceDisplayer();
			displayer.m_RaceManager = raceManager;
			displayer.m_Player = player;
			displayer.m_Settings = machineSettings;
			return displayer;
		}

	}
}
