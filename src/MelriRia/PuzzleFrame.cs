using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The frame inside the puzzle bag: instructions, the atlas of the current puzzle, a flash when
	/// a piece lands, and the complete picture.
	/// </summary>
	public class PuzzleFrame : MonoBehaviour
	{
		public GameObject instructions;
		public GameObject completePuzzle;
		public GameObject frameOverlay;
		public GameObject[] puzzleFrameEdges;
		public SpriteRenderer flashSprite;
		public tk2dSprite[] pieceSprites;

		public void ShowInstructions()
		{
			instructions.SetActive(true);
		}

		public void HideInstructions()
		{
			instructions.SetActive(false);
		}

		public void SetAtlas(string atlasName, string resourceRequestTag)
		{
			foreach (tk2dSprite sprite in pieceSprites)
			{
				sprite.SetSprite(atlasName + "_" + sprite.name);
			}
		}

		public void Flash()
		{
			flashSprite.color = new Color(1f, 1f, 1f, 1f);
			Go.addTween(flashSprite.Fade(0.4f, 0f));
		}

		public void ShowCompletePuzzle()
		{
			completePuzzle.SetActive(true);
		}
	}
}
