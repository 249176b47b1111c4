using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A puzzle piece shown on a reel: it flashes, its background fades, and puzzlePieceObject is the
	/// part that flies into the bag.
	/// </summary>
	public class PuzzlePiece : MonoBehaviour
	{
		public GameObject puzzlePieceObject;
		public SpriteRenderer flashSprite;
		public SpriteRenderer background;

		public void Flash()
		{
			if (flashSprite != null)
			{
				flashSprite.color = new Color(1f, 1f, 1f, 1f);
				Go.addTween(flashSprite.Fade(0.5f, 0f));
			}
		}

		public void FadeBackground()
		{
			if (background != null)
			{
				Go.addTween(background.Fade(0.5f, 0f));
			}
		}
	}
}
