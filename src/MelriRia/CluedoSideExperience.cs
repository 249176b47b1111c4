/*
 * Runs a Cluedo side game over regular spins. A spin with enough character symbols outside a game
 * starts one: the odds identifier switches to the special table, a round count is drawn from
 * weighted odds, and hasFollowUpSpin turns true. Each further triggering spin uses up one round
 * and one victim while calculated wins accumulate. Running out of victims first wins the game and
 * running out of rounds loses it, and either ending clears the odds identifier and the follow-up
 * flag. getReward pays the accumulated amount only after a win.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class CluedoSideExperience : ISideExperience
    {
        private OddsData.SYMBOLS m_CharactesSymbolIdentifier;
        private int m_MinNumOfSymbolAppearances;
        /// <summary>
        /// Win collected during the current game; getReward pays it only when m_IsWon is set, and
        /// it is cleared by resetGame and by Reset after a win.
        /// </summary>
        private long m_WinAmount;
        /// <summary>
        /// A game advances only while m_IsDuringGame is true and this is false; a finished game
        /// leaves this true until the next start calls resetGame.
        /// </summary>
        private bool m_IsGameOver;
        private bool m_IsDuringGame;
        private bool m_HasFollowUpSpin;
        private bool m_IsWon;

        /// <summary>
        /// Victims per game, one fewer than the configured characters; m_CurrentVictimsCount counts
        /// down from it and m_RoundsLeft counts down from a weighted draw.
        /// </summary>
        private int m_VictimsCount;
        private int m_RoundsLeft;
        private int m_CurrentVictimsCount;

        private string m_SpecialOddsIdentifier;

        private string m_ItemIdentifierDuringFreeGame;
        private string m_ItemIdentifierDuringRegularGame;

        private CluedoSideExperienceConfiguration.RoundOdds[] m_RoundOdds;

        private CluedoSideExperienceOdds m_Odds;

        public CluedoSideExperience(CluedoSideExperienceConfiguration config)
        {
            m_Odds = new CluedoSideExperienceOdds();
            // With fewer than two characters this is zero or negative, and a win needs the
            // countdown to hit exactly zero after a decrement, so such a game can never be won.
            m_VictimsCount = config.characters.Count - 1;
            m_CharactesSymbolIdentifier = config.symbolIdentifier;
            m_MinNumOfSymbolAppearances = config.minNumOfSymbolAppearances;
            m_RoundOdds = config.roundOdds;
            m_SpecialOddsIdentifier = config.specialOddsIdentifier;
            m_ItemIdentifierDuringRegularGame = config.itemIdentifierDuringRegularGame;
            m_ItemIdentifierDuringFreeGame = config.itemIdentifierDuringFreeGame;
            resetGame();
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
            if (m_IsWon)
            {
                return m_WinAmount;
            }

            return 0;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        /// <summary>
        /// Clears the amount only after a win; a lost or running game keeps m_WinAmount until
        /// resetGame runs at the next start.
        /// </summary>
        public void Reset()
        {
            if (m_IsWon)
            {
                m_IsWon = false;
                m_WinAmount = 0;
            }
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins,
            int currentFreeSpins)
        {
            // Only cells within the visible dimensions are considered, so symbols outside them
            // neither count toward the threshold nor get relabelled.
            List<ResultSymbolData> charactersSymbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
            List<ResultSymbolData> characters = new List<ResultSymbolData>();
            foreach (ResultSymbolData resultSymbolData in charactersSymbols)
            {
                if (resultSymbolData.symbolIdentifier == (int) m_CharactesSymbolIdentifier)
                    characters.Add(resultSymbolData);
            }

            // Character cells are relabelled on every spin, trigger or not. The spin that starts a
            // game still gets the regular item and the spin that ends one still gets the free-game
            // item, because the flags change only further down.
            if (m_IsDuringGame && !m_IsGameOver)
            {
                if (m_IsDuringGame && !m_IsGameOver)
                {
                    foreach (ResultSymbolData character in characters)
                    {
                        character.itemIdentifier = m_ItemIdentifierDuringFreeGame;
                    }
                }
            }
            else
            {
                foreach (ResultSymbolData character in characters)
                {
                    character.itemIdentifier = m_ItemIdentifierDuringRegularGame;
                }
            }

            long amountWon = 0;
            if (characters.Count >= m_MinNumOfSymbolAppearances)
            {
                foreach (ResultSymbolData character in characters)
                {
                    character.AddSideExperienceData(new CluedoSideExperienceSymbolData());
                }

                if (m_IsDuringGame && !m_IsGameOver)
                {
                    // Keeps the round count from going negative; with a drawn count of 0, the
                    // first in-game trigger ends the game without a decrement.
                    if (m_RoundsLeft > 0)
                    {
                        m_RoundsLeft--;
                        m_CurrentVictimsCount--;
                    }

                    // Example with 3 victims: a draw of 5 rounds leaves 2 rounds and 0 victims
                    // after three triggers, so the game is won and pays m_WinAmount. A draw of 3
                    // reaches 0 rounds and 0 victims together, so m_IsGameOver is set first and
                    // m_IsWon stays false.
                    m_IsGameOver = m_RoundsLeft == 0;
                    m_IsWon = m_CurrentVictimsCount == 0 && !m_IsGameOver;
                    if (m_IsGameOver || m_IsWon)
                    {
                        m_IsGameOver = true;
                        if (m_IsWon)
                            amountWon = m_WinAmount;
                    }

                    resultSet.AddSideExperienceResultData(new CluedoSideExperienceResultData(m_IsWon, m_IsGameOver, amountWon, false));
                    // Clearing these sends later triggers to the start branch; m_IsGameOver stays
                    // set until resetGame, and m_IsWon stays set until Reset.
                    if (m_IsGameOver)
                    {
                        m_Odds.OddsIdentifier = null;
                        m_HasFollowUpSpin = false;
                        m_IsDuringGame = false;
                    }
                }
                else
                {
                    // A trigger outside a running game starts a new one; resetGame must run before
                    // the flags are set because it clears m_HasFollowUpSpin.
                    m_Odds.OddsIdentifier = m_SpecialOddsIdentifier;
                    resetGame();
                    m_IsDuringGame = true;
                    m_HasFollowUpSpin = true;
                    resultSet.AddSideExperienceResultData(new CluedoSideExperienceResultData(m_IsWon, m_IsGameOver, amountWon, true));
                }
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Adds each calculated win while the game runs; once a win or a loss sets
            // m_IsGameOver, further wins are no longer added.
            if (m_IsDuringGame && !m_IsGameOver)
                m_WinAmount += winAmount;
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
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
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

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return m_Odds;
        }

        public void onMachineExit()
        {
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
        }

        #endregion

        #region private_methods

        private string getRandomFromList(List<string> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        private void changeResultSymbolToWild(ResultSymbolData randomSymbol)
        {
            randomSymbol.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
            randomSymbol.symbolIdentifier = (int) OddsData.SYMBOLS.WILD;
        }

        private void resetGame()
        {
            m_WinAmount = 0;
            m_HasFollowUpSpin = false;
            m_CurrentVictimsCount = m_VictimsCount;
            m_IsGameOver = false;
            m_RoundsLeft = getRandomRound(m_RoundOdds);
        }

        /// <summary>
        /// Picks a round count by cumulative weight. Example: entries (round 3, odds 1) and (round
        /// 5, odds 3) give a total of 4 and a draw from 0 to 3. A draw of 0 is under the first
        /// bound of 1 and returns 3; draws 1 to 3 are under the second bound of 4 and return 5.
        /// </summary>
        private int getRandomRound(CluedoSideExperienceConfiguration.RoundOdds[] roundOdds)
        {
            int total = 0;
            for (int i = 0; i < roundOdds.Length; i++)
            {
                total += roundOdds[i].odds;
            }

            int random = Random.Range(0, total);
            int current = 0;
            for (int i = 0; i < roundOdds.Length; i++)
            {
                current += roundOdds[i].odds;
                if (random < current)
                {
                    return roundOdds[i].roundNumber;
                }
            }

            // Reached only when no cumulative bound exceeds the draw, as when every weight is
            // zero; an empty array throws here.
            return roundOdds[0].roundNumber;
        }

        #endregion

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }
    }
}
