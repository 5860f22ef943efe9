using System;
using System.Linq;
using Gamelogic.Grids;
using PelnoNor.WordSearch;

/// <summary>
/// Grid of flat-topped hexagon cells for hexagonal puzzles.
/// </summary>
public class FlatHexWordGrid : WordGrid<FlatHexPuzzle, FlatHexPoint>
{
	protected override void AnimateNewGrid(Action onComplete)
	{
		GrowCellsIn(cellGrid.Select(p => cellGrid[p]), onComplete);
	}
}
