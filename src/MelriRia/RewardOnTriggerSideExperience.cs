/*
 * Runs a hold-and-reward round across spins. After a spin's wins are counted, it scans for the
 * trigger symbol and, once enough have landed, records their cells and sets m_Active, which
 * hasFollowUpSpin reports. On each active spin, the trigger is painted back onto those cells
 * before the count. After the count, respins are counted down or a reward is drawn. Each trigger
 * or draw adds result data and tags the held cells, and getReward exposes the coins until Reset
 * clears them.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// When the trigger symbol lands it stays on its cells and a follow-up spin is queued; that spin
	/// draws a weighted reward: coins (Value times the total bet), a win multiplier for that spin,
	/// or Value respins with the trigger still held, after which another reward is drawn.
	/// </summary>
	public class RewardOnTriggerSideExperience : ISideExperience
	{
		/// <summary>
		/// Kind of a drawn reward. XmlType keeps the serialized name apart from
		/// RewardFromSymbolSideExperience.RewardType.
		/// </summary>
		[System.Xml.Serialization.XmlType("RewardOnTriggerRewardType")]
		public enum RewardType
		{
			BET_MULTIPLIER,
			WIN_MULTIPLIER,
			RESPINS,
		}

		/// <summary>
		/// One reward a trigger may draw: its type, value and weight.
		/// </summary>
		[Serializable]
		public class RewardItem : IWeightedProperty
		{
			public RewardType type;
			public int Value;
			public int weight;

			public int Weight { get { return weight; } }
		}

		private RewardOnTriggerSideExperienceConfiguration m_Configuration;
		private bool m_Active;
		private int m_RespinsLeft;
		private long m_RewardAmount;
		/// <summary>
		/// Held cells as {reel, row} pairs. Only the scan on a non-active spin clears and refills
		/// them, so they outlive a round.
		/// </summary>
		private List<int[]> m_TriggerCells = new List<int[]>();
		/// <summary>
		/// Comes from the last matching cell in scan order and is painted onto every held cell.
		/// </summary>
		private int m_TriggerSymbolIdentifier;

		public RewardOnTriggerSideExperience(MachineSettings machineSettings, RewardOnTriggerSideExperienceConfiguration configuration)
		{
			m_Configuration = configuration;
		}

		public bool hasFollowUpSpin() { return m_Active; }
		/// <summary>
		/// True only after a bet or win multiplier left a positive amount.
		/// </summary>
		public bool canCompleteExperience() { return m_RewardAmount > 0; }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return m_RewardAmount; }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return true; }
		public void Reset() { m_RewardAmount = 0; }

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			// The trigger spin itself is not repainted, because its scan runs after calculation.
			if (!m_Active) { return; }
			foreach (int[] cell in m_TriggerCells)
			{
				ResultSymbolData symbol = resultSet.actualSymbols[cell[0]][cell[1]];
				symbol.itemIdentifier = m_Configuration.triggerItemIdentifier;
				symbol.symbolIdentifier = m_TriggerSymbolIdentifier;
			}
		}

		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			if (!m_Active)
			{
				m_TriggerCells.Clear();
				ResultSymbolData[][] symbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
				for (int reel = 0; reel < symbols.Length; reel++)
				{
					for (int row = 0; row < symbols[reel].Length; row++)
					{
						if (symbols[reel][row].itemIdentifier == m_Configuration.triggerItemIdentifier)
						{
							m_TriggerCells.Add(new int[] { reel, row });
							m_TriggerSymbolIdentifier = symbols[reel][row].symbolIdentifier;
						}
					}
				}
				// With minimumTriggerSymbols 3, two trigger symbols return here without
				// activating. An empty rewards table also keeps the round from starting.
				if (m_TriggerCells.Count == 0 || m_TriggerCells.Count < m_Configuration.minimumTriggerSymbols
					|| m_Configuration.rewards == null || m_Configuration.rewards.Length == 0) { return; }
				m_Active = true;
				// The trigger spin reports no reward and a zero amount, only the newly held cells.
				resultSet.AddSideExperienceResultData(new RewardOnTriggerSideExperienceResultData(true, null, 0, markTriggerCells(resultSet)));
				return;
			}

			// A respin reward of Value 3 sets 3. The next spins then go 3 to 2 and return, 2 to 1
			// and return, and 1 to 0, which falls through to a new draw on that third spin.
			if (m_RespinsLeft > 0)
			{
				m_RespinsLeft--;
				if (m_RespinsLeft > 0) { return; }
			}
			// A weighted pick over the configured rewards, by each item's Weight.
			RewardItem reward = Tools.getRandomProperty<RewardItem>(m_Configuration.rewards);
			switch (reward.type)
			{
				case RewardType.BET_MULTIPLIER:
					// Value 5 at a total bet of 200 gives 1000 coins.
					m_RewardAmount = reward.Value * totalBet;
					break;
				case RewardType.WIN_MULTIPLIER:
					// Only the extra part is kept: a win of 400 with Value 3 gives 800, since the
					// 400 is paid by the lines. A Value of 1 or less gives 0.
					m_RewardAmount = winAmount * Math.Max(0, reward.Value - 1);
					break;
				case RewardType.RESPINS:
					m_RespinsLeft = reward.Value;
					break;
			}
			// A multiplier ends the round. A respin reward keeps the trigger held, unless its
			// Value is 0.
			m_Active = m_RespinsLeft > 0;
			// For a win multiplier, the data carries the whole multiplied win (1200 in the example
			// above) for display.
			long shownAmount = reward.type == RewardType.WIN_MULTIPLIER ? winAmount * reward.Value : m_RewardAmount;
			resultSet.AddSideExperienceResultData(new RewardOnTriggerSideExperienceResultData(false, reward, shownAmount, markTriggerCells(resultSet)));
		}

		private List<RewardOnTriggerSideExperienceSymbolData> markTriggerCells(ResultSet resultSet)
		{
			// Each held cell gets a new symbol data, and the same objects are returned, so the
			// cells and the result data share them.
			List<RewardOnTriggerSideExperienceSymbolData> list = new List<RewardOnTriggerSideExperienceSymbolData>();
			foreach (int[] cell in m_TriggerCells)
			{
				RewardOnTriggerSideExperienceSymbolData data = new RewardOnTriggerSideExperienceSymbolData(cell[0], cell[1]);
				resultSet.actualSymbols[cell[0]][cell[1]].AddSideExperienceData(data);
				list.Add(data);
			}
			return list;
		}

		public void onMachineExit()
		{
			// m_TriggerCells is left as it is, and the next non-active scan clears it.
			m_Active = false;
			m_RespinsLeft = 0;
			m_RewardAmount = 0;
		}

		public int GetAdditionalFreeSpins() { return 0; }
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void OnBeforeResultSetOddsGeneration() { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }
		public void onApplicationPause(bool isApplicationPaused) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet(long bet) { return 0; }
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
	}
}
