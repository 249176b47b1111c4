/*
 * Holds one lucky call's coin payout as a side experience win. It reports a fixed win type and
 * side win type, and the amount set when it is constructed.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A lucky call: the coins it pays.
	/// </summary>
	public class LuckyCallWin : ISideExperienceWin
	{
		public LuckyCallWin(long winAmount)
		{
			this.winAmount = winAmount;
		}

		public long winAmount { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return winAmount; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.LUCKY_CALL; }
	}
}
