using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The summary after the last free spin: how many free spins were played and what they won. Those
	/// coins were paid spin by spin, so the win itself adds nothing.
	/// </summary>
	public class FreeSpinSummaryWin : ISideExperienceWin
	{
		public FreeSpinSummaryWin(int freeSpinsPlayed, long freeSpinsWinAmount)
		{
			this.freeSpinsPlayed = freeSpinsPlayed;
			this.freeSpinsWinAmount = freeSpinsWinAmount;
		}

		public int freeSpinsPlayed { get; private set; }
		public long freeSpinsWinAmount { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.FREE_SPINS_SUMMARY_WIN; }
	}
}
