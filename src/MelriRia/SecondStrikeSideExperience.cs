/*
 * Gives some losing paid spins a second chance by overwriting part of the first pay line before
 * the regular win count, then restoring the drawn symbols after it. The before-calculation step
 * judges the untouched board with its own calculator, picks a paying symbol and records each
 * overwritten cell in m_ChangedCells. The after-calculation step reads that list back to restore
 * them, so the two calls must come in pairs on the same ResultSet.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A paid spin that would win nothing sometimes gets a second strike: a board of the machine's
	/// paying symbols is rolled, and half of the time it stops on one of them (else on
	/// LOSING_SYMBOL_TYPE). The winning symbol then fills MIN_WIN_COUNT to MAX_WIN_COUNT reels of the
	/// first pay line before the wins are counted, so the line pays. After the count the cells show
	/// their drawn symbols again: the view turns them as the board's symbols fly to them.
	/// </summary>
	public class SecondStrikeSideExperience : ISideExperience
	{
		/// <summary>
		/// No symbol index can equal it, because paying symbols are indices counted up from 0.
		/// </summary>
		public static readonly int LOSING_SYMBOL_TYPE = -1;
		public static readonly int MIN_WIN_COUNT = 3;
		public static readonly int MAX_WIN_COUNT = 5;

		/// <summary>
		/// One losing spin in ten gets a board, and half of those stop on a symbol, so 5% of
		/// eligible spins are changed.
		/// </summary>
		private const float STRIKE_ODDS = 0.1f;
		private const float WIN_ODDS = 0.5f;

		private MachineSettings m_MachineSettings;
		private PayTable m_PayTable;
		private SpinResultsCalcualtor m_Calculator;
		private Vector2[] m_FirstLine;
		private List<SecondStrikeSymbolData> m_ChangedCells = new List<SecondStrikeSymbolData>();

		public SecondStrikeSideExperience(MachineSettings machineSettings)
		{
			m_MachineSettings = machineSettings;
			m_PayTable = new PayTable(machineSettings, false);
			m_Calculator = new SpinResultsCalcualtor(m_PayTable, machineSettings.LOWEST_BONUS_DENOMINATION, machineSettings.BONUS_CONFIGURATION,
				machineSettings.GetMachineTableDimensions(), machineSettings.MACHINE_TABLE_TYPE, machineSettings.CALCULATION_TYPE, machineSettings.CURRENCY_TYPE);
			// The positions of the first pay line. Each Vector2 holds x as the reel and y as the
			// row, as the indexing below reads them.
			m_FirstLine = new LineDefinitions(machineSettings.MACHINE_TABLE_TYPE).lines[0];
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// Cleared first, so a spin that is skipped leaves nothing for the after-calculation
			// step to restore.
			m_ChangedCells.Clear();
			if (inFreeSpins)
			{
				return;
			}
			// This evaluates the board before any change, to see whether the spin already pays.
			SpinResult firstStrike = m_Calculator.calculate(resultSet, 1, (int)m_MachineSettings.NUMBER_OF_LINES, 0, m_MachineSettings.data.winThresholdConfiguration, null, SackWinType.NONE, false);
			// Any win, scatter or bonus rules the strike out, and so does the odds roll.
			if (firstStrike.winAmount > 0 || firstStrike.hasScatter || firstStrike.hasBonus || Random.value >= STRIKE_ODDS)
			{
				return;
			}
			// The integer Random.Range excludes its top, so this draws 3, 4 or 5. A four-position
			// line caps it at 4.
			int count = Mathf.Min(Random.Range(MIN_WIN_COUNT, MAX_WIN_COUNT + 1), m_FirstLine.Length);
			List<int> payingSymbols = new List<int>();
			for (int symbol = 0; symbol < OddsData.SYMBOLS_NUM; symbol++)
			{
				// A symbol qualifies only if it is regular and pays for exactly count matches on
				// the line.
				if (isRegular((OddsData.SYMBOLS)symbol) && m_PayTable.getLineWin((OddsData.SYMBOLS)symbol, count, 1) > 0)
				{
					payingSymbols.Add(symbol);
				}
			}
			int winningSymbol = LOSING_SYMBOL_TYPE;
			// With no paying symbol, or on a lost roll, the board still reports a miss.
			if (payingSymbols.Count > 0 && Random.value < WIN_ODDS)
			{
				winningSymbol = payingSymbols[Random.Range(0, payingSymbols.Count)];
				// Removing it means otherSymbols lists only the symbols that did not win.
				payingSymbols.Remove(winningSymbol);
				for (int i = 0; i < count; i++)
				{
					ResultSymbolData cell = resultSet.actualSymbols[(int)m_FirstLine[i].x][(int)m_FirstLine[i].y];
					// The drawn symbol is saved before the overwrite, so it can be restored after
					// the count.
					SecondStrikeSymbolData data = new SecondStrikeSymbolData((int)m_FirstLine[i].x, (int)m_FirstLine[i].y, cell.itemIdentifier, cell.symbolIdentifier);
					cell.AddSideExperienceData(data);
					// The item identifier becomes the enum name, matching the index stored as
					// symbolIdentifier.
					cell.itemIdentifier = ((OddsData.SYMBOLS)winningSymbol).ToString();
					cell.symbolIdentifier = winningSymbol;
					m_ChangedCells.Add(data);
				}
			}
			// This is added on a miss too, with winningSymbol -1 and an empty cell list.
			resultSet.AddSideExperienceResultData(new SecondStrikeResultData(winningSymbol, payingSymbols.ToArray(), m_ChangedCells.ToArray()));
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			foreach (SecondStrikeSymbolData data in m_ChangedCells)
			{
				// Cells are restored by the column and row saved in each data item.
				ResultSymbolData cell = resultSet.actualSymbols[data.column][data.row];
				cell.itemIdentifier = data.originalItemIdentifier;
				cell.symbolIdentifier = data.originalSymbolIdentifier;
			}
			m_ChangedCells.Clear();
		}

		private static bool isRegular(OddsData.SYMBOLS symbol)
		{
			// Wild, scatter, bonus, jackpot and mystery box are excluded from the board.
			return symbol != OddsData.SYMBOLS.WILD && symbol != OddsData.SYMBOLS.SCATTER && symbol != OddsData.SYMBOLS.BONUS
				&& symbol != OddsData.SYMBOLS.JACKPOT && symbol != OddsData.SYMBOLS.MYSTERY_BOX;
		}

		/// <summary>
		/// There is no reward of its own here: the pay comes from the overwritten line in the
		/// regular count.
		/// </summary>
		public bool canCompleteExperience() { return false; }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void Reset() { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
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
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
