/*
 * Keeps scatter landing positions and turns them into wilds on the following free spins. Before
 * each spin is calculated, ModifyResultSetBeforeCalculation does several things in order: if free
 * spins remain, it rewrites the remembered positions to WILD and uses one spin; it reruns the
 * calculator with fixed dummy bet, lines and jackpot to find scatters; it adds any awarded free
 * spins; it marks FIRST_SCATTER positions in a 5 by 3 grid. The grid is cleared once the counter
 * runs out. The grid and counter live on the instance across calls, so spins must pass through the
 * same instance in play order. The other interface members are empty or return fixed values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ScatterToStickyWildSideExperience : ISideExperience
    {
        /// <summary>
        /// These values feed only the scatter-locating calculation. The code reads hasScatter,
        /// freeSpins and specialWins from that result, not its payout.
        /// </summary>
        private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
        private const int BET_FOR_DUMMY_RESULT_CALC = 1;

        private MachineSettings machineSettings;
        private SpinResultsCalcualtor resultCalculator;

        /// <summary>
        /// Indexed [column][row]. A cell is true where a FIRST_SCATTER landed, and
        /// updateWildsForResult turns that cell into a wild on later free spins.
        /// </summary>
        private bool[][] wildsArray;
        /// <summary>
        /// Free spins left during which wilds are applied. It grows by the dummy result's freeSpins
        /// and drops by one on each call that starts above zero.
        /// </summary>
        private int freeSpinsCounter;

        /// <summary>
        /// Replaced on every call and added to that call's result set at the end.
        /// </summary>
        private ScatterToStickyWildSideExperienceResultData spinResultData;

        public ScatterToStickyWildSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor resultCalculator)
        {
            this.machineSettings = machineSettings;
            this.resultCalculator = resultCalculator;

            // Fixed at 5 columns of 3 rows. Scatter positions and result symbol arrays must fit
            // inside this, or the indexing below throws.
            wildsArray = new bool[5][];
            for (int i = 0; i < wildsArray.Length; i++)
            {
                wildsArray[i] = new bool[3];
            }
        }
        
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Despite its name, this becomes true on any call that applied wilds. The reset below
            // pairs it with the counter reaching zero to detect the final free spin.
            bool isLastFreeSpin = false;
            spinResultData = new ScatterToStickyWildSideExperienceResultData();
            
            //check if need to update the wilds due to free spin
            if (freeSpinsCounter > 0)
            {
                // Wilds are written before the dummy calculation, so that calculation sees WILD at
                // the remembered cells instead of whatever landed there.
                updateWildsForResult(resultSet);
                // Example: a counter of 3 applies the wilds on this spin and leaves 2.
                freeSpinsCounter--;
                isLastFreeSpin = true;
            }
            
            // Recalculate the result again to see where the scatters are
            ResultSymbolData[][] actualSymbols = resultSet.actualSymbols;
            SpinResult spinResultDummy = resultCalculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 
	                                                                0, 
	                                                                machineSettings.data.winThresholdConfiguration, 
                                                                    new Jackpot(BET_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC, 1),
                                                                    resultSet.SackWin);
            if (spinResultDummy.hasScatter)
            {
                // Retriggers add to what remains. Example: the counter is 1 on entry and drops to
                // 0 above, then a scatter win awards 10, so the counter is 10 and the reset below
                // is skipped.
                freeSpinsCounter += spinResultDummy.freeSpins;

                foreach (WinningSymbolsCombination scatterCombination in spinResultDummy.specialWins)
                {
                    // Only SCATTER combinations are read, and each of their winning positions is
                    // checked.
                    if (scatterCombination.symbolType == OddsData.SYMBOLS.SCATTER)
                    {
                        foreach (Vector2 scatterPosition in scatterCombination.winningSymbols)
                        {
                            // Save the information that we need to transform the scatter to
                            // wild in the free spins.
                            ResultSymbolData currentScatter = actualSymbols[(int)scatterPosition.x][(int)scatterPosition.y];
                            // Only scatters whose item identifier contains this text are marked;
                            // other scatters still add free spins above. A cell already rewritten
                            // to WILD on this spin no longer matches.
                            if (currentScatter.itemIdentifier.Contains("FIRST_SCATTER"))
                            {
                                ScatterToStickyWildSideExperienceSymbolData scatterToWildSymbolData =
                                    new ScatterToStickyWildSideExperienceSymbolData();
                                scatterToWildSymbolData.shouldTurnWild = true;

                                // Marked on the triggering spin, but the wild is applied only from
                                // the next call onward, when the counter is above zero on entry.
                                wildsArray[(int) scatterPosition.x][(int) scatterPosition.y] = true;

                                // Tags this spin's scatter with shouldTurnWild, which the reel
                                // handler and director can read back from the symbol.
                                currentScatter.AddSideExperienceData(scatterToWildSymbolData);
                            }
                        }
                    }
                }
            }

            // Reset if we have no more free spins.
            if(freeSpinsCounter == 0 && isLastFreeSpin)
            {
                // This runs only when this call used a free spin and no retrigger refilled the
                // counter. A triggering spin that starts at zero never clears the grid. Clearing
                // stops the next trigger from inheriting old wild cells.
                spinResultData.isLastFreeSpin = true;
                for (int i = 0; i < wildsArray.Length; i++)
                {
                    // The row bound comes from column 0, which matches because every column was
                    // built with 3 rows.
                    for (int j = 0; j < wildsArray[0].Length; j++)
                    {
                        wildsArray[i][j] = false;
                    }
                }
            }

            // Added on every call, so the result set always carries this experience's result data,
            // even when isLastFreeSpin is false.
            resultSet.AddSideExperienceResultData(spinResultData);
        }
        
        /// <summary>
        /// For each marked cell, saves the symbol's current identifiers and then rewrites it to
        /// WILD with no secondary symbols. It attaches an entry flagged isWildButShouldLookNormal,
        /// which the reel handler uses to draw the saved original. resultSet.actualSymbols must be
        /// at least 5 by 3.
        /// </summary>
        private void updateWildsForResult(ResultSet resultSet)
        {
            for (int column = 0; column < wildsArray.Length; column++)
            {
                for (int symbol = 0; symbol < wildsArray[0].Length; symbol++)
                {
                    if (wildsArray[column][symbol])
                    {
                        //get the symbol
                        ResultSymbolData currentSymbol = resultSet.actualSymbols[column][symbol];
                        
                        //save current symbol data
                        ScatterToStickyWildSideExperienceSymbolData scatterToWildSymbolData =  new ScatterToStickyWildSideExperienceSymbolData();
                        // The identifiers are copied before the rewrite below, because that
                        // rewrite overwrites them on the same object.
                        scatterToWildSymbolData.originalItemIdentifier = currentSymbol.itemIdentifier;
                        scatterToWildSymbolData.originalSymbolIdentifier = currentSymbol.symbolIdentifier;
                        
                        //prepare data for machine
                        currentSymbol.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
                        currentSymbol.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
                        currentSymbol._secondarySymbols.Clear();
                        scatterToWildSymbolData.isWildButShouldLookNormal = true;
                        
                        currentSymbol.AddSideExperienceData(scatterToWildSymbolData);
                    }
                }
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
            // Contributes no reward of its own; the experience affects wins only through the wilds
            // placed in the result.
            return 0;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void Reset()
        {
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, 
                                                    long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
        }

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

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void addSideExperienceInitialData(ResultSet resultSet) { }
        public void OnAddedFreeSpins(int freeSpins) { }
        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
        public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
        
        public void onSpinEnded(ISpinResult spinResult) { }

        public int GetAdditionalFreeSpins()
        {
	        return 0;
        }

        public void onMachineExit() { }

        public void onApplicationPause(bool isApplicationPaused) { }
        public void onGambleEnd(long gambleWin, long gambleBet) { }
        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet) { return 0; }
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
        }
    }
}
