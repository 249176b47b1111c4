using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A reward-on-trigger spin: whether the trigger just landed, the reward drawn, its amount and the held cells.
	/// </summary>
	public class RewardOnTriggerSideExperienceResultData : ISideExperienceResultData
	{
		public RewardOnTriggerSideExperienceResultData(bool experienceTriggeredForFirstTime, RewardOnTriggerSideExperience.RewardItem reward,
			long rewardAmount, List<RewardOnTriggerSideExperienceSymbolData> symbols)
		{
			this.experienceTriggeredForFirstTime = experienceTriggeredForFirstTime;
			Reward = reward;
			RewardAmount = rewardAmount;
			Symbols = symbols;
		}

		public bool experienceTriggeredForFirstTime { get; private set; }
		public RewardOnTriggerSideExperience.RewardItem Reward { get; private set; }
		public long RewardAmount { get; private set; }
		public List<RewardOnTriggerSideExperienceSymbolData> Symbols { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.REWARD_ON_TRIGGER; } }
	}
}
