/*
 * Builds a consecutive-wins win only at the before-lines hook, from the spin's consecutive-wins
 * result data and cell data. The other hooks return nothing, add nothing to other wins and leave
 * the spin-end lines on.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the winning streak and the cells it changes this spin.
	/// </summary>
	public class ConsecutiveWinsSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			ConsecutiveWinsSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<ConsecutiveWinsSideExperienceResultData>(spinResult, SideExperienceDataType.CONSECUTIVE_WINS);
			// Without result data no win is made, even when cell data is present.
			if (resultData == null)
			{
				return null;
			}
			// The cell list is passed on to the win exactly as the finder returns it.
			return new ConsecutiveWinsSideExperienceWin(resultData, SideExperienceDataFinder.getSymbolsData<ConsecutiveWinsSideExperienceSymbolData>(spinResult, SideExperienceDataType.CONSECUTIVE_WINS));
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
