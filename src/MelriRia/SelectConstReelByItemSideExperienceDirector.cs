/*
 * Turns a spin's select-const-reel result record into a zero-amount side-experience win that is
 * shown before the line wins. Every other hook returns null, returns false or does nothing.
 */
namespace MelriRia
{
	/// <summary>
	/// Before the lines of a free spin, the items collected and the reel set reached.
	/// </summary>
	public class SelectConstReelByItemSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			SelectConstReelByItemResultData resultData = SideExperienceDataFinder.getResultData<SelectConstReelByItemResultData>(spinResult, SideExperienceDataType.SELECT_CONST_REEL);
			// Spins outside free spins carry no record, because the experience adds one only
			// during free spins, so no win is shown for them.
			if (resultData == null)
			{
				return null;
			}
			return new SelectConstReelByItemSideExperienceWin(resultData);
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
