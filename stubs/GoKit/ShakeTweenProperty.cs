// Stand-in for the GoKit tweening library's ShakeTweenProperty: jolts a Transform's position, scale and/or Euler angles by random offsets that die away, then puts them back.
using System;
using UnityEngine;

public class ShakeTweenProperty : AbstractTweenProperty
{
	/// <summary>
	/// One fixed-seed generator is shared by every shake, so the offsets repeat the same sequence
	/// on each run, unlike GoKit, which draws them from UnityEngine.Random.Range.
	/// </summary>
	static readonly System.Random _random = new System.Random(12345);
	readonly Vector3 _shakeMagnitude;
	readonly GoShakeType _shakeType;
	readonly int _frameMod;
	readonly bool _useLocalProperties;
	Transform _target;
	Vector3 _position, _scale, _eulers;
	int _frame;

	public ShakeTweenProperty(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		_shakeMagnitude = shakeMagnitude;
		_shakeType = shakeType;
		_frameMod = Math.Max(1, frameMod);
		_useLocalProperties = useLocalProperties;
	}

	public override bool validateTarget(object target)
	{
		return target is Transform;
	}

	public override void prepareForUse()
	{
		_target = (Transform)_ownerTween.target;
		_position = _useLocalProperties ? _target.localPosition : _target.position;
		_scale = _target.localScale;
		_eulers = _useLocalProperties ? _target.localEulerAngles : _target.eulerAngles;
	}

	// A random offset within the magnitude, scaled by the strength left.
	Vector3 offset(float strength)
	{
		if (strength <= 0f) return Vector3.zero;
		return new Vector3(_shakeMagnitude.x * (float)(_random.NextDouble() * 2 - 1), _shakeMagnitude.y * (float)(_random.NextDouble() * 2 - 1),
			_shakeMagnitude.z * (float)(_random.NextDouble() * 2 - 1)) * strength;
	}

	public override void tick(float totalElapsedTime)
	{
		bool done = totalElapsedTime >= _ownerTween.duration;
		if (!done && ++_frame % _frameMod != 0) return;
		float strength = done ? 0f : 1f - easedProgress(totalElapsedTime);
		if ((_shakeType & GoShakeType.Position) != 0)
		{
			if (_useLocalProperties) _target.localPosition = _position + offset(strength);
			else _target.position = _position + offset(strength);
		}
		if ((_shakeType & GoShakeType.Scale) != 0) _target.localScale = _scale + offset(strength);
		if ((_shakeType & GoShakeType.Eulers) != 0)
		{
			if (_useLocalProperties) _target.localEulerAngles = _eulers + offset(strength);
			else _target.eulerAngles = _eulers + offset(strength);
		}
	}
}
