using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A spin of a respin run: its respin cells and the respins left; the coins are paid by the lines.
	/// </summary>
	public class RespinSideExperienceWin : ISideExperienceWin
	{
		private List<RespinSideExperienceSymbolData> m_SymbolsData;

		public RespinSideExperienceWin(List<RespinSideExperienceSymbolData> symbolsData, RespinsLeftResultData respinsLeft)
		{
			m_SymbolsData = symbolsData;
			this.respinsLeft = respinsLeft;
		}

		public RespinsLeftResultData respinsLeft { get; private set; }

		public List<RespinSideExperienceSymbolData> getSymbolsSideExperienceData() { return m_SymbolsData; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.RESPIN_WIN; }
	}
}
