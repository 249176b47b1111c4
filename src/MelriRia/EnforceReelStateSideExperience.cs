/*
 * Each spin this runs three calls in order. OnBeforeResultSetOddsGeneration decides whether the
 * spin is enforced and puts the drawn table name on the shared odds object.
 * ModifyResultSetBeforeCalculation rewrites the reels and adds the trigger and the copy of the
 * drawn reels. ModifyResultSetAfterCalculation decides whether the next spin counts as free.
 * m_Enforced carries the first call's decision to the second, and m_FreeSpinsLeft carries the
 * free-spin count from the second call to the third.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Now and then (odds, with a cooldown, only in free spins when so set) a spin is played on one of
	/// the enforced odds tables and its reels are set to the configured state: each configured reel
	/// shows its symbols and, with triggers, one random triggered state is set too and raises its
	/// trigger. Other special symbols turn into replaceSpecialSymbolItemIdentifiersTo so the enforced
	/// spin starts no other feature. The result keeps a copy of the reels as drawn.
	/// </summary>
	public class EnforceReelStateSideExperience : ISideExperience, IOrderableSideExperience
	{
		/// <summary>
		/// Only cells of these types are replaced; wilds and plain symbols are never touched.
		/// </summary>
		private static readonly OddsData.SYMBOLS[] SPECIAL_SYMBOLS = { OddsData.SYMBOLS.SCATTER, OddsData.SYMBOLS.BONUS, OddsData.SYMBOLS.JACKPOT, OddsData.SYMBOLS.MYSTERY_BOX };

		private EnforceReelStateConfiguration m_Configuration;
		private HeightConfiguration m_HeightConfiguration;
		private EnforceReelStateSideExperienceOdds m_Odds;
		/// <summary>
		/// Eligible spins still to skip before the odds are rolled again; spins turned away by the
		/// free-spin check don't count down.
		/// </summary>
		private int m_SpinsToWait;
		private bool m_Enforced;
		private int m_FreeSpinsLeft;
		/// <summary>
		/// Starts false, so with onlyInFreeSpins a new instance never enforces its first spin.
		/// </summary>
		private bool m_NextSpinIsFree;

		public EnforceReelStateSideExperience(MachineSettings machineSettings)
		{
			m_Configuration = machineSettings.data.sideExperiencesConfiguration.enforceReelStateConfiguration;
			m_HeightConfiguration = machineSettings.HEIGHT_CONFIGURATION;
			m_Odds = new EnforceReelStateSideExperienceOdds(m_Configuration);
		}

		public int Order { get { return m_Configuration.order; } }

		// Decided before the odds are read, so the enforced table is used for this spin's symbols.
		public void OnBeforeResultSetOddsGeneration()
		{
			// Cleared every spin so an earlier decision and table never carry into a spin that
			// isn't enforced.
			m_Enforced = false;
			m_Odds.currentOddsIdentifier = null;
			if (m_Configuration.onlyInFreeSpins && !m_NextSpinIsFree)
			{
				return;
			}
			// With spinsCooldown 3, the three eligible spins after an enforced one are skipped and
			// the fourth rolls again.
			if (m_SpinsToWait > 0)
			{
				m_SpinsToWait--;
				return;
			}
			// Odds of 0.1 enforce when the roll is below 0.1; odds of 0 never enforce.
			if (Random.value >= m_Odds.oddsForEnforceExperience)
			{
				return;
			}
			m_Enforced = true;
			m_SpinsToWait = m_Odds.spinsCooldown;
			// This may be null when no table can be drawn; the spin still counts as enforced and
			// its reels are still set.
			m_Odds.currentOddsIdentifier = m_Odds.drawOddsIdentifier();
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// Stored before the early return, so the next-spin check sees the count on every spin.
			m_FreeSpinsLeft = currentFreeSpins;
			if (!m_Enforced)
			{
				return;
			}
			// Cloned before any change, so the result data keeps the reels as the odds drew them.
			ResultSet drawn = resultSet.Clone();
			HashSet<ResultSymbolData> enforced = new HashSet<ResultSymbolData>();
			if (m_Configuration.reelsConfig != null)
			{
				foreach (EnforceReelStateConfiguration.EnforceReelStateReelConfiguration reel in m_Configuration.reelsConfig)
				{
					setReel(resultSet, reel.index, reel.symbols, enforced);
				}
			}
			if (m_Configuration.useWithTriggers && m_Configuration.triggeredStates != null && m_Configuration.triggeredStates.Length > 0)
			{
				// Random.Range with ints excludes its upper end, so any state index can come out.
				// Because this runs after reelsConfig, a reel named in both ends with the
				// triggered state's symbols.
				ResultStateConfiguration state = m_Configuration.triggeredStates[Random.Range(0, m_Configuration.triggeredStates.Length)];
				foreach (ResultStateConfiguration.ReelStateConfiguration reel in state.reelStates)
				{
					setReel(resultSet, reel.reelIndex, reel.symbols, enforced);
				}
				resultSet.AddSideExperienceResultData(new TriggerResultData(state.triggerEvent));
			}
			// Runs last so that every cell set above, as recorded in enforced, keeps its symbol.
			replaceSpecialSymbols(resultSet, enforced);
			resultSet.AddSideExperienceResultData(new EnforceReelStateResultData { resultSet = drawn });
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			// Read by the next spin's eligibility check.
			m_NextSpinIsFree = m_FreeSpinsLeft > 0 || resultSet.hasScatter;
		}

		private void setReel(ResultSet resultSet, int reelIndex, string[] symbols, HashSet<ResultSymbolData> enforced)
		{
			if (symbols == null || reelIndex < 0 || reelIndex >= resultSet.actualSymbols.Length)
			{
				return;
			}
			ResultSymbolData[] reel = resultSet.actualSymbols[reelIndex];
			// Writes only the rows both have: a 3-row reel given 5 symbols takes the first 3, and
			// given 2 it keeps its third row.
			for (int row = 0; row < reel.Length && row < symbols.Length; row++)
			{
				reel[row].itemIdentifier = symbols[row];
				reel[row].symbolIdentifier = (int)ResultSet.getSymbolType(m_HeightConfiguration, symbols[row]);
				// Cleared so the enforced cell carries nothing over from the drawn one.
				reel[row]._secondarySymbols.Clear();
				enforced.Add(reel[row]);
			}
		}

		private void replaceSpecialSymbols(ResultSet resultSet, HashSet<ResultSymbolData> enforced)
		{
			string replacement = m_Configuration.replaceSpecialSymbolItemIdentifiersTo;
			if (string.IsNullOrEmpty(replacement))
			{
				return;
			}
			foreach (ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsList())
			{
				if (enforced.Contains(symbol) || m_Configuration.excludedSymbols.Contains(symbol.itemIdentifier)
					|| System.Array.IndexOf(SPECIAL_SYMBOLS, (OddsData.SYMBOLS)symbol.symbolIdentifier) < 0)
				{
					continue;
				}
				// With replaceOnlySymbolIdentifier the cell keeps its item but counts as the
				// replacement's type.
				if (!m_Configuration.replaceOnlySymbolIdentifier)
				{
					symbol.itemIdentifier = replacement;
				}
				symbol.symbolIdentifier = (int)ResultSet.getSymbolType(m_HeightConfiguration, replacement);
			}
		}

		/// <summary>
		/// This is the same object whose currentOddsIdentifier is set above, so whoever reads these
		/// odds sees the drawn table.
		/// </summary>
		public ISideExperienceOdds getSideExperinceOddsParser() { return m_Odds; }

		/// <summary>
		/// These and the hooks below do nothing, or return false or zero.
		/// </summary>
		public bool canCompleteExperience() { return false; }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void Reset() { }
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
