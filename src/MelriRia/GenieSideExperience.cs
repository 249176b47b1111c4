/*
 * Before wins are calculated, every spin counts toward a cooldown; once the cooldown has passed, a
 * random roll against the genie odds can trigger a wish. A wish tries each distinct regular symbol
 * on the visible grid by turning it wild in a cloned result set and pricing the clone with the
 * calculator. The best symbol is then applied to the real grid: each changed cell is tagged with
 * GenieSideExperienceSymbolData holding its former identifiers, and the cooldown restarts. The
 * odds object is exposed through getSideExperinceOddsParser, so it can be filled by parsing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Once the cooldown has passed, with the genie odds the genie grants a wish before wins are
	/// calculated: every cell of the one regular symbol whose turning wild pays most becomes wild.
	/// </summary>
	public class GenieSideExperience : ISideExperience
	{
		private SpinResultsCalcualtor m_Calculator;
		private int m_Lines;
		private GenieSideExperienceOdds m_Odds = new GenieSideExperienceOdds();
		/// <summary>
		/// Incremented on every spin and reset to 0 only when a wish is granted.
		/// </summary>
		private int m_SpinsSinceGenie;

		public GenieSideExperience(SpinResultsCalcualtor spinResultsCalculator, int numberOfLines)
		{
			m_Calculator = spinResultsCalculator;
			m_Lines = numberOfLines;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			m_SpinsSinceGenie++;
			// With the default cooldown of 65, the first 64 spins after a wish never trigger. From
			// the 65th spin on, each spin triggers with chance genieOdds, since Random.value lies
			// in [0,1].
			if (m_SpinsSinceGenie < m_Odds.genieCooldown || Random.value >= m_Odds.genieOdds) { return; }

			List<ResultSymbolData> cells = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
			List<int> regularSymbols = new List<int>();
			foreach (ResultSymbolData cell in cells)
			{
				// Duplicates are dropped, so each symbol is tried only once.
				if (isRegular(cell.symbolIdentifier) && !regularSymbols.Contains(cell.symbolIdentifier)) { regularSymbols.Add(cell.symbolIdentifier); }
			}
			if (regularSymbols.Count == 0) { return; }

			int bestSymbol = regularSymbols[0];
			// Starting at -1 lets even a zero-paying first trial win the comparison, so bestSymbol
			// is always a tried symbol. The strict > keeps the earlier symbol when two trials tie.
			long bestWin = -1;
			foreach (int symbol in regularSymbols)
			{
				// Trials run on a clone, so the real grid stays unchanged until the best symbol is
				// known.
				ResultSet trialSet = resultSet.Clone();
				foreach (ResultSymbolData cell in trialSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
				{
					if (cell.symbolIdentifier == symbol) { cell.symbolIdentifier = (int)OddsData.SYMBOLS.WILD; }
				}
				long win = m_Calculator.calculate(trialSet, 1, m_Lines, 0, null, null, trialSet.SackWin, false).winAmount;
				if (win > bestWin)
				{
					bestWin = win;
					bestSymbol = symbol;
				}
			}

			foreach (ResultSymbolData cell in cells)
			{
				if (cell.symbolIdentifier != bestSymbol) { continue; }
				// The original identifiers are saved before they are overwritten. The director
				// later finds these records by type GENIE_SIDE_EXPERIENCE.
				cell.AddSideExperienceData(new GenieSideExperienceSymbolData(cell.itemIdentifier, cell.symbolIdentifier));
				cell.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
				cell.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
			}
			m_SpinsSinceGenie = 0;
		}

		private static bool isRegular(int symbolIdentifier)
		{
			OddsData.SYMBOLS id = (OddsData.SYMBOLS)symbolIdentifier;
			// Wild, scatter, bonus, jackpot and mystery box symbols are never candidates for
			// turning wild.
			return id != OddsData.SYMBOLS.WILD && id != OddsData.SYMBOLS.SCATTER && id != OddsData.SYMBOLS.BONUS
				&& id != OddsData.SYMBOLS.JACKPOT && id != OddsData.SYMBOLS.MYSTERY_BOX;
		}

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
