/*
 * Forwards OnAnimationEnded calls to the onAnimationEnded callback when one is set.
 */
using UnityEngine;
using System;
public class ThunderCatsAnimationFunctions : MonoBehaviour {

	public Action onAnimationEnded;

	public void OnAnimationEnded()
	{
		if(onAnimationEnded != null)
		{
			onAnimationEnded();
		}

	}
}
