using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// A spin whose total win was rated big, mega or ultra.
	/// </summary>
	public class BigWin : IWin {
		private long winAmount;
		private BIG_WIN_TYPE bigWinType;

		public BigWin(long winAmount, BIG_WIN_TYPE bigWinType) {
			this.winAmount = winAmount;
			this.bigWinType = bigWinType;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public WIN_TYPE getWinType() {
			return WIN_TYPE.BIG_WIN;
		}

		public long getWinAmount() {
			return winAmount;
		}

		public BIG_WIN_TYPE getBigWinType() {
			return bigWinType;
		}
	}
}
