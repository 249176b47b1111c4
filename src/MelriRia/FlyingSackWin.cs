using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// A flying (small) or diamond (big) sack offered on a spin; the player catches it on screen.
	/// </summary>
	public class FlyingSackWin : IWin {
		private long winAmount;
		private SackWinType sackWinType;

		public FlyingSackWin(long winAmount, SackWinType sackWinType) {
			this.winAmount = winAmount;
			this.sackWinType = sackWinType;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public WIN_TYPE getWinType() {
			return WIN_TYPE.FLYING_SACK;
		}

		public long getWinAmount() {
			return winAmount;
		}

		public SackWinType getSackWinType() {
			return sackWinType;
		}
	}
}
