/*
 * Turns the RESPINS_LEFT result data of a spin into a RespinsLeftWin, but only for the spin-start
 * position. Every other hook returns null or false.
 */
namespace MelriRia
{
	/// <summary>
	/// As a respin starts, the respins left.
	/// </summary>
	public class RespinsLeftDirector : ISideExperienceDirector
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
			// Any position other than spin start yields no win.
			if (winPosition != SideExperienceWinPosition.AT_SPIN_START)
			{
				return null;
			}
			RespinsLeftResultData resultData = SideExperienceDataFinder.getResultData<RespinsLeftResultData>(spinResult, SideExperienceDataType.RESPINS_LEFT);
			// Spins outside a run carry no such data and give no win.
			if (resultData == null)
			{
				return null;
			}
			return new RespinsLeftWin(resultData);
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			// Leaves the end-of-spin lines enabled.
			return false;
		}
	}
}
