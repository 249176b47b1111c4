/*
 * Carries the cells that expanding wilds covered as a side-experience win, reporting the
 * expanded-wilds side win type and no coins of its own.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The cells the expanding wilds covered, with what each showed before.
	/// </summary>
	public class WildExpandedSideExperienceWin : ISideExperienceWin
	{
		public WildExpandedSideExperienceWin(List<WildExpandedSideExperienceSymbolData> symbolsData)
		{
			this.symbolsData = symbolsData;
		}

		public List<WildExpandedSideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		/// <summary>
		/// Always 0, so this win adds nothing to the spin's total; it only carries the cell data.
		/// </summary>
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.EXPANDED_WILDS_WIN; }
	}
}
