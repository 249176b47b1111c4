using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The small five- or six-of-a-kind popup: it shows for displayDuration seconds, raises
	/// onComplete and removes itself.
	/// </summary>
	public class AbstractXOfAKindScreen : MonoBehaviour
	{
		public float displayDuration = 3f;

		public event Action onComplete;

		IEnumerator Start()
		{
			yield return new WaitForSeconds(displayDuration);
			if (onComplete != null)
			{
				onComplete();
			}
			Destroy(gameObject);
		}
	}
}
