using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelnoNor.WordSearch;

/// <summary>
/// What the screens and GridManager know of a grid, whatever its puzzle shape.
/// </summary>
public abstract class WordGrid : MonoBehaviour
{
	public string levelGroupId;
	public int difficulty;

	public GridTimer timer { get; private set; }

	public event Action<WordGrid,float> GameOver;

	public abstract Type puzzleType { get; }

	protected virtual void Awake()
	{
		timer = GetComponent<GridTimer>();
	}

	protected void FireGameOver(float time)
	{
		if (GameOver != null)
			GameOver(this, time);
	}

	public abstract CellScaleInfo ComputeOptimalCellScaleInfo(WSPuzzle puzzle);

	public abstract void LoadPuzzle(WSPuzzle puzzle);

	public abstract void ShowPuzzle(bool animate = false);

	public abstract bool RevealWord();

	/// <summary>
	/// Grows the cells from nothing to scale 1 one after another, the whole wave lasting under a
	/// second, then calls onComplete.
	/// </summary>
	protected static void GrowCellsIn(IEnumerable<LetterCell> cells, Action onComplete)
	{
		var list = cells.ToList();
		var flow = new GoTweenFlow(new GoTweenCollectionConfig().onComplete(t => onComplete()));

		for (int i = 0; i < list.Count; i++)
		{
			list[i].transform.localScale = Vector3.zero;
			flow.insert(0.6f * i / list.Count, new GoTween(list[i].transform, 0.3f,
				new GoTweenConfig().setEaseType(GoEaseType.QuadOut).scale(1f)));
		}

		flow.play();
	}
}
