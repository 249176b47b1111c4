/*
 * Before symbols are generated, raises by 3 the odds of the reel symbol named in the first
 * odds-table side experience of the first result; the population hook does nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class OddsTableChangeForFreeSpinsReelSystem : ISideExperienceReelSystem
	{
		private MachineSettings m_MachineSettings;

		public OddsTableChangeForFreeSpinsReelSystem(MachineSettings machineSettings)
		{
			m_MachineSettings = machineSettings;
		}

		public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
		{
			// Only results[0] is read, so results must not be empty, and the loop stops at the
			// first odds-table entry. Every dimension whose identifier matches gains 3 odds, for
			// example 5 becomes 8.
			ResultSymbolData resultSymbolData = results[0];
			for	(int i = 0; i < resultSymbolData.sideExperiences.Count ; i++)
			{
				if (resultSymbolData.sideExperiences[i].type == SideExperienceDataType.ODDS_TABLE_CHANGE_DATA)
				{
					string oddsTableSymbol = ((OddsTableChangeForFreeSpinsSymbolData)resultSymbolData.sideExperiences[i]).pickedTable.reelSymbol;
					foreach (SymbolDimensions dimension in symbolDimensions)
					{
						if(dimension.itemIdentifier == oddsTableSymbol)
						{
							dimension.odds += 3;
						}
					}
					break;
				}
			}
		}

		public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings)
		{
		}	
	}
}
