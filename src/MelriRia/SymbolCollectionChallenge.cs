using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Counts the challenge's symbol on the visible reels, and on the symbols a cascade drops in;
	/// each counted cell is marked for the bar's collect animation.
	/// </summary>
	public class SymbolCollectionChallenge : AbstractChallenge
	{
		public SymbolCollectionChallenge(ChallengeConstructorData challengeData) : base(challengeData.target, new ChallengeProgressionData())
		{
			m_Data.symbolToCollect = challengeData.symbolToCollect;
		}

		public override void handleSpinAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
		{
			collect(resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions());
		}

		public override void HandleSpinResultAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
		{
			collect(cascadedSymbols);
		}

		private void collect(List<ResultSymbolData> cells)
		{
			foreach (ResultSymbolData cell in cells)
			{
				if (cell.IsOfType(m_Data.symbolToCollect))
				{
					cell.AddSideExperienceData(new ChallengeSymbolData());
					accumulated++;
				}
			}
		}
	}
}
