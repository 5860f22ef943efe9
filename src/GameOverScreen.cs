/*
 * Shows the solve time and the stored best times after a puzzle is solved, then chooses between a
 * rate-app prompt and an interstitial ad. OnAppearing takes a Parameter with level group,
 * difficulty and elapsed time, rounds the time into _newTimeSeconds and fills the texts, and
 * ShareScore later reuses that rounded value. OnAppeared runs after the slide-in and shows at most
 * one of the two prompts. NewGame replaces this screen with GameScreen.
 */
using System;
using System.Collections.Generic;
using PelnoNor;
using PelnoNor.Themes;
using PelnoNor.Utils;
using EasyScreenTransitions;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Screen shown when the puzzle is solved.
/// </summary>
public class GameOverScreen : TweenSlideGUIScreen
{
	private int _newTimeSeconds;

	public Text textSolvedIn;
	public Color newTimeColor = Color.black;
	public RectTransform listBestTimes;

	public float animSlideInDelay = 0.5f;
	public float gameOverSlideDuration = 0.5f;

	protected override AbstractGoTween MakeTweenAppear(bool isNavBack)
	{
		// Parks the screen one full width to the right, so the tween slides it in to x 0 after
		// animSlideInDelay.
		this.rectTransform.anchoredPosition = new Vector2(this.rectTransform.rect.width, 0f);
		return new GoTweenFlow {autoRemoveOnComplete = true}
			.insert(animSlideInDelay, new GoTween(this.transform, gameOverSlideDuration, new GoTweenConfig().setEaseType(GoEaseType.CubicOut)
				.anchoredPosition(new Vector3(0f, 0f))));
	}

	protected override void OnAppearing(object objParam)
	{
		Parameter myParam = (Parameter)objParam;

		_newTimeSeconds = Mathf.RoundToInt(myParam.ElapsedTime);
		string newTimeString = string.Format("<color=#{0}>{1}</color>", newTimeColor.HexValue(), _newTimeSeconds);
		List<float> bestTimes = DataManager.current.GetBestTimes(myParam.LevelGroupId, myParam.Difficulty);

		this.textSolvedIn.text = string.Format(I2.Loc.ScriptLocalization.Format.Solved_Puzzle_In, newTimeString);
		for (int i = 0; i < this.listBestTimes.childCount; i++) {
			Text text = this.listBestTimes.GetChild(i).GetComponent<Text>();
			// Rows past the end of the stored list get 0, and any value that is not positive is
			// shown as "-".
			float value = (i < bestTimes.Count) ? bestTimes[i] : 0;
			text.text = value > 0 ? string.Format(I2.Loc.ScriptLocalization.Format.Seconds, Mathf.RoundToInt(value)) : "-";
		}
	}

	protected override void OnAppeared()
	{
		bool rateAppDialogNotShown = true;

		if (IsRateAppStep(DataManager.current.totalGridsSolved))
		{
			// The flag becomes false only when the dialog was actually shown, so a rate prompt and
			// an interstitial never appear on the same visit.
			rateAppDialogNotShown = !App.current.ShowRateAppDialog(false);
		}

		if (rateAppDialogNotShown && DataManager.current.totalGridsSolved >= App.current.minGridsSolvedBeforeInterstitials)
		{
			AdsManager.current.ShowInterstitialIfReady();
		}
	}

	public void ShareScore()
	{
		string format = I2.Loc.ScriptLocalization.Format.Share_Score_Message;
		App.current.Share(string.Format(format, _newTimeSeconds), true);
	}

	public void NewGame()
	{
		ScreenNavigator.current.nextScreenReplacesCurrent = true;
		ScreenNavigator.current.GoToScreen<GameScreen>(null);
	}

	/// <summary>
	/// Returns true when count equals one of the running sums 4, 9, 15, 22, and so on, where each
	/// step is one larger than the last. For example, 15 gives totals 4, 9, 15 and returns true,
	/// while 10 passes 9 and reaches 15, so it returns false. A count of zero or less never enters
	/// the loop.
	/// </summary>
	private static bool IsRateAppStep(int count)
	{
		var total = 0;
		var step = 4;
		while (count > total)
		{
			total += step;
			step++;
			if (count == total)
			{
				return true;
			}
		}

		return false;
	}

	#region Nested Types

	public sealed class Parameter
	{
		public string LevelGroupId;
		public int Difficulty;
		public float ElapsedTime;
	}

	#endregion
}
