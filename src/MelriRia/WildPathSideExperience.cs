/*
 * Turns cells wild along a random straight line from each compass symbol before wins are
 * calculated. ModifyResultSetBeforeCalculation finds every cell showing the configured special
 * symbol. For each one it picks a direction whose first step stays on the reels, walks up to
 * MAX_PATH_LENGTH cells along it and swaps regular cells to WILD. Each compass and each swapped
 * cell gets a WildPathSideExperienceSymbolData record. A dictionary shared by all compasses keeps
 * a cell crossed by two paths from being recorded twice. The other interface members do nothing or
 * return neutral values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Each wild path (compass) symbol on the reels points in one of eight directions, picked at
	/// random among those that lead onto the reels, and up to five cells along that line turn wild
	/// before wins are calculated; special symbols on the path are passed over.
	/// </summary>
	public class WildPathSideExperience : ISideExperience
	{
		private const int MAX_PATH_LENGTH = 5;
		private string m_SpecialSymbol;

		public WildPathSideExperience(MachineSettings machineSettings)
		{
			m_SpecialSymbol = machineSettings.data.sideExperiencesConfiguration.wildPathSpecialSymbol;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// With no special symbol configured, the spin is left untouched.
			if (string.IsNullOrEmpty(m_SpecialSymbol)) { return; }
			ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
			int columns = symbols.Length;
			int rows = 0;
			// Reels may differ in length, so rows is the longest reel; bounds checks use each
			// reel's own length.
			foreach (ResultSymbolData[] reel in symbols) { rows = Mathf.Max(rows, reel.Length); }

			List<Vector2> compasses = new List<Vector2>();
			for (int column = 0; column < columns; column++)
			{
				for (int row = 0; row < symbols[column].Length; row++)
				{
					if (symbols[column][row].itemIdentifier == m_SpecialSymbol) { compasses.Add(new Vector2(column, row)); }
				}
			}

			Dictionary<Vector2, WildPathSideExperienceSymbolData> turned = new Dictionary<Vector2, WildPathSideExperienceSymbolData>();
			foreach (Vector2 compass in compasses)
			{
				int column = (int)compass.x, row = (int)compass.y;
				ResultSymbolData compassSymbol = symbols[column][row];
				WildPathSideExperienceSymbolData data = new WildPathSideExperienceSymbolData(true, columns, rows, column, row, compassSymbol.itemIdentifier, compassSymbol.symbolIdentifier);

				List<int> directions = new List<int>();
				// Tries 0, 45, … 315 degrees and keeps only those whose first step lands on the
				// reels.
				for (int degrees = 0; degrees < 360; degrees += 45)
				{
					Vector2 step = direction(degrees);
					if (isOnReels(symbols, column + (int)step.x, row + (int)step.y)) { directions.Add(degrees); }
				}
				// With no direction, as on a single cell grid, the compass still gets its record,
				// with degrees 0 and an empty path.
				if (directions.Count > 0)
				{
					data.degrees = directions[Random.Range(0, directions.Count)];
					Vector2 step = direction(data.degrees);
					for (int i = 1; i <= MAX_PATH_LENGTH; i++)
					{
						// Step parts are -1, 0 or 1, so i = 3 going right from column 1 lands on
						// column 4.
						int c = column + (int)step.x * i, r = row + (int)step.y * i;
						// The path ends at the reel edge, so it can be shorter than five cells.
						if (!isOnReels(symbols, c, r)) { break; }
						ResultSymbolData cell = symbols[c][r];
						bool transform = isRegular(cell);
						// Every cell on the path is listed. A cell made wild by an earlier path is
						// WILD by now, so it is listed as not turning.
						data.wildSwapVectorShouldSwap.Add(new WildPathSideExperienceSymbolData.WildSwapVector(new Vector2(c, r), transform));
						Vector2 key = new Vector2(c, r);
						// Special cells are passed over, but the walk goes on past them.
						if (!transform || turned.ContainsKey(key)) { continue; }
						// Built before the swap so it keeps the cell's original identifiers.
						WildPathSideExperienceSymbolData cellData = new WildPathSideExperienceSymbolData(false, columns, rows, c, r, cell.itemIdentifier, cell.symbolIdentifier);
						turned.Add(key, cellData);
						cell.AddSideExperienceData(cellData);
						cell.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
						cell.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
					}
				}
				compassSymbol.AddSideExperienceData(data);
			}
		}

		private static Vector2 direction(int degrees)
		{
			float radians = degrees * Mathf.Deg2Rad;
			// Rounding sin and negated cos gives a grid step; 0 gives (0, -1), 45 gives (1, -1),
			// 90 gives (1, 0), 180 gives (0, 1).
			return new Vector2(Mathf.Round(Mathf.Sin(radians)), -Mathf.Round(Mathf.Cos(radians)));
		}

		private static bool isOnReels(ResultSymbolData[][] symbols, int column, int row)
		{
			// The row is checked against that column's own length.
			return column >= 0 && column < symbols.Length && row >= 0 && row < symbols[column].Length;
		}

		private bool isRegular(ResultSymbolData symbol)
		{
			OddsData.SYMBOLS id = (OddsData.SYMBOLS)symbol.symbolIdentifier;
			// Regular means not the special symbol and not WILD, SCATTER, BONUS, JACKPOT or
			// MYSTERY_BOX.
			return symbol.itemIdentifier != m_SpecialSymbol && id != OddsData.SYMBOLS.WILD && id != OddsData.SYMBOLS.SCATTER
				&& id != OddsData.SYMBOLS.BONUS && id != OddsData.SYMBOLS.JACKPOT && id != OddsData.SYMBOLS.MYSTERY_BOX;
		}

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
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
