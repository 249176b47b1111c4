/*
 * Carries the RespinsLeftResultData from RespinsLeftDirector to RespinsLeftDisplayer, and pays
 * nothing itself.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The respins left, shown as a respin starts.
	/// </summary>
	public class RespinsLeftWin : ISideExperienceWin
	{
		public RespinsLeftWin(RespinsLeftResultData resultData)
		{
			this.resultData = resultData;
		}

		public RespinsLeftResultData resultData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		/// <summary>
		/// Always zero, because the win only carries the respin count.
		/// </summary>
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.RESPIN_LEFT_WIN; }
	}
}
