using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines: the shuffled cells, the centre cell and the cells turning sticky. The
	/// parameterless one is the empty win shown after the lines of a spin that queued a shuffle.
	/// </summary>
	public class TornadoSlotsSideExperienceWin : ISideExperienceWin
	{
		private long m_WinAmount;
		private List<TornadoSlotsSymbolData> m_SymbolsData = new List<TornadoSlotsSymbolData>();
		private List<TornadoSlotsMiddleSymbolData> m_MiddleData = new List<TornadoSlotsMiddleSymbolData>();
		private List<TornadoSlotsStickyTransitionSymbolData> m_StickyData = new List<TornadoSlotsStickyTransitionSymbolData>();

		public TornadoSlotsSideExperienceWin()
		{
			isAfterLinesWin = true;
		}

		public TornadoSlotsSideExperienceWin(long winAmount, List<TornadoSlotsSymbolData> symbolsData, List<TornadoSlotsMiddleSymbolData> middleData, List<TornadoSlotsStickyTransitionSymbolData> stickyData)
		{
			m_WinAmount = winAmount;
			m_SymbolsData = symbolsData;
			m_MiddleData = middleData;
			m_StickyData = stickyData;
		}

		public bool isAfterLinesWin { get; private set; }

		public List<TornadoSlotsSymbolData> getSymbolsSideExperienceData() { return m_SymbolsData; }
		public List<TornadoSlotsMiddleSymbolData> getMiddleSideExperienceData() { return m_MiddleData; }
		public List<TornadoSlotsStickyTransitionSymbolData> getTornadoStickySymbolsData() { return m_StickyData; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return m_WinAmount; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.TORNADO_SLOTS_WIN; }
	}
}
