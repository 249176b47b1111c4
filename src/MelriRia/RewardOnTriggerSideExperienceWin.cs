using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The trigger symbol's reward: on the trigger spin only the held cells, then the reward drawn.
	/// RewardAmount is what the view shows (for a win multiplier, the whole multiplied win); the
	/// win amount is what the reward adds to the spin's wins.
	/// </summary>
	public class RewardOnTriggerSideExperienceWin : ISideExperienceWin
	{
		public RewardOnTriggerSideExperienceWin(RewardOnTriggerSideExperienceResultData resultData)
		{
			this.resultData = resultData;
		}

		public RewardOnTriggerSideExperienceResultData resultData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }

		public long getWinAmount()
		{
			if (resultData.Reward == null)
			{
				return 0;
			}
			switch (resultData.Reward.type)
			{
				case RewardOnTriggerSideExperience.RewardType.BET_MULTIPLIER:
					return resultData.RewardAmount;
				case RewardOnTriggerSideExperience.RewardType.WIN_MULTIPLIER:
					// RewardAmount is the spin's win times the multiplier; the spin's win itself is
					// already paid by its lines.
					return resultData.Reward.Value > 1 ? resultData.RewardAmount - resultData.RewardAmount / resultData.Reward.Value : 0;
				default:
					return 0;
			}
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.REWARD_ON_TRIGGER_WIN; }
	}
}
