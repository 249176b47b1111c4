using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// On a reel whose result turned wild through the on reels wild experience, wilds are weighted as
	/// heavily as all other symbols together in the filler strip, so the reel spins in full of wilds.
	/// </summary>
	public class OnReelsWildReelSystem : ISideExperienceReelSystem
	{
		public OnReelsWildReelSystem(string machineTag, MachineSettings machineSettings, ReelSystem reelSystem)
		{
		}

		public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
		{
			if (results.Length == 0 || !results[0].sideExperiences.Exists(data => data.type == SideExperienceDataType.ON_REELS_WILD)) { return; }
			int otherOdds = 0;
			foreach (SymbolDimensions dimensions in symbolDimensions)
			{
				if (!dimensions.IsOfType(OddsData.SYMBOLS.WILD)) { otherOdds += dimensions.odds; }
			}
			foreach (SymbolDimensions dimensions in symbolDimensions)
			{
				if (dimensions.IsOfType(OddsData.SYMBOLS.WILD)) { dimensions.odds = System.Math.Max(dimensions.odds, otherOdds); }
			}
		}

		public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings)
		{
		}
	}
}
