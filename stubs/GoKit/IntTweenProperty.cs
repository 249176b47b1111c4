// Stand-in for the GoKit tweening library's IntTweenProperty: tweens an int property or field of any target, found by name, rounding each value.
using System;

public class IntTweenProperty : AbstractTweenProperty
{
	readonly int _endValue;
	Action<int> _setter;
	Func<int> _getter;
	float _startValue, _diffValue;

	public string propertyName { get; private set; }

	public IntTweenProperty(string propertyName, int endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		_endValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		_setter = GoTweenUtils.setterForProperty<Action<int>>(target, propertyName);
		_getter = GoTweenUtils.getterForProperty<Func<int>>(target, propertyName);
		return _setter != null && _getter != null;
	}

	public override void prepareForUse()
	{
		if (_setter == null) validateTarget(_ownerTween.target);
		int current = _getter();
		int given = _isRelative ? current + _endValue : _endValue;
		_startValue = _ownerTween.isFrom ? given : current;
		_diffValue = _ownerTween.isFrom ? current - given : given - current;
	}

	public override void tick(float totalElapsedTime)
	{
		_setter((int)Math.Round(_easeFunction(totalElapsedTime, _startValue, _diffValue, _ownerTween.duration)));
	}
}
