/*
 * Works across two hooks per spin. The pre-calculation hook stores whether this spin is a free
 * spin and the current free-spin count, and tags each reel while a table is active. The
 * post-calculation hook then uses those stored values either to pick a table on a scatter or to
 * drop the current one. The chosen table's identifier is written into the shared odds object that
 * getSideExperinceOddsParser returns.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A spin that wins a scatter draws one of the configured odds tables by weight; the free spins
	/// that follow are drawn from that table (through the odds parser) and their reels show more of
	/// the table's reel symbol. The table is dropped after the last free spin.
	/// </summary>
	public class OddsTableChangeForFreeSpinsSideExperience : ISideExperience
	{
		private OddsTableChangeForFreeSpinsSettings m_Settings;
		private OddsTableChangeForFreeSpinsOdds m_Odds = new OddsTableChangeForFreeSpinsOdds();
		private OddsTableFreeSpinsDefinition m_PickedTable;
		private bool m_InFreeSpins;
		private int m_FreeSpinsLeft;

		public OddsTableChangeForFreeSpinsSideExperience(MachineSettings machineSettings)
		{
			// When no settings are configured an empty table list is used, so no table is ever
			// picked.
			m_Settings = machineSettings.data.sideExperiencesConfiguration.oddsTableChangeForFreeSpinsSettings ?? new OddsTableChangeForFreeSpinsSettings();
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			m_InFreeSpins = inFreeSpins;
			m_FreeSpinsLeft = currentFreeSpins;
			// Tagging only happens on free spins while a table is held. The stored flags are
			// updated first, even when the method returns early, because the post-calculation hook
			// reads them.
			if (m_PickedTable == null || !inFreeSpins)
			{
				return;
			}
			foreach (ResultSymbolData[] reel in resultSet.actualSymbols)
			{
				if (reel.Length > 0)
				{
					// Only the first cell of each non-empty reel carries the table, with one data
					// object per reel.
					reel[0].AddSideExperienceData(new OddsTableChangeForFreeSpinsSymbolData(m_PickedTable));
				}
			}
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			if (resultSet.hasScatter)
			{
				// A scatter while a table is already held keeps that table instead of drawing
				// again.
				if (m_PickedTable == null && m_Settings.oddsTables != null && m_Settings.oddsTables.Length > 0)
				{
					m_PickedTable = Tools.getRandomProperty(m_Settings.oddsTables);
					m_Odds.currentOddsTableId = m_PickedTable.oddsTableIdentifier;
				}
			}
			else if (m_PickedTable != null && m_InFreeSpins && m_FreeSpinsLeft <= 0)
			{
				// The table is cleared only on a spin without a scatter that was a free spin with
				// a count of zero or below, so a scatter spin never clears it.
				m_PickedTable = null;
				m_Odds.currentOddsTableId = null;
			}
		}

		public ISideExperienceOdds getSideExperinceOddsParser() { return m_Odds; }

		public bool canCompleteExperience() { return false; }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void Reset() { }
		public void OnBeforeResultSetOddsGeneration() { }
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
		public int GetAdditionalFreeSpins() { return 0; }
		public void onMachineExit() { }
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
