using System;
using System.Collections.Generic;
using System.IO;
using PelnoNor.WordSearch;
using UnityEngine;

/// <summary>
/// Makes a new puzzle and its grid for the chosen level group and difficulty, or brings back the
/// saved one.
/// </summary>
public class GridManager : MonoBehaviour
{
	public static GridManager current;

	public event Action GridGenerationStarted;
	public event Action<WordGrid, bool> GridGenerationFinished;

	public WordGrid currentWordGrid { get; private set; }
	public WSPuzzle currentPuzzle { get; private set; }

	private readonly Dictionary<string, WSLex> _lexicons = new Dictionary<string, WSLex>();

	private void Awake()
	{
		current = this;
	}

	public void GenerateNewGrid()
	{
		if (GridGenerationStarted != null)
		{
			GridGenerationStarted();
		}

		DataManager data = DataManager.current;
		LevelsConfiguration.LevelGroupInfo group = LevelsConfiguration.current.GetLevelGroup(data.levelGroupId);
		Vector3 size = group.sizes[data.difficulty];
		WSPuzzle puzzle = group.puzzleKind == LevelsConfiguration.PuzzleKind.Rect
			? new RectPuzzle((int)size.x, (int)size.y)
			: (WSPuzzle)new FlatHexPuzzle((int)size.x, (int)size.y, (int)size.z);
		puzzle.Info = group.puzzleInfo;
		puzzle.Create(data.language, GetLexicon(data.language));

		LoadGrid(group, data.difficulty, puzzle, 0f, false);
	}

	/// <summary>
	/// Loads the saved game on a fresh grid; null when there is none.
	/// </summary>
	public WordGrid ResumeGame()
	{
		string levelGroupId;
		int difficulty;
		float time;
		WSPuzzle puzzle = DataManager.current.LoadSavedGame(out levelGroupId, out difficulty, out time);
		if (puzzle == null)
		{
			return null;
		}

		if (GridGenerationStarted != null)
		{
			GridGenerationStarted();
		}
		LoadGrid(LevelsConfiguration.current.GetLevelGroup(levelGroupId), difficulty, puzzle, time, true);
		return currentWordGrid;
	}

	public bool HasSavedGame()
	{
		return DataManager.current.HasSavedGame();
	}

	public void DeleteSavedGame()
	{
		DataManager.current.DeleteSavedGame();
	}

	private void LoadGrid(LevelsConfiguration.LevelGroupInfo group, int difficulty, WSPuzzle puzzle, float time, bool resumed)
	{
		// A fresh grid each time: screens subscribe to every grid they are given.
		if (currentWordGrid != null)
		{
			Destroy(currentWordGrid.gameObject);
		}

		currentPuzzle = puzzle;
		currentWordGrid = Instantiate(group.gridPrefab);
		// Awake must have run before LoadPuzzle, even if the prefab is kept inactive.
		currentWordGrid.gameObject.SetActive(true);
		currentWordGrid.levelGroupId = group.groupId;
		currentWordGrid.difficulty = difficulty;
		currentWordGrid.LoadPuzzle(puzzle);
		currentWordGrid.timer.elapsedTime = time;

		if (!resumed)
		{
			DataManager.current.SaveGame(group.groupId, difficulty, puzzle, time);
		}

		if (GridGenerationFinished != null)
		{
			GridGenerationFinished(currentWordGrid, resumed);
		}
	}

	private WSLex GetLexicon(string language)
	{
		WSLex lex;
		if (!_lexicons.TryGetValue(language, out lex))
		{
			byte[] bytes = Resources.Load<TextAsset>("Lexicons/" + language).bytes;
			_lexicons[language] = lex = new WSLex(language, new BinaryReader(new MemoryStream(bytes)));
		}

		return lex;
	}
}
