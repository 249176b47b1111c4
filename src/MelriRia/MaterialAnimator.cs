using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Plays a one-shot animation of a float property of this object's material (e.g. a shine
	/// sweeping across a title), from one value to another over a duration.
	/// </summary>
	public class MaterialAnimator : MonoBehaviour
	{
		public string propertyName = "_ShineLocation";
		public float fromValue = 0f;
		public float toValue = 1f;
		public float duration = 1f;

		public void Play()
		{
			StopAllCoroutines();
			StartCoroutine(animate(GetComponent<Renderer>().material));
		}

		private IEnumerator animate(Material material)
		{
			for (float time = 0f; time < duration; time += Time.deltaTime)
			{
				material.SetFloat(propertyName, Mathf.Lerp(fromValue, toValue, time / duration));
				yield return null;
			}
			material.SetFloat(propertyName, toValue);
		}
	}
}
