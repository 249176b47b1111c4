namespace MelriRia
{
	/// <summary>
	/// A spin's challenge progress: the new total, and whether it crossed a milestone (the highest one
	/// crossed and the reward for all crossed).
	/// </summary>
	public class ChallengeResultData : ISideExperienceResultData
	{
		public ChallengeResultData(bool isMilestoneCompleted, eChallengeType challengeType, long reward, int accumulated, int milestoneTarget)
		{
			this.isMilestoneCompleted = isMilestoneCompleted;
			this.challengeType = challengeType;
			this.reward = reward;
			this.accumulated = accumulated;
			this.milestoneTarget = milestoneTarget;
		}

		public bool isMilestoneCompleted { get; private set; }
		public eChallengeType challengeType { get; private set; }
		public long reward { get; private set; }
		public int accumulated { get; private set; }
		public int milestoneTarget { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.CHALLENGE_EXPERIENCE; } }
	}
}
