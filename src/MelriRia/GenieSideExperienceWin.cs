/*
 * Carries the genie's symbol records from the director to the displayer as a GENIE_WIN side win
 * that pays nothing by itself.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The cells the genie turned wild.
	/// </summary>
	public class GenieSideExperienceWin : ISideExperienceWin
	{
		public GenieSideExperienceWin(List<GenieSideExperienceSymbolData> symbolsData)
		{
			this.symbolsData = symbolsData;
		}

		public List<GenieSideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		/// <summary>
		/// Zero, because the genie only turns cells wild before the wins are calculated.
		/// </summary>
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.GENIE_WIN; }
	}
}
