// Stand-in for the GoKit tweening library's GoKitTweenExtensions: Transform (and Material) shortcuts that start a one-property tween through Go.to.
using UnityEngine;

/// <summary>
/// Each shortcut wraps one property in a new GoTweenConfig and hands it to Go.to, so the tween
/// joins Go and is advanced each frame; scaleFrom goes through Go.from, which marks the config as a
/// from tween, and the float scaleTo scales all three axes alike.
/// </summary>
public static class GoKitTweenExtensions
{
	static GoTween to(object self, float duration, AbstractTweenProperty property)
	{
		return Go.to(self, duration, new GoTweenConfig().addTweenProperty(property));
	}

	public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
	{
		return scaleTo(self, duration, new Vector3(endValue, endValue, endValue), isRelative);
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new ScaleTweenProperty(endValue, isRelative));
	}

	public static GoTween scaleFrom(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.from(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}

	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new PositionTweenProperty(endValue, isRelative));
	}

	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new PositionTweenProperty(endValue, isRelative, true));
	}

	public static GoTween rotationTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new RotationTweenProperty(endValue, isRelative));
	}

	public static GoTween rotationTo(this Transform self, float duration, Quaternion endValue, bool isRelative = false)
	{
		return to(self, duration, new RotationQuaternionTweenProperty(endValue, isRelative));
	}

	public static GoTween localRotationTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new RotationTweenProperty(endValue, isRelative, true));
	}

	public static GoTween localRotationTo(this Transform self, float duration, Quaternion endValue, bool isRelative = false)
	{
		return to(self, duration, new RotationQuaternionTweenProperty(endValue, isRelative, true));
	}

	public static GoTween eulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new EulerAnglesTweenProperty(endValue, isRelative));
	}

	public static GoTween localEulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new EulerAnglesTweenProperty(endValue, isRelative, true));
	}

	public static GoTween shake(this Transform self, float duration, Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		return to(self, duration, new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
	}

	public static GoTween colorTo(this Material self, float duration, Color endValue, string colorName = "_Color")
	{
		return to(self, duration, new MaterialColorTweenProperty(endValue, colorName));
	}
}
