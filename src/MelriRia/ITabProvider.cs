/*
 * Supplies lobby tab contents: machine names and block sizes per eTabType, competition machines
 * set or read, popular machines fetched for a player, and a coming-soon count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public interface ITabProvider
    {
		List<string> getMachinesListForTab(eTabType tabType);
		List<int> getBlockSizesForTab(eTabType tabType);

		string[] getCompetitionMachines();
		void setCompetitionMachinesManually(List<string> machinesList);

		void setupTabProvider(RaceManager raceManager, LobbyPlayerPreferencesData lobbyPlayerPrefrenceData);

		/// <summary>
		/// Takes separate callbacks for a finished fetch and a failed one.
		/// </summary>
		void fetchPopularMachines(IPlayer player, Action onFetchingComplete, Action onFetchingFailed);
		void overridePrefsPopularMachines();

		/// <summary>
		/// Returns how many machines are comming soon in all tab
		/// </summary>
		int getNumOfComingSoonMachinesForAllTab();
    }
}
