namespace MelriRia
{
	/// <summary>
	/// Counts the spins on which the genie granted a wish (turned a symbol wild).
	/// </summary>
	public class GenieChallenge : AbstractChallenge
	{
		public GenieChallenge(int target, ChallengeProgressionData data) : base(target, data)
		{
		}

		public override void handleSpinAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
		{
			foreach (ISideExperienceSymbolData symbolData in resultSet.GetSideExperienceSymbolData())
			{
				if (symbolData.type == SideExperienceDataType.GENIE_SIDE_EXPERIENCE)
				{
					accumulated++;
					return;
				}
			}
		}
	}
}
