// Stand-in for the GoKit tweening library's AbstractTweenProperty: one tweened value of a tween's target, with its ease.
using System;

public abstract class AbstractTweenProperty
{
	protected bool _isInitialized;
	protected bool _isRelative;
	protected GoTween _ownerTween;
	protected Func<float, float, float, float, float> _easeFunction;

	public bool isInitialized => _isInitialized;
	public bool isRelative => _isRelative;

	protected AbstractTweenProperty(bool isRelative = false)
	{
		_isRelative = isRelative;
	}

	public void init(GoTween owner)
	{
		_isInitialized = true;
		_ownerTween = owner;
		if (_easeFunction == null) setEaseType(owner.easeType);
	}

	// A fresh copy for another tween (a config whose properties are already in use).
	public AbstractTweenProperty clone()
	{
		var copy = (AbstractTweenProperty)MemberwiseClone();
		copy._isInitialized = false;
		copy._ownerTween = null;
		copy._easeFunction = null;
		return copy;
	}

	public void setEaseType(GoEaseType easeType)
	{
		if (easeType != GoEaseType.AnimationCurve)
		{
			_easeFunction = GoTweenUtils.easeFunctionForType(easeType);
			return;
		}
		// the owner's curve is read when the value is worked out, so it may be set after the ease type
		_easeFunction = (t, b, c, d) =>
		{
			float progress = d > 0f ? t / d : 1f;
			var curve = _ownerTween?.easeCurve;
			return b + c * (curve != null ? curve.Evaluate(progress) : progress);
		};
	}

	public virtual bool validateTarget(object target)
	{
		return true;
	}

	// Reads the start values from the target; called once, when the tween first runs.
	public abstract void prepareForUse();

	// Sets the target's value for this time (0..the tween's duration).
	public abstract void tick(float totalElapsedTime);

	// The eased share of the change at this time: 0 at the start, 1 at the end.
	protected float easedProgress(float totalElapsedTime)
	{
		return _easeFunction(totalElapsedTime, 0f, 1f, _ownerTween.duration);
	}
}
