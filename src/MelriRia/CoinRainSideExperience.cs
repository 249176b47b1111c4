/*
 * Pays a one-off coin prize based on the total bet. After each calculation the spent total bet is
 * stored and a random draw decides whether the rain fires. When it fires and the rounded prize is
 * at least 100, the prize is added to the result set and reported to analytics, and
 * canCompleteExperience returns true until Reset. The remaining hooks do nothing or return fixed
 * values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    #region ISideExperienceData

    public class CoinRainSideExperience : ISideExperience
    {
        /// <summary>
        /// Spent total bet from the latest calculation, overwritten each time rather than summed;
        /// getReward multiplies it.
        /// </summary>
        long totalBets = 0;
        /// <summary>
        /// Set when the rain fires and cleared only by Reset; canCompleteExperience returns it.
        /// </summary>
        bool experienceComplete = false;
        private CoinRainSideExperienceOdds coinRainOdds;

        public CoinRainSideExperience()
        {
            coinRainOdds = new CoinRainSideExperienceOdds();
        }

        #region interface_implementation

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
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

        public void onMachineExit()
        {
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public bool canCompleteExperience()
        {
            return experienceComplete;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public long getReward()
        {
            // The cast drops any fraction before rounding down to a multiple of 10. Example: a
            // total bet of 1233 with a modifier of 2.5 gives 3082.5, which is cast to 3082 and
            // then reduced to 3080.
            long prize = (long) (totalBets * coinRainOdds.totalBetModifier);
            prize -= (prize % 10); //Makig sure that the prize is a round number. Avoiding odd numbers
            return prize;
        }

        public void Reset()
        {
            totalBets = 0;
            experienceComplete = false;
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins,
            int currentFreeSpins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Stored before the draw because getReward reads this field.
            totalBets = spentTotalBet;
            // Random.Range(0, onceEveryXSpins) returns 0 with a chance of one in onceEveryXSpins,
            // so the default of 300 fires about once in 300 calculations. The prize check then
            // blocks small bets, such as a total bet of 30 at a modifier of 3, which gives 90.
            if (Random.Range(0, coinRainOdds.onceEveryXSpins) == 0 && 100 <= getReward()
                                                                   && Random.Range(0, 0) == 0)
            {
                experienceComplete = true;
                // getReward is evaluated again here and for analytics; totalBets has not changed
                // since the check, so all three values match.
                resultSet.AddSideExperienceResultData(new CoinRainSideExperienceResultData(getReward()));
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_RAIN",
                    new Dictionary<string, string>
                    {
                        {"winAmount", getReward().ToString()}
                    }
                );
            }
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return coinRainOdds;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
        {
        }

        public void OnAddBonusToSpinResult(ISpinResult spinResult)
        {
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
        }

        #endregion

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }
    }

    #endregion
}
