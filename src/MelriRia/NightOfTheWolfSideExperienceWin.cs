/*
 * Side-experience win that carries the spin's per-symbol side data, its result data and a display
 * position. It reports win type SIDE_EXPERIENCE and side win type NIGHT_OF_WOLF_WIN.
 */
namespace MelriRia
{
	using System.Collections.Generic;
	using UnityEngine;

	public class NightOfTheWolfSideExperienceWin : IWin, ISideExperienceWin
	{
		private long winAmount = 0;
		private List<NightOfTheWolfSideExperienceSymbolData> symbolsSideExperienceData;
		private NightOfTheWolfSideExperienceResultData resultData;
		private SideExperienceWinPosition winPosition;

		public NightOfTheWolfSideExperienceWin(List<NightOfTheWolfSideExperienceSymbolData> symbolsSideExperienceData, NightOfTheWolfSideExperienceResultData resultData, SideExperienceWinPosition winPos)
		{
			this.winPosition = winPos;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
			this.resultData = resultData;
		}

		public SideExperienceWinPosition getWinPosition()
		{
			return this.winPosition;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount()
		{
			return this.winAmount; 
		}
		
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		
		public List<NightOfTheWolfSideExperienceSymbolData> getSymbolsSideExperienceData()
		{
			// Returns a new list each time, so a caller that adds or removes items does not change
			// the stored list; the data objects inside are the same ones.
			return new List<NightOfTheWolfSideExperienceSymbolData>(this.symbolsSideExperienceData);
		}

		public NightOfTheWolfSideExperienceResultData getResultData()
		{
			return this.resultData;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.NIGHT_OF_WOLF_WIN;
		}
	}
}
