/*
 * Wraps the per-cell data of a reel turned wild as a side experience win, typed SIDE_EXPERIENCE
 * with side win type ALLWAYS_WILD_WIN.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The reel that turned wild, cell by cell.
	/// </summary>
	public class AllwaysWildSideExperienceWin : ISideExperienceWin
	{
		public AllwaysWildSideExperienceWin(List<AllWaysWildSideExperienceSymbolData> symbolsData)
		{
			this.symbolsData = symbolsData;
		}

		public List<AllWaysWildSideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		/// <summary>
		/// Always 0, so this win adds no coins of its own.
		/// </summary>
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.ALLWAYS_WILD_WIN; }
	}
}
