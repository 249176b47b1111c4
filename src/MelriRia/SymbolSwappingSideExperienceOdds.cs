/*
 * Holds the symbol-swapping odds: a swap chance and a table of odds per number of symbols to swap.
 * The constructor copies both from machine settings as defaults and makes them the current values.
 * Parse then overwrites the current values from a JSON object, but only when the object's "type"
 * matches this class's unique name. A field that is missing, mistyped or, for the array, empty
 * leaves the current value unchanged.
 */
using System;
using UnityEngine;
using System.Linq;

namespace MelriRia
{
	public class SymbolSwappingSideExperienceOdds : ISideExperienceOdds {
		// Odds for Symbol Swapping mechanics
		public float symbolSwappingOdds;				// Odds for Symbol Swapping Mechanics
		public int[] oddsPerNumberOfSymbols;

		public float defaultSymbolSwappingOdds;         // Symbol Swapping Mechanics by default
		public int[]  defaultOddsPerNumberOfSymbols;

		public SymbolSwappingSideExperienceOdds (MachineSettings machineSettings) {
			defaultSymbolSwappingOdds = machineSettings.data.sideExperiencesConfiguration.symbolSwappingOdds;
			defaultOddsPerNumberOfSymbols = machineSettings.data.sideExperiencesConfiguration.oddsPerNumOfSymbolsToSwap;
			LoadDefaultOdds ();
		}

		void LoadDefaultOdds()
		{
			symbolSwappingOdds = defaultSymbolSwappingOdds;
			// Assigns the array by reference, so the current and default fields share one array
			// until Parse allocates a new one.
			oddsPerNumberOfSymbols = defaultOddsPerNumberOfSymbols;
		}

		public void Parse (JSONObject jsonObject) {
			bool hasAllData = true;
			// A JSON object of any other type is ignored completely.
			if (JSONObjectExtensions.hasFieldOfType(jsonObject, "type", JSONObject.Type.STRING) && string.Equals(jsonObject.GetField("type").str, this.getOddsUniqueName())) {
				if (JSONObjectExtensions.hasFieldOfType (jsonObject, "symbolSwappingOdds", JSONObject.Type.NUMBER)) {
					symbolSwappingOdds = jsonObject.GetField ("symbolSwappingOdds").f;
				} else {
					hasAllData = false;
				}
				if (JSONObjectExtensions.hasFieldOfType (jsonObject, "oddsPerNumberOfSymbols", JSONObject.Type.ARRAY)) {
					JSONObject oddsPerNumberOfSymbols = jsonObject.GetField ("oddsPerNumberOfSymbols");
					if (oddsPerNumberOfSymbols.Count <= 0) {
						hasAllData = false;
					} else {
						int oddsPerNumberOfSymbolsCount = oddsPerNumberOfSymbols.Count;
						this.oddsPerNumberOfSymbols = new int[oddsPerNumberOfSymbolsCount];
						for(int i = 0; i < oddsPerNumberOfSymbolsCount; i++){
							// Each JSON number is cast to int, which truncates it; for example,
							// 2.9 becomes 2.
							this.oddsPerNumberOfSymbols[i] = (int)oddsPerNumberOfSymbols[i].f;
						}
					}
				} else {
					hasAllData = false;
				}
			}
		}

		public string getOddsUniqueName () {
			return SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE.ToString();
		}

		public SideExperienceDataType getDataType () {
			return SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE;
		}
			
		public string getOddsIdentifier () {
			return null;
		}
	}
}
