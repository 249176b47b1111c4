/*
 * Gives the spin director a WildLineWinMultiplierSideExperienceWin before the lines when the
 * result holds any WILD_LINE_WIN_MULTIPLIER symbol data. At every other position it gives nothing
 * and adds nothing, and the end-of-spin lines stay on.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the multiplier wilds on the reels this spin.
	/// </summary>
	public class WildLineWinMultiplierSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<WildWinLineMultiplierSideExperienceSymbolData> symbolsData = SideExperienceDataFinder.getSymbolsData<WildWinLineMultiplierSideExperienceSymbolData>(spinResult, SideExperienceDataType.WILD_LINE_WIN_MULTIPLIER);
			// Here the gate is the symbol list itself, so an empty list means no win; Count is
			// read without a null check.
			if (symbolsData.Count == 0)
			{
				return null;
			}
			return new WildLineWinMultiplierSideExperienceWin(symbolsData);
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
