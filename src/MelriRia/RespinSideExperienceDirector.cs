using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines of a spin of a respin run, the held respin cells (bound to the reels' symbols)
	/// and the respins left. With disableLinesDuringRespin the lines do not cycle at the end of a spin
	/// that a respin follows.
	/// </summary>
	public class RespinSideExperienceDirector : ISideExperienceDirector
	{
		private MelriRia.ReelSystem m_ReelSystem;
		private bool m_DisableLinesDuringRespin;

		public RespinSideExperienceDirector(MelriRia.ReelSystem reelSystem, bool disableLinesDuringRespin)
		{
			m_ReelSystem = reelSystem;
			m_DisableLinesDuringRespin = disableLinesDuringRespin;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<RespinSideExperienceSymbolData> symbolsData = SideExperienceDataFinder.getSymbolsData<RespinSideExperienceSymbolData>(spinResult, SideExperienceDataType.RESPIN_EXPERIENCE);
			if (symbolsData.Count == 0)
			{
				return null;
			}
			foreach (RespinSideExperienceSymbolData symbolData in symbolsData)
			{
				symbolData.symbol = m_ReelSystem.reelsList[symbolData.column].symbolList[symbolData.row];
			}
			return new RespinSideExperienceWin(symbolsData, SideExperienceDataFinder.getResultData<RespinsLeftResultData>(spinResult, SideExperienceDataType.RESPINS_LEFT));
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return m_DisableLinesDuringRespin && spinResult.hasRespin;
		}
	}
}
