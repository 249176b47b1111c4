/*
 * Animates three birds flying along one three-point path. Their sprite animations start staggered.
 * An endless loop then resets all three to the first point and launches each on a five-second
 * spline tween, the second 2 s after the first and the third 0.8 s after that, before resting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class PandaTrailJunlgeBirdsScript : MonoBehaviour 
	{
		[SerializeField]
		private GameObject birdOne;
		[SerializeField]
		private GameObject birdTwo;
		[SerializeField]
		private GameObject birdThree;
		[SerializeField]
		private GameObject[] positionObjects;
		private List<Vector3> splinePoints;
		
		private void Start()
		{
			StartCoroutine(birdSequencing ());
			// The path is built once from the markers' local positions at Start.
			splinePoints = new List<Vector3>();
			splinePoints.Add(positionObjects[0].transform.localPosition);
			splinePoints.Add(positionObjects[1].transform.localPosition);
			splinePoints.Add(positionObjects[2].transform.localPosition);
			StartCoroutine(birdsAnimation());
		}
		
		private IEnumerator birdSequencing() 
		{
			birdOne.GetComponentInChildren<tk2dSpriteAnimator>().Play();
			yield return new WaitForSeconds(0.5f);
			birdTwo.GetComponentInChildren<tk2dSpriteAnimator>().Play();
			yield return new WaitForSeconds(0.3f);
			birdThree.GetComponentInChildren<tk2dSpriteAnimator>().Play();
		}
		
		private IEnumerator birdsAnimation()
		{	
			while(true)
			{		birdOne.transform.localPosition = positionObjects[0].transform.localPosition;
					birdTwo.transform.localPosition = positionObjects[0].transform.localPosition;
					birdThree.transform.localPosition = positionObjects[0].transform.localPosition;
					GoSpline spline = new GoSpline(splinePoints);
					var tweenProperty = new PositionPathTweenProperty(spline);
					var tweenConfig = new GoTweenConfig();
					tweenConfig.addTweenProperty(tweenProperty);
					var pathTween = new GoTween(birdOne.transform, 5f , tweenConfig);
					Go.addTween(pathTween);
					yield return new WaitForSeconds(2f);
					tweenProperty = new PositionPathTweenProperty(spline);
					tweenConfig = new GoTweenConfig();
					tweenConfig.addTweenProperty(tweenProperty);
					pathTween = new GoTween(birdTwo.transform, 5f , tweenConfig);
					Go.addTween(pathTween);
					yield return new WaitForSeconds(0.8f);
					tweenProperty = new PositionPathTweenProperty(spline);
					tweenConfig = new GoTweenConfig();
					tweenConfig.addTweenProperty(tweenProperty);
					pathTween = new GoTween(birdThree.transform, 5f , tweenConfig);
					Go.addTween(pathTween);
					// 3 plus a random 7 to 12 gives a 10 to 15 second rest; the third bird starts
					// 2.8 s into the pass and flies 5 s, so every flight ends before the next
					// reset.
					yield return new WaitForSeconds(3 + UnityEngine.Random.Range(7,12f));
			}
		}
	}
}
