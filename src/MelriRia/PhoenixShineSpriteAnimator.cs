using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Sweeps a shine across the phoenix sprite by moving the shine texture offset once.
	/// </summary>
	public class PhoenixShineSpriteAnimator : MonoBehaviour
	{
		public SpriteRenderer shineSprite;
		public float duration = 1f;

		public void startShineAnimation()
		{
			StartCoroutine(Shine());
		}

		private IEnumerator Shine()
		{
			Material material = shineSprite.material;
			float elapsed = 0f;
			while (elapsed < duration)
			{
				material.SetVector("_ShineTex_ST", new Vector4(1f, 1f, Mathf.Lerp(-1f, 1f, elapsed / duration), 0f));
				yield return null;
				elapsed += Time.deltaTime;
			}
			material.SetVector("_ShineTex_ST", new Vector4(1f, 1f, 1f, 0f));
		}
	}
}
