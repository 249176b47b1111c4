// Stand-in for the GoKit tweening library's ScaleTweenProperty: tweens a Transform's localScale.
using UnityEngine;

public class ScaleTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _endValue;
	Transform _target;
	Vector3 _startValue, _diffValue;

	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(isRelative)
	{
		_endValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		return target is Transform;
	}

	public override void prepareForUse()
	{
		_target = (Transform)_ownerTween.target;
		var current = _target.localScale;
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
		_target.localScale = _startValue + _diffValue * easedProgress(totalElapsedTime);
	}
}
