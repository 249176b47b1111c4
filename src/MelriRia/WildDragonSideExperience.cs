/*
 * Rewrites the result set before wins are counted; every other ISideExperience hook is a no-op.
 * The odds start from the machine's WildDragonValues, and the server can change them through the
 * object getSideExperinceOddsParser returns. Each burnt cell keeps its old item and symbol
 * identifiers, plus a build-up flag, in a WildDragonSideExperienceSymbolData. The dragon itself
 * pays nothing: any gain comes from the normal win calculation seeing the new wilds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Before wins are calculated a dragon may burn symbols into wilds: with the experience display
	/// odds each regular symbol turns wild with the symbol replace odds (free-spin values in free
	/// spins); otherwise, with the build-up odds, a single random symbol is burnt.
	/// </summary>
	public class WildDragonSideExperience : ISideExperience
	{
		private WildDragonValues m_Values;
		private WildDragonSideExperienceOdds m_Odds;

		public WildDragonSideExperience(MachineSettings machineSettings)
		{
			m_Values = machineSettings.data.sideExperiencesConfiguration.wildDragonValues;
			// The odds object is built once from the configured values; Parse changes its fields
			// in place, so later spins use any server overrides.
			m_Odds = new WildDragonSideExperienceOdds(m_Values);
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// With DisableDuringStickyWilds set, a sticky-wilds spin is left unchanged and no
			// random numbers are drawn.
			if (m_Values.DisableDuringStickyWilds && stickyWilds) { return; }
			List<ResultSymbolData> candidates = new List<ResultSymbolData>();
			foreach (ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
			{
				if (isRegular(symbol)) { candidates.Add(symbol); }
			}
			// A board with no regular symbol in view draws nothing at all, neither the full burn
			// nor the build-up.
			if (candidates.Count == 0) { return; }

			// Example: free-spin display odds 0.2 and replace odds 0.5 with 15 candidates. A draw
			// of 0.1 starts the full burn, and each cell turns wild with chance 0.5, about 7 or 8
			// on average. The full burn may still burn none.
			float displayOdds = inFreeSpins ? m_Odds.freeSpinExperienceDisplayOdds : m_Odds.experienceDisplayOdds;
			if (Random.value < displayOdds)
			{
				float replaceOdds = inFreeSpins ? m_Odds.freeSpinSymbolReplaceOdds : m_Odds.symbolReplaceOdds;
				foreach (ResultSymbolData symbol in candidates)
				{
					if (Random.value < replaceOdds) { burn(symbol, false); }
				}
			}
			else if (Random.value < m_Odds.buildupDisplayOdds)
			{
				// Reached only when the display draw fails. A second, independent draw against
				// buildupDisplayOdds burns one uniformly chosen candidate flagged as build-up;
				// these odds have no free-spin variant.
				burn(candidates[Random.Range(0, candidates.Count)], true);
			}
		}

		private static bool isRegular(ResultSymbolData symbol)
		{
			// The numeric identifier is read as an OddsData.SYMBOLS value. An identifier outside
			// the listed specials counts as regular.
			OddsData.SYMBOLS id = (OddsData.SYMBOLS)symbol.symbolIdentifier;
			return id != OddsData.SYMBOLS.WILD && id != OddsData.SYMBOLS.SCATTER && id != OddsData.SYMBOLS.BONUS
				&& id != OddsData.SYMBOLS.JACKPOT && id != OddsData.SYMBOLS.MYSTERY_BOX;
		}

		private static void burn(ResultSymbolData symbol, bool isBuildUp)
		{
			// The data is added before the identifiers are overwritten, so it records the symbol
			// as it was. The cell then becomes WILD by both item name and numeric id.
			symbol.AddSideExperienceData(new WildDragonSideExperienceSymbolData(symbol.itemIdentifier, symbol.symbolIdentifier, isBuildUp));
			symbol.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
			symbol.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
		}

		public ISideExperienceOdds getSideExperinceOddsParser() { return m_Odds; }

		/// <summary>
		/// The dragon only changes the board, so there is no completion, reward, cascade handling
		/// or follow-up spin.
		/// </summary>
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
