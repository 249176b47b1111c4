/*
 * Sways the object in an endless loop of relative z-rotations: +5 degrees over 2.5 s, -12 over 5
 * s, then +7 over 3 s. They net to zero, so it does not drift. Waits of 3.5 s, 5 s and 3 to 8 s
 * follow them.
 */
using UnityEngine;
using System.Collections;

//simple script for rotating back and forth
public class timedRotationScript : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(rotateRoutine());	
	}
	
	private IEnumerator rotateRoutine()
	{
		while(true)
		{	var currentTween = transform.localRotationTo(2.5f, Quaternion.Euler(new Vector3(0f,0f,5)),true);
			currentTween.easeType = GoEaseType.QuadOut;
			Go.addTween(currentTween);
			yield return new WaitForSeconds(3.5f);
			currentTween = transform.localRotationTo(5, Quaternion.Euler(new Vector3(0f,0f,-12)),true);
			currentTween.easeType = GoEaseType.QuadInOut;
			Go.addTween(currentTween);
			yield return new WaitForSeconds(5f);
			currentTween = transform.localRotationTo(3, Quaternion.Euler(new Vector3(0f,0f,7)),true);
			currentTween.easeType = GoEaseType.QuadOut;
			Go.addTween(currentTween);
			yield return new WaitForSeconds(3f + UnityEngine.Random.Range(0,5f));
		}
	}
}
