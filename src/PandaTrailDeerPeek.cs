/*
 * Makes the object peek in a loop: it slides 80 units left over 3 s, holds, slides back over 1.5
 * s, then stays hidden 5 to 10 seconds.
 */
using UnityEngine;
using System.Collections;

public class PandaTrailDeerPeek : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(moveRoutine());	
	}
	
	private IEnumerator moveRoutine()
	{
		while(true)
		{	
			var currentTween = transform.localPositionTo(3f, new Vector3(-80,0,0),true);
			currentTween.easeType = GoEaseType.QuadOut;
			Go.addTween(currentTween);
			yield return new WaitForSeconds(5);
			currentTween = transform.localPositionTo(1.5f, new Vector3(80,0,0),true);
			currentTween.easeType = GoEaseType.QuadIn;
			Go.addTween(currentTween);
			yield return new WaitForSeconds(5 + UnityEngine.Random.Range(0,5f));
		}
	}
}
