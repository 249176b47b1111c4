/*
 * Works in three per-spin steps that must run in order. ModifyResultSetBeforeCalculation clears
 * the last spin's state and draws multipliers onto the target cells.
 * ModifyWinningSymbolsCombinationWinsAfterCalculation scales the line wins through those cells.
 * ModifyResultSetAfterCalculation records the shared multiplier and the added amount. The cell
 * map, shared multiplier, active flag and added amount are the state these steps share, and
 * getReward reads the added amount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Gives the target symbols (wilds by default) a weighted multiplier, one shared by all of them or
	/// one each, only in free spins when so configured. Line wins through them are multiplied (by the
	/// product of their multipliers) and the extra is paid as this experience's reward.
	/// </summary>
	public class WildMultiplierSideExperience : ISideExperience
	{
		private WildMultiplierSideExperienceConfiguration m_Configuration;
		private WildMultiplierSideExperienceOdds m_Odds;
		/// <summary>
		/// Keyed by (reel, row) as a Vector2, the same form as a line win's winningSymbols, so a
		/// line cell finds its multiplier by exact match.
		/// </summary>
		private Dictionary<Vector2, int> m_Multipliers = new Dictionary<Vector2, int>();
		private bool m_Active;
		private int m_SharedMultiplier;
		private long m_AddedWinAmount;

		public WildMultiplierSideExperience(MachineSettings machineSettings)
		{
			m_Configuration = machineSettings.data.sideExperiencesConfiguration.wildMultiplierSideExperienceConfiguration;
			m_Odds = new WildMultiplierSideExperienceOdds(m_Configuration.multiplierValues);
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			m_Multipliers.Clear();
			m_AddedWinAmount = 0;
			m_SharedMultiplier = 0;
			// Active in free spins, or on any spin when onlyInScatter is off, and only if at least
			// one weighted value exists. A base spin with onlyInScatter on stays inactive with its
			// state already cleared.
			m_Active = (inFreeSpins || !m_Configuration.onlyInScatter) && m_Odds.multiplierValues.Length > 0;
			if (!m_Active) { return; }
			// With a shared multiplier there is one draw a spin, even if no target symbol lands;
			// otherwise each target cell draws its own.
			if (m_Configuration.sharedMultiplier) { m_SharedMultiplier = drawMultiplier(); }

			ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
			for (int reel = 0; reel < symbols.Length; reel++)
			{
				for (int row = 0; row < symbols[reel].Length; row++)
				{
					ResultSymbolData symbol = symbols[reel][row];
					if (symbol.symbolIdentifier != (int)m_Configuration.targetSymbol) { continue; }
					int multiplier = m_Configuration.sharedMultiplier ? m_SharedMultiplier : drawMultiplier();
					m_Multipliers[new Vector2(reel, row)] = multiplier;
					symbol.AddSideExperienceData(new WildMultiplierSideExperienceSymbolData(multiplier, symbol.itemIdentifier));
					// Only multipliers above 1 swap the sprite, so a WILD target with 3 becomes
					// WILD_X3 and an x1 cell keeps its plain name. The old name is saved in the
					// symbol data first.
					if (m_Configuration.hasSpecialSprite && multiplier > 1)
					{
						symbol.itemIdentifier = m_Configuration.targetSymbol + "_X" + multiplier;
					}
				}
			}
		}

		private int drawMultiplier()
		{
			// Any drawn value below 1 is raised to 1, so a zero or negative configured value can
			// never shrink or erase a win.
			return Mathf.Max(1, Tools.getRandomProperty<WeightedValue>(m_Odds.multiplierValues).value);
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
			if (!m_Active || m_Multipliers.Count == 0 || lineWins == null) { return; }
			foreach (WinningSymbolsCombination lineWin in lineWins)
			{
				// Multipliers on one line multiply together: a line through an x2 and an x3 wild
				// that paid 100 becomes 600, adding 500 to the reward.
				long factor = 1;
				foreach (Vector2 cell in lineWin.winningSymbols)
				{
					int multiplier;
					if (m_Multipliers.TryGetValue(cell, out multiplier)) { factor *= multiplier; }
				}
				// Lines with no multiplied cell, or only x1 cells, stay as they were.
				if (factor <= 1) { continue; }
				// The extra is taken from the unscaled amount, so it must be added before the win
				// is multiplied.
				m_AddedWinAmount += lineWin.winAmount * (factor - 1);
				lineWin.winAmount *= factor;
			}
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			if (!m_Active) { return; }
			// The shared multiplier is 0 when each cell draws its own.
			resultSet.AddSideExperienceResultData(new WildMultiplierSideExperienceResultData(m_SharedMultiplier, m_AddedWinAmount));
		}

		public bool canCompleteExperience() { return m_AddedWinAmount > 0; }
		public long getReward() { return m_AddedWinAmount; }
		/// <summary>
		/// Always true, since this experience can raise line win amounts.
		/// </summary>
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return true; }

		/// <summary>
		/// Only the added amount is cleared; the cell map and active flag stay until the next
		/// spin's first step clears them.
		/// </summary>
		public void Reset()
		{
			m_AddedWinAmount = 0;
		}

		public ISideExperienceOdds getSideExperinceOddsParser() { return m_Odds; }

		/// <summary>
		/// Cascades are not handled; no hook touches cascaded results.
		/// </summary>
		public bool canCompleteExperienceInCascade() { return false; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void OnBeforeResultSetOddsGeneration() { }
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
