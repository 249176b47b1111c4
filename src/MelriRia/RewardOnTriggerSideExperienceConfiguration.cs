using System;

namespace MelriRia
{
	/// <summary>
	/// A machine's reward-on-trigger settings: whether it has the experience, the trigger symbol, how many must land, and the rewards.
	/// </summary>
	[Serializable]
	public class RewardOnTriggerSideExperienceConfiguration
	{
		public bool hasRewardOnTriggerSideExperience;
		public string triggerItemIdentifier = "WILD";
		public int minimumTriggerSymbols = 1;
		public RewardOnTriggerSideExperience.RewardItem[] rewards = new RewardOnTriggerSideExperience.RewardItem[0];
	}
}
