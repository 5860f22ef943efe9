/*
 * Base for the selection visuals. Each instance takes the next value of a static counter as its
 * Order, which serves as its drawing layer. The Color and IsCurrent setters store the value and
 * then always call their hook, even when the value is unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A visual selection of the cells for the word
/// </summary>
public abstract class WordSelection
{
	private static int _nextOrder;

	private Color _color;
	private bool _isCurrent;

	public abstract void SetCells<TPoint>( List<LetterCell> cells, Gamelogic.Grids.IMap3D<TPoint> gridMap )
		where TPoint : Gamelogic.Grids.IGridPoint<TPoint>;

	protected WordSelection()
	{
		Order = _nextOrder++;
	}

	public int Order { get; private set; }

	public Color Color
	{
		get { return _color; }
		set
		{
			_color = value;
			OnColorChanged();
		}
	}

	public bool IsCurrent
	{
		get { return _isCurrent; }
		set
		{
			_isCurrent = value;
			OnCurrentStateChanged();
		}
	}

	public virtual void OnWordFound()
	{
	}

	public virtual void PreloadMemory()
	{
	}

	protected virtual void OnColorChanged()
	{
	}

	protected virtual void OnCurrentStateChanged()
	{
	}

	public virtual void Destroy()
	{
	}
}
