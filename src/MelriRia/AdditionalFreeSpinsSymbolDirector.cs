/*
 * Collects the extra-spin data that the side experience left on the spin's cells into one win,
 * shown after the line wins. Its other hooks return null or false, so it shows nothing before the
 * lines or at other positions and never turns off the end-of-spin lines.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// After the lines, the symbols that gave extra free spins this spin, each with its count.
	/// </summary>
	public class AdditionalFreeSpinsSymbolDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			List<AdditionalFreeSpinsSymbolDataSideExperience> symbolsData = SideExperienceDataFinder.getSymbolsData<AdditionalFreeSpinsSymbolDataSideExperience>(spinResult, SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL);
			// A spin where no symbol gave spins has no such cell data, so no win is shown.
			if (symbolsData.Count == 0)
			{
				return null;
			}
			return new AdditionalFreeSpinsFromSymbolWin(symbolsData);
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
