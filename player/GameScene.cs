/*
 * Assembles, entirely in code, the UI canvas and bars, three sliding screens, the manager objects
 * and four level groups with their grid and cell templates, and records on the GameScene fields
 * the pieces the Driver later reads. Templates go under a separate "Prefabs" object that is never
 * activated, so they act only as sources for pools and prefab fields. Every reference is assigned
 * before the root is activated, because activation wakes the managers, which then publish their
 * static current instances. The difficulty slider is wired only after that, since it reads
 * LevelsConfiguration.current and DataManager.current, which exist only from then on.
 */
using System;
using EasyScreenTransitions;
using Gamelogic.Grids;
using PelnoNor.Themes;
using PelnoNor.Utils;
using PelnoNor.WordSearch;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the scene and its prefabs would hold, with blank placeholder sprites, clips
/// and fonts. Everything is made under an inactive root and woken at once, as a scene load does.
/// </summary>
public class GameScene
{
	/// <summary>
	/// The fields hold the objects the Driver reads and guards its commands with; Build fills them.
	/// </summary>
	public ScreenManager screenManager;
	public MainScreen mainScreen;
	public GameScreen gameScreen;
	public GameOverScreen gameOverScreen;
	public DifficultySlider difficultySlider;
	public Button buttonResume;
	public Transform[] gridTypePanels;

	public static GameScene Build()
	{
		var scene = new GameScene();
		var root = new GameObject("Scene");
		// Inactive from the start, so no component under it wakes up while it is still half wired.
		root.SetActive(false);
		var prefabs = new GameObject("Prefabs");
		// Never activated in Build, so the templates under it stay asleep.
		prefabs.SetActive(false);

		// In orthographic mode this gives half a view height of 5 world units.
		Make<Camera>("Main Camera", root.transform).orthographicSize = 5f;

		// Canvas, top and bottom bars
		var canvas = Make<Canvas>("Canvas", root.transform, 1080, 1920);
		canvas.gameObject.AddComponent<GraphicRaycaster>();
		var topPanel = Ui("TopPanel", canvas.transform, 1080, 160);
		var title = Make<Text>("Title", topPanel);
		var settingsPanel = Ui("SettingsPanel", topPanel, 160, 480);
		// Must stay the first child of SettingsPanel, because Driver.SettingsOpen checks child 0.
		var settingsShown = Make<CanvasGroup>("Shown", settingsPanel, 160, 320);
		var soundImage = Make<Image>("Sound", settingsShown.transform);
		var settingsButtonImage = Ui("SettingsButtonImage", settingsPanel, 160, 160);
		var buttonBack = Make<Button>("Back", topPanel);
		// The back button's image is what ScreenManager gets as imageButtonBack.
		var imageBack = buttonBack.gameObject.AddComponent<Image>();
		var buttonFont = Make<Button>("Font", topPanel);
		var bottomPanel = Ui("BottomPanel", canvas.transform, 1080, 240);
		var bottomButtons = Ui("Buttons", bottomPanel, 1080, 120);
		var timer = Make<Text>("Timer", bottomPanel);
		var wordsLeft = Make<Text>("WordsLeft", bottomPanel);

		// The word item template combines a Text, a ThemedElement and a WordListItem whose color
		// groups are black for normal words and grey for found ones.
		var item = Make<Text>("WordItem", prefabs.transform);
		item.gameObject.AddComponent<ThemedElement>();
		var wordListItem = item.gameObject.AddComponent<WordListItem>();
		wordListItem.themeGroupNormal = new ThemedElement.TargetGroupProperty { color = Color.black };
		wordListItem.themeGroupFound = new ThemedElement.TargetGroupProperty { color = new Color(0.6f, 0.6f, 0.6f) };
		var wordList = Make<WordList>("WordList", bottomPanel, 1080, 120);
		wordList.gameObject.AddComponent<ScrollRect>();
		wordList.gameObject.AddComponent<IndexedObjectPool>().prefab = item.gameObject;
		// Two 540-wide columns share the 1080-wide list; the Driver prints them in this order.
		wordList.lists = new[] { Ui("List1", wordList.transform, 540, 120), Ui("List2", wordList.transform, 540, 120) };

		// Screens
		var main = Screen<MainScreen>("MainScreen", canvas.transform);
		main.appearDelay = 0.2f;
		// One button is assigned to both the main screen and the scene, so Driver's resume guard
		// reads the screen's own button.
		scene.buttonResume = main.buttonResume = Make<Button>("Resume", main.transform);
		var panel = Make<GridTypePanel>("GridTypePanel", main.transform, 1080, 800);
		panel.gridImage = Make<Image>("Image", panel.transform);
		panel.textTitle = Make<Text>("Title", panel.transform);
		panel.textDescription = Make<Text>("Description", panel.transform);
		main.gridTypePanel = panel;
		// The slider goes on the main screen, and its dot and number templates go under Prefabs.
		scene.difficultySlider = BuildSlider(main.transform, prefabs.transform);
		var game = Screen<GameScreen>("GameScreen", canvas.transform);
		var gameOver = Screen<GameOverScreen>("GameOverScreen", canvas.transform);
		gameOver.textSolvedIn = Make<Text>("SolvedIn", gameOver.transform);
		gameOver.listBestTimes = Ui("BestTimes", gameOver.transform, 600, 500);
		// Five rows, matching DataManager's default bestTimesCount, for the game-over best-times
		// list.
		for (int i = 0; i < 5; i++)
			Make<Text>("Time" + (i + 1), gameOver.listBestTimes);

		// Managers
		var managers = new GameObject("Managers").transform;
		// A plain Transform, parented without keeping world position so that its local values stay
		// at the defaults.
		managers.SetParent(root.transform, false);
		// The main screen comes first, so the navigator shows it at start and hides the other two.
		Make<ScreenNavigator>("ScreenNavigator", managers).screens = new GUIScreen[] { main, game, gameOver };
		var rain = Make<BackgroundRain>("BackgroundRain", root.transform);

		// ScreenManager receives every bar, button, image and screen it switches or toggles, plus
		// the background rain and both sound sprites.
		var manager = Make<ScreenManager>("ScreenManager", managers);
		manager.spriteSoundOn = Blank<Sprite>("sound_on");
		manager.spriteSoundOff = Blank<Sprite>("sound_off");
		manager.uiCanvas = canvas;
		manager.topPanel = topPanel;
		manager.bottomPanel = bottomPanel;
		manager.imageSettingSounds = soundImage;
		manager.imageButtonBack = imageBack;
		manager.settingsPanel = settingsPanel;
		manager.settingsButtonImage = settingsButtonImage;
		manager.bottomButtonPanel = bottomButtons;
		manager.backgroundRain = rain;
		manager.buttonBack = buttonBack;
		manager.buttonFont = buttonFont;
		manager.mainScreen = main;
		manager.gameScreen = game;
		manager.gameOverScreen = gameOver;

		var app = Make<App>("App", managers);
		app.storeUrl = "market://details?id=com.example.wordsearch";
		var ads = Make<AdsManager>("AdsManager", managers);
		ads.bannerAdUnitId = "banner-unit";
		ads.interstitialAdUnitId = "interstitial-unit";
		// Two blank fonts, so NextFont alternates between index 0 and 1.
		Make<DataManager>("DataManager", managers).fonts = new[] { Blank<TMP_FontAsset>("Sans"), Blank<TMP_FontAsset>("Serif") };
		Make<GridManager>("GridManager", managers);

		var settings = Make<GridGlobalSettings>("GridGlobalSettings", managers);
		settings.textCurrentWord = title;
		settings.textTimer = timer;
		settings.textWordsLeft = wordsLeft;
		settings.wordList = wordList;
		// Four highlight colors for found words, followed by blank textures for lines and blank
		// sound clips.
		settings.colors = new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.7f, 0.3f), new Color(0.3f, 0.5f, 0.9f), new Color(0.9f, 0.7f, 0.2f) };
		settings.animatedTextPrefab = Make<TextMeshPro>("AnimatedText", prefabs.transform);
		settings.animatedTextTMPrefab = Make<TextMesh>("AnimatedTextTM", prefabs.transform);
		settings.lineTexture = Blank<Texture2D>("line");
		settings.lineEndCapTexture = Blank<Texture2D>("line_end");
		settings.soundCellSelected = Blank<AudioClip>("cell_selected");
		settings.soundCellUnselected = Blank<AudioClip>("cell_unselected");
		settings.soundsWordFound = new[] { Blank<AudioClip>("word_found_1"), Blank<AudioClip>("word_found_2"), Blank<AudioClip>("word_found_3") };
		settings.soundVictory = Blank<AudioClip>("victory");
		// The animated text template is listed for preloading.
		Make<MemoryPreloader>("MemoryPreloader", managers).preloadPrefabs = new[] { settings.animatedTextPrefab.gameObject };

		// Level groups and their grid prefabs
		var textTMPro = Make<LetterCellTextTMPro>("CellTextTMPro", prefabs.transform);
		textTMPro.gameObject.AddComponent<TextMeshPro>();
		var textTM = Make<LetterCellTextTM>("CellTextTM", prefabs.transform);
		textTM.gameObject.AddComponent<TextMesh>();
		// Square cells are 1 by 1 without a collider; hex cells are 1.15 by 1 with a circle
		// collider.
		var squareCell = Cell(prefabs.transform, new Vector2(1f, 1f), false);
		var hexCell = Cell(prefabs.transform, new Vector2(1.15f, 1f), true);
		// Each group gets its own "Grid" template and selection style and three sizes, one per
		// difficulty. Snake and hexagon allow bent words.
		Make<LevelsConfiguration>("LevelsConfiguration", managers).levelGroups = new[]
		{
			Group("classic", "Classic", Grid(Make<RectWordGrid>("Grid", prefabs.transform), squareCell, textTMPro, textTM, WordSelectionType.Line), false, new Vector3(6, 6), new Vector3(8, 8), new Vector3(10, 10)),
			Group("snake", "Snake", Grid(Make<RectWordGrid>("Grid", prefabs.transform), squareCell, textTMPro, textTM, WordSelectionType.Line), true, new Vector3(5, 5), new Vector3(6, 6), new Vector3(8, 8)),
			Group("hexagon", "Hexagon", Grid(Make<FlatHexWordGrid>("Grid", prefabs.transform), hexCell, textTMPro, textTM, WordSelectionType.MultiLine), true, new Vector3(6, 4, 1), new Vector3(8, 5, 2), new Vector3(10, 6, 2)),
			Group("mosaic", "Mosaic", Grid(Make<RectWordGrid>("Grid", prefabs.transform), squareCell, textTMPro, textTM, WordSelectionType.Scale), false, new Vector3(5, 5), new Vector3(7, 7), new Vector3(9, 9)),
		};
		scene.screenManager = manager;
		scene.mainScreen = main;
		scene.gameScreen = game;
		scene.gameOverScreen = gameOver;

		// Wakes everything under the root in one step, as a scene load would.
		root.SetActive(true);
		// As the slider's scene wiring would: the levels of the groups, the saved difficulty.
		scene.difficultySlider.levelsDisplayed = LevelsConfiguration.current.levelGroups[0].sizes.Length;
		scene.difficultySlider.difficulty = DataManager.current.difficulty;
		return scene;
	}

	static LevelsConfiguration.LevelGroupInfo Group(string id, string name, WordGrid prefab, bool bent, params Vector3[] sizes)
	{
		// Curliness is 0.4 only when bent words are allowed, and 0 otherwise.
		var info = new WSPuzzleInfo { AllowBendedWords = bent, WordCurliness = bent ? 0.4f : 0f, AvoidUsedCellsChance = 0.5f, MaxWordLength = 8 };
		// For name "Classic" the string ids are "Classic_Title" and "Classic_Description"; the
		// puzzle kind is FlatHex only for a FlatHexWordGrid template.
		return new LevelsConfiguration.LevelGroupInfo
		{
			groupId = id, groupSprite = Blank<Sprite>(id), titleStringId = name + "_Title", descriptionStringId = name + "_Description",
			gridPrefab = prefab, puzzleKind = prefab is FlatHexWordGrid ? LevelsConfiguration.PuzzleKind.FlatHex : LevelsConfiguration.PuzzleKind.Rect,
			sizes = sizes, puzzleInfo = info,
		};
	}

	/// <summary>
	/// The constraints tie the puzzle type to its point type. The grid gets an input handler, a
	/// cell pool fed from the given cell template and a timer, and is returned as a plain WordGrid.
	/// </summary>
	static WordGrid Grid<TPuzzle, TPoint>(WordGrid<TPuzzle, TPoint> grid, LetterCell cell, LetterCellTextTMPro textTMPro, LetterCellTextTM textTM, WordSelectionType selection)
		where TPuzzle : WSPuzzle<TPoint>
		where TPoint : IGridPoint<TPoint>, IVectorPoint<TPoint>
	{
		grid.gameObject.AddComponent<GridInputHandler>();
		grid.gameObject.AddComponent<IndexedObjectPool>().prefab = cell.gameObject;
		grid.gameObject.AddComponent<GridTimer>();
		grid.wordSelection = selection;
		grid.gridPaddingRatio = new Vector2(0.05f, 0.05f);
		grid.minFontSizeDip = 12f;
		grid.cellHighlightAlpha = 0.5f;
		grid.animCellScale = 1.2f;
		grid.animCellScaleDuration = 0.15f;
		grid.tmProCellText = textTMPro;
		grid.tmCellText = textTM;
		return grid;
	}

	static LetterCell Cell(Transform prefabs, Vector2 size, bool collider)
	{
		// The object is named after its shape; its halo child starts inactive and each cell gets
		// its own AudioSource.
		var cell = Make<LetterCell>(collider ? "HexCell" : "SquareCell", prefabs);
		cell.size = size;
		cell.backgroundRenderer = cell.gameObject.AddComponent<SpriteRenderer>();
		cell.gameObject.AddComponent<AudioSource>();
		cell.halo = Make<SpriteRenderer>("Halo", cell.transform);
		cell.halo.gameObject.SetActive(false);
		// Only hex cells get a collider, with a radius of 0.45.
		if (collider)
			cell.gameObject.AddComponent<CircleCollider2D>().radius = 0.45f;
		return cell;
	}

	static DifficultySlider BuildSlider(Transform parent, Transform prefabs)
	{
		// Dot and number templates live under Prefabs; each dot asks the layout for a width of 40.
		var dot = Make<Image>("Dot", prefabs);
		dot.gameObject.AddComponent<LayoutElement>().preferredWidth = 40f;
		var number = Make<Text>("Number", prefabs);
		var slider = Make<Slider>("DifficultySlider", parent, 800, 100);
		// DifficultySlider sits beside a Slider and fills two horizontal rows, dots and numbers,
		// from pools of those templates.
		var difficulty = slider.gameObject.AddComponent<DifficultySlider>();
		difficulty.dotsContainer = Make<HorizontalLayoutGroup>("Dots", slider.transform, 800, 40);
		difficulty.numbersContainer = Make<HorizontalLayoutGroup>("Numbers", slider.transform, 800, 40);
		difficulty.imageDotPool = difficulty.dotsContainer.gameObject.AddComponent<IndexedObjectPool>();
		difficulty.imageDotPool.prefab = dot.gameObject;
		difficulty.textNumberPool = difficulty.numbersContainer.gameObject.AddComponent<IndexedObjectPool>();
		difficulty.textNumberPool.prefab = number.gameObject;
		return difficulty;
	}

	static T Screen<T>(string name, Transform canvas) where T : TweenSlideGUIScreen
	{
		// Full-canvas size; the 0.3 s slide replaces the base class's 0.4 s default.
		var screen = Make<T>(name, canvas, 1080, 1920);
		screen.canvasGroup = screen.gameObject.AddComponent<CanvasGroup>();
		screen.slideDuration = 0.3f;
		return screen;
	}

	static RectTransform Ui(string name, Transform parent, float width, float height)
	{
		// The new object gets a RectTransform and is parented keeping local values, so sizeDelta
		// sets its width and height under the default centered anchors.
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		var rect = (RectTransform)go.transform;
		rect.sizeDelta = new Vector2(width, height);
		return rect;
	}

	static T Make<T>(string name, Transform parent, float width = 100, float height = 100) where T : Component
	{
		// Defaults to 100 by 100.
		return Ui(name, parent, width, height).gameObject.AddComponent<T>();
	}

	static T Blank<T>(string name) where T : UnityEngine.Object, new()
	{
		// A plain instance carrying only a name, standing in for real sprites, clips, textures and
		// fonts.
		return new T { name = name };
	}
}
