// Stand-in for CartoonFX's CFX_AutoDestructShuriken: destroys its GameObject once the ParticleSystem on it holds no more live particles.
using System.Collections;
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
	void OnEnable()
	{
		StartCoroutine(CheckIfAlive());
	}

	IEnumerator CheckIfAlive()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if (ps == null || ps.particleCount == 0)
			{
				Destroy(gameObject);
				yield break;
			}
		}
	}
}
