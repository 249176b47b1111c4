using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// The bonus part of a spin: the score the bonus game starts with, its multiplier, and the coins
	/// it paid once the score is added to the spin.
	/// </summary>
	public class BonusResult {
		public long bonusWin;
		public int bonusScore;
		public int bonusMultiplier = 1;
		public IBonusResultData bonusResultData;
		public Dictionary<string, string> reportParameters;
	}
}
