/*
 * Applies line-win multipliers from configured multiplier wilds. Before calculation it clears the
 * previous spin's state. It may then turn each WILD cell into a configured multiplier wild by
 * population odds. Next it draws a multiplier for every multiplier-wild cell and stores it by cell
 * position. After line wins are calculated, each win through those cells is multiplied and the
 * added amount is summed for getReward and canCompleteExperience. Both phases share m_Multipliers
 * and m_AddedWinAmount, so the before-calculation call must come first in each spin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Multiplier wilds, known by item identifier, carry a fixed or weighted multiplier (a weighted one
	/// renames the cell for its sprite). A wild cell may first become one of them with its population
	/// odds (percent). Each line win through them is multiplied by the first one on the line, or by
	/// all of them when so configured, and the extra is paid as this experience's reward.
	/// </summary>
	public class WildWinLineMultiplierSideExperience : ISideExperience
	{
		private List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier> m_WildMultipliers;
		private bool m_ShouldCalculateAllWildsInLine;
		private List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> m_PopulationOdds;
		/// <summary>
		/// Keyed by (reel, row), the same coordinates looked up in each line win's winningSymbols.
		/// </summary>
		private Dictionary<Vector2, int> m_Multipliers = new Dictionary<Vector2, int>();
		private long m_AddedWinAmount;

		public WildWinLineMultiplierSideExperience(SpinResultsCalcualtor spinResultsCalculator, int numberOfLines,
			List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier> wildMultiplierList, bool shouldCalculateAllWildsInLine,
			List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> symbolPopulationOdds)
		{
			m_WildMultipliers = wildMultiplierList ?? new List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier>();
			m_ShouldCalculateAllWildsInLine = shouldCalculateAllWildsInLine;
			m_PopulationOdds = symbolPopulationOdds ?? new List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds>();
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// Cleared at the start of every spin so positions from the last spin cannot multiply
			// this one.
			m_Multipliers.Clear();
			m_AddedWinAmount = 0;
			ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
			for (int reel = 0; reel < symbols.Length; reel++)
			{
				for (int row = 0; row < symbols[reel].Length; row++)
				{
					ResultSymbolData symbol = symbols[reel][row];
					// A WILD cell renamed here is matched as a multiplier wild by the lookup just
					// below, in the same pass.
					if (symbol.symbolIdentifier == (int)OddsData.SYMBOLS.WILD) { populate(symbol); }
					WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier wildMultiplier = m_WildMultipliers.Find(wild => wild.itemIdentifier == symbol.itemIdentifier);
					if (wildMultiplier == null) { continue; }
					string origItemIdentifier = symbol.itemIdentifier;
					int multiplier = wildMultiplier.multiplier;
					// The weighted draw is used only when enabled and non-empty; otherwise the
					// fixed multiplier applies.
					if (wildMultiplier.useMultiplierWeights && wildMultiplier.multiplierWeights.Count > 0)
					{
						WildLineWinMultiplierSideExperienceConfiguration.WildMultiplierWeight weight = drawWeight(wildMultiplier.multiplierWeights);
						multiplier = weight.multiplier;
						// An empty newName keeps the name. origItemIdentifier holds the name after
						// population but before this rename.
						if (!string.IsNullOrEmpty(weight.newName)) { symbol.itemIdentifier = weight.newName; }
					}
					m_Multipliers[new Vector2(reel, row)] = multiplier;
					symbol.AddSideExperienceData(new WildWinLineMultiplierSideExperienceSymbolData(multiplier, origItemIdentifier));
				}
			}
		}

		private void populate(ResultSymbolData symbol)
		{
			foreach (SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds population in m_PopulationOdds)
			{
				// The first entry that names a configured multiplier wild and wins its roll is
				// used. With odds 25, rolls 0 to 24 of 0 to 99 succeed; odds 0 never succeed.
				if (m_WildMultipliers.Exists(wild => wild.itemIdentifier == population.itemIdentifier) && Random.Range(0, 100) < population.odds)
				{
					symbol.itemIdentifier = population.itemIdentifier;
					return;
				}
			}
		}

		private static WildLineWinMultiplierSideExperienceConfiguration.WildMultiplierWeight drawWeight(List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplierWeight> weights)
		{
			int total = 0;
			foreach (WildLineWinMultiplierSideExperienceConfiguration.WildMultiplierWeight weight in weights) { total += weight.weight; }
			// The integer max is exclusive, so roll is 0 to total - 1. Take weights 60, 30 and 10:
			// a roll of 75 passes the first (75 ≥ 60), leaves 15, and 15 < 30 picks the second.
			int roll = Random.Range(0, total);
			foreach (WildLineWinMultiplierSideExperienceConfiguration.WildMultiplierWeight weight in weights)
			{
				if (roll < weight.weight) { return weight; }
				roll -= weight.weight;
			}
			// Reached when no weight covers the roll, as when all weights are zero.
			return weights[0];
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
			// With no multiplier cells or no line wins, the wins stay as calculated.
			if (m_Multipliers.Count == 0 || lineWins == null) { return; }
			foreach (WinningSymbolsCombination lineWin in lineWins)
			{
				long factor = 1;
				foreach (Vector2 cell in lineWin.winningSymbols)
				{
					int multiplier;
					if (!m_Multipliers.TryGetValue(cell, out multiplier)) { continue; }
					factor *= multiplier;
					// Unless all wilds count, only the first multiplier cell in winningSymbols
					// order is used.
					if (!m_ShouldCalculateAllWildsInLine) { break; }
				}
				// A factor of 1 (no multiplier cell, or a 1x wild) leaves the win unchanged.
				if (factor <= 1) { continue; }
				// The extra is taken from the win before it is multiplied. With 2x and 3x both
				// counted, a win of 50 gets factor 6, adds 250 and becomes 300.
				m_AddedWinAmount += lineWin.winAmount * (factor - 1);
				lineWin.winAmount *= factor;
			}
		}

		public bool canCompleteExperience() { return m_AddedWinAmount > 0; }
		public long getReward() { return m_AddedWinAmount; }
		/// <summary>
		/// Always true, because multiplied line wins can change the big-win outcome.
		/// </summary>
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return true; }
		/// <summary>
		/// Only the reward sum is cleared; the multipliers are rebuilt at the next spin.
		/// </summary>
		public void Reset() { m_AddedWinAmount = 0; }

		public bool canCompleteExperienceInCascade() { return false; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }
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
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
