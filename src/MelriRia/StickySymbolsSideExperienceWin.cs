using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The sticky cells of a spin and the run's state; the run's coins are paid by the lines.
	/// </summary>
	public class StickySymbolsSideExperienceWin : ISideExperienceWin
	{
		private List<StickySymbolsSideExperienceSymbolData> m_SymbolsData;

		public StickySymbolsSideExperienceWin(List<StickySymbolsSideExperienceSymbolData> symbolsData, StickySymbolsSideExperienceResultData resultData)
		{
			m_SymbolsData = symbolsData;
			this.resultData = resultData;
		}

		public StickySymbolsSideExperienceResultData resultData { get; private set; }

		public List<StickySymbolsSideExperienceSymbolData> getSymbolsSideExperienceData() { return m_SymbolsData; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.STICKY_SYMBOLS_WIN; }
	}
}
