/*
 * After each spin's calculation, a share of the spent bet is added to four contribution pools kept
 * per bet-per-line level. Any bonus wheel result that lands on MINI, MINOR, MAJOR or GRAND pays
 * that slice's base multiple of the total bet plus its pool, and then empties the pool. The
 * current value of every slice and the list of slices won are attached to the result set. The pay
 * collects in m_WinAmount, which getReward and canCompleteExperience expose until Reset clears it.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Keeps the progressive values of the fortune frenzy wheel's jackpot slices (MINI, MINOR, MAJOR,
	/// GRAND) for each bet: a base multiple of the total bet plus a share of every paid spin's bet.
	/// When the spin's bonus wheel lands on one of those slices its value is paid and it starts over.
	/// </summary>
	public class FrenzyProgressiveValuesSideExperience : ISideExperience
	{
		/// <summary>
		/// Index i ties VALUE_TYPES, BASE_BET_MULTIPLIERS and CONTRIBUTION_RATES together, so the
		/// three arrays must keep the same order and length.
		/// </summary>
		private static readonly FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType[] VALUE_TYPES =
		{
			FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINI,
			FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINOR,
			FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MAJOR,
			FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.GRAND,
		};
		private static readonly int[] BASE_BET_MULTIPLIERS = { 10, 25, 100, 500 };
		private static readonly float[] CONTRIBUTION_RATES = { 0.01f, 0.005f, 0.002f, 0.001f };

		private int m_NumberOfLines;
		/// <summary>
		/// Keyed by bet per line, so each bet level builds its own pools. An entry is created on
		/// first use and is kept for the object's lifetime.
		/// </summary>
		private Dictionary<long, double[]> m_Contributions = new Dictionary<long, double[]>();
		private long m_WinAmount;

		public FrenzyProgressiveValuesSideExperience(int numberOfLines)
		{
			// Kept at least 1 so that totalBet / m_NumberOfLines cannot divide by zero.
			m_NumberOfLines = System.Math.Max(1, numberOfLines);
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Integer division: with 20 lines, total bets of 240 and 250 both key to 12 and share
			// the same pools.
			long betPerLine = totalBet / m_NumberOfLines;
			double[] contributions;
			if (!m_Contributions.TryGetValue(betPerLine, out contributions))
			{
				contributions = new double[VALUE_TYPES.Length];
				m_Contributions.Add(betPerLine, contributions);
			}
			for (int i = 0; i < VALUE_TYPES.Length; i++)
			{
				// Fractions are kept as doubles. Spending 100 adds 1, 0.5, 0.2 and 0.1 to the four
				// pools, so small bets still build up over time.
				contributions[i] += spentTotalBet * CONTRIBUTION_RATES[i];
			}

			List<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType> won = new List<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType>();
			FortuneFrenzyBonusResultData bonusData = resultSet.BonusResult != null ? resultSet.BonusResult.bonusResultData as FortuneFrenzyBonusResultData : null;
			if (bonusData != null && bonusData.WheelResultsList != null)
			{
				foreach (FortuneFrenzyWheelResultData wheelResult in bonusData.WheelResultsList)
				{
					// Prizes that are null or not one of the four slices give -1 and are skipped.
					int index = wheelResult.BigWheelPrize == null ? -1 : System.Array.IndexOf(VALUE_TYPES, wheelResult.BigWheelPrize.Type);
					if (index < 0) { continue; }
					won.Add(VALUE_TYPES[index]);
					// Example: MINOR at totalBet 200 with a pool of 37.8 pays 25*200 + 37 = 5037.
					// The fraction is dropped and the pool goes back to 0.
					m_WinAmount += BASE_BET_MULTIPLIERS[index] * totalBet + (long)contributions[index];
					contributions[index] = 0;
				}
			}

			// Built after the payouts, so a slice just won shows only its base value; for example,
			// MINOR at totalBet 200 shows 5000.
			Dictionary<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType, long> values = new Dictionary<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType, long>();
			for (int i = 0; i < VALUE_TYPES.Length; i++)
			{
				values.Add(VALUE_TYPES[i], BASE_BET_MULTIPLIERS[i] * totalBet + (long)contributions[i]);
			}
			// The reported win is m_WinAmount, which is the total since the last Reset and not
			// just this spin's pay.
			resultSet.AddSideExperienceResultData(new FrenzyProgressiveValuesSideExperienceResultData(values, won, m_WinAmount));
		}

		public bool canCompleteExperience() { return m_WinAmount > 0; }
		public long getReward() { return m_WinAmount; }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return true; }
		public void Reset() { m_WinAmount = 0; }

		public bool canCompleteExperienceInCascade() { return false; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public bool hasFollowUpSpin() { return false; }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }
		public int GetAdditionalFreeSpins() { return 0; }
		public void onMachineExit() { }
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
