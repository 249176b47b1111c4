/*
 * Carries the wild dragon's burnt cells from the spin result to WildDragonSideExperienceDisplayer
 * as a SIDE_EXPERIENCE win of kind WILD_DRAGON_WIN.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The cells the wild dragon burnt into wilds, and the win of the spin.
	/// </summary>
	public class WildDragonSideExperienceWin : IWin, ISideExperienceWin
	{
		private long winAmount;
		private List<WildDragonSideExperienceSymbolData> symbolsSideExperienceData;

		public WildDragonSideExperienceWin(long winAmount, List<WildDragonSideExperienceSymbolData> symbolsSideExperienceData)
		{
			this.winAmount = winAmount;
			this.symbolsSideExperienceData = symbolsSideExperienceData;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.WILD_DRAGON_WIN; }
		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return winAmount; }

		/// <summary>
		/// Returns a new list on each call, so callers can add or remove entries without changing
		/// the win. The data objects are shared, so setting symbol on one shows in every copy.
		/// </summary>
		public List<WildDragonSideExperienceSymbolData> getSymbolsSideExperienceData()
		{
			return new List<WildDragonSideExperienceSymbolData>(symbolsSideExperienceData);
		}
	}
}
