/*
 * Tracks how many spins in a row have won and rewards the streak by turning configured symbols
 * into wilds. Before each calculation, symbols whose configured win count the incoming streak has
 * reached become WILD. The board is then evaluated at a bet of 1 to grow or reset the streak,
 * symbols about to qualify are tagged, and the odds identifier is updated. A wrapped
 * WildPathSideExperience runs before calculation once the streak reaches the target, and its other
 * forwarded hooks run only while the streak exceeds it. Cascades re-evaluate the board, converting
 * symbols and extending the streak on a win or resetting it otherwise.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ConsecutiveWinsSideExperience : ISideExperience
    {
        /// <summary>
        /// Configured symbols, each with the streak length it needs before turning wild; entries
        /// are walked in list order, which decides the odds identifier.
        /// </summary>
        private List<ConsecutiveWinsSymbols> m_symbolsToWildList;
        private SpinResultsCalcualtor m_spinResultsCalcualtor;
        private WildPathSideExperience m_wildPathSideExperience;
        private MachineSettings m_machineSettings;
        private ConsecutiveWinsSideExperienceOdds odds;

        /// <summary>
        /// Persists across spins and is not cleared by Reset; only a losing evaluation outside free
        /// spins, or a losing cascade, sets it back to 0.
        /// </summary>
        private int m_currentWinningStreak;
        private int m_numOfLines;
        private int m_target;
        private bool m_inFreeSpins;

        public ConsecutiveWinsSideExperience(SpinResultsCalcualtor spinResultsCalcualtor, MachineSettings machineSettings)
        {
            odds = new ConsecutiveWinsSideExperienceOdds();
            m_machineSettings = machineSettings;
            // The wild path symbol is copied into the shared configuration before
            // WildPathSideExperience is created from machineSettings, so that configuration
            // already holds this experience's symbol.
            machineSettings.data.sideExperiencesConfiguration.wildPathSpecialSymbol =
                machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.wildPathSpecialSymbol;
            m_wildPathSideExperience = new WildPathSideExperience(machineSettings);
            m_target = machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.target;
            m_symbolsToWildList = machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.symbolsList;
            m_numOfLines = (int) machineSettings.NUMBER_OF_LINES;
            m_spinResultsCalcualtor = spinResultsCalcualtor;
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

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool canCompleteExperience()
        {
            return m_currentWinningStreak > 0;
        }

        public void onMachineExit()
        {
        }

        public bool canCompleteExperienceInCascade()
        {
            return m_currentWinningStreak > 0;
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

        /// <summary>
        /// Clears only the free spins flag; the streak and the wrapped experience are left
        /// unchanged.
        /// </summary>
        public void Reset()
        {
            m_inFreeSpins = false;
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins,
            int currentFreeSpins)
        {
            m_inFreeSpins = inFreeSpins;
            // numWins is the value reported in the result data, and it can differ from the stored
            // streak in free spins.
            int numWins = m_currentWinningStreak;
            // Conversion uses the streak carried in from earlier spins, so cells tagged as
            // build-up on the previous spin turn wild here.
            turnSymbolsToWild(resultSet);
            // Forwarding here uses >=, while the later hooks use >, so a spin that begins exactly
            // at the target runs the wild path only before calculation.
            if ((m_currentWinningStreak >= m_target))
            {
                m_wildPathSideExperience.ModifyResultSetBeforeCalculation(resultSet, spinCount, stickyWilds, inFreeSpins, betInCoins, currentFreeSpins);
            }

            // The board is calculated at a bet of 1 on all lines only to learn whether it wins;
            // scatters, bonuses and jackpots also count as wins.
            SpinResult currentSpin = m_spinResultsCalcualtor.calculate(resultSet, 1, m_numOfLines, 0, m_machineSettings.data.winThresholdConfiguration,
                new Jackpot(1, 1, 1), resultSet.SackWin);
            if (currentSpin.winAmount > 0 || currentSpin.hasScatter || currentSpin.hasBonus || currentSpin.hasJackpot)
            {
                m_currentWinningStreak++;
                numWins = m_currentWinningStreak;
            }
            else if (inFreeSpins)
            {
                // In free spins a losing board is calculated again and only its win amount is
                // checked. On a loss the reported count is 0 but the stored streak is kept, so a
                // losing free spin does not break the streak here.
                currentSpin = m_spinResultsCalcualtor.calculate(resultSet, 1, m_numOfLines, 0, m_machineSettings.data.winThresholdConfiguration,
                    new Jackpot(1, 1, 1), resultSet.SackWin);
                if (currentSpin.winAmount > 0)
                {
                    m_currentWinningStreak++;
                    numWins = m_currentWinningStreak;
                }
                else
                {
                    numWins = 0;
                }
            }
            else
            {
                m_currentWinningStreak = 0;
                numWins = m_currentWinningStreak;
            }

            // Tagging after the update marks the symbols whose threshold the new streak has just
            // reached, ready for conversion on the next spin.
            turnSymbolsToWildNextWin(resultSet);
            updateOddsIdentifier();
            resultSet.AddSideExperienceResultData(new ConsecutiveWinsSideExperienceResultData(numWins, m_inFreeSpins));
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.ModifyWinningSymbolsCombinationWinsAfterCalculation(lineWins, specialWins);
            }
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.ModifyResultSetAfterCalculation(resultSet, spentTotalBet, stickyWilds, winAmount, totalBet, totalBetWithFeatureTax);
            }
        }

        public bool hasFollowUpSpin()
        {
            // Without a streak above the target, no follow-up spin is requested, whatever the
            // wrapped experience would report.
            if (m_currentWinningStreak > m_target)
            {
                return m_wildPathSideExperience.hasFollowUpSpin();
            }

            return false;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            // Unlike the pre-calculation path, the cascade check looks only at the win amount and
            // resets the streak on a loss, even in free spins.
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.ModifyResultSetAfterCascade(resultSet, cascadedSymbols);
            }

            SpinResult currentSpin = m_spinResultsCalcualtor.calculate(resultSet, 1, m_numOfLines, 0, m_machineSettings.data.winThresholdConfiguration,
                new Jackpot(1, 1, 1), resultSet.SackWin);
            if (currentSpin.winAmount > 0)
            {
                // Conversion runs before the increment, using the streak the cascade started with.
                turnSymbolsToWild(resultSet);
                m_currentWinningStreak++;
            }
            else
            {
                m_currentWinningStreak = 0;
            }

            // Reports the stored streak directly, so a losing cascade reports 0.
            resultSet.AddSideExperienceResultData(new ConsecutiveWinsSideExperienceResultData(m_currentWinningStreak, m_inFreeSpins));
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.addSideExperienceInitialData(resultSet);
            }
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.OnAddedFreeSpins(freeSpins);
            }
        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.OnAddFlyingSackToSpinResult(spinresult);
            }
        }

        public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.OnAddBonusToSpinResult(spinresult);
            }
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.onSpinEnded(spinResult);
            }
        }

        public int GetAdditionalFreeSpins()
        {
            if (m_currentWinningStreak > m_target)
            {
                return m_wildPathSideExperience.GetAdditionalFreeSpins();
            }

            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
            if (m_currentWinningStreak > m_target)
            {
                m_wildPathSideExperience.onGambleEnd(gambleWin, gambleBet);
            }
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
        }

        #endregion

        #region private_methods

        /// <summary>
        /// Collects every configured symbol whose threshold the streak has reached, keeping list
        /// order and any duplicates; turnSymbolsToWild attaches this list to each record it builds.
        /// </summary>
        private List<OddsData.SYMBOLS> listOfAvailableSymbolsToWild()
        {
            List<OddsData.SYMBOLS> symbolsNumOfChange = new List<OddsData.SYMBOLS>();
            foreach (ConsecutiveWinsSymbols consecutiveWinsSymbol in m_symbolsToWildList)
            {
                if (m_currentWinningStreak >= consecutiveWinsSymbol.numberOfWins)
                {
                    symbolsNumOfChange.Add(consecutiveWinsSymbol.symbol);
                }
            }

            return symbolsNumOfChange;
        }

        /// <summary>
        /// Tags the cells of each symbol whose numberOfWins equals the current streak exactly,
        /// without changing them; the records get a null list and the build-up flag. Example: with
        /// an entry of numberOfWins 2, the spin that raises the streak to 2 tags that symbol's
        /// cells, and the next spin's turnSymbolsToWild sees a streak of 2 and converts them.
        /// </summary>
        private void turnSymbolsToWildNextWin(ResultSet resultSet)
        {
            ResultSymbolData[][] symbolsArray = resultSet.actualSymbols;
            foreach (ConsecutiveWinsSymbols consecutiveWinsSymbol in m_symbolsToWildList)
            {
                for (int reelIndex = 0; reelIndex < symbolsArray.Length; reelIndex++)
                {
                    for (int symbolIndex = 0; symbolIndex < symbolsArray[reelIndex].Length; symbolIndex++)
                    {
                        if ((symbolsArray[reelIndex][symbolIndex].symbolIdentifier == (int) consecutiveWinsSymbol.symbol) &&
                            m_currentWinningStreak == consecutiveWinsSymbol.numberOfWins)
                        {
                            symbolsArray[reelIndex][symbolIndex].AddSideExperienceData(new ConsecutiveWinsSideExperienceSymbolData(
                                symbolsArray[reelIndex][symbolIndex].symbolIdentifier, symbolsArray[reelIndex][symbolIndex].itemIdentifier, null, false,
                                true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each configured entry, every cell gets one symbol data record, so the board receives
        /// one record per cell per entry. A cell matching an entry whose threshold is met becomes
        /// WILD, and later entries see WILD in its place. Example: with entries A at 2 wins and B
        /// at 4, and a streak of 3, the A pass converts the A cells, and the B pass marks every
        /// cell with ShouldChange false.
        /// </summary>
        private void turnSymbolsToWild(ResultSet resultSet)
        {
            List<OddsData.SYMBOLS> AvailableSymbolToChange = listOfAvailableSymbolsToWild();
            ResultSymbolData[][] symbolsArray = resultSet.actualSymbols;
            foreach (ConsecutiveWinsSymbols consecutiveWinsSymbol in m_symbolsToWildList)
            {
                for (int reelIndex = 0; reelIndex < symbolsArray.Length; reelIndex++)
                {
                    for (int symbolIndex = 0; symbolIndex < symbolsArray[reelIndex].Length; symbolIndex++)
                    {
                        if ((symbolsArray[reelIndex][symbolIndex].symbolIdentifier == (int) consecutiveWinsSymbol.symbol) &&
                            (m_currentWinningStreak >= consecutiveWinsSymbol.numberOfWins))
                        {
                            symbolsArray[reelIndex][symbolIndex].AddSideExperienceData(new ConsecutiveWinsSideExperienceSymbolData(
                                symbolsArray[reelIndex][symbolIndex].symbolIdentifier, symbolsArray[reelIndex][symbolIndex].itemIdentifier,
                                AvailableSymbolToChange, true));
                            // The record is added before the identifiers change, so it keeps the
                            // original symbol and item.
                            symbolsArray[reelIndex][symbolIndex].itemIdentifier =
                                OddsData.SYMBOLS.WILD.ToString();
                            symbolsArray[reelIndex][symbolIndex].symbolIdentifier = (int) OddsData.SYMBOLS.WILD;
                        }
                        else
                        {
                            symbolsArray[reelIndex][symbolIndex].AddSideExperienceData(new ConsecutiveWinsSideExperienceSymbolData(
                                symbolsArray[reelIndex][symbolIndex].symbolIdentifier, symbolsArray[reelIndex][symbolIndex].itemIdentifier,
                                AvailableSymbolToChange, false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Later list entries overwrite earlier ones, and reaching the target overrides all of
        /// them. Example: entries A at 2 and B at 4 with a target of 6 give "B_odds_table" at a
        /// streak of 4 and "feature_odds_table" at a streak of 6; a streak below 2 leaves null.
        /// </summary>
        private void updateOddsIdentifier()
        {
            odds.OddsIdentifier = null;
            foreach (ConsecutiveWinsSymbols consecutiveWinsSymbol in m_symbolsToWildList)
            {
                if (m_currentWinningStreak >= consecutiveWinsSymbol.numberOfWins)
                    odds.OddsIdentifier = consecutiveWinsSymbol.symbol + "_odds_table";
            }

            if (m_currentWinningStreak >= m_target)
                odds.OddsIdentifier = "feature_odds_table";
        }

        #endregion

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }
    }
}
