/*
 * Turns a spin's coin-rain result into a win that is offered only after the lines. Every other
 * hook returns nothing, adds nothing and leaves the spin-end lines on.
 */
namespace MelriRia
{
	/// <summary>
	/// After the lines, the coin rain a spin triggered, with the coins it pays.
	/// </summary>
	public class CoinRainDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			CoinRainSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<CoinRainSideExperienceResultData>(spinResult, SideExperienceDataType.COIN_RAIN);
			// A spin with no coin-rain data gets no win. Otherwise only the amount is carried
			// over, and the win's result-data list stays unset.
			if (resultData == null)
			{
				return null;
			}
			return new CoinRainWin(resultData.winAmount);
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
