/*
 * Keeps the settings in fields, loaded once in Awake with defaults. Each setter writes straight to
 * PlayerPrefs with an immediate Save, and the sound, language and font setters then fire their
 * change event. Best times for each group and difficulty are stored as one ";"-joined string of
 * invariant round-trip floats, kept sorted and capped. SaveGame and LoadSavedGame read and write
 * the same fields in the same order, and the stored type name tells WSPuzzle which puzzle type to
 * restore.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PelnoNor.WordSearch;
using TMPro;
using UnityEngine;

/// <summary>
/// Player settings and records, kept in PlayerPrefs, and the saved game, kept in an ES2 file.
/// </summary>
public class DataManager : MonoBehaviour
{
	public static DataManager current;

	public TMP_FontAsset[] fonts;
	/// <summary>
	/// Best times kept per group and difficulty: the rows of the game-over list.
	/// </summary>
	public int bestTimesCount = 5;

	public event Action SoundStatusChanged;
	public event Action LanguageChanged;
	public event Action FontChanged;

	private bool _soundsEnabled;
	private string _language;
	private int _fontIndex;
	private string _levelGroupId;
	private int _difficulty;
	private int _totalGridsSolved;

	private static string savedGamePath
	{
		get { return Path.Combine(Application.persistentDataPath, "savedgame.es2"); }
	}

	private void Awake()
	{
		current = this;
		_soundsEnabled = PlayerPrefs.GetInt("soundsEnabled", 1) == 1;
		_language = PlayerPrefs.GetString("language", "en");
		// The stored language is applied to localization at load, before any setter runs.
		I2.Loc.LocalizationManager.CurrentLanguageCode = _language;
		_fontIndex = PlayerPrefs.GetInt("font", 0);
		_levelGroupId = PlayerPrefs.GetString("levelGroupId", "");
		_difficulty = PlayerPrefs.GetInt("difficulty", 0);
		_totalGridsSolved = PlayerPrefs.GetInt("totalGridsSolved", 0);
	}

	public bool soundsEnabled
	{
		get { return _soundsEnabled; }
		set
		{
			_soundsEnabled = value;
			Store("soundsEnabled", value ? 1 : 0);
			if (SoundStatusChanged != null)
			{
				SoundStatusChanged();
			}
		}
	}

	public string language
	{
		get { return _language; }
		set
		{
			_language = value;
			Store("language", value);
			I2.Loc.LocalizationManager.CurrentLanguageCode = value;
			if (LanguageChanged != null)
			{
				LanguageChanged();
			}
		}
	}

	public TMP_FontAsset currentFont
	{
		// The modulo keeps a stored index in range: index 3 with two fonts shows font 1.
		get { return fonts[_fontIndex % fonts.Length]; }
	}

	public void NextFont()
	{
		// Wraps around: with two fonts, index 1 goes back to 0.
		_fontIndex = (_fontIndex + 1) % fonts.Length;
		Store("font", _fontIndex);
		if (FontChanged != null)
		{
			FontChanged();
		}
	}

	/// <summary>
	/// The chosen level group; the first one while none (or an unknown one) is stored.
	/// </summary>
	public string levelGroupId
	{
		get { return LevelsConfiguration.current.GetLevelGroup(_levelGroupId).groupId; }
		set
		{
			_levelGroupId = value;
			Store("levelGroupId", value);
		}
	}

	public int difficulty
	{
		get { return _difficulty; }
		// The assignment inside the call caches and stores the value in one step.
		set { Store("difficulty", _difficulty = value); }
	}

	public int totalGridsSolved
	{
		get { return _totalGridsSolved; }
		set { Store("totalGridsSolved", _totalGridsSolved = value); }
	}

	private static void Store(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	private static void Store(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public void AddToBestTimes(string levelGroupId, int difficulty, float time)
	{
		// Example: stored [30.5, 42] plus 35 sorts to [30.5, 35, 42], and only the first
		// bestTimesCount are written back. "R" makes each value parse back to the same float.
		List<float> times = GetBestTimes(levelGroupId, difficulty);
		times.Add(time);
		times.Sort();
		Store(BestTimesKey(levelGroupId, difficulty),
			string.Join(";", times.Take(bestTimesCount).Select(t => t.ToString("R", CultureInfo.InvariantCulture))));
	}

	/// <summary>
	/// Fastest first.
	/// </summary>
	public List<float> GetBestTimes(string levelGroupId, int difficulty)
	{
		// Take caps the list again on read; an empty or missing key yields an empty list.
		return PlayerPrefs.GetString(BestTimesKey(levelGroupId, difficulty), "")
			.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries)
			.Select(t => float.Parse(t, CultureInfo.InvariantCulture))
			.Take(bestTimesCount)
			.ToList();
	}

	private static string BestTimesKey(string levelGroupId, int difficulty)
	{
		// For example "bestTimes_classic_2".
		return "bestTimes_" + levelGroupId + "_" + difficulty;
	}

	/// <summary>
	/// Written in order: group, difficulty, the puzzle's type name, time, then the puzzle.
	/// </summary>
	public void SaveGame(string levelGroupId, int difficulty, WSPuzzle puzzle, float time)
	{
		using (ES2Writer writer = ES2Writer.Create(savedGamePath))
		{
			// The field order here must match the reads in LoadSavedGame.
			writer.Write(levelGroupId);
			writer.Write(difficulty);
			writer.Write(puzzle.GetType().FullName);
			writer.Write(time);
			puzzle.SaveGame(writer);
			writer.Save();
		}
	}

	/// <summary>
	/// The saved puzzle with its group, difficulty and time; null when there is none.
	/// </summary>
	public WSPuzzle LoadSavedGame(out string levelGroupId, out int difficulty, out float time)
	{
		// The out values get defaults so the caller has them even when no save exists.
		levelGroupId = null;
		difficulty = 0;
		time = 0f;
		if (!HasSavedGame())
		{
			return null;
		}

		using (ES2Reader reader = ES2Reader.Create(savedGamePath))
		{
			levelGroupId = reader.Read<string>();
			difficulty = reader.Read<int>();
			// The full type name written by SaveGame is resolved back to a type for
			// RestoreSavedGame.
			Type puzzleType = Type.GetType(reader.Read<string>());
			time = reader.Read<float>();
			return WSPuzzle.RestoreSavedGame(reader, puzzleType);
		}
	}

	public bool HasSavedGame()
	{
		return ES2.Exists(savedGamePath);
	}

	public void DeleteSavedGame()
	{
		ES2.Delete(savedGamePath);
	}
}
