using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The bunny's hops round the board: the coins and free spins they won.
	/// </summary>
	public class BunnyHopSideExperienceWin : ISideExperienceWin
	{
		public BunnyHopSideExperienceWin(BunnyHopSideExperienceResultData resultData)
		{
			this.resultData = resultData;
		}

		public BunnyHopSideExperienceResultData resultData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return resultData.CoinsWon; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.BUNNY_HOP_WIN; }
	}
}
