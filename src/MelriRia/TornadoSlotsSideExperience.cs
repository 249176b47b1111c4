/*
 * Reshapes the reels of each spin before wins are calculated. Every spin turns the centre cell
 * [2][2] into WILD and records what it held. Outside free spins, with no sequence running, exactly
 * one NORMAL_1 starts a whirlwind. That spin is kept, and the next spin's non-centre cells become
 * a random reshuffle of it, while hasFollowUpSpin and the odds parser's enforced identifier stay
 * active. Two or more NORMAL_1 instead make the centre WILD_SCATTER and turn those cells into
 * NORMAL_1_STICKY. Changed cells carry side-experience data recording their earlier identifiers.
 */
namespace MelriRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class TornadoSlotsSideExperience : ISideExperience
    {
        private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
        private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
        private const int BET_FOR_DUMMY_RESULT_CALC = 1;
        /// <summary>
        /// Used both as the index of the first secondary symbol and as a fixed argument for
        /// shuffle-spin data.
        /// </summary>
        private const int SYMBOL_DATA_ARRAY_POSITION = 0;
        private SpinResultsCalcualtor resultCalculator;

        /// <summary>
        /// True from the spin that triggers a whirlwind until its follow-up spin has been
        /// generated.
        /// </summary>
        private bool isWhirlwindExperienceRunning;
        /// <summary>
        /// Follow-up spins still owed; while above zero, hasFollowUpSpin is true and the odds
        /// parser enforces its identifier.
        /// </summary>
        private int numberOfWhirlwindsRemaining;
        private bool hasTornadoFollowUpSpin;
        /// <summary>
        /// The last spin's result set in a sequence; its non-centre cells are the pool for the next
        /// shuffle.
        /// </summary>
        private ResultSet resultSetForReuse;
        /// <summary>
        /// The single parser returned by getSideExperinceOddsParser, so the flag set on it here is
        /// what callers see.
        /// </summary>
        private TornadoSlotsSideExperienceOdds oddsParser = new TornadoSlotsSideExperienceOdds();
        #region ISideExperience implementation

        public TornadoSlotsSideExperience(SpinResultsCalcualtor resultCalculator)
        {
            this.resultCalculator = resultCalculator;
        }

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
            
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
            
        }

        /// <summary>
        /// Applies the centre wild, then starts, continues or skips the whirlwind sequence, and
        /// finally syncs the odds flag with the follow-ups left.
        /// </summary>
        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Runs first, so a NORMAL_1 in the centre is overwritten before NORMAL_1 cells are
            // counted and never counts toward a trigger.
            modifyMiddleSymbolToBeWild(resultSet);
            // Free spins never start a sequence, but a running sequence goes on through the branch
            // below even in free spins.
            if (!this.isWhirlwindExperienceRunning && !inFreeSpins)
            {
                bool checkForSpin = checkForWhirlwindExperience(resultSet);
                if (checkForSpin)
                {
                    this.isWhirlwindExperienceRunning = true;
                    // checkForWhirlwindExperience has just required exactly one NORMAL_1, so this
                    // sets one follow-up spin.
                    this.numberOfWhirlwindsRemaining = getNumOfWhirlWindSymbols(resultSet);
                    setDataForShuffleSpin(resultSet);
                    // This spin's cells become the pool for the follow-up spin's shuffle.
                    this.resultSetForReuse = resultSet;
                }
                else
                {
                    if (getNumOfWhirlWindSymbols(resultSet) >= 2)
                    {
                        modifyMiddleSymbolToBeWildAndScatter(resultSet);
                        changeTornadosToStickyVersion(resultSet);
                    }
                    
                }
            }
            else if (this.isWhirlwindExperienceRunning)
            {
                // The decrement follows the generation, so the last whirlwind sees a count of 1
                // and is built without switching stickiness.
                generateNewResultSetAccordingToPrevious(resultSet);
                this.numberOfWhirlwindsRemaining--;
                if (this.numberOfWhirlwindsRemaining == 0)
                {
                    this.isWhirlwindExperienceRunning = false;
                }
            }
            // Empties the pool filled during generation, so the next follow-up starts from an
            // empty list.
            symbolsDataToReposition.Clear();
            if (this.numberOfWhirlwindsRemaining > 0)
            {
                this.oddsParser.useEnforceOdds = true;
            }
            else
            {
                this.oddsParser.useEnforceOdds = false;
            }
        }

        /// <summary>
        /// Counts cells for ten listed item identifiers, ignoring any others, and writes the
        /// tallies and any first secondary symbol through Debug.LogError.
        /// </summary>
        private void debugResultSet(ResultSet resultSet)
        {
            int[] symbolsResults = new int[10];
            foreach (var symbolArray in resultSet.actualSymbols)
            {
                foreach (var symbol in symbolArray)
                {
                    if (symbol.itemIdentifier == "NORMAL_1")
                    {
                        symbolsResults[0]++;
                    }
                    else if (symbol.itemIdentifier == "NORMAL_2")
                    {
                        symbolsResults[1]++;
                    }
                    else if (symbol.itemIdentifier == "NORMAL_3")
                    {
                        symbolsResults[2]++;
                    }
                    else if (symbol.itemIdentifier == "NORMAL_4")
                    {
                        symbolsResults[3]++;
                    }
                    else if (symbol.itemIdentifier == "NORMAL_5")
                    {
                        symbolsResults[4]++;
                    }
                    else if (symbol.itemIdentifier == "NORMAL_6")
                    {
                        symbolsResults[5]++;
                    }
                    else if (symbol.itemIdentifier == "NORMAL_7")
                    {
                        symbolsResults[6]++;
                    }
                    else if (symbol.itemIdentifier == "NORMAL_8")
                    {
                        symbolsResults[7]++;
                    }
                    else if (symbol.itemIdentifier == "WILD")
                    {
                        symbolsResults[8]++;
                    }
                    else if (symbol.itemIdentifier == "NORMAL_1_STICKY")
                    {
                        symbolsResults[9]++;
                    }
                    if (symbol._secondarySymbols.Count > 0)
                    {
                        Debug.LogError(symbol.itemIdentifier + "has added symbol identifier: " + symbol._secondarySymbols[SYMBOL_DATA_ARRAY_POSITION]);
                    }
                }
            }
            Debug.LogError("ResultSetAmounts: ");
            Debug.LogError("Normal 1:  " + symbolsResults[0]);
            Debug.LogError("Normal 2:  " + symbolsResults[1]);
            Debug.LogError("Normal 3:  " + symbolsResults[2]);
            Debug.LogError("Normal 4:  " + symbolsResults[3]);
            Debug.LogError("Normal 5:  " + symbolsResults[4]);
            Debug.LogError("Normal 6:  " + symbolsResults[5]);
            Debug.LogError("Normal 7:  " + symbolsResults[6]);
            Debug.LogError("Normal 8:  " + symbolsResults[7]);
            Debug.LogError("Wild:  " + symbolsResults[8]);
            Debug.LogError("NORMAL_1_STICKY: " + symbolsResults[9]);
        }

        /// <summary>
        /// True only for exactly one NORMAL_1; zero, or two and more, return false.
        /// </summary>
        private bool checkForWhirlwindExperience(ResultSet resultSet)
        {
            int numOfWhirlwindSymbol = getNumOfWhirlWindSymbols(resultSet);

            if (numOfWhirlwindSymbol == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches item identifiers exactly, so cells already renamed NORMAL_1_STICKY are not
        /// counted.
        /// </summary>
        private int getNumOfWhirlWindSymbols(ResultSet resultSet)
        {
            int whirlWindCount = 0;
            foreach (var symbolArray in resultSet.actualSymbols)
            {
                foreach (var symbol in symbolArray)
                {
                    if (symbol.itemIdentifier.Equals("NORMAL_1"))
                    {
                        whirlWindCount++;
                    }
                }
            }
            return whirlWindCount;
        }

        public bool hasFollowUpSpin()
        {
            if (this.numberOfWhirlwindsRemaining> 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Captures both identifiers before overwriting them. The fixed [2][2] index needs at least
        /// three entries in each dimension of the grid.
        /// </summary>
        private void modifyMiddleSymbolToBeWild(ResultSet resultSet)
        {
            string originalMiddleSymbol = resultSet.actualSymbols[2][2].itemIdentifier;
            int originalMiddleSymbolIdentifier = resultSet.actualSymbols[2][2].symbolIdentifier;
            resultSet.actualSymbols[2][2].itemIdentifier = "WILD";
            // The blackout check skips this identifier as wild.
            resultSet.actualSymbols[2][2].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
            // modifyMiddleSymbolToBeWildAndScatter reads this record later in the same spin.
            resultSet.actualSymbols[2][2].AddSideExperienceData(new TornadoSlotsMiddleSymbolData(originalMiddleSymbolIdentifier, originalMiddleSymbol));
        }

        private void modifyMiddleSymbolToBeWildAndScatter(ResultSet resultSet)
        {
            // The earlier wild step recorded the original centre; its data is then cleared, so only
            // the sticky-transition data is left.
            TornadoSlotsMiddleSymbolData wildStep = (TornadoSlotsMiddleSymbolData)resultSet.actualSymbols[2][2].sideExperiences.Find(data => data is TornadoSlotsMiddleSymbolData);
            // The record is read before the data is cleared; after this, the original identifiers
            // survive only in wildStep.
            resultSet.actualSymbols[2][2].ClearSideExperienceData();
            string originalMiddleSymbol = wildStep.originalItemIdentifier;
            int originalMiddleSymbolIdentifier = wildStep.originalSymbolIdentifier;
            resultSet.actualSymbols[2][2].itemIdentifier = "WILD_SCATTER";
            // The symbol identifier stays WILD, so wild checks still treat the cell as wild;
            // SCATTER is added only as a secondary symbol.
            resultSet.actualSymbols[2][2].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
            resultSet.actualSymbols[2][2]._secondarySymbols.Add(OddsData.SYMBOLS.SCATTER);
            resultSet.actualSymbols[2][2].AddSideExperienceData(new TornadoSlotsMiddleSymbolData(originalMiddleSymbolIdentifier, originalMiddleSymbol, true));
        }

        /// <summary>
        /// Renames every NORMAL_1 cell and tags it for the sticky transition; the symbol
        /// identifiers are left as they were.
        /// </summary>
        private void changeTornadosToStickyVersion(ResultSet resultSet)
        {
            foreach (var symbolArray in resultSet.actualSymbols)
            {
                foreach (var symbol in symbolArray)
                {
                    if (symbol.itemIdentifier.Equals("NORMAL_1"))
                    {
                        symbol.itemIdentifier = "NORMAL_1_STICKY";
                        symbol.AddSideExperienceData(new TornadoSlotsStickyTransitionSymbolData());
                    }
                }
            }
        }

        private List<Vector2> resultPositionsToRefill = new List<Vector2>();
        private List<ResultSymbolData> symbolsDataToReposition = new List<ResultSymbolData>();
        /// <summary>
        /// Fills the non-centre cells of this spin with a shuffle of the previous spin's non-centre
        /// cells, in row-major order. Before overwriting, each cell is tagged with the previous
        /// identifiers at that position and its own freshly generated identifier.
        /// </summary>
        private void generateNewResultSetAccordingToPrevious(ResultSet resultSet)
        {
            // Stickiness is not switched when only this whirlwind remains.
            bool switchStickiness = true;
            if (this.numberOfWhirlwindsRemaining == 1)
            {
                switchStickiness = false;
            }

            for (int i = 0; i < this.resultSetForReuse.actualSymbols.Length; i++)
            {
                for (int j = 0; j < this.resultSetForReuse.actualSymbols[0].Length; j++)
                {
                    if (i == 2 && j == 2)
                    {
                        //skip middle symbol
                        continue;
                    }
                    // Holds references to the previous set's cells; only their identifiers are
                    // copied below.
                    this.symbolsDataToReposition.Add(this.resultSetForReuse.actualSymbols[i][j]);
                }
            }

            shuffleSymbolsList();
            int index = 0;

            for (int i = 0; i < resultSet.actualSymbols.Length; i++)
            {
                for (int j = 0; j < resultSet.actualSymbols[0].Length; j++)
                {
                    if (i == 2 && j == 2)
                    {
                        //skip middle symbol
                        continue;
                    }
                    ResultSymbolData symbol = resultSet.actualSymbols[i][j];
                    ResultSymbolData originalSymbol = this.resultSetForReuse.actualSymbols[i][j];
                    // Written before the identifiers below overwrite the cell, so the record keeps
                    // the generated item identifier.
                    symbol.AddSideExperienceData(new TornadoSlotsSymbolData(originalSymbol.symbolIdentifier, originalSymbol.itemIdentifier, symbol.itemIdentifier, switchStickiness, true));
                    // The index goes through the pool in the order of the skip-centre loop above,
                    // which assumes both result sets have the same shape.
                    symbol.itemIdentifier = this.symbolsDataToReposition[index].itemIdentifier;
                    symbol.symbolIdentifier = this.symbolsDataToReposition[index].symbolIdentifier;
                    index++;
                }
            }

            // Chains the sequence, so a further whirlwind would shuffle this spin's layout.
            this.resultSetForReuse = resultSet;
        }

        /// <summary>
        /// An in-place Fisher–Yates shuffle: each position i swaps with a random index from i to
        /// Count - 1, since the integer Random.Range excludes its upper bound. With three items,
        /// position 0 can take any of them and position 2 keeps what is left.
        /// </summary>
        private void shuffleSymbolsList()
        {
            for (int i = 0; i < this.symbolsDataToReposition.Count; i++)
            {
                ResultSymbolData temp = this.symbolsDataToReposition[i];
                int randomIndex = UnityEngine.Random.Range(i, this.symbolsDataToReposition.Count);
                this.symbolsDataToReposition[i] = this.symbolsDataToReposition[randomIndex];
                this.symbolsDataToReposition[randomIndex] = temp;
            }
        }

        /// <summary>
        /// Tags every cell of the triggering spin, the centre included, with shuffle-spin data
        /// built from fixed arguments.
        /// </summary>
        private void setDataForShuffleSpin(ResultSet resultSet)
        {
            foreach (var symbolArray in resultSet.actualSymbols)
            {
                foreach (var symbol in symbolArray)
                {
                    symbol.AddSideExperienceData(new TornadoSlotsSymbolData(SYMBOL_DATA_ARRAY_POSITION, string.Empty, string.Empty, true , false));
                }
            }
        }

        /// <summary>
        /// Returns the same instance every time, so the useEnforceOdds changes made in
        /// ModifyResultSetBeforeCalculation are seen by callers.
        /// </summary>
        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return this.oddsParser;
        }

        #endregion

        #region SideExperiences Unused Methods

        /// <summary>
        /// The remaining interface members do nothing or return neutral values: completion always
        /// allowed, no reward, no bet change and no extra free spins.
        /// </summary>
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

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public void onMachineExit()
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

        #endregion
    }
}
