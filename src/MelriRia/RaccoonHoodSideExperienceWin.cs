/*
 * Carries one raccoon side experience result, its experience-level data and per-symbol data,
 * reporting the SIDE_EXPERIENCE and RACCOONHOOD_WIN types and a zero amount.
 */
namespace MelriRia
{
	using System.Collections.Generic;

	public sealed class RaccoonHoodSideExperienceWin : IWin, ISideExperienceWin
	{
		/// <summary>
		/// The getter returns null and the setter discards; readers use the two typed properties
		/// below.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public RaccoonHoodSideExperienceResultData RaccoonResultData { get; set; }
		public List<RaccoonHoodSideExperienceSymbolData> SymbolsDataList { get; set; }

		public RaccoonHoodSideExperienceWin()
		{
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
			//No win amount in this side experience.
			return 0;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.RACCOONHOOD_WIN;
		}
	}
}
