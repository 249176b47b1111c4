using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The challenge's progress: after the lines the cells it counted and the new total for the bar,
	/// after a bonus the total the bonus brought; and at spin end, when the spin crossed a milestone,
	/// the end-screen win with its reward.
	/// </summary>
	public class ChallengeDirector : ISideExperienceDirector
	{
		private ChallengeResultData m_ShownResultData;
		private ChallengeResultData m_ShownEndScreenData;

		// The latest progress, each only once. The spin's own progress comes with the cells it
		// counted; what a bonus adds later comes alone.
		private IWin getProgressWin(ISpinResult spinResult)
		{
			ChallengeResultData resultData = SideExperienceDataFinder.getResultData<ChallengeResultData>(spinResult, SideExperienceDataType.CHALLENGE_EXPERIENCE);
			if (resultData == null || resultData == m_ShownResultData)
			{
				return null;
			}
			List<IChallengeSymbolData> symbolsData = new List<IChallengeSymbolData>();
			if (m_ShownResultData == null || !spinResult.resultSet.GetSideExperiencesResultData().Contains(m_ShownResultData))
			{
				foreach (ISideExperienceSymbolData symbolData in spinResult.resultSet.GetSideExperienceSymbolData())
				{
					if (symbolData is IChallengeSymbolData)
					{
						symbolsData.Add((IChallengeSymbolData)symbolData);
					}
				}
			}
			m_ShownResultData = resultData;
			return new ChallengeWin(resultData, symbolsData, false);
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return getProgressWin(spinResult);
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			if (winPosition == SideExperienceWinPosition.AFTER_BONUS_DISPLAY)
			{
				return getProgressWin(spinResult);
			}
			if (winPosition != SideExperienceWinPosition.BEFORE_SPIN_END)
			{
				return null;
			}
			ChallengeResultData resultData = SideExperienceDataFinder.getResultData<ChallengeResultData>(spinResult, SideExperienceDataType.CHALLENGE_EXPERIENCE);
			if (resultData == null || !resultData.isMilestoneCompleted || resultData == m_ShownEndScreenData)
			{
				return null;
			}
			m_ShownEndScreenData = resultData;
			return new ChallengeWin(resultData, new List<IChallengeSymbolData>(), true);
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
