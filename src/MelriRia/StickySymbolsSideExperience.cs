/*
 * Holds a sticky run's cells across spins by rewriting each spin's result before the win
 * calculation, then totals the run's wins after it. ModifyResultSetBeforeCalculation must come
 * before ModifyResultSetAfterCalculation in every spin. The first call resets the spin's data,
 * starts a run when none is active, puts the held cells back and holds new matches. The second
 * adds the spin's win, and on the run's last spin marks that spin's symbol data and clears the
 * run. onMachineExit drops any run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// During a run of respins (from the spin that wins them) and, when runStickyOnScatters, of free
	/// spins (from the spin that wins the scatter when stickyOnFirstScatterSpin, else from the first
	/// free spin), the listed sticky symbols that land hold their cells until the run ends. With
	/// shouldChangeSymbolsIdentifierDurnigStickyExperience a held cell counts as a wild. Each held cell
	/// carries a StickySymbolsSideExperienceSymbolData (new or held); on the run's last spin they all
	/// end the experience with the run's wins, which the result data also carries.
	/// </summary>
	public class StickySymbolsSideExperience : ISideExperience, IOrderableSideExperience
	{
		private SideExperiencesConfiguration m_Configuration;
		private MachineSettings m_MachineSettings;
		private SpinResultsCalcualtor m_Calculator;
		/// <summary>
		/// Held cells keyed by (reel, row). Each value keeps the item and the symbol identifier the
		/// cell had when it stuck, which is the wild when that is configured. The map is cleared
		/// when a run starts, when it ends and on machine exit.
		/// </summary>
		private Dictionary<Vector2, ResultSymbolData> m_HeldCells = new Dictionary<Vector2, ResultSymbolData>();
		/// <summary>
		/// Symbol data created in the current spin, both new and held. It is cleared at the start
		/// of each spin, so the last-spin pass marks only that spin's data.
		/// </summary>
		private List<StickySymbolsSideExperienceSymbolData> m_SpinData = new List<StickySymbolsSideExperienceSymbolData>();
		private bool m_Active;
		/// <summary>
		/// Set only when a run starts. A respin run ends by the respin count; any other run ends by
		/// the free spin count.
		/// </summary>
		private bool m_RespinRun;
		private bool m_InFreeSpins;
		private int m_FreeSpinsLeft;
		private bool m_LastRespin;
		/// <summary>
		/// Sum of winAmount over the run's spins so far; it is reset to 0 when a run starts.
		/// </summary>
		private long m_AccumulatedWin;

		public StickySymbolsSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor spinResultsCalculator)
		{
			m_MachineSettings = machineSettings;
			m_Configuration = machineSettings.data.sideExperiencesConfiguration;
			m_Calculator = spinResultsCalculator;
		}

		public int Order { get { return m_Configuration.stickyExperienceOrder; } }

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			m_InFreeSpins = inFreeSpins;
			m_FreeSpinsLeft = currentFreeSpins;
			m_SpinData.Clear();
			// The last respin is the one whose respin data reports at most one left, so 1 left
			// gives true. With no respin data this is false.
			RespinsLeftResultData respinsLeft = resultSet.GetSideExperiencesResultData().Find(data => data is RespinsLeftResultData) as RespinsLeftResultData;
			m_LastRespin = respinsLeft != null && respinsLeft.NumOfRespinsLeft <= 1;
			if (!m_Active)
			{
				m_RespinRun = resultSet.hasRespin;
				// A run starts on a spin with a respin. With runStickyOnScatters it also starts on
				// any free spin, or, with stickyOnFirstScatterSpin, on a spin whose calculation
				// finds a scatter.
				m_Active = m_RespinRun || (m_Configuration.runStickyOnScatters && (inFreeSpins || (m_Configuration.stickyOnFirstScatterSpin && winsScatter(resultSet))));
				if (!m_Active)
				{
					return;
				}
				m_AccumulatedWin = 0;
				m_HeldCells.Clear();
			}
			// Held cells are put back before the scan below, so their positions are skipped there
			// and never held twice.
			foreach (KeyValuePair<Vector2, ResultSymbolData> held in m_HeldCells)
			{
				ResultSymbolData cell = resultSet.actualSymbols[(int)held.Key.x][(int)held.Key.y];
				// A cell turned by the respin experience keeps its identifiers but still gets
				// held-cell data.
				if (!isTurnedByRespin(cell))
				{
					cell.itemIdentifier = held.Value.itemIdentifier;
					cell.symbolIdentifier = held.Value.symbolIdentifier;
				}
				addData(cell, (int)held.Key.x, (int)held.Key.y, held.Value.itemIdentifier, false);
			}
			for (int reel = 0; reel < resultSet.actualSymbols.Length; reel++)
			{
				for (int row = 0; row < resultSet.actualSymbols[reel].Length; row++)
				{
					ResultSymbolData cell = resultSet.actualSymbols[reel][row];
					Vector2 position = new Vector2(reel, row);
					if (!m_HeldCells.ContainsKey(position) && m_Configuration.stickySymbolsToStick.Contains(cell.itemIdentifier))
					{
						// Only the symbol identifier may change; the item identifier stays, so the
						// cell still shows the item that landed.
						int symbolIdentifier = m_Configuration.shouldChangeSymbolsIdentifierDurnigStickyExperience ? (int)OddsData.SYMBOLS.WILD : cell.symbolIdentifier;
						m_HeldCells.Add(position, new ResultSymbolData(cell.itemIdentifier, symbolIdentifier));
						cell.symbolIdentifier = symbolIdentifier;
						addData(cell, reel, row, cell.itemIdentifier, true);
					}
				}
			}
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			if (!m_Active)
			{
				return;
			}
			m_AccumulatedWin += winAmount;
			// A respin run ends on the flag read before the calculation. Any other run ends on a
			// free spin with no free spins left and no scatter: with 0 left and no scatter the run
			// ends, while a scatter on that spin keeps it going. A run started on a scatter spin
			// outside free spins can't end on that spin.
			bool lastSpin = m_RespinRun ? m_LastRespin : (m_InFreeSpins && m_FreeSpinsLeft <= 0 && !resultSet.hasScatter);
			if (lastSpin)
			{
				// Only this spin's data gets shouldEndExperience and the run's total.
				foreach (StickySymbolsSideExperienceSymbolData data in m_SpinData)
				{
					data.shouldEndExperience = true;
					data.winAmount = m_AccumulatedWin;
				}
				m_Active = false;
				m_HeldCells.Clear();
			}
			// Added on every active spin, so lastSpin stays false until the run ends.
			resultSet.AddSideExperienceResultData(new StickySymbolsSideExperienceResultData(lastSpin, m_AccumulatedWin));
		}

		/// <summary>
		/// Attaches the data to the cell and records it in m_SpinData, so the last-spin pass can
		/// reach it.
		/// </summary>
		private void addData(ResultSymbolData cell, int reel, int row, string symbolName, bool isNew)
		{
			StickySymbolsSideExperienceSymbolData data = new StickySymbolsSideExperienceSymbolData(reel, row, symbolName, isNew);
			cell.AddSideExperienceData(data);
			m_SpinData.Add(data);
		}

		// The respin experience turns its symbols on its last spin; those cells keep what they became.
		private static bool isTurnedByRespin(ResultSymbolData cell)
		{
			foreach (ISideExperienceSymbolData data in cell.sideExperiences)
			{
				RespinSideExperienceSymbolData respin = data as RespinSideExperienceSymbolData;
				if (respin != null && respin.isTurned)
				{
					return true;
				}
			}
			return false;
		}

		private bool winsScatter(ResultSet resultSet)
		{
			// Runs the calculator over the current result set with all of the machine's lines,
			// only to read hasScatter.
			return m_Calculator.calculate(resultSet, 1, (int)m_MachineSettings.NUMBER_OF_LINES, 0, m_MachineSettings.data.winThresholdConfiguration, null, resultSet.SackWin, false).hasScatter;
		}

		/// <summary>
		/// Ends any run so a later visit starts with no held cells. m_AccumulatedWin is reset when
		/// the next run starts.
		/// </summary>
		public void onMachineExit()
		{
			m_Active = false;
			m_HeldCells.Clear();
		}

		/// <summary>
		/// The remaining members do nothing and reward nothing, since the run's coins come from the
		/// line wins.
		/// </summary>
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
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
