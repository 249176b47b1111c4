/*
 * Runs a free-spins feature built around a randomly chosen feature symbol and its own reel set.
 * When no feature spins remain and a recalculation of the result reports a scatter, it picks a
 * feature symbol, switches the generator to that symbol's reels and stores the awarded free spins.
 * On each free spin, ModifyResultSetAfterCalculation counts the reels that show the feature
 * symbol. If the pay table pays for that count, it arms a follow-up spin.
 * ModifyResultSetBeforeCalculation then fills the reels,
 * ModifyWinningSymbolsCombinationWinsAfterCalculation rewrites the line-win cells, and the next
 * after-calculation call copies the triggering spin's symbols back. The flags m_ShouldChangeReels,
 * m_HasFollowUpSpin and m_IsResultSetWasChanged carry this sequence across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ThunderCatSideExperience : ISideExperience
    {
        MachineSettings m_MachineSettings;
        /// <summary>
        /// Candidate feature symbols, each paired with a weight and a reel-set tag.
        /// </summary>
        ThunderCatFeatureSymbol[] m_ThunderCatSideFeatureSymbols;
        /// <summary>
        /// Held as the concrete type because the feature switches and resets reel sets; the
        /// constructor's explicit cast throws InvalidCastException for any other generator.
        /// </summary>
        SymbolsGeneratorConstReel m_SymbolsGenerator;
        SpinResultsCalcualtor m_SpinResultsCalculator;

        /// <summary>
        /// Returned by hasFollowUpSpin; set when a free spin qualifies, and cleared when the
        /// follow-up is applied or a new trigger occurs.
        /// </summary>
        bool m_HasFollowUpSpin = false;
        /// <summary>
        /// Tells the next ModifyResultSetBeforeCalculation to fill the reels.
        /// </summary>
        bool m_ShouldChangeReels = false;
        /// <summary>
        /// Marks the current spin as the filled follow-up, so the win rewrite and the
        /// after-calculation restore apply to it.
        /// </summary>
        bool m_IsResultSetWasChanged = false;
        OddsData.SYMBOLS m_FeatureSymbol;
        OddsData.SYMBOLS m_NonPayingSymbol;
        PayTable m_PayTable;
        string m_FeatureReel;

        /// <summary>
        /// Number of reels that showed the feature symbol on the qualifying spin; the follow-up
        /// fills that many reels from the left.
        /// </summary>
        int m_NumberOfReelsToChange = 0;
        /// <summary>
        /// Remaining feature free spins. OnAddedFreeSpins increases it, a trigger sets it, and each
        /// non-follow-up after-calculation call reduces it by one.
        /// </summary>
        int m_FreeSpins = 0;

        /// <summary>
        /// The qualifying spin's result set, stored by reference; its symbols are copied onto the
        /// follow-up result after calculation.
        /// </summary>
        ResultSet m_LastResultSet;
        /// <summary>
        /// Indices of the reels that actually showed the feature symbol; appended by the counting
        /// step, read by expandFeatureSymbol and the win rewrite, then cleared.
        /// </summary>
        List<int> m_ReelToExpandIndices;

        /// <summary>
        /// Cell coordinates of each payline, used to rewrite winning cells on the follow-up spin.
        /// </summary>
        LineDefinitions m_LineDefinitions;

        public ThunderCatSideExperience(SpinResultsCalcualtor spinResultsCalculator, ISymbolsGenerator symbolsGenerator, MachineSettings machineSettings,
            ThunderCatSideExperienceConfigurations thunderCatSideExperienceConfigurations)
        {
            m_ThunderCatSideFeatureSymbols = thunderCatSideExperienceConfigurations.m_FeatureSymbols;
            m_NonPayingSymbol = thunderCatSideExperienceConfigurations.NonPayingSymbol;
            m_MachineSettings = machineSettings;
            m_SymbolsGenerator = (SymbolsGeneratorConstReel)symbolsGenerator;
            m_SpinResultsCalculator = spinResultsCalculator;
            m_PayTable = new PayTable(machineSettings, false);
            m_ReelToExpandIndices = new List<int>();
            m_LineDefinitions = new LineDefinitions(machineSettings.MACHINE_TABLE_TYPE);
        }

        #region ISideExperience

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
            return;
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
            return;
        }

        public void onMachineExit()
        {
            return;
        }

        public bool canCompleteExperience()
        {
            return false;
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

        public void SetOddsData(List<OddsData> oddsData)
        {
            return;
        }

        public void Reset()
        {
            return;
        }

        public void OnBeforeResultSetOddsGeneration()
        {
            return;
        }

        public void ModifyResultSetBeforeCalculation(
            ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Armed only by ModifyResultSetAfterCalculation on the previous spin. The arm is
            // consumed here, and m_IsResultSetWasChanged tells the following hooks that this spin
            // is the follow-up.
            if (m_ShouldChangeReels)
            {
                ResultSymbolData[][] resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                expandFeatureSymbol(resultSymbols, m_NumberOfReelsToChange);
                m_ShouldChangeReels = false;
                m_HasFollowUpSpin = false;
                m_IsResultSetWasChanged = true;
                m_NumberOfReelsToChange = 0;
                // ShouldAnimateReels is false here, which separates the follow-up from the
                // trigger, where it is true.
                resultSet.AddSideExperienceResultData(new ThunderCatSideExperienceResultData(false, m_FeatureSymbol));
            }
            else
            {
                // With no follow-up pending, stale reel indices are dropped before this spin is
                // counted.
                m_ReelToExpandIndices.Clear();
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
            // On the follow-up, each line win's cells become the full line's cells, and cells off
            // the reels that showed the symbol are added to the ignore-on-drawing list. For
            // example, a 5-cell line with the symbol on reels 0 and 2 gets all five cells, with
            // those on reels 1, 3 and 4 ignored for drawing.
            if (m_IsResultSetWasChanged)
            {
                foreach (WinningSymbolsCombination winningSymbolsCombination in lineWins)
                {
                    Vector2[] lineCells = m_LineDefinitions.lines[winningSymbolsCombination.winningLine];
                    for (int i = 0; i < lineCells.Length; i++)
                    {
                        Vector2 vec2 = new Vector2(lineCells[i].x, lineCells[i].y);

                        // Existing entries are overwritten in place and missing ones appended, so
                        // the list ends with at least as many cells as the line has.
                        if (winningSymbolsCombination.winningSymbols.Count > i)
                        {
                            winningSymbolsCombination.winningSymbols[i] = vec2;
                        }
                        else
                        {
                            winningSymbolsCombination.winningSymbols.Add(vec2);
                        }
                        if(!m_ReelToExpandIndices.Contains((int)lineCells[i].x))
                            winningSymbolsCombination.winningSymbolsToIgnoreOnLineDrawing.Add(vec2);
                    }
                }
            }

            // Cleared on every call, so the indices gathered while counting survive only until
            // this rewrite has used them.
            m_ReelToExpandIndices.Clear();
        }

        public void ModifyResultSetAfterCalculation(
            ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Follow-up spin: restores the qualifying spin's symbols, resets reels when no free
            // spins remain, and returns early, so the follow-up neither uses a free spin nor is
            // counted again.
            if (m_IsResultSetWasChanged)
            {
                copyResultSymbolDataArrayToLastResult(resultSet.actualSymbols);
                m_IsResultSetWasChanged = false;
                if (m_FreeSpins == 0)
                {
                    m_SymbolsGenerator.resetReelToOriginalReel();
                }
                return;
            }

            if (m_FreeSpins > 0)
            {
                // Each regular free spin consumes one before the count, so the spin that uses the
                // last one is still evaluated.
                m_FreeSpins -= 1;

                ResultSymbolData[][] resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                int symbolsCount = getNumberOfFeatureSymbolOnDifferentReels(resultSymbols);

                if (symbolsCount > 0)
                {
                    // The pay-table column is the reel count minus one; for example, the symbol on
                    // 3 reels reads index 2. Only a positive multiplier arms the follow-up.
                    long winningMultiplier = m_PayTable.getPayTableValue(m_FeatureSymbol, PayTableValue.PayTableValueType.BET_MULTIPLIER, symbolsCount - 1);
                    if (winningMultiplier > 0)
                    {
                        m_ShouldChangeReels = true;
                        m_HasFollowUpSpin = true;
                        m_NumberOfReelsToChange = symbolsCount;
                        m_LastResultSet = resultSet;
                    }
                }
            }

            // Reached when the last free spin was just used or none were active. The result is
            // recalculated to look for a scatter, and reels go back to the original set.
            if (m_FreeSpins == 0)
            {
                m_FreeSpins = 0;
                SpinResult spinResult = m_SpinResultsCalculator.calculate(resultSet, (int)spentTotalBet, (int)m_MachineSettings.NUMBER_OF_LINES,
                    0, m_MachineSettings.data.winThresholdConfiguration, null, resultSet.SackWin);

                m_SymbolsGenerator.resetReelToOriginalReel();

                // A new trigger cancels any follow-up armed just above and takes the free-spin
                // count from the recalculated result.
                if (spinResult.hasScatter)
                {
                    m_ShouldChangeReels = false;
                    m_HasFollowUpSpin = false;
                    m_NumberOfReelsToChange = 0;
                    m_FreeSpins = spinResult.freeSpins;
                    // A new feature symbol and reel set are drawn on every trigger.
                    generateFeatureSymbolAndChangeReels();
                    resultSet.AddSideExperienceResultData(new ThunderCatSideExperienceResultData(true, m_FeatureSymbol));
                }
            }
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool hasFollowUpSpin()
        {
            return m_HasFollowUpSpin;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            return;
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            return;
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            return;
        }

        /// <summary>
        /// Free spins granted from elsewhere are added to the remaining count.
        /// </summary>
        public void OnAddedFreeSpins(int freeSpins)
        {
            m_FreeSpins += freeSpins;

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

        private void generateFeatureSymbolAndChangeReels()
        {
            // Chooses one entry through Tools.getRandomProperty, which takes IWeightedProperty
            // items, then switches the generator to the chosen entry's reel-set tag.
            ThunderCatFeatureSymbol thunderCatFeatureSymbol = Tools.getRandomProperty<ThunderCatFeatureSymbol>(m_ThunderCatSideFeatureSymbols);
            m_FeatureSymbol = thunderCatFeatureSymbol.m_Symbol;
            m_FeatureReel = thunderCatFeatureSymbol.m_FeatureReel;
            m_SymbolsGenerator.SetConstantReelsDefinitionsByTag(m_FeatureReel);
        }

        /// <summary>
        /// Counts reels, not cells. For example, the symbol on reels 0, 1 and 3 returns 3 and
        /// appends 0, 1 and 3 to m_ReelToExpandIndices without clearing it first.
        /// </summary>
        private int getNumberOfFeatureSymbolOnDifferentReels(ResultSymbolData[][] resultSymbolDataArray)
        {
            int numberOfReels = 0;
            for (int i = 0; i < resultSymbolDataArray.Length; ++i)
            {
                if (isSymbolAppearsOnReel(m_FeatureSymbol, resultSymbolDataArray[i]))
                {
                    numberOfReels++;
                    m_ReelToExpandIndices.Add((int)i);
                }
            }
            return numberOfReels;
        }

        /// <summary>
        /// Returns at the first cell whose id equals m_FeatureSymbol.
        /// </summary>
        private bool isSymbolAppearsOnReel(OddsData.SYMBOLS symbol, ResultSymbolData[] reel)
        {
            foreach (ResultSymbolData rsd in reel)
            {
                if (rsd.symbolIdentifier == (int)m_FeatureSymbol)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// First tags every cell with the new ids, marking ShouldExpand on reels that showed the
        /// symbol, then fills the leftmost numberOfReels reels with the feature symbol and the rest
        /// with the non-paying symbol. For example, the symbol on reels 1, 3 and 4 of five fills
        /// reels 0–2, while ShouldExpand is true on 1, 3 and 4.
        /// </summary>
        private void expandFeatureSymbol(ResultSymbolData[][] resultSymbolDataArray, int numberOfReels)
        {
            for (int i = 0; i < resultSymbolDataArray.Length; i++)
            {
                foreach (ResultSymbolData resultSymbolData in resultSymbolDataArray[i])
                {
                    ThunderCatSideExperienceSymbolData thunderCatSideExperienceSymbolData = null;
                    if (m_ReelToExpandIndices.Contains(i))
                    {
                        thunderCatSideExperienceSymbolData = new ThunderCatSideExperienceSymbolData(true);
                    }
                    else
                    {
                        thunderCatSideExperienceSymbolData = new ThunderCatSideExperienceSymbolData(false);
                    }

                    thunderCatSideExperienceSymbolData.NewItemIdentifier = m_FeatureSymbol.ToString();
                    thunderCatSideExperienceSymbolData.NewSymbolIdentifier = (int)m_FeatureSymbol;
                    resultSymbolData.AddSideExperienceData(thunderCatSideExperienceSymbolData);
                }
            }
            for (int i = 0; i < numberOfReels; i++)
            {
                foreach (ResultSymbolData resultSymbolData in resultSymbolDataArray[i])
                {
                    resultSymbolData.itemIdentifier = m_FeatureSymbol.ToString();
                    resultSymbolData.symbolIdentifier = (int)m_FeatureSymbol;
                    // Secondary symbols are cleared so each cell holds only its replacement
                    // symbol.
                    resultSymbolData._secondarySymbols.Clear();
                }
            }
            for (int j = numberOfReels; j < resultSymbolDataArray.Length; j++)
            {
                foreach (ResultSymbolData resultSymbolData in resultSymbolDataArray[j])
                {
                    resultSymbolData.itemIdentifier = m_NonPayingSymbol.ToString();
                    resultSymbolData.symbolIdentifier = (int)m_NonPayingSymbol;
                    resultSymbolData._secondarySymbols.Clear();
                }
            }
        }

        /// <summary>
        /// Copies item and symbol ids from m_LastResultSet into the given array, reading each row
        /// to the first row's length.
        /// </summary>
        private void copyResultSymbolDataArrayToLastResult(ResultSymbolData[][] resultSymbolDataArray)
        {
            ResultSymbolData[][] resultSymbols = m_LastResultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            for (int i = 0; i < resultSymbolDataArray.Length; ++i)
            {
                for (int j = 0; j < resultSymbolDataArray[0].Length; ++j)
                {
                    resultSymbolDataArray[i][j].itemIdentifier = resultSymbols[i][j].itemIdentifier;
                    resultSymbolDataArray[i][j].symbolIdentifier = resultSymbols[i][j].symbolIdentifier;
                }
            }
        }

        #endregion Util
    }

    /// <summary>
    /// Configuration entry pairing a feature symbol with its selection weight and the tag of the
    /// reel set used during its free spins.
    /// </summary>
    [System.Serializable]
    public class ThunderCatFeatureSymbol : IWeightedProperty
    {
        public int m_Weight;
        public OddsData.SYMBOLS m_Symbol;
        public string m_FeatureReel;

        public int Weight
        {
            get { return m_Weight; }
        }
    }

    /// <summary>
    /// Result-set side data: ShouldAnimateReels is true on the triggering spin and false on a
    /// filled follow-up spin.
    /// </summary>
    public class ThunderCatSideExperienceResultData : ISideExperienceResultData
    {
        public ThunderCatSideExperienceResultData(bool shouldAnimateReels, OddsData.SYMBOLS featureSymbol)
        {
            ShouldAnimateReels = shouldAnimateReels;
            FeatureSymbol = featureSymbol;
        }

        public bool ShouldAnimateReels { get; set; }
        public OddsData.SYMBOLS FeatureSymbol { get; set; }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.THUNDERCAT_DATA;
            }
        }
    }

    /// <summary>
    /// Per-cell side data for a follow-up spin: the replacement ids and whether this cell's reel
    /// actually showed the feature symbol.
    /// </summary>
    public class ThunderCatSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public ThunderCatSideExperienceSymbolData(bool shouldExpand)
        {
            ShouldExpand = shouldExpand;
        }

        public bool ShouldExpand { get; set; }
        public string NewItemIdentifier { get; set; }
        public int NewSymbolIdentifier { get; set; }
        public Symbol Symbol { get; set; }
        public Reel Reel { get; set; }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.THUNDERCAT_DATA;
            }
        }
    }
}
