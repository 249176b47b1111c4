using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Extra graphics over a sticky symbol; endAnimation stops its particles and fades its sprites.
	/// </summary>
	public class StickySymbolSideExperienceAdditionalGraphicsScript : MonoBehaviour
	{
		public float fadeDuration = 0.5f;

		public void endAnimation()
		{
			foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
			{
				particles.Stop();
			}
			foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
			{
				Go.addTween(sprite.Fade(fadeDuration, 0f));
			}
		}
	}
}
