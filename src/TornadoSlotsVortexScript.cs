/*
 * Spins this object about Z by a random 180 to 720 degrees over 1.75 s each time
 * startRotationSequence is called.
 */
using UnityEngine;

public class TornadoSlotsVortexScript : MonoBehaviour 
{
    public void startRotationSequence()
    {
		float val = Random.Range(0.5f, 2);
		Vector3 rotationTo = new Vector3(0, 0, val * 360);
        Go.addTween(GoKitTweenExtensions.localRotationTo(gameObject.transform, 1.75f, rotationTo, true));
    }
}
