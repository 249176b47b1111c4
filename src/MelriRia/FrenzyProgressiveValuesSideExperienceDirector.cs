/*
 * Turns the spin's FrenzyProgressiveValuesSideExperienceResultData into wins at two points. Before
 * the lines, it always yields a zero-amount win carrying the current values. At
 * AFTER_BONUS_DISPLAY, it yields a paying win only when at least one slice was won. A spin without
 * that result data gives no win at either point.
 */
namespace MelriRia
{
	/// <summary>
	/// Before the lines, the frenzy values after this spin's bet; after the bonus, the values its wheel
	/// landed on and the coins they pay.
	/// </summary>
	public class FrenzyProgressiveValuesSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			FrenzyProgressiveValuesSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<FrenzyProgressiveValuesSideExperienceResultData>(spinResult, SideExperienceDataType.FRENZY_PROGRESSIVE_VALUES_DATA);
			if (resultData == null)
			{
				return null;
			}
			// The amount is 0 because this win only shows the values; the coins come with the
			// after-bonus win.
			return new FrenzyProgressiveValuesSideExperienceWin(resultData, 0, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			if (winPosition != SideExperienceWinPosition.AFTER_BONUS_DISPLAY)
			{
				return null;
			}
			FrenzyProgressiveValuesSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<FrenzyProgressiveValuesSideExperienceResultData>(spinResult, SideExperienceDataType.FRENZY_PROGRESSIVE_VALUES_DATA);
			// If no slice was won there is nothing to pay, so no after-bonus win is produced.
			if (resultData == null || resultData.WonValues.Count == 0)
			{
				return null;
			}
			return new FrenzyProgressiveValuesSideExperienceWin(resultData, resultData.WinAmount, winPosition);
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
