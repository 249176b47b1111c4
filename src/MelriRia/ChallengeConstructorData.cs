using System.Linq;

namespace MelriRia
{
	/// <summary>
	/// Stage data of a trail challenge opened in a machine: what to reach (three milestones, each with
	/// its reward value), the progress so far, and where its screens and prefabs come from.
	/// </summary>
	public class ChallengeConstructorData : IStageData
	{
		/// <summary>
		/// One milestone of a challenge: the target to reach and its reward value.
		/// </summary>
		public class ChallengeTargetMilestone
		{
			public int target;
			public int reward;
		}

		public string id;
		public string title;
		public string info;
		public eChallengeType ChallengeType;
		public eChallengeRewardType ChallengeRewardType;
		public long ChallengeReward;
		public float regularStageRewardFactor = 1f;
		public ChallengeTargetMilestone[] targetMilestones;
		public int accumulated;
		public OddsData.SYMBOLS symbolToCollect;
		public bool hasMinimumBet;
		public int minimumBet;
		public string challengeMachineTag = string.Empty;
		public string lobbyTag = string.Empty;
		public string prefabRequestTag = string.Empty;
		public string firstTimeExperienceScreenName = string.Empty;

		public ChallengeConstructorData(string id, eChallengeType challengeType, string title, string info)
		{
			this.id = id;
			this.ChallengeType = challengeType;
			this.title = title;
			this.info = info;
			targetMilestones = new ChallengeTargetMilestone[] { new ChallengeTargetMilestone(), new ChallengeTargetMilestone(), new ChallengeTargetMilestone() };
		}

		// The challenge's goal: its highest milestone.
		public int target
		{
			get { return targetMilestones.Max(milestone => milestone.target); }
		}

		public eStageDataType getStageDataType()
		{
			return eStageDataType.CHALLENGE;
		}
	}
}
