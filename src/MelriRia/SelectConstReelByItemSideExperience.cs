/*
 * Counts collect items landing in view on each free spin and raises a reel level whenever the
 * running total reaches the next threshold. The total, the level and the free-spin state are kept
 * in fields across spins. ModifyResultSetBeforeCalculation records whether this is a free spin and
 * how many remain; ModifyResultSetAfterCalculation then counts, levels up and adds a result
 * record; on later spins OnBeforeResultSetOddsGeneration puts the reached reel tag back. When no
 * free spins remain and no scatter landed, the state is cleared and the generator's own reels are
 * restored.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// During free spins the collect items (e.g. WILD_DIAMOND) that land are counted; each threshold
	/// reached switches the constant reels to the next reel set (ThresholdsToChangeReelTag pair with
	/// ReelTags), kept until the free spins end. The last free spin names the items of the reached
	/// sets to animate, and the machine's own reels come back.
	/// </summary>
	public class SelectConstReelByItemSideExperience : ISideExperience
	{
		private SelectConstReelValues m_Values;
		private SymbolsGeneratorConstReel m_SymbolsGenerator;
		private int m_Collected;
		/// <summary>
		/// -1 means no level has been reached; otherwise it is an index into both
		/// ThresholdsToChangeReelTag and ReelTags.
		/// </summary>
		private int m_Level = -1;
		private bool m_InFreeSpins;
		private int m_FreeSpinsLeft;

		public SelectConstReelByItemSideExperience(SpinResultsCalcualtor spinResultsCalculator, MachineSettings machineSettings, ISymbolsGenerator symbolsGenerator)
		{
			m_Values = machineSettings.data.sideExperiencesConfiguration.selectConstReelValues;
			// Null when the generator is of another type; every generator call below is then
			// skipped, while counting still runs.
			m_SymbolsGenerator = symbolsGenerator as SymbolsGeneratorConstReel;
		}

		// The service sets the free-spin reels at the start of each spin, so the reached set is put
		// back before the symbols are drawn.
		public void OnBeforeResultSetOddsGeneration()
		{
			// m_Level only becomes non-negative for an index that exists in ReelTags, so this
			// lookup stays in range.
			if (m_Level >= 0 && m_SymbolsGenerator != null)
			{
				m_SymbolsGenerator.SetConstantReelsDefinitionsByTag(m_Values.ReelTags[m_Level]);
			}
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// Stored here because the after-calculation call receives neither value, so this call
			// must run first in the same spin.
			m_InFreeSpins = inFreeSpins;
			m_FreeSpinsLeft = currentFreeSpins;
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			if (!m_InFreeSpins)
			{
				return;
			}
			SelectConstReelByItemResultData data = new SelectConstReelByItemResultData();
			foreach (ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
			{
				// Matches by itemIdentifier, one count per matching cell: three collect items in
				// view add 3.
				if (m_Values.ItemsToCollectNames != null && System.Array.IndexOf(m_Values.ItemsToCollectNames, symbol.itemIdentifier) >= 0)
				{
					data.collectedThisSpin++;
				}
			}
			m_Collected += data.collectedThisSpin;
			int[] thresholds = m_Values.ThresholdsToChangeReelTag ?? new int[0];
			string[] tags = m_Values.ReelTags ?? new string[0];
			// Starts after the current level, so a reached level is never lost, and several levels
			// can be passed in one spin. Example: thresholds {5, 10} and a total of 11 at level -1
			// set level 0 and then level 1. The loop stops at the shorter of the two arrays.
			for (int level = m_Level + 1; level < thresholds.Length && level < tags.Length; level++)
			{
				if (m_Collected >= thresholds[level])
				{
					m_Level = level;
					data.reelsChanged = true;
				}
			}
			data.totalCollected = m_Collected;
			data.reelLevel = m_Level;
			data.reelTag = m_Level >= 0 ? tags[m_Level] : null;
			// The collection ends only when no free spins are left and the spin has no scatter; a
			// scatter spin keeps the state even at zero left.
			if (m_FreeSpinsLeft <= 0 && !resultSet.hasScatter)
			{
				string[] items = m_Values.ItemsToAnimateEndOfFreeSpinNames ?? new string[0];
				// One name per reached level, capped by the list length: level 1 with five names
				// animates the first two, and level -1 animates none.
				data.itemsToAnimate = new string[System.Math.Min(m_Level + 1, items.Length)];
				System.Array.Copy(items, data.itemsToAnimate, data.itemsToAnimate.Length);
				m_Collected = 0;
				m_Level = -1;
				if (m_SymbolsGenerator != null)
				{
					m_SymbolsGenerator.resetReelToOriginalReel();
				}
			}
			// Added on every free spin, even when nothing was collected, so each free spin carries
			// a record.
			resultSet.AddSideExperienceResultData(data);
		}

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
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
