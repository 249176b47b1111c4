/*
 * Collects the cells that the all ways wild changed on this spin into one win, shown before the
 * line wins. Its other hooks return null or false, so nothing is added after the lines or at other
 * positions.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the reel that turned wild this spin.
	/// </summary>
	public class AllwaysWildSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<AllWaysWildSideExperienceSymbolData> symbolsData = SideExperienceDataFinder.getSymbolsData<AllWaysWildSideExperienceSymbolData>(spinResult, SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE);
			// A spin where no reel turned wild has no such cell data, so no win is shown.
			if (symbolsData.Count == 0)
			{
				return null;
			}
			return new AllwaysWildSideExperienceWin(symbolsData);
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
