/*
 * Adds one to progress for every spin with a positive win; zero wins leave it unchanged.
 */
namespace MelriRia
{
	/// <summary>
	/// Counts winning spins.
	/// </summary>
	public class WinningSpinsChallenge : AbstractChallenge
	{
		public WinningSpinsChallenge(ChallengeConstructorData challengeData) : base(challengeData.target, new ChallengeProgressionData())
		{
		}

		public override void handleSpinAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
		{
			if (winAmount > 0)
			{
				accumulated++;
			}
		}
	}
}
