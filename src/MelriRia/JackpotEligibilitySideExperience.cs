/*
 * Marks every reel symbol of a result with whether the per-line bet reaches the machine's minimum
 * for jackpot eligibility. ModifyResultSetAfterCalculation works out the per-line bet, caches it
 * in m_bet and tags the symbols. ModifyResultSetAfterCascade tags the cascaded result again,
 * reusing that cached bet. The rest of the interface methods return neutral values.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class JackpotEligibilitySideExperience : ISideExperience
	{
		private MachineSettings m_machineSettings;
		/// <summary>
		/// Per-line bet from the last after-calculation call, reused by cascades; it is 0 until
		/// that first call.
		/// </summary>
		private int m_bet;

		public JackpotEligibilitySideExperience(MachineSettings machineSettings)
		{
			m_machineSettings = machineSettings;
		}

		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet(long bet)
		{
			return 0;
		}

		public void OnBeforeResultSetOddsGeneration()
		{
		}

		public void onMachineExit ()
		{
		}
		
		public void onApplicationPause (bool isApplicationPaused)
		{
		}

		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public int GetAdditionalFreeSpins() { return 0; }
		public bool canCompleteExperience() { return true; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
		public bool canCompleteExperienceInCascade() { return true; }
		public long getReward () { return 0; }
		public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData (List<OddsData> oddsData) { }
		public void Reset () { }

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }

		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Integer per-line bet: a total bet of 500 over 20 lines gives 25, and the symbols are
			// eligible when this is at least the machine minimum.
			m_bet = (int) (totalBet / (int) m_machineSettings.data.numberOfLines);
			setDataToJacpot(resultSet, (m_bet >= m_machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY));
		}

		public bool hasFollowUpSpin() { return false; }

		/// <summary>
		/// Cascades do not get a bet, so the value cached by the last calculation decides
		/// eligibility here.
		/// </summary>
		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
			setDataToJacpot(resultSet, (m_bet >= m_machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY));
		}

		public void addSideExperienceInitialData(ResultSet resultSet) { }

		public void OnAddedFreeSpins(int freeSpins) { }
		
		public void OnAddFlyingSackToSpinResult (ISpinResult spinresult) { }
		
		public void OnAddBonusToSpinResult (ISpinResult spinresult) { }

		public void onSpinEnded (ISpinResult spinResult) { }

		public ISideExperienceOdds getSideExperinceOddsParser () { return null; }
		
		public void onGambleEnd(long gambleWin, long gambleBet){}

		/// <summary>
		/// Walks rows by i and, for every row, as many columns as the first row has, giving each
		/// symbol a new eligibility entry.
		/// </summary>
		private void setDataToJacpot (ResultSet resultSet, bool isEligible)
		{
			ResultSymbolData[][] actualSymbols = resultSet.actualSymbols;
			for (int i = 0; i < actualSymbols.Length; i++)
			{
				for (int j = 0; j < actualSymbols[0].Length; j++)
				{
					actualSymbols[i][j].AddSideExperienceData(new JackpotEligibilitySideExperienceSymbolData(isEligible));
				}
			}
		}
		public void ModifyResultBeforeCascadeCalculation (ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols){ }
	}


	/// <summary>
	/// Per-symbol flag, fixed at construction, telling whether this spin's bet qualified for the
	/// jackpot.
	/// </summary>
	public class JackpotEligibilitySideExperienceSymbolData : ISideExperienceSymbolData
	{

		private bool m_isEligible;

		public JackpotEligibilitySideExperienceSymbolData(bool isEligible)
		{
			m_isEligible = isEligible;
		}

		public bool IsEligible
		{
			get { return m_isEligible; }
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.JACKPOT_ELIGIBILITY; } }
	}
}
