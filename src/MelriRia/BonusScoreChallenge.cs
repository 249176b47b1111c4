namespace MelriRia
{
	/// <summary>
	/// Adds the score of every bonus game played.
	/// </summary>
	public class BonusScoreChallenge : AbstractChallenge
	{
		public BonusScoreChallenge(int target, ChallengeProgressionData data) : base(target, data)
		{
		}

		public override void handleSpinResultOnBonusEnd(ISpinResult spinResult)
		{
			if (spinResult.bonusResult != null)
			{
				accumulated += spinResult.bonusResult.bonusScore;
			}
		}
	}
}
