/*
 * Does nothing unless a race manager was given and its race is enabled, and it skips spins whose
 * total bet falls outside the race's range. For HIGHEST_WIN the race score keeps the largest
 * single win, and for every other type it adds getPoints for the spin. onSpinEnded is the only
 * member with an effect: every other member is empty or returns a default, so this experience
 * never completes, pays or alters odds and results.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Scores the player's spins for the running race: each ended spin whose total bet is within the
	/// race's bet range adds to the player's race score by the race's type (coins won, bonuses,
	/// scatters, winning spins or big/mega/ultra wins counted, or the highest single win).
	/// </summary>
	public class RaceSideExperience : ISideExperience
	{
		/// <summary>
		/// This is the lobby's RaceManager, whose poll sends the score written here to the server.
		/// </summary>
		private RaceManager m_RaceManager;

		/// <summary>
		/// Only the race manager is kept; machineSettings and the calculator are not used.
		/// </summary>
		public RaceSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator, RaceManager raceManager)
		{
			m_RaceManager = raceManager;
		}

		public void onSpinEnded(ISpinResult spinResult)
		{
			if (m_RaceManager == null || !m_RaceManager.isRaceEnabled)
			{
				return;
			}
			long totalBet = spinResult.getTotalBet();
			// The minimum is inclusive, and a maximum of zero or less means no upper bound. For
			// example, with a minimum of 100 and a maximum of 0, a bet of 5000 counts, but with a
			// maximum of 1000 it is skipped.
			if (totalBet < m_RaceManager.minimalRaceBet || (m_RaceManager.maximalRaceBet > 0 && totalBet > m_RaceManager.maximalRaceBet))
			{
				return;
			}
			// The score is replaced here, not summed: a score of 300 stays 300 after a later 200
			// win.
			if (m_RaceManager.raceType == ePandaRaceType.HIGHEST_WIN)
			{
				if (spinResult.winAmount > m_RaceManager.playerScore)
				{
					m_RaceManager.playerScore = spinResult.winAmount;
				}
				return;
			}
			// For example, COLLECT_SCATTERS with a score of 4 and a spin that has a scatter gives
			// 5.
			m_RaceManager.playerScore += getPoints(m_RaceManager.raceType, spinResult);
		}

		private static long getPoints(ePandaRaceType raceType, ISpinResult spinResult)
		{
			switch (raceType)
			{
				case ePandaRaceType.COLLECT_COINS: return spinResult.winAmount;
				case ePandaRaceType.COLLECT_BONUSES: return spinResult.hasBonus ? 1 : 0;
				case ePandaRaceType.COLLECT_SCATTERS: return spinResult.hasScatter ? 1 : 0;
				case ePandaRaceType.COLLECT_WINNING_SPINS: return spinResult.winAmount > 0 ? 1 : 0;
				// The >= tests count wins of that kind or any later kind in BIG_WIN_TYPE's order,
				// while ultra wins need an exact match.
				case ePandaRaceType.COLLECT_BIG_WINS: return spinResult.bigWinType >= BIG_WIN_TYPE.BIG_WIN ? 1 : 0;
				case ePandaRaceType.COLLECT_MEGA_WINS: return spinResult.bigWinType >= BIG_WIN_TYPE.MEGA_WIN ? 1 : 0;
				case ePandaRaceType.COLLECT_ULTRA_WINS: return spinResult.bigWinType == BIG_WIN_TYPE.ULTRA_WIN ? 1 : 0;
			}
			// Types without a case here, HIGHEST_WIN among them, score 0.
			return 0;
		}

		public bool canCompleteExperience() { return false; }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void Reset() { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		public bool hasFollowUpSpin() { return false; }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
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
