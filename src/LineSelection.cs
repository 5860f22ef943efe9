using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the word selection as a line between the start and end cells
/// </summary>
public class LineSelection : MultiLineSelection
{
	public LineSelection( Transform lineParent, float pixelWidth, float offset )
		: base( lineParent, pixelWidth, offset )
	{
	}

	public override void SetCells<TPoint>( List<LetterCell> cells, Gamelogic.Grids.IMap3D<TPoint> gridMap )
	{
		// Only the first and last cells are passed on, so one segment spans the word. An empty
		// list throws. A single cell becomes a short horizontal stroke.
		base.SetCells( new List<LetterCell> { cells[ 0 ], cells[ cells.Count - 1 ] }, gridMap );
	}
}
