/*
 * Runs in the pre-calculation hook of each spin. It first decides whether a special or a regular
 * wild event happens, then turns randomly chosen eligible cells into WILD in place; for a regular
 * event it may run a trial calculation through the shared SpinResultsCalcualtor and undo a losing
 * change. Cells that are kept get a MatchAnySideExperienceSymbolData holding what they showed
 * before, which the director later collects for display. The only state kept between spins is the
 * count of spins since the last special wild, and every other hook is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Before wins are calculated, regular wilds (their number drawn from the wild weights: index + 1)
	/// land on random regular cells with the wild odds; once the cooldown has passed, the special
	/// (dragon) wild lands instead with the genie odds and brings the largest number. Regular wilds
	/// that would leave the spin losing are only kept with the lose odds.
	/// </summary>
	public class MatchAnySideExperience : ISideExperience
	{
		/// <summary>
		/// Used only for the trial win check in isWinning.
		/// </summary>
		private SpinResultsCalcualtor m_Calculator;
		/// <summary>
		/// A cell can be turned into a wild if it already shows WILD or if its item or symbol
		/// identifier appears in these two lists.
		/// </summary>
		private List<string> m_RegularItems = new List<string>();
		private List<int> m_RegularSymbols = new List<int>();
		private int m_Lines;
		private bool m_IsWildActive;
		private MatchAnySideExperienceOdds m_Odds;
		/// <summary>
		/// Starts at 0 and is raised at the top of every pre-calculation call, so with
		/// genieCooldown 10 the special wild first becomes possible on the tenth call after
		/// construction or after the last special.
		/// </summary>
		private int m_SpinsSinceSpecialWild;

		public MatchAnySideExperience(SpinResultsCalcualtor spinResultsCalculator, SymbolDimensions[] regularSymbols, MachineSettings machineSettings)
		{
			m_Calculator = spinResultsCalculator;
			foreach (SymbolDimensions dimensions in regularSymbols)
			{
				m_RegularItems.Add(dimensions.itemIdentifier);
				m_RegularSymbols.Add((int)dimensions.symbolIdentifier);
			}
			m_Lines = (int)machineSettings.NUMBER_OF_LINES;
			m_IsWildActive = machineSettings.data.sideExperiencesConfiguration.matchAnyIsWildActive;
			m_Odds = new MatchAnySideExperienceOdds(machineSettings.data.sideExperiencesConfiguration);
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			m_SpinsSinceSpecialWild++;
			MatchAnySideExperienceSymbolData.matchExperienceType experienceType;
			int numOfWilds;
			// The special check runs first and does not depend on matchAnyIsWildActive; a regular
			// event is only tried when the special check fails.
			if (m_SpinsSinceSpecialWild >= m_Odds.genieCooldown && Random.value < m_Odds.genieOdds)
			{
				experienceType = MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD;
				numOfWilds = m_Odds.wildsWeights.Length;
				m_SpinsSinceSpecialWild = 0;
			}
			else if (m_IsWildActive && Random.value < m_Odds.wildOdds)
			{
				experienceType = MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD;
				// The count is the weighted index plus one: with weights {5,3,2}, index 1 gives 2
				// wilds, while a special always takes the array length, here 3.
				numOfWilds = Tools.getRandomIndexFromWeightsArray(m_Odds.wildsWeights) + 1;
			}
			else
			{
				return;
			}

			List<ResultSymbolData> candidates = new List<ResultSymbolData>();
			foreach (ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
			{
				if (symbol.symbolIdentifier == (int)OddsData.SYMBOLS.WILD || m_RegularItems.Contains(symbol.itemIdentifier) || m_RegularSymbols.Contains(symbol.symbolIdentifier))
				{
					candidates.Add(symbol);
				}
			}
			List<ResultSymbolData> picked = new List<ResultSymbolData>();
			List<string> origItems = new List<string>();
			List<int> origSymbols = new List<int>();
			// Picks without repeats; when there are fewer candidates than wanted, all of them are
			// turned and the loop stops early.
			for (int i = 0; i < numOfWilds && candidates.Count > 0; i++)
			{
				int index = Random.Range(0, candidates.Count);
				ResultSymbolData symbol = candidates[index];
				candidates.RemoveAt(index);
				picked.Add(symbol);
				origItems.Add(symbol.itemIdentifier);
				origSymbols.Add(symbol.symbolIdentifier);
				// The cell objects are changed in place so that the trial calculation below sees
				// the wilds.
				symbol.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
				symbol.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
			}

			// A regular change that leaves the spin with no win, scatter or bonus is kept only
			// when the draw falls below loseOdds. Otherwise each picked cell gets its old
			// identifiers back from the parallel lists and no symbol data is added. Special wilds
			// are always kept.
			if (experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD && !isWinning(resultSet) && Random.value >= m_Odds.loseOdds)
			{
				for (int i = 0; i < picked.Count; i++)
				{
					picked[i].itemIdentifier = origItems[i];
					picked[i].symbolIdentifier = origSymbols[i];
				}
				return;
			}
			for (int i = 0; i < picked.Count; i++)
			{
				// Cells that already showed WILD are recorded with identifierWasChanged false.
				picked[i].AddSideExperienceData(new MatchAnySideExperienceSymbolData(experienceType, origSymbols[i] != (int)OddsData.SYMBOLS.WILD, origItems[i], origSymbols[i]));
			}
		}

		private bool isWinning(ResultSet resultSet)
		{
			// Trial calculation on the already modified result set; any payout, scatter or bonus
			// counts as winning.
			SpinResult trial = m_Calculator.calculate(resultSet, 1, m_Lines, 0, null, null, resultSet.SackWin, false);
			return trial.winAmount > 0 || trial.hasScatter || trial.hasBonus;
		}

		/// <summary>
		/// Returns the odds object built in the constructor, so values parsed into it affect later
		/// spins.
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
