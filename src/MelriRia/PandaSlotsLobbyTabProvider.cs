using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The lobby's tab source, a part of the lobby object: all machines (by required level), the player's
	/// recent and favourite machines, the race's machines, and the popular ones the server names (the saved
	/// list until it answers). Every machine takes one small block.
	/// </summary>
	public class PandaSlotsLobbyTabProvider : MonoBehaviour, ITabProvider
	{
		private const string POPULAR_MACHINES_REQUEST = "getpopularmachines.php";

		private RaceManager m_RaceManager;
		private LobbyPlayerPreferencesData m_Preferences;
		private List<string> m_PopularMachines = new List<string>();
		private string[] m_CompetitionMachines;

		public void setupTabProvider(RaceManager raceManager, LobbyPlayerPreferencesData lobbyPlayerPrefrenceData)
		{
			m_RaceManager = raceManager;
			m_Preferences = lobbyPlayerPrefrenceData;
		}

		public List<string> getMachinesListForTab(eTabType tabType)
		{
			switch (tabType)
			{
				case eTabType.RECENT:
					return m_Preferences.getRecentMachinesPlayed();
				case eTabType.FAVORITES:
					return m_Preferences.getFavoriteMachines();
				case eTabType.POPULAR:
					return m_PopularMachines.Count > 0 ? new List<string>(m_PopularMachines) : m_Preferences.getPopularMachines();
				case eTabType.RACE:
					if (m_CompetitionMachines != null)
					{
						return new List<string>(m_CompetitionMachines);
					}
					return m_RaceManager != null ? new List<string>(m_RaceManager.raceMachines) : new List<string>();
				default:
					return StageUnlock.getAllMachinesList();
			}
		}

		public List<int> getBlockSizesForTab(eTabType tabType)
		{
			List<int> blockSizes = new List<int>();
			foreach (string machine in getMachinesListForTab(tabType))
			{
				blockSizes.Add(1);
			}
			return blockSizes;
		}

		public string[] getCompetitionMachines()
		{
			return m_CompetitionMachines;
		}

		public void setCompetitionMachinesManually(List<string> machinesList)
		{
			m_CompetitionMachines = machinesList.ToArray();
		}

		// The server answers {"machines":[...]}; a list is kept and saved, an empty or bad reply leaves the saved one.
		public void fetchPopularMachines(IPlayer player, Action onFetchingComplete, Action onFetchingFailed)
		{
			ServerRequest request = Reporter.getStandardServerRequest(player);
			request.sendRequest(POPULAR_MACHINES_REQUEST, (ServerResponse response) =>
			{
				string[] machines;
				if (response.text == null || !new JSONObject(response.text).GetStringArraySafe(out machines, "machines"))
				{
					onFetchingFailed();
					return;
				}
				if (machines.Length > 0)
				{
					m_PopularMachines = new List<string>(machines);
					overridePrefsPopularMachines();
				}
				onFetchingComplete();
			}, (ServerResponse response) =>
			{
				LogManager.sharedManager.LogWarnning("failed to fetch popular machines: " + response.error);
				onFetchingFailed();
			});
		}

		public void overridePrefsPopularMachines()
		{
			m_Preferences.setPopularMachines(m_PopularMachines);
		}

		public int getNumOfComingSoonMachinesForAllTab()
		{
			return 0;
		}
	}
}
