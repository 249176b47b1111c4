// Stand-in for the GoKit tweening library's PositionTweenProperty: tweens a Transform's position or localPosition.
using UnityEngine;

public class PositionTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _endValue;
	readonly bool _useLocalPosition;
	Transform _target;
	Vector3 _startValue, _diffValue;

	public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) : base(isRelative)
	{
		_endValue = endValue;
		_useLocalPosition = useLocalPosition;
	}

	public override bool validateTarget(object target)
	{
		return target is Transform;
	}

	public override void prepareForUse()
	{
		_target = (Transform)_ownerTween.target;
		var current = _useLocalPosition ? _target.localPosition : _target.position;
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
		if (_useLocalPosition) _target.localPosition = value;
		else _target.position = value;
	}
}
