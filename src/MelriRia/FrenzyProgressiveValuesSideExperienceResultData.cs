using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The frenzy values after a spin's bet, the values the bonus wheel landed on and the coins they pay.
	/// </summary>
	public class FrenzyProgressiveValuesSideExperienceResultData : ISideExperienceResultData
	{
		public FrenzyProgressiveValuesSideExperienceResultData(Dictionary<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType, long> progressiveValues,
			List<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType> wonValues, long winAmount)
		{
			ProgressiveValues = progressiveValues;
			WonValues = wonValues;
			WinAmount = winAmount;
		}

		public Dictionary<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType, long> ProgressiveValues { get; private set; }
		public List<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType> WonValues { get; private set; }
		public long WinAmount { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.FRENZY_PROGRESSIVE_VALUES_DATA; } }
	}
}
