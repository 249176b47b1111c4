using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// The coins a mystery box symbol paid.
	/// </summary>
	public class MysteryBoxWin : IWin {
		private long winAmount;

		public MysteryBoxWin(long winAmount) {
			this.winAmount = winAmount;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public WIN_TYPE getWinType() {
			return WIN_TYPE.MYSTERY_BOX;
		}

		public long getWinAmount() {
			return winAmount;
		}
	}
}
