// Stand-in for the GoKit tweening library's RotationTweenProperty: tweens a Transform's Euler angles (world or local) component by component, so 360 * n turns n times.
using UnityEngine;

public class RotationTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _endValue;
	readonly bool _useLocal;
	Transform _target;
	Vector3 _startValue, _diffValue;

	public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false) : base(isRelative)
	{
		_endValue = endValue;
		_useLocal = useLocalRotation;
	}

	public override bool validateTarget(object target)
	{
		return target is Transform;
	}

	public override void prepareForUse()
	{
		_target = (Transform)_ownerTween.target;
		var current = _useLocal ? _target.localEulerAngles : _target.eulerAngles;
		if (_ownerTween.isFrom)
		{
			_startValue = _isRelative ? current + _endValue : _endValue;
			_diffValue = current - _startValue;
		}
		else
		{
			_startValue = current;
			_diffValue = _isRelative ? _endValue : _endValue - current;
		}
	}

	public override void tick(float totalElapsedTime)
	{
		var value = _startValue + _diffValue * easedProgress(totalElapsedTime);
		if (_useLocal) _target.localEulerAngles = value;
		else _target.eulerAngles = value;
	}
}
