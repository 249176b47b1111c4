/*
 * During free spins, locks every reel on which the given symbol lands and fills that whole reel
 * with the symbol on that spin and each later free spin, until a non-free spin clears the locks.
 * ModifyResultSetBeforeCalculation scans the visible grid and collects newly hit reels, with the
 * tag of the first matching cell, into m_newlockedReels. updateReels then rewrites both the
 * already-locked reels and the new ones, and merges the new list into m_lockedReels. Lock state
 * lives in the instance across spins, so calls must arrive in spin order. Each free spin adds
 * result data with a copy of the locked reel list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class TallSymbolLockSideExperience : ISideExperience
    {
        /// <summary>
        /// Reels locked on earlier free spins; cleared only when a non-free spin arrives.
        /// </summary>
        List<int> m_lockedReels;
        /// <summary>
        /// Reels first hit on the current spin; emptied at the end of each free-spin call, so it
        /// never holds reels from an earlier spin.
        /// </summary>
        List<int> m_newlockedReels;
        OddsData.SYMBOLS m_symbolToChange;
        /// <summary>
        /// Reel index mapped to the item tag of the first matching cell found on that reel when it
        /// locked; later spins re-apply this tag to every cell of the reel.
        /// </summary>
        Dictionary<int, string> reelSymbolIdentifierDict;

        public TallSymbolLockSideExperience(OddsData.SYMBOLS symbolToChange)
        {
            m_lockedReels = new List<int>();
            m_newlockedReels = new List<int>();
            m_symbolToChange = symbolToChange;
            reelSymbolIdentifierDict = new Dictionary<int, string>();
        }

        public void OnBeforeResultSetOddsGeneration()
        {
            return;
        }

        public void onMachineExit()
        {
            return;
        }

        public void onApplicationPause(bool isApplicationPaused)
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

        public void ModifyResultSetBeforeCalculation(
            ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            if (inFreeSpins)
            {
                ResultSymbolData[][] resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
                for (int i = 0; i < resultSymbols.Length; ++i)
                    for (int j = 0; j < resultSymbols[i].Length; ++j)
                        if (resultSymbols[i][j].symbolIdentifier == (int)m_symbolToChange)
                        {
                            // Skipping reels that are already locked or already added keeps each
                            // reel recorded once. Without this, Dictionary.Add would throw on a
                            // duplicate key. For example, if reel 2 shows the symbol in rows 0 and
                            // 2, only row 0's tag is stored.
                            if ((m_lockedReels.Contains(i)) || (m_newlockedReels.Contains(i)))
                                continue;

                            m_newlockedReels.Add(i);
                            reelSymbolIdentifierDict.Add(i, resultSymbols[i][j].itemIdentifier);
                        }

                // Must run before the Clear below, because updateReels reads m_newlockedReels to
                // treat first-time reels differently.
                updateReels(resultSymbols);
                m_newlockedReels.Clear();

                // A copy is passed so later additions to m_lockedReels do not change the data
                // already attached to this result set.
                resultSet.AddSideExperienceResultData(new TallSymbolLockSideExperienceResultData(new List<int>(m_lockedReels)));
            }
            else
            {
                // Any non-free spin ends the feature and drops both the locked reels and their
                // stored tags.
                m_lockedReels.Clear();
                reelSymbolIdentifierDict.Clear();
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
            return;
        }

        public void ModifyResultSetAfterCalculation(
            ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            return;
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

        #region Util

        void updateReels(ResultSymbolData[][] resultSymbols)
        {
            // Reels locked on earlier spins get every cell overwritten with the symbol and the
            // stored tag. No side data is added, so original-symbol data appears only on the spin
            // a reel first locks.
            foreach (int reel in m_lockedReels)
                for (int i = 0; i < resultSymbols[reel].Length; ++i)
                {
                    resultSymbols[reel][i].symbolIdentifier = (int)m_symbolToChange;
                    resultSymbols[reel][i].itemIdentifier = reelSymbolIdentifierDict[reel];
                }

            foreach (int reel in m_newlockedReels)
                for (int i = 0; i < resultSymbols[reel].Length; ++i)
                {
                    // Records each cell's tag and id before they are overwritten, for the spin on
                    // which this reel locks.
                    resultSymbols[reel][i].AddSideExperienceData(new TallSymbolLockSideExperienceSymbolData(resultSymbols[reel][i].itemIdentifier, resultSymbols[reel][i].symbolIdentifier));
                    resultSymbols[reel][i].symbolIdentifier = (int)m_symbolToChange;

                    // On the locking spin, cells whose tag already equals the stored tag keep it,
                    // and the others get the enum name. Later spins use the stored tag for every
                    // cell.
                    if (resultSymbols[reel][i].itemIdentifier != reelSymbolIdentifierDict[reel])
                        resultSymbols[reel][i].itemIdentifier = m_symbolToChange.ToString();
                }

            // Merged only after both loops, so a reel locked on this spin is not also rewritten by
            // the first loop.
            m_lockedReels.AddRange(m_newlockedReels);
        }

        #endregion Util
    }

    /// <summary>
    /// Result-set side data holding the snapshot of locked reel indices for the spin.
    /// </summary>
    public class TallSymbolLockSideExperienceResultData : ISideExperienceResultData
    {
        public TallSymbolLockSideExperienceResultData(List<int> lockedReels)
        {
            LockedReels = lockedReels;
        }
        public List<int> LockedReels { get; set; }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.TALL_SYMBOL_LOCK;
            }
        }
    }

    /// <summary>
    /// Per-symbol side data recording the tag and id a cell had before its reel locked.
    /// </summary>
    public class TallSymbolLockSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public string origItemIdentifier;
        public int origSymbolIdentifier;
        public Symbol symbol;

        public TallSymbolLockSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier)
        {
            this.origItemIdentifier = origItemIdentifier;
            this.origSymbolIdentifier = origSymbolIdentifier;
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.TALL_SYMBOL_LOCK;
            }
        }

        public Reel reel { get; set; }
    }
}
