using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The hot road bar at its win position: the bar's count and the free spins won.
	/// </summary>
	public class HotRoadExperienceWin : ISideExperienceWin
	{
		public HotRoadExperienceWin(HotRoadExperienceResultData resultData)
		{
			this.resultData = resultData;
		}

		public HotRoadExperienceResultData resultData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.HOT_ROAD_WIN; }
	}
}
