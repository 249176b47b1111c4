// Stand-in for the GoKit tweening library's GoTween: tweens properties of one target over a duration with an ease.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies the config, warns about and skips each property that can't tween the target, binds the
/// rest, reads their start values on first run and ticks them each step.
/// </summary>
public class GoTween : AbstractGoTween
{
	readonly List<AbstractTweenProperty> _tweenPropertyList = new List<AbstractTweenProperty>();
	GoEaseType _easeType;

	public bool isFrom { get; private set; }
	public AnimationCurve easeCurve { get; set; }

	public GoEaseType easeType
	{
		get { return _easeType; }
		set
		{
			_easeType = value;
			foreach (var property in _tweenPropertyList)
				property.setEaseType(value);
		}
	}

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		id = config.id;
		isFrom = config.isFrom;
		_easeType = config.easeType;
		_onBegin = config.onBeginHandler;
		_onComplete = onComplete ?? config.onCompleteHandler;
		foreach (var configured in config.tweenProperties)
		{
			// a property already used by another tween (a shared config) is copied for this one
			var property = configured.isInitialized ? configured.clone() : configured;
			if (!property.validateTarget(target))
			{
				Debug.LogWarning("GoKit: " + property.GetType().Name + " can't tween " + (target == null ? "null" : target.GetType().Name) + "; skipped");
				continue;
			}
			property.init(this);
			_tweenPropertyList.Add(property);
		}
	}

	public void clearTweenProperties()
	{
		_tweenPropertyList.Clear();
	}

	protected override bool isTargetGone()
	{
		return target == null || (target is UnityEngine.Object unityObject && unityObject == null);
	}

	protected override void onInit()
	{
		foreach (var property in _tweenPropertyList)
			property.prepareForUse();
	}

	protected override void applyTime(float time)
	{
		for (int i = 0; i < _tweenPropertyList.Count; i++)
			_tweenPropertyList[i].tick(time);
	}
}
