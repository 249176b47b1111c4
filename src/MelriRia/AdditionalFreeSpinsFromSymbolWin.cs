/*
 * Side-experience win carrying per-symbol free-spin data; it reports the SIDE_EXPERIENCE win type,
 * the ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN side type and a win amount of zero.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class AdditionalFreeSpinsFromSymbolWin : IWin, ISideExperienceWin
	{
		private List<AdditionalFreeSpinsSymbolDataSideExperience> m_symbolsSideExperienceData;

		public AdditionalFreeSpinsFromSymbolWin(List<AdditionalFreeSpinsSymbolDataSideExperience> symbolsSideExperienceData)
		{
			// Keeps the caller's list reference; getSymbolsSideExperienceData returns that same
			// list.
			this.m_symbolsSideExperienceData = symbolsSideExperienceData;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
			return 0L;
		}

		/// <summary>
		/// Not set by the constructor, so it stays null until assigned.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN;
		}

		public List<AdditionalFreeSpinsSymbolDataSideExperience> getSymbolsSideExperienceData()
		{
			return this.m_symbolsSideExperienceData;
		}
	}
}
