/*
 * Tells the spin director when to show expanded wilds. It does so only before the lines, and only
 * when the spin result carries a WildExpandedSideExperienceResultData. The other positions never
 * produce a win, nothing is added to other wins, and the end-of-spin lines stay enabled.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the columns the wilds expanded over this spin.
	/// </summary>
	public class WildExpandedSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			// The result data is the gate: symbol data without it gives no win.
			if (SideExperienceDataFinder.getResultData<WildExpandedSideExperienceResultData>(spinResult, SideExperienceDataType.EXPANDED_WILD_EXPERIENCE) == null)
			{
				return null;
			}
			return new WildExpandedSideExperienceWin(SideExperienceDataFinder.getSymbolsData<WildExpandedSideExperienceSymbolData>(spinResult, SideExperienceDataType.EXPANDED_WILD_EXPERIENCE));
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
