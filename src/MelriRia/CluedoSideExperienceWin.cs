using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A Cluedo round: the character cells, whether a game starts, goes on or is over, and, when it is
	/// won, the spins' wins it pays.
	/// </summary>
	public class CluedoSideExperienceWin : ISideExperienceWin
	{
		public CluedoSideExperienceWin(CluedoSideExperienceResultData resultData, List<CluedoSideExperienceSymbolData> symbolsData)
		{
			this.resultData = resultData;
			this.symbolsData = symbolsData;
		}

		public CluedoSideExperienceResultData resultData { get; private set; }
		public List<CluedoSideExperienceSymbolData> symbolsData { get; private set; }

		public WIN_TYPE getWinType() { return WIN_TYPE.SIDE_EXPERIENCE; }
		public long getWinAmount() { return resultData.isWon ? resultData.winAmount : 0; }
		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
		public SIDE_WIN_TYPE getSideWinType() { return SIDE_WIN_TYPE.CLUEDU_WIN; }
	}
}
