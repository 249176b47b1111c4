using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// What the side-experience directors read from a spin: the cells' data of one experience, and its
	/// result data.
	/// </summary>
	public static class SideExperienceDataFinder
	{
		public static List<T> getSymbolsData<T>(ISpinResult spinResult, SideExperienceDataType type) where T : class, ISideExperienceSymbolData
		{
			List<T> symbolsData = new List<T>();
			foreach (ResultSymbolData resultSymbol in spinResult.resultSet.actualSymbolsArray.getResultSymbolsList())
			{
				foreach (ISideExperienceSymbolData symbolData in resultSymbol.sideExperiences)
				{
					if (symbolData.type == type)
					{
						symbolsData.Add((T)symbolData);
					}
				}
			}
			return symbolsData;
		}

		// The last entry of the type: an experience that adds to the spin again (after a bonus, a
		// cascade) leaves its latest state last.
		public static T getResultData<T>(ISpinResult spinResult, SideExperienceDataType type) where T : class, ISideExperienceResultData
		{
			return (T)spinResult.resultSet.GetSideExperiencesResultData().FindLast(data => data.type == type);
		}
	}
}
