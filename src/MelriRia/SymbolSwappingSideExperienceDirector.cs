/*
 * Collects, from every symbol in a spin's result set, the swap data that the side experience
 * attached. It wraps that data in a SymbolSwappingSideExperienceWin, which is offered before line
 * wins are shown. The remaining hooks return null or false, or do nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class SymbolSwappingSideExperienceDirector : ISideExperienceDirector
	{
		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}
		
		public void addExperienceDataToWin (ISpinResult spinResult, IWin win) {
			
		}
		
		/// <summary>
		/// Returns null when no symbol carries swap data, so no win is shown. The win amount comes
		/// from spinResult.sideExperincesWins, and the data is gathered in the order the symbols
		/// list gives.
		/// </summary>
		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult) {
			List<ResultSymbolData> symbolData = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			List<SymbolSwappingSideExperienceSymbolData> swapSymbolsData = new List<SymbolSwappingSideExperienceSymbolData>();
			
			foreach (ResultSymbolData currentSymData in symbolData) {
				foreach (ISideExperienceSymbolData currentSymSideExpData in currentSymData.sideExperiences) {
					if (currentSymSideExpData.type == SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE) {
						SymbolSwappingSideExperienceSymbolData currentSwapSymbolData = (SymbolSwappingSideExperienceSymbolData)currentSymSideExpData;
						
						swapSymbolsData.Add(currentSwapSymbolData);
					}
				}
			}
			
			if (swapSymbolsData.Count > 0) {
				return new SymbolSwappingSideExperienceWin(spinResult.sideExperincesWins, swapSymbolsData);
			}
			
			return null;
		}
		
		public IWin getExperienceWinAfterLines (ISpinResult spinResult) {
			return null;
		}
		
		public IWin getExperienceWinForPosition (ISpinResult spinResult, SideExperienceWinPosition winPosition) {
			return null;
		}
	}
}
