/*
 * After waiting delayBeforePop seconds, target swells to 1.1 over 0.25 s and settles back to 1
 * over 0.1 s; OnDestroy kills any of these tweens still running.
 */
using UnityEngine;

public class DelayButtonPop : MonoBehaviour {

	public GameObject target;

	public float delayBeforePop = 1f;
	
	// Use this for initialization
	void Start () 
	{
        GoTweenChain popupChain = new GoTweenChain();

        popupChain.appendDelay(delayBeforePop);

        popupChain.append(target.transform.scaleTo(0.25f, new Vector3(1.1f, 1.1f, 1f)));
        popupChain.append(target.transform.scaleTo(0.1f, new Vector3(1f, 1f, 1f)));

        popupChain.play();
	
	}
	
    void OnDestroy()
    {
        if (target != null) Go.killAllTweensWithTarget(target.transform);
    }
}
