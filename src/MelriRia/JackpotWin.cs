using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// A jackpot won on a spin, with its kind and whether the jackpot screen is shown.
	/// </summary>
	public class JackpotWin : IWin {
		private long winAmount;

		public JackpotWin(long winAmount, eJackpotType jackpotType, bool shouldDisplayWinScreen) {
			this.winAmount = winAmount;
			JackpotType = jackpotType;
			ShouldDisplayWinScreen = shouldDisplayWinScreen;
		}

		public eJackpotType JackpotType { get; private set; }

		public bool ShouldDisplayWinScreen { get; private set; }

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public WIN_TYPE getWinType() {
			return WIN_TYPE.JACKPOT;
		}

		public long getWinAmount() {
			return winAmount;
		}
	}
}
