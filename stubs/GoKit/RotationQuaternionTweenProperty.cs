// Stand-in for the GoKit tweening library's RotationQuaternionTweenProperty: turns a Transform's rotation or localRotation toward a quaternion along the shortest arc.
using UnityEngine;

public class RotationQuaternionTweenProperty : AbstractTweenProperty
{
	readonly Quaternion _endValue;
	readonly bool _useLocal;
	Transform _target;
	Quaternion _from, _to;

	public RotationQuaternionTweenProperty(Quaternion endValue, bool isRelative = false, bool useLocalRotation = false) : base(isRelative)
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
		var current = _useLocal ? _target.localRotation : _target.rotation;
		var given = _isRelative ? current * _endValue : _endValue;
		_from = _ownerTween.isFrom ? given : current;
		_to = _ownerTween.isFrom ? current : given;
	}

	public override void tick(float totalElapsedTime)
	{
		var value = Quaternion.SlerpUnclamped(_from, _to, easedProgress(totalElapsedTime));
		if (_useLocal) _target.localRotation = value;
		else _target.rotation = value;
	}
}
