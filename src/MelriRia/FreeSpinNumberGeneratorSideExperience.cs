/*
 * When a spin's result set has a scatter, a free-spin count is drawn from the generator odds after
 * wins are calculated. The count is kept in m_FreeSpins and attached to the result set as
 * FreeSpinNumberGeneratorResultData, together with the odds' numbers. canCompleteExperience and
 * GetAdditionalFreeSpins read that stored count, so they only reflect a spin once
 * ModifyResultSetAfterCalculation has run for it. Reset clears the count, and most other hooks do
 * nothing or return a neutral value.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A spin that wins a scatter also draws a number of free spins from the weighted counts
	/// (1 to 9 by default, the low ones likelier); they are added to the scatter's free spins.
	/// </summary>
	public class FreeSpinNumberGeneratorSideExperience : ISideExperience
	{
		/// <summary>
		/// Built once from the machine's configured generator values. drawNumber picks the count,
		/// and numbers is passed on so the draw can be displayed.
		/// </summary>
		private FreeSpinNumberGeneratorOdds m_Odds;
		/// <summary>
		/// The latest spin's draw. It is cleared at the start of every
		/// ModifyResultSetAfterCalculation call, so a count never carries over to the next spin.
		/// </summary>
		private int m_FreeSpins;

		public FreeSpinNumberGeneratorSideExperience(SpinResultsCalcualtor spinResultsCalculator, MachineSettings machineSettings)
		{
			m_Odds = new FreeSpinNumberGeneratorOdds(machineSettings.data.sideExperiencesConfiguration.freeSpinNumberGeneratorValues);
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Cleared before the scatter check, so a spin without a scatter reports no additional
			// free spins and canCompleteExperience returns false.
			m_FreeSpins = 0;
			if (!resultSet.hasScatter)
			{
				return;
			}
			m_FreeSpins = m_Odds.drawNumber();
			resultSet.AddSideExperienceResultData(new FreeSpinNumberGeneratorResultData(m_FreeSpins, m_Odds.numbers));
		}

		/// <summary>
		/// True only when this spin drew a positive count.
		/// </summary>
		public bool canCompleteExperience() { return m_FreeSpins > 0; }
		public int GetAdditionalFreeSpins() { return m_FreeSpins; }
		public void Reset() { m_FreeSpins = 0; }
		public ISideExperienceOdds getSideExperinceOddsParser() { return m_Odds; }

		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		public bool hasFollowUpSpin() { return false; }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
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
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
