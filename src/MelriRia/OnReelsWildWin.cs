/*
 * Carries the reel cells a landed wild spread over as a side-experience win worth zero coins,
 * tagged as the on-reels wild kind.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The reels a landed wild spread over, cell by cell.
	/// </summary>
	public class OnReelsWildWin : ISideExperienceWin
	{
		public OnReelsWildWin(List<OnReelsWildSideExperienceSymbolData> symbolsData)
		{
			// The caller's list is stored as is, not copied.
			this.symbolsData = symbolsData;
		}

		public List<OnReelsWildSideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.ON_REELS_WILD; }
	}
}
