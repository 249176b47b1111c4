/*
 * Moves a bunny round a board of cells after each spin, one step for each hop symbol on the reels,
 * and adds the cells passed and landed on to the result set. The bunny's cell carries over from
 * spin to spin. Coins and free spins add up over spins until Reset, and the getters and result
 * data report those running totals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A bunny goes round a board of cells, one hop for each hop symbol on the reels. Passing or
	/// landing on GO and landing on COIN pay the cell value times the bet per line, MONEY_SACK pays the
	/// value times the total bet, BUNNY gives the value in free spins, BOOST hops on value cells and
	/// SHUFFLE jumps to a random cell; the cell reached after a BOOST or SHUFFLE counts too.
	/// </summary>
	public class BunnyHopSideExperience : ISideExperience
	{
		private BunnyHopSideExperienceConfiguration m_Configuration;
		private int m_NumberOfLines;
		/// <summary>
		/// Reset leaves this alone, so the next spin's hops start from the cell where the bunny
		/// stopped.
		/// </summary>
		private int m_Position;
		private long m_Coins;
		private int m_FreeSpins;

		public BunnyHopSideExperience(BunnyHopSideExperienceConfiguration configuration, int numberOfLines)
		{
			m_Configuration = configuration;
			// Clamped to at least 1 so the bet-per-line division never divides by zero.
			m_NumberOfLines = Mathf.Max(1, numberOfLines);
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			BunnyHopSideExperienceConfiguration.BunnyHopCell[] board = m_Configuration.board;
			if (board == null || board.Length == 0) { return; }
			int hops = 0;
			foreach (ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
			{
				if (symbol.itemIdentifier == m_Configuration.hopItemIdentifier) { hops++; }
			}
			if (hops == 0) { return; }

			// Integer division drops the remainder: a total bet of 250 over 20 lines gives 12 per
			// line.
			long betPerLine = totalBet / m_NumberOfLines;
			int start = m_Position;
			List<int> path = new List<int>();
			List<eBunnyHopCellType> landed = new List<eBunnyHopCellType>();
			// Caps the chain of BOOST and SHUFFLE follow-ups at board.Length + 1 landings, so a
			// board that keeps sending the bunny on still ends.
			for (int moves = 0; moves <= board.Length; moves++)
			{
				for (int i = 0; i < hops; i++)
				{
					// Wraps round the board: on a 10-cell board, cell 9 steps to cell 0.
					m_Position = (m_Position + 1) % board.Length;
					path.Add(m_Position);
					// A GO cell passed mid-move pays here; the last step is left out because the
					// switch below pays a GO landing, so it is not paid twice.
					if (i < hops - 1 && board[m_Position].type == eBunnyHopCellType.GO) { m_Coins += board[m_Position].value * betPerLine; }
				}
				BunnyHopSideExperienceConfiguration.BunnyHopCell cell = board[m_Position];
				landed.Add(cell.type);
				// Cleared so only a BOOST moves the bunny on by steps; after a SHUFFLE the inner
				// loop runs zero times and the next pass lands on the random cell itself.
				hops = 0;
				bool moveOn = false;
				switch (cell.type)
				{
					case eBunnyHopCellType.GO:
					case eBunnyHopCellType.COIN:
						m_Coins += cell.value * betPerLine;
						break;
					case eBunnyHopCellType.MONEY_SACK:
						m_Coins += cell.value * totalBet;
						break;
					case eBunnyHopCellType.BUNNY:
						m_FreeSpins += cell.value;
						break;
					case eBunnyHopCellType.BOOST:
						hops = cell.value;
						// A BOOST with a value of 0 or less ends the move on the boost cell.
						moveOn = hops > 0;
						break;
					case eBunnyHopCellType.SHUFFLE:
						// The random cell can be this same SHUFFLE cell, which shuffles again on
						// the next pass, up to the loop cap.
						m_Position = Random.Range(0, board.Length);
						path.Add(m_Position);
						moveOn = true;
						break;
				}
				if (!moveOn) { break; }
			}
			// CoinsWon and FreeSpinsWon here are the running totals, not only this spin's win.
			resultSet.AddSideExperienceResultData(new BunnyHopSideExperienceResultData(start, path, landed, m_Coins, m_FreeSpins));
		}

		public bool canCompleteExperience() { return m_Coins > 0 || m_FreeSpins > 0; }
		public long getReward() { return m_Coins; }
		public int GetAdditionalFreeSpins() { return m_FreeSpins; }
		public bool shouldRewardScatter(ResultSet resultSet) { return m_FreeSpins > 0; }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return m_Coins > 0; }

		public void Reset()
		{
			m_Coins = 0;
			m_FreeSpins = 0;
		}

		public bool canCompleteExperienceInCascade() { return false; }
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
