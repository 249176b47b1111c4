using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// A pay-line (or ways) win of a spin.
	/// </summary>
	public class LineWin : IWin {
		private long winAmount;

		public LineWin(long winAmount) {
			this.winAmount = winAmount;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public WIN_TYPE getWinType() {
			return WIN_TYPE.LINE;
		}

		public long getWinAmount() {
			return winAmount;
		}
	}
}
