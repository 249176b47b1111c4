using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// After the lines, the Cluedo round of a spin that had enough characters: a new game, a round of
	/// the game, or its end (paying the game's wins when it is won).
	/// </summary>
	public class CluedoSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			CluedoSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<CluedoSideExperienceResultData>(spinResult, SideExperienceDataType.CLUEDO);
			if (resultData == null)
			{
				return null;
			}
			return new CluedoSideExperienceWin(resultData, SideExperienceDataFinder.getSymbolsData<CluedoSideExperienceSymbolData>(spinResult, SideExperienceDataType.CLUEDO));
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
