using System;
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Grids;
using PelnoNor;

/// <summary>
/// One cell of a grid: its letter, its background tinted by the selections over it, named tweens
/// the selections drive, and a halo flash.
/// </summary>
public class LetterCell : MonoBehaviour
{
	const string HaloAnimation = "Halo";

	/// <summary>One cell's size at scale 1.</summary>
	public Vector2 size = Vector2.one;
	public SpriteRenderer backgroundRenderer;
	public SpriteRenderer halo;
	public Color normalColor = Color.white;
	public Color blockColor = Color.black;
	public float haloScale = 2f;
	public float haloDuration = 0.5f;

	// Tints by selection order; the highest order shows.
	readonly SortedList<int,Color> _tints = new SortedList<int,Color>();
	readonly Dictionary<string,AbstractGoTween> _animations = new Dictionary<string,AbstractGoTween>();
	char _letter;

	public IGridPoint Point { get; private set; }

	public LetterCellText Text { get; private set; }

	public bool IsBlock { get; set; }

	public Vector2 Dimensions
	{
		get { return size; }
	}

	public SpriteRenderer BackgroundRenderer
	{
		get { return backgroundRenderer; }
	}

	/// <summary>The colour the background shows: the top tint, else the normal or block colour.</summary>
	public Color Color
	{
		get { return _tints.Count > 0 ? _tints.Values[_tints.Count - 1] : IsBlock ? blockColor : normalColor; }
	}

	public AudioSource AudioSource
	{
		get { return GetComponent<AudioSource>(); }
	}

	public char Letter
	{
		get { return _letter; }
		set
		{
			_letter = value;
			Text.Text = value.ToString();
		}
	}

	/// <summary>
	/// Pooled cells keep their text while the text prefab is of the same kind.
	/// </summary>
	public void Initialize(IGridPoint point, LetterCellText prefab)
	{
		Point = point;
		if (Text != null && Text.GetType() == prefab.GetType())
			return;

		if (Text != null)
			Destroy(Text.gameObject);

		Text = Instantiate(prefab, transform);
	}

	public void UpdateBackgroundColor()
	{
		backgroundRenderer.color = Color;
	}

	public void SetBackgroundColor(Color color, int order)
	{
		_tints[order] = color;
		UpdateBackgroundColor();
	}

	public void ClearBackgroundColor(int order)
	{
		_tints.Remove(order);
		UpdateBackgroundColor();
	}

	/// <summary>
	/// The tween of that name is made once and kept; each call plays it forward.
	/// </summary>
	public void PlayAnimation(string name, Func<AbstractGoTween> factory)
	{
		AbstractGoTween tween;
		if (!_animations.TryGetValue(name, out tween))
		{
			_animations[name] = tween = factory();
			tween.autoRemoveOnComplete = false;
		}

		tween.playForward();
	}

	public void PlayAnimationBackwards(string name)
	{
		AbstractGoTween tween;
		if (_animations.TryGetValue(name, out tween))
			tween.playBackwards();
	}

	public void KillAnimation(string name)
	{
		AbstractGoTween tween;
		if (_animations.TryGetValue(name, out tween))
		{
			tween.pause();
			_animations.Remove(name);
		}
	}

	/// <summary>
	/// After delay the halo grows out of the cell and fades; until then it waits behind the cell
	/// at scale 1.
	/// </summary>
	public void TriggerHaloAnimation(float delay)
	{
		KillAnimation(HaloAnimation);

		halo.gameObject.SetActive(true);
		halo.transform.localScale = Vector3.one;
		halo.color = halo.color.Alpha(1f);

		PlayAnimation(HaloAnimation, () => new GoTweenFlow()
			.insert(delay, new GoTween(halo.transform, haloDuration,
				new GoTweenConfig().setEaseType(GoEaseType.QuadOut).scale(haloScale)))
			.insert(delay, new GoTween(halo, haloDuration,
				new GoTweenConfig().colorProp("color", halo.color.Alpha(0f)))));
	}
}
