using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The reward wheel the collect symbols spun: the cells, the wheel's rewards, the one drawn and
	/// the coins it pays (free spins pay none here).
	/// </summary>
	public class RewardFromSymbolSideExperienceWin : ISideExperienceWin
	{
		public RewardFromSymbolSideExperienceWin(RewardFromSymbolSideExperienceResultData resultData, List<RewardFromSymbolSideExperienceSymbolData> symbolsData)
		{
			this.resultData = resultData;
			this.symbolsData = symbolsData;
		}

		public RewardFromSymbolSideExperienceResultData resultData { get; private set; }
		public List<RewardFromSymbolSideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return resultData.m_WinAmount; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.REWARD_FROM_SYMBOL_WIN; }
	}
}
