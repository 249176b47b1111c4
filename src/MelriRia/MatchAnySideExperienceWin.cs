/*
 * Carries the cell data collected by the director to the displayer. It pays nothing itself, so its
 * win amount is always 0, and its side win type matches the displayer's MATCH_ANY_WIN.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The wilds that landed on the cells, regular or special.
	/// </summary>
	public class MatchAnySideExperienceWin : ISideExperienceWin
	{
		public MatchAnySideExperienceWin(List<MatchAnySideExperienceSymbolData> symbolsData)
		{
			this.symbolsData = symbolsData;
		}

		public List<MatchAnySideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.MATCH_ANY_WIN; }
	}
}
