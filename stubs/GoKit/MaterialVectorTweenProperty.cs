// Stand-in for the GoKit tweening library's MaterialVectorTweenProperty: tweens a named Vector4 of a material (the target's own, or its renderer's).
using UnityEngine;

public class MaterialVectorTweenProperty : AbstractTweenProperty
{
	readonly Vector4 _endValue;
	readonly string _propertyName;
	Material _material;
	Vector4 _startValue, _diffValue;

	public MaterialVectorTweenProperty(Vector4 endValue, string propertyName, bool isRelative = false) : base(isRelative)
	{
		_endValue = endValue;
		_propertyName = propertyName;
	}

	public override bool validateTarget(object target)
	{
		return MaterialColorTweenProperty.materialOf(target) != null;
	}

	public override void prepareForUse()
	{
		_material = MaterialColorTweenProperty.materialOf(_ownerTween.target);
		var current = _material.GetVector(_propertyName);
		var given = _isRelative ? current + _endValue : _endValue;
		_startValue = _ownerTween.isFrom ? given : current;
		_diffValue = _ownerTween.isFrom ? current - given : _isRelative ? _endValue : given - current;
	}

	public override void tick(float totalElapsedTime)
	{
		_material.SetVector(_propertyName, _startValue + _diffValue * easedProgress(totalElapsedTime));
	}
}
