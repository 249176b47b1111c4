using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// A bonus trigger: the bonus game starts with the score and data the spin drew.
	/// </summary>
	public class BonusWin : IWin {
		private long winAmount;
		private int bonusScore;
		private int bonusMultiplier;
		private IBonusResultData bonusResultData;

		public BonusWin(long winAmount, int bonusScore, int bonusMultiplier, IBonusResultData bonusResultData) {
			this.winAmount = winAmount;
			this.bonusScore = bonusScore;
			this.bonusMultiplier = bonusMultiplier;
			this.bonusResultData = bonusResultData;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public WIN_TYPE getWinType() {
			return WIN_TYPE.BONUS;
		}

		public long getWinAmount() {
			return winAmount;
		}

		public int getBonusScore() {
			return bonusScore;
		}

		public IBonusResultData getBonusResultData() {
			return bonusResultData;
		}
	}
}
