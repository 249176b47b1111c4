/*
 * Side-experience contract that hooks into a spin from odds setup, through result set changes
 * before and after win calculation and cascades, to spin end, and also into free spins, gamble
 * end, bet changes, pausing and machine exit. Most hooks return void, so an implementer acts on
 * the passed result sets and lists or on its own state.
 */
using System.Collections.Generic;

namespace MelriRia {
    public interface ISideExperience {
        bool canCompleteExperience();

        bool canCompleteExperienceInCascade();

        long getReward();

        /// <summary>
        /// inFreeSpins defaults to false, so callers outside free spins may omit it.
        /// </summary>
        void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false);

        void SetOddsData(List<OddsData> oddsData);

        void Reset();

        void OnBeforeResultSetOddsGeneration();

        /// <summary>
        /// Called with spin count, sticky wilds flag, free-spin state, bet in coins and current
        /// free spins, before win calculation.
        /// </summary>
        void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins);

        void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins);

        /// <summary>
        /// Receives spent total bet, win amount, total bet and total bet with feature tax, all as
        /// long.
        /// </summary>
        void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax);

        bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet);

        bool hasFollowUpSpin();

        void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols);

        /// <summary>
        /// The before-cascade hook also gets the bet in coins, which the after-cascade hook does
        /// not.
        /// </summary>
        void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols);

        bool shouldRewardScatter(ResultSet resultSet);

        void addSideExperienceInitialData(ResultSet resultSet);

        void OnAddedFreeSpins(int freeSpins);

        void OnAddFlyingSackToSpinResult(ISpinResult spinresult);

        void OnAddBonusToSpinResult(ISpinResult spinresult);

        void onSpinEnded(ISpinResult spinResult);

        int GetAdditionalFreeSpins();

        void onMachineExit();

        void onApplicationPause(bool isApplicationPaused);

        void onGambleEnd(long gambleWin, long gambleBet);

        /// <summary>
        /// Takes the current bet and a follow-up spin type; getNewBet takes a bet and returns a
        /// long.
        /// </summary>
        bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType);

        long getNewBet(long bet);

        ISideExperienceOdds getSideExperinceOddsParser();

        /// <summary>
        /// Takes an int array of machine IDs, the type
        /// ICompositeSideExperience.getActiveMachinesIDs returns.
        /// </summary>
        void setCompositeActiveMachines(int[] activeMachinesIDs);
    }
}
