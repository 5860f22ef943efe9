using System;
using UnityEngine;

namespace EasyScreenTransitions
{
	/// <summary>
	/// A screen that slides in from the right and out to the left, the other way round when
	/// navigating back.
	/// </summary>
	public abstract class TweenSlideGUIScreen : GUIScreen
	{
		public CanvasGroup canvasGroup;
		public float slideDuration = 0.4f;

		protected virtual AbstractGoTween MakeTweenAppear(bool isNavBack)
		{
			float width = rectTransform.rect.width;
			rectTransform.anchoredPosition = new Vector2(isNavBack ? -width : width, 0f);
			return new GoTween(rectTransform, slideDuration,
				new GoTweenConfig().setEaseType(GoEaseType.CubicOut).anchoredPosition(Vector2.zero));
		}

		protected virtual AbstractGoTween MakeTweenDisappear(bool isNavBack)
		{
			float width = rectTransform.rect.width;
			return new GoTween(rectTransform, slideDuration,
				new GoTweenConfig().setEaseType(GoEaseType.CubicOut).anchoredPosition(new Vector2(isNavBack ? width : -width, 0f)));
		}

		protected override void DoShow(bool isNavBack)
		{
			gameObject.SetActive(true);
			Play(MakeTweenAppear(isNavBack), OnScreenAppeared);
		}

		protected override void DoHide(bool isNavBack)
		{
			Play(MakeTweenDisappear(isNavBack), () =>
			{
				gameObject.SetActive(false);
				OnScreenDisappeared();
			});
		}

		/// <summary>
		/// Runs the tween inside a flow whose own completion calls done, so complete handlers the
		/// tween already has are kept.
		/// </summary>
		private static void Play(AbstractGoTween tween, Action done)
		{
			new GoTweenFlow(new GoTweenCollectionConfig().onComplete(t => done()))
				.insert(0f, tween)
				.play();
		}
	}
}
