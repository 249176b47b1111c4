/*
 * Checks the grid after calculation for collect symbols. If enough appear and rewards are
 * configured, it draws a weighted reward and stores it together with the bet per line. getReward,
 * GetAdditionalFreeSpins, canCompleteExperience and the scatter and big-win checks all read that
 * stored state until Reset clears it.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// When at least minimumSymbolAppearance cells show the collect symbol after calculation, spins a
	/// weighted wheel of rewards: coins (Value times the bet per line) or extra free spins.
	/// </summary>
	public class RewardFromSymbolSideExperience : ISideExperience
	{
		/// <summary>
		/// What a wheel reward gives: coins or free spins.
		/// </summary>
		public enum RewardType
		{
			COINS,
			FREE_SPINS,
		}

		/// <summary>
		/// One reward of the wheel: its type, value and weight.
		/// </summary>
		[Serializable]
		public class RewardProperty : IWeightedProperty
		{
			/// <summary>
			/// COINS multiplies Value by the bet per line, while FREE_SPINS gives Value spins.
			/// </summary>
			public RewardType type;
			public int Value;
			/// <summary>
			/// Exposed through Weight for the weighted pick.
			/// </summary>
			public int weight;

			public int Weight { get { return weight; } }
		}

		private RewardFromSymbolSideExperienceConfiguration m_Configuration;
		private int m_NumberOfLines;
		private RewardProperty m_Reward;
		private int m_Bet;

		public RewardFromSymbolSideExperience(RewardFromSymbolSideExperienceConfiguration configuration, int numberOfLines)
		{
			m_Configuration = configuration;
			// A minimum of 1 keeps the division by m_NumberOfLines from dividing by zero.
			m_NumberOfLines = Math.Max(1, numberOfLines);
		}

		/// <summary>
		/// False when no reward has been drawn.
		/// </summary>
		private bool isCoinsReward { get { return m_Reward != null && m_Reward.type == RewardType.COINS; } }

		public bool canCompleteExperience() { return m_Reward != null; }
		public bool canCompleteExperienceInCascade() { return false; }

		public long getReward()
		{
			// Casting to long before multiplying avoids int overflow. For example, Value 10 with a
			// 500 total bet over 25 lines gives 20 × 10 = 200.
			return isCoinsReward ? (long)m_Reward.Value * m_Bet : 0;
		}

		public int GetAdditionalFreeSpins()
		{
			// Zero for a coins reward or when no reward has been drawn.
			return (m_Reward != null && m_Reward.type == RewardType.FREE_SPINS) ? m_Reward.Value : 0;
		}

		public bool shouldRewardScatter(ResultSet resultSet) { return GetAdditionalFreeSpins() > 0; }
		/// <summary>
		/// Only a coins reward changes the win, so only that case asks for big wins to be
		/// recalculated.
		/// </summary>
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return isCoinsReward; }

		public void Reset()
		{
			// After Reset no reward is held, so canCompleteExperience is false and both reward
			// getters return 0.
			m_Reward = null;
			m_Bet = 0;
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			RewardProperty[] rewards = m_Configuration.rewards;
			// Without configured rewards nothing is counted or drawn.
			if (rewards == null || rewards.Length == 0) { return; }
			List<ResultSymbolData> collected = new List<ResultSymbolData>();
			foreach (ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
			{
				if (symbol.itemIdentifier == m_Configuration.symbolToCollectItemIdentifier) { collected.Add(symbol); }
			}
			// At least one collect symbol is needed, even when the minimum is 0 or less.
			if (collected.Count == 0 || collected.Count < m_Configuration.minimumSymbolAppearance) { return; }

			m_Reward = Tools.getRandomProperty<RewardProperty>(rewards);
			// Integer division truncates: a total bet of 100 over 30 lines gives 3.
			m_Bet = (int)(totalBet / m_NumberOfLines);
			foreach (ResultSymbolData symbol in collected)
			{
				// Marks each collected symbol with side-experience data.
				symbol.AddSideExperienceData(new RewardFromSymbolSideExperienceSymbolData(symbol.itemIdentifier, symbol.symbolIdentifier));
			}
			// The index locates the drawn reward within the rewards array. The amount uses the
			// m_Bet just set.
			resultSet.AddSideExperienceResultData(new RewardFromSymbolSideExperienceResultData(m_Reward, Array.IndexOf(rewards, m_Reward), rewards, m_Bet, getReward()));
		}

		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public bool hasFollowUpSpin() { return false; }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }
		public void onMachineExit() { }
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
