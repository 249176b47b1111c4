// Stand-in for the GoKit tweening library's AbstractGoTween: the timeline (delay, duration, iterations, loop type), state and events shared by tweens and tween collections.
using System;
using System.Collections;

public abstract class AbstractGoTween
{
	public int id;
	public GoTweenState state { get; protected set; }
	public object target { get; protected set; }
	public float duration { get; protected set; }
	public float delay { get; protected set; }
	public int iterations { get; protected set; } = 1;
	public GoLoopType loopType { get; protected set; }
	public float timeScale { get; set; } = 1f;
	public bool autoRemoveOnComplete { get; set; } = true;
	public bool isLoopingBackOnPingPong { get; private set; }
	public float totalDuration => iterations < 0 ? float.PositiveInfinity : duration * iterations;

	protected Action<AbstractGoTween> _onBegin, _onIterationStart, _onUpdate, _onIterationEnd, _onComplete;

	// float sums of frame times fall a hair short of a duration, which would end a tween a frame late
	const float Tolerance = 1e-4f;

	internal bool isInGo;
	float _position;
	bool _didInit, _didBegin, _iterationStarted, _didComplete;
	int _iteration;

	// Time since the tween's first step, its delay included; a collection drives its children by it.
	internal float position => _position;
	internal bool hasStarted => _didInit;

	public void setOnBeginHandler(Action<AbstractGoTween> onBegin) { _onBegin = onBegin; }
	public void setonIterationStartHandler(Action<AbstractGoTween> onIterationStart) { _onIterationStart = onIterationStart; }
	public void setOnUpdateHandler(Action<AbstractGoTween> onUpdate) { _onUpdate = onUpdate; }
	public AbstractGoTween setOnCompleteHandler(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; return this; }

	public void play()
	{
		if (state != GoTweenState.Destroyed) state = GoTweenState.Running;
	}

	public void pause()
	{
		if (state == GoTweenState.Running) state = GoTweenState.Paused;
	}

	// Jumps to the end at once, firing the remaining events; a tween that loops forever can't complete.
	public void complete()
	{
		if (iterations >= 0 && state != GoTweenState.Destroyed) seek(delay + totalDuration);
	}

	public virtual void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	public IEnumerator waitForCompletion()
	{
		while (state != GoTweenState.Complete && state != GoTweenState.Destroyed)
			yield return null;
	}

	internal void update(float deltaTime)
	{
		seek(_position + deltaTime);
	}

	bool fire(Action<AbstractGoTween> handler)
	{
		handler?.Invoke(this);
		return state != GoTweenState.Destroyed;
	}

	// Moves the timeline to the given time (forward or back), applies it and fires the events passed on the way.
	internal void seek(float time)
	{
		if (state == GoTweenState.Destroyed) return;
		if (isTargetGone()) { destroy(); return; }
		if (!_didInit) { _didInit = true; onInit(); }
		if (!_didBegin) { _didBegin = true; if (!fire(_onBegin)) return; }
		_position = Math.Max(0f, Math.Min(time, delay + totalDuration));
		float elapsed = _position - delay;
		if (elapsed < 0f) return;

		bool done = iterations >= 0 && elapsed >= totalDuration - Tolerance;
		int iteration = done ? iterations - 1 : duration > 0f ? (int)(elapsed / duration) : 0;
		float local = done ? duration : elapsed - iteration * duration;
		if (!done && _didComplete) { _didComplete = false; if (state == GoTweenState.Complete) state = GoTweenState.Running; }
		if (!_iterationStarted) { _iterationStarted = true; _iteration = 0; if (!fire(_onIterationStart)) return; }
		if (iteration < _iteration) { _iteration = iteration; isLoopingBackOnPingPong = loopType == GoLoopType.PingPong && iteration % 2 == 1; }
		while (_iteration < iteration)
		{
			applyTime(isLoopingBackOnPingPong ? 0f : duration);
			if (!fire(_onIterationEnd)) return;
			_iteration++;
			isLoopingBackOnPingPong = loopType == GoLoopType.PingPong && _iteration % 2 == 1;
			if (loopType == GoLoopType.RestartFromBeginning) onIterationRestart();
			if (!fire(_onIterationStart)) return;
		}
		applyTime(isLoopingBackOnPingPong ? duration - local : local);
		if (!fire(_onUpdate)) return;
		if (done && !_didComplete)
		{
			_didComplete = true;
			if (!fire(_onIterationEnd)) return;
			state = GoTweenState.Complete;
			_onComplete?.Invoke(this);
		}
	}

	// Back to the start of the timeline so that a looping collection can play this child again.
	internal void resetForReplay()
	{
		_position = 0f;
		_iteration = 0;
		_iterationStarted = _didComplete = isLoopingBackOnPingPong = false;
		if (state == GoTweenState.Complete) state = GoTweenState.Running;
		onIterationRestart();
	}

	protected virtual bool isTargetGone() { return false; }
	protected virtual void onInit() { }
	protected virtual void onIterationRestart() { }

	// Shows the state at this time within one iteration (0..duration).
	protected abstract void applyTime(float time);
}
