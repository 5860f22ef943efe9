// Stands in for GoKit's tweens: a tween moves its target's values over time, a flow runs tweens on a timeline.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTween
{
	public bool autoRemoveOnComplete = true;
	public bool isReversed { get; internal set; }
	public float duration { get; protected set; }

	// A new tween plays as soon as Go holds it; pause() holds it.
	internal bool playing = true;
	internal bool started;
	internal float time;
	private bool _running;
	private Action<AbstractGoTween> _onBegin;
	private Action<AbstractGoTween> _onComplete;

	public void play()
	{
		playing = true;
		Go.addTween(this);
	}

	public void pause()
	{
		playing = false;
	}

	public void reverse()
	{
		isReversed = !isReversed;
	}

	public void playForward()
	{
		isReversed = false;
		play();
	}

	public void playBackwards()
	{
		isReversed = true;
		play();
	}

	// Handlers add up: one set by a config or a caller is kept when another is set.
	public void setOnBeginHandler(Action<AbstractGoTween> handler)
	{
		_onBegin += handler;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> handler)
	{
		_onComplete += handler;
	}

	// Goes to time t (clamped) in the current direction: begin when a run starts, complete (and
	// true) when t is the end in that direction. A run at its end completes at once.
	internal bool Goto(float t)
	{
		t = Math.Clamp(t, 0f, duration);
		if (!_running)
		{
			_running = true;
			_onBegin?.Invoke(this);
		}
		float prev = time;
		time = t;
		Apply(prev, t);
		started = true;
		if (t != (isReversed ? 0f : duration))
			return false;
		_running = false;
		playing = false;
		_onComplete?.Invoke(this);
		return true;
	}

	protected abstract void Apply(float prev, float t);
}

public class GoTween : AbstractGoTween
{
	private readonly object _target;
	private readonly GoTweenConfig _config;
	private object[] _start;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		_target = target;
		this.duration = duration;
		_config = config;
		setOnBeginHandler(config.begin);
		setOnCompleteHandler(config.complete);
	}

	// The start values are read on the first update and kept, so running backwards returns to them.
	protected override void Apply(float prev, float t)
	{
		List<GoTweenProperty> props = _config.properties;
		_start ??= props.ConvertAll(p => p.Get(_target)).ToArray();
		float e = GoTweenConfig.Ease(_config.easeType, duration > 0f ? t / duration : isReversed ? 0f : 1f);
		for (int i = 0; i < props.Count; i++)
			props[i].Set(_target, _start[i], e);
	}
}

public class GoTweenFlow : AbstractGoTween
{
	private readonly List<(float start, AbstractGoTween tween)> _children = new List<(float, AbstractGoTween)>();

	public GoTweenFlow()
	{
	}

	public GoTweenFlow(GoTweenCollectionConfig config)
	{
		setOnCompleteHandler(config.complete);
	}

	// Children are kept by start time. The flag is taken as callers pass it: every child reads its
	// start values when the flow first reaches it.
	public GoTweenFlow insert(float startTime, AbstractGoTween tween, bool takeStartValues = false)
	{
		_children.Insert(_children.FindLastIndex(c => c.start <= startTime) + 1, (startTime, tween));
		duration = Math.Max(duration, startTime + tween.duration);
		return this;
	}

	// Drives each child whose span the flow crossed since prev, in the flow's direction, so the
	// child that runs last in time sets shared values last.
	protected override void Apply(float prev, float t)
	{
		float lo = Math.Min(prev, t), hi = Math.Max(prev, t);
		for (int i = 0; i < _children.Count; i++)
		{
			(float start, AbstractGoTween child) = _children[isReversed ? _children.Count - 1 - i : i];
			float local = Math.Clamp(t - start, 0f, child.duration);
			if (hi < start || lo > start + child.duration || child.started && local == child.time)
				continue;
			child.isReversed = isReversed;
			child.Goto(local);
		}
	}
}
