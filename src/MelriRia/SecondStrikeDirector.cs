namespace MelriRia
{
	/// <summary>
	/// The second strike of a spin that would have lost: its board runs just before the scatter when
	/// the spin also won one, otherwise when the spin ends.
	/// </summary>
	public class SecondStrikeDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			SecondStrikeResultData resultData = SideExperienceDataFinder.getResultData<SecondStrikeResultData>(spinResult, SideExperienceDataType.SECOND_STRIKE_DATA);
			if (resultData == null)
			{
				return null;
			}
			SideExperienceWinPosition boardPosition = spinResult.hasScatter ? SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY : SideExperienceWinPosition.BEFORE_SPIN_END;
			if (winPosition != boardPosition)
			{
				return null;
			}
			return new SecondStrikeWin(winPosition, resultData);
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
