/*
 * Decides per spin whether symbols on the result grid get tagged for swapping, by attaching
 * SymbolSwappingSideExperienceSymbolData to ResultSymbolData entries.
 * ModifyResultSetBeforeCalculation runs a dummy calculation to detect scatters, tracks free-spin
 * and respin state with a counter kept between spins, and may disable the experience.
 * ModifyResultSetAfterCalculation then takes the configured method for the current state, rolls
 * the odds, stores the grid with its column and row counts, and runs the non-uniform, singular or
 * uniform tagger. The other interface members do nothing or return fixed values.
 */
using System.Collections.Generic;
using UnityEngine;
using com.mgs.machines;

namespace MelriRia
{
	public class SymbolSwappingSideExperience : ISideExperience
	{
		/// <summary>
		/// These feed only the dummy calculation, whose hasScatter flag is the only part read.
		/// </summary>
		private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
		private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
		private const int BET_FOR_DUMMY_RESULT_CALC = 1;
		/// <summary>
		/// Scales the odds for singular swaps during respins; for example, odds of 0.2 become 0.34.
		/// </summary>
		private const float ODDS_MULTIPLIER_FOR_SINGULAR = 1.7f;
		
		/// <summary>
		/// Indexed [column][row], matching how columns and rows are read from it. It is assigned
		/// only on spins where the experience runs.
		/// </summary>
		private ResultSymbolData[][] resultSymbols;
		
		private SpinResultsCalcualtor calculator;
		
		private bool shouldDisableExperience;
		
		private MachineSettings machineSettings;
		
		private SideExperiencesConfiguration sideExperienceConfig;
		
		/// <summary>
		/// Keeps respin state across spins, so the spin after a respin is still treated as a
		/// respin.
		/// </summary>
		private int respinCounter;
		
		private SymbolSwappingSideExperienceOdds odds;
		
		private SymbolsGenerator symbolGenerator;
		
		private int columns;
		private int rows;
		
		private bool isInFreespins;
		private bool isInRespins;
		
		private string singularSymbolToChange;
		/// <summary>
		/// Built once in the constructor. getSymbolToSwapTo(true) removes excluded identifiers from
		/// this same list, so those exclusions also apply to every later pick.
		/// </summary>
		private List<string> machineNormalSymbolsAsStrings = new List<string>();
		private SymbolDimensions[] machineNormalSymbols;
		
		private SymbolSwappingConfiguration symbolSwapConfig;
		
		/// <summary>
		/// Set at the start of ModifyResultSetAfterCalculation and read by shouldExperienceRun, so
		/// it must be set before the roll.
		/// </summary>
		private e_swappingMethod stateToCheck;
		
		public SymbolSwappingSideExperience (SpinResultsCalcualtor resultCalculator, MachineSettings machineSettings, ISymbolsGenerator symbolsGenerator) {
			odds = new SymbolSwappingSideExperienceOdds(machineSettings);
			symbolSwapConfig = machineSettings.data.sideExperiencesConfiguration.symbolSwappingConfiguration;
			symbolGenerator = (SymbolsGenerator)symbolsGenerator;
			
			calculator = resultCalculator;
			this.machineSettings = machineSettings;
			sideExperienceConfig = machineSettings.data.sideExperiencesConfiguration;
			
			singularSymbolToChange = symbolSwapConfig.singularSymbolToChange;
			respinCounter = 0;
			
			// Holds the itemIdentifier of each regular symbol, in configuration order, as the pool
			// for random swap targets.
			machineNormalSymbols = machineSettings.HEIGHT_CONFIGURATION.regularSymbols;
			for (int i = 0; i < machineNormalSymbols.Length; i++) {
				machineNormalSymbolsAsStrings.Add(machineNormalSymbols[i].itemIdentifier);
			}
		}
		
		#region ISideExperience implementation
		public void OnBeforeResultSetOddsGeneration ()
		{
			// Nothing to do right now
		}
		
		public void onApplicationPause (bool isApplicationPaused)
		{
			// Nothing to do right now
		}
		
		public bool ShouldRecalculateBigWinsAfterCalculation (ResultSet resultSet)
		{
			return false;	
		}

		public bool shouldRewardScatter(ResultSet resultSet){
			return false;
		}

		public void ModifyWinningSymbolsCombinationWinsAfterCalculation (List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
		{
			// Nothing to do right now
		}
		
		public int GetAdditionalFreeSpins ()
		{
			return 0;
		}
		
		public bool canCompleteExperience () {
			return true;
		}
		
		public bool canCompleteExperienceInCascade () {
			return true;
		}
		
		public long getReward () {
			return 0;
		}
		
		public void onGambleEnd (long gambleWin, long gambleBet)
		{
			// Nothing to do right now
		}
		
		public void ModifyOddsData (List<OddsData> oddsData, bool inFreeSpin = false)
		{
			// Nothing to do right now
		}
		
		public void onSpinEnded (ISpinResult spinResult)
		{
			// Nothing to do right now
		}
		
		public void SetOddsData(List<OddsData> oddsData)
		{
			// Nothing to do right now
		}
		
		public void Reset ()
		{
			// Nothing to do right now
		}
		
		public void ModifyResultSetAfterCascade (ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
			// Nothing to do right now
		}
		
		public void addSideExperienceInitialData (ResultSet resultSet)
		{
			// Nothing to do right now
		}
		
		public void OnAddedFreeSpins (int freeSpins)
		{
			// Nothing to do right now	
		}
		
		public void OnAddFlyingSackToSpinResult (ISpinResult spinResult)
		{
			// Nothing to do right now
		}
		
		public void OnAddBonusToSpinResult (ISpinResult spinResult)
		{
			// Nothing to do right now
		}
		
		public void onMachineExit ()
		{
			// Nothing to do right now
		}
		
		public bool shouldChangeBet (long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
		{
			return false;
		}
		
		public long getNewBet (long bet)
		{
			return 0;
		}
		
		public void setCompositeActiveMachines (int[] activeMachinesIDs) {
			// Nothing to do right now
		}
		
		public ISideExperienceOdds getSideExperinceOddsParser () {
			return odds;
		}
		
		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) {
			shouldDisableExperience = false;
			isInRespins = false;
			isInFreespins = false;
			
			// A bet of 1 on 25 lines is used only to learn whether the result holds a scatter; the
			// win figures are not used.
			bool hasScatter = calculator.calculate(resultSet, BET_FOR_DUMMY_RESULT_CALC, LINES_FOR_DUMMY_RESULT_CALC, 0, machineSettings.data.winThresholdConfiguration, new Jackpot(BET_FOR_DUMMY_RESULT_CALC, JACKPOT_FOR_DUMMY_RESULT_CALC, 1), resultSet.SackWin).hasScatter;
			// A scatter is handled like free spins. If sticky symbols run on scatters, this
			// experience stands aside.
			if (inFreeSpins || hasScatter) {
				if (sideExperienceConfig.hasStickySymbolsSideExperience && sideExperienceConfig.runStickyOnScatters) {
					shouldDisableExperience = true;
				}
				
				isInFreespins = true;
			}
			
			// Trace: on a respin result the counter goes to 2 and then 1. On the next spin without
			// a respin it is still positive, so it goes to 0 and that spin also counts as a
			// respin. On the spin after that, neither condition holds.
			if (resultSet.hasRespin || respinCounter > 0) {
				if (resultSet.hasRespin) {
					respinCounter = 2; //2 because adding the normal spin if is an additional one
				}
				
				respinCounter--;
				isInRespins = true;
			}
			
			// Both states are checked, so a spin that is both a respin and a free spin is disabled
			// if either of its configured methods is NONE.
			if ((isInRespins && symbolSwapConfig.swappingRespinType.Equals(e_swappingMethod.NONE)) ||
			    (isInFreespins && symbolSwapConfig.swappingScatterType.Equals(e_swappingMethod.NONE))) {
				shouldDisableExperience = true;
			}
		}
		
		/// <summary>
		/// Picks uniformly from the shared pool. If exclusions have emptied the pool,
		/// Random.Range(0, 0) returns 0 and the indexer throws.
		/// </summary>
		private string getSymbolToSwapTo (bool shouldExcludeSymbols = false) {
			if (shouldExcludeSymbols) {
				string[] toExclude = symbolSwapConfig.symbolsToExcludeFromSingularTransition;
				for (int i = 0; i < toExclude.Length; i++) {
					machineNormalSymbolsAsStrings.Remove(toExclude[i]);
				}
			}
			
			return machineNormalSymbolsAsStrings[Random.Range(0, machineNormalSymbolsAsStrings.Count)];
		}
		
		/// <summary>
		/// Checks column 0 for a near match: all entries equal except one at the top or the bottom.
		/// For A,A,A,K the first case returns the first rows - 1 grid entries. For K,A,A,A the
		/// second case returns entries 1 onward. A,A,A,A and A,K,A,A both return null.
		/// </summary>
		private ResultSymbolData[] getSymbolsForAlmostExperience (ResultSet resultSet) {
			int COLUMN_INDEX_ZERO = 0;
			int COLUMN_INDEX_ONE = 1;
			int STARTING_POINT = 1;
			int STARTING_POINT_IN_2ND_CASE = 2;
			int ACTUAL_SYMBOLS_LENGTH = resultSet.actualSymbols[COLUMN_INDEX_ZERO].Length;
			int VISIBLE_SYMBOLS_HEIGHT = rows - 1;
			
			string[] symbolNames = new string[ACTUAL_SYMBOLS_LENGTH];
			bool allAreEqual = true;
			
			for (int i = 0; i < symbolNames.Length; i++) {
				symbolNames[i] = resultSet.actualSymbols[0][i].itemIdentifier;
			}
			
			int LAST_SYMBOL_INDEX = symbolNames.Length - 1;
			int SECOND_TO_LAST_SYMBOL_INDEX = LAST_SYMBOL_INDEX - 1;
			
			// Compares entries 0 through L-2, leaving the last one out.
			for (int i = STARTING_POINT; i < LAST_SYMBOL_INDEX; i++) {
				string currentSymbol = symbolNames[i];
				string symbolAbove = symbolNames[i - 1];

				if (!currentSymbol.Equals(symbolAbove)) {
					allAreEqual = false;
					break;
				}
			}
			
			// If the last entry also matches, the whole column is equal and there is no near
			// match.
			if (allAreEqual) {
				if (symbolNames[LAST_SYMBOL_INDEX].Equals(symbolNames[SECOND_TO_LAST_SYMBOL_INDEX])) {
					return null;
				}
				
				ResultSymbolData[] symbols = new ResultSymbolData[VISIBLE_SYMBOLS_HEIGHT];
				for (int i = 0; i < VISIBLE_SYMBOLS_HEIGHT; i++) {
					ResultSymbolData newSymbol = resultSymbols[COLUMN_INDEX_ZERO][i];
					symbols[i] = newSymbol;
				}

				return symbols;
			}
			
			allAreEqual = true;
			// Starts at 2, so entries 1 through L-1 are compared while the top entry is left out.
			for (int i = STARTING_POINT_IN_2ND_CASE; i < symbolNames.Length; i++) {
				string currentSymbol = symbolNames[i];
				string symbolAbove = symbolNames[i - 1];
				
				if (!currentSymbol.Equals(symbolAbove)) {
					allAreEqual = false;
					break;
				}
			}
			
			// If the top entry also matches, the column is all one symbol, which was already
			// turned down above.
			if (allAreEqual) {
				if (symbolNames[COLUMN_INDEX_ZERO].Equals(symbolNames[STARTING_POINT])) {
					return null;
				}
				
				ResultSymbolData[] symbols = new ResultSymbolData[VISIBLE_SYMBOLS_HEIGHT];
				for (int i = STARTING_POINT; i < ACTUAL_SYMBOLS_LENGTH; i++) {
					ResultSymbolData newSymbol = resultSymbols[COLUMN_INDEX_ZERO][i];
					symbols[i - 1] = newSymbol;
				}
				
				return symbols;
			}
			
			return null;
		}
		
		/// <summary>
		/// Tags every grid cell holding this identifier as UNIFORM, scanning one row across all
		/// columns before moving to the next row.
		/// </summary>
		private void addDataPacksForChangedSymbols (string identifier) {
			for (int i = 0; i < resultSymbols[0].Length; i++) {
				for (int j = 0; j < resultSymbols.Length; j++) {
					ResultSymbolData symbol = resultSymbols[j][i];
					
					if (symbol.itemIdentifier.Equals(identifier)) {
						symbol.AddSideExperienceData(new SymbolSwappingSideExperienceSymbolData(true, symbol.itemIdentifier, symbol.symbolIdentifier, e_swappingMethod.UNIFORM));
					}
				}
			}
		}
		
		/// <summary>
		/// When the count equals rows - 1, a 75% roll tags either the top or the bottom rows - 1
		/// cells of column 0, chosen by a coin flip; otherwise nothing is tagged. Any other count
		/// draws that many random cells.
		/// </summary>
		private void runNonUniformSymbolSwap (int numberOfSymbolsToChange) {
			if (numberOfSymbolsToChange == rows - 1) {
				if (Random.Range(0f, 1f) >= 0.25f) {
					if (Random.Range(0, 2) == 1) {
						for (int i = 0; i < rows - 1; i++) {
							resultSymbols[0][i].AddSideExperienceData(new SymbolSwappingSideExperienceSymbolData(true, resultSymbols[0][i].itemIdentifier, resultSymbols[0][i].symbolIdentifier, e_swappingMethod.NON_UNIFORM));
						}
					} else {
						for (int i = 1; i < rows; i++) {
							resultSymbols[0][i].AddSideExperienceData(new SymbolSwappingSideExperienceSymbolData(true, resultSymbols[0][i].itemIdentifier, resultSymbols[0][i].symbolIdentifier, e_swappingMethod.NON_UNIFORM));
						}
					}
					
					return;
				}
			} else {
				for (int i = 0; i < numberOfSymbolsToChange; i++) {
					bool isSymbolAlreadyBeingChanged = false;
					
					int randomColumn = Random.Range(0, columns);
					int randomRow = Random.Range(0, rows);
					foreach (ISideExperienceSymbolData sideExp in resultSymbols[randomColumn][randomRow].sideExperiences) {
						if (sideExp.type.Equals(SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE)) {
							isSymbolAlreadyBeingChanged = true;
						}
					}
					
					// A cell that is already tagged is skipped, not redrawn, so fewer cells than
					// asked may be tagged; for example, three draws that hit one cell twice tag
					// two cells.
					if (isSymbolAlreadyBeingChanged) {
						continue;
					}
					
					resultSymbols[randomColumn][randomRow].AddSideExperienceData(new SymbolSwappingSideExperienceSymbolData(true, resultSymbols[randomColumn][randomRow].itemIdentifier, resultSymbols[randomColumn][randomRow].symbolIdentifier, e_swappingMethod.NON_UNIFORM));
				}
			}
		}
		
		/// <summary>
		/// Runs only with sticky symbols on. It tags at most one cell, the first in row order whose
		/// symbol name matches singularSymbolToChange and whose sticky data says it becomes sticky,
		/// and then returns.
		/// </summary>
		private void runSingularSymbolSwap () {
			if (sideExperienceConfig.hasStickySymbolsSideExperience) {
				for (int i = 0; i < resultSymbols[0].Length; i++) {
					for (int j = 0; j < resultSymbols.Length; j++) {
						ResultSymbolData symbol = resultSymbols[j][i];
						
						if (((OddsData.SYMBOLS)symbol.symbolIdentifier).ToString().Equals(singularSymbolToChange)) {
							foreach (ISideExperienceSymbolData sideExp in symbol.sideExperiences) {
								if (sideExp.type.Equals(SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE)) {
									StickySymbolsSideExperienceSymbolData toCastSticky = (StickySymbolsSideExperienceSymbolData)sideExp;
									
									if (toCastSticky.shouldBecomeSticky) {
										bool symbolHasBeenFound = false;
										SymbolSwappingSideExperienceSymbolData newSymbolSwappingData = new SymbolSwappingSideExperienceSymbolData(true, resultSymbols[j][i].itemIdentifier, resultSymbols[j][i].symbolIdentifier, e_swappingMethod.SINGULAR);
										
										// The swap target is drawn with the exclusions applied,
										// which also shrinks the shared pool.
										newSymbolSwappingData.setSingularSymbolToTurnTo(getSymbolToSwapTo(true));
										// The end symbol is the matching added symbol's
										// symbolIdentifier as a string, or the sticky symbolName
										// as it stands when there is no match. The animation
										// parses it as an OddsData.SYMBOLS value.
										foreach (SymbolDimensions normalSymbol in machineSettings.data.heightConfiguration.addedSymbols) {
											if (normalSymbol.itemIdentifier.Equals(toCastSticky.symbolName)) {
												newSymbolSwappingData.setSymbolToGoBackToAfterTransition(normalSymbol.symbolIdentifier.ToString()); 
												symbolHasBeenFound = true;
												break;
											}
										}

										if (!symbolHasBeenFound) {
											newSymbolSwappingData.setSymbolToGoBackToAfterTransition(toCastSticky.symbolName); 
										}
										
										symbol.AddSideExperienceData(newSymbolSwappingData);
										
										return;
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// A near match in column 0 tags every cell of its majority symbol. A column that is all
		/// one symbol tags nothing. Any other column tags every cell of a randomly chosen regular
		/// symbol.
		/// </summary>
		private void runUniformSymbolSwap (ResultSet resultSet) {
			ResultSymbolData[] visibleSymbolGroup = getSymbolsForAlmostExperience(resultSet);
			
			if (visibleSymbolGroup != null) {
				string randomSymbolIdentifier = visibleSymbolGroup[0].itemIdentifier;
				addDataPacksForChangedSymbols(randomSymbolIdentifier);
				return;
			}
			
			bool allAreEqual = true;
			int resultSymbolLength = resultSet.actualSymbols[0].Length;
			for (int i = 0; i <  resultSymbolLength - 1; i++) {
				if (!resultSet.actualSymbols[0][i].itemIdentifier.Equals(resultSet.actualSymbols[0][i + 1].itemIdentifier)) {
					allAreEqual = false;
					break;
				}
			}
			
			if (allAreEqual) {
				return;
			}
			
			string randomSymbol = getSymbolToSwapTo();
			addDataPacksForChangedSymbols(randomSymbol);
		}
		
		/// <summary>
		/// Respins take priority over free spins, and free spins over normal spins, when choosing
		/// the configured method.
		/// </summary>
		public void ModifyResultSetAfterCalculation (ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) {

			if (isInRespins) {
				stateToCheck = symbolSwapConfig.swappingRespinType;
			} else if (isInFreespins) {
				stateToCheck = symbolSwapConfig.swappingScatterType;
			} else {
				stateToCheck = symbolSwapConfig.swappingNormalType;
			}
			
			// The odds roll happens before the disable check, so it is made even on disabled
			// spins.
			if (shouldExperienceRun() && !shouldDisableExperience) {
				resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
				int numberOfSymbolsToSwap = getNumberOfSymbolsToSwap();
				// Columns and rows must be set before the taggers run, because
				// runNonUniformSymbolSwap and getSymbolsForAlmostExperience read them.
				columns = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions().Length;
				rows = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions()[0].Length;
				
				switch (stateToCheck) {
				case e_swappingMethod.NONE:
					return;
				case e_swappingMethod.NON_UNIFORM:
					runNonUniformSymbolSwap(numberOfSymbolsToSwap);
					break;
				case e_swappingMethod.SINGULAR:
					runSingularSymbolSwap();
					break;
				case e_swappingMethod.UNIFORM:
					runUniformSymbolSwap(resultSet);
					break;
				}
			}
		}
		
		public bool hasFollowUpSpin ()
		{
			return false;
		}
		
		#endregion
		
		/// <summary>
		/// Succeeds when a roll in [0, 1] is at most the odds; singular swaps during respins use
		/// the odds times 1.7, so 0.5 becomes 0.85.
		/// </summary>
		private bool shouldExperienceRun () {
			if (stateToCheck.Equals(e_swappingMethod.SINGULAR) && isInRespins) {
				return Random.Range(0f, 1f) <= ((odds.symbolSwappingOdds) * ODDS_MULTIPLIER_FOR_SINGULAR) ? true : false;
			}
			
			return Random.Range(0f, 1f) <= (odds.symbolSwappingOdds) ? true : false;
		}
		
		/// <summary>
		/// Searches the enum names one by one and returns -1 when no name matches.
		/// </summary>
		private int getSymbolIdentifierFromItemIdentifier (string itemIdentifier) {
			foreach (OddsData.SYMBOLS symbolIdentifier in System.Enum.GetValues(typeof(OddsData.SYMBOLS))) {
				if (symbolIdentifier.ToString().Equals(itemIdentifier)) {
					return (int)symbolIdentifier;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Weighted pick of how many symbols to swap. For weights [5, 3, 2] the sum is 10; a draw
		/// of 7 minus 5 leaves 2, minus 3 leaves -1, so the result is 2.
		/// </summary>
		private int getNumberOfSymbolsToSwap () {
			int multiplier = 0;
			int oddsLength = odds.oddsPerNumberOfSymbols.Length;
			for (int i = 0; i < oddsLength; i++) {
				multiplier += odds.oddsPerNumberOfSymbols[i];
			}
			
			int percentage = Random.Range(1, multiplier + 1);
			 
			for (int i = 0; i < oddsLength; i++) {
				percentage -= odds.oddsPerNumberOfSymbols[i];
				if (percentage <= 0) { 
					return i + 1;
				}
			}
			
			// Reached when every weight is zero or there are none, since the draw is then 1 and
			// never drops to zero.
			return 1;
		}

		public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
		{
			// nothing to do
		}
	}
}
