/*
 * Keeps a bar of collected scatters that is saved between sessions, and turns scatters into extra
 * free spins. ModifyResultSetBeforeCalculation records the free-spin state.
 * ModifyWinningSymbolsCombinationWinsAfterCalculation captures the scatter combination.
 * ModifyResultSetAfterCalculation then uses both. On a qualifying scatter it fills the bar by one
 * and picks a random configured reward that may add free spins. When the bar hits its target, it
 * flags a super bonus, computes the average of recorded base-game bets, reports analytics and
 * restarts the counters. During the scatter spins that follow, shouldChangeBet and getNewBet swap
 * the bet for that average.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class HotRaodBonusSideExperience : ISideExperience
	{
		/// <summary>
		/// Copied from ModifyResultSetBeforeCalculation so the after-calculation step knows whether
		/// this spin was a free spin.
		/// </summary>
		private bool m_InFreeSpins;
		
		private MachineSettings m_MachineSettings;
		
		private SpinResultsCalcualtor m_SpinResultsCalculator;

		private HotRoadExperienceConfigutarions m_Config;

		/// <summary>
		/// Free spins added by the last scatter reward, including the super-bonus top-up;
		/// canCompleteExperience and shouldRewardScatter turn true while it is above zero, and
		/// Reset clears it.
		/// </summary>
		private int m_AdditionalFreeSpins;
		
		private int m_BarCollectionTarget;
		/// <summary>
		/// Bar progress, restored from the saved JSON string on construction and stored again after
		/// every scatter.
		/// </summary>
		private int m_BarCurrentCollected;
		
		private const string HOT_ROAD_KEY = "hotroadmachine";
		private const string CURRENT_COLLECTED_KEY = "currentCollected";
		
		/// <summary>
		/// Set on each calculation by finding the scatter entry in the special wins; its winAmount
		/// is raised when a scatter is rewarded.
		/// </summary>
		private WinningSymbolsCombination m_ScatterWinningSymbolsCombination;
		
		/// <summary>
		/// Base-game taxed bets since the last bar completion; only sent in the BAR_COMPLETED
		/// event, then zeroed.
		/// </summary>
		private long m_TotalBetsSum;
		private int m_NumberOfSpins;
		private long m_BetSum;
		/// <summary>
		/// Defaults only; the constructor replaces both counts with the configured values.
		/// </summary>
		private int m_BaseBonusFreeSpins = 5;
		private int m_BaseSuperBonusFreeSpins = 15;

		private int m_CurrentFreeSpins;
		private const string SUM_TOTAL_BETS = "sum_coins_bets";
		private const string SPINS_COUNT = "cnt_spins";
		private const string BET_SUM = "totalBet";
		
		/// <summary>
		/// Stays true from bar completion through the free spins and is cleared on the next
		/// base-game spin.
		/// </summary>
		private bool m_IsSuperBonus;
		
		private string m_RequestTag = string.Empty;
		
		public HotRaodBonusSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator, HotRoadExperienceConfigutarions config)
		{
			m_RequestTag = machineSettings.MACHINE_TAG;
			
			m_Config = config;

			m_MachineSettings = machineSettings;

			m_SpinResultsCalculator = spinResultsCalculator;
			
			m_BarCollectionTarget = config.BarCollectionTarget;
			
			m_BaseBonusFreeSpins = config.BaseBonusFreeSpins;
			m_BaseSuperBonusFreeSpins = config.BaseSuperBonusFreeSpins;
			
			// Loading last restores saved progress over the zero defaults; keys that are missing
			// keep those zeros.
			loadBarCollection();
		}
		
		/// <summary>
		/// A regular spin (NONE) adds its bet to the running sum and count that later give the
		/// average bet; a scatter follow-up asks for a bet change only while the super bonus is
		/// active, and every other spin type keeps its bet.
		/// </summary>
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			if (followUpSpinType == FOLLOW_UP_SPIN_TYPE.NONE)
			{
				 m_BetSum += bet;
				 m_NumberOfSpins++;
			}
			else if (followUpSpinType == FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN ) 
			{
				if (m_IsSuperBonus)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Ignores the incoming bet; m_AvgBet is zero until the first bar completion sets it.
		/// </summary>
		public long getNewBet(long bet)
		{
			return m_AvgBet;
		}
		
		public bool canCompleteExperience()
		{
			return m_AdditionalFreeSpins > 0;
		}
		public void setCompositeActiveMachines(int[] activeMachinesIDs){ }
		public void onMachineExit (){ }
		public void onApplicationPause (bool isApplicationPaused){ }
		public bool canCompleteExperienceInCascade() {return true; }
		public long getReward () { return 0; }
		public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpins = false){ }
		public void SetOddsData (List<OddsData> oddsData){ }
		public void Reset ()
		{
			m_AdditionalFreeSpins = 0;
		}
		
		public void OnBeforeResultSetOddsGeneration()
		{
		}
		
		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins,  long betInCoins, int currentFreeSpins)
		{
			m_InFreeSpins = inFreeSpins;
			m_CurrentFreeSpins = currentFreeSpins;
		}
		
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
			m_ScatterWinningSymbolsCombination = specialWins.Find (x => x.symbolType == OddsData.SYMBOLS.SCATTER);
		}
		
		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Base-game spins add their taxed bet to the total, and if a super bonus was running,
			// the bar state is sent again at spin start before the flag is cleared.
			if(!m_InFreeSpins)
			{
				m_TotalBetsSum += totalBetWithFeatureTax;
				if (m_IsSuperBonus)
				{
					resultSet.AddSideExperienceResultData(new HotRoadExperienceResultData(0, m_BarCurrentCollected, 0, SideExperienceWinPosition.AT_SPIN_START));
				}
				m_IsSuperBonus = false;
			}
			// Scatters are processed in the base game, or in free spins only once the current
			// free-spin count is zero.
			if(!m_InFreeSpins || m_CurrentFreeSpins == 0)
			{
				if (resultSet.hasScatter)
				{
					int baseReward = m_BaseBonusFreeSpins;

					int additionalReward = 0;
					
					// The count is taken before a possible reset, so the result still shows the
					// full bar: with a target of 10, the tenth scatter reports 10 while the saved
					// count drops to 0.
					m_BarCurrentCollected++;
					int resultCollected = m_BarCurrentCollected;
					
					var rewardProperty = Tools.getRandomProperty(m_Config.rewards);

					// Only a FREE_SPINS reward changes the extra spins; additionalReward stays 0
					// for other reward types.
					if (rewardProperty.type == RewardFromSymbolSideExperience.RewardType.FREE_SPINS)
					{
						m_AdditionalFreeSpins = rewardProperty.Value;
						additionalReward = m_AdditionalFreeSpins;
					}
					
					if (m_BarCollectionTarget == m_BarCurrentCollected)
					{
						m_IsSuperBonus = true;
						
						// Average per regular spin, floored and at least 1: bets summing 1000 over
						// 3 spins give 333.
						m_AvgBet = Mathf.Max(1, Mathf.FloorToInt((float)m_BetSum / m_NumberOfSpins));
						
						baseReward = m_BaseSuperBonusFreeSpins;
						
						AnalyticsManager.sharedManager().reportEventWithStandardParameters("BAR_COMPLETED", new Dictionary<string, string>
						{
							{SUM_TOTAL_BETS, m_TotalBetsSum.ToString()},
							{SPINS_COUNT, m_NumberOfSpins.ToString()},
							{"cnt_symbols", m_BarCurrentCollected.ToString()},
							{"additional_free_spins_bonus", additionalReward.ToString()}, 
							{"base_free_spins", baseReward.ToString()}, 
							{"total_free_spins", (additionalReward + baseReward).ToString()}
						});
							
						m_TotalBetsSum = 0;
						m_NumberOfSpins = 0;
						m_BetSum = 0;
						m_BarCurrentCollected = 0;
						// Adds the gap between super and base counts: with base 5, super 15 and a
						// reward of 3, the extra becomes 13, while the events report 3 plus 15 for
						// a total of 18.
						m_AdditionalFreeSpins += m_BaseSuperBonusFreeSpins - m_BaseBonusFreeSpins; 
					}
					
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("SCATTER_PICKING_BONUS", new Dictionary<string, string>
					{
						{"total_free_spins", (additionalReward + baseReward).ToString()},
						{"additional_free_spins_bonus", additionalReward.ToString()}, 
						{"base_free_spins", baseReward.ToString()}
					});

					// Needs the scatter combination captured earlier in the same spin; the raised
					// win amount is read back as the current free-spin count.
					m_ScatterWinningSymbolsCombination.winAmount += m_AdditionalFreeSpins;
					m_CurrentFreeSpins = (int)m_ScatterWinningSymbolsCombination.winAmount;
					resultSet.AddSideExperienceResultData(new HotRoadExperienceResultData(additionalReward, resultCollected, baseReward, SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY));
					
					// Saving on every scatter keeps bar progress and bet counters across sessions.
					saveBarCollection();
				}				
			}
		}

		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		public bool hasFollowUpSpin() { return false; }

		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation (ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { } 
		/// <summary>
		/// Uses the same condition as canCompleteExperience: a scatter is rewarded only when extra
		/// free spins were granted.
		/// </summary>
		public bool shouldRewardScatter(ResultSet resultSet)
		{
			return m_AdditionalFreeSpins > 0;
		}
		
		private void loadBarCollection()
		{
			// The bar count is kept under one key with no machine tag, while the spin and bet
			// counters are stored per machine tag.
			if (PlayerPreferencesWriter.HasKey(HOT_ROAD_KEY))
			{
				string jsonString = PlayerPreferencesWriter.GetString(HOT_ROAD_KEY);

				var jsonObject = new JSONObject(jsonString);
			
				if (jsonObject.HasField(CURRENT_COLLECTED_KEY))
				{
					// If the stored text is not a number, TryParse sets the count to 0.
					int.TryParse(jsonObject.GetField(CURRENT_COLLECTED_KEY).str, out m_BarCurrentCollected);
				}
			}
			
			if (PlayerPreferencesWriter.HasKey(SPINS_COUNT, m_RequestTag))
			{
				m_NumberOfSpins = PlayerPreferencesWriter.GetInt(SPINS_COUNT, m_RequestTag);
			}
			
			if (PlayerPreferencesWriter.HasKey(SUM_TOTAL_BETS, m_RequestTag))
			{
				m_TotalBetsSum = PlayerPreferencesWriter.GetLong(SUM_TOTAL_BETS, m_RequestTag);
			}
			
			if (PlayerPreferencesWriter.HasKey(BET_SUM, m_RequestTag))
			{
				m_BetSum = PlayerPreferencesWriter.GetLong(BET_SUM, m_RequestTag);
			}
		}

		private void saveBarCollection()
		{
			var jsonObject = new JSONObject();
			jsonObject.AddField(CURRENT_COLLECTED_KEY, m_BarCurrentCollected.ToString());
			PlayerPreferencesWriter.SetString(HOT_ROAD_KEY, jsonObject.ToString());
			
			PlayerPreferencesWriter.SetInt(SPINS_COUNT, m_NumberOfSpins, m_RequestTag);
			PlayerPreferencesWriter.SetLong(SUM_TOTAL_BETS, m_TotalBetsSum, m_RequestTag);
			PlayerPreferencesWriter.SetLong(BET_SUM, m_BetSum, m_RequestTag);


			// Values are always set, but they are only flushed to storage while the application is
			// playing.
			if (Application.isPlaying)
			{
				PlayerPreferencesWriter.Save();
			}
		}

		
		/// <summary>
		/// Sends the current bar count with zero rewards so progress can be shown before any
		/// scatter.
		/// </summary>
		public void addSideExperienceInitialData (ResultSet resultSet) 
		{
			resultSet.AddSideExperienceResultData(new HotRoadExperienceResultData(0, m_BarCurrentCollected, 0, SideExperienceWinPosition.AT_SPIN_START));
		}

		public void OnAddedFreeSpins(int freeSpins)
		{
		}

		public void OnAddFlyingSackToSpinResult (ISpinResult spinresult) { }
		
		public void OnAddBonusToSpinResult (ISpinResult spinresult) { }

		public void onSpinEnded (ISpinResult spinResult) { }
		
		public int GetAdditionalFreeSpins () { return m_AdditionalFreeSpins; }

		public void onGambleEnd (long gambleWin, long gambleBet) {}
		
		public ISideExperienceOdds getSideExperinceOddsParser () { return null; }


		/// <summary>
		/// Per-spin average bet set at bar completion and returned by getNewBet for super-bonus
		/// scatter spins.
		/// </summary>
		private long m_AvgBet;
	}

	/// <summary>
	/// Result payload for one scatter event or bar snapshot: extra free spins from the reward, the
	/// bar count and the base free spins, tagged with when it should be shown.
	/// </summary>
	public class HotRoadExperienceResultData : ISideExperienceResultData
	{
		public HotRoadExperienceResultData(int freeSpins, int currentCollected, int baseFreeSpins, SideExperienceWinPosition winPosition)
		{
			FreeSpinWon = freeSpins;
			BaseFreeSpins = baseFreeSpins;
			CurrentCollected = currentCollected;
			WinPosition = winPosition;
		}

		public int FreeSpinWon { get; set; }
		public int CurrentCollected { get; set; }
		public int BaseFreeSpins { get; set; }

		public SideExperienceWinPosition WinPosition { get; set; }
		
		public SideExperienceDataType type { get { return SideExperienceDataType.HOT_ROAD_DATA; } }
	}
}
