/*
 * Rewrites a spin's drawn symbols before wins are calculated, overwriting alternate rows of each
 * reel with one blank symbol; every other hook of the side experience does nothing or returns
 * false, 0 or null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Classic reels with blank stops: every other cell of a reel is the blank symbol. Whether the
	/// blanks start on the first row is drawn per reel with that reel's odds (0 when the list has no
	/// entry for it), so a three-row reel shows symbol-blank-symbol or blank-symbol-blank.
	/// </summary>
	public class BlankSymbolsPadding : ISideExperience
	{
		/// <summary>
		/// Written into each blanked cell both as its enum name and as its int value.
		/// </summary>
		private OddsData.SYMBOLS m_BlankSymbol;
		/// <summary>
		/// Indexed by reel; it is never null after construction, since a null list is replaced by
		/// an empty one.
		/// </summary>
		private List<float> m_FirstSymbolBlankOnReelOdds;

		public BlankSymbolsPadding(OddsData.SYMBOLS blankSymbol, List<float> firstSymbolBlankOnReelOdds)
		{
			m_BlankSymbol = blankSymbol;
			m_FirstSymbolBlankOnReelOdds = firstSymbolBlankOnReelOdds ?? new List<float>();
		}

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// The result set's arrays are edited in place; nothing is returned, so the caller sees
			// the blanks through resultSet.
			ResultSymbolData[][] symbols = resultSet.actualSymbols;
			for (int reel = 0; reel < symbols.Length; reel++)
			{
				float odds = reel < m_FirstSymbolBlankOnReelOdds.Count ? m_FirstSymbolBlankOnReelOdds[reel] : 0;
				// Random.value lies in [0,1], so odds 0.25 start the blanks on row 0 about a
				// quarter of the time, and odds 0 never do.
				int firstBlankRow = Random.value < odds ? 0 : 1;
				// Stepping by 2 from row 0 blanks rows 0, 2, 4; from row 1 it blanks rows 1, 3; a
				// one-row reel starting at row 1 gets no blank.
				for (int row = firstBlankRow; row < symbols[reel].Length; row += 2)
				{
					symbols[reel][row].itemIdentifier = m_BlankSymbol.ToString();
					symbols[reel][row].symbolIdentifier = (int)m_BlankSymbol;
				}
			}
		}

		/// <summary>
		/// This experience never completes, pays nothing, and asks for no follow-up spin, bet
		/// change or extra free spins.
		/// </summary>
		public bool canCompleteExperience() { return false; }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void Reset() { }
		public void OnBeforeResultSetOddsGeneration() { }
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
