/*
 * Turns a random number of ordinary symbols into wilds before a spin's wins are calculated.
 * ModifyResultSetBeforeCalculation gathers the candidate symbols and draws a count from a weighted
 * configuration table, which differs between free spins and the base game. It then converts
 * randomly chosen candidates one at a time. Each converted symbol gets side data holding its
 * former identifiers.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
	public class JumpingWildsSideExperience : ISideExperience
	{
		private MachineSettings m_MachineSettings;

		private JumpingWildsSideExperienceConfiguration m_Configuration;

		public JumpingWildsSideExperience(MachineSettings machinesettings)
		{
			m_MachineSettings = machinesettings;
			// The configuration is read once here; later changes to the machine settings are not
			// seen.
			m_Configuration = machinesettings.data.sideExperiencesConfiguration.jumpingWildsSideExperienceConfiguration;
		}

		public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}

		public long getNewBet(long bet)
		{
			return 0;
		}

		public void OnBeforeResultSetOddsGeneration() { }

		public void onMachineExit() { }
		public void onApplicationPause(bool isApplicationPaused) { }
		public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) { return false; }
		public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) { }
		public bool shouldRewardScatter(ResultSet resultSet) { return false; }
		public int GetAdditionalFreeSpins() { return 0; }
		public bool canCompleteExperience() { return false; }
		public void setCompositeActiveMachines(int[] activeMachinesIDs) { }
		public bool canCompleteExperienceInCascade() { return false; }
		public long getReward() { return 0; }
		public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }
		public void SetOddsData(List<OddsData> oddsData) { }
		public void Reset() { }

		public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
		{
			List<ResultSymbolData> listOfSymbol = resultSet.actualSymbolsArray.getResultSymbolsList();
			// Wild, scatter, jackpot and bonus symbols are never chosen, so special symbols are
			// not overwritten.
			listOfSymbol.RemoveAll(match => { return match.symbolIdentifier == (int)OddsData.SYMBOLS.WILD || match.symbolIdentifier == (int)OddsData.SYMBOLS.SCATTER || match.symbolIdentifier == (int)OddsData.SYMBOLS.JACKPOT || match.symbolIdentifier == (int)OddsData.SYMBOLS.BONUS; });

			int numOfWilds = getNumOfWilds(inFreeSpins);
			// Picks without replacement; if candidates run out first, fewer wilds than drawn are
			// placed.
			for (int i = 0; i < numOfWilds; i++)
			{
				if (listOfSymbol.Count > 0)
				{
					int symbolIndex = UnityEngine.Random.Range(0, listOfSymbol.Count);
					var symboldata = listOfSymbol[symbolIndex];
					listOfSymbol.RemoveAt(symbolIndex);
					setSymbolAsJumpingWild(symboldata);
				}
				else
				{
					break;
				}
			}
		}


		/// <summary>
		/// Weighted pick. With weights 1 and 3 for values 2 and 4, the total is 4: a roll of 0
		/// gives 2, and a roll of 1 to 3 gives 4. A table with one entry returns its value without
		/// rolling.
		/// </summary>
		private int getNumOfWilds(bool inScatter)
		{
			WeightedValue[] weightedValues = inScatter ? m_Configuration.amountInScatter : m_Configuration.amountDefault;
			if (weightedValues.Length == 1) { return weightedValues[0].value; }
			int totalWeight = 0;
			for (int i = 0; i < weightedValues.Length; i++) { totalWeight += weightedValues[i].weight; }
			int spinResult = UnityEngine.Random.Range(0, totalWeight);
			int tempWeight = 0;
			for (int i = 0; i < weightedValues.Length; i++)
			{
				tempWeight += weightedValues[i].weight;
				if (spinResult < tempWeight) { return weightedValues[i].value; }
			}
			// Reached when no running weight exceeds the roll, for example when every weight is
			// zero; the first value is used.
			return weightedValues[0].value;
		}

		/// <summary>
		/// The old identifiers are saved before being overwritten, so the symbol's original item
		/// stays recorded on it.
		/// </summary>
		private void setSymbolAsJumpingWild(ResultSymbolData symbol_data)
		{
			var sideExperienceData = new JumpingWildsSideExperienceSymbolData();
			sideExperienceData.preItemIdentifier = symbol_data.itemIdentifier;
			sideExperienceData.preSymbolIdentifier = symbol_data.symbolIdentifier;
			symbol_data.AddSideExperienceData(sideExperienceData);

			symbol_data.symbolIdentifier = (int) OddsData.SYMBOLS.WILD;
			symbol_data.itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
		}


		public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }
		public bool hasFollowUpSpin() { return false; }
		public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public void addSideExperienceInitialData(ResultSet resultSet) { }
		public void OnAddedFreeSpins(int freeSpins) { }
		public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }
		public void OnAddBonusToSpinResult(ISpinResult spinresult) { }
		public void onSpinEnded(ISpinResult spinResult) { }
		public void onGambleEnd(long gambleWin, long gambleBet) { }
		public ISideExperienceOdds getSideExperinceOddsParser() { return null; }
		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }
	}

	/// <summary>
	/// Side data left on a converted symbol: its identifiers before it became wild; symbol is not
	/// set by this file.
	/// </summary>
	public class JumpingWildsSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string preItemIdentifier;
		public int preSymbolIdentifier;
		public Symbol symbol;

		public SideExperienceDataType type { get { return SideExperienceDataType.JUMPING_WILDS_EXPERIENCE; } }
	}
}
