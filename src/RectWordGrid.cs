using System;
using System.Linq;
using Gamelogic.Grids;
using PelnoNor.WordSearch;

/// <summary>
/// Grid of square cells for rectangular puzzles.
/// </summary>
public class RectWordGrid : WordGrid<RectPuzzle, RectPoint>
{
	protected override void AnimateNewGrid(Action onComplete)
	{
		GrowCellsIn(cellGrid.Select(p => cellGrid[p]), onComplete);
	}
}
