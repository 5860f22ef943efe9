using System;
using PelnoNor.WordSearch;
using UnityEngine;

/// <summary>
/// The level groups (grid types) the main screen offers, in order.
/// </summary>
public class LevelsConfiguration : MonoBehaviour
{
	public static LevelsConfiguration current;

	public LevelGroupInfo[] levelGroups;

	private void Awake()
	{
		current = this;
	}

	/// <summary>
	/// An unknown or unset id gives the first group.
	/// </summary>
	public LevelGroupInfo GetLevelGroup(string id)
	{
		return levelGroups[Mathf.Max(0, IndexOf(id))];
	}

	public LevelGroupInfo GetLevelGroupAfter(string id)
	{
		return levelGroups[(IndexOf(id) + 1) % levelGroups.Length];
	}

	public LevelGroupInfo GetLevelGroupBefore(string id)
	{
		return levelGroups[(Mathf.Max(0, IndexOf(id)) + levelGroups.Length - 1) % levelGroups.Length];
	}

	private int IndexOf(string id)
	{
		return Array.FindIndex(levelGroups, g => g.groupId == id);
	}

	public enum PuzzleKind
	{
		Rect,
		FlatHex
	}

	[Serializable]
	public class LevelGroupInfo
	{
		public string groupId;
		public Sprite groupSprite;
		public string titleStringId;
		public string descriptionStringId;
		public WordGrid gridPrefab;
		public PuzzleKind puzzleKind;
		/// <summary>
		/// Puzzle size per difficulty: x width, y height, z corner radius (FlatHex only).
		/// </summary>
		public Vector3[] sizes;
		public WSPuzzleInfo puzzleInfo;
	}
}
