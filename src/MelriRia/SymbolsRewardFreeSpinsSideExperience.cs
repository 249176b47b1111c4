/*
 * Grants extra free spins when a spin lands enough configured target symbols. The constructor
 * copies the target list, the required count, the free-spin amount and the free-spins-only flag
 * from machine settings. ModifyResultSetBeforeCalculation records whether free spins are active,
 * and ModifyResultSetAfterCalculation counts the targets and raises a flag. canCompleteExperience
 * and shouldRewardScatter report that flag, which stays raised until Reset. GetAdditionalFreeSpins
 * returns the configured amount whether or not the flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace MelriRia
{
	public class SymbolsRewardFreeSpinsSideExperience : ISideExperience {
		List<string> targetSymbols;
		int targetCount;
		int rewardFreespins;

		/// <summary>
		/// This flag is only ever set to true by a qualifying spin and to false by Reset, so it
		/// carries over between spins until Reset runs.
		/// </summary>
		bool rewardScatter;
		bool isInFreeSpins;
		bool limitToFreeSpins;

		public SymbolsRewardFreeSpinsSideExperience (MachineSettings machine_settings) {
			SymbolsRewardFreeSpinsConfiguration config = machine_settings.data.sideExperiencesConfiguration.symbolsRewardFreeSpinsConfiguration;

			targetCount = config.targetAmount;
			rewardFreespins = config.freespinsReward;
			targetSymbols = new List<string> (config.targetSymbols);
			limitToFreeSpins = config.limitToFreeSpins;
		}

		public void OnBeforeResultSetOddsGeneration () {
		}

		public void onMachineExit () {
				
		}

		public bool canCompleteExperience () {
			return rewardScatter;
		}

		public void onApplicationPause (bool isApplicationPaused) {
		}

		public bool canCompleteExperienceInCascade () {
			return false;
		}

		public long getReward () {
			return 0;
		}

		public void setCompositeActiveMachines(int[] activeMachinesIDs){

		}

		public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpins = false) {
		}

		public void SetOddsData (List<OddsData> oddsData) {

		}

		public void Reset () {
			rewardScatter = false;
		}

		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) {
			// The free-spins-only check after calculation reads this value, so this call must come
			// first on each spin.
			isInFreeSpins = inFreeSpins;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins){
			
		}

		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) {
			// With limitToFreeSpins set, base-game spins are skipped entirely and never set the
			// flag.
			if (limitToFreeSpins && !isInFreeSpins) {
				return;
			}
			int count = 0;
			// Counts over getResultSymbolsList, every symbol in the result, unlike the
			// within-dimensions list the other side experiences use.
			foreach(ResultSymbolData symbol in resultSet.actualSymbolsArray.getResultSymbolsList()) {
				// Duplicate names in the configured targets do not double-count, because each grid
				// symbol is tested once with Contains.
				if (targetSymbols.Contains (symbol.itemIdentifier)) {
					++count;
				}
			}

			// The count must reach the target, not exceed it. For example, with a target of 3, a
			// spin with 3 or 4 matches qualifies and one with 2 does not.
			if (count >= targetCount) {
				this.rewardScatter = true;
				resultSet.AddSideExperienceResultData (new SymbolsRewardFreeSpinsData (true));
			}
		}

		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) {
			return false;
		}

		public bool hasFollowUpSpin () {
			return false;
		}

		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) {
		}

		public bool shouldRewardScatter (ResultSet resultSet) {
			return rewardScatter;
		}

		public void addSideExperienceInitialData (ResultSet resultSet) {
		}

		public void OnAddedFreeSpins(int freeSpins)
		{
		}

		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult){
		}

		public void OnAddBonusToSpinResult(ISpinResult spinresult){
		}

		public void onSpinEnded(ISpinResult spinResult){
		}

		public int GetAdditionalFreeSpins()
		{
			// Returns the configured amount without checking the flag, so callers must check
			// canCompleteExperience or shouldRewardScatter first.
			return rewardFreespins;
		}

		public void onGambleEnd (long gambleWin, long gambleBet) {
		}

		public ISideExperienceOdds getSideExperinceOddsParser () {
			return null;
		}

		public void ModifyResultBeforeCascadeCalculation (ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
		}

		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) {
			return false;
		}

		public long getNewBet(long bet)
		{
			return 0;
		}
	}
}
