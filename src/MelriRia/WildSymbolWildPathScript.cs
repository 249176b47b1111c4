using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The glow of a wild-path wild: shows itself and plays its sprite animation and particles.
	/// </summary>
	public class WildSymbolWildPathScript : MonoBehaviour
	{
		public tk2dSpriteAnimator glowAnimator;
		public ParticleSystem glowParticles;

		public void startWildAnimation()
		{
			gameObject.SetActive(true);
			if (glowAnimator != null)
			{
				glowAnimator.Play();
			}
			if (glowParticles != null)
			{
				glowParticles.Play();
			}
		}
	}
}
