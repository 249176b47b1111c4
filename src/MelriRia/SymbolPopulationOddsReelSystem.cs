using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Sets how often items fill a reel's spinning strip: each item listed in the reel's
	/// SymbolPopulationOddsSymbolData gets the odds given there.
	/// </summary>
	public class SymbolPopulationOddsReelSystem : ISideExperienceReelSystem
	{
		public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
		{
			if (results == null || results.Length == 0 || results[0] == null)
			{
				return;
			}
			foreach (ISideExperienceSymbolData data in results[0].sideExperiences)
			{
				SymbolPopulationOddsSymbolData population = data as SymbolPopulationOddsSymbolData;
				if (population == null || population.populationOdds == null)
				{
					continue;
				}
				foreach (SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds entry in population.populationOdds)
				{
					foreach (SymbolDimensions dimension in symbolDimensions)
					{
						if (dimension.itemIdentifier == entry.itemIdentifier)
						{
							dimension.odds = entry.odds;
						}
					}
				}
			}
		}

		public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings)
		{
		}
	}
}
