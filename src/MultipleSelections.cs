/*
 * Fans one selection out to several child selections. Cell updates, word-found events,
 * destruction, and the IsCurrent and Color values all pass to every child, and each child's own
 * setters then fire its hooks. Each child keeps its own Order, so it draws at its own layer.
 */
using System.Collections.Generic;

/// <summary>
/// Wraps two selections into one
/// </summary>
public class MultipleSelections : WordSelection
{
	private readonly WordSelection[] _selections;

	public MultipleSelections( params WordSelection[] selections )
	{
		_selections = selections;
	}

	public override void SetCells<TPoint>( List<LetterCell> cells, Gamelogic.Grids.IMap3D<TPoint> gridMap )
	{
		foreach ( WordSelection selection in _selections )
		{
			selection.SetCells( cells, gridMap );
		}
	}

	public override void OnWordFound()
	{
		foreach ( WordSelection selection in _selections )
		{
			selection.OnWordFound();
		}
	}

	protected override void OnCurrentStateChanged()
	{
		foreach ( var selection in _selections )
		{
			selection.IsCurrent = IsCurrent;
		}
	}

	protected override void OnColorChanged()
	{
		foreach ( WordSelection selection in _selections )
		{
			selection.Color = Color;
		}
	}

	public override void Destroy()
	{
		base.Destroy();

		foreach ( WordSelection selection in _selections )
		{
			selection.Destroy();
		}
	}
}
