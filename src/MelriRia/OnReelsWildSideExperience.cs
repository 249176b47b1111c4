/*
 * Before wins are calculated, goes over the reels from left to right, and on each reel that holds
 * at least one wild but is not all wild, turns every cell into a wild and runs a trial win
 * calculation. The change stays only when the trial pays strictly more than the best win found so
 * far, and that win then becomes the bar for later reels. Otherwise each cell gets back its item
 * and symbol identifiers. Cells that stay wild carry a record of what they showed and on which
 * reel.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A wild that lands on a reel spreads over the whole reel before wins are calculated, when that
	/// makes the spin pay more; reels are tried from left to right.
	/// </summary>
	public class OnReelsWildSideExperience : ISideExperience
	{
		/// <summary>
		/// Used only for the trial calculations; m_Lines is the machine's line count passed to each
		/// of them.
		/// </summary>
		private SpinResultsCalcualtor m_Calculator;
		private int m_Lines;

		public OnReelsWildSideExperience(SpinResultsCalcualtor spinResultsCalculator, MachineSettings machineSettings)
		{
			m_Calculator = spinResultsCalculator;
			m_Lines = (int)machineSettings.NUMBER_OF_LINES;
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
			// Minus one means the win without expansion is not computed yet; it is computed at
			// most once, and only if some reel qualifies, so a spin with no partly wild reel runs
			// no trial.
			long currentWin = -1;
			for (int reel = 0; reel < symbols.Length; reel++)
			{
				int wilds = 0;
				foreach (ResultSymbolData symbol in symbols[reel])
				{
					if (symbol.symbolIdentifier == (int)OddsData.SYMBOLS.WILD) { wilds++; }
				}
				// A reel with no wild has nothing to spread, and a reel that is all wild would not
				// change.
				if (wilds == 0 || wilds == symbols[reel].Length) { continue; }
				if (currentWin < 0) { currentWin = trialWin(resultSet); }

				// The original identifiers are saved before they are overwritten, so the reel can
				// be restored if the trial does not pay more.
				string[] origItems = new string[symbols[reel].Length];
				int[] origSymbols = new int[symbols[reel].Length];
				for (int row = 0; row < symbols[reel].Length; row++)
				{
					origItems[row] = symbols[reel][row].itemIdentifier;
					origSymbols[row] = symbols[reel][row].symbolIdentifier;
					symbols[reel][row].itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
					symbols[reel][row].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
				}
				long expandedWin = trialWin(resultSet);
				for (int row = 0; row < symbols[reel].Length; row++)
				{
					// Equal wins revert: with a bar of 100, an expansion paying 100 is undone and
					// one paying 150 is kept.
					if (expandedWin > currentWin)
					{
						symbols[reel][row].AddSideExperienceData(new OnReelsWildSideExperienceSymbolData(origItems[row], origSymbols[row], reel));
					}
					else
					{
						symbols[reel][row].itemIdentifier = origItems[row];
						symbols[reel][row].symbolIdentifier = origSymbols[row];
					}
				}
				// Kept expansions add up: after reel 1 lifts the win from 100 to 150, reel 3 must
				// beat 150 with reel 1 still wild.
				if (expandedWin > currentWin) { currentWin = expandedWin; }
			}
		}

		private long trialWin(ResultSet resultSet)
		{
			return m_Calculator.calculate(resultSet, 1, m_Lines, 0, null, null, resultSet.SackWin, false).winAmount;
		}

		/// <summary>
		/// The other interface hooks do nothing here and report false, zero or null.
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
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
