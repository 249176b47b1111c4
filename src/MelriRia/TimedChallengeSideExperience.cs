/*
 * Runs one timed challenge per machine. On construction it restores the challenge saved under the
 * machine tag in player preferences, or starts one from the configured definitions. After each
 * spin it advances progress according to the challenge type and adds a tenth of
 * totalBetWithFeatureTax to the prize. It then saves and adds a TimedChallengeResultData to the
 * ResultSet, filling in prize, bonus and reward once progress reaches the goal. Every result data
 * refers to the same TimedChallenge instance, so readers see progress as it changes. Apart from a
 * missing save, new challenges start through the startNewChallenge delegate in the initial result
 * data; pausing saves, and resuming reloads and calls the refresh callback.
 */
namespace MelriRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    public class TimedChallengeSideExperience : ISideExperience, IOrderableSideExperience
    {
        /// <summary>
        /// Supplies the timed-challenge configuration and the MACHINE_TAG that prefixes every
        /// preference key.
        /// </summary>
        private MachineSettings settings;

        /// <summary>
        /// The current challenge, replaced by startNewChallenge or resumeSavedChallenge; result
        /// data objects hold this same instance, not a copy.
        /// </summary>
        private TimedChallenge m_ActiveChallenge;

        /// <summary>
        /// Rebuilt on every spin; only the latest one is added to the ResultSet.
        /// </summary>
        private TimedChallengeResultData spinResultData;
        public Action<TimedChallenge> refreshChallengeAction;
        /// <summary>
        /// Kept so that onApplicationPause can reach the refreshChallengeAction a consumer assigns
        /// on the initial result data.
        /// </summary>
        private TimedChallengeResultData initialResultData;
        /// <summary>
        /// Divides the total bet into a per-line bet when line wins are recalculated for
        /// five-of-a-kind challenges.
        /// </summary>
        private int m_NumOfLines;
        private SpinResultsCalcualtor m_SpinResultsCalcualtor;
        /// <summary>
        /// Grows by a tenth of each spin's taxed bet, is persisted and is reset to zero by
        /// startNewChallenge.
        /// </summary>
        private long m_ActiveChallengePrize;
        /// <summary>
        /// Computed only on the completing spin and never persisted, so a resumed challenge starts
        /// with the field's current value (zero on a new instance).
        /// </summary>
        private long m_ActiveChallengeBonus;
        /// <summary>
        /// Zeroed at the start of every spin and set only on a spin that completes the challenge.
        /// </summary>
        private long m_ActiveReward;

        private const string TIMED_CHALLENGE_KEY_SUFFIX = "_timed_challenge";
        /// <summary>
        /// Each tag is appended to MACHINE_TAG, so every machine keeps its own challenge;
        /// LoadExistingChallenge needs all seven keys present.
        /// </summary>
        private const string TAG_CHALLENGE_INDEX = "_timed_challenge_index";
        private const string TAG_END_DATE = "_timed_challenge_end_date";
        private const string TAG_LAST_PLAYED_DATE = "_timed_challenge_last_played_date";
        private const string TAG_COLLECT_SYMBOL = "_timed_challenge_symbol_to_collect";
        private const string TAG_PROGRESS = "_timed_challenge_progress";
        private const string TAG_SPINS_COUNT = "_timed_challenge_spins_count";
        private const string TAG_PRIZE = "_timed_challenge_prize";
        /// <summary>
        /// Also drives sequential selection, where the next definition is (index + 1) % count.
        /// </summary>
        private int m_ActiveChallengeDefinitionIndex;
        /// <summary>
        /// Spins since the challenge started; reported to analytics and reset on completion and in
        /// startNewChallenge.
        /// </summary>
        private int m_NumberOfSpins;
        /// <summary>
        /// The absolute local end time; remainingDuration is always derived from it, never stored.
        /// </summary>
        private DateTime m_CurrentChallengeEndDate;
        /// <summary>
        /// Position within the definition's symbolsToCollect, persisted so a resumed challenge
        /// rebuilds the same symbol and target.
        /// </summary>
        private int m_ActiveChallengeDefinitionSymbolIndex;

        /// <summary>
        /// Restores or starts a challenge right away, so m_ActiveChallenge is set before any other
        /// call, as long as at least one definition is configured.
        /// </summary>
        public TimedChallengeSideExperience(MachineSettings machineSettings, int numOfLines, SpinResultsCalcualtor spinResultsCalcualtor)
        {
            this.settings = machineSettings;
            this.m_NumOfLines = numOfLines;
            this.m_SpinResultsCalcualtor = spinResultsCalcualtor;
            resumeSavedChallenge();
        }

        /// <summary>
        /// Must run before onApplicationPause(false), which reads initialResultData. The seconds
        /// left come from remainingDuration as computed when the challenge was built or resumed,
        /// not from the current clock.
        /// </summary>
        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            this.spinResultData = new TimedChallengeResultData();
            this.spinResultData.startNewChallenge = startNewChallenge;
            this.initialResultData = this.spinResultData;
            this.spinResultData.challenge = this.m_ActiveChallenge;
            this.spinResultData.challengeTimeLeftInSeconds = this.m_ActiveChallenge.remainingDuration;
            resultSet.AddSideExperienceResultData(spinResultData);
        }

        /// <summary>
        /// Picks a definition, builds a fresh challenge from it, resets the spin count, prize and
        /// bonus, and saves at once so that a restart resumes this same challenge. At least one
        /// definition is required; with none, both selection branches fail.
        /// </summary>
        private TimedChallenge startNewChallenge()
        {
            TimeChallengeDefinition challengeDef;

            if (settings.data.sideExperiencesConfiguration.timeChallengeConfiguration.randomChallenges)
            {
                // The integer Random.Range excludes its upper bound, so any index from 0 to Length
                // - 1 can come up, including a repeat of the previous one.
                this.m_ActiveChallengeDefinitionIndex = UnityEngine.Random.Range(0, settings.data.sideExperiencesConfiguration.timeChallengeConfiguration.definitions.Length);
                challengeDef = settings.data.sideExperiencesConfiguration.timeChallengeConfiguration.definitions[this.m_ActiveChallengeDefinitionIndex];
            }
            else
            {
                // With 3 definitions and index 2, the next index is (2 + 1) % 3 = 0. On a fresh
                // install the index starts at 0, so the first challenge is definition 1 (or 0 if
                // only one exists).
                this.m_ActiveChallengeDefinitionIndex = (this.m_ActiveChallengeDefinitionIndex + 1) % settings.data.sideExperiencesConfiguration.timeChallengeConfiguration.definitions.Length;
                challengeDef = settings.data.sideExperiencesConfiguration.timeChallengeConfiguration.definitions[this.m_ActiveChallengeDefinitionIndex];
            }

            this.m_ActiveChallenge = buildChallengeFromDefinition(challengeDef);
            // For example, a timeToComplete of 3600 puts the end one hour from now.
            this.m_CurrentChallengeEndDate = DateTime.Now.AddSeconds(this.m_ActiveChallenge.remainingDuration);
            this.m_NumberOfSpins = 0;
            this.m_ActiveChallengePrize = 0;
            this.m_ActiveChallengeBonus = 0;
            saveActiveChallengeData();
            return this.m_ActiveChallenge;
        }

        /// <summary>
        /// Loads the saved snapshot and rebuilds the challenge from it; with no complete save, or a
        /// definition index outside the current list, it starts a new challenge instead.
        /// </summary>
        private void resumeSavedChallenge()
        {
            SerializedTimedChallenge savedChallenge = LoadExistingChallenge(settings.MACHINE_TAG);
            if (savedChallenge != null && 
                savedChallenge.challengeDefintionIndex >= 0 && 
                savedChallenge.challengeDefintionIndex < settings.data.sideExperiencesConfiguration.timeChallengeConfiguration.definitions.Length)
            {
                this.m_ActiveChallengeDefinitionIndex = savedChallenge.challengeDefintionIndex;
                this.m_ActiveChallengeDefinitionSymbolIndex = savedChallenge.symbolToCollectIndex;
                this.m_NumberOfSpins = savedChallenge.spinsCount;
                this.m_CurrentChallengeEndDate = savedChallenge.endDate;
                this.m_ActiveChallengePrize = savedChallenge.prize;
                // Done after the fields above are set; the bonus is not restored because it is
                // never saved.
                this.m_ActiveChallenge = buildSerializedChallenge(savedChallenge);
            }
            else
            {
                startNewChallenge();
            }
        }

        /// <summary>
        /// Rebuilds a challenge from a snapshot, taking the type and goal from the current
        /// definition and the progress from the save.
        /// </summary>
        private TimedChallenge buildSerializedChallenge(SerializedTimedChallenge serializedData)
        {
            TimedChallenge challenge = new TimedChallenge();
            TimeChallengeDefinition challengeDef = settings.data.sideExperiencesConfiguration.timeChallengeConfiguration.definitions[serializedData.challengeDefintionIndex];
            challenge.challengeType = challengeDef.challengeType;
            // Seconds left, counted from the saved end date to now: an end 90 s away gives 90, and
            // an end date already passed gives a negative value.
            challenge.remainingDuration = (int)(serializedData.endDate - DateTime.Now).TotalSeconds;
            challenge.challengeProgress = serializedData.progress;
            // Only collect-symbol challenges read the symbol entry at the saved index; other types
            // take the goal straight from the definition.
            if (challenge.challengeType == eTimedChallengeType.COLLECT_SYMBOL)
            {
                challenge.challengeGoal = challengeDef.symbolsToCollect[serializedData.symbolToCollectIndex].target;
                challenge.symbolToCollect = challengeDef.symbolsToCollect[serializedData.symbolToCollectIndex].symbol;
            }
            else
            {
                challenge.challengeGoal = challengeDef.challengeGoal;
            }
            return challenge;
        }

        /// <summary>
        /// Writes the current state under the machine tag, stamping lastPlayedDate with the current
        /// time. Progress is read from the shared challenge object, and the bonus is not written.
        /// </summary>
        private void saveActiveChallengeData()
        {
            SerializedTimedChallenge thisChallenge = new SerializedTimedChallenge();
            thisChallenge.challengeDefintionIndex = this.m_ActiveChallengeDefinitionIndex;
            thisChallenge.progress = this.m_ActiveChallenge.challengeProgress;
            thisChallenge.endDate = this.m_CurrentChallengeEndDate;
            thisChallenge.lastPlayedDate = DateTime.Now;
            thisChallenge.spinsCount = this.m_NumberOfSpins;
            thisChallenge.prize = this.m_ActiveChallengePrize;
            thisChallenge.symbolToCollectIndex = this.m_ActiveChallengeDefinitionSymbolIndex;

            SaveChallengeData(settings.MACHINE_TAG, thisChallenge);
        }

        /// <summary>
        /// Writes the seven keys that LoadExistingChallenge requires, then calls Save.
        /// </summary>
        private static void SaveChallengeData(String machineTag, SerializedTimedChallenge data)
        {
            PlayerPreferencesWriter.SetInt(machineTag + TAG_CHALLENGE_INDEX, data.challengeDefintionIndex);
            PlayerPreferencesWriter.SetInt(machineTag + TAG_COLLECT_SYMBOL, data.symbolToCollectIndex);
			// Dates are stored as the decimal text of DateTime.ToBinary, which keeps the
			// DateTimeKind; DateTime.FromBinary reverses this on load.
			PlayerPreferencesWriter.SetString(machineTag + TAG_LAST_PLAYED_DATE, data.lastPlayedDate.ToBinary().ToString());
			PlayerPreferencesWriter.SetString(machineTag + TAG_END_DATE, data.endDate.ToBinary().ToString());
            PlayerPreferencesWriter.SetInt(machineTag + TAG_PROGRESS, data.progress);
            PlayerPreferencesWriter.SetInt(machineTag + TAG_SPINS_COUNT, data.spinsCount);
            PlayerPreferencesWriter.SetLong(machineTag + TAG_PRIZE, data.prize);
            PlayerPreferencesWriter.Save();
        }

        /// <summary>
        /// Uses a random symbol entry whenever symbolsToCollect is non-empty, whatever the
        /// challenge type. Otherwise the goal comes from def.challengeGoal, symbolToCollect keeps
        /// its BONUS default, and the stored symbol index is left unchanged.
        /// </summary>
        private TimedChallenge buildChallengeFromDefinition(TimeChallengeDefinition def)
        {
            TimedChallenge challenge = new TimedChallenge();
            challenge.challengeProgress = 0;
            challenge.challengeType = def.challengeType;
            challenge.remainingDuration = def.timeToComplete;
            if (def.symbolsToCollect.Length > 0)
            {
                this.m_ActiveChallengeDefinitionSymbolIndex = UnityEngine.Random.Range(0, def.symbolsToCollect.Length);
                challenge.symbolToCollect = def.symbolsToCollect[this.m_ActiveChallengeDefinitionSymbolIndex].symbol;
                challenge.challengeGoal = def.symbolsToCollect[this.m_ActiveChallengeDefinitionSymbolIndex].target;
            }
            else
            {
                challenge.challengeGoal = def.challengeGoal;
            }

            return challenge;
        }

        /// <summary>
        /// Returns null unless all seven keys exist for this machine tag, so a partial save counts
        /// as no save.
        /// </summary>
        private static SerializedTimedChallenge LoadExistingChallenge(String machineTag)
        {
            bool dataExists = true;
            // Each check keeps dataExists true only while its key is present; once one key is
            // missing, the value stays false.
            dataExists = PlayerPreferencesWriter.HasKey(machineTag + TAG_CHALLENGE_INDEX) ? dataExists : false;
            dataExists = PlayerPreferencesWriter.HasKey(machineTag + TAG_COLLECT_SYMBOL) ? dataExists : false;
            dataExists = PlayerPreferencesWriter.HasKey(machineTag + TAG_LAST_PLAYED_DATE) ? dataExists : false;
            dataExists = PlayerPreferencesWriter.HasKey(machineTag + TAG_END_DATE) ? dataExists : false;
            dataExists = PlayerPreferencesWriter.HasKey(machineTag + TAG_PROGRESS) ? dataExists : false;
            dataExists = PlayerPreferencesWriter.HasKey(machineTag + TAG_SPINS_COUNT) ? dataExists : false;
            dataExists = PlayerPreferencesWriter.HasKey(machineTag + TAG_PRIZE) ? dataExists : false;

            if (!dataExists)
            {
                return null;
            }

            // Convert.ToInt64 throws a FormatException if a stored date string is not a number.
            return new SerializedTimedChallenge
            {
                challengeDefintionIndex = PlayerPreferencesWriter.GetInt(machineTag + TAG_CHALLENGE_INDEX),
                symbolToCollectIndex = PlayerPreferencesWriter.GetInt(machineTag + TAG_COLLECT_SYMBOL),
				lastPlayedDate = DateTime.FromBinary(Convert.ToInt64(PlayerPreferencesWriter.GetString(machineTag + TAG_LAST_PLAYED_DATE))),
				endDate = DateTime.FromBinary(Convert.ToInt64(PlayerPreferencesWriter.GetString(machineTag + TAG_END_DATE))),
                progress = PlayerPreferencesWriter.GetInt(machineTag + TAG_PROGRESS),
                spinsCount = PlayerPreferencesWriter.GetInt(machineTag + TAG_SPINS_COUNT),
                prize = PlayerPreferencesWriter.GetLong(machineTag + TAG_PRIZE)
            };
        }

        /// <summary>
        /// Persists the progress, spin count and prize so that coming back to the machine resumes
        /// the challenge.
        /// </summary>
        public void onMachineExit()
        {
            saveActiveChallengeData();
        }

        /// <summary>
        /// A pause saves the state. A resume reloads from preferences, recomputing the seconds left
        /// against the clock, and passes the rebuilt challenge to the consumer's refresh callback.
        /// </summary>
        public void onApplicationPause(bool isApplicationPaused)
        {
            if (!isApplicationPaused)
            {
                resumeSavedChallenge();
                // initialResultData stays null until addSideExperienceInitialData has run.
                if (initialResultData.refreshChallengeAction != null)
                {
                    initialResultData.refreshChallengeAction(this.m_ActiveChallenge);
                }
            }
            else
            {
                saveActiveChallengeData();
            }
        }

        /// <summary>
        /// Advances the challenge for one spin, grows and saves the prize, and on completion fills
        /// in the result data and the reward before adding it to the ResultSet.
        /// </summary>
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Cleared every spin, so getReward returns zero unless this spin completes the
            // challenge.
            this.m_ActiveReward = 0;
            this.m_NumberOfSpins++;
            this.spinResultData = new TimedChallengeResultData();
            this.spinResultData.challenge = m_ActiveChallenge;
            // A challenge type not listed here gets no progress.
            switch (m_ActiveChallenge.challengeType)
            {
                case eTimedChallengeType.COLLECT_SYMBOL:
                    handleSymbolCollectionChallenge(resultSet);
                    break;
                case eTimedChallengeType.NUMBER_OF_SPINS:
                    m_ActiveChallenge.challengeProgress++;
                    break;
                case eTimedChallengeType.FIVE_OF_A_KIND:
                    handleFiveOfAKindaChallenge(resultSet, totalBet);
                    break;
                case eTimedChallengeType.BLACKOUT:
                    handleBlackoutChallenge(resultSet);
                    break;
            }

            // Integer division: a taxed bet of 1234 adds 123, and a bet below 10 adds nothing.
            this.m_ActiveChallengePrize += totalBetWithFeatureTax/10;
            // Saved before the completion check, so the snapshot holds the unrounded prize and the
            // spin count from before any reset.
            saveActiveChallengeData();

            if (isCurrentChallengeComplete())
            {
                // Rounds down to a multiple of 10: 1237 becomes 1230.
                m_ActiveChallengePrize = m_ActiveChallengePrize - m_ActiveChallengePrize % 10;
                // The integer Random.Range(2, 4) returns 2 or 3. A prize of 1230 gives 615,
                // rounded to 610, or 410, which needs no rounding.
                m_ActiveChallengeBonus = m_ActiveChallengePrize/UnityEngine.Random.Range(2, 4);
                m_ActiveChallengeBonus = m_ActiveChallengeBonus - m_ActiveChallengeBonus % 10;
                // Finishing after the end date still pays the prize but drops the bonus.
                if (isTimeUp())
                {
                    this.m_ActiveChallengeBonus = 0;
                }
                this.spinResultData.challengeCompleted = true;
                this.spinResultData.winAmount = getWinAmountForChallenge(this.m_ActiveChallenge.challengeType, this.m_ActiveChallenge.symbolToCollect, isTimeUp());
                this.spinResultData.completedInTime = !isTimeUp();
                this.spinResultData.challengePrize = this.m_ActiveChallengePrize;
                this.spinResultData.challengeBonus = this.m_ActiveChallengeBonus;
                // Gives the same amount as winAmount: the prize alone when late, the prize plus
                // bonus when in time.
                this.setReward(); //re-write active reward
                // Analytics report 1 for completed in time and 0 for late.
                int completedInTimeIndication = isTimeUp() ? 0 : 1;
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("TIMED_CHALLENGE_COMPLETED", new Dictionary<string, string>(){
                    { "challenge_type" , this.m_ActiveChallenge.challengeType.ToString() }, 
                    { "cnt_spins" , this.m_NumberOfSpins.ToString() }, 
                    { "winamount", this.getReward().ToString() },
                    { "completed_in_time" , completedInTimeIndication.ToString() }
                });
                // Only the spin count resets here; progress and prize stay until startNewChallenge
                // runs.
                this.m_NumberOfSpins = 0;
            }
            resultSet.AddSideExperienceResultData(spinResultData);
        }

        /// <summary>
        /// Complete once progress reaches the goal, so a goal of 0 completes on the first spin.
        /// </summary>
        private bool isCurrentChallengeComplete()
        {
            return m_ActiveChallenge.challengeGoal <= m_ActiveChallenge.challengeProgress;
        }

        /// <summary>
        /// Pays the prize alone after the end date, and the prize plus bonus before it.
        /// </summary>
        private long getWinAmountForChallenge(eTimedChallengeType challengeType, OddsData.SYMBOLS symbolToCollect, bool isTimeUp)
        {
            if (isTimeUp)
            {
                return m_ActiveChallengePrize;
            }
            return this.m_ActiveChallengePrize + this.m_ActiveChallengeBonus;
        }

        /// <summary>
        /// Matches each cell's itemIdentifier against the enum name of the target symbol. Every
        /// matching cell adds 1 and is tagged with symbol data, so three matches in one spin add 3.
        /// </summary>
        private void handleSymbolCollectionChallenge(ResultSet resultSet)
        {
            ResultSymbolData[][] symbols = resultSet.actualSymbols;
            for (int i = 0; i < symbols.Length; i++)
            {
                // Assumes every row is as long as row 0.
                for (int j = 0; j < symbols[0].Length; j++)
                {
                    ResultSymbolData symbol = symbols[i][j];
                    if (symbol.itemIdentifier == m_ActiveChallenge.symbolToCollect.ToString())
                    {
                        m_ActiveChallenge.challengeProgress++;
                        symbol.AddSideExperienceData(new TimedChallengeSideExperienceSymbolData());
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates line wins for the spin and adds 1 for each line win made of exactly five
        /// symbols.
        /// </summary>
        private void handleFiveOfAKindaChallenge(ResultSet resultSet, long totalBet)
        {
            // The cast applies to totalBet before the division: a bet of 500 on 25 lines gives 20
            // per line.
            int betPerLine = (int)totalBet / m_NumOfLines;
            SpinResult spinResult = m_SpinResultsCalcualtor.calculate(resultSet, betPerLine, m_NumOfLines, 0, settings.data.winThresholdConfiguration, null, resultSet.SackWin);
            foreach (WinningSymbolsCombination combination in spinResult.lineWinsList)
            {
                if (combination.winningSymbols.Count == 5)
                {
                    m_ActiveChallenge.challengeProgress++;
                }
            }
        }

        /// <summary>
        /// Adds 1 only if every non-wild cell shows the same symbol. With A, WILD, A, A the
        /// reference stays A and progress rises; a single B stops the scan with no progress.
        /// </summary>
        private void handleBlackoutChallenge(ResultSet resultSet)
        {
            ResultSymbolData[][] symbols = resultSet.actualSymbols;
            // by default, wild will not disrupt blackout. if wild is all reels. being 5 of a kind
            int firstNonWildSymbolIdentifier = symbols[0][0].symbolIdentifier;

            for (int i = 0; i < symbols.Length; i++)
            {
                for (int j = 0; j < symbols[0].Length; j++)
                {
                    ResultSymbolData symbol = symbols[i][j];
                    if (symbol.symbolIdentifier == (int)OddsData.SYMBOLS.WILD)
                    {
                        // wild, skip symbol
                        continue;
                    }

                    // When the starting cell is wild, the first non-wild cell found becomes the
                    // reference symbol.
                    if (firstNonWildSymbolIdentifier == (int)OddsData.SYMBOLS.WILD)
                    {
                        firstNonWildSymbolIdentifier = symbol.symbolIdentifier;
                    }

                    if (firstNonWildSymbolIdentifier != symbol.symbolIdentifier)
                    {
                        // different symbol, bail
                        return;
                    }
                }
            }
            // only 1 symbol with wilds on the entire machine 
            this.m_ActiveChallenge.challengeProgress++;
        }

        /// <summary>
        /// The comparison is strict, so finishing exactly at the end date still counts as in time;
        /// outside play mode this returns false, which keeps the bonus.
        /// </summary>
        private bool isTimeUp()
        {
            if (Application.isPlaying)
            {
                return this.m_CurrentChallengeEndDate < DateTime.Now;
            }
            return false;
        }

        /// <summary>
        /// Non-zero only right after a completing spin, since each spin clears it first.
        /// </summary>
        public long getReward()
        {
            return m_ActiveReward;
        }

        /// <summary>
        /// Mirrors getWinAmountForChallenge, but also yields zero while the challenge is
        /// incomplete.
        /// </summary>
        private void setReward()
        {
            if (isCurrentChallengeComplete())
            {
                if (isTimeUp())
                {
                    m_ActiveReward = m_ActiveChallengePrize;
                }
                else
                {
                    m_ActiveReward = this.m_ActiveChallengeBonus + this.m_ActiveChallengePrize;
                }
            }
            else
            {
                this.m_ActiveReward = 0;    
            }
        }

        /// <summary>
        /// Taken from the timed-challenge configuration, so the configuration decides where this
        /// experience runs relative to others.
        /// </summary>
        public int Order
        {
            get
            {
                return settings.data.sideExperiencesConfiguration.timeChallengeConfiguration.order;
            }
        }

        #region ISideExperince Euro19 unimplemented methods

        /// <summary>
        /// The remaining interface members do nothing or return neutral values: completion always
        /// allowed, no follow-up spin, no bet change, no extra free spins and no odds parser.
        /// </summary>
        public bool canCompleteExperience()
        {
            return true;
        }

        public bool canCompleteExperienceInCascade()
        {
            return true;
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
            return false;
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

        public void setCompositeActiveMachines(int[] activeMachinesIDs)
        {
        }

        #endregion
    }
}
