// Stand-in for the GoKit tweening library's Go: the MonoBehaviour (made on first use) whose Update advances every live tween each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	static Go _instance;
	static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	static void ensureInstance()
	{
		if (_instance != null) return;
		// a former instance that is gone (the engine was reset) takes its tweens with it
		if (!ReferenceEquals(_instance, null))
		{
			foreach (var tween in _tweens) tween.isInGo = false;
			_tweens.Clear();
		}
		var host = new GameObject("GoKit");
		DontDestroyOnLoad(host);
		_instance = host.AddComponent<Go>();
	}

	void Update()
	{
		if (this != _instance) return;
		float deltaTime = Time.deltaTime;
		// newest first, so where two tweens set the same value the older one has the last word
		var tweens = _tweens.ToArray();
		for (int i = tweens.Length - 1; i >= 0; i--)
		{
			var tween = tweens[i];
			if (!tween.isInGo) continue;
			if (tween.state == GoTweenState.Running)
			{
				try { tween.update(deltaTime * tween.timeScale); }
				catch (Exception e)
				{
					Debug.LogError("GoKit: a tween failed and was destroyed: " + e);
					tween.destroy();
				}
			}
			if (tween.state == GoTweenState.Destroyed || (tween.state == GoTweenState.Complete && tween.autoRemoveOnComplete))
				removeTween(tween);
		}
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null || tween.isInGo || tween.state == GoTweenState.Destroyed) return;
		ensureInstance();
		_tweens.Add(tween);
		tween.isInGo = true;
		// a from tween shows its start values at once
		if (tween is GoTween goTween && goTween.isFrom && tween.state == GoTweenState.Running)
			tween.update(0f);
	}

	public static void removeTween(AbstractGoTween tween)
	{
		if (tween == null || !tween.isInGo) return;
		tween.isInGo = false;
		_tweens.Remove(tween);
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static GoTween from(object target, float duration, GoTweenConfig config)
	{
		config.isFrom = true;
		return to(target, duration, config);
	}

	// Destroys every tween of this target, those inside chains and flows included.
	public static void killAllTweensWithTarget(object target)
	{
		var found = new List<AbstractGoTween>();
		foreach (var tween in _tweens)
			collectWithTarget(tween, target, found);
		foreach (var tween in found)
			tween.destroy();
	}

	static void collectWithTarget(AbstractGoTween tween, object target, List<AbstractGoTween> found)
	{
		if (tween is GoTween && ReferenceEquals(tween.target, target)) found.Add(tween);
		if (tween is AbstractGoTweenCollection collection)
			foreach (var child in collection.children)
				collectWithTarget(child, target, found);
	}
}
