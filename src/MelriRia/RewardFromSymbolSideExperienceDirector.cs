/*
 * Builds the reward-wheel win that is shown after the line wins. Only the after-lines slot returns
 * a win, and every other slot gives null. The win pairs the spin's REWARD_FROM_SYMBOL result data
 * with the symbol data of the same type.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// After the lines, the reward wheel the collect symbols spun and what it gave.
	/// </summary>
	public class RewardFromSymbolSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			RewardFromSymbolSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<RewardFromSymbolSideExperienceResultData>(spinResult, SideExperienceDataType.REWARD_FROM_SYMBOL);
			// A spin without reward-from-symbol result data yields no win in this slot, even if
			// symbol data is present.
			if (resultData == null)
			{
				return null;
			}
			return new RewardFromSymbolSideExperienceWin(resultData, SideExperienceDataFinder.getSymbolsData<RewardFromSymbolSideExperienceSymbolData>(spinResult, SideExperienceDataType.REWARD_FROM_SYMBOL));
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
