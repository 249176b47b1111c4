using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A particle trail that flies once: DestroyParticles stops its emitters at the end of the
	/// flight and removes the object when the last particles have died out.
	/// </summary>
	public class OneTimeParticleTrail : MonoBehaviour
	{
		public void DestroyParticles()
		{
			float longestLifetime = 0f;
			foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
			{
				particles.enableEmission = false;
				particles.Stop();
				longestLifetime = Mathf.Max(longestLifetime, particles.startLifetime);
			}
			Destroy(gameObject, longestLifetime);
		}
	}
}
