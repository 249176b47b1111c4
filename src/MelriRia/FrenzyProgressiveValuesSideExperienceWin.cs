using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The frenzy wheel's progressive values: before the lines the values after this spin's bet,
	/// after the bonus the values the wheel landed on and the coins they pay.
	/// </summary>
	public class FrenzyProgressiveValuesSideExperienceWin : ISideExperienceWin
	{
		private long m_WinAmount;

		public FrenzyProgressiveValuesSideExperienceWin(FrenzyProgressiveValuesSideExperienceResultData resultData, long winAmount, SideExperienceWinPosition winPosition)
		{
			this.resultData = resultData;
			m_WinAmount = winAmount;
			this.winPosition = winPosition;
		}

		public FrenzyProgressiveValuesSideExperienceResultData resultData { get; private set; }
		public SideExperienceWinPosition winPosition { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return m_WinAmount; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.FRENZY_PROGRESSIVE_WIN; }
	}
}
