/*
 * Gathers a spin's GENIE_SIDE_EXPERIENCE symbol records and, if there are any, returns a
 * GenieSideExperienceWin before the lines are shown. It yields no win at any other point.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the cells the genie turned wild this spin.
	/// </summary>
	public class GenieSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<GenieSideExperienceSymbolData> symbolsData = SideExperienceDataFinder.getSymbolsData<GenieSideExperienceSymbolData>(spinResult, SideExperienceDataType.GENIE_SIDE_EXPERIENCE);
			// A spin without a wish has no records, so it produces no win.
			if (symbolsData.Count == 0)
			{
				return null;
			}
			return new GenieSideExperienceWin(symbolsData);
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}
	}
}
