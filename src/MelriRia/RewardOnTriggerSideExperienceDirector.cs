namespace MelriRia
{
	/// <summary>
	/// After the lines, the trigger symbol held on its cells, or the reward its follow-up spin drew.
	/// </summary>
	public class RewardOnTriggerSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			RewardOnTriggerSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<RewardOnTriggerSideExperienceResultData>(spinResult, SideExperienceDataType.REWARD_ON_TRIGGER);
			if (resultData == null)
			{
				return null;
			}
			return new RewardOnTriggerSideExperienceWin(resultData);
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
