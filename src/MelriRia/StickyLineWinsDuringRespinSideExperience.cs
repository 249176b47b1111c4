/*
 * Keeps respin state across spins: the respins left, the saved symbols of stuck cells keyed by
 * column and row, and the line-win cells of the latest count. In each spin,
 * ModifyResultSetBeforeCalculation masks the stuck cells and
 * ModifyWinningSymbolsCombinationWinsAfterCalculation records the winning cells.
 * ModifyResultSetAfterCalculation then restores the stuck symbols, starts respins on a middle wild
 * and sticks the new winning cells. hasFollowUpSpin and the hasRespin flags ask for another spin
 * while respins are left.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A wild landing in the middle cell wins numOfRespins respins. The middle wild and the cells of
	/// the spin's line wins stick, and so do the cells of every line won during the respins. While
	/// the wins are counted a stuck cell (other than a wild) counts as the non-paying symbol, so a
	/// line already paid does not pay again; after the count it shows its symbol again.
	/// </summary>
	public class StickyLineWinsDuringRespinSideExperience : ISideExperience
	{
		private StickyLineWinsDuringRespinSideExperienceConfiguration m_Configuration;
		/// <summary>
		/// Keys are (column, row); the values are new objects holding the symbol at the time the
		/// cell stuck, so later grid changes leave them unchanged.
		/// </summary>
		private Dictionary<Vector2, ResultSymbolData> m_StickyCells = new Dictionary<Vector2, ResultSymbolData>();
		private List<Vector2> m_WinningCells = new List<Vector2>();
		private int m_RespinsLeft;
		/// <summary>
		/// True only for the first respin of a run; it is passed into RespinsLeftResultData and
		/// then cleared.
		/// </summary>
		private bool m_FirstRespin;
		private bool m_InRespin;

		public StickyLineWinsDuringRespinSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator, StickyLineWinsDuringRespinSideExperienceConfiguration configuration)
		{
			m_Configuration = configuration;
		}

		public bool hasFollowUpSpin() { return m_RespinsLeft > 0; }

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// Decided before the decrement, so the last respin (1 left) still counts as a respin.
			m_InRespin = m_RespinsLeft > 0;
			if (!m_InRespin)
			{
				return;
			}
			resultSet.AddSideExperienceResultData(new RespinsLeftResultData(m_RespinsLeft, m_FirstRespin));
			m_FirstRespin = false;
			// Example: numOfRespins 3 gives records with 3, 2 and 1 left over three respins, and
			// after the third respin the count is 0.
			m_RespinsLeft--;
			foreach (KeyValuePair<Vector2, ResultSymbolData> sticky in m_StickyCells)
			{
				ResultSymbolData cell = resultSet.actualSymbols[(int)sticky.Key.x][(int)sticky.Key.y];
				bool isWild = sticky.Value.symbolIdentifier == (int)OddsData.SYMBOLS.WILD;
				cell.itemIdentifier = isWild ? sticky.Value.itemIdentifier : m_Configuration.nonPayingSymbol.ToString();
				// Both identifiers are set: the item as the enum's name and the symbol as its
				// number.
				cell.symbolIdentifier = isWild ? sticky.Value.symbolIdentifier : (int)m_Configuration.nonPayingSymbol;
			}
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
			// Cleared on every count, so only the current spin's line cells are stuck afterwards.
			m_WinningCells.Clear();
			foreach (WinningSymbolsCombination lineWin in lineWins)
			{
				m_WinningCells.AddRange(lineWin.winningSymbols);
			}
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Puts the saved symbols back in the grid, replacing the non-paying mask set before
			// the count.
			foreach (KeyValuePair<Vector2, ResultSymbolData> sticky in m_StickyCells)
			{
				ResultSymbolData cell = resultSet.actualSymbols[(int)sticky.Key.x][(int)sticky.Key.y];
				cell.itemIdentifier = sticky.Value.itemIdentifier;
				cell.symbolIdentifier = sticky.Value.symbolIdentifier;
			}
			if (!m_InRespin)
			{
				ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
				// Middle by integer division: 5 columns of 3 rows give (2, 1); with an even size
				// the higher of the two middle indices is used.
				Vector2 middle = new Vector2(symbols.Length / 2, symbols[symbols.Length / 2].Length / 2);
				// Checked only outside respins, so a middle wild during respins does not restart
				// the count.
				if (m_Configuration.numOfRespins <= 0 || symbols[(int)middle.x][(int)middle.y].symbolIdentifier != (int)OddsData.SYMBOLS.WILD)
				{
					return;
				}
				m_RespinsLeft = m_Configuration.numOfRespins;
				m_FirstRespin = true;
				// Drops the cells of any earlier run, so the middle wild is the first cell stuck.
				m_StickyCells.Clear();
				stick(resultSet, middle);
			}
			// Runs on a base spin that triggered and on every respin; a base spin that did not
			// trigger has already returned, so its line cells never stick.
			foreach (Vector2 cell in m_WinningCells)
			{
				stick(resultSet, cell);
			}
			// After the last respin the stuck cells are cleared, so the next base spin starts
			// without them.
			if (m_RespinsLeft == 0)
			{
				m_StickyCells.Clear();
			}
			if (m_RespinsLeft > 0)
			{
				resultSet.hasRespin = true;
			}
		}

		private void stick(ResultSet resultSet, Vector2 cell)
		{
			// A cell that is already stuck keeps its first saved symbol, so sticking it again
			// changes nothing.
			if (!m_StickyCells.ContainsKey(cell))
			{
				ResultSymbolData symbol = resultSet.actualSymbols[(int)cell.x][(int)cell.y];
				m_StickyCells.Add(cell, new ResultSymbolData(symbol.itemIdentifier, symbol.symbolIdentifier));
			}
		}

		public void onMachineExit()
		{
			// Leaving the machine drops any running respin series and its stuck cells.
			m_RespinsLeft = 0;
			m_StickyCells.Clear();
		}

		public bool canCompleteExperience() { return false; }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void Reset() { }
		public void OnBeforeResultSetOddsGeneration() { }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult)
		{
			// Sets the flag on the spin result as well, so the next respin is requested there too.
			if (m_RespinsLeft > 0)
			{
				spinResult.hasRespin = true;
			}
		}

		public int GetAdditionalFreeSpins() { return 0; }
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
