/*
 * Converts WILD symbols back to ordinary symbols while a free-spins award is running, and switches
 * the constant reel set for that award. OnAddedFreeSpins picks a FeatureReels entry by award size
 * and stores that entry's symbol pool. After each calculated spin, and after each cascade, every
 * column with more than one WILD has those WILDs replaced by one random pool symbol. Each changed
 * symbol is tagged with side-experience data for the director to find. When the remaining
 * free-spin count reaches zero, the generator is put back on its original reels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ConstReelsChangedDuringFreeSpinsSideExperience : ISideExperience
    {
        #region PrivateMembers

        /// <summary>
        /// Cast from the constructor argument, so any generator of another type makes construction
        /// throw InvalidCastException.
        /// </summary>
        private SymbolsGeneratorConstReel m_symbolsGenerator;
        /// <summary>
        /// Table scanned by award size in getReelsTagByFreeSpins; its first entry is the fallback
        /// when no size matches.
        /// </summary>
        private FeatureReels[] m_featureReels;
        /// <summary>
        /// Free spins still to convert: raised by OnAddedFreeSpins and lowered once per calculated
        /// spin.
        /// </summary>
        private int m_freeSpins;
        /// <summary>
        /// Candidate replacement names for WILDs, filled only when an award size matches a
        /// FeatureReels entry.
        /// </summary>
        private List<string> symbolsPool;
        private SymbolsGeneratorConstReel m_currentSymbolsGeneratorConstReel;

        #endregion
        #region ConstractAndDestract

        public ConstReelsChangedDuringFreeSpinsSideExperience(ISymbolsGenerator symbolsGenerator, FeatureReels[] featureReels)
        {
            m_featureReels = featureReels;
            m_symbolsGenerator = (SymbolsGeneratorConstReel)symbolsGenerator;
        }

        #endregion

        #region ImplementInterface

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
        public bool shouldRewardScatter(ResultSet resultSet) { return false; }
        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
        public void onMachineExit() { }
        public int GetAdditionalFreeSpins() { return 0; }
        public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
        public void onGambleEnd(long gambleWin, long gambleBet) { }
        public bool canCompleteExperience() { return true; }
        public void onSpinEnded(ISpinResult spinResult) { }
        public bool canCompleteExperienceInCascade() { return true; }
        public long getReward() { return 0; }
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false) { }
        public void SetOddsData(List<OddsData> oddsData) { }
        public void Reset() { }
        public bool hasFollowUpSpin() { return false; }
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, 
            bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }
        /// <summary>
        /// Example: with one free spin left, the spin is converted, the count drops to 0 and the
        /// reels reset in the same call. With the count already 0, only the reset runs, so it
        /// repeats on every later spin.
        /// </summary>
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, 
            bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) 
        {
            // m_freeSpins counts remaining free spins; once the last one is converted, the
            // original reels are restored for the spins after it.
            if (m_freeSpins > 0)
            {
                changeWildsToNormals(resultSet);
                m_freeSpins--;
            }
            if (m_freeSpins == 0)
            {
                m_symbolsGenerator.resetReelToOriginalReel();
             
            }

        }
        /// <summary>
        /// This Modifies the ResultSet after cascdading.
        /// </summary>
        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) 
        {
            // Cascades are converted but do not use up a free spin; only
            // ModifyResultSetAfterCalculation lowers the count.
            changeWildsToNormals(resultSet);
        }
        public void addSideExperienceInitialData(ResultSet resultSet) { }
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }
        /// <summary>
        /// Reels switch only when free spins start from zero. Example: 10 awarded selects the entry
        /// whose freeSpins is 10; a later retrigger of 5 raises the count to 15 and keeps the same
        /// reel set and pool.
        /// </summary>
        public void OnAddedFreeSpins(int freeSpins)
        {
            if (freeSpins > 0 && m_freeSpins == 0)
            {
                m_symbolsGenerator.SetConstantReelsDefinitionsByTag(getReelsTagByFreeSpins(freeSpins));
            }
              
            m_freeSpins += freeSpins;
        }
        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult) { }
        public void OnAddBonusToSpinResult(ISpinResult spinResult) { }
        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
        public long getNewBet(long bet) { return 0; }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Returns the tag of the first entry whose freeSpins equals the award and stores that
        /// entry's symbolsToWild as the pool. If no entry matches, it logs an error, returns the
        /// first entry's tag and leaves the pool unchanged.
        /// </summary>
        private string getReelsTagByFreeSpins(int freeSpins)
        {
            foreach (FeatureReels reel in m_featureReels)
            {
                if (reel.freeSpins == freeSpins)
                {
                    symbolsPool = reel.symbolsToWild;
                    return reel.fetuareReelsTag;
                }
            }
            LogManager.sharedManager.LogError("Couldn't fine feature reel tag");
            return m_featureReels[0].fetuareReelsTag;

        }
        private void changeWildsToNormals(ResultSet resultSet)
        {
            // Indexed as rsd[column][row]; the replacements write into these elements, which come
            // from the result set.
            ResultSymbolData[][] rsd = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            // Starts at 0, so every column is checked.
            for (int i = 0; i < rsd.Length; i++)
            {
                var wildsInColumn = getNumOfWildsInColumn(rsd[i]);
                // A column with a single WILD is left as it is.
                if (wildsInColumn > 1)
                {
                    // Random.Range with int bounds excludes the upper bound, so the index runs
                    // from 0 to Count - 1. One symbol is drawn per column, so every WILD in that
                    // column gets the same replacement.
                    var newSymbol = symbolsPool[UnityEngine.Random.Range(0, symbolsPool.Count)];

                    for (int j = 0; j < rsd[0].Length; j++)
                    {
                        if (rsd[i][j].itemIdentifier == "WILD")
                        {
                            rsd[i][j].itemIdentifier = newSymbol;
                            // Enum.Parse maps the name to its SYMBOLS value and throws if the pool
                            // holds a name that is not an enum member.
                            rsd[i][j].symbolIdentifier = (int)Enum.Parse(typeof(OddsData.SYMBOLS), newSymbol);
                            // This attached data is what the director later collects by type to
                            // build the side-experience win.
                            rsd[i][j].AddSideExperienceData(new ConstReelsChangedDuringFreeSpinsSymbolData(rsd[i][j]));
                        }
                    }
                }
            }
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
      
        /// <summary>
        /// Counts cells whose itemIdentifier is exactly "WILD"; the comparison is case-sensitive.
        /// </summary>
        private int getNumOfWildsInColumn(ResultSymbolData[] resultSymbolData)
        {
            int num = 0;
            for (int i = 0; i < resultSymbolData.Length; i++)
            {
                if (resultSymbolData[i].itemIdentifier == "WILD")
                {
                    num ++;
                }
            }
            return num;
        }
        #endregion

    }
}
