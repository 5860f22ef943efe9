// Stands in for GoKit's tween runner: the engine drives it once a frame.
using System.Collections.Generic;

public static class Go
{
	private static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	public static void addTween(AbstractGoTween tween)
	{
		if (!_tweens.Contains(tween))
			_tweens.Add(tween);
	}

	// Moves each playing tween deltaTime on in its direction; completed ones leave when they ask to.
	internal static void UpdateTweens(float deltaTime)
	{
		foreach (AbstractGoTween tween in _tweens.ToArray())
		{
			if (tween.playing && tween.Goto(tween.time + (tween.isReversed ? -deltaTime : deltaTime))
				&& !tween.playing && tween.autoRemoveOnComplete)
				_tweens.Remove(tween);
		}
	}

	internal static void Clear()
	{
		_tweens.Clear();
	}
}
