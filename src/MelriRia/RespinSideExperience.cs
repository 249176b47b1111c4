/*
 * Runs a respin run as state kept across spins. Each ModifyResultSetBeforeCalculation either plays
 * one respin of the current run or, between runs, tries to start one. m_Active, m_RespinCells,
 * m_RespinsLeft and m_FirstRespin hold the run and are cleared when the count reaches zero or the
 * machine is left. While a run is active, the odds parser's table id names the active
 * configuration's odds table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A spin wins respins by chance or by landing a triggering symbol of a respin configuration
	/// (drawn by weight). Its first reel then shows the configuration's respin symbol and a weighted
	/// number of respins follows, drawn from the configuration's odds table. Respin symbols hold their
	/// cells through the respins (new ones that land are held too) and on the last respin turn into
	/// symbolToTurnInto before the wins are counted. Each respin carries the respins left; a spin that
	/// is followed by a respin has hasRespin set.
	/// </summary>
	public class RespinSideExperience : ISideExperience
	{
		/// <summary>
		/// May be replaced in the constructor by a single legacy configuration. When null or empty,
		/// no run can start.
		/// </summary>
		private RespinSymbolConfiguration[] m_SymbolConfigs;
		/// <summary>
		/// Used only when a configuration has no respinsRewards. The drawn index plus one gives the
		/// respin count.
		/// </summary>
		private int[] m_LegacyRespinsWeights;
		private HeightConfiguration m_HeightConfiguration;
		private RespinSideExperienceOdds m_Odds;
		/// <summary>
		/// Configuration of the current run, and null between runs.
		/// </summary>
		private RespinSymbolConfiguration m_Active;
		/// <summary>
		/// Respins still to play, decremented after each respin. A value above zero is what makes
		/// the next spin a respin.
		/// </summary>
		private int m_RespinsLeft;
		/// <summary>
		/// True from triggering until the first respin has been played.
		/// </summary>
		private bool m_FirstRespin;
		/// <summary>
		/// Held cells as (reel, row). The Contains check in addLandedRespinSymbols keeps entries
		/// unique.
		/// </summary>
		private List<Vector2> m_RespinCells = new List<Vector2>();

		public RespinSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator, ISymbolsGenerator symbolsGenerator)
		{
			SideExperiencesConfiguration configuration = machineSettings.data.sideExperiencesConfiguration;
			m_SymbolConfigs = configuration.respinSideExperienceConfiguration.symbolConfigs;
			m_LegacyRespinsWeights = configuration.numberOfRespinsWeights;
			m_HeightConfiguration = machineSettings.HEIGHT_CONFIGURATION;
			float odds = configuration.respinSideExperienceConfiguration.odds;
			// Machines set up before the respin configurations use the single left-column symbol.
			if ((m_SymbolConfigs == null || m_SymbolConfigs.Length == 0) && !string.IsNullOrEmpty(configuration.respinSymbolForLeftColumn))
			{
				// Weight 1 and a single entry mean the weighted pick always returns this
				// configuration.
				m_SymbolConfigs = new RespinSymbolConfiguration[] { new RespinSymbolConfiguration { weight = 1, respinSymbol = configuration.respinSymbolForLeftColumn, symbolToTurnInto = configuration.respinSymbolToTurnTo } };
				odds = configuration.respinExperienceOdds;
			}
			m_Odds = new RespinSideExperienceOdds(odds);
		}

		public bool hasFollowUpSpin() { return m_RespinsLeft > 0; }

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			if (m_RespinsLeft > 0)
			{
				// A spin inside a run never tries to trigger a new run.
				respin(resultSet);
			}
			else
			{
				tryTrigger(resultSet);
			}
			// After a trigger this flags the triggering spin too. After the last respin the count
			// is 0, so that spin is not flagged.
			if (m_RespinsLeft > 0)
			{
				resultSet.hasRespin = true;
			}
		}

		private void respin(ResultSet resultSet)
		{
			// Records the count before the decrement below. With 3 respins, the respins carry 3, 2
			// and then 1.
			resultSet.AddSideExperienceResultData(new RespinsLeftResultData(m_RespinsLeft, m_FirstRespin));
			// Decided before the decrement: a count of 1 marks the final respin.
			bool last = m_RespinsLeft == 1;
			// Respin symbols that landed on this spin join the held cells before every held cell
			// is rewritten.
			addLandedRespinSymbols(resultSet);
			foreach (Vector2 cell in m_RespinCells)
			{
				ResultSymbolData symbol = resultSet.actualSymbols[(int)cell.x][(int)cell.y];
				// Turns a symbol only on the last respin and only when symbolToTurnInto is set.
				// Otherwise the cell keeps the respin symbol even on the last respin.
				bool turn = last && !string.IsNullOrEmpty(m_Active.symbolToTurnInto);
				setSymbol(symbol, turn ? m_Active.symbolToTurnInto : m_Active.respinSymbol);
				symbol.AddSideExperienceData(new RespinSideExperienceSymbolData((int)cell.x, (int)cell.y, m_Active.respinSymbol, m_Active.symbolToTurnInto, turn));
			}
			m_FirstRespin = false;
			m_RespinsLeft--;
			// Reaching zero clears the run, so getOddsIdentifier returns null again and the next
			// spin can trigger.
			if (m_RespinsLeft == 0)
			{
				m_Active = null;
				m_RespinCells.Clear();
				m_Odds.currentOddsTableId = null;
			}
		}

		private void tryTrigger(ResultSet resultSet)
		{
			RespinSymbolConfiguration[] configs = m_SymbolConfigs;
			if (configs == null || configs.Length == 0)
			{
				return;
			}
			// A landed triggering symbol takes precedence, and the random chance is drawn only
			// when none is found.
			m_Active = findTriggeredConfiguration(resultSet, configs);
			// Random.value lies in [0,1], so odds of 0 never trigger a run by chance.
			if (m_Active == null && Random.value < m_Odds.odds)
			{
				m_Active = Tools.getRandomProperty(configs);
			}
			if (m_Active == null)
			{
				return;
			}
			// A drawn count of 0 or less still gives one respin.
			m_RespinsLeft = Mathf.Max(1, drawRespins(m_Active));
			m_FirstRespin = true;
			m_Odds.currentOddsTableId = m_Active.oddsTable;
			m_RespinCells.Clear();
			// The whole first reel is held, with the row count taken from reel 0.
			for (int row = 0; row < resultSet.actualSymbols[0].Length; row++)
			{
				m_RespinCells.Add(new Vector2(0, row));
			}
			// Respin symbols already showing elsewhere on the grid are held from the triggering
			// spin on.
			addLandedRespinSymbols(resultSet);
			foreach (Vector2 cell in m_RespinCells)
			{
				ResultSymbolData symbol = resultSet.actualSymbols[(int)cell.x][(int)cell.y];
				// The triggering spin only places the respin symbol, so isTurned is false here.
				setSymbol(symbol, m_Active.respinSymbol);
				symbol.AddSideExperienceData(new RespinSideExperienceSymbolData((int)cell.x, (int)cell.y, m_Active.respinSymbol, m_Active.symbolToTurnInto, false));
			}
		}

		private static RespinSymbolConfiguration findTriggeredConfiguration(ResultSet resultSet, RespinSymbolConfiguration[] configs)
		{
			// Scans symbols in grid order and, for each symbol, the configurations in array order;
			// the first match wins. A configuration with no triggering symbols can only start a
			// run by chance.
			foreach (ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
			{
				foreach (RespinSymbolConfiguration config in configs)
				{
					if (config.triggeringSymbols != null && System.Array.IndexOf(config.triggeringSymbols, symbol.itemIdentifier) >= 0)
					{
						return config;
					}
				}
			}
			return null;
		}

		private int drawRespins(RespinSymbolConfiguration config)
		{
			// Weighted rewards of the configuration take precedence over the legacy weights.
			if (config.respinsRewards != null && config.respinsRewards.Length > 0)
			{
				return Tools.getRandomProperty(config.respinsRewards).value;
			}
			// With legacy weights {5,3,2}, drawing index 1 gives 2 respins. With no legacy weights
			// the count is 1.
			return m_LegacyRespinsWeights == null ? 1 : Tools.getRandomIndexFromWeightsArray(m_LegacyRespinsWeights) + 1;
		}

		private void addLandedRespinSymbols(ResultSet resultSet)
		{
			for (int reel = 0; reel < resultSet.actualSymbols.Length; reel++)
			{
				for (int row = 0; row < resultSet.actualSymbols[reel].Length; row++)
				{
					Vector2 cell = new Vector2(reel, row);
					// Cells that already hold the respin symbol, including earlier held ones, are
					// skipped by the Contains check.
					if (resultSet.actualSymbols[reel][row].itemIdentifier == m_Active.respinSymbol && !m_RespinCells.Contains(cell))
					{
						m_RespinCells.Add(cell);
					}
				}
			}
		}

		private void setSymbol(ResultSymbolData symbol, string itemIdentifier)
		{
			symbol.itemIdentifier = itemIdentifier;
			// The numeric symbol id is recomputed from the height configuration so it matches the
			// new item identifier.
			symbol.symbolIdentifier = (int)ResultSet.getSymbolType(m_HeightConfiguration, itemIdentifier);
		}

		// The spin result tells the view a respin follows.
		public void onSpinEnded(ISpinResult spinResult)
		{
			// Copies the result set's flag onto the spin result. The director reads that flag to
			// decide whether to suppress lines.
			if (spinResult.resultSet != null && spinResult.resultSet.hasRespin)
			{
				spinResult.hasRespin = true;
			}
		}

		public void onMachineExit()
		{
			// Leaving the machine drops any run in progress, so the next visit starts between
			// runs.
			m_RespinsLeft = 0;
			m_Active = null;
			m_RespinCells.Clear();
			m_Odds.currentOddsTableId = null;
		}

		/// <summary>
		/// The same object whose currentOddsTableId is set during runs.
		/// </summary>
		public ISideExperienceOdds getSideExperinceOddsParser() { return m_Odds; }

		/// <summary>
		/// Carries no coin reward and no completion. The hooks below do nothing or return neutral
		/// values.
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
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public int GetAdditionalFreeSpins() { return 0; }
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
