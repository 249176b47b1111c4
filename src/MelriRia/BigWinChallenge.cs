namespace MelriRia
{
	/// <summary>
	/// Counts spins whose win rates at least the challenge's big win type against the total bet
	/// (8, 16 and 24 times the bet for big, mega and ultra wins).
	/// </summary>
	public class BigWinChallenge : AbstractChallenge
	{
		private BIG_WIN_TYPE m_WinType;

		public BigWinChallenge(int target, BIG_WIN_TYPE winType, ChallengeProgressionData data) : base(target, data)
		{
			m_WinType = winType;
		}

		public override void handleSpinAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
		{
			if (totalBet <= 0)
			{
				return;
			}
			float ratio = (float)winAmount / totalBet;
			BIG_WIN_TYPE rating = ratio >= 24f ? BIG_WIN_TYPE.ULTRA_WIN : ratio >= 16f ? BIG_WIN_TYPE.MEGA_WIN : ratio >= 8f ? BIG_WIN_TYPE.BIG_WIN : BIG_WIN_TYPE.NONE;
			if (rating != BIG_WIN_TYPE.NONE && rating >= m_WinType)
			{
				accumulated++;
			}
		}
	}
}
