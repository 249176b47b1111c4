// Stand-in for the GoKit tweening library's PositionPathTweenProperty: moves a Transform along a GoSpline (relative: the path is offset by the start position).
using UnityEngine;

public class PositionPathTweenProperty : AbstractTweenProperty
{
	readonly GoSpline _path;
	Transform _target;
	Vector3 _startValue;

	public PositionPathTweenProperty(GoSpline path, bool isRelative = false) : base(isRelative)
	{
		_path = path;
	}

	public override bool validateTarget(object target)
	{
		return target is Transform;
	}

	public override void prepareForUse()
	{
		_target = (Transform)_ownerTween.target;
		_startValue = _target.position;
	}

	public override void tick(float totalElapsedTime)
	{
		float progress = easedProgress(totalElapsedTime);
		var point = _path.getPointOnPath(_ownerTween.isFrom ? 1f - progress : progress);
		_target.position = _isRelative ? _startValue + point : point;
	}
}
