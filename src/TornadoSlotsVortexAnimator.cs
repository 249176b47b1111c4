/*
 * Controls a vortex made of three particle systems plus a separate explosion. startVortexAnimation
 * starts the three systems, waits 0.2 s, then tweens each one's rotation with a SineIn ease, so
 * the spin speeds up over time. stopVortexAnimation stops the three systems without touching the
 * rotation tweens. runExplosionAnimation plays the explosion on its own.
 */
using UnityEngine;
using System.Collections;

public class TornadoSlotsVortexAnimator : MonoBehaviour 
{
	[SerializeField] private GameObject debreeVortexSystem;
	[SerializeField] private GameObject innerVortexSystem;
	[SerializeField] private GameObject outerVortexSystem;

	[SerializeField] private GameObject explosionSystem;

	private ParticleSystem debreeParticleSystem;
	private ParticleSystem innerParticleSystem;
	private ParticleSystem outerParticleSystem;
	private ParticleSystem explosionParticleSystem;
	
	private GoTween debreeRotation;
	private GoTween innerRotation;
	private GoTween outerRotation;

	private void Awake()
	{
		innerParticleSystem = innerVortexSystem.GetComponent<ParticleSystem>();
		outerParticleSystem = outerVortexSystem.GetComponent<ParticleSystem>();
		debreeParticleSystem = debreeVortexSystem.GetComponent<ParticleSystem>();
		explosionParticleSystem = explosionSystem.GetComponent<ParticleSystem>();
	}

	public IEnumerator startVortexAnimation()
	{
		// Earlier inner and outer tweens are destroyed before new ones are made, so two tweens
		// never drive one transform.
		if (innerRotation != null)
		{
			innerRotation.destroy();
		}
		if (outerRotation != null)
		{
			outerRotation.destroy();
		}
		innerParticleSystem.Play();
		outerParticleSystem.Play();
		debreeParticleSystem.Play();
		yield return new WaitForSeconds(0.2f);

		// Inner makes 36 turns in 8.3 s, outer 12 in 7.8 s, and debris 4 in 7.8 s, so the inner
		// ring spins fastest.
		innerRotation = GoKitTweenExtensions.rotationTo(innerVortexSystem.transform, 8.3f, new Vector3(0, 0, 360 * 36), true);
		innerRotation.easeType = GoEaseType.SineIn;
		Go.addTween(innerRotation);

		outerRotation = GoKitTweenExtensions.rotationTo(outerVortexSystem.transform, 7.8f, new Vector3(0, 0, 360 * 12), true);
		outerRotation.easeType = GoEaseType.SineIn;
		Go.addTween(outerRotation);

		debreeRotation = GoKitTweenExtensions.rotationTo(debreeVortexSystem.transform, 7.8f, new Vector3(0, 0, 360 * 4), true);
		debreeRotation.easeType = GoEaseType.SineIn;
		Go.addTween(debreeRotation);
	}

	public void stopVortexAnimation()
	{
		innerParticleSystem.Stop();
		outerParticleSystem.Stop();
		debreeParticleSystem.Stop();
	}

	public void runExplosionAnimation()
	{
		explosionParticleSystem.Play();
	}
}
