namespace MelriRia
{
	/// <summary>
	/// The reward wheel a spin spun: the reward drawn and its index, all the rewards, the bet and the coins paid.
	/// </summary>
	public class RewardFromSymbolSideExperienceResultData : ISideExperienceResultData
	{
		public RewardFromSymbolSideExperience.RewardProperty m_Reward;
		public int m_RewardIndex;
		public RewardFromSymbolSideExperience.RewardProperty[] m_AllRewards;
		public int m_Bet;
		public long m_WinAmount;

		public RewardFromSymbolSideExperienceResultData(RewardFromSymbolSideExperience.RewardProperty reward, int rewardIndex,
			RewardFromSymbolSideExperience.RewardProperty[] allRewards, int bet, long winAmount)
		{
			m_Reward = reward;
			m_RewardIndex = rewardIndex;
			m_AllRewards = allRewards;
			m_Bet = bet;
			m_WinAmount = winAmount;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.REWARD_FROM_SYMBOL; } }
	}
}
