/*
 * Runs a collection bar for a composite machine. Each spin, beforeResultCalculation picks the
 * active machine IDs and clears per-spin rewards. afterResultCalculation then counts every
 * NORMAL_4 symbol on machine 0, grows a bar-fill pot outside multi-machine runs, and adds the pot
 * to the reward on the first two of every three 48-symbol bar fills. The third fill fires the
 * current state's bonus and advances the state: two machines for 14 spins, a picking bonus, four
 * machines for 7 spins, a multiplier picking bonus, then one of those four at random on every
 * later trigger. Progress is saved to player preferences and reloaded in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia 
{
    public class WildTunesCompositeSideExperience : ICompositeSideExperience
	{
        /// <summary>
        /// barFilled compares the incremented fill count to this for equality and resets the count
        /// to 0 on a match. Fills therefore run 1, 2, then 3 triggers a bonus.
        /// </summary>
        private const int REQUIRED_NUMBER_OF_FILLS = 3;
        /// <summary>
        /// Reaching this count fills the bar once. barCollection resets to 0 afterwards, so symbols
        /// beyond 48 in the filling spin are not carried into the next bar.
        /// </summary>
        private const int REQUIRED_NUMBER_OF_SYMBOLS = 48;

        /// <summary>
        /// Running count of NORMAL_4 symbols seen on machine 0 toward the bar goal; it is saved and
        /// restored.
        /// </summary>
        private int barCollection = 0;

        /// <summary>
        /// Selects which bonus the next third fill triggers. Each of the first four states moves to
        /// the next on trigger; FIFTH_STATE has no transition and stays put.
        /// </summary>
        private eWildTunesBarState currentBarState = eWildTunesBarState.FIRST_STATE;

        private int numberOfFills = 0;

        /// <summary>
        /// Remaining spins of a two- or four-machine run. While nonzero, the bar-fill pot stops
        /// growing.
        /// </summary>
        private int experienceSpinsLeft = 0;
        /// <summary>
        /// Machine IDs used for the current spin: {0} is the single base machine, while {1, 3} and
        /// {1, 2, 3, 4} are the run sets. Starts as {0} before the first beforeResultCalculation.
        /// </summary>
        private int[] activeMachines = { 0 };
        /// <summary>
        /// These two flags are set by a bonus trigger and read by the next beforeResultCalculation.
        /// A triggered run therefore begins on the spin after the trigger; both flags clear when
        /// experienceSpinsLeft reaches 0.
        /// </summary>
        private bool shouldSetTwoMachines = false;
        private bool shouldSetFourMachines = false;

        /// <summary>
        /// Per-spin outputs read through GetAdditionalFreeSpins and shouldRewardScatter. They are
        /// set during afterResultCalculation and cleared by the next beforeResultCalculation.
        /// </summary>
        private int freeSpinsReward = 0;
        private bool shouldRewardScatterThisSpin = false;

        /// <summary>
        /// Result data for the composite result set. It is rebuilt every spin and attached only
        /// when a run ends or a bonus triggers.
        /// </summary>
        private WildTunesCompositeSideExperienceResultData resultDataPack;

        /// <summary>
        /// Result data for machine 0's own result set, carrying bar progress. It is rebuilt every
        /// spin and attached only when a NORMAL_4 symbol landed.
        /// </summary>
        private WildTunesCompositeSideExperienceResultData innerMachineResultDataPAck;

        private bool hasSpecialExperience = false;

        /// <summary>
        /// Bet total and spin count since the last bar fill. Their integer quotient is the average
        /// bet that sizes picking-bonus rewards; for example, 1000 over 3 spins gives 333.
        /// </summary>
        private long betSum = 0;
        private int numberOfSpinsPreformed = 0;

        /// <summary>
        /// The value getReward reports: either the bar-fill pot payout or a picking-bonus reward
        /// set this spin.
        /// </summary>
        private long spinReward = 0;

		/// <summary>
		/// Free spins owed from scatters on machine 0. While this is positive, each counted spin
		/// uses one and leaves afterResultCalculation early.
		/// </summary>
		private int freeSpinsLeft = 0;


        /// <summary>
        /// Player-preference keys, each stored under the machine tag, so every machine keeps its
        /// own progress.
        /// </summary>
        private const string COLLECT_AMOUNT = "WildTunesCollectAmount";
        private const string NUMBER_OF_FILLS = "WildTunesNumberOfFills";
        private const string COLLECT_VALUE = "WildTunesCollectValue";
        private const string BET_SUM = "WildTunesBetSum";
        private const string SPINS_PREFORMED = "WildTunesSpinsPreformed";
        private const string BONUS_STATE = "WildTunesBonusState";

        /// <summary>
        /// True only when loadPreviousData found a stored collect amount. It gates the initial bar
        /// data sent to the display.
        /// </summary>
        private bool hadPreviousData = false;

		/// <summary>
		/// Pot that grows by 10% of the total bet on each spin outside a run. It is paid on the
		/// first and second fill of each set of three and zeroed on the third.
		/// </summary>
		private long barFillAccumulatedAmount = 0;

        /// <summary>
        /// Stops one full bar from paying the pot twice. If the free-spin early return delays
        /// barFilled, the bar stays at or above 48 across later spins; this flag blocks repeat
        /// payouts until barFilled clears it.
        /// </summary>
        private bool shouldPreventReIterating = false;

        private MachineSettings m_MachineSettings;

        /// <summary>
        /// Reads saved progress for this machine tag during construction, so the settings'
        /// MACHINE_TAG must already be usable here.
        /// </summary>
        public WildTunesCompositeSideExperience(MachineSettings machineSettings)
        {
            m_MachineSettings = machineSettings;
            loadPreviousData();
        }

        #region required interface implements

        /// <summary>
        /// Run flags, remaining run spins and owed free spins are not saved. A new instance
        /// therefore always reports {0} here, even if it was built mid-run.
        /// </summary>
        public int[] getInitialStateMachineIDs()
        {
            return getActiveMachinesIDs();
        }

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
        }

        public int[] getActiveMachinesIDs()
        {
            return activeMachines;
        }

        /// <summary>
        /// Must run before each spin's afterResultCalculation. It discards the previous spin's
        /// reward, free-spin grant and scatter flag, then builds the machine set from flags a bonus
        /// trigger left behind. The two-machine flag is checked first.
        /// </summary>
        public void beforeResultCalculation()
        {
            this.spinReward = 0;
            this.freeSpinsReward = 0;
            this.shouldRewardScatterThisSpin = false;
            if(this.shouldSetTwoMachines)
            {
                this.activeMachines = new int[] { 1, 3 };
            }
            else if(this.shouldSetFourMachines)
            {
                this.activeMachines = new int[] { 1, 2, 3, 4 };
            }
            else
            {
                this.activeMachines = new int[] { 0 };
            }
        }

        public void afterResultCalculation(CompositeSpinResult compResult, long bet, long totalBet)
        {
            // The spin and its bet are counted before anything else, including on spins that later
            // return early for owed free spins. This keeps numberOfSpinsPreformed at least 1
            // whenever setPickingBonusData divides by it.
            numberOfSpinsPreformed++;
            betSum += bet;

            bool foundWin = false;

            if(experienceSpinsLeft == 0)
            {
                 // The cast truncates toward zero. For example, a total bet of 15 adds (long)1.5f,
                 // which is 1.
                 this.barFillAccumulatedAmount += (long)(totalBet * 0.1f);
            }

            this.hasSpecialExperience = false;
			
            // Fresh packs each spin keep last spin's bonus flags and win values out of this spin's
            // data.
            this.resultDataPack = new WildTunesCompositeSideExperienceResultData();
            this.innerMachineResultDataPAck = new WildTunesCompositeSideExperienceResultData();
			
            // Only machine 0 is counted. The run sets never include 0, so during a run the bar
            // neither fills nor pays, and owed free spins are not consumed.
            foreach (int machine in this.activeMachines)
            {
                if (machine == 0)
                {
                    ISpinResult spinResult = compResult.serviceToResultDict[machine];
                    if (spinResult.hasScatter)
                    {
                        // Scatter free spins accumulate here. The spin that awards them also
                        // consumes one below, so an award of 10 leaves 9.
                        this.freeSpinsLeft += spinResult.freeSpins;
                    }
                    ResultSymbolData[][] actualSymbols = compResult.serviceToResultDict[machine].resultSet.actualSymbols;
                    for (int i = 0; i < actualSymbols.Length; i++)
                    {
                        // The column count comes from the first row, so every row is expected to
                        // have the same length.
                        for (int j = 0; j < actualSymbols[0].Length; j++)
                        {
                            ResultSymbolData data = actualSymbols[i][j];
                            // Matches by the enum member's name as a string. Each match adds one
                            // to the bar and tags the symbol for the collect animation.
                            if (data.itemIdentifier == OddsData.SYMBOLS.NORMAL_4.ToString())
                            {
                                foundWin = true;
                                barCollection++;
                                data.AddSideExperienceData(new WildTunesCompositeSideExperienceSymbolData(true));
                            }
                        }
                    }

                    // Bar progress reported to the display includes this spin's collected symbols
                    // and is taken before any reset below.
                    innerMachineResultDataPAck.barCurrentFill = barCollection;
                    innerMachineResultDataPAck.barGoal = REQUIRED_NUMBER_OF_SYMBOLS;
                    innerMachineResultDataPAck.numberOfFills = numberOfFills;

                    // Runs once per full bar. The reported fill count is one ahead because
                    // barFilled increments numberOfFills later. The pot is added to the reward
                    // only when numberOfFills is 0 or 1 beforehand; on the third fill it is zeroed
                    // without payment, since the state bonus takes its place.
                    if (barCollection >= REQUIRED_NUMBER_OF_SYMBOLS && !this.shouldPreventReIterating)
                    {
                        this.shouldPreventReIterating = true;
                        innerMachineResultDataPAck.numberOfFills = numberOfFills + 1;
                        if(numberOfFills < 2)
                        {
                            innerMachineResultDataPAck.additionalWinValue += barFillAccumulatedAmount;
                            spinReward += barFillAccumulatedAmount;
                        }
                        barFillAccumulatedAmount = 0;
                    }

                    if(foundWin)
                    {
                        // Machine 0's result set gets bar data only on spins with at least one
                        // NORMAL_4 symbol. A spin with none shows no bar update on that machine.
                        compResult.serviceToResultDict[machine].resultSet.AddSideExperienceResultData(innerMachineResultDataPAck);
                    }

                    // While free spins are owed, this spin consumes one and returns, skipping the
                    // run countdown, bar reset, composite data and saving. A full bar then waits
                    // for the first spin with none owed before barFilled runs.
                    if (freeSpinsLeft > 0)
                    {
                        freeSpinsLeft--;
                        return;
                    }
                }
            }

            bool shouldAddResultDataOnCompoSpin = false;

            // On the spin where the countdown reaches 0, both machine flags clear. The next
            // beforeResultCalculation therefore returns to machine 0, and this spin's composite
            // data is marked as going back to one system.
            if(experienceSpinsLeft > 0)
            {
                experienceSpinsLeft--;
                if(experienceSpinsLeft == 0)
                {
                    shouldSetFourMachines = false;
                    shouldSetTwoMachines = false;
                    shouldAddResultDataOnCompoSpin = true;
                }
            }

            // barFilled must run before the counters reset. setPickingBonusData divides betSum by
            // numberOfSpinsPreformed, and zeroing them first would make that a division by zero.
            if(barCollection >= REQUIRED_NUMBER_OF_SYMBOLS)
            {
                barFilled();
                numberOfSpinsPreformed = 0;
                betSum = 0;
                barCollection = 0;
            }

            // The composite result set gets data only when a run ended or barFilled triggered a
            // bonus this spin; otherwise it receives nothing.
            if (shouldAddResultDataOnCompoSpin)
            {
                resultDataPack.setOneSystem = true;
                compResult.resultSet.AddSideExperienceResultData(resultDataPack);
            }
            else if(hasSpecialExperience)
            {
                compResult.resultSet.AddSideExperienceResultData(resultDataPack);
            }

            // Saved only on spins that reach this point. Spins that return early for owed free
            // spins leave the stored values as they were.
            saveProgress();
        }

        /// <summary>
        /// Counts a completed bar and, on every third fill, fires the bonus for currentBarState.
        /// shouldContinueState is still false in the first four cases, so each always advances the
        /// state. Only FIFTH_STATE sets it, and that case has no transition anyway.
        /// </summary>
        private void barFilled()
        {
            numberOfFills++;

            // Re-arms the one-payout guard so the next full bar can pay again.
            this.shouldPreventReIterating = false;

            bool shouldContinueState = false;

            if (numberOfFills == REQUIRED_NUMBER_OF_FILLS)
            {
                // The display sees a count of 3 before the count is reset to 0 below.
                innerMachineResultDataPAck.numberOfFills = numberOfFills;
                switch (this.currentBarState)
                {
                    case eWildTunesBarState.FIRST_STATE:
                        resultDataPack.setTwoSystems = true;
                        shouldSetTwoMachines = true;
                        // The run lasts 14 spins, and the same 14 is reported as extra free spins
                        // for this spin only.
                        experienceSpinsLeft = 14;
                        freeSpinsReward = 14;
                        shouldRewardScatterThisSpin = true;
                        if(!shouldContinueState)
                        {
                            this.currentBarState = eWildTunesBarState.SECOND_STATE;
                        }
                        numberOfFills = 0;
                        hasSpecialExperience = true;
                        break;
                    case eWildTunesBarState.SECOND_STATE:
                        resultDataPack.setRegularPickingBonus = true;
                        if (!shouldContinueState)
                        {
                            this.currentBarState = eWildTunesBarState.THIRD_STATE;
                        }
                        numberOfFills = 0;
                        hasSpecialExperience = true;
                        setPickingBonusData(false);
                        break;
                    case eWildTunesBarState.THIRD_STATE:
                        resultDataPack.setFourSystems = true;
                        shouldSetFourMachines = true;
                        experienceSpinsLeft = 7;
                        freeSpinsReward = 7;
                        shouldRewardScatterThisSpin = true;
                        if (!shouldContinueState)
                        {
                            this.currentBarState = eWildTunesBarState.FOURTH_STATE;
                        }
                        numberOfFills = 0;
                        hasSpecialExperience = true;
                        break;
                    case eWildTunesBarState.FOURTH_STATE:
                        resultDataPack.setMultiplierPickingBonus = true;
                        if (!shouldContinueState)
                        {
                            this.currentBarState = eWildTunesBarState.FIFTH_STATE;
                        }
                        numberOfFills = 0;
                        hasSpecialExperience = true;
                        setPickingBonusData(true);
                        break;
                    case eWildTunesBarState.FIFTH_STATE:
                        numberOfFills = 0;
                        hasSpecialExperience = true;
                        // The integer overload of Random.Range excludes the upper bound, so values
                        // are 0 to 3, each equally likely; 3 falls to the default case.
                        int random = UnityEngine.Random.Range(0, 4);
                        this.resultDataPack.isRandomBonus = true;
                        shouldContinueState = true;
                        switch (random)
                        {
                            case 0:
                                resultDataPack.setTwoSystems = true;
                                shouldSetTwoMachines = true;
                                experienceSpinsLeft = 14;
                                freeSpinsReward = 14;
                                shouldRewardScatterThisSpin = true;
                                break;
                            case 1:
                                resultDataPack.setRegularPickingBonus = true;
                                setPickingBonusData(false);
                                break;
                            case 2:
                                resultDataPack.setFourSystems = true;
                                shouldSetFourMachines = true;
                                experienceSpinsLeft = 7;
                                freeSpinsReward = 7;
                                shouldRewardScatterThisSpin = true;
                                break;
                            default:
                                resultDataPack.setMultiplierPickingBonus = true;
                                setPickingBonusData(true);
                                break;
                        }
                        break;
                }
				// The pot was already zeroed when the bar first filled. This line clears anything
				// it gathered on spins between that moment and a barFilled delayed by owed free
				// spins.
				barFillAccumulatedAmount = 0;
            }
        }

        /// <summary>
        /// Sizes a picking bonus from the average bet since the last bar fill. A generated score
        /// times the multiplier times the average bet becomes spinReward. The score is then split
        /// into entries stored in ascending order for display.
        /// </summary>
        private void setPickingBonusData(bool hasMultiplier)
        {
            // Integer division truncates: a bet sum of 1000 over 3 spins gives 333.
            long averageBet = betSum / numberOfSpinsPreformed;

            int randomScore = 0;
            int multiplier = 1;

            if (hasMultiplier)
            {
                // The returned index is used directly as the multiplier and divides the
                // generator's second and third arguments. For example, an index of 4 gives
                // arguments 10, 30 and 150.
                multiplier = Tools.getRandomIndexFromWeightsArray(new int[] { 0, 0, 30, 25, 20, 15, 10 });
                BonusScoreGenerator generator = new BonusScoreGenerator(10, 120 / multiplier, 600 / multiplier);
                randomScore = generator.GenerateBonusScore();
            }
            else
            {
                BonusScoreGenerator generator = new BonusScoreGenerator(10, 120, 600);
                randomScore = generator.GenerateBonusScore();
            }

            LimitedLengthBonusResultsGenerator resultsGenerator = new LimitedLengthBonusResultsGenerator();

            int numberOfEntries = 0;
            if (hasMultiplier)
            {
                // The integer overload of Random.Range excludes its upper bound, giving 2 to 5
                // entries here and 2 to 6 in the branch below.
                numberOfEntries = UnityEngine.Random.Range(2, 6);
                // For example, score 40, multiplier 4 and average bet 333 give 53,280.
                spinReward = randomScore * multiplier * averageBet;
            }
            else
            {
                numberOfEntries = UnityEngine.Random.Range(2, 7);
                spinReward = randomScore * averageBet;
            }
            resultDataPack.additionalWinValue = spinReward;
            resultDataPack.averageBet = averageBet;

            List<BonusResultEntry> entries = resultsGenerator.GenerateBonusResults(randomScore, numberOfEntries, 10);

            List<int> results = new List<int>();

            foreach (BonusResultEntry entry in entries)
            {
                results.Add((int)entry.EntryValue);
            }

            // Sorted ascending, so the stored order does not follow the generator's order.
            results.Sort();

            resultDataPack.pickingBonusResults = results;
            resultDataPack.bonusMultiplier = multiplier;
        }

        /// <summary>
        /// Restores progress only when the collect-amount key exists for this tag. The other keys
        /// are read on the basis that saveProgress wrote all six together.
        /// </summary>
        private void loadPreviousData()
        {
            if(PlayerPreferencesWriter.HasKey(COLLECT_AMOUNT, m_MachineSettings.MACHINE_TAG))
            {
                barCollection = PlayerPreferencesWriter.GetInt(COLLECT_AMOUNT, m_MachineSettings.MACHINE_TAG);
                numberOfFills = PlayerPreferencesWriter.GetInt(NUMBER_OF_FILLS, m_MachineSettings.MACHINE_TAG);
                barFillAccumulatedAmount = PlayerPreferencesWriter.GetLong(COLLECT_VALUE, m_MachineSettings.MACHINE_TAG);
                betSum = PlayerPreferencesWriter.GetLong(BET_SUM, m_MachineSettings.MACHINE_TAG);
                numberOfSpinsPreformed = PlayerPreferencesWriter.GetInt(SPINS_PREFORMED, m_MachineSettings.MACHINE_TAG);
                currentBarState = (eWildTunesBarState)PlayerPreferencesWriter.GetInt(BONUS_STATE, m_MachineSettings.MACHINE_TAG);
                hadPreviousData = true;
            }
        }

        private void saveProgress()
        {
            PlayerPreferencesWriter.SetInt(COLLECT_AMOUNT, barCollection, m_MachineSettings.MACHINE_TAG);
            PlayerPreferencesWriter.SetInt(NUMBER_OF_FILLS, numberOfFills, m_MachineSettings.MACHINE_TAG);
            PlayerPreferencesWriter.SetLong(COLLECT_VALUE, barFillAccumulatedAmount, m_MachineSettings.MACHINE_TAG);
            PlayerPreferencesWriter.SetLong(BET_SUM, betSum, m_MachineSettings.MACHINE_TAG);
            PlayerPreferencesWriter.SetInt(SPINS_PREFORMED, numberOfSpinsPreformed, m_MachineSettings.MACHINE_TAG);
            PlayerPreferencesWriter.SetInt(BONUS_STATE, (int)currentBarState, m_MachineSettings.MACHINE_TAG);
            // Outside play mode the values are still set, but Save is not called.
            if(Application.isPlaying)
                PlayerPreferencesWriter.Save();
        }

        /// <summary>
        /// When progress was restored, sends the saved fill count and bar position with the
        /// composite's initial result so the display can start from them.
        /// </summary>
        public void addSideExperienceInitialData(CompositeResultSet resultSet)
        {
            if(hadPreviousData)
            {
                WildTunesCompositeSideExperienceResultData innerMachineResultDataPAck = new WildTunesCompositeSideExperienceResultData();

                innerMachineResultDataPAck.numberOfFills = numberOfFills;
                innerMachineResultDataPAck.barCurrentFill = barCollection;

                resultSet.AddSideExperienceResultData(innerMachineResultDataPAck);
            }
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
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

        /// <summary>
        /// Holds the last afterResultCalculation result until the next beforeResultCalculation
        /// clears it.
        /// </summary>
        public long getReward()
        {
            return this.spinReward;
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

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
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

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
            
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return shouldRewardScatterThisSpin;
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
            return this.freeSpinsReward;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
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

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        public void onMachineExit()
        {
            
        }

        public void onApplicationPause(bool isApplicationPaused)
        {
            
        }
        #endregion
    }
}
