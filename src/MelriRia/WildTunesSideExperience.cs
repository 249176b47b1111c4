/*
 * When more than one composite machine is active, turns the symbol at actualSymbols[1][2] into a
 * WILD before calculation. It records the replaced identifiers and a sticky-wild flag so display
 * code can tell this wild apart. The active machines come only from setCompositeActiveMachines,
 * which must be called before ModifyResultSetBeforeCalculation. All other members are empty or
 * return fixed values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class WildTunesSideExperience : ISideExperience
	{
        /// <summary>
        /// Null until setCompositeActiveMachines runs. ModifyResultSetBeforeCalculation reads its
        /// Length, so calling it first fails with a null reference.
        /// </summary>
        private int[] activeMachines;

        public WildTunesSideExperience()
        {
			
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // A single-entry set leaves the result untouched. Two or more entries place the wild
            // in the same grid cell every time.
            if(this.activeMachines.Length > 1)
            {
                ResultSymbolData[][] actualData = resultSet.actualSymbols;
                // Built with shouldAnimate false, unlike the collected NORMAL_4 records, so it
                // carries the sticky-wild marking instead of a collect animation.
                WildTunesCompositeSideExperienceSymbolData data = new WildTunesCompositeSideExperienceSymbolData(false);
                // The original identifiers are copied before the overwrite below; reversing the
                // order would record WILD as the original.
                data.originalItemIdentifier = actualData[1][2].itemIdentifier;
                data.originalSymbolIdentifier = actualData[1][2].symbolIdentifier;
                data.isSymbolStickyWild = true;
                // Both the string and the integer identifier change, so later code sees a WILD
                // whichever one it reads.
                actualData[1][2].itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
                actualData[1][2].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
                actualData[1][2].AddSideExperienceData(data);
            }
        }

        /// <summary>
        /// Keeps the caller's array reference as given.
        /// </summary>
        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
            this.activeMachines = activeMachinesIDs;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            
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

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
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

        public void OnAddedFreeSpins(int freeSpins)
        {
            
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {
            
        }

        public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {
            
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
            
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
            
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }

        public void onMachineExit()
        {
            
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
            
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }
    }
}
