/*
 * Fills a collect bar from dollar-collect symbols and keeps FIRST_SCATTER positions as wilds for
 * the rest of a free-spin run. On each spin, ModifyResultSetBeforeCalculation first clears the
 * per-spin reward fields and applies any stored wilds. It then runs a throwaway calculation to
 * find scatters, adds bar value for each collect symbol, and once 100 symbols are collected it
 * pays the rounded-up bar value times a weighted random multiplier and empties the bar. Bar state
 * and analytics counters are stored in player preferences by saveProgress. getReward and
 * ShouldRecalculateBigWinsAfterCalculation read the per-spin fields that this method leaves
 * behind.
 */
namespace MelriRia
{
	using System.Collections.Generic;
	using UnityEngine;
	
	public class NightOfTheWolfSideExperience : ISideExperience 
	{
		/// <summary>
		/// Fixed inputs for the throwaway calculation; only hasScatter, freeSpins and specialWins
		/// are read from it.
		/// </summary>
		private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
		private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
		private const int BET_FOR_DUMMY_RESULT_CALC = 1;
		private const string COLLECT_VALUE = "nightOfTheWolfCollectValue";
		private const string BAR_VALUE = "nightOfTheWolfBarValue";
		private const int WILD_SYMBOL_IDENTIFIER = 10;
		private const int DOLLAR_COLLECT_SYMBOL_IDENTIFIER = 14;

		/// <summary>
		/// Sum of total bets and count of spins since the last bar completion. Both are loaded in
		/// the constructor, reported in BAR_COMPLETED and then zeroed.
		/// </summary>
		private long m_TotalBetsSum = 0;
		private int m_NumberOfSpins = 0;
		private const string SUM_TOTAL_BETS = "sum_coins_bets";
		private const string SPINS_COUNT = "cnt_spins";
		/// <summary>
		/// Machine tag used as the key scope for the two analytics counters, while the bar keys are
		/// stored with a null tag.
		/// </summary>
		private string m_RequestTag = string.Empty;

		private SpinResultsCalcualtor resultCalculator;
		/// <summary>
		/// A 6 by 4 grid of flags, using the same [x][y] indexing as actualSymbols, for positions
		/// that updateWildsForResult forces to wild on free spins.
		/// </summary>
		private bool[][] wildsArray;
		private int freeSpinsCounter;
		private MachineSettings machineSettings;
		/// <summary>
		/// barProgression counts collected symbols toward the threshold of 100, and
		/// collectedBarValue sums their values, which become the reward.
		/// </summary>
		private int barProgression = 0;
		private NightOfTheWolfSideExperienceResultData spinResultData;
		private float collectedBarValue = 0f;
		private long spinReward = 0;
		private int numberOfPicks = 0;
		private int pickingMultiplier = 0;
		/// <summary>
		/// Twenty weights; getPickingMultiplier adds 1 to the chosen index, so index 0 stands for
		/// multiplier 1 and index 19 for multiplier 20.
		/// </summary>
		private int[] weightsOfMultipliers = new int[] { 10, 12, 12, 11, 5, 3, 6, 7, 4, 8, 2, 3, 3, 4, 2, 2, 2, 1, 1, 1 };

		public NightOfTheWolfSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor resultCalculator)
		{
			this.m_RequestTag = machineSettings.MACHINE_TAG;
			this.machineSettings = machineSettings;
			this.resultCalculator = resultCalculator;
			this.wildsArray = new bool[6][];
			for (int i = 0; i < this.wildsArray.Length; i ++)
			{
				this.wildsArray[i] = new bool[4];
			}

			// Each counter is restored only when its key exists under this machine's tag;
			// otherwise it starts at 0.
			if (PlayerPreferencesWriter.HasKey(SPINS_COUNT, this.m_RequestTag))
			{
				this.m_NumberOfSpins = PlayerPreferencesWriter.GetInt(SPINS_COUNT, this.m_RequestTag);
			}

			if (PlayerPreferencesWriter.HasKey(SUM_TOTAL_BETS, this.m_RequestTag))
			{
				this.m_TotalBetsSum = PlayerPreferencesWriter.GetLong(SUM_TOTAL_BETS, this.m_RequestTag);
			}
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			this.spinReward = 0;
			this.numberOfPicks = 0;
			this.pickingMultiplier = 0;
			bool isFreeSpin = false;
			this.spinResultData = new NightOfTheWolfSideExperienceResultData();
			// Example: a betInCoins of 4 with 25 lines gives a totalBet of 100.
			long totalBet = betInCoins * (int)this.machineSettings.NUMBER_OF_LINES;
			this.m_TotalBetsSum += totalBet;
			this.m_NumberOfSpins++;
			// Stored wilds are applied before the throwaway calculation and the real calculation,
			// so both see them.
			if (this.freeSpinsCounter > 0)
			{
				updateWildsForResult(resultSet);
				this.freeSpinsCounter--;
				isFreeSpin = true;
			}

			ResultSymbolData[][] symbols = resultSet.actualSymbols;

			SpinResult currentSpinResult = this.resultCalculator.calculate(resultSet, JACKPOT_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0d, this.machineSettings.data.winThresholdConfiguration, new Jackpot(BET_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC, 1), resultSet.SackWin);
			if (currentSpinResult.hasScatter)
			{
				this.freeSpinsCounter += currentSpinResult.freeSpins;
				foreach (WinningSymbolsCombination scatterWins in currentSpinResult.specialWins)
				{
					if (scatterWins.symbolType == OddsData.SYMBOLS.SCATTER)
					{
						foreach (Vector2 symbol in scatterWins.winningSymbols)
						{
							ResultSymbolData resultSymbol = symbols[(int)symbol.x][(int)symbol.y];
							
							// Only scatters whose itemIdentifier contains FIRST_SCATTER are
							// marked. Because updateWildsForResult has already run for this spin,
							// a new mark first takes effect on the next spin.
							if (resultSymbol.itemIdentifier.Contains("FIRST_SCATTER"))
							{
								var sideExperienceData = new NightOfTheWolfSideExperienceSymbolData();
								sideExperienceData.shouldTurnWild = true;
								this.wildsArray[(int)symbol.x][(int)symbol.y] = true;
								
								resultSymbol.AddSideExperienceData(sideExperienceData);
							}
						}
					}
				}
			}

			// This holds on the free spin that brought the counter to 0 without a new scatter
			// adding more. Clearing the flags here means the next base spin has no forced wilds.
			if (this.freeSpinsCounter == 0 && isFreeSpin)
			{
				spinResultData.isLastFreeSpin = true;
				for (int i = 0; i < this.wildsArray.Length; i ++)
				{
					for(int j = 0; j < this.wildsArray[0].Length; j++)
					{
						this.wildsArray[i][j] = false;
					}
				}
			}

			// Each collect symbol adds totalBet / 100 as a float: with a totalBet of 100, three
			// symbols add 3.0 to the bar and 3 to barProgression.
			for (int i = 0; i < symbols.Length; i++)
			{
				for (int j = 0; j < symbols[0].Length; j++)
				{
					ResultSymbolData resultSymbol = symbols[i][j];
					if (resultSymbol.symbolIdentifier == DOLLAR_COLLECT_SYMBOL_IDENTIFIER)
					{
						var collectValueData = new NightOfTheWolfSideExperienceSymbolData();
						collectValueData.isCollectable = true;
						this.collectedBarValue += totalBet / 100f;
						collectValueData.collectValueForSymbol = totalBet / 100f;
						this.barProgression++;
						resultSymbol.AddSideExperienceData(collectValueData);
					}
				}
			}
			spinResultData.collectValue = this.collectedBarValue;
			spinResultData.barProgression = this.barProgression;

			// The count can pass 100, for example 98 plus 3 gives 101; it still completes and
			// resets to 0, so the extra symbols are not carried over.
			if (this.barProgression >= 100)
			{
				// Rounds the float bar value up to a whole number: 37.4 becomes 38, and 38 stays 38.
				this.spinReward = (long)Mathf.Ceil(this.collectedBarValue);
				// The multiplier is drawn before the number of picks because getNumberOfPicks caps
				// its range with it.
				this.pickingMultiplier = getPickingMultiplier();
				this.numberOfPicks = getNumberOfPicks();
				// Reported before the reset below, so the counters and win_amount, which is
				// spinReward times the multiplier, describe the bar that just completed.
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("BAR_COMPLETED"
					, new Dictionary<string, string> {
						{ SUM_TOTAL_BETS, this.m_TotalBetsSum.ToString() },
						{ SPINS_COUNT, this.m_NumberOfSpins.ToString() },
						{ "cnt_symbols", this.barProgression.ToString() },
						{ "progressive_value", this.collectedBarValue.ToString() },
						{ "picking_multiplier", this.pickingMultiplier.ToString() },
						{ "win_amount", getReward().ToString() }
					});
				this.m_TotalBetsSum = 0;
				this.m_NumberOfSpins = 0;
				this.barProgression = 0;
				this.collectedBarValue = 0f;
			}

			// The reward fields of the result data are filled only on a completion spin; on other
			// spins they keep their defaults of 0.
			if (this.spinReward != 0)
			{
				this.spinResultData.spinReward = this.spinReward;
				this.spinResultData.numberOfPicks = this.numberOfPicks;
				this.spinResultData.pickingMultiplier = this.pickingMultiplier;
			}

			resultSet.AddSideExperienceResultData(spinResultData);
			// Saved after any reset, so a completed bar is stored as 0 value and 0 progress.
			saveProgress(this.collectedBarValue, this.barProgression);
		}

		/// <summary>
		/// Turns each flagged position into WILD and clears its secondary symbols. The original
		/// identifiers are kept in the side data, together with isWildButShouldLookNormal.
		/// </summary>
		private void updateWildsForResult(ResultSet resultSet)
		{
			for (int i = 0; i < this.wildsArray.Length; i ++)
			{
				for (int j = 0; j < this.wildsArray[0].Length; j++)
				{
					if (this.wildsArray[i][j])
					{
						ResultSymbolData resultSymbolWild = resultSet.actualSymbols[i][j];
						var sideExperienceData = new NightOfTheWolfSideExperienceSymbolData();
						sideExperienceData.originalItemIdentifier = resultSymbolWild.itemIdentifier;
						sideExperienceData.originalSymbolIdentifier = resultSymbolWild.symbolIdentifier;
						
						resultSymbolWild.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
						resultSymbolWild.symbolIdentifier = WILD_SYMBOL_IDENTIFIER;
						resultSymbolWild._secondarySymbols.Clear();
						sideExperienceData.isWildButShouldLookNormal = true;
						
						resultSymbolWild.AddSideExperienceData(sideExperienceData);
					}
				}
			}
		}

		public long getReward()
		{
			// Both fields are zeroed at the start of each spin, so this is 0 except on a
			// completion spin. Example: a bar of 37.4 rounds up to 38, and times a multiplier of 3
			// gives 114.
			return this.spinReward * this.pickingMultiplier;
		}

		private int getNumberOfPicks()
		{
			// Unity's int Random.Range leaves out the max: a multiplier of 5 gives 1 to 4, a
			// multiplier of 20 gives 1 to 10, and a multiplier of 1 makes min equal max, which
			// returns 1.
			return Random.Range(1, Mathf.Min(11, this.pickingMultiplier));
		}

		private int getPickingMultiplier()
		{
			// Adding 1 turns the zero-based weight index into a multiplier from 1 to 20.
			int pickingMultiplier = Tools.getRandomIndexFromWeightsArray(this.weightsOfMultipliers) + 1;
			return pickingMultiplier;
		}

		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }

		/// <summary>
		/// Restores the bar only when the collect-value key exists; the bar-progression key is read
		/// with it, and both use the same null tag that saveProgress writes with.
		/// </summary>
		public void addSideExperienceInitialData(ResultSet resultSet) 
		{
			if (PlayerPreferencesWriter.HasKey(COLLECT_VALUE, null))
			{				
				NightOfTheWolfSideExperienceResultData sideExperienceData = new NightOfTheWolfSideExperienceResultData();
				sideExperienceData.barProgression = PlayerPreferencesWriter.GetInt(BAR_VALUE, null);
				sideExperienceData.collectValue = PlayerPreferencesWriter.GetFloat(COLLECT_VALUE, null);
				this.barProgression = sideExperienceData.barProgression;
				this.collectedBarValue = sideExperienceData.collectValue;

				resultSet.AddSideExperienceResultData(sideExperienceData);
			}
		}
		
		/// <summary>
		/// The bar keys go under a null tag and the analytics counters under the machine tag. Save
		/// is called only while the application is playing.
		/// </summary>
		private void saveProgress(float collectedBarValue, int barProgression)
		{
			PlayerPreferencesWriter.SetFloat(COLLECT_VALUE, collectedBarValue, null);
			PlayerPreferencesWriter.SetInt(BAR_VALUE, barProgression, null);

			PlayerPreferencesWriter.SetInt(SPINS_COUNT, this.m_NumberOfSpins, this.m_RequestTag); 
			PlayerPreferencesWriter.SetLong(SUM_TOTAL_BETS, this.m_TotalBetsSum, this.m_RequestTag); 

			if (Application.isPlaying)
			{
				PlayerPreferencesWriter.Save();
			}
		}

		/// <summary>
		/// True only on a bar-completion spin, because getReward is 0 on every other spin.
		/// </summary>
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
		{
			if (getReward() > 0)
			{
				return true;
			}
			return false;
		}


		public bool canCompleteExperience()
		{
			return true;
		}

		public bool canCompleteExperienceInCascade()
		{
			return true;
		}

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }

		public void SetOddsData(List<OddsData> oddsData) { }

		public void Reset() { }

		public void OnBeforeResultSetOddsGeneration() { }

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }

		public bool hasFollowUpSpin()
		{
			return false;
		}

		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }

		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return false;
		}

		public void OnAddedFreeSpins(int freeSpins)
		{
		}

		public void OnAddFlyingSackToSpinResult (ISpinResult spinresult)
		{
		}

		public void OnAddBonusToSpinResult (ISpinResult spinresult)
		{
		}

		public void onSpinEnded (ISpinResult spinResult)
		{
		}

		public int GetAdditionalFreeSpins ()
		{
			return 0;
		}

		public void onGambleEnd(long gambleWin, long gambleBet)
		{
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

		public void onMachineExit () {
		}

		public void onApplicationPause (bool isApplicationPaused) {
		}
	}
}
