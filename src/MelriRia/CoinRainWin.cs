/*
 * Holds the coin rain's payout, which getWinAmount returns unchanged, and reports itself as a
 * coin-rain side-experience win.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A coin rain: the coins it pays.
	/// </summary>
	public class CoinRainWin : ISideExperienceWin
	{
		public CoinRainWin(long winAmount)
		{
			this.winAmount = winAmount;
		}

		public long winAmount { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return winAmount; }
		/// <summary>
		/// The constructor does not fill this.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.COIN_RAIN_WIN; }
	}
}
