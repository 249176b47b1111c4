namespace MelriRia
{
	/// <summary>
	/// After the lines, the bunny's hops this spin and the coins and free spins they won.
	/// </summary>
	public class BunnyHopSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			BunnyHopSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<BunnyHopSideExperienceResultData>(spinResult, SideExperienceDataType.BUNNY_HOP_DATA);
			if (resultData == null || resultData.Path.Count == 0)
			{
				return null;
			}
			return new BunnyHopSideExperienceWin(resultData);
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
