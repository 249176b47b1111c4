/*
 * Looks up the match-any symbol data attached to the spin result and wraps it in a
 * MatchAnySideExperienceWin, which is shown before the lines. When no data is found it returns
 * null. The other hooks show nothing and leave spin-end lines enabled.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the wilds that landed on the cells this spin.
	/// </summary>
	public class MatchAnySideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<MatchAnySideExperienceSymbolData> symbolsData = SideExperienceDataFinder.getSymbolsData<MatchAnySideExperienceSymbolData>(spinResult, SideExperienceDataType.MATCH_ANY_EXPERIENCE);
			if (symbolsData.Count == 0)
			{
				return null;
			}
			return new MatchAnySideExperienceWin(symbolsData);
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
