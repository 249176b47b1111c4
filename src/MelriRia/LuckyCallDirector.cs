/*
 * Gives a spin's lucky call win only after the lines: it reads the spin's lucky call data and
 * wraps its coins in a win, while the other hooks return null or false.
 */
namespace MelriRia
{
	/// <summary>
	/// After the lines, the lucky call a spin triggered, with the coins it pays.
	/// </summary>
	public class LuckyCallDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			LuckyCallData resultData = SideExperienceDataFinder.getResultData<LuckyCallData>(spinResult, SideExperienceDataType.LUCKY_CALL_DATA);
			// A spin without lucky call data gets no after-lines win.
			if (resultData == null)
			{
				return null;
			}
			return new LuckyCallWin(resultData.win);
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
