/*
 * Builds a raccoon hood side-experience win before lines are displayed, using the spin's result
 * set. It takes the first side-experience result entry of the raccoon hood type and every symbol
 * data entry of that type. Every other director hook returns null or false or does nothing, so
 * this experience is offered only before line display.
 */
using System.Collections.Generic;

namespace MelriRia {
	public sealed class RaccoonHoodSideExperienceDirector : ISideExperienceDirector {
		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult) {
			var resultData = spinResult.resultSet.GetSideExperiencesResultData().Find(x => x.type == SideExperienceDataType.RACCOONHOOD_DATA) as RaccoonHoodSideExperienceResultData;
			var symbolsDataGeneric = spinResult.resultSet.GetSideExperienceSymbolData().FindAll(x => x.type == SideExperienceDataType.RACCOONHOOD_DATA);
			var symbolsData = new List<RaccoonHoodSideExperienceSymbolData>();
			if (symbolsDataGeneric != null) {
				foreach (ISideExperienceSymbolData element in symbolsDataGeneric) {
					// Each matched entry is cast to the raccoon hood symbol type, and FindAll
					// keeps the result set's order.
					symbolsData.Add((RaccoonHoodSideExperienceSymbolData)element);
				}
			}
			var win = new RaccoonHoodSideExperienceWin	();
			win.RaccoonResultData = resultData;
			win.SymbolsDataList = symbolsData;

			// The win is returned only when both properties read back non-null; otherwise the
			// caller gets null and has nothing to display.
			if (win.RaccoonResultData != null && win.SymbolsDataList != null) {
				return win;
			}

			return null;
		}

		public IWin getExperienceWinAfterLines (ISpinResult spinResult) {
			return null;
		}

		public IWin getExperienceWinForPosition (ISpinResult spinResult, SideExperienceWinPosition winPosition) {
			return null;
		}

		public void addExperienceDataToWin (ISpinResult spinResult, IWin win) {
			
		}

		public bool disableSpinEndLines(ISpinResult spinResult) {
			return false;
		}
	}
}
