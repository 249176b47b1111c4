/*
 * On Start, runs a GoKit experiment that inserts two relative local-position tweens into a
 * GoTweenFlow at growing start times and logs from each completion. Start calls
 * ImpossibleValidTest; StangelyBroken and BrokenTest1 build the same kind of flow with other
 * durations.
 */
using System;
using UnityEngine;

public class TweenTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ImpossibleValidTest();
	}
	
	private void StangelyBroken()
	{
		GoTweenFlow sequence = new GoTweenFlow();
		float fallingFlowTime = 0;
		for(int index = 0;index < 2;index++)
		{
			fallingFlowTime += .13f;
			GoTween symbolTween = null;
			// Relative mode makes the target an offset from the current position, and each tween
			// lasts a fixed 0.2 seconds.
			symbolTween = this.transform.localPositionTo(.2f,new Vector3(0,fallingFlowTime,0),true);
			symbolTween.setOnCompleteHandler((tween2)=> {			
					Debug.Log("StangelyBroken Success");
			});

			sequence.insert(fallingFlowTime, symbolTween);
		}
		sequence.play();
	}

	private void BrokenTest1()
	{
		GoTweenFlow sequence = new GoTweenFlow();
		float fallingFlowTime = 0;
		for(int index = 0;index < 2;index++)
		{
			fallingFlowTime += .00013f;
			GoTween symbolTween = null;
			symbolTween = tweenSymbolDownBy(this.gameObject, fallingFlowTime, ()=> {
				Debug.Log("Broken Test Success");
			});

			sequence.insert(fallingFlowTime, symbolTween);
		}
		sequence.play();
	}

	private void ImpossibleValidTest()
	{
		GoTweenFlow sequence = new GoTweenFlow();
		float fallingFlowTime = 0;
		for(int index = 0;index < 2;index++)
		{
			fallingFlowTime += .00013f;
			GoTween symbolTween = null;
			float symbolHeightInPixels = 1F;
			float symbolHeightInUnits = symbolHeightInPixels;
			float movementAmountInUnits = Mathf.Abs(fallingFlowTime);
			float movementAmountInSymbols = movementAmountInUnits / symbolHeightInUnits;
			// Duration equals distance divided by a height of 1, so the tweens start at 0.00013
			// and 0.00026 and last that same number of seconds.
			float movementTime = movementAmountInSymbols;

			Debug.Log ("ImpossibleValidTest MovementTime:"+movementTime);


			symbolTween = transform.localPositionTo(movementTime,new Vector3(0,fallingFlowTime,0),true);

			symbolTween.setOnCompleteHandler((tween2)=> {					
					Debug.Log("Impossible Valid Success");
			});

			sequence.insert(fallingFlowTime, symbolTween);
		}
		sequence.play();
	}


	/// <summary>
	/// Duration is distance in symbol heights, so one second covers 1000 units. A 0.00013 move
	/// therefore lasts 0.00000013 seconds.
	/// </summary>
	GoTween tweenSymbolDownBy(GameObject symbol, float yMovement, Action onCompletion)
	{
		float symbolHeightInPixels = 1000;
		float symbolHeightInUnits = symbolHeightInPixels;
		float movementAmountInUnits = Mathf.Abs(yMovement);
		float movementAmountInSymbols = movementAmountInUnits / symbolHeightInUnits;
		float movementTime = movementAmountInSymbols;
		
		GoTween retVal = symbol.transform.localPositionTo(movementTime,new Vector3(0,yMovement,0),true);
		retVal.setOnCompleteHandler(
				tween=> onCompletion()
			);
		return retVal;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
