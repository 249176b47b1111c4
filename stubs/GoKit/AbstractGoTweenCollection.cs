// Stand-in for the GoKit tweening library's AbstractGoTweenCollection: a timeline of child tweens placed at start times, played as one tween.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	protected class TweenFlowItem
	{
		public float startTime;
		public float duration;
		public AbstractGoTween tween;
	}

	protected readonly List<TweenFlowItem> _tweenFlows = new List<TweenFlowItem>();
	float _lastTime;

	// A collection joins Go at once but waits, paused, for play().
	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		iterations = config.iterations;
		loopType = config.loopType;
		state = GoTweenState.Paused;
		Go.addTween(this);
	}

	// The child leaves Go: from now on this collection drives it.
	protected void addItem(float startTime, AbstractGoTween tween)
	{
		if (tween == null) return;
		Go.removeTween(tween);
		var item = new TweenFlowItem { startTime = startTime, duration = tween.delay + tween.totalDuration, tween = tween };
		int index = _tweenFlows.Count;
		while (index > 0 && _tweenFlows[index - 1].startTime > startTime) index--;
		_tweenFlows.Insert(index, item);
		duration = Math.Max(duration, startTime + item.duration);
	}

	internal IEnumerable<AbstractGoTween> children
	{
		get { foreach (var item in _tweenFlows) yield return item.tween; }
	}

	protected override void applyTime(float time)
	{
		bool forward = time >= _lastTime;
		_lastTime = time;
		var items = _tweenFlows.ToArray();
		for (int i = 0; i < items.Length && state != GoTweenState.Destroyed; i++)
		{
			var item = items[forward ? i : items.Length - 1 - i];
			var tween = item.tween;
			if (tween.state == GoTweenState.Destroyed) continue;
			float local = time - item.startTime;
			if (local < 0f && !tween.hasStarted) continue;
			local = Math.Max(0f, Math.Min(local, item.duration));
			// a child that is done (or not yet due) is left alone, so that it doesn't undo what later children set
			if (!tween.hasStarted || local != tween.position) tween.seek(local);
		}
	}

	protected override void onIterationRestart()
	{
		_lastTime = 0f;
		foreach (var item in _tweenFlows)
			item.tween.resetForReplay();
	}

	public override void destroy()
	{
		base.destroy();
		foreach (var item in _tweenFlows)
			item.tween.destroy();
		_tweenFlows.Clear();
	}
}
