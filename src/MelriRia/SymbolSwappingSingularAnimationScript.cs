using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Swaps one symbol: the old sprite fades out while the new one fades in, with its sound.
	/// </summary>
	public class SymbolSwappingSingularAnimationScript : MonoBehaviour
	{
		public SpriteRenderer fromSprite;
		public SpriteRenderer toSprite;
		public float duration = 0.5f;

		public void startAnimation()
		{
			SoundHolder soundHolder = GetComponent<SoundHolder>();
			if (soundHolder != null && soundHolder.sound != null)
			{
				SoundManager.sharedManager().playEffectFromClip(soundHolder.sound);
			}
			if (fromSprite != null)
			{
				Go.addTween(fromSprite.Fade(duration, 0f));
			}
			if (toSprite != null)
			{
				toSprite.color = new Color(1f, 1f, 1f, 0f);
				Go.addTween(toSprite.Fade(duration, 1f));
			}
		}
	}
}
