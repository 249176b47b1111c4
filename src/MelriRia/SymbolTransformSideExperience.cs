/*
 * Rewrites the spin grid before wins are calculated: each spin it picks one replacement symbol and
 * turns every configured target symbol into it. In free spins it draws from the free-spin weighted
 * list when that list is non-empty; otherwise it draws from the regular weighted list. Every
 * visible symbol whose item identifier is in the config's targets gets the new item identifier and
 * the matching numeric identifier from the machine's height configuration, so the win calculation
 * sees the swapped symbols. Every other interface member is a no-op or returns false, 0 or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public sealed class SymbolTransformSideExperience : ISideExperience
	{
		private SymbolTransformConfiguration m_Config;
		private MachineSettings m_MachineSettings;

		public SymbolTransformSideExperience (MachineSettings machineSettings)
		{
			m_Config = machineSettings.data.sideExperiencesConfiguration.symbolTransformConfiguration;
			m_MachineSettings = machineSettings;
		}

		public bool canCompleteExperience ()
		{
			return false;
		}

		public bool canCompleteExperienceInCascade ()
		{
			return false;
		}

		public long getReward ()
		{
			return 0;
		}

		public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpins = false)
		{
		}

		public void SetOddsData (List<OddsData> oddsData)
		{
		}

		public void Reset ()
		{
		}

		public void OnBeforeResultSetOddsGeneration ()
		{
		}

		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			SymbolsArray symbolsArray = resultSet.actualSymbolsArray;


			// Reads index 0 before the weighted draw replaces it, so symbolsToTransform must have
			// at least one entry or this line throws.
			string symbolToTransformTo = m_Config.symbolsToTransform [0].symbol;
			if (inFreeSpins && m_Config.symbolsToTransformInFreespins.Length > 0) {
				// A single draw per spin means every target in the grid becomes the same symbol.
				symbolToTransformTo = Tools.getRandomProperty<WeightedSymbol> (m_Config.symbolsToTransformInFreespins).symbol;
			} else {
				symbolToTransformTo = Tools.getRandomProperty<WeightedSymbol> (m_Config.symbolsToTransform).symbol;
			}

			foreach (ResultSymbolData symbol in symbolsArray.getResultSymbolsListWithinDimensions()) {
				
				// Uses exact, case-sensitive string equality against the target list.
				bool containsSymbol = Array.Exists (m_Config.targets, delegate (string m) {
					return m == symbol.itemIdentifier;
				});

				if (containsSymbol) {
					symbol.itemIdentifier = symbolToTransformTo;
					// Both identifiers are updated together, so a lookup by name or by number
					// gives the same symbol.
					symbol.symbolIdentifier = (int)m_MachineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId (symbolToTransformTo).symbolIdentifier;
				}
			}
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
		}

		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
		{

		}

		public bool ShouldRecalculateBigWinsAfterCalculation (ResultSet resultSet)
		{
			return false;
		}

		public bool hasFollowUpSpin ()
		{
			return false;
		}

		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
		}

		public void ModifyResultBeforeCascadeCalculation (ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
		}

		public bool shouldRewardScatter (ResultSet resultSet)
		{
			return false;
		}

		public void addSideExperienceInitialData (ResultSet resultSet)
		{
		}

		public void OnAddedFreeSpins (int freeSpins)
		{
		}

		public void OnAddFlyingSackToSpinResult (ISpinResult spinresult)
		{
		}

		public void OnAddBonusToSpinResult (ISpinResult spinresult)
		{
		}

		public void onSpinEnded (ISpinResult spinResult)
		{
		}

		public int GetAdditionalFreeSpins ()
		{
			return 0;
		}

		public void onMachineExit ()
		{
		}

		public void onApplicationPause (bool isApplicationPaused)
		{
		}

		public void onGambleEnd (long gambleWin, long gambleBet)
		{
		}

		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet (long bet)
		{
			return 0;
		}

		public ISideExperienceOdds getSideExperinceOddsParser ()
		{
			return null;
		}

		public void setCompositeActiveMachines (int[] activeMachinesIDs)
		{
		}
	}
}
