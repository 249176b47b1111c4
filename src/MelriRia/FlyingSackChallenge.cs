namespace MelriRia
{
	/// <summary>
	/// Counts caught sacks of one kind: the small flying sack or the big diamond sack.
	/// </summary>
	public class FlyingSackChallenge : AbstractChallenge
	{
		private SackWinType m_SackType;

		public FlyingSackChallenge(SackWinType sackType, int target, ChallengeProgressionData data) : base(target, data)
		{
			m_SackType = sackType;
		}

		public override void handleSpinResultOnFlyingSackEnd(ISpinResult spinResult)
		{
			if (spinResult.sackWinType == m_SackType)
			{
				accumulated++;
			}
		}
	}
}
