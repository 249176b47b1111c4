using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// A scatter win; its amount is the number of free spins awarded. A scatter screen may add
	/// free spins to it or take some away before Machine books them.
	/// </summary>
	public class ScatterWin : IWin {
		private long freeSpins;

		public ScatterWin(long freeSpins) {
			this.freeSpins = freeSpins;
		}

		public int AdditionalFreeSpins { get; set; }

		public int DecreaseFreeSpins { get; set; }

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public WIN_TYPE getWinType() {
			return WIN_TYPE.SCATTER;
		}

		public long getWinAmount() {
			return freeSpins;
		}
	}
}
