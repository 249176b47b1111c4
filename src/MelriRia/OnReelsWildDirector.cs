/*
 * Scans every cell of the spin's result grid for ON_REELS_WILD side data and binds each entry to
 * the reel object at the same reel index and the symbol at the same row. It returns all entries as
 * one OnReelsWildWin, or null when none are found. The other hooks show nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the reels a landed wild spread over this spin, each cell bound to its reel and
	/// symbol.
	/// </summary>
	public class OnReelsWildDirector : ISideExperienceDirector
	{
		private MelriRia.ReelSystem m_ReelSystem;

		public OnReelsWildDirector(MelriRia.ReelSystem reelSystem)
		{
			m_ReelSystem = reelSystem;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<OnReelsWildSideExperienceSymbolData> symbolsData = new List<OnReelsWildSideExperienceSymbolData>();
			ResultSymbolData[][] resultSymbols = spinResult.resultSet.actualSymbols;
			for (int reel = 0; reel < resultSymbols.Length; reel++)
			{
				for (int row = 0; row < resultSymbols[reel].Length; row++)
				{
					foreach (ISideExperienceSymbolData sideExperienceData in resultSymbols[reel][row].sideExperiences)
					{
						if (sideExperienceData.type == SideExperienceDataType.ON_REELS_WILD)
						{
							OnReelsWildSideExperienceSymbolData symbolData = (OnReelsWildSideExperienceSymbolData)sideExperienceData;
							// Indexes the reel system with the grid's reel and row, so the two
							// layouts must line up. The data object is changed in place, so the
							// result set sees the binding as well.
							symbolData.reelObject = m_ReelSystem.reelsList[reel];
							symbolData.symbol = symbolData.reelObject.symbolList[row];
							symbolsData.Add(symbolData);
						}
					}
				}
			}
			if (symbolsData.Count == 0)
			{
				return null;
			}
			return new OnReelsWildWin(symbolsData);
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
