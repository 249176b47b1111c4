/*
 * Produces a columns-by-rows symbol grid by drawing a weighted stop on each constant reel and
 * reading consecutive symbols from there. Reels come from an IConstantReel when the factory
 * returns one, otherwise from static definitions looked up by machine tag. setIsFreeSpin swaps in
 * the free-spin reels. Before each draw, VARIABLE entries are replaced in place with a weighted
 * pick. Each reel swap rebuilds uniform weights, so reelWeights keeps the same shape as reelArray.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class SymbolsGeneratorConstReel : ISymbolsGenerator {
	private const string reelScatterSuffix = "_scatter";
	
	private bool isFreeSpin = false;

	public string[][] reelArray;

	public int[][] reelWeights;

	private string machineTag;
	
	private List<IConstantReelWeightsModifier> reelWeightsModifiers = new List<IConstantReelWeightsModifier>();
	
	/// <summary>
	/// Free-spin VARIABLE symbol reused across consecutive free spins; null means none has been
	/// picked yet.
	/// </summary>
	private string variableForFreeSpins = null;

	private IConstantReel constantReel;

	public SymbolsGeneratorConstReel (MachineSettings settings)
	{
		// Create may give null, and the reel lookups below then fall back to the tag-based static
		// definitions.
		constantReel = ConstantReelGenerator.Create (settings);
		machineTag = settings.MACHINE_TAG;
		resetReelToOriginalReel ();
		setWeightArrayUniform ();
	}

	public void setIsFreeSpin (bool isFreeSpin)
	{
		this.isFreeSpin = isFreeSpin;
		// Reels are only swapped when the tag has a free-spin set or an IConstantReel is present.
		// Otherwise just the flag changes, and the current reels and weights stay.
		if (ConstantReelsDefinitions.hasFreeSpinsReel (machineTag) || constantReel != null) {
			if (isFreeSpin) {
				if (constantReel == null) {
					this.reelArray = ConstantReelsDefinitions.getConstantReelsDefinitions (machineTag + reelScatterSuffix);
				} else {
					this.reelArray = constantReel.getScatterConstantReelsDefinitions ();
				}
			} else {
                if (constantReel == null) {
                    this.reelArray = ConstantReelsDefinitions.getConstantReelsDefinitions(machineTag);
                }
                else {
                    this.reelArray = constantReel.getConstantReelsDefinitions();
                }
            }
			setWeightArrayUniform ();
		}
	}

	public void addReelWeightModifier(IConstantReelWeightsModifier reelWeightModifier) {
		// Duplicates are ignored, so each modifier runs at most once per substitution pass.
		if (!reelWeightsModifiers.Contains(reelWeightModifier)) {
			reelWeightsModifiers.Add(reelWeightModifier);
		}
	}

	public string[][] generate (int columns, int rows, List<OddsData> oddsList)
	{
		assignVariableSymbols (reelArray, this.machineTag, isFreeSpin);
		string[][] result = new string[columns][];
		int reelPosistion = 0;
		for (int i = 0; i < columns; i++) {
			result [i] = new string[rows];
			reelPosistion = getReelPositionAccordingToWeight (i);
			// Fills rows bottom-up from the drawn stop; once k + stop passes the reel end, the
			// else branch wraps to index k + stop - length. Example: length 10, stop 8, rows 3
			// reads indices 8, 9, 0.
			for (int k = rows - 1; k >= 0; k--) {
				if (k + reelPosistion < reelArray [i].Length) {
					result [i] [k] = reelArray [i] [k + reelPosistion];
				} else {
					result [i] [k] = reelArray [i] [k - 1 - (reelArray [i].Length - reelPosistion - 1)];
				}
			}
		}
		// assignVariableSymbols overwrote VARIABLE entries in this same array, so without a reload
		// later spins find nothing left to substitute. The reload also rebuilds uniform weights.
		if (ConstantReelsDefinitions.ShouldResetReelAfterSpin (this.machineTag)) {
			resetReelToOriginalReel ();
		}
		return result;
	}
	
	/// <summary>
	/// Weighted pick from the machine's reel items: draws 1..total and subtracts each weight in
	/// order until the draw reaches zero or below. Example: weights [2,1,3] with draw 3 gives
	/// 3-2=1, then 1-1=0, so item 1. Returns null if either list is missing, and item 0 if the draw
	/// never reaches zero.
	/// </summary>
	private string getSymbolForVariable (string machineTag, int[] reelVariablesWeights)
	{
		string[] reelVariableStrings = ConstantReelsDefinitions.getReelItems (machineTag);
		
		if (reelVariableStrings == null || reelVariablesWeights == null) {
			return null;
		}
		
		int totalWeight = 0;
		for (int i = 0; i < reelVariablesWeights.Length; i++) {
			totalWeight += reelVariablesWeights [i];
		}
		
		int randomInt = UnityEngine.Random.Range (1, totalWeight + 1);
		for (int i = 0; i < reelVariablesWeights.Length; i++) {
			randomInt -= reelVariablesWeights [i];
			if (randomInt <= 0) {
				return reelVariableStrings [i];
			}
		}
		return reelVariableStrings [0];
	}

	
	//assign random variables to the reel only when the symbol is defined as VARIABLE
	private void assignVariableSymbols (string[][] reelArray, string machineTag, bool isFreeSpin)
	{
		// Modifiers receive this same array in order of addition, so each sees earlier changes and
		// the pick below uses the final values.
		int[] reelVariablesWeights = ConstantReelsDefinitions.getReelWeights (machineTag, isFreeSpin);

		foreach(IConstantReelWeightsModifier reelWeigtsModifier in reelWeightsModifiers) {
			reelWeigtsModifier.modifyVariableReelWeights(reelVariablesWeights);
		}

		//handle free spins requirement that the next reel needs to be the same as the previous
		string symbolForVariable = null;
		
		// When the machine keeps a constant variable in free spins, the first pick is reused on
		// each following free spin. Any other spin clears it and picks anew.
		if (isFreeSpin && ConstantReelsDefinitions.machineHasConstantVariableInFreeSpins (machineTag)) {
			if (variableForFreeSpins == null) {
				variableForFreeSpins = getSymbolForVariable (machineTag, reelVariablesWeights);
			}
			
			symbolForVariable = variableForFreeSpins;
		} else {
			variableForFreeSpins = null;
			symbolForVariable = getSymbolForVariable (machineTag, reelVariablesWeights);
		}

		
		
		List<string> variableWeightStrings = ConstantReelsDefinitions.getVariableWeightStrings (machineTag);
		
		//if it's a mechine with a variable weight, don't modify if it's free spins

		Dictionary<int,string> changedReelsForVariables = new Dictionary<int, string>();
		
		if (symbolForVariable == null) {
			return;
		}
		
		// Outside free spins, if the picked symbol is listed in the variable weight strings, each
		// reel that has its own weights draws a separate symbol that overrides the shared pick.
		if (!isFreeSpin && variableWeightStrings != null && variableWeightStrings.Contains(symbolForVariable)) {
			for (int i = 0; i < reelArray.Length; i++) {
				int[] weightForReelVariable = ConstantReelsDefinitions.getReelWeightsForVariable(machineTag, symbolForVariable, i);
				if (weightForReelVariable != null) {
					changedReelsForVariables[i] = getSymbolForVariable(machineTag, weightForReelVariable);
				}
			}
		}
		
		for (int i = 0; i < reelArray.Length; i++) {
			for (int j = 0; j < reelArray[i].Length; j++) {
				if (reelArray[i][j].Equals("VARIABLE")) {
					if (changedReelsForVariables.Count > 0 && changedReelsForVariables.ContainsKey(i)) {
						reelArray[i][j] = changedReelsForVariables[i];
					} else {
						reelArray[i][j] = symbolForVariable;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same weighted draw as getSymbolForVariable but returns the stop index. With uniform weights
	/// each stop on the reel is equally likely, and 0 is the fallback.
	/// </summary>
	private int getReelPositionAccordingToWeight (int reelNumber)
	{
		int weightSum = 0;
		for (int i = 0; i < reelWeights[reelNumber].Length; i++) {
			weightSum += reelWeights [reelNumber] [i];
		}
		int randomInt = UnityEngine.Random.Range (1, weightSum + 1);
		for (int i = 0; i < reelWeights[reelNumber].Length; i++) {
			randomInt -= reelWeights [reelNumber] [i];
			if (randomInt <= 0) {
				return i;
			}
		}
		return 0;
	}

	public void setWeightArrayUniform ()
	{
		this.reelWeights = new int[this.reelArray.Length][];
		for (int i = 0; i < this.reelArray.Length; i++) {
			this.reelWeights [i] = new int[this.reelArray [i].Length];
			for (int k = 0; k < this.reelArray [i].Length; k++) {
				this.reelWeights [i] [k] = 1;
			}
		}
	}

	public void SetConstantReelsDefinitionsByTag (string Tag)
	{
		// Tag only matters for the static lookup; an IConstantReel always supplies its normal
		// reels.
		if (constantReel == null) {
			this.reelArray = ConstantReelsDefinitions.getConstantReelsDefinitions (Tag);
		} else {
			this.reelArray = constantReel.getConstantReelsDefinitions ();
		}
		setWeightArrayUniform ();
	}

	public void resetReelToOriginalReel() {
		SetConstantReelsDefinitionsByTag(this.machineTag);
	}
}
