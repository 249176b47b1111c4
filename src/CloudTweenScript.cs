/*
 * Loops a cloud drift forever: each pass resets the object to its Awake position, then tweens it
 * 3500 units along x over a random 150 to 350 seconds.
 */
using UnityEngine;
using System.Collections;
using System;

public class CloudTweenScript : MonoBehaviour {
	
	private Vector3 originalPosition;
	
	private Vector3 movementVector = new Vector3(3500,0,0);
	
	private void Awake()
	{
		originalPosition = this.transform.position;
	}
	
	private void Start()
	{
		StartCoroutine(couldMove());
	}
	
	private IEnumerator couldMove()
	{
		while(true)
		{
			yield return StartCoroutine(runCloudMovementTween());
		}	
	}
	
	private IEnumerator runCloudMovementTween()
	{
		transform.position = originalPosition;
		float timeToMoveDistance = UnityEngine.Random.Range(150,350f);
		Go.addTween(gameObject.transform.positionTo(timeToMoveDistance,movementVector,true));
		// Waiting the tween's own duration lets each drift finish before the next pass resets the
		// position.
		yield return new WaitForSeconds(timeToMoveDistance);
	}
	
	private void OnDestroy()
	{
		StopAllCoroutines();
		Go.killAllTweensWithTarget(gameObject.transform);
	}	
}
