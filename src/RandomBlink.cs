/*
 * Blinks by turning blinkShades on for 0.2 s after random gaps of 0.5 to 3 s. BlinkForSeconds
 * pauses that loop, holds the shades on for the given time and then starts the loop again.
 */
using System.Collections;
using UnityEngine;

public class RandomBlink : MonoBehaviour
{
	public GameObject blinkShades;
	private Coroutine mainBlinkCoroutine;

	// Use this for initialization
	void Start()
	{
		mainBlinkCoroutine = StartCoroutine(BlinkRoutine());
	}

	private IEnumerator BlinkRoutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(0.5f, 3f));
			blinkShades.SetActive(true);
			yield return new WaitForSeconds(0.2f);
			blinkShades.SetActive(false);
		}
	}

	public void BlinkForSeconds(float seconds)
	{
		StartCoroutine(blinkForSecondsRoutine(seconds));
	}
	
	private IEnumerator blinkForSecondsRoutine(float seconds)
	{
		// The random loop is stopped first so it cannot hide the shades during the hold, and the
		// handle is replaced when the loop restarts.
		StopCoroutine(mainBlinkCoroutine);
		blinkShades.SetActive(true);
		yield return new WaitForSeconds(seconds);
		blinkShades.SetActive(false);
		mainBlinkCoroutine = StartCoroutine(BlinkRoutine());
	}
}
