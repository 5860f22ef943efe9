/*
 * Main menu screen with a resume button and a carousel showing one puzzle-type panel per level
 * group. Two panel instances alternate: the assigned one and a clone made by Initialize. The
 * hidden one is filled with the next or previous group, placed one screen width off to one side,
 * and both panels slide together, with DataManager.levelGroupId updated straight away. Initialize
 * is called from both Start and OnAppearing and is guarded, so the clone is made only once. While
 * the screen is shown, it listens for language changes to refresh the panel text.
 */
using EasyScreenTransitions;
using UnityEngine;
using UnityEngine.UI;

public class MainScreen : TweenSlideGUIScreen
{
	public float appearDelay;
	public Button buttonResume;
	public GridTypePanel gridTypePanel;

	/// <summary>
	/// Only the first appearance fades in through canvas alpha after appearDelay; later appearances
	/// use the base slide.
	/// </summary>
	private bool _firstLoad = true;
	private GridTypePanel[] _gridTypePanels;
	/// <summary>
	/// Index, 0 or 1, into _gridTypePanels of the panel currently visible.
	/// </summary>
	private int _currentGridTypePanel;
	/// <summary>
	/// Non-null while a swipe animates; GoToGridType ignores further swipes until the completion
	/// handler clears it.
	/// </summary>
	private AbstractGoTween _currentGridTypeTween;
	private bool _initialized;

	protected override AbstractGoTween MakeTweenAppear(bool isNavBack)
	{
		if (_firstLoad)
		{
			_firstLoad = false;
			canvasGroup.alpha = 0f;

			return new GoTweenFlow {autoRemoveOnComplete = true}
				.insert(appearDelay, new GoTween(canvasGroup, 0.5f, new GoTweenConfig().floatProp("alpha", 1)));
		}
		else
		{
			return base.MakeTweenAppear(isNavBack);
		}
	}

	protected override void Start()
	{
		base.Start();
		Initialize();
	}

	protected override void OnAppearing(object objParam)
	{
		base.OnAppearing(objParam);
		Initialize();

		buttonResume.interactable = GridManager.current.HasSavedGame();
		UpdateCurrentGridTypePanel();

		// Paired with the removal in OnDisappearing, so repeated appearances do not stack
		// handlers.
		DataManager.current.LanguageChanged += UpdateCurrentGridTypePanel;
	}

	protected override void OnDisappearing()
	{
		DataManager.current.LanguageChanged -= UpdateCurrentGridTypePanel;
	}

	private void Initialize()
	{
		if (_initialized)
		{
			return;
		}

		GridTypePanel secondPanel = Instantiate(gridTypePanel);
		// Passing false keeps the clone's local layout values instead of preserving its world
		// position.
		secondPanel.transform.SetParent(transform, false);

		_gridTypePanels = new GridTypePanel[2];
		_gridTypePanels[0] = gridTypePanel;
		_gridTypePanels[1] = secondPanel;
		_gridTypePanels[1].gameObject.SetActive(false);

		_initialized = true;
	}

	public void ResumeGame()
	{
		ScreenNavigator.current.GoToScreen<GameScreen>(new GameScreen.Parameter {ResumeGame = true});
	}

	public void RateApp()
	{
		App.current.ShowRateAppDialog(true);
	}

	public void Share()
	{
		App.current.Share(I2.Loc.ScriptLocalization.Share_Message, false);
	}

	public void GoToNextGridType()
	{
		GoToGridType(true);
	}

	public void GoToPreviousGridType()
	{
		GoToGridType(false);
	}

	private void GoToGridType(bool next)
	{
		if (_currentGridTypeTween != null)
		{
			return;
		}

		LevelsConfiguration.LevelGroupInfo groupInfo = next
			? LevelsConfiguration.current.GetLevelGroupAfter(DataManager.current.levelGroupId)
			: LevelsConfiguration.current.GetLevelGroupBefore(DataManager.current.levelGroupId);
		// The selection is stored before the animation runs, so resuming or starting a game picks
		// up the new group even mid-swipe.
		DataManager.current.levelGroupId = groupInfo.groupId;

		GridTypePanel oldPanel = _gridTypePanels[_currentGridTypePanel];
		_currentGridTypePanel = (_currentGridTypePanel == 0) ? 1 : 0;
		GridTypePanel newPanel = _gridTypePanels[_currentGridTypePanel];

		var oldTransform = (RectTransform) oldPanel.transform;
		var newTransform = (RectTransform) newPanel.transform;

		UpdateGridTypePanel(newPanel, groupInfo.groupId);
		float yPosition = oldTransform.anchoredPosition.y;
		// Going next, the new panel starts at +width and the old panel leaves to -width; going
		// previous mirrors this. With width 1080 going next, the new panel moves from 1080 to 0
		// and the old one from 0 to -1080.
		newTransform.anchoredPosition = new Vector2(this.rectTransform.rect.width*(next ? 1 : -1), yPosition);
		newPanel.gameObject.SetActive(true);

		GoTweenFlow flow = new GoTweenFlow {autoRemoveOnComplete = true};
		// The old panel is hidden and the swipe lock released only once both slides finish.
		flow.setOnCompleteHandler(t => {
			oldTransform.gameObject.SetActive(false);
			_currentGridTypeTween = null;
		});
		flow
			.insert(0f, new GoTween(oldTransform, 0.3f, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).anchoredPosition(new Vector2(this.rectTransform.rect.width*(next ? -1 : 1), yPosition))))
			.insert(0f, new GoTween(newTransform, 0.3f, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).anchoredPosition(new Vector2(0f, yPosition))));

		_currentGridTypeTween = flow;
		flow.play();
	}

	private void UpdateCurrentGridTypePanel()
	{
		UpdateGridTypePanel(_gridTypePanels[_currentGridTypePanel], DataManager.current.levelGroupId);
	}

	private static void UpdateGridTypePanel(GridTypePanel panel, string levelGroupId)
	{
		var groupInfo = LevelsConfiguration.current.GetLevelGroup(levelGroupId);

		panel.gridImage.sprite = groupInfo.groupSprite;
		// Title and description terms are looked up under the "GridType/" prefix.
		panel.textTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("GridType/" + groupInfo.titleStringId);
		panel.textDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("GridType/" + groupInfo.descriptionStringId);
	}
}
