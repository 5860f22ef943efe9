/*
 * Hosts the word grid: it generates or resumes a puzzle, animates the grid object together with
 * the UI panel, and hands off to GameOverScreen when the puzzle is solved. OnFirstLoad subscribes
 * to GridManager's generation events. OnAnimationWillStart sets _isResume, which then decides
 * whether OnAppearing clears the word list and whether OnAppeared generates a new grid. Each
 * finished generation hooks the grid's GameOver event to OnGameOver, which records the time and
 * navigates on. The grid is a world-space transform, so its tweens use the camera's world width
 * rather than the canvas width.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelnoNor;
using PelnoNor.WordSearch;
using PelnoNor.Utils;
using EasyScreenTransitions;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Screen where the puzzle is:
///
/// * Generated
/// * Solved
/// </summary>
public class GameScreen : TweenSlideGUIScreen
{
	/// <summary>
	/// Time.time of the last hint that actually revealed a word; RevealWord compares against it to
	/// throttle taps.
	/// </summary>
	private float _lastHintUsedTime;
	private bool _isResume;

	[Header("Configuration")]
	public float consumeHintMinInterval = 0.5f;
	public float gameOverSlideDuration = 1f;

	protected override AbstractGoTween MakeTweenAppear(bool isNavBack)
	{
		AbstractGoTween tween = base.MakeTweenAppear(isNavBack);
		// Slide each item separately if the puzzle has been restored and it's not a navigation back
		if (!isNavBack && this._isResume)
		{
			WordGrid grid = GridManager.current.currentWordGrid;
			if (grid == null)
			{
				return tween;
			}

			// On resume, OnAnimationWillStart parked the grid one camera width to the right. This
			// flow slides it to x 0, keeping its y, in parallel with the panel's own slide.
			return new GoTweenFlow {autoRemoveOnComplete = true}
				.insert(0f, tween)
				.insert(0f, new GoTween(grid.transform, slideDuration,
					new GoTweenConfig().setEaseType(GoEaseType.CubicOut).localPosition(new Vector3(0, grid.transform.localPosition.y))));
		}

		return tween;
	}

	protected override AbstractGoTween MakeTweenDisappear(bool isNavBack)
	{
		WordGrid grid = GridManager.current.currentWordGrid;
		if (grid == null)
		{
			return base.MakeTweenDisappear(isNavBack);
		}

		// The grid moves in world units, so offsets come from the orthographic camera's visible
		// size and not from the canvas rect.
		Vector2 cameraSize = ScreenUtils.GetOrthographicCameraWorldSize(Camera.main);
		GoTweenFlow flow;
		if (isNavBack)
		{
			// Disappear to right
			flow = new GoTweenFlow {autoRemoveOnComplete = true};
			flow.insert(0f, base.MakeTweenDisappear(isNavBack))
				.insert(0f, new GoTween(grid.transform, slideDuration,
					new GoTweenConfig().setEaseType(GoEaseType.CubicOut).localPosition(new Vector3(cameraSize.x, grid.transform.localPosition.y))));
			// Going back deactivates the grid only after it has left the view.
			flow.setOnCompleteHandler(t => grid.gameObject.SetActive(false));

			return flow;
		}

		// Disappear to left
		float toWidth = rectTransform.rect.width;
		flow = new GoTweenFlow {autoRemoveOnComplete = true};
		flow
			.insert(0f, new GoTween(grid.transform, gameOverSlideDuration, new GoTweenConfig().setEaseType(GoEaseType.BackIn)
				.localPosition(new Vector3(-cameraSize.x, grid.transform.localPosition.y))))
			.insert(0f, new GoTween(this.transform, gameOverSlideDuration, new GoTweenConfig().setEaseType(GoEaseType.BackIn)
				.anchoredPosition(new Vector3(-toWidth, 0f))));

		return flow;
	}

	protected override void OnFirstLoad()
	{
		GridManager.current.GridGenerationStarted += OnGridGenerationStarted;
		GridManager.current.GridGenerationFinished += OnGridGenerationFinished;
	}

	protected override void OnAnimationWillStart(object objParam)
	{
		var screenParam = (Parameter)objParam;

		_isResume = screenParam != null && screenParam.ResumeGame;
		// If a resume is requested but ResumeGame returns null, _isResume is cleared, so
		// OnAppeared generates a fresh grid instead.
		if (_isResume && GridManager.current.ResumeGame() != null)
		{
			Vector2 cameraSize = ScreenUtils.GetOrthographicCameraWorldSize(Camera.main);
			if (GridManager.current.currentWordGrid != null)
			{
				// Keep the "slide out to the right" position for when the slide-in animation starts
				GridManager.current.currentWordGrid.transform.localPosition = new Vector3(cameraSize.x, 0);
			}
		}
		else
		{
			_isResume = false;
		}
	}

	protected override void OnAppearing(object objParam)
	{
		if (!_isResume)
		{
			// A new game starts with an empty word list, so words from an earlier puzzle are not
			// shown while the new grid is generated.
			GridGlobalSettings.current.wordList.UpdateDisplayedWords(new List<Word>());
		}

		GridGlobalSettings.current.textTimer.text = "00:00";
	}

	/// <summary>
	/// This handles generating a new grid when this is NOT a resume.
	/// </summary>
	protected override void OnAppeared()
	{
		if (!_isResume)
		{
			GridManager.current.GenerateNewGrid();
		}
	}

	public void RevealWord()
	{
		// Taps within consumeHintMinInterval of the last successful hint are ignored. With 0.5 and
		// a hint at 10.0, a tap at 10.3 is dropped and one at 10.6 is allowed. A reveal that fails
		// does not restart the interval.
		if (Time.time - _lastHintUsedTime < consumeHintMinInterval)
		{
			return;
		}

		if (GridManager.current.currentWordGrid != null && GridManager.current.currentWordGrid.RevealWord())
		{
			_lastHintUsedTime = Time.time;
		}
	}

	public void NewGame()
	{
		if (GridManager.current.currentWordGrid == null)
		{
			return;
		}

		// Asks for confirmation only when progress would be lost, that is, when at least one word
		// is already found.
		if (GridManager.current.currentPuzzle.Words.Any(w => w.Found))
		{
			MNPopup popup = new MNPopup(string.Empty, I2.Loc.ScriptLocalization.New_Game_Confirm);
			popup.AddAction(I2.Loc.ScriptLocalization.Yes, () => DoStartNewGame());
			popup.AddAction(I2.Loc.ScriptLocalization.No, () => { });
			popup.Show();
		}
		else
		{
			DoStartNewGame();
		}
	}

	private void DoStartNewGame()
	{
		GridManager.current.GenerateNewGrid();
	}

	private void OnGridGenerationStarted()
	{
	}

	private void OnGridGenerationFinished(WordGrid wordGrid, bool isResumed)
	{
		// Hooked on each newly generated grid, so OnGameOver fires for whichever grid is current.
		wordGrid.GameOver += OnGameOver;
		ScreenManager.current.StartCoroutine(ShowPuzzle(wordGrid, isResumed));

		// The +1 counts the puzzle just started. The ad is preloaded when finishing this grid
		// could reach the threshold that GameOverScreen checks before showing an interstitial.
		if (DataManager.current.totalGridsSolved + 1 >= App.current.minGridsSolvedBeforeInterstitials)
		{
			AdsManager.current.LoadInterstitial();
		}
	}

	private IEnumerator ShowPuzzle(WordGrid wordGrid, bool isResumed)
	{
		// Shows the puzzle one frame later; the flag passed is true only for freshly generated
		// grids.
		yield return null;
		wordGrid.ShowPuzzle(!isResumed);
	}

	private void OnGameOver(WordGrid wordGrid, float elapsedTime)
	{
		DataManager.current.AddToBestTimes(wordGrid.levelGroupId, wordGrid.difficulty, elapsedTime);
		// Captured before navigation begins, while the solved grid is still on screen.
		App.current.CaptureShareScreenshot();

		ScreenNavigator.current.nextScreenReplacesCurrent = true;
		ScreenNavigator.current.GoToScreen<GameOverScreen>(new GameOverScreen.Parameter {LevelGroupId = wordGrid.levelGroupId, Difficulty = wordGrid.difficulty, ElapsedTime = elapsedTime});
	}

	#region Nested Types

	public sealed class Parameter
	{
		public bool ResumeGame;
	}

	#endregion
}
