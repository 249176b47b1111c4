namespace MelriRia
{
	/// <summary>
	/// The hot road bar at the position its result data names: its count as a spin starts, and the
	/// free spins won just before the scatter is shown.
	/// </summary>
	public class HotRoadExperienceDirector : ISideExperienceDirector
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
			HotRoadExperienceResultData resultData = SideExperienceDataFinder.getResultData<HotRoadExperienceResultData>(spinResult, SideExperienceDataType.HOT_ROAD_DATA);
			if (resultData == null || resultData.WinPosition != winPosition)
			{
				return null;
			}
			return new HotRoadExperienceWin(resultData);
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
