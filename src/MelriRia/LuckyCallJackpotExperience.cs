/*
 * Gives a rare instant win after each calculated spin. The chance and multiplier come from
 * LuckyCallOdds. Wins only happen once the "luckycall" asset bundle no longer needs downloading. A
 * hit stores the total bet times the multiplier as a pending reward and adds a LuckyCallData entry
 * to the result. The experience then counts as complete and getReward returns that amount until
 * Reset clears it. The odds object is exposed through getSideExperinceOddsParser so it can be
 * parsed from JSON or put into debug mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class LuckyCallExperience : ISideExperience
	{
		public static readonly string BUNDLE_NAME = "luckycall";

		private IPlayer m_Player;

		private long m_PendingReward;

		private bool m_DidWin;

		private LuckyCallOdds m_Odds;

		/// <summary>
		/// Once set, it stays true, so the bundle is not checked again on later spins.
		/// </summary>
		private bool m_IsDownloaded;

		public LuckyCallExperience(IPlayer player)
		{
			m_Player = player;
			m_Odds = new LuckyCallOdds();
		}

		public void setPlayer(IPlayer player)
		{
			m_Player = player;
		}

		public void onMachineExit () {}
		public void onApplicationPause (bool isApplicationPaused) {}
		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) { return false; }
		public long getNewBet (long bet) { return 0; }
		/// <summary>
		/// True after a win until Reset, both for normal spins and cascades.
		/// </summary>
		public bool canCompleteExperience () { return m_DidWin; }
		public bool canCompleteExperienceInCascade () { return m_DidWin; }
		public long getReward () { return m_PendingReward; }
		public void setCompositeActiveMachines (int[] activeMachinesIDs) { }
		public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData (List<OddsData> oddsData) { }
		public void Reset()
		{
			m_PendingReward = 0;
			m_DidWin = false;
		}
		public void OnBeforeResultSetOddsGeneration () { }
		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) { }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		
		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{
			if (!m_IsDownloaded && !AssetBundleManager.instance.needToDownloadAssetBundle(BUNDLE_NAME))
			{
				m_IsDownloaded = true;
			}
			
			// With the default odds of 0.00002, about one spin in 50,000 wins, but only after the
			// bundle is ready.
			if (UnityEngine.Random.Range(0f, 1f) < m_Odds.odds && m_IsDownloaded)
			{
				// With a total bet of 1000 and the default multiplier of 500, the pending reward
				// is 500000.
				m_PendingReward = totalBet * m_Odds.multiplier;	
				m_DidWin = true;
				resultSet.AddSideExperienceResultData(new LuckyCallData(m_PendingReward));
			}
		}
		
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		public bool hasFollowUpSpin () { return false; }
		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }

		public void ModifyResultBeforeCascadeCalculation (ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
		
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }

		public void addSideExperienceInitialData(ResultSet resultSet) { }
		
		public void OnAddedFreeSpins(int freeSpins) { }
		
		public void OnAddFlyingSackToSpinResult (ISpinResult spinresult) { }
		
		public void OnAddBonusToSpinResult (ISpinResult spinresult) { }

		public void onSpinEnded (ISpinResult spinResult) { }
		
		public int GetAdditionalFreeSpins () { return 0; }
		
		public void onGambleEnd (long gambleWin, long gambleBet) {}

		public ISideExperienceOdds getSideExperinceOddsParser () { return m_Odds; }
	}

	public class LuckyCallOdds : ISideExperienceOdds, ISideExperienceOddsDebug
	{
		public float odds { get; private set; }
		public int multiplier { get; private set; }

		/// <summary>
		/// Also work as the values to restore: Parse overwrites them, and ResetOddsToOriginal
		/// returns odds to them.
		/// </summary>
		private float defaultOdds = 0.00002f;
		private int defaultMultiplier = 500;

		public LuckyCallOdds()
		{
			odds = defaultOdds;
			multiplier = defaultMultiplier;
		}

		/// <summary>
		/// Fields are applied only when the JSON type matches this experience's name; in every case
		/// odds and multiplier are then reset to the stored defaults, which also clears a debug
		/// override.
		/// </summary>
		public void Parse(JSONObject jsonObject)
		{
			if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && jsonObject.GetField("type").str == getOddsUniqueName())
			{
				if (jsonObject.hasFieldOfType("odds", JSONObject.Type.NUMBER)) { defaultOdds = jsonObject["odds"].f; }
				if (jsonObject.hasFieldOfType("multiplier", JSONObject.Type.NUMBER))
				{
					defaultMultiplier = (int)jsonObject["multiplier"].n;
					// The multiplier is kept at 1 or more, so a parsed win is never zero or
					// negative.
					if (defaultMultiplier < 1) { defaultMultiplier = 1; }
				}
			}
			odds = defaultOdds;
			multiplier = defaultMultiplier;
		}

		public string getOddsUniqueName() { return SideExperienceDataType.LUCKY_CALL_DATA.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.LUCKY_CALL_DATA; }
		public string getOddsIdentifier() { return null; }

		/// <summary>
		/// With odds of 1, nearly every spin wins once the bundle is ready; the only miss is a roll
		/// of exactly 1.
		/// </summary>
		public void SetOddsToDebug() { odds = 1; }
		public void ResetOddsToOriginal() { odds = defaultOdds; }
	}
}
