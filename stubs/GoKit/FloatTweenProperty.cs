// Stand-in for the GoKit tweening library's FloatTweenProperty: tweens a float property or field of any target, found by name.
using System;

/// <summary>
/// Reads a named float once on first run; each tick hands start and change to the ease function.
/// </summary>
public class FloatTweenProperty : AbstractTweenProperty
{
	readonly float _endValue;
	Action<float> _setter;
	Func<float> _getter;
	float _startValue, _diffValue;

	public string propertyName { get; private set; }

	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		_endValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		_setter = GoTweenUtils.setterForProperty<Action<float>>(target, propertyName);
		_getter = GoTweenUtils.getterForProperty<Func<float>>(target, propertyName);
		return _setter != null && _getter != null;
	}

	public override void prepareForUse()
	{
		if (_setter == null) validateTarget(_ownerTween.target);
		float current = _getter();
		float given = _isRelative ? current + _endValue : _endValue;
		_startValue = _ownerTween.isFrom ? given : current;
		_diffValue = _ownerTween.isFrom ? current - given : _isRelative ? _endValue : given - current;
	}

	public override void tick(float totalElapsedTime)
	{
		_setter(_easeFunction(totalElapsedTime, _startValue, _diffValue, _ownerTween.duration));
	}
}
