namespace MelriRia
{
	/// <summary>
	/// Progress is the longest run of winning spins in a row; a losing spin starts the run again.
	/// </summary>
	public class WinningStreaksChallenge : AbstractChallenge
	{
		private int m_Streak;

		public WinningStreaksChallenge(ChallengeConstructorData challengeData) : base(challengeData.target, new ChallengeProgressionData())
		{
		}

		public override void handleSpinAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
		{
			m_Streak = winAmount > 0 ? m_Streak + 1 : 0;
			if (m_Streak > accumulated)
			{
				accumulated = m_Streak;
			}
		}
	}
}
