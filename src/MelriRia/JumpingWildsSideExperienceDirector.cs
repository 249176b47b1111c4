/*
 * Wraps the spin's jumping-wilds symbol data in a zero-pay win shown before the pay lines. The
 * other hooks add nothing: no win after lines or at a position, and the spin-end lines stay
 * enabled.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the cells the jumping wilds landed on this spin.
	/// </summary>
	public class JumpingWildsSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<JumpingWildsSideExperienceSymbolData> symbolsData = SideExperienceDataFinder.getSymbolsData<JumpingWildsSideExperienceSymbolData>(spinResult, SideExperienceDataType.JUMPING_WILDS_EXPERIENCE);
			// No jumping-wilds data means nothing landed, and null tells the caller there is
			// nothing to show.
			if (symbolsData.Count == 0)
			{
				return null;
			}
			return new JumpingWildsSideExperienceWin(symbolsData);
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
