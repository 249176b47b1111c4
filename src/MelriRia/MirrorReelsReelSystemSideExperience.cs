/*
 * Makes the last two reels mirror the first two: reel 4 gets reel 0's symbols and reel 3 gets reel
 * 1's. Symbols from reels 0 and 1 are cached as those reels are populated and written out when
 * reels 3 and 4 come up, so reels must be populated in ascending order. Reel 2 is left alone. Both
 * caches are cleared after reel 4, ready for the next spin.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Mirror reels reel system side experience. This class copies the symbols of the first two reels onto the last two reels.
	/// </summary>
	public class MirrorReelsReelSystemSideExperience : ISideExperienceReelSystem
	{

        /// <summary>
        /// These lists hold the source reels' Symbol objects themselves, which are read later for
        /// their dimensions and sprite name.
        /// </summary>
        List<Symbol> FirstReel = new List<Symbol>();
        List<Symbol> SecondReel = new List<Symbol>();
		
		public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
        {
		}

		public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings)
        {
            SymbolDimensions temp = null;
            List<string> symbolSpriteNames = null;

            if (reelIndex == 0)
            {
                foreach (Symbol sym in reelSymbolList)
                {
                    FirstReel.Add(sym);
                }
            }
            if (reelIndex == 1)
            {
                foreach (Symbol sym in reelSymbolList)
                {
                    SecondReel.Add(sym);
                }
            }

            if (reelIndex == 3)
            {
                // The target is indexed by the source count, so reel 3 must hold at least as many
                // symbols as reel 1 cached.
                for (int i = 0; i < SecondReel.Count; i++)
                {
                    temp = SecondReel[i].dimensions;
                    symbolSpriteNames = new List<string>() { SecondReel[i].spriteName };

                    reelSymbolList[i].setSymbol((int)temp.symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
                    reelSymbolList[i].setSymbol(temp);
                }
            }

            if (reelIndex == 4)
            {
                for (int i = 0; i < FirstReel.Count; i++)
                {
                    temp = FirstReel[i].dimensions;
                    symbolSpriteNames = new List<string>() { FirstReel[i].spriteName };

                    reelSymbolList[i].setSymbol((int)temp.symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
                    reelSymbolList[i].setSymbol(temp);
                }

                FirstReel.Clear();
                SecondReel.Clear();
            }
        }



    }
}
