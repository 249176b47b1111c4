using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Put on a reel's first result cell to give the items of the list their odds on that reel's
	/// spinning strip (SymbolPopulationOddsReelSystem).
	/// </summary>
	public class SymbolPopulationOddsSymbolData : ISideExperienceSymbolData
	{
		public SymbolPopulationOddsSymbolData(List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> populationOdds)
		{
			this.populationOdds = populationOdds;
		}

		public List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> populationOdds { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.SYMBOL_POPULATION_ODDS_DATA; } }
	}
}
