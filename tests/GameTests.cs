// The game driven through the player's scene and commands, as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Gamelogic.Grids;
using PelnoNor.WordSearch;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Xunit;

/// <summary>
/// Tests in this collection run one at a time, because each swaps Console.Out and sets the static
/// Application.persistentDataPath, and the scene is reached through statics such as
/// GridManager.current.
/// </summary>
[CollectionDefinition("Scene", DisableParallelization = true)]
public class SceneCollection
{
}

[Collection("Scene")]
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// The console in place before the test, put back in Dispose; until then all printing goes to
	/// _out.
	/// </summary>
	readonly TextWriter _console = Console.Out;
	readonly StringWriter _out = new StringWriter();
	/// <summary>
	/// A fresh folder for each test instance, so saved games and prefs never pass from one test to
	/// another; Dispose deletes it with its contents.
	/// </summary>
	protected readonly string data = Path.Combine(Path.GetTempPath(), "wstest-" + Guid.NewGuid().ToString("N"));
	protected Driver driver;

	protected SceneTest()
	{
		Console.SetOut(_out);
		Start();
	}

	public void Dispose()
	{
		Console.SetOut(_console);
		Directory.Delete(data, true);
	}

	/// <summary>A fresh engine and scene on the same data folder.</summary>
	protected void Start()
	{
		// The data path is set after Reset and before the Driver builds the scene, so the scene
		// reads and writes this test's folder; calling Start again on the same folder shows what
		// survives a restart.
		Engine.Reset();
		Application.persistentDataPath = data;
		driver = new Driver();
	}

	/// <summary>Runs the commands; what they printed.</summary>
	protected string Run(params string[] commands)
	{
		// Only what these commands print is returned; earlier output is dropped here.
		_out.GetStringBuilder().Clear();
		foreach (var command in commands)
			driver.Run(command);
		return _out.ToString();
	}

	protected static WSPuzzle Puzzle => GridManager.current.currentPuzzle;
	protected static GridGlobalSettings Settings => GridGlobalSettings.current;
	protected string Card => Driver.Children<GridTypePanel>(driver.scene.mainScreen.transform).Single().textTitle.text;
	protected static bool On(Component screen) => screen.gameObject.activeSelf;
	/// <summary>
	/// The form the drag and tap commands take, such as "0,2" in "drag 0,2 2,2".
	/// </summary>
	protected static string Name(IGridPoint point) => string.Join(",", Driver.Coordinates(point));

	/// <summary>
	/// An unfound word no other word could be taken for on the way: its text is unique and no
	/// other unfound word begins it; null when none fits.
	/// </summary>
	protected static Word Pick(Func<Word, bool> fits = null)
	{
		var words = Puzzle.Words;
		// Example: with CAT and CATS both unfound, CATS is skipped because it starts with CAT,
		// while CAT is kept because it does not start with CATS; two unfound words with the same
		// text each start with the other, so both are skipped.
		return words.FirstOrDefault(w => !w.Found && (fits == null || fits(w)) && !words.Any(o => o != w && !o.Found && w.ToString().StartsWith(o.ToString())));
	}

	protected string Drag(Word word, bool bent)
	{
		// A straight drag names only the two end cells; a bent word needs every cell named in
		// order.
		var cells = bent ? word.Cells : new List<WSCell> { word.FirstCell, word.LastCell };
		return Run("drag " + string.Join(" ", cells.Select(c => Name(c.Point))));
	}

	protected static string[] Letters() => Driver.Cells().Select(c => Name(c.Point) + c.Letter).ToArray();
	protected static string[] FoundWords() => Puzzle.Words.Where(w => w.Found).Select(w => w.ToString()).ToArray();
	protected static IEnumerable<WordListItem> ListItems() => Settings.wordList.lists.SelectMany(Driver.Children<WordListItem>);

	/// <summary>Hints until the game-over screen shows; what was printed on the way.</summary>
	protected string Solve()
	{
		string output = string.Empty;
		// At most 30 hints, so a game that never reaches the game-over screen still ends the loop;
		// it stops as soon as that screen shows.
		for (int i = 0; i < 30 && !On(driver.scene.gameOverScreen); i++)
			output += Run("hint");
		return output;
	}
}

public class MainScreenTests : SceneTest
{
	[Fact]
	public void Start_ShowsTheMainScreen()
	{
		Assert.True(On(driver.scene.mainScreen));
		Assert.Equal("Word Search", Settings.textCurrentWord.text);
		Assert.Equal("Classic", Card);
		Assert.False(driver.scene.buttonResume.interactable);
		var rain = driver.scene.screenManager.backgroundRain.gameObject;
		var bottomButtons = driver.scene.screenManager.bottomButtonPanel.gameObject;
		// Playing hides the background rain and shows the bottom buttons; back restores both.
		Run("play");
		Assert.False(rain.activeSelf);
		Assert.True(bottomButtons.activeSelf);
		Run("back");
		Assert.True(rain.activeSelf);
		Assert.False(bottomButtons.activeSelf);
	}

	[Fact]
	public void NextAndPrev_ChangeTheCard_WrapRound_AndAreKept()
	{
		Run("next");
		Assert.Equal("Snake", Card);
		// From Snake, one prev returns to Classic and the second wraps round to Mosaic, the last
		// card.
		Run("prev", "prev");
		Assert.Equal("Mosaic", Card);
		// A fresh engine on the same data folder still shows Mosaic, so the chosen card is read
		// back from saved data.
		Start();
		Assert.Equal("Mosaic", Card);
	}

	[Fact]
	public void Difficulty_ShowsTheLevels_AndSetsTheSize()
	{
		var slider = driver.scene.difficultySlider;
		Assert.Equal(3, slider.levelsDisplayed);
		Assert.Equal(new[] { "1", "2", "3" }, Driver.Children<Text>(slider.numbersContainer.transform).Select(t => t.text));
		Run("difficulty 3", "play");
		var puzzle = Assert.IsType<RectPuzzle>(Puzzle);
		Assert.Equal((10, 10), (puzzle.Width, puzzle.Height));
	}

	[Fact]
	public void Settings_TogglePanel_AndSound()
	{
		var manager = driver.scene.screenManager;
		var shown = manager.settingsPanel.GetChild(0).gameObject;
		Run("settings");
		Assert.True(shown.activeSelf);
		Run("settings");
		Assert.False(shown.activeSelf);
		// Opening settings and pressing sound turns sounds off, so the hint prints no Sounds line;
		// pressing sound again brings word_found back.
		Run("settings", "sound");
		Assert.Equal("sound_off", manager.imageSettingSounds.sprite.name);
		Run("settings", "play");
		Assert.DoesNotContain("Sounds:", Run("hint"));
		Run("settings", "sound", "settings");
		Assert.Contains("Sounds: word_found", Run("hint"));
	}

	[Fact]
	public void Language_Es_TranslatesAndMakesSpanishPuzzles()
	{
		Run("language es");
		Assert.Equal("Sopa de letras", Settings.textCurrentWord.text);
		Assert.Equal("Clásico", Card);
		Run("play");
		Assert.Equal("es", Puzzle.Language);
		Assert.True(Puzzle.IsExtendedCharset);
	}

	[Fact]
	public void ShareAndRate()
	{
		Run("play");
		Solve();
		var output = Run("sharescore");
		// The seconds sit between tag brackets in the solved-in text, so ">42</color> seconds"
		// gives 42, and the shared message must quote that number.
		var seconds = Regex.Match(driver.scene.gameOverScreen.textSolvedIn.text, ">(\\d+)<").Groups[1].Value;
		Assert.Contains("Share: I solved a Word Search puzzle in " + seconds + " seconds!", output);
		Assert.True(File.Exists(Regex.Match(output, "Share image: (.*)").Groups[1].Value.Trim()));
		output = Run("back", "share");
		Assert.Contains("Share: Play Word Search with me!", output);
		Assert.DoesNotContain("Share image:", output);
		Run("rate");
		Assert.Equal("Rate Word Search", MNPopup.current.title);
	}
}

public class GameScreenTests : SceneTest
{
	[Fact]
	public void Play_ShowsGridWordsAndTimer()
	{
		Run("play");
		// 36 cells: the classic grid here has six rows of six, as the row search below also
		// assumes.
		Assert.Equal(36, Driver.Cells().Count());
		Assert.All(Driver.Cells(), c => Assert.True(char.IsLetter(c.Letter)));
		// Both sides are sorted, so only the set of words shown matters, not their order or how
		// they are split across lists.
		Assert.Equal(Puzzle.Words.Select(w => w.ToString()).OrderBy(w => w), ListItems().Select(i => i.GetComponent<Text>().text).OrderBy(w => w));
		Assert.Equal("0 / " + Puzzle.Words.Count, Settings.textWordsLeft.text);
		Run("wait 3");
		Assert.NotEqual("00:00", Settings.textTimer.text);
	}

	[Fact]
	public void Font_ChangesEveryCell()
	{
		Run("play", "font");
		Assert.All(Driver.Cells(), c => Assert.Equal("Serif", ((LetterCellTextTMPro)c.Text).Font.name));
	}

	[Fact]
	public void Classic_StraightDrag_FindsCountsAndSaves()
	{
		Run("play");
		var word = Pick();
		int index = Puzzle.Words.IndexOf(word);
		Drag(word, false);
		Assert.True(Puzzle.Words[index].Found);
		Assert.True(ListItems().Single(i => i.GetComponent<Text>().text == word.ToString()).found);
		Assert.Equal("1 / " + Puzzle.Words.Count, Settings.textWordsLeft.text);
		Assert.Single(DataManager.current.LoadSavedGame(out _, out _, out _).Words, w => w.Found);
		// Three cells of a row whose letters are no listed word.
		string Row(int y) => string.Concat(Enumerable.Range(0, 3).Select(x => ((RectPuzzle)Puzzle).GetLetter(new RectPoint(x, y))));
		// The first row whose three leftmost letters spell no listed word; First throws if every
		// row's letters do.
		int row = Enumerable.Range(0, 6).First(y => !Puzzle.Words.Any(w => w.ToString() == Row(y)));
		Run($"drag 0,{row} 2,{row}");
		Assert.Single(FoundWords());
		Assert.Equal("1 / " + Puzzle.Words.Count, Settings.textWordsLeft.text);
	}

	[Fact]
	public void BentWords_DraggedOnSnake_TappedOnHexagon()
	{
		Run("next", "play");
		// P casts a cell's point to a rect point; the bend test maps each pair of neighbouring
		// cells to its step (dx, dy), so cells (0,0), (1,0), (1,1) give steps (1,0) and (0,1), two
		// distinct steps.
		static RectPoint P(WSCell c) => (RectPoint)c.Point;
		Word word;
		// A word that bends (its steps differ); a new puzzle while none does.
		while ((word = Pick(w => w.Cells.Zip(w.Cells.Skip(1), (a, b) => (P(b).X - P(a).X, P(b).Y - P(a).Y)).Distinct().Count() > 1)) == null)
			Run("new");
		Drag(word, true);
		Assert.Contains(word.ToString(), FoundWords());

		// Back, then next from Snake, opens a flat-hex grid, where this test selects by tapping.
		Run("back", "next", "play");
		word = Pick();
		var names = word.Cells.Select(c => Name(c.Point)).ToList();
		string text = word.ToString();
		Run("tap " + names[0], "tap " + names[1]);
		Assert.Equal(text.Substring(0, 2), Settings.textCurrentWord.text);
		Run("tap " + names[0]);
		Assert.Equal(text.Substring(0, 1), Settings.textCurrentWord.text);
		// Tapping the only selected cell empties the selection, so the next tap starts afresh at
		// the second letter; tapout likewise clears it before the first letter is tapped again.
		Run("tap " + names[0], "tap " + names[1]);
		Assert.Equal(text.Substring(1, 1), Settings.textCurrentWord.text);
		Run("tapout", "tap " + names[0]);
		Assert.Equal(text.Substring(0, 1), Settings.textCurrentWord.text);
		Run(names.Skip(1).Select(n => "tap " + n).ToArray());
		Assert.Contains(text, FoundWords());

		// Lines of a longer selection are hidden when it empties.
		var grid = GridManager.current.currentWordGrid;
		// The grid's private gridMap is read by reflection so that a selection can be driven
		// directly, outside the input path.
		var map = (IMap3D<FlatHexPoint>)typeof(WordGrid<FlatHexPuzzle, FlatHexPoint>).GetField("gridMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
		var selection = new MultiLineSelection(grid.transform, 1f, 0f);
		// Three cells need two lines, one per gap; an empty list keeps both lines but makes them
		// inactive.
		selection.SetCells(Driver.Cells().Take(3).ToList(), map);
		selection.SetCells(new List<LetterCell>(), map);
		var lines = (List<VectorLine>)typeof(MultiLineSelection).GetField("_lines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(selection);
		Assert.Equal(2, lines.Count);
		Assert.All(lines, l => Assert.False(l.active));
	}

	[Fact]
	public void Mosaic_StraightDrag_FindsAndCellsScaleBack()
	{
		Run("prev", "play");
		var word = Pick();
		// Held on all but the last letter, the selected cells grow.
		Input.mouseHeld = true;
		// Held first on the first cell and then on the next to last, half a second each, so the
		// selection grows along the word without reaching its last letter.
		foreach (var cell in new[] { word.FirstCell, word.Cells[^2] })
		{
			Input.mousePosition = Driver.CellScreenPosition(Name(cell.Point)).Value;
			Run("wait 0.5");
		}
		// Cells scaled above 1.05 count as grown; both sides are sorted, so only which cells grew
		// is compared.
		Assert.Equal(word.Cells.SkipLast(1).Select(c => Name(c.Point)).Order(), Driver.Cells().Where(c => c.transform.localScale.x > 1.05f).Select(c => Name(c.Point)).Order());
		Input.mouseHeld = false;
		Run("wait 1");
		Drag(word, false);
		Assert.Contains(word.ToString(), FoundWords());
		Assert.All(Driver.Cells(), c => Assert.Equal(1f, c.transform.localScale.x, 0.01f));
	}

	[Fact]
	public void Hint_FindsTheFirstUnfoundWord()
	{
		Run("play", "hint", "hint");
		Assert.Equal(new[] { true, true }, Puzzle.Words.Take(2).Select(w => w.Found));
		Assert.Equal(2, FoundWords().Length);
	}

	[Fact]
	public void NewGame_AsksOnlyWhenAWordIsFound()
	{
		Run("play");
		var puzzle = Puzzle;
		Assert.DoesNotContain("Popup:", Run("new"));
		// Arguments are evaluated left to right, so the old puzzle is passed before puzzle is
		// reassigned to the new one for the checks below.
		Assert.NotSame(puzzle, puzzle = Puzzle);
		Run("hint", "new");
		Assert.NotNull(MNPopup.current);
		Run("choose No");
		Assert.Same(puzzle, Puzzle);
		Run("new", "choose Yes");
		Assert.NotSame(puzzle, Puzzle);
		Assert.Empty(FoundWords());
	}

	[Fact]
	public void Solving_ShowsGameOver_CountsAndAdsThenRate()
	{
		Run("play");
		Solve();
		int best = Mathf.RoundToInt(DataManager.current.GetBestTimes("classic", 0)[0]);
		Assert.Contains(">" + best + "</color> seconds", driver.scene.gameOverScreen.textSolvedIn.text);
		Assert.Equal(best + " seconds", driver.scene.gameOverScreen.listBestTimes.GetChild(0).GetComponent<Text>().text);
		Assert.Equal(1, DataManager.current.totalGridsSolved);
		Assert.False(DataManager.current.HasSavedGame());
		Assert.Equal(3, App.current.minGridsSolvedBeforeInterstitials);
		// Range(2, 3) plays grids 2, 3 and 4: grid 2 must show no interstitial, grid 3 shows one
		// and no popup, and grid 4 asks for a rating and shows no ad.
		var outputs = Enumerable.Range(2, 3).Select(i => Run("new") + Solve() + Run("wait 2")).ToList();
		Assert.Equal(4, DataManager.current.totalGridsSolved);
		Assert.DoesNotContain("Ad: interstitial shown", outputs[0]);
		Assert.Contains("Ad: interstitial shown", outputs[1]);
		Assert.DoesNotContain("Popup:", outputs[1]);
		Assert.Contains("Popup: Rate Word Search", outputs[2]);
		Assert.DoesNotContain("Ad: interstitial shown", outputs[2]);
	}

	[Fact]
	public void BackAndResume_RestoreTheGame_AndItsBestTimes()
	{
		Run("difficulty 2", "play", "wait 2", "hint", "wait 5");
		var letters = Letters();
		var found = FoundWords();
		Run("back", "difficulty 1");
		Assert.True(On(driver.scene.mainScreen));
		Assert.True(driver.scene.buttonResume.interactable);
		DataManager.current.LoadSavedGame(out _, out _, out float time);
		Run("resume");
		Assert.Equal(letters, Letters());
		Assert.Equal(found, FoundWords());
		// The resumed timer starts from the saved time and may run on for the Driver's settle
		// time, plus half a second of slack.
		Assert.InRange(GridManager.current.currentWordGrid.timer.elapsedTime, time, time + Driver.SettleTime + 0.5f);
		// The resumed grid's difficulty, not the one chosen since, keys its best times.
		Solve();
		int best = Mathf.RoundToInt(DataManager.current.GetBestTimes("classic", 1).Single());
		Assert.Equal(best + " seconds", driver.scene.gameOverScreen.listBestTimes.GetChild(0).GetComponent<Text>().text);
	}
}

public class RuleTests : SceneTest
{
	[Fact]
	public void BestTimes_FastestFirst_Capped()
	{
		var manager = DataManager.current;
		// Seven times go in; only the five fastest are kept, fastest first, and another difficulty
		// of the same kind stays empty.
		foreach (var time in new[] { 50f, 20f, 70f, 10f, 40f, 60f, 30f })
			manager.AddToBestTimes("snake", 1, time);
		Assert.Equal(new[] { 10f, 20f, 30f, 40f, 50f }, manager.GetBestTimes("snake", 1));
		Assert.Empty(manager.GetBestTimes("snake", 0));
	}

	[Fact]
	public void FindPathToCell_NullForSameCellOrTooLong()
	{
		var puzzle = new RectPuzzle(5, 5);
		puzzle.Initialize();
		var map = new PuzzleMapHelper<RectPoint>();
		map.Initialize(puzzle, (AbstractUniformGrid<LetterCell, RectPoint>)puzzle.Grid.CloneStructure<LetterCell>(), Vector2.one, new Rect(0, 0, 5, 5), 1f);
		var from = new RectPoint(0, 0);
		// A path to the start cell itself is null; (3,3) is three diagonal steps away, so a limit
		// of 2 gives null and a limit of 3 gives the cells after the start.
		Assert.Null(map.FindPathToCell(from, from, 9));
		Assert.Null(map.FindPathToCell(from, new RectPoint(3, 3), 2));
		Assert.Equal(new[] { new RectPoint(1, 1), new RectPoint(2, 2), new RectPoint(3, 3) }, map.FindPathToCell(from, new RectPoint(3, 3), 3));
	}
}
