using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Night of the wolf side experience.
	/// </summary>
	public class NightOfTheWolfSideExperienceDirector : ISideExperienceDirector
	{
		/// <summary>
		/// Gets the night of the wolf experience WIN before line display. This method is used by overview screens.
		/// </summary>
		/// <returns>Returns the night of the wolf win.</returns>
		/// <param name="spinResult">Spin result.</param>
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
		}

		/// <summary>
		/// Getexperiences wins after the lines.
		/// </summary>
		/// <returns>Always returns null so caller uses main reel Director instead</returns>
		/// <param name="spinResult">Spin result.</param>
		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		/// <summary>
		/// Gets the night of the wolf experience WIN for position.
		/// </summary>
		/// <returns>The night of the wolf experience WIN for position.</returns>
		/// <param name="spinResult">Spin result.</param>
		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			if (winPosition == SideExperienceWinPosition.BEFORE_SPIN_END || winPosition == SideExperienceWinPosition.BEFORE_LINE_DISPLAY)
			{
				// Gathers every NIGHT_OF_THE_WOLF entry on every result symbol; a symbol may add
				// several entries.
				var resultSymbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

				var resultSymbolsWithNightOfTheWolfSymbol = new List<NightOfTheWolfSideExperienceSymbolData>();

				foreach(var symbolData in resultSymbolsList)
				{
					foreach(var experienceData in symbolData.sideExperiences)
					{
						if (experienceData.type == SideExperienceDataType.NIGHT_OF_THE_WOLF)
						{
							var nightOfTheWolfSymbolData = (NightOfTheWolfSideExperienceSymbolData)experienceData;
							resultSymbolsWithNightOfTheWolfSymbol.Add(nightOfTheWolfSymbolData);
						}
					}
				}

				// Defaults to an empty result object, so the win is built even when the spin
				// carries no matching result data; only the first match is used.
				var resultData = new NightOfTheWolfSideExperienceResultData();

				var experiencesInSpinResult = spinResult.resultSet.GetSideExperiencesResultData();

				foreach(var experienceData in experiencesInSpinResult)
				{
					if (experienceData.type == SideExperienceDataType.NIGHT_OF_THE_WOLF)
					{
						resultData = (NightOfTheWolfSideExperienceResultData)experienceData;
						break;
					}
				}

				return new NightOfTheWolfSideExperienceWin(resultSymbolsWithNightOfTheWolfSymbol, resultData, winPosition);
			}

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
