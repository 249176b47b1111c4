/*
 * Before calculation it records whether the spin is a free spin, because the after-calculation
 * hook does not get that flag. After calculation it scans the visible cells, draws a count for
 * each listed symbol and keeps the running total. The other hooks and the extra-spin queries read
 * that total, so it must be filled before they are asked.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Each listed symbol that lands (during free spins only, when so built) gives extra free spins,
	/// drawn by the odds; the cell carries an AdditionalFreeSpinsSymbolDataSideExperience with the
	/// count, and the spin adds them to the free spins left.
	/// </summary>
	public class AdditionalFreeSpinsFromSymbolSideExperience : ISideExperience
	{
		private List<OddsData.SYMBOLS> m_Symbols;
		private bool m_OnlyInFreeSpins;
		private AdditionalFreeSpinsFromSymbolOdds m_Odds = new AdditionalFreeSpinsFromSymbolOdds();
		/// <summary>
		/// Set in the before-calculation hook and read in the after-calculation hook, so the two
		/// must run in that order on each spin.
		/// </summary>
		private bool m_InFreeSpins;
		private int m_AdditionalFreeSpins;

		public AdditionalFreeSpinsFromSymbolSideExperience(List<OddsData.SYMBOLS> symbols, bool onlyInFreeSpins)
		{
			// A null list becomes empty, so Contains works and no symbol ever matches.
			m_Symbols = symbols ?? new List<OddsData.SYMBOLS>();
			m_OnlyInFreeSpins = onlyInFreeSpins;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			m_InFreeSpins = inFreeSpins;
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Cleared first, so a spin that is skipped or finds no symbol reports 0 rather than
			// the previous spin's count.
			m_AdditionalFreeSpins = 0;
			if (m_OnlyInFreeSpins && !m_InFreeSpins)
			{
				return;
			}
			foreach (ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
			{
				// The reel symbol's number is cast to the enum so that it can be compared with the
				// configured list.
				if (m_Symbols.Contains((OddsData.SYMBOLS)symbol.symbolIdentifier))
				{
					// Each matching cell draws on its own. Two matching symbols drawing 2 and 3
					// give a total of 5. A draw of 0 still attaches data to the cell but adds
					// nothing.
					int freeSpins = m_Odds.drawFreeSpins();
					symbol.AddSideExperienceData(new AdditionalFreeSpinsSymbolDataSideExperience(freeSpins));
					m_AdditionalFreeSpins += freeSpins;
				}
			}
		}

		/// <summary>
		/// Completion, the count returned and the scatter reward all read the same total from the
		/// last calculation.
		/// </summary>
		public bool canCompleteExperience() { return m_AdditionalFreeSpins > 0; }
		public int GetAdditionalFreeSpins() { return m_AdditionalFreeSpins; }
		// The extra spins are counted only on a spin that rewards a scatter.
		public bool shouldRewardScatter(ResultSet resultSet) { return m_AdditionalFreeSpins > 0; }
		public void Reset() { m_AdditionalFreeSpins = 0; }
		/// <summary>
		/// The same odds instance that drawFreeSpins uses is returned, so a server Parse on it
		/// changes later draws.
		/// </summary>
		public ISideExperienceOdds getSideExperinceOddsParser() { return m_Odds; }

		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		public bool hasFollowUpSpin() { return false; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }
		public void onMachineExit() { }
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
