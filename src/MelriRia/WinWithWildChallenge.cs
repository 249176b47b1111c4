/*
 * Adds one to progress for each winning spin whose visible cells include a wild; the scan stops at
 * the first wild, so several wilds still count once.
 */
namespace MelriRia
{
	/// <summary>
	/// Counts winning spins with a wild on the visible reels.
	/// </summary>
	public class WinWithWildChallenge : AbstractChallenge
	{
		public WinWithWildChallenge(ChallengeConstructorData challengeData) : base(challengeData.target, new ChallengeProgressionData())
		{
		}

		public override void handleSpinAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
		{
			if (winAmount <= 0)
			{
				return;
			}
			foreach (ResultSymbolData cell in resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions())
			{
				if (cell.IsOfType(OddsData.SYMBOLS.WILD))
				{
					accumulated++;
					return;
				}
			}
		}
	}
}
