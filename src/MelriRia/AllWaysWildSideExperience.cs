/*
 * Before wins are calculated, it rolls the odds and picks one eligible reel at random. It then
 * rewrites every visible cell of that reel to a wild, keeping each cell's old symbol in side data.
 * It only changes the result set, so win calculation then treats the reel as wild, and the paired
 * director shows it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// With the odds (free-spin odds in free spins; only in free spins when onlyInScatter) one reel,
	/// picked among those with an item identifier configured, turns wild from top to bottom before
	/// wins are calculated. Its cells take that reel's identifier (the scatter list in free spins).
	/// </summary>
	public class AllWaysWildSideExperience : ISideExperience
	{
		private AllWaysWildConfiguration m_Configuration;
		private AllWaysWildSideExperienceOdds m_Odds = new AllWaysWildSideExperienceOdds();

		public AllWaysWildSideExperience(MachineSettings machineSettings)
		{
			// The configuration is read once, when the object is built, so later changes to the
			// machine settings are not seen.
			m_Configuration = machineSettings.data.sideExperiencesConfiguration.allWaysWildConfiguration;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			if (m_Configuration.onlyInScatter && !inFreeSpins) { return; }
			// The spin goes ahead only when the random value is below the odds. The default of
			// 0.05 gives about one spin in twenty, and 0.25 gives about one free spin in four.
			if (Random.value >= (inFreeSpins ? m_Odds.freeSpinsOdds : m_Odds.odds)) { return; }
			// The scatter list is used only in free spins and only when it is non-empty. Otherwise
			// the normal list is used.
			string[] identifiers = inFreeSpins && m_Configuration.itemIdentifiersForReelScatter != null && m_Configuration.itemIdentifiersForReelScatter.Length > 0
				? m_Configuration.itemIdentifiersForReelScatter : m_Configuration.itemIdentifiersForReel;
			if (identifiers == null) { return; }

			ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
			List<int> reels = new List<int>();
			// The loop stops at the shorter of the reel count and the identifier list. For
			// example, identifiers {"", "A", "B"} on five reels make only reels 1 and 2
			// candidates.
			for (int reel = 0; reel < symbols.Length && reel < identifiers.Length; reel++)
			{
				if (!string.IsNullOrEmpty(identifiers[reel])) { reels.Add(reel); }
			}
			if (reels.Count == 0) { return; }

			// The integer Random.Range excludes its upper bound, so each candidate reel is equally
			// likely.
			int wildReel = reels[Random.Range(0, reels.Count)];
			foreach (ResultSymbolData symbol in symbols[wildReel])
			{
				// The old identifiers are saved before they are overwritten. If the order were
				// reversed, the saved data would already read wild.
				symbol.AddSideExperienceData(new AllWaysWildSideExperienceSymbolData(symbol.itemIdentifier, symbol.symbolIdentifier, wildReel));
				symbol.itemIdentifier = identifiers[wildReel];
				// Setting the symbol number to WILD is what makes win calculation treat the cell
				// as wild. The item identifier only selects the reel's shown art.
				symbol.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
			}
		}

		/// <summary>
		/// The same odds instance that the roll reads is returned, so server values parsed into it
		/// take effect on later spins.
		/// </summary>
		public ISideExperienceOdds getSideExperinceOddsParser() { return m_Odds; }

		public bool canCompleteExperience() { return false; }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void Reset() { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		public bool hasFollowUpSpin() { return false; }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }
		public int GetAdditionalFreeSpins() { return 0; }
		public void onMachineExit() { }
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
