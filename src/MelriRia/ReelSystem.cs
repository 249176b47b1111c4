/*
 * Owns the machine's reels and builds the symbol strips they scroll through. Construct finds the
 * Reel components, sizes one shared SymbolsPool, registers the side experiences the settings
 * enable and sorts the reels by reelNumber. showSymbols places a result set directly; for a spin,
 * loadSpin must store the result first, because populateAllStrips reads it to size each strip,
 * scatter-buildup extras included, and populateStrip fills pooled symbols around the current ones
 * from a logic strip of symbol dimensions before loading the new results. The side experiences can
 * change both the dimension list and the finished strip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelSystem : MonoBehaviour
	{
		private MachineTableDimensions machineDimensions;

		private MachineType machineType;

		private bool hasJackpot;

		private string resourceRequestTag;

		public static readonly int symbolsGeneratedPerFrame = 1;

		public List<Reel> reelsList = new List<Reel>();

		private SymbolsPool symbolsPool;

		private List<int> symbolOdds;

		/// <summary>
		/// Extra strip symbols per buildup reel; Construct replaces the default 12 with
		/// scatterAnticipationLength.
		/// </summary>
		private int scatterBuildupSymbolStartAddition = 12;

		/// <summary>
		/// -1 means no scatter buildup in the current spin; otherwise the reel where it starts,
		/// written as a side effect of getScatterSymbolAdditionBuildupAdditionForReel.
		/// </summary>
		private int scatterBuildupStartingReel = -1;

		private ISpinResult spinResult;

		/// <summary>
		/// Symbols the next load places; set by showSymbols and loadSpin, read by populateStrip.
		/// </summary>
		private SymbolsArray symbolsToLoad;

		private MachineSettings machineSettings;

		/// <summary>
		/// Hooks asked to change the generatable dimensions in populateLogicStrip and the assembled
		/// strip in populateStrip, in the order Construct added them.
		/// </summary>
		private List<ISideExperienceReelSystem> reelSystemSideExperiences = new List<ISideExperienceReelSystem>();

		private HeightConfiguration heightConfiguration;

		public int numberOfReels
		{
			get
			{
				return this.reelsList.Count;
			}
		}

		/// <summary>
		/// Taken from the first reel, so at least one reel must exist; symbolHeight and
		/// symbolHeightUnscaled work the same way.
		/// </summary>
		public float symbolWidth
		{
			get
			{
				return this.reelsList[0].getSymbolWidth();
			}
		}

		public int getPopulatedSymbolsForReel(int reelNumber)
		{
			// With a population override the configured count for the reel is returned as is, with
			// no scatter-buildup extras; otherwise it is the reel's own count plus those extras,
			// e.g. 20 plus 24 for two buildup reels of 12.
			if (this.machineSettings.SpecialEffects.reelPopulationOverrideValues.hasPopulationOverride)
			{
				int popOverrideValue = this.machineSettings.SpecialEffects.reelPopulationOverrideValues.reelsNumberOfSymbols[reelNumber];
				return popOverrideValue;
			}
			int amount = this.reelsList[reelNumber].getNumberOfPopulatedSymbols() + this.getScatterSymbolAdditionBuildupAdditionForReel(reelNumber);
			return amount;
		}

		public float symbolHeight
		{
			get
			{
				return this.reelsList[0].getSymbolHeight();
			}
		}

		public float symbolHeightUnscaled
		{
			get
			{
				return this.reelsList[0].getSymbolHeightUnscaled();
			}
		}

		/// <summary>
		/// The reel's current symbolList size, which populateStrip and populateLogicStrip treat as
		/// the result height.
		/// </summary>
		public int getNumOfSymbolsInReel(int reelIndex)
		{
			return this.reelsList[reelIndex].symbolList.Count;
		}

		public virtual void Construct(MachineSettings machineSettings, int machineID)
		{
			this.heightConfiguration = machineSettings.HEIGHT_CONFIGURATION;
			this.machineType = machineSettings.MACHINE_TYPE;
			this.resourceRequestTag = machineSettings.MACHINE_TAG;
			this.machineDimensions = machineSettings.GetMachineTableDimensions();
			this.hasJackpot = machineSettings.JACKPOT_CONFIGURATION.hasJackpot;
			this.symbolOdds = machineSettings.SYMBOL_ODDS_LIST;
			this.scatterBuildupSymbolStartAddition = machineSettings.data.scatterAnticipationLength;
			this.machineSettings = machineSettings;
			// Enabled side experiences are added in this fixed order, which is also the order
			// their hooks run.
			if (machineSettings.data.sideExperiencesConfiguration.hasSymbolOddsScatterChangeSideExperience)
			{
				this.reelSystemSideExperiences.Add(new SymbolOddsScatterChangeReelSystem(machineSettings.MACHINE_TAG, machineSettings, this));
			}
			if (machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience)
			{
				this.reelSystemSideExperiences.Add(new OnReelsWildReelSystem(machineSettings.MACHINE_TAG, machineSettings, this));
			}
			if (machineSettings.data.sideExperiencesConfiguration.hasOddsTableCangeForFreeSpinsExperience)
			{
				this.reelSystemSideExperiences.Add(new OddsTableChangeForFreeSpinsReelSystem(machineSettings));
			}
			if (machineSettings.data.sideExperiencesConfiguration.symbolPopulationOddsSideExperienceConfiguration.hasSymbolPopulationOddsSideExperience)
			{
				this.reelSystemSideExperiences.Add(new SymbolPopulationOddsReelSystem());
			}
			if (machineSettings.data.sideExperiencesConfiguration.mirrorReelsConfiguration.hasMirrorReelsExperience)
			{
				this.reelSystemSideExperiences.Add(new MirrorReelsReelSystemSideExperience());
			}
			Reel[] reelsGameObject = null;
			// When any IDScript exists under the root, reels come only from the one whose
			// itemIdentifier equals machineID (the last match if several), and if none matches
			// reelsGameObject stays null; without IDScripts every Reel under the root is used.
			IDScript[] idScriptComponents = base.transform.root.GetComponentsInChildren<IDScript>();
			if (idScriptComponents.Length > 0)
			{
				IDScript[] array = idScriptComponents;
				for (int i = 0; i < array.Length; i++)
				{
					IDScript IDScript = array[i];
					if (IDScript.itemIdentifier == machineID)
					{
						reelsGameObject = IDScript.gameObject.GetComponentsInChildren<Reel>();
					}
				}
			}
			else
			{
				reelsGameObject = base.transform.root.GetComponentsInChildren<Reel>();
			}
			int totalAddedSymbolsInMachine = 0;
			// Pool capacity is rows plus populated symbols for each of the first numOfColumns
			// reels, so at least that many reels are required; e.g. 5 columns, 3 rows and 20
			// populated symbols each give 5 × 23 = 115.
			for (int n = 0; n < this.machineDimensions.numOfColumns; n++)
			{
				int numOfMeta = reelsGameObject[n].getNumberOfPopulatedSymbols();
				totalAddedSymbolsInMachine += this.machineDimensions.numOfRows + numOfMeta;
			}
			// Every reel is handed this one pool, so all strips draw from and return to it.
			symbolsPool = base.gameObject.AddComponent<SymbolsPool>();
			symbolsPool.Construct(resourceRequestTag, totalAddedSymbolsInMachine);
			for (int j = 0; j < reelsGameObject.Length; j++)
			{
				this.reelsList.Add(reelsGameObject[j]);
				reelsGameObject[j].setSymbolsPool(this.symbolsPool);
				reelsGameObject[j].setMachineSettings(machineSettings);
			}
			this.machineDimensions = machineSettings.GetMachineTableDimensions();
			// GetComponentsInChildren gives no reelNumber order; sorting ascending makes list
			// positions follow reel numbers, which every index lookup here relies on.
			reelsList.Sort((Reel firstValue, Reel secondValue) => {
				return firstValue.reelNumber - secondValue.reelNumber;
			});
		}

		public void showSymbols(SymbolsArray symbolsToShow)
		{
			this.symbolsToLoad = symbolsToShow;
			for (int i = 0; i < this.machineDimensions.numOfColumns; i++)
			{
				Reel currentReel = this.reelsList[i];
				Reel previousReel = null;
				// Every reel after the first gets its left neighbour, as in populateStrip.
				if (0 < i)
				{
					previousReel = this.reelsList[i - 1];
				}
				// resultSymbols is indexed by column, so it needs numOfColumns entries.
				currentReel.loadResultSymbols(this.symbolsToLoad.resultSymbols[i], previousReel);
				currentReel.setTallOnStart(previousReel);
			}
			if (this.machineSettings.data.specialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopInResult)
			{
				// Symbols of any listed oversized type move toward negative z by the pop distance;
				// the break moves a symbol once even if it matches several identifiers.
				foreach (Reel currentReel2 in this.reelsList)
				{
					foreach (Symbol currentSymbol in currentReel2.symbolList)
					{
						OddsData.SYMBOLS[] overSizedSymbolsIdentifiers = this.machineSettings.data.specialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsIdentifiers;
						for (int j = 0; j < overSizedSymbolsIdentifiers.Length; j++)
						{
							OddsData.SYMBOLS poppedSymbolsType = overSizedSymbolsIdentifiers[j];
							if (currentSymbol.dimensions.IsOfType(poppedSymbolsType))
							{
								currentSymbol.transform.position += new Vector3(0f, 0f, -this.machineSettings.data.specialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopDistance);
								break;
							}
						}
					}
				}
			}
		}

		public void loadSpin(ISpinResult spinResult)
		{
			// Must run before populateAllStrips: the strip fill reads symbolsToLoad and the
			// scatter-buildup count reads spinResult.buildUpSymbolPerReel.
			this.symbolsToLoad = spinResult.resultSet.actualSymbolsArray;
			this.spinResult = spinResult;
		}

		public Symbol InstantiateSymbol(string resourceRequestTag)
		{
			return this.symbolsPool.InstantiateSymbol(resourceRequestTag);
		}

		public void DestroySymbol(GameObject symbolObject)
		{
			this.symbolsPool.DestroySymbol(symbolObject);
		}

		public int getScatterBuildupStartingReel()
		{
			return this.scatterBuildupStartingReel;
		}

		/// <summary>
		/// Reels 0 and 1 never get extras. For a later reel it sums buildUpSymbolPerReel over the
		/// reels before it and takes the first reel whose running sum reaches
		/// scattersNeededForBuildup; each reel in reelsToShowScatterBuildupOn after that reel and
		/// up to this one adds scatterBuildupSymbolStartAddition.
		/// </summary>
		private int getScatterSymbolAdditionBuildupAdditionForReel(int reelIndex)
		{
			if (!this.machineSettings.HAS_SCATTER_BUILD_UP)
			{
				return 0;
			}
			int numOfReelToStart;
			if (reelIndex == 0 || reelIndex == 1)
			{
				numOfReelToStart = 0;
			}
			else
			{
				int reelNumToStartBuildup = -1;
				int sumOfScatter = 0;
				for (int i = 0; i < reelIndex; i++)
				{
					sumOfScatter += this.spinResult.buildUpSymbolPerReel[i];
					if (reelNumToStartBuildup == -1)
					{
						bool scatterBuildUpStarted = sumOfScatter >= this.machineSettings.data.scatterBuildupConfiguration.scattersNeededForBuildup;
						if (scatterBuildUpStarted)
						{
							reelNumToStartBuildup = i;
							break;
						}
					}
				}
				// No reel reached the threshold (-1), or reel 0 alone did, so no extras and
				// scatterBuildupStartingReel is left as it was.
				if (reelNumToStartBuildup < 1)
				{
					return 0;
				}
				int numOfReelBuildups = 0;
				this.scatterBuildupStartingReel = reelNumToStartBuildup + 1;
				foreach (int reelIndexToShowScatterBuildupOn in this.machineSettings.data.scatterBuildupConfiguration.reelsToShowScatterBuildupOn)
				{
					if (reelNumToStartBuildup < reelIndexToShowScatterBuildupOn && reelIndexToShowScatterBuildupOn <= reelIndex)
					{
						numOfReelBuildups++;
					}
				}
				// Example: 2 scatters needed, per-reel counts 1,1,0,1, listed reels 2,3,4 and an
				// addition of 12: for reel 4 the sum reaches 2 at reel 1, reels 2, 3 and 4
				// qualify, giving 36, and the starting reel becomes 2.
				numOfReelToStart = numOfReelBuildups * this.scatterBuildupSymbolStartAddition;
			}
			return numOfReelToStart;
		}

		public virtual void populateAllStrips()
		{
			// Cleared first because it is written only when a buildup is found, so the previous
			// spin's value would otherwise remain.
			this.scatterBuildupStartingReel = -1;
			for (int reelIndex = 0; reelIndex < this.reelsList.Count; reelIndex++)
			{
				this.populateStrip(reelIndex, this.getPopulatedSymbolsForReel(reelIndex));
			}
		}

		public void resetScatterBuildupStartingReel()
		{
			this.scatterBuildupStartingReel = -1;
		}

		/// <summary>
		/// stripList is assembled from the top: generated symbols above, the current symbols,
		/// generated filler, previousSymbolsAboveResult, then pooled copies of the current symbols
		/// at the base. With numOfAddedSymbols 0 only the new results are loaded.
		/// </summary>
		public virtual void populateStrip(int stripIndex, int numOfAddedSymbols)
		{
			Reel currentReel = this.reelsList[stripIndex];
			// Runs before positionToAdd and the symbol height are read so both reflect any
			// recalculation.
			if (currentReel.shouldRecalculateReelDefinitions(stripIndex))
			{
				currentReel.calculateReelDefinitions();
			}
			Reel previousReel = null;
			if (0 < stripIndex)
			{
				previousReel = this.reelsList[stripIndex - 1];
			}
			int numOfSymbolsInMachine = this.getNumOfSymbolsInReel(stripIndex);
			ResultSymbolData[] resultSymbolData = this.symbolsToLoad.resultSymbols[stripIndex];
			Vector3 basePos = currentReel.positionToAdd;
			float symbolHeight = currentReel.getSymbolHeight();
			if (numOfAddedSymbols != 0)
			{
				// Top extras are the tallest symbol height minus one, at least one, room for the
				// rest of a tall symbol cut off above the results; a max height of 3 gives 2.
				int numOfAddedSymbolsTop = this.heightConfiguration.getMaxSymbolHeight() - 1;
				if (numOfAddedSymbolsTop < 1)
				{
					numOfAddedSymbolsTop = 1;
				}
				// Bottom filler is what remains after the current and previous-above symbols, e.g.
				// 10 added, 3 current and 1 previous give 6.
				int numOfAddedSymbolsBottom = numOfAddedSymbols - currentReel.symbolList.Count - currentReel.previousSymbolsAboveResult.Count;
				SymbolDimensions[] logicStrip = this.populateLogicStrip(stripIndex, numOfAddedSymbolsBottom, numOfAddedSymbolsTop, resultSymbolData);
				for (int i = 0; i < numOfAddedSymbolsTop; i++)
				{
					Symbol newSymbol = this.symbolsPool.InstantiateSymbol(this.resourceRequestTag);
					GameObject symbolGameObject = newSymbol.gameObject;
					// Top extras go highest: with 10 added, 3 current and 2 top, i = 0 sits 14
					// symbol heights above base and i = 1 at 13.
					int numTimesToPos = numOfAddedSymbols + numOfSymbolsInMachine + numOfAddedSymbolsTop - i - 1;
					symbolGameObject.transform.position = new Vector3(basePos.x, basePos.y + symbolHeight * (float)numTimesToPos, basePos.z);
					symbolGameObject.transform.parent = currentReel.transform;
					symbolGameObject.transform.localScale = Vector3.one;
					SymbolDimensions symbolDimensions = logicStrip[i];
					List<string> initialSymbolSprite = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(symbolDimensions.symbolIdentifier, symbolDimensions.itemIdentifier);
					newSymbol.setSymbol((int)symbolDimensions.symbolIdentifier, initialSymbolSprite, this.machineSettings.HEIGHT_CONFIGURATION);
					newSymbol.setSymbol(symbolDimensions);
					// Top extras are tracked in symbolsAboveStrip as well as stripList.
					currentReel.symbolsAboveStrip.Add(newSymbol);
					currentReel.stripList.Add(newSymbol);
				}
				for (int j = 0; j < currentReel.symbolList.Count; j++)
				{
					currentReel.stripList.Add(currentReel.symbolList[j]);
				}
				for (int k = 0; k < numOfAddedSymbolsBottom; k++)
				{
					Symbol newSymbol = this.symbolsPool.InstantiateSymbol(this.resourceRequestTag);
					GameObject symbolGameObject = newSymbol.gameObject;
					// Filler runs from numOfAddedSymbols - 1 down, e.g. heights 9 to 4 for six
					// symbols with 10 added.
					int numTimesToPos = numOfAddedSymbols - k - 1;
					symbolGameObject.transform.position = new Vector3(basePos.x, basePos.y + symbolHeight * (float)numTimesToPos, basePos.z);
					symbolGameObject.transform.parent = currentReel.transform;
					symbolGameObject.transform.localScale = Vector3.one;
					// The logic strip is laid out as top extras, result slots, then bottom filler,
					// so filler k comes after the result slots.
					int indexInLogicStrip = numOfAddedSymbolsTop + currentReel.symbolList.Count + k;
					SymbolDimensions symbolDimensions = logicStrip[indexInLogicStrip];
					List<string> initialSymbolSprite = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(symbolDimensions.symbolIdentifier, symbolDimensions.itemIdentifier);
					newSymbol.setSymbol((int)symbolDimensions.symbolIdentifier, initialSymbolSprite, this.machineSettings.HEIGHT_CONFIGURATION);
					newSymbol.setSymbol(symbolDimensions);
					currentReel.stripList.Add(newSymbol);
				}
				for (int i = 0; i < currentReel.previousSymbolsAboveResult.Count; i++)
				{
					currentReel.stripList.Add(currentReel.previousSymbolsAboveResult[i]);
				}
				for (int j = 0; j < currentReel.symbolList.Count; j++)
				{
					// Copies of the current symbols take their places at the base, keeping each
					// one's z, sprite name and dimensions; an animated symbol and its
					// AnimationGameObject are handed to the copy as well.
					Symbol newSymbol = this.symbolsPool.InstantiateSymbol(this.resourceRequestTag);
					GameObject symbolGameObject = newSymbol.gameObject;
					int numTimesToPos = currentReel.symbolList.Count - j - 1;
					symbolGameObject.transform.position = new Vector3(basePos.x, basePos.y + symbolHeight * (float)numTimesToPos, currentReel.symbolList[j].transform.position.z);
					symbolGameObject.transform.parent = currentReel.transform;
					symbolGameObject.transform.localScale = Vector3.one;
					SymbolDimensions symbolDimensions = currentReel.symbolList[j].dimensions;
					List<string> initialSymbolSprite = new List<string>
					{
						currentReel.symbolList[j].spriteName
					};
					newSymbol.setSymbol((int)symbolDimensions.symbolIdentifier, initialSymbolSprite, this.machineSettings.HEIGHT_CONFIGURATION);
					newSymbol.setSymbol(symbolDimensions);
					if (currentReel.symbolList[j].animatedSymbol != null)
					{
						newSymbol.setAnimatedSymbol(currentReel.symbolList[j].animatedSymbol);
						GameObject animationGameObject = currentReel.symbolList[j].animatedSymbol.AnimationGameObject;
						newSymbol.animatedSymbol.AnimationGameObject = animationGameObject;
					}
					currentReel.stripList.Add(newSymbol);
				}
				foreach (ISideExperienceReelSystem sideExperience in this.reelSystemSideExperiences)
				{
					// Side experiences see the fully assembled strip before the new results are
					// loaded.
					sideExperience.ModifyPopulationBeforeResultPopulation(stripIndex, currentReel.stripList, this.machineSettings);
				}
				for (int i = 0; i < numOfSymbolsInMachine; i++)
				{
					Symbol newSymbol = currentReel.symbolList[i];
					// The current symbols then move up by the added count, e.g. 10 heights,
					// leaving the base to the copies.
					newSymbol.gameObject.transform.position += new Vector3(0f, symbolHeight * (float)numOfAddedSymbols, 0f);
				}
			}
			currentReel.loadResultSymbols(resultSymbolData, previousReel);
		}

		/// <summary>
		/// Tall result symbols cut off at either edge of the results are completed first, and
		/// remaining slots get random symbols whose height is limited to the slots left.
		/// </summary>
		public SymbolDimensions[] populateLogicStrip(int stripIndex, int numOfAddedSymbolsBottom, int numOfAddedSymbolsTop, ResultSymbolData[] results)
		{
			List<SymbolDimensions> reelGeneratableDimensionsList = new List<SymbolDimensions>();
			// New SymbolDimensions are built from each configured entry, and this list, not the
			// configuration, is what side experiences may change before the random picks.
			foreach (SymbolDimensions dimension in this.heightConfiguration.getFullSymbolDimensionList().Values)
			{
				SymbolDimensions clonedDimension = new SymbolDimensions(dimension);
				reelGeneratableDimensionsList.Add(clonedDimension);
			}
			foreach (ISideExperienceReelSystem sideExperience in this.reelSystemSideExperiences)
			{
				sideExperience.ModifySymbolDimensionsBeforeGeneration(reelGeneratableDimensionsList, results);
			}
			int BOTTOM_OFFSET = numOfAddedSymbolsTop;
			int resultLenght = this.getNumOfSymbolsInReel(stripIndex);
			int lenghtOfSymbolDimensions = resultLenght + numOfAddedSymbolsBottom + numOfAddedSymbolsTop;
			SymbolDimensions[] logicStrip = new SymbolDimensions[lenghtOfSymbolDimensions];
			// results needs at least resultLenght entries, each looked up by itemIdentifier; the
			// passes below compare these entries by reference to tell one symbol from the next.
			for (int i = 0; i < resultLenght; i++)
			{
				SymbolDimensions result = this.heightConfiguration.getSymbolDimensionByItemId(results[i].itemIdentifier);
				int indexToAdd = BOTTOM_OFFSET + i;
				logicStrip[indexToAdd] = result;
			}
			int numOfSymbolsСloserToTopOfCurrentResult = 0;
			SymbolDimensions currentSymbolAboveResult = null;
			int symbolHeightCounterTop = 0;
			// Downward pass: a symbol of height h starting in the results claims up to h-1
			// following empty slots at the start of the filler, and repeats of the same entry
			// don't reset the count, so a tall symbol fully shown adds nothing; a height-3 symbol
			// only in the last result slot fills the next two.
			for (int j = 0; j < lenghtOfSymbolDimensions; j++)
			{
				SymbolDimensions symbolDimension = logicStrip[j];
				if (symbolDimension != currentSymbolAboveResult && symbolDimension != null)
				{
					currentSymbolAboveResult = symbolDimension;
					symbolHeightCounterTop = currentSymbolAboveResult.height;
				}
				if (logicStrip[j] == null && 0 < symbolHeightCounterTop)
				{
					logicStrip[j] = currentSymbolAboveResult;
					numOfSymbolsСloserToTopOfCurrentResult++;
				}
				symbolHeightCounterTop--;
			}
			int numOfSymbolsСloserToBottomOfCurrentResult = 0;
			SymbolDimensions currentSymbolBelowResult = null;
			int symbolHeightCounterBottom = 0;
			int bottomOfCurrentResult = BOTTOM_OFFSET + results.Length - 1;
			// Upward pass from the last result slot: a symbol claims empty slots above it for the
			// rest of its height, restarting when the entry changes or its count runs out, and a
			// stacking symbol fills every empty slot above it; a height-3 symbol only in the first
			// result slot with two top extras fills both.
			for (int j2 = bottomOfCurrentResult; j2 >= 0; j2--)
			{
				SymbolDimensions symbolDimension2 = logicStrip[j2];
				if ((symbolDimension2 != currentSymbolBelowResult || symbolHeightCounterBottom == 0) && symbolDimension2 != null)
				{
					currentSymbolBelowResult = symbolDimension2;
					symbolHeightCounterBottom = currentSymbolBelowResult.height;
				}
				if (logicStrip[j2] == null && 0 < symbolHeightCounterBottom)
				{
					logicStrip[j2] = currentSymbolBelowResult;
					numOfSymbolsСloserToBottomOfCurrentResult++;
				}
				else if (logicStrip[j2] == null && currentSymbolBelowResult != null && currentSymbolBelowResult.isStack)
				{
					logicStrip[j2] = currentSymbolBelowResult;
					numOfSymbolsСloserToBottomOfCurrentResult++;
				}
				symbolHeightCounterBottom--;
			}
			// Slots claimed by the downward pass are skipped, so random filler starts right after
			// them; a negative count leaves the loop unrun.
			int expectedSymbolsBottom = numOfAddedSymbolsBottom - numOfSymbolsСloserToTopOfCurrentResult;
			int tallSymbolBottomCounter = 0;
			SymbolDimensions tallSymbolBottom = null;
			for (int l = 0; l < expectedSymbolsBottom; l++)
			{
				int artificialStripIndex = l + BOTTOM_OFFSET + resultLenght + numOfSymbolsСloserToTopOfCurrentResult;
				if (tallSymbolBottomCounter == 0)
				{
					int remainingHeight = expectedSymbolsBottom - l;
					if (remainingHeight == 0)
					{
						remainingHeight = 1;
					}
					// The slots left are passed as the height limit and the pick repeats for its
					// height until its counter or the loop ends; e.g. 5 slots with a height-3 pick
					// fill 3 and leave 2 for the next pick.
					tallSymbolBottom = Symbol.getRandomSymbolWithMaxHeight(stripIndex, remainingHeight, reelGeneratableDimensionsList);
					tallSymbolBottomCounter = tallSymbolBottom.height;
				}
				logicStrip[artificialStripIndex] = tallSymbolBottom;
				tallSymbolBottomCounter--;
			}
			// Slots claimed by the upward pass sit just above the results, so random picks fill
			// from index 0 only the slots still free.
			int expectedSymbolsTop = numOfAddedSymbolsTop - numOfSymbolsСloserToBottomOfCurrentResult;
			int tallSymbolTopCounter = 0;
			for (int i = 0; i < expectedSymbolsTop; i++)
			{
				int artificialTopStripIndex = i;
				if (tallSymbolTopCounter == 0)
				{
					int remainingHeight = expectedSymbolsTop - i;
					if (remainingHeight == 0)
					{
						remainingHeight = 1;
					}
					tallSymbolBottom = Symbol.getRandomSymbolWithMaxHeight(stripIndex, remainingHeight, reelGeneratableDimensionsList);
					tallSymbolTopCounter = tallSymbolBottom.height;
				}
				logicStrip[artificialTopStripIndex] = tallSymbolBottom;
				tallSymbolTopCounter--;
			}
			return logicStrip;
		}

		public void resetCollection()
		{
			for (int i = 0; i < this.reelsList.Count; i++)
			{
				this.reelsList[i].resetStrip();
			}
		}

		public void removeSymbolsBelowCollection()
		{
		}

		/// <summary>
		/// x is the position in the sorted reelsList and y an index into that reel's symbolList.
		/// </summary>
		public Symbol getSymbol(int x, int y)
		{
			return this.reelsList[x].symbolList[y];
		}

		public void StopAllReels()
		{
			foreach (Reel reel in this.reelsList)
			{
			}
		}

		public void ResetReelsPosition()
		{
			foreach (Reel reel in this.reelsList)
			{
				reel.resetPositions();
			}
		}

		/// <summary>
		/// Returns whichever array showSymbols or loadSpin set last.
		/// </summary>
		public SymbolsArray GetsymbolsToLoad()
		{
			return this.symbolsToLoad;
		}
	}
}
