using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Base of the generators that play a fixed-option bonus ahead of the game: GenerateBonusScore
	/// rolls the whole bonus and returns its score, the result data lets the game replay it, and
	/// Reset clears the rolls before the next bonus. Create gives the generator of a machine's
	/// BonusConfiguration.fixedOptionBonusType.
	/// </summary>
	public abstract class AbstractFixedOptionScoreGenerator
	{
		public static AbstractFixedOptionScoreGenerator Create(FixedOptionBonusType type)
		{
			switch (type)
			{
				case FixedOptionBonusType.FORTUNE_FRENZY:
					return new FortuneFrenzyBonusScoreGenerator();
				default:
					return null;
			}
		}

		public abstract int GenerateBonusScore();

		public abstract IBonusResultData getBonusResultData();

		public abstract Dictionary<string, string> getBonusReportParameters();

		public abstract void Reset();
	}
}
