/*
 * Once per spin, picks one symbol tag at random from the configured list and turns every result
 * symbol carrying that tag into a wild. The constructor reads the configuration once.
 * ModifyResultSetBeforeCalculation records the free-spins flag and, unless
 * config.runInAfterCalculation is set, does the swap there; when the flag is set,
 * ModifyResultSetAfterCalculation does the swap instead, so only one of the two hooks swaps for a
 * given configuration. Each converted symbol gets side data holding its previous symbol id, and
 * the result set gets side data naming the chosen tag. The remaining interface members do nothing
 * and return false, zero or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SymbolsToWildSideExperience : ISideExperience, IOrderableSideExperience
    {
        #region Variables

        /// <summary>
        /// Backing value for Order, copied from config.order in the constructor and never changed
        /// afterwards.
        /// </summary>
        int m_Order;
        public int Order { get { return m_Order; } }

        /// <summary>
        /// Candidate tags for the per-spin draw; getSymbolType picks one entry by uniform random
        /// index.
        /// </summary>
        private WeightedSymbol[] weightedSymbols;
        private SymbolsToWildConfiguration config;
        /// <summary>
        /// Free-spins flag saved by ModifyResultSetBeforeCalculation and read by swapSymbols,
        /// because ModifyResultSetAfterCalculation receives no inFreeSpins argument of its own.
        /// </summary>
        bool m_PendingInFreeSpins = false;

        #endregion Variables

        #region Constructors
        public SymbolsToWildSideExperience(MachineSettings settings)
        {
            config = settings.data.sideExperiencesConfiguration.symbolsToWildConfiguration;
            weightedSymbols = config.weightedSymbols;
            m_Order = config.order;
        }
        #endregion Constructors

        #region ISideExperience

        public void OnBeforeResultSetOddsGeneration()
        {
            return;
        }

        public void onMachineExit()
        {
            return;
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public bool canCompleteExperience()
        {
            return false;
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
            return;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public long getReward()
        {
            return 0;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
            return;
        }

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
            return;
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
            return;
        }

        public void Reset()
        {
            return;
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        void swapSymbols(ResultSet resultSet)
        {
            // With onlyInScatter set, the swap runs only during free spins or when the result
            // holds a scatter. For example, onlyInScatter true, base game and no scatter returns
            // here, and no result data is added.
            if (config.onlyInScatter && !m_PendingInFreeSpins && !resultSet.hasScatter) return;

            List<ResultSymbolData> symbols = resultSet.actualSymbolsArray.getResultSymbolsList();
            // One draw per call is shared by every position, so all converted symbols on a spin
            // come from the same tag.
            string sharedSymbol = getSymbolType();
            foreach (ResultSymbolData symbol in symbols)
            {
                // Matching is on the string itemIdentifier, not on the numeric symbolIdentifier.
                if (symbol.itemIdentifier == sharedSymbol)
                {
                    SymbolsToWildSideExperienceSymbolData data = new SymbolsToWildSideExperienceSymbolData();
                    // The previous id is captured before it is overwritten below, so consumers of
                    // the side data can still see what the symbol was.
                    data.preSymbolType = symbol.symbolIdentifier;

                    // The numeric id becomes the WILD enum value, while the tag comes from
                    // config.swapToIdentifier, so the two identifiers are set independently.
                    symbol.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
                    symbol.itemIdentifier = config.swapToIdentifier;
                    symbol.AddSideExperienceData(data);
                }
            }

            // Added whenever the guard passes, even if no symbol matched, so the chosen tag is
            // reported on every processed spin.
            SymbolsToWildSideExperienceResultData resultData = new SymbolsToWildSideExperienceResultData();
            resultData.sharedSymbolTag = sharedSymbol;
            resultSet.AddSideExperienceResultData(resultData);
        }

        public void ModifyResultSetBeforeCalculation(
            ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Stored before any swap so that both this call and a later after-calculation swap see
            // the current spin's free-spins state.
            m_PendingInFreeSpins = inFreeSpins;
            if (!config.runInAfterCalculation)
                swapSymbols(resultSet);
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(
            List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
            return;
        }

        public void ModifyResultSetAfterCalculation(
            ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            if (config.runInAfterCalculation)
                swapSymbols(resultSet);
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            return;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            return;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
            return;
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {
            return;
        }

        public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {
            return;
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
            return;
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
            return;
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            return;
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }

        #endregion ISideExperience

        #region Util

        private string getSymbolType()
        {
            // The int overload of Random.Range excludes the upper bound. With three entries, rnd
            // is 0, 1 or 2, each equally likely. An empty array gives 0 and the index access
            // throws.
            int rnd = UnityEngine.Random.Range(0, weightedSymbols.Length);
            return weightedSymbols[rnd].symbol;
        }

        #endregion Util
    }

    /// <summary>
    /// Result-set side data carrying the tag chosen for the spin.
    /// </summary>
    public class SymbolsToWildSideExperienceResultData : ISideExperienceResultData
    {
        public string sharedSymbolTag;

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE;
            }
        }
    }

    /// <summary>
    /// Per-symbol side data; this class sets only preSymbolType, and symbol and reel are left for
    /// other code to fill.
    /// </summary>
    public class SymbolsToWildSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public Symbol symbol;
        public Reel reel;

        public int preSymbolType;

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE;
            }
        }
    }
}
