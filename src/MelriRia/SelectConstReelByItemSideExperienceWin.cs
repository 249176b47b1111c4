using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The free spins' collected items and the reel set they reached.
	/// </summary>
	public class SelectConstReelByItemSideExperienceWin : ISideExperienceWin
	{
		public SelectConstReelByItemSideExperienceWin(SelectConstReelByItemResultData resultData)
		{
			this.resultData = resultData;
		}

		public SelectConstReelByItemResultData resultData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.SELECT_CONST_REEL; }
	}
}
