using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A challenge's progress on the machine: the counted cells and the new total for the bar, or,
	/// as the end-screen win at spin end, the milestone crossed and its reward (already credited by
	/// the challenge manager).
	/// </summary>
	public class ChallengeWin : ISideExperienceWin
	{
		private List<IChallengeSymbolData> m_SymbolsData;
		private long m_Reward;

		public ChallengeWin(ChallengeResultData resultData, List<IChallengeSymbolData> symbolsData, bool isEndScreenWin)
		{
			m_SymbolsData = symbolsData;
			m_Reward = resultData.reward;
			accumulated = resultData.accumulated;
			target = resultData.milestoneTarget;
			wasChallengeCompleted = resultData.isMilestoneCompleted;
			this.isEndScreenWin = isEndScreenWin;
		}

		public int accumulated { get; private set; }
		public long target { get; private set; }
		public bool wasChallengeCompleted { get; private set; }
		public bool isEndScreenWin { get; private set; }

		public List<IChallengeSymbolData> GetSymbolsChallengeData() { return m_SymbolsData; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return m_Reward; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.CHALLENGE_WIN; }
	}
}
