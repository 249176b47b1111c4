/*
 * Changes the generation odds of stacked symbols when the side experience has chosen a symbol. It
 * reads the chosen symbol and its odds value from the first result symbol's side-experience data,
 * and applies them to stacks of height 2 to 7 of that symbol.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class SymbolOddsScatterChangeReelSystem : ISideExperienceReelSystem
    {
		public SymbolOddsScatterChangeReelSystem(string machineTag, MachineSettings machineSettings, ReelSystem reelSystem)
		{
		}

        public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
        {
            // Throws if results is empty; only the first entry's side-experience data is read.
            ResultSymbolData wild = results[0];

            // A value of -1 means no matching entry was found, and in that case no dimension is
            // changed.
            int symbolIdentifier = -1;
            int oddsIncreaseForSymbol = -1;

            for (int i = 0; i < wild.sideExperiences.Count; i++)
            {
                if (wild.sideExperiences[i].type == SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE)
                {
                    symbolIdentifier = ((SymbolOddsScatterChangeSideExperienceSymbolData) wild.sideExperiences[i]).ChosenSymbol;
                    oddsIncreaseForSymbol = ((SymbolOddsScatterChangeSideExperienceSymbolData) wild.sideExperiences[i]).OddsIncreaseForSymbol;
                    break;
                }
            }
            
            
            if (symbolIdentifier != -1)
            {
                for (int i = 0; i < symbolDimensions.Count; i++)
                {
                    bool isStackHeight = symbolDimensions[i].height >= 2 && symbolDimensions[i].height <= 7;
                    bool isSymbol = (int)symbolDimensions[i].symbolIdentifier == symbolIdentifier;
                    
                    if (isSymbol && symbolDimensions[i].isStack && isStackHeight)
                    {
                        // Integer division by 10: an increase of 45 gives odds of 4, and any value
                        // below 10 gives 0.
                        symbolDimensions[i].odds = oddsIncreaseForSymbol / 10;
                    }
                }
            }
        }

        public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings)
        {
        }
    }
}
