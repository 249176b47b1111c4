/*
 * Only getExperienceWinForPosition at BEFORE_SCATTER_DISPLAY can yield a win, by wrapping the
 * spin's FREE_SPIN_NUMBER_GENERATOR result data; every other hook returns null or false, or does
 * nothing.
 */
namespace MelriRia
{
	/// <summary>
	/// Just before the scatter is shown, the number of free spins drawn for it.
	/// </summary>
	public class FreeSpinNumberGeneratorDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			if (winPosition != SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY)
			{
				return null;
			}
			FreeSpinNumberGeneratorResultData resultData = SideExperienceDataFinder.getResultData<FreeSpinNumberGeneratorResultData>(spinResult, SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR);
			// A spin without that result data shows nothing at the scatter.
			if (resultData == null)
			{
				return null;
			}
			return new FreeSpinNumberGeneratorWin(resultData);
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}

		/// <summary>
		/// Never turns off the end-of-spin lines.
		/// </summary>
		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}
	}
}
