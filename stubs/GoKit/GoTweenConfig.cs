// Stand-in for the GoKit tweening library's GoTweenConfig: the builder of a tween's properties, ease, delay, iterations, loop type and events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	readonly List<AbstractTweenProperty> _tweenProperties = new List<AbstractTweenProperty>();

	public int id;
	public float delay;
	public int iterations = 1;
	/// <summary>
	/// Fixed here, while GoKit starts these from Go.defaultLoopType and Go.defaultEaseType, so
	/// changing those defaults has no effect in this stub.
	/// </summary>
	public GoLoopType loopType = GoLoopType.RestartFromBeginning;
	public GoEaseType easeType = GoEaseType.Linear;
	public bool isFrom;
	public Action<AbstractGoTween> onBeginHandler;
	public Action<AbstractGoTween> onCompleteHandler;

	public List<AbstractTweenProperty> tweenProperties => _tweenProperties;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProperty)
	{
		if (!_tweenProperties.Contains(tweenProperty)) _tweenProperties.Add(tweenProperty);
		return this;
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative, true));
	}

	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false)
	{
		return addTweenProperty(new PositionPathTweenProperty(path, isRelative));
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig materialColor(Color endValue, string colorName = "_Color", bool isRelative = false)
	{
		return addTweenProperty(new MaterialColorTweenProperty(endValue, colorName, isRelative));
	}

	public GoTweenConfig materialVector(Vector4 endValue, string propertyName, bool isRelative = false)
	{
		return addTweenProperty(new MaterialVectorTweenProperty(endValue, propertyName, isRelative));
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		return addTweenProperty(new ColorTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setIterations(int iterations)
	{
		this.iterations = iterations;
		return this;
	}

	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onBegin(Action<AbstractGoTween> onBegin)
	{
		onBeginHandler = onBegin;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	public GoTweenConfig setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		return this.onComplete(onComplete);
	}
}
