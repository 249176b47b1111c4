/*
 * When this object's tk2dUIItem is clicked, simulates a click on remoteButtonToTrigger, optionally
 * disabling the target's child tk2dUITweenItem during that simulated click and re-enabling it
 * afterwards.
 */
using UnityEngine;

public class ButtonToButtonClick : MonoBehaviour {

	public tk2dUIItem remoteButtonToTrigger;
	public bool disableTargetButtonTween = false;
	void Awake(){
		this.GetComponent<tk2dUIItem>().OnClick += onThisButtonClick;
	}
	void onThisButtonClick(){
		tk2dUITweenItem tween = remoteButtonToTrigger.GetComponentInChildren<tk2dUITweenItem>();
		if(disableTargetButtonTween && tween != null) {
			tween.enabled = false;
		}
		remoteButtonToTrigger.SimulateClick();

		if(disableTargetButtonTween && tween != null ) {
			tween.enabled = true;
		}
	}
}
