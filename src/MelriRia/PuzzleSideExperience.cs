/*
 * Runs a puzzle that fills one piece at a time. After each calculated spin it adds the spent bet
 * to a running total and, on a one-in-chanceToGetPiece roll, places one of the remaining ten
 * pieces on a random symbol from NORMAL_1 to NORMAL_8. Once every piece has been used,
 * canCompleteExperience returns true, and each later winning roll attaches result data whose
 * reward is the bet total times totalBetModifier. Reset reports completion, clears the total and
 * pieces, and moves to a different atlas. The odds object is the one returned by
 * getSideExperinceOddsParser.
 */
namespace MelriRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

	public class PuzzleSideExperience : ISideExperience 
	{
        /// <summary>
        /// Sum of spentTotalBet since the last Reset; getReward is based on it.
        /// </summary>
        private long currentTotalBets;
        private PuzzleSideExperienceOdds odds = new PuzzleSideExperienceOdds();
        private List<string> currentAvailablePieces;
        private string currentPuzzleAtlas = string.Empty;

        /// <summary>
        /// getRandomAtlas picks from these names and leaves out the current one, so two puzzles in
        /// a row never share an atlas.
        /// </summary>
        private List<string> availablePuzzleAtlases = new List<string>()
        {
            "gorillaslots",
            "rainforestslots",
            "robinsonslots"
        };

        /// <summary>
        /// Only symbols whose itemIdentifier is in this list can hold a piece.
        /// </summary>
        private List<string> availableSymbolsToPlacePeice = new List<string>()
        {
            "NORMAL_1",
            "NORMAL_2",
            "NORMAL_3",
            "NORMAL_4",
            "NORMAL_5",
            "NORMAL_6",
            "NORMAL_7",
            "NORMAL_8"
        };

        public PuzzleSideExperience()
        {
            // currentPuzzleAtlas is still empty at this point, so it is not in the list and all
            // three atlases can be chosen.
            currentPuzzleAtlas = getRandomAtlas();
            resetAvailablePieces();
        }

        public void OnBeforeResultSetOddsGeneration() { }

        public void onApplicationPause (bool isApplicationPaused) { }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }
        
        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
        
        public int GetAdditionalFreeSpins() 
        {
            return 0;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false) { }
        
        public void onMachineExit() { }

        public void SetOddsData(List<OddsData> oddsData) { }

        public void onSpinEnded (ISpinResult spinResult) { }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return odds;
        }

        public void setCompositeActiveMachines(int[] activeMachinesIDs) { }

        public void onGambleEnd(long gambleWin, long gambleBet) { }
        
        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }
        
        public long getNewBet(long bet)
        {
            return 0;
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        private string getRandomAtlas()
        {
            // Works on a copy so that removing the current atlas does not shrink
            // availablePuzzleAtlases itself.
            List<string> availableAtlases = new List<string>(availablePuzzleAtlases);
            int indexOfCurrentAtlas = availableAtlases.IndexOf(currentPuzzleAtlas);

            // make sure a different atlas will be returned than the current one
            if (indexOfCurrentAtlas != -1)
            {
                availableAtlases.RemoveAt(indexOfCurrentAtlas);
            }

            // Unity's int Random.Range leaves out the max: after one of three atlases is removed,
            // Range(0, 2) picks index 0 or 1.
            int randomIndex = UnityEngine.Random.Range(0, availableAtlases.Count);
            return availableAtlases[randomIndex];
        }

        private void resetAvailablePieces()
        {
            // Ten pieces; each placement removes one, so the puzzle is complete after ten
            // placements.
            currentAvailablePieces = new List<string> ()
            {
                "item_01",
                "item_02",
                "item_03",
                "item_04",
                "item_05",
                "item_06",
                "item_07",
                "item_08",
                "item_09",
                "item_10"
            };
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            SymbolsArray symbolsArray = resultSet.actualSymbolsArray;
            // The bet is added on every spin, whether or not a piece is placed.
            currentTotalBets += spentTotalBet;

            // Int Random.Range gives 0 to chanceToGetPiece-1, so the default of 10 succeeds one
            // time in ten and a value of 1 succeeds on every spin.
            if (UnityEngine.Random.Range(0, odds.chanceToGetPiece) == 0)
            {
                // place the puzzle anywhere on the screen
                List<ResultSymbolData> allResultSymbolsWithinScreenBounds = symbolsArray.getResultSymbolsListWithinDimensions();
                List<ResultSymbolData> availableResultsToPlacePuzzlePiece = allResultSymbolsWithinScreenBounds.FindAll((ResultSymbolData symbolData) => 
                    {
                        return availableSymbolsToPlacePeice.Contains(symbolData.itemIdentifier); 
                    }); 

                // If no eligible symbol is on screen, no piece is used up, but the completion
                // check below still runs for this roll.
                if (availableResultsToPlacePuzzlePiece.Count > 0)
                {
                    // get random symbol to put the puzzle piece on
                    int randomIndexOfsymbolToPlacePiece = UnityEngine.Random.Range(0, availableResultsToPlacePuzzlePiece.Count);
                    ResultSymbolData randomResultSymbol = availableResultsToPlacePuzzlePiece[randomIndexOfsymbolToPlacePiece];

                    // get random available puzzle piece to place 
                    int randomIndexOfPuzzlePieceToPlace = UnityEngine.Random.Range(0, currentAvailablePieces.Count);
                    string puzzlePieceToPlace = currentAvailablePieces[randomIndexOfPuzzlePieceToPlace];
                    // Removing the piece means it cannot be placed again within the same puzzle.
                    currentAvailablePieces.RemoveAt(randomIndexOfPuzzlePieceToPlace);

                    randomResultSymbol.AddSideExperienceData(new PuzzleSideExperienceSymbolData(puzzlePieceToPlace, currentPuzzleAtlas));
                    AnalyticsManager.sharedManager().reportEventWithStandardParameters(
                        "PUZZLE",
                        new Dictionary<string, string>
                        {
                            { "eventType", "GOT_PIECE" },
                            { "piecesLeft", currentAvailablePieces.Count.ToString() },
                            { "reward", "0" }
                        });
                }

                // This is inside the successful roll, so once the tenth piece is placed the result
                // data is attached on that roll and on each later successful roll until Reset.
                if (canCompleteExperience())
                {
                    resultSet.AddSideExperienceResultData(new PuzzleSideExperienceResultData(getReward()));
                }
            }
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
        
        public bool canCompleteExperience() 
        {
            if (currentAvailablePieces.Count == 0)
            {
                return true;
            }
            return false;
        }

		public bool canCompleteExperienceInCascade()
		{
			return false;
		}

		public long getReward()
        {
            // Example: a bet total of 50000 times 0.01 gives 500; the cast drops any fraction.
            return (long)(currentTotalBets * odds.totalBetModifier);
        }

        public void Reset()
        {
            // Reported before the clearing below, so piecesLeft and reward describe the puzzle
            // being finished.
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(
                "PUZZLE",
                new Dictionary<string, string>
                {
                    { "eventType", "COMPLETE" },
                    { "piecesLeft", currentAvailablePieces.Count.ToString() },
                    { "reward", getReward().ToString() }
                });
            currentTotalBets = 0;
            resetAvailablePieces();
            // Chosen after the pieces are reset, and always differs from the atlas just finished.
            currentPuzzleAtlas = getRandomAtlas();
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        public void OnAddFlyingSackToSpinResult (ISpinResult spinResult)
        {
        }

        public void OnAddBonusToSpinResult (ISpinResult spinResult)
        {
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
    }
}
