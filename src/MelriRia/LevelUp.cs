using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// The level-up bonus coins of a spin.
	/// </summary>
	public class LevelUp : IWin {
		private long winAmount;

		public LevelUp(long winAmount) {
			this.winAmount = winAmount;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public WIN_TYPE getWinType() {
			return WIN_TYPE.LEVEL_UP;
		}

		public long getWinAmount() {
			return winAmount;
		}
	}
}
