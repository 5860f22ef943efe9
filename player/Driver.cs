/*
 * Runs the game from typed commands, one per line, and prints what the screen shows after each
 * one. Run splits the line and turns away most commands while a popup is open. Execute maps each
 * command to a screen or manager call, or to a simulated pointer gesture, and checks first that
 * the right screen or button is active. After each action, frames run through Engine.RunFrame so
 * that tweens and screen changes can finish before Print reads the UI. Cells are named by "x,y"
 * keys built from their grid point coordinates, and the same keys are used to find tap targets and
 * to lay out the printed grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EasyScreenTransitions;
using Gamelogic.Grids;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's commands: each calls what its scene button would call, or drives the pointer
/// through Input at the cells' screen positions; then frames run until the tweens settle and
/// what the screen shows is printed.
/// </summary>
public class Driver
{
	/// <summary>
	/// Each simulated frame advances time by 1/30 s, so Frames(SettleTime) runs about 60 frames.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	/// <summary>
	/// Run after every action, and longer than the 0.3 s slides and the 0.2 s main-screen appear
	/// delay that GameScene sets.
	/// </summary>
	public const float SettleTime = 2f;

	public const string Help =
		"Commands: play, resume, next, prev, difficulty N, settings, sound, font, language CODE, rate, share,\n" +
		"back, drag x,y x,y..., tap x,y, tapout, hint, new, sharescore, choose ACTION, wait SECONDS, quit.\n" +
		"Cells are named by their grid coordinates; found cells print in lowercase.";

	public readonly GameScene scene;

	/// <summary>
	/// Builds the scene, then runs settle frames so the start-up screen change plays out before the
	/// first command or Print.
	/// </summary>
	public Driver()
	{
		scene = GameScene.Build();
		Frames(SettleTime);
	}

	/// <summary>Runs one command line; false once the player quits.</summary>
	public bool Run(string line)
	{
		// Empty entries are dropped, so "  tap   3,4 " gives ["tap", "3,4"], and a blank line does
		// nothing and prints nothing.
		string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return true;

		// Only the command word is lowercased; arguments keep their case, which matters for the
		// language code.
		string command = parts[0].ToLowerInvariant();
		if (command == "quit")
			return false;

		// Help works even with a popup open; a popup blocks every command except choose and wait,
		// and a command that fails prints a notice and skips Print.
		if (command == "help")
			Console.WriteLine(Help);
		else if (MNPopup.current != null && command != "choose" && command != "wait")
			Console.WriteLine("A popup is open: choose one of its actions.");
		else if (!Execute(command, parts.Skip(1).ToArray()))
			Console.WriteLine("Not available here: " + line);
		else
			Print();

		return true;
	}

	/// <summary>
	/// Returns false when the command does not apply to what is shown. Do and Pointer always return
	/// true, so "guard &amp;&amp; Do(...)" yields the guard's result and calls the action only when
	/// the guard holds.
	/// </summary>
	bool Execute(string command, string[] args)
	{
		var main = scene.mainScreen;
		var game = scene.gameScreen;
		var gameOver = scene.gameOverScreen;
		var manager = scene.screenManager;

		switch (command)
		{
			// Navigates with no parameter, so the main screen is pushed onto the navigator's back
			// stack.
			case "play": return On(main) && Do(() => ScreenNavigator.current.GoToScreen(game));
			// Also requires the resume button to be interactable.
			case "resume": return On(main) && scene.buttonResume.interactable && Do(main.ResumeGame);
			case "next": return On(main) && Do(main.GoToNextGridType);
			case "prev": return On(main) && Do(main.GoToPreviousGridType);
			case "rate": return On(main) && Do(main.RateApp);
			case "share": return On(main) && Do(main.Share);
			// The player types a 1-based level and the slider keeps it 0-based: "difficulty 3"
			// stores 2. No settle frames run here, and Run still prints.
			case "difficulty":
				int level;
				if (!On(main) || args.Length != 1 || !int.TryParse(args[0], out level))
					return false;
				// As the slider's value-changed wiring would: the level picked becomes the difficulty.
				scene.difficultySlider.difficulty = level - 1;
				DataManager.current.difficulty = scene.difficultySlider.difficulty;
				return true;
			// Has no screen guard, so the settings panel toggles from any screen.
			case "settings": return Do(manager.ToggleSettingsPanel);
			case "sound": return SettingsOpen && Do(manager.ToggleSound);
			// Any single argument is accepted as typed; the setter stores it, switches
			// localization and fires LanguageChanged.
			case "language": return args.Length == 1 && Do(() => DataManager.current.language = args[0]);
			case "font": return manager.buttonFont.interactable && Do(DataManager.current.NextFont);
			case "back": return manager.buttonBack.interactable && Do(ScreenNavigator.current.GoBack);
			case "hint": return On(game) && Do(game.RevealWord);
			// On the game screen this restarts the current game; otherwise it works only on the
			// game-over screen.
			case "new": return On(game) ? Do(game.NewGame) : On(gameOver) && Do(gameOver.NewGame);
			case "sharescore": return On(gameOver) && Do(gameOver.ShareScore);
			case "choose":
				var popup = MNPopup.current;
				string action = string.Join(" ", args);
				// Arguments are rejoined with single spaces, so an action name with several words
				// can be typed. Matching ignores case, and Choose gets the popup's own spelling.
				string name = popup == null ? null : popup.actions.FirstOrDefault(a => string.Equals(a, action, StringComparison.OrdinalIgnoreCase));
				return name != null && Do(() => popup.Choose(name));
			case "wait":
				float seconds;
				// Parsing uses the invariant culture, so "0.5" works under any locale; zero or a
				// negative value runs no frames.
				if (args.Length != 1 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return false;
				Frames(seconds);
				return true;
			case "drag":
			case "tap":
				// Every argument must name a visible cell. A tap takes exactly one point and a
				// drag two or more, so "drag 0,0" and "tap 0,0 1,1" both fail.
				var points = args.Select(CellScreenPosition).ToList();
				if (!On(game) || points.Count == 0 || points.Contains(null) || (command == "tap") != (points.Count == 1))
					return false;
				Pointer(points.Select(p => p.Value));
				return true;
			case "tapout":
				// The screen's bottom-left corner, under the bottom bar, off any grid.
				return On(game) && Pointer(new[] { new Vector3(10, 10) });
		}

		return false;
	}

	bool SettingsOpen
	{
		// The first child of the settings panel is the "Shown" group GameScene creates, and its
		// active flag tells whether the panel is open.
		get { return scene.screenManager.settingsPanel.GetChild(0).gameObject.activeSelf; }
	}

	static bool On(GUIScreen screen)
	{
		// Uses the screen's own active flag, not its activity in the hierarchy.
		return screen.gameObject.activeSelf;
	}

	bool Do(Action action)
	{
		action();
		Frames(SettleTime);
		return true;
	}

	/// <summary>Presses at the first point, moves through the others, releases at the last.</summary>
	bool Pointer(IEnumerable<Vector3> points)
	{
		Input.mouseHeld = true;
		foreach (var point in points)
		{
			Input.mousePosition = point;
			Engine.RunFrame(FrameTime);
		}

		Input.mouseHeld = false;
		Engine.RunFrame(FrameTime);
		Frames(SettleTime);
		return true;
	}

	static void Frames(float seconds)
	{
		// Time is summed in floats, so the frame count for a given duration can differ by one.
		for (float t = 0; t < seconds; t += FrameTime)
			Engine.RunFrame(FrameTime);
	}

	public static IEnumerable<LetterCell> Cells()
	{
		// Empty while no word grid exists, for example before any game has started.
		var grid = GridManager.current.currentWordGrid;
		if (grid == null)
			return Enumerable.Empty<LetterCell>();

		return Children<LetterCell>(grid.transform);
	}

	/// <summary>The active children of a transform that hold a T, in order.</summary>
	public static IEnumerable<T> Children<T>(Transform parent) where T : Component
	{
		// Lazy: each enumeration reads the children again in sibling order, skipping inactive
		// ones.
		return Enumerable.Range(0, parent.childCount)
			.Select(i => parent.GetChild(i).GetComponent<T>())
			.Where(c => c != null && c.gameObject.activeSelf);
	}

	public static int[] Coordinates(IGridPoint point)
	{
		// A point that is not a RectPoint is cast to FlatHexPoint, the only other grid kind
		// GameScene builds.
		return point is RectPoint rect ? new[] { rect.X, rect.Y } : new[] { ((FlatHexPoint)point).X, ((FlatHexPoint)point).Y };
	}

	/// <summary>Where the cell named "x,y" shows on screen; null when there is none.</summary>
	public static Vector3? CellScreenPosition(string name)
	{
		// The name is trimmed and compared against keys without spaces, so " 3,4" matches "3,4".
		var cell = Cells().FirstOrDefault(c => string.Join(",", Coordinates(c.Point)) == name.Trim());
		return cell == null ? (Vector3?)null : Camera.main.WorldToScreenPoint(cell.transform.position);
	}

	public void Print()
	{
		var settings = GridGlobalSettings.current;
		var manager = scene.screenManager;
		// The first active screen in this order is reported; after settling, one is expected.
		GUIScreen screen = new GUIScreen[] { scene.mainScreen, scene.gameScreen, scene.gameOverScreen }.FirstOrDefault(On);

		Console.WriteLine("== " + (screen == null ? "no screen" : screen.name) + " == " + settings.textCurrentWord.text);
		if (SettingsOpen)
			Console.WriteLine("Settings open: sound " + manager.imageSettingSounds.sprite.name + ", language " + DataManager.current.language);

		if (screen == scene.mainScreen)
		{
			var panel = Children<GridTypePanel>(scene.mainScreen.transform).First();
			Console.WriteLine("Grid type: " + panel.textTitle.text + " - " + panel.textDescription.text);
			Console.WriteLine("Difficulty: " + (scene.difficultySlider.difficulty + 1) + " of " + scene.difficultySlider.levelsDisplayed +
				(scene.buttonResume.interactable ? ", resume available" : string.Empty));
		}
		else if (screen == scene.gameScreen)
		{
			Console.WriteLine("Time " + settings.textTimer.text + ", words " + settings.textWordsLeft.text + ", font " + DataManager.current.currentFont.name);
			// Prints each word column's visible items in order, marking found words with "*".
			foreach (var list in settings.wordList.lists)
			{
				var words = Children<WordListItem>(list).Select(w => w.GetComponent<Text>().text + (w.found ? "*" : string.Empty));
				Console.WriteLine("Words: " + string.Join(" ", words));
			}
			PrintGrid();
		}
		else if (screen == scene.gameOverScreen)
		{
			var list = scene.gameOverScreen.listBestTimes;
			Console.WriteLine(scene.gameOverScreen.textSolvedIn.text);
			Console.WriteLine("Best times: " + string.Join(", ", Children<Text>(list).Select(t => t.text)));
		}

		var popup = MNPopup.current;
		if (popup != null)
			Console.WriteLine("Popup: " + popup.title + " | " + popup.message + " " + string.Join(" ", popup.actions.Select(a => "[" + a + "]")));
		if (AudioSource.played.Count > 0)
			Console.WriteLine("Sounds: " + string.Join(", ", AudioSource.played.Select(c => c.name)));
		// Cleared on every print, so each report lists only the sounds played since the last one.
		AudioSource.played.Clear();
	}

	static void PrintGrid()
	{
		// Keys of every cell in a found word; those letters print in lowercase.
		var found = new HashSet<string>(GridManager.current.currentPuzzle.Words.Where(w => w.Found)
			.SelectMany(w => w.Cells).Select(c => string.Join(",", Coordinates(c.Point))));
		var cells = Cells().ToDictionary(c => string.Join(",", Coordinates(c.Point)));
		var points = cells.Values.Select(c => Coordinates(c.Point)).ToList();
		// The printed box spans the min to max coordinates of the visible cells, and gaps print as
		// spaces.
		int minX = points.Min(p => p[0]), maxX = points.Max(p => p[0]);
		int minY = points.Min(p => p[1]), maxY = points.Max(p => p[1]);

		Console.WriteLine("  y\\x" + string.Concat(Enumerable.Range(minX, maxX - minX + 1).Select(x => x.ToString().PadLeft(3))));
		// Rows run from the largest y down, so higher y prints at the top.
		for (int y = maxY; y >= minY; y--)
		{
			string row = y.ToString().PadLeft(4);
			for (int x = minX; x <= maxX; x++)
			{
				LetterCell cell;
				string key = x + "," + y;
				// A block cell prints as "#"; a key with no cell prints as a space.
				string letter = !cells.TryGetValue(key, out cell) ? " " : cell.IsBlock ? "#" : cell.Letter.ToString();
				row += "  " + (found.Contains(key) ? letter.ToLowerInvariant() : letter);
			}
			Console.WriteLine(row);
		}
	}
}
