/*
 * Builds the side bar's win after the lines from the spin's bar result data and the cells carrying
 * bar symbol data. Before the lines and for positions it gives nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// After the lines, the collected symbols and the bar's new state; when the bar is full the win pays
	/// its reward.
	/// </summary>
	public class SymbolSideBarSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			SymbolSideBarSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<SymbolSideBarSideExperienceResultData>(spinResult, SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE);
			// With no bar result data there is no bar win this spin.
			if (resultData == null)
			{
				return null;
			}
			List<SymbolSideBarSideExperienceData> symbolsData = SideExperienceDataFinder.getSymbolsData<SymbolSideBarSideExperienceData>(spinResult, SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE);
			// Pays only once the bar is full: progress 0.6 gives 0, and 1.0 gives currentReward. A
			// win is returned even at 0, so the bar's state and cells still reach the view.
			long winAmount = resultData.data.progress >= 1 ? resultData.data.currentReward : 0;
			return new SymbolSideBarSideExperienceWin(winAmount, resultData.data, symbolsData);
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
