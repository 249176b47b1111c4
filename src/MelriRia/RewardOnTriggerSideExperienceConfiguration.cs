using System;

namespace MelriRia
{
	[Serializable]
	public class RewardOnTriggerSideExperienceConfiguration
	{
		public bool hasRewardOnTriggerSideExperience;
		public string triggerItemIdentifier = "WILD";
		public int minimumTriggerSymbols = 1;
		public RewardOnTriggerSideExperience.RewardItem[] rewards = new RewardOnTriggerSideExperience.RewardItem[0];
	}
}
