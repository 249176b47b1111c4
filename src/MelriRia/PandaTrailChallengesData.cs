namespace MelriRia
{
	/// <summary>
	/// A Panda trail challenge as its screens show it: the machine it is played on, its milestones
	/// with their reward factors, its minimum bet, and the progress saved in the trail's data.
	/// </summary>
	public class PandaTrailChallengesData
	{
		public string challengeId;
		public string machine;
		public string lobbyTag;
		public PandaChallengeDataPack dataPack;
		public PandaChallengeRewardToTarget[] rewardPerTarget;
		public int minimumBetForChallenge;

		public PandaTrailChallengesData(ChallengeConstructorData data)
		{
			challengeId = data.id;
			machine = data.challengeMachineTag;
			lobbyTag = data.lobbyTag;
			dataPack = new TrailData().getTrailChallengeData(data.id, data.lobbyTag);
			rewardPerTarget = new PandaChallengeRewardToTarget[data.targetMilestones.Length];
			for (int i = 0; i < rewardPerTarget.Length; i++)
			{
				rewardPerTarget[i].target = data.targetMilestones[i].target;
				rewardPerTarget[i].rewardFactor = data.targetMilestones[i].reward;
			}
			minimumBetForChallenge = data.hasMinimumBet ? data.minimumBet : 0;
		}
	}
}
