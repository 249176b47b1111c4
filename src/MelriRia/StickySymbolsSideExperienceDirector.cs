using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines of a spin of a sticky run, the held cells (bound to the reels' symbols) and the
	/// run's state. With stickySymbolsDisableBigWin a spin inside the run shows no big win of its own:
	/// the run's wins are shown together on its last spin.
	/// </summary>
	public class StickySymbolsSideExperienceDirector : ISideExperienceDirector
	{
		private MelriRia.ReelSystem m_ReelSystem;
		private bool m_DisableBigWin;

		public StickySymbolsSideExperienceDirector(MelriRia.ReelSystem reelSystem, bool disableBigWin)
		{
			m_ReelSystem = reelSystem;
			m_DisableBigWin = disableBigWin;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			StickySymbolsSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<StickySymbolsSideExperienceResultData>(spinResult, SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE);
			if (resultData == null)
			{
				return null;
			}
			if (m_DisableBigWin && !resultData.lastSpin)
			{
				spinResult.bigWinType = BIG_WIN_TYPE.NONE;
			}
			List<StickySymbolsSideExperienceSymbolData> symbolsData = SideExperienceDataFinder.getSymbolsData<StickySymbolsSideExperienceSymbolData>(spinResult, SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE);
			foreach (StickySymbolsSideExperienceSymbolData symbolData in symbolsData)
			{
				symbolData.reelObject = m_ReelSystem.reelsList[symbolData.column];
				symbolData.symbol = symbolData.reelObject.symbolList[symbolData.row];
			}
			return new StickySymbolsSideExperienceWin(symbolsData, resultData);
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
			return false;
		}
	}
}
