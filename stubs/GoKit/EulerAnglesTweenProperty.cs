// Stand-in for the GoKit tweening library's EulerAnglesTweenProperty: tweens a Transform's eulerAngles or localEulerAngles.
using UnityEngine;

public class EulerAnglesTweenProperty : RotationTweenProperty
{
	public EulerAnglesTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalEulerAngles = false)
		: base(endValue, isRelative, useLocalEulerAngles)
	{
	}
}
