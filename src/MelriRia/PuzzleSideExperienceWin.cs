/*
 * Holds one puzzle piece award: the piece object on the reel, the item ID of its slot in the bag,
 * the atlas name for the frame and the win amount. The displayer reads these in
 * DisplaySideExperience. The type always reports itself as a puzzle side win of the
 * side-experience win type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class PuzzleSideExperienceWin : IWin, ISideExperienceWin
	{
		private GameObject puzzlePiece;
		/// <summary>
		/// A value above zero makes the displayer play the puzzle-complete experience and then
		/// reset the bag.
		/// </summary>
		private long winAmount;
		private string itemID;
		private string atlasName;
		private List<ISideExperienceResultData> _sideExperienceResultData;

		public PuzzleSideExperienceWin(GameObject puzzlePiece, string itemID, string atlasName, long winAmount)
		{
			this.puzzlePiece = puzzlePiece;
			this.winAmount = winAmount;
			this.itemID = itemID;
			this.atlasName = atlasName;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.PUZZLE_WIN;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
			return winAmount;
		}

		public List<ISideExperienceResultData> SideExperienceResultData {
			get {
				return this._sideExperienceResultData;
			}
			set {
				this._sideExperienceResultData = value;
			}
		}

		public GameObject getPuzzlePieceObject()
		{
			return puzzlePiece;
		}

		public string getItemID()
		{
			return itemID;
		}

		public string getAtlasName()
		{
			return atlasName;
		}
	}
}
