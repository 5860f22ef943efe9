/*
 * Owns the shared chrome around the screens: the collapsible settings panel, the bottom button
 * bar, the back button and the background rain, and tweens these when the screen changes. Awake
 * publishes the static current instance. Start builds three tweens that are not auto-removed, so
 * they can be replayed forward or backward as state changes. ScreenWillChange, subscribed in
 * Start, decides per destination: the back button is hidden for MainScreen, the bottom bar is
 * shown for GameScreen and GameOverScreen, and the rain is hidden only for GameScreen.
 */
using System;
using PelnoNor;
using PelnoNor.Themes;
using PelnoNor.Utils;
using EasyScreenTransitions;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class ScreenManager : MonoBehaviour
{
	public static ScreenManager current;

	public Sprite spriteSoundOn;
	public Sprite spriteSoundOff;

	[Header("Object References")]
	public Canvas uiCanvas;
	public RectTransform topPanel;
	public RectTransform bottomPanel;
	public Image imageSettingSounds;
	public Image imageButtonBack;
	public RectTransform settingsPanel;
	public RectTransform settingsButtonImage;
	public RectTransform bottomButtonPanel;
	public BackgroundRain backgroundRain;
	public Button buttonBack;
	public Button buttonFont;

	[Header("Screens")]
	public MainScreen mainScreen;
	public GameScreen gameScreen;
	public GameOverScreen gameOverScreen;

	[Header("Configuration")]
	public float animSettingsPanelDuration = 0.3f;
	public float animBottomBarDuration = 0.3f;

	private RectTransform _canvasTransform;

	private AbstractGoTween _settingsTween;
	private AbstractGoTween _bottomBarTween;
	private AbstractGoTween _backButtonTween;

	private void Awake()
	{
		current = this;
		_canvasTransform = (RectTransform) uiCanvas.transform;
	}

	private void Start()
	{
		var settingsShownPanel = (RectTransform)settingsPanel.GetChild(0).transform;
		// The authored size is the expanded target; the panel is then collapsed to the top panel's
		// height.
		Vector2 endSize = settingsPanel.sizeDelta;
		var shownCanvasGroup = settingsShownPanel.GetComponent<CanvasGroup>();

		// Setup settings panel tween
		settingsPanel.sizeDelta = new Vector2(settingsPanel.sizeDelta.x, topPanel.sizeDelta.y);
		shownCanvasGroup.alpha = 0f;
		shownCanvasGroup.gameObject.SetActive(false);

		var settingsFlow = new GoTweenFlow {autoRemoveOnComplete = false};
		settingsFlow.setOnBeginHandler(t => shownCanvasGroup.gameObject.SetActive(true));
		// The content stays active only after a forward, expanding run; after a reversed run it is
		// hidden.
		settingsFlow.setOnCompleteHandler(t => shownCanvasGroup.gameObject.SetActive(!t.isReversed));
		settingsFlow
			.insert(0f, new GoTween(settingsPanel, animSettingsPanelDuration, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).sizeDelta(endSize)))
			.insert(0f, new GoTween(settingsButtonImage, animSettingsPanelDuration, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).rotation(new Vector3(0,0,180), true)))
			.insert(0f, new GoTween(shownCanvasGroup, animSettingsPanelDuration, new GoTweenConfig().floatProp("alpha", 1f)));
		_settingsTween = settingsFlow;
		// Leaves the flow reversed, so the first ToggleSettingsPanel reverses it again and it
		// plays forward to expand.
		_settingsTween.reverse();
		_settingsTween.play();

		// Setup the bottom bar animation
		bottomPanel.anchoredPosition = new Vector2(0f, -bottomPanel.rect.height);
		_bottomBarTween = new GoTween(bottomPanel, animBottomBarDuration,
			new GoTweenConfig()
				.onBegin(t => this.bottomButtonPanel.gameObject.SetActive(true))
				.onComplete(t => this.bottomButtonPanel.gameObject.SetActive(!t.isReversed))
				.setEaseType(GoEaseType.QuadOut)
				.anchoredPosition(new Vector2(0f, 0f))) {autoRemoveOnComplete = false};
		Go.addTween(_bottomBarTween);
		// Added and then paused, so ScreenWillChange can drive it with playForward and
		// playBackwards.
		_bottomBarTween.pause();

		// Setup back button animation
		imageButtonBack.color = imageButtonBack.color.Alpha(0f);
		buttonBack.interactable = false;
		_backButtonTween = new GoTween(imageButtonBack, 0.2f,
			new GoTweenConfig()
			.onBegin(t => this.buttonBack.interactable = true)
			.onComplete(t => this.buttonBack.interactable = !t.isReversed)
			.colorProp("color", imageButtonBack.color.Alpha(1f))) { autoRemoveOnComplete = false };
		Go.addTween(_backButtonTween);
		_backButtonTween.pause();

		ScreenNavigator.current.ScreenWillChange += ScreenWillChange;
		DataManager.current.SoundStatusChanged += UpdateSettingsPanelUi;
		DataManager.current.LanguageChanged += ResetTitleText;

		UpdateSettingsPanelUi();
		ResetTitleText();
		// ScreenWillChange enables the font button only when moving to GameScreen.
		this.buttonFont.interactable = false;
	}

	private void ScreenWillChange(GUIScreen fromScreen, GUIScreen toScreen)
	{
		if (toScreen is MainScreen)
		{
			_backButtonTween.playBackwards();
		}
		else
		{
			_backButtonTween.playForward();
		}

		this.buttonFont.interactable = toScreen is GameScreen;
		this.ResetTitleText();

		if (toScreen is GameScreen || toScreen is GameOverScreen)
		{
			_bottomBarTween.playForward();
		}
		else
		{
			_bottomBarTween.playBackwards();
		}

		// Background rain on different animation
		if (backgroundRain != null)
		{
			if (toScreen is GameScreen)
			{
				backgroundRain.Hide();
			}
			else
			{
				backgroundRain.Show();
			}
		}
	}

	public void ToggleSettingsPanel()
	{
		_settingsTween.reverse();
		_settingsTween.play();
		Go.addTween(_settingsTween);
	}

	public void ToggleSound()
	{
		DataManager.current.soundsEnabled = !DataManager.current.soundsEnabled;
	}

	private void ResetTitleText()
	{
		GridGlobalSettings.current.textCurrentWord.text = I2.Loc.ScriptLocalization.Word_Search;
	}

	/// <summary>
	/// Amount that the content should avoid occupying with buttons, expressed as a percentage in each axis.
	/// </summary>
	public Rect contentMarginsRatio
	{
		get
		{
			// y is the top panel's share of the canvas height, or 0 without a top panel, and
			// height is 1 minus the bottom panel's share. With a canvas of 1920, a top panel of
			// 160 and a bottom panel of 240, y is about 0.083 and height is 0.875.
			var canvasSize = new Vector2(_canvasTransform.rect.width, _canvasTransform.rect.height);

			return new Rect(
				x: 0f,
				y: topPanel != null ? topPanel.rect.height / canvasSize.y : 0f,
				width: 1f,
				height: 1f - bottomPanel.rect.height / canvasSize.y
			);
		}
	}

	private void UpdateSettingsPanelUi()
	{
		imageSettingSounds.sprite = DataManager.current.soundsEnabled ? spriteSoundOn : spriteSoundOff;
	}
}
