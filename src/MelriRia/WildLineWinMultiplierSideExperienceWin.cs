using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The multiplier wilds on the reels; the line wins through them are already multiplied.
	/// </summary>
	public class WildLineWinMultiplierSideExperienceWin : ISideExperienceWin
	{
		public WildLineWinMultiplierSideExperienceWin(List<WildWinLineMultiplierSideExperienceSymbolData> symbolsData)
		{
			this.symbolsData = symbolsData;
		}

		public List<WildWinLineMultiplierSideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.WILD_LINE_WIN_MULTIPLIER; }
	}
}
