/*
 * Keeps one charge counter per entry of the premium bet list. Each NORMAL_8 symbol adds one charge
 * to the counter for the current bet, and stored charge is then spent turning regular symbols into
 * wilds. ModifyResultSetBeforeCalculation selects the counter from the bet, charges from the whole
 * grid, then converts. ModifyResultBeforeCascadeCalculation clears the grid's side data, charges
 * only from the cascaded symbols, then converts over the whole grid. Charges persist across spins
 * for the life of the instance, so each bet level accumulates separately. Touched symbols carry
 * TeslaSideExperienceSymbolData flags for particles and for the wild swap, with their original
 * ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class TeslaSideExperience : ISideExperience
    {
        /// <summary>
        /// Index into both barToValueArray and betList; set by setCurrentBar, and it keeps its
        /// previous value when no bet matches.
        /// </summary>
        private int currentBar;
        /// <summary>
        /// Charge per bet-list index, all starting at zero; one entry per element of
        /// CompletePremiumBetList.
        /// </summary>
        int[] barToValueArray;
        List<int> betList;
        MachineSettings settings;

        public TeslaSideExperience(MachineSettings machineSettings)
        {
            settings = machineSettings;
            betList = AppSettingsManager.Instance.CompletePremiumBetList;
            barToValueArray = new int[betList.Count];
            for (int i = 0; i < barToValueArray.Length; i++)
            {
                barToValueArray[i] = 0;
            }
        }

        void setCurrentBar(long bet)
        {
            // Converts the coin bet into bet-list units: bet times lines, divided by the premium
            // coin value, then cast to int. For example, 5 coins, 20 lines and a coin value of 10
            // give 5*20/10 = 10, and the bar becomes the index whose betList value is 10.
            int multipliedBet = (int)(bet * (int)settings.NUMBER_OF_LINES / settings.data.premiumCoinConfigurations.PremiumCoinValueInCoins);

            // If several entries match, the last one wins. If none match, currentBar keeps the
            // index from the previous call, starting at 0.
            for (int i = 0; i < betList.Count; i++)
                if (betList[i] == multipliedBet)
                {
                    currentBar = i;
                }
        }



        #region ISideExperience

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            setCurrentBar(betInCoins);

            ResultSymbolData[][] resultSymbolsArray = resultSet.actualSymbols;
            List<ResultSymbolData> symbolList = new List<ResultSymbolData>();

            // The inner bound uses the first row's length, so every row is read to that same
            // length.
            for (int i = 0; i < resultSymbolsArray.Length; i++)
                for (int j = 0; j < resultSymbolsArray[0].Length; j++)
                {
                    symbolList.Add(resultSymbolsArray[i][j]);
                }

            // Charging runs before converting, so charges earned on this spin can be spent on the
            // same spin.
            chargeBarAndAssignParticles(symbolList);
            setSymbolsToWild(symbolList);
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            for (int i = 0; i < resultSet.actualSymbols.Length; ++i)
                for (int j = 0; j < resultSet.actualSymbols[0].Length; ++j)
                {
                    // Side data from the previous pass is cleared so old particle and wild flags
                    // do not carry onto the new layout.
                    resultSet.actualSymbols[i][j].ClearSideExperienceData();
                }

            // Only cascaded symbols charge here, so symbols still sitting on the grid are not
            // counted a second time.
            chargeBarAndAssignParticles(cascadedSymbols);

            ResultSymbolData[][] resultSymbolsArray = resultSet.actualSymbols;
            List<ResultSymbolData> symbolList = new List<ResultSymbolData>();

            for (int i = 0; i < resultSymbolsArray.Length; i++)
                for (int j = 0; j < resultSymbolsArray[0].Length; j++)
                {
                    symbolList.Add(resultSymbolsArray[i][j]);
                }
            setSymbolsToWild(symbolList);
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            return;
        }

        #region Util

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
            return;
        }

        void chargeBarAndAssignParticles(List<ResultSymbolData> symbolList)
        {
            foreach (ResultSymbolData symbol in symbolList)
            {
                // Exact string comparison; each matching symbol adds exactly one charge.
                if (symbol.itemIdentifier == "NORMAL_8")
                {
                    barToValueArray[currentBar]++;
                    // Flagged for particles but not yet for the wild swap; setSymbolWild reuses
                    // this same entry if the symbol is later picked.
                    symbol.AddSideExperienceData(new TeslaSideExperienceSymbolData(true,false));
                }
            }
        }

        void setSymbolsToWild(List<ResultSymbolData> symbolsList)
        {
            List<ResultSymbolData> regularSymbols = new List<ResultSymbolData>();
            foreach (ResultSymbolData symbol in symbolsList)
            {
                // Candidates are every symbol except the SCATTER, BONUS, JACKPOT and WILD tags, so
                // NORMAL_8 symbols can themselves be converted.
                if (symbol.itemIdentifier != "SCATTER" && symbol.itemIdentifier != "BONUS" && symbol.itemIdentifier != "JACKPOT" && symbol.itemIdentifier != "WILD")
                {
                    regularSymbols.Add(symbol);
                }
            }

            // At charge 0 nothing happens. At 1–9, one random candidate is converted and one
            // charge spent; for example, charge 3 with 12 candidates leaves charge 2. At 10 or
            // more, up to ten candidates are converted.
            if (barToValueArray[currentBar] == 0)
            {
                return;
            }
            else if (barToValueArray[currentBar] < 10)
            {
                if (regularSymbols.Count > 0)
                {

                    ResultSymbolData regularSymbol = regularSymbols[UnityEngine.Random.Range(0, regularSymbols.Count)];
                    setSymbolWild(regularSymbol);
                    barToValueArray[currentBar]--;
                }
            }
            else
            {
                // With charge 14 and 12 candidates, the charge is clamped to 10, two random
                // candidates are dropped, and all ten remaining are converted, leaving 0. With
                // charge 14 and 6 candidates, all six are converted, leaving 8.
                if (regularSymbols.Count > 10)
                {
                    barToValueArray[currentBar] = 10;
                    // Removes Count − 10 random entries, leaving exactly ten candidates.
                    for (int i = (regularSymbols.Count - 10); i > 0; i--)
                        regularSymbols.RemoveAt(UnityEngine.Random.Range(0, regularSymbols.Count));
                }
                
                foreach (ResultSymbolData regularSymbol in regularSymbols)
                {
                    setSymbolWild(regularSymbol);
                }

                // Subtracts the number actually converted, which can be fewer than the charge when
                // candidates are scarce.
                barToValueArray[currentBar] -= regularSymbols.Count;
            }
        }

        void setSymbolWild(ResultSymbolData symbolToTurnWild)
        {
            bool needToAdd = false;
            // If the symbol already carries Tesla data from charging, that entry is updated
            // instead, so the symbol ends up with only one Tesla entry.
            foreach (ISideExperienceSymbolData symbol in symbolToTurnWild.sideExperiences)
            {
                if (symbol.type == SideExperienceDataType.TESLA_DATA)
                {
                    needToAdd = true;
                    ((TeslaSideExperienceSymbolData)symbol).shouldTurnWild = true;
                    ((TeslaSideExperienceSymbolData)symbol).originalItemIdentifier = symbolToTurnWild.itemIdentifier;
                    ((TeslaSideExperienceSymbolData)symbol).originalSymbolIdentifier = symbolToTurnWild.symbolIdentifier;
                }
            }

            // No Tesla entry existed, so one is added with shouldShootParticles false, because
            // this symbol did not charge the bar.
            if (!needToAdd)
            {
                TeslaSideExperienceSymbolData newSymbol = new TeslaSideExperienceSymbolData(false, true);
                newSymbol.originalItemIdentifier = symbolToTurnWild.itemIdentifier;
                newSymbol.originalSymbolIdentifier = symbolToTurnWild.symbolIdentifier;
                symbolToTurnWild.AddSideExperienceData(newSymbol);
            }

            // The identifiers are overwritten only after the originals have been stored in the
            // side data above.
            symbolToTurnWild.itemIdentifier = "WILD";
            symbolToTurnWild.symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
        }

        #endregion Util

        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
            return;
        }

        public bool canCompleteExperience()
        {
            return true;
        }

        public void ModifyResultSetAfterCalculation(
            ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            return;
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

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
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

        public void onMachineExit()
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
    }

    public class TeslaSideExperienceResultData : ISideExperienceResultData
    {
        public bool hasSpecialFeature;

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.TESLA_DATA;
            }
        }
    }

    /// <summary>
    /// Per-symbol side data. shouldShootParticles is set when the symbol charged the bar;
    /// shouldTurnWild and the original ids are set by setSymbolWild. reelObject and symbol are not
    /// set in this class.
    /// </summary>
    public class TeslaSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public Reel reelObject;
        public Symbol symbol;
        public bool shouldShootParticles;
        public bool shouldTurnWild;
        public string originalItemIdentifier;
        public int originalSymbolIdentifier;

        public TeslaSideExperienceSymbolData(bool shouldShootParticlesToBar,bool shouldTurnWild)
        {
            shouldShootParticles = shouldShootParticlesToBar;
            this.shouldTurnWild = shouldTurnWild;
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.TESLA_DATA;
            }
        }
    }
}
