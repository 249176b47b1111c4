namespace MelriRia
{
	/// <summary>
	/// What a challenge machine hands back to the trail: which of the three milestones this visit
	/// completed, for the challenge's id.
	/// </summary>
	public class ChallengeStageResponse : IStageData
	{
		public bool firstMilestoneCompleted;
		public bool secondMilestoneCompleted;
		public bool thirdMilestoneCompleted;
		public string challengeId;

		public ChallengeStageResponse(bool firstMilestoneCompleted, bool secondMilestoneCompleted, bool thirdMilestoneCompleted, string challengeId)
		{
			this.firstMilestoneCompleted = firstMilestoneCompleted;
			this.secondMilestoneCompleted = secondMilestoneCompleted;
			this.thirdMilestoneCompleted = thirdMilestoneCompleted;
			this.challengeId = challengeId;
		}

		public eStageDataType getStageDataType()
		{
			return eStageDataType.CHALLENGE_RESPONSE;
		}
	}
}
