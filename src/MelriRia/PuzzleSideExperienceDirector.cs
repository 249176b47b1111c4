using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Before the lines, the puzzle piece that landed on a cell this spin (at most one a spin), with
	/// the reward when it completed the puzzle.
	/// </summary>
	public class PuzzleSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			List<PuzzleSideExperienceSymbolData> symbolsData = SideExperienceDataFinder.getSymbolsData<PuzzleSideExperienceSymbolData>(spinResult, SideExperienceDataType.PUZZLE_EXPERIENCE);
			if (symbolsData.Count == 0)
			{
				return null;
			}
			PuzzleSideExperienceResultData resultData = SideExperienceDataFinder.getResultData<PuzzleSideExperienceResultData>(spinResult, SideExperienceDataType.PUZZLE_EXPERIENCE);
			long reward = resultData != null ? resultData.reward : 0;
			PuzzleSideExperienceSymbolData piece = symbolsData[0];
			return new PuzzleSideExperienceWin(piece.puzzlePieceObject, piece.puzzlePiece, piece.puzzlePieceAtlas, reward);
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
