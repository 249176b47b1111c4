/*
 * Mirrors the left half of the reel grid onto the right half before each spin is calculated, and
 * sometimes turns the middle reel into a column of TALL_WILD symbols.
 * ModifyResultSetBeforeCalculation mirrors first and then rolls mirrorWildOdds. It then runs a
 * throwaway calculation with fixed lines, bet and jackpot, only to learn whether a scatter
 * appeared and how many free spins it gives. Those free spins build up in a counter, and while the
 * counter is positive each spin also gets the wild column. addSideExperienceInitialData applies
 * the mirror and the wild column with no roll, and most other interface members are empty or
 * return fixed values.
 */
namespace MelriRia
{
	using System.Collections.Generic;
	using UnityEngine;
	
	public class MirrorReelsSideExperience : ISideExperience
	{
		/// <summary>
		/// Fixed inputs for the throwaway calculation; its win amounts are never used, only
		/// hasScatter and freeSpins are read from it.
		/// </summary>
		private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
		private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
		private const int BET_FOR_DUMMY_RESULT_CALC = 1;
		/// <summary>
		/// Written as symbolIdentifier together with the "TALL_WILD" itemIdentifier, so both fields
		/// agree on every forced wild.
		/// </summary>
		private const int TALL_WILD_SYMBOL_IDENTIFIER = 10;
		
		private MirrorReelsConfiguration mirrorConfiguration;
		private SpinResultsCalcualtor calculator;
		/// <summary>
		/// Grows by the free spins of each scatter seen by the throwaway calculation, and drops by
		/// one on each spin where it forces the wild column.
		/// </summary>
		private int freespins = 0;
		
		public MirrorReelsSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator)
		{
			this.mirrorConfiguration = machineSettings.data.sideExperiencesConfiguration.mirrorReelsConfiguration;
			this.calculator = spinResultsCalculator;
		}
		
		public void onMachineExit() {}
		
		public void onApplicationPause(bool isApplicationPaused) {}
		
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			mirrorResultSet(resultSet);
			
			bool shouldMirrorWild = shouldRunMirrorWild();
			if (shouldMirrorWild)
			{
				setMirrorSymbol(resultSet);
			}
			// This calculation sees the mirrored grid and any randomly rolled wild column, but not
			// the free-spin wild column added just below.
			SpinResult currentResult = calculator.calculate(resultSet, JACKPOT_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0d, new WinThresholdConfiguration(), new Jackpot(BET_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC, 1), resultSet.SackWin);
			
			// Example: a scatter worth 10 free spins lands while the counter is 0, so that spin
			// gets no forced column and the counter becomes 10; the next ten spins each get the
			// column as the counter counts down to 0.
			if (freespins > 0)
			{
				setMirrorSymbol(resultSet);
				freespins--;
			}
			
			if (currentResult.hasScatter)
			{
				freespins += currentResult.freeSpins;
			}
		}
		
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }

		/// <summary>
		/// The middle reel is Length / 2: with 5 reels that is index 2, and with 6 reels it is
		/// index 3. The row count of reel 0 is used for that reel.
		/// </summary>
		private void setMirrorSymbol(ResultSet resultSet)
		{
			int reelIndex = resultSet.actualSymbols.Length / 2;
			
			for (int i = 0; i < resultSet.actualSymbols[0].Length; i++)
			{
				resultSet.actualSymbols[reelIndex][i].itemIdentifier = "TALL_WILD";
				resultSet.actualSymbols[reelIndex][i].symbolIdentifier = TALL_WILD_SYMBOL_IDENTIFIER;
			}
		}
		
		/// <summary>
		/// Copies the item and symbol identifiers of reel i into reel Length-1-i, row by row. With
		/// 5 reels, reel 0 goes to 4 and reel 1 goes to 3, and reel 2 is left alone because the
		/// loop stops at Length / 2.
		/// </summary>
		private void mirrorResultSet(ResultSet resultSet)
		{
			ResultSymbolData[][] symbols = resultSet.actualSymbols;
			for(int i = 0; i < symbols.Length / 2; i++)
			{
				for (int j = 0; j < symbols[0].Length; j++)
				{
					ResultSymbolData resultSymbolToMirror = symbols[i][j];

					ResultSymbolData resultSymbolToBeMirrored = symbols[symbols.Length - 1 - i][j];
					resultSymbolToBeMirrored.itemIdentifier = resultSymbolToMirror.itemIdentifier;
					resultSymbolToBeMirrored.symbolIdentifier = resultSymbolToMirror.symbolIdentifier;
				}
			}
		}
		
		/// <summary>
		/// Unity's float Random.Range draws from 0 to 1, so an odds value of 0.25 fires on about a
		/// quarter of spins, and an odds value of 0 never fires because the strict less-than fails
		/// even on a draw of 0.
		/// </summary>
		private bool shouldRunMirrorWild()
		{
			if (Random.Range(0.0f, 1.0f) < this.mirrorConfiguration.mirrorWildOdds)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Runs the same mirroring as mirrorResultSet and the same column overwrite as
		/// setMirrorSymbol, but without the odds roll, so the initial grid always shows both.
		/// </summary>
		public void addSideExperienceInitialData(ResultSet resultSet)
		{
			ResultSymbolData[][] symbols = resultSet.actualSymbols;
			for (int i = 0; i < symbols.Length/2; i++)
			{
				for (int j = 0; j < symbols[0].Length; j++)
				{
					ResultSymbolData resultSymbolToMirror = symbols[i][j];

					ResultSymbolData resultSymbolToBeMirrored = symbols[symbols.Length - 1 - i][j];
					resultSymbolToBeMirrored.itemIdentifier = resultSymbolToMirror.itemIdentifier;
					resultSymbolToBeMirrored.symbolIdentifier = resultSymbolToMirror.symbolIdentifier;
				}
			}
			int reelIndex = resultSet.actualSymbols.Length / 2;
			
			for (int i = 0; i < resultSet.actualSymbols[0].Length; i++)
			{
				resultSet.actualSymbols[reelIndex][i].itemIdentifier = "TALL_WILD";
				resultSet.actualSymbols[reelIndex][i].symbolIdentifier = TALL_WILD_SYMBOL_IDENTIFIER;
			}
		}
		
		public bool canCompleteExperience()
		{
			return true;
		}
		
		public bool canCompleteExperienceInCascade()
		{
			return true;
		}
		
		public long getReward()
		{
			return 0;
		}

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		
		public void SetOddsData(List<OddsData> oddsData) { }

		public void Reset() { }

		public void OnBeforeResultSetOddsGeneration() { }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax){ }
		
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}
		
		public bool hasFollowUpSpin()
		{
			return false;
		}

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
		}
		
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		
		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}
		
		public void OnAddedFreeSpins(int freeSpins)
		{
		}

		public void OnAddFlyingSackToSpinResult (ISpinResult spinresult)
		{
		}

		public void OnAddBonusToSpinResult (ISpinResult spinresult)
		{
		}

		public void onSpinEnded (ISpinResult spinResult)
		{
		}

		public int GetAdditionalFreeSpins ()
		{
			return 0;
		}

		public void onGambleEnd(long gambleWin, long gambleBet)
		{
		}

		public ISideExperienceOdds getSideExperinceOddsParser()
		{
			return null;
		}

		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet(long bet)
		{
			return 0;
		}
	}
}
