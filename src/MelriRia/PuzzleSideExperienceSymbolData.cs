/*
 * Marks a result symbol with the name of a puzzle piece and the atlas it comes from.
 * puzzlePieceObject is a GameObject slot that the constructor does not set.
 */
namespace MelriRia 
{
    using UnityEngine;

    public class PuzzleSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public string puzzlePiece = string.Empty;
        public string puzzlePieceAtlas = string.Empty;
        public GameObject puzzlePieceObject;

        public PuzzleSideExperienceSymbolData(string puzzlePiece, string puzzlePieceAtlas)
        {
            this.puzzlePiece = puzzlePiece;
            this.puzzlePieceAtlas = puzzlePieceAtlas;
        }

        public SideExperienceDataType type 
        {
            get { return SideExperienceDataType.PUZZLE_EXPERIENCE; }
        }
    }
}
