using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The side bar's state after a spin, the cells that added to it and the reward paid when it filled.
	/// </summary>
	public class SymbolSideBarSideExperienceWin : ISideExperienceWin
	{
		private long m_WinAmount;
		private List<SymbolSideBarSideExperienceData> m_SymbolsData;

		public SymbolSideBarSideExperienceWin(long winAmount, SymbolSideExperienceData data, List<SymbolSideBarSideExperienceData> symbolsData)
		{
			m_WinAmount = winAmount;
			this.data = data;
			m_SymbolsData = symbolsData;
		}

		public SymbolSideExperienceData data { get; private set; }

		public List<SymbolSideBarSideExperienceData> getSymbolsSideExperienceData() { return m_SymbolsData; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return m_WinAmount; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN; }
	}
}
