/*
 * Chooses a symbol when a spin lands a scatter, then boosts that symbol during the free spins that
 * follow. ModifyResultSetBeforeCalculation tests each result set with a fixed dummy bet, records
 * the weighted choice and counts the free spins. During free spins it tags the result set so the
 * reel system can change stack odds, and ModifyOddsData rewrites the odds for the chosen symbol.
 * The selected index and the counter are kept between calls.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class SymbolOddsScatterChangeSideExperience : ISideExperience
    {
        private SpinResultsCalcualtor calculator;
        private MachineSettings machineSettings;
        private SideExperiencesConfiguration sideExperienceConfig;
        private SymbolOddsScatterChangeSideExperienceOdds odds;

        private bool inFreeSpins;
        /// <summary>
        /// A 1-based index from calculateSymbolIndexToShow; subtracting 1 gives the symbol enum
        /// value.
        /// </summary>
        private int selectedSymbolIndex;
        /// <summary>
        /// Free spins still expected, as seen by this class: increased by each scatter and
        /// decreased by each free spin.
        /// </summary>
        private int freeSpinCouner;

        /// <summary>
        /// Fixed inputs for the dummy calculation, used only to detect a scatter and its free-spin
        /// count.
        /// </summary>
        private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
        private const int BET_FOR_DUMMY_RESULT_CALC = 1;

		public SymbolOddsScatterChangeSideExperience (SpinResultsCalcualtor resultCalculator, MachineSettings machineSettings)
        {
            odds = new SymbolOddsScatterChangeSideExperienceOdds(machineSettings);
            calculator = resultCalculator;
            this.machineSettings = machineSettings;
            this.sideExperienceConfig = machineSettings.data.sideExperiencesConfiguration;
		}

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void onApplicationPause(bool isApplicationPaused)
		{
		}
		
        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			return false;
		}

        public bool shouldRewardScatter(ResultSet resultSet)
        {
			return false;
		}

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
		}

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
		}
		
		public bool canCompleteExperience()
        {
			return true;
		}

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
		}
		
		public bool canCompleteExperienceInCascade()
        {
			return true;
		}
		
		public long getReward()
        {
			return 0;
		}
		
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins)
        {
            modifyOdds(oddsData, inFreeSpins);
		}

        public void SetOddsData(List<OddsData> oddsData)
        {
		}

        public void Reset()
        {
		}

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
		}
		
		public void addSideExperienceInitialData(ResultSet resultSet)
        {
		}
		
		public void OnAddedFreeSpins(int freeSpins)
        {
		}
		
		public void onSpinEnded(ISpinResult spinResult)
        {
		}
		
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {
		}
		
		public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {
		}

		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet (long bet)
		{
			return 0;
		}

		public void onMachineExit ()
		{
		}

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            SpinResult dummyResult = calculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0,machineSettings.data.winThresholdConfiguration,new Jackpot( JACKPOT_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC), resultSet.SackWin);
            
            if (dummyResult.hasScatter)
            {
                // A new symbol is chosen only when at most one free spin is left, so a retrigger
                // during free spins keeps the current choice.
                if (freeSpinCouner <= 1)
                {
                    selectedSymbolIndex = calculateSymbolIndexToShow();
                    SymbolOddsScatterChangeSideExperienceResultData sosceRd = new SymbolOddsScatterChangeSideExperienceResultData ();
                    sosceRd.OddsIncreaseForChosenSymbol = (int) odds.oddsIncreaseForChosenSymbol;
                    // Stores the 1-based index, while the symbol data below stores the 0-based
                    // one.
                    sosceRd.ChosenSymbol = selectedSymbolIndex;
                    resultSet.AddSideExperienceResultData(sosceRd);
                }

                freeSpinCouner += dummyResult.freeSpins;
            }

            if (inFreeSpins)
            {
                freeSpinCouner--;
                this.inFreeSpins = inFreeSpins;
                
                // One data object is shared by the first entry of the first five symbol arrays.
                SymbolOddsScatterChangeSideExperienceSymbolData lastSubSymbol = new SymbolOddsScatterChangeSideExperienceSymbolData(selectedSymbolIndex - 1, (int) odds.oddsIncreaseForChosenSymbol);
                resultSet.actualSymbols[0][0].AddSideExperienceData(lastSubSymbol);
                resultSet.actualSymbols[1][0].AddSideExperienceData(lastSubSymbol);
                resultSet.actualSymbols[2][0].AddSideExperienceData(lastSubSymbol);
                resultSet.actualSymbols[3][0].AddSideExperienceData(lastSubSymbol);
                resultSet.actualSymbols[4][0].AddSideExperienceData(lastSubSymbol);
            }
        }

        private void modifyOdds(List<OddsData> oddsData, bool inFreeSpins)
        {
            // Odds change only during free spins and rely on the symbol chosen on an earlier
            // scatter spin.
            if (!inFreeSpins)
            {
                return;
            }

            for (int i = 0; i < oddsData.Count; i++)
            {
                OddsData origData = oddsData[i];

                if (origData != null)
                {
                    // Sets odds for the chosen symbol under its enum name plus "_sod", then sets
                    // that symbol's odd to 0.
                    origData.setOddsForSymbol((OddsData.SYMBOLS)(selectedSymbolIndex - 1),
                        ((OddsData.SYMBOLS)(selectedSymbolIndex - 1)).ToString() + "_sod",
                        (int) odds.oddsIncreaseForChosenSymbol);

                    origData.setOddForSymbol((OddsData.SYMBOLS)(selectedSymbolIndex - 1), 0);
                }
            }
        }

        /// <summary>
        /// Weighted pick: with weights {2, 3, 5} the total is 10, and a roll of 4 passes 2 and
        /// stops at the running total 5, which returns 2. If every weight is zero, no running total
        /// exceeds the roll, so the method returns 1.
        /// </summary>
        private int calculateSymbolIndexToShow()
        {            
            int totalodds = 0;
            for (int i = 0; i < odds.oddsPerSymbol.Length; i++)
            {
                totalodds += (int)odds.oddsPerSymbol[i];
            }

            int chosenRandomIndex = Random.Range(0, totalodds);
            totalodds = 0;

            for (int i = 0; i < odds.oddsPerSymbol.Length; i++)
            {
                totalodds += (int)odds.oddsPerSymbol[i];

                if (totalodds > chosenRandomIndex)
                {
                    return i+1;
                }
            }

            return 1;
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        private int getSymbolIdentifierFromItemIdentifier(string itemIdentifier)
        {
            foreach (OddsData.SYMBOLS val in System.Enum.GetValues(typeof(OddsData.SYMBOLS)))
            {
                if (val.ToString().Equals(itemIdentifier))
                {
                    return (int) val;
                }
            }

            return -1;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }
    }
}
