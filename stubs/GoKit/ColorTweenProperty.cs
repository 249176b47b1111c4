// Stand-in for the GoKit tweening library's ColorTweenProperty: tweens a Color property or field of any target (e.g. a sprite's "color"), found by name.
using System;
using UnityEngine;

/// <summary>
/// Finds a Color getter and setter by name; first run fixes start and change, and each tick applies
/// eased progress.
/// </summary>
public class ColorTweenProperty : AbstractTweenProperty
{
	readonly Color _endValue;
	Action<Color> _setter;
	Func<Color> _getter;
	Color _startValue, _diffValue;

	public string propertyName { get; private set; }

	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		_endValue = endValue;
	}

	public override bool validateTarget(object target)
	{
		_setter = GoTweenUtils.setterForProperty<Action<Color>>(target, propertyName);
		_getter = GoTweenUtils.getterForProperty<Func<Color>>(target, propertyName);
		return _setter != null && _getter != null;
	}

	public override void prepareForUse()
	{
		if (_setter == null) validateTarget(_ownerTween.target);
		var current = _getter();
		var given = _isRelative ? current + _endValue : _endValue;
		_startValue = _ownerTween.isFrom ? given : current;
		_diffValue = _ownerTween.isFrom ? current - given : _isRelative ? _endValue : given - current;
	}

	public override void tick(float totalElapsedTime)
	{
		_setter(_startValue + _diffValue * easedProgress(totalElapsedTime));
	}
}
