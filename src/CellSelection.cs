/*
 * Highlights a word by tinting the background of each selected cell with the selection color at a
 * fixed alpha. The tint is keyed by this selection's Order, so several selections can tint the
 * same cell and each clears only its own. Setting new cells first clears the old ones, a color
 * change repaints, and Destroy clears.
 */
using UnityEngine;
using System.Collections.Generic;
using PelnoNor;

/// <summary>
/// Draws the word selection as a single set of cells
/// </summary>
public class CellSelection : WordSelection
{
	private readonly float _cellHighlightAlpha;

	private List<LetterCell> _cells;

	public CellSelection( float cellHighlightAlpha )
	{
		_cellHighlightAlpha = cellHighlightAlpha;
	}

	public override void SetCells<TPoint>( List<LetterCell> cells, Gamelogic.Grids.IMap3D<TPoint> gridMap )
	{
		ClearCells();

		_cells = cells;

		UpdateCells();
	}

	protected override void OnColorChanged()
	{
		UpdateCells();
	}

	private void UpdateCells()
	{
		if ( _cells == null )
			return;
 
		foreach ( LetterCell cell in _cells )
		{
			cell.SetBackgroundColor( Color.Alpha( _cellHighlightAlpha ), Order );
		}
	}

	private void ClearCells()
	{
		if ( _cells == null )
			return;

		foreach ( LetterCell cell in _cells )
		{
			cell.ClearBackgroundColor( Order );
		}

		_cells = null;
	}

	public override void Destroy()
	{
		base.Destroy();
		ClearCells();
	}
}
