/*
 * Draws a selection as a chain of VectorLine segments, one between each pair of consecutive cells,
 * each stretched past both cell centers by a fixed offset. Lines are pooled in a list: SetCells
 * reuses them or creates new ones and hides the surplus, a color change redraws them all, and
 * Destroy frees them. Setup must run first, since it supplies the static line texture and the
 * "MLS" end cap that every line uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using PelnoNor.Utils;

/// <summary>
/// Can draw the word selection as multiple line segments (some of which may be invisible,
/// but show around too large cells).
/// </summary>
/// <remarks>
/// You must initialize this class before using it:
/// MultiLineSelection.Setup( textureLine, textreEndCap );
/// </remarks>
public class MultiLineSelection : WordSelection
{
	private static Texture2D _texLine;
	private static Material _sharedLineMaterial;

	private readonly float _pixelWidth;
	private readonly float _offset;
	private readonly Transform _lineParent;
	private readonly List<VectorLine> _lines = new List<VectorLine>();

	public MultiLineSelection( Transform lineParent, float pixelWidth, float offset )
	{
		_lineParent = lineParent;
		_pixelWidth = pixelWidth;
		_offset = offset;
	}

	public static void Setup( Texture2D texLine, Texture2D texEndCap )
	{
		_texLine = texLine;
		// Resetting the shared material makes the next created line copy a fresh one from its own
		// renderer.
		_sharedLineMaterial = null;

		VectorLine.SetEndCap( "MLS", EndCap.Mirror, texLine, texEndCap );
	}

	private VectorLine CreateLine( int lineNum )
	{
		VectorLine line = new VectorLine( "Line " + lineNum, new List<Vector3>(), _texLine,
			_pixelWidth, LineType.Continuous, Joins.Weld );
		line.endCap = "MLS";
		line.color = Color;
		line.Draw3D( _sharedLineMaterial );
		line.rectTransform.SetParent( _lineParent, false );

		_lines.Add( line );

		Renderer renderer = line.rectTransform.GetComponent<Renderer>();
		renderer.sortingLayerName = App.current.linesSortingLayer;
		renderer.sortingOrder = Order;

		// The first line is drawn with a null material, so its renderer's material is copied once
		// and assigned; later lines pass that copy to Draw3D.
		if ( _sharedLineMaterial == null )
		{
			_sharedLineMaterial = new Material( renderer.material );
			renderer.sharedMaterial = _sharedLineMaterial;
		}

		return line;
	}

	public override void SetCells<TPoint>( List<LetterCell> cells, Gamelogic.Grids.IMap3D<TPoint> gridMap )
	{
		int linesCount = _lines.Count;

		for ( int i = 0; i < cells.Count - 1; i++ )
		{
			VectorLine line = ( i < linesCount ) ? _lines[ i ] : CreateLine( i );
			line.active = true;
			SetLinePoints( line, cells[ i ], cells[ i + 1 ], gridMap );
		}

		for ( int i = Mathf.Max( cells.Count - 1, 0 ); i < linesCount; i++ )
		{
			_lines[ i ].active = false;
		}
	}

	protected void SetLinePoints<TPoint>( VectorLine line, LetterCell fromCell, LetterCell toCell,
		Gamelogic.Grids.IMap3D<TPoint> gridMap )
		where TPoint : Gamelogic.Grids.IGridPoint<TPoint>
	{
		TPoint cellA = (TPoint) fromCell.Point;
		TPoint cellB = (TPoint) toCell.Point;

		Vector3 a = gridMap[ cellA ];
		Vector3 b = gridMap[ cellB ];

		// A single-cell selection becomes a horizontal segment reaching the offset on each side of
		// the cell center.
		if ( fromCell == toCell )
		{
			a = a.AddX( -_offset );
			b = b.AddX( _offset );
		}
		else
		{
			Vector3 delta = b - a;
			delta.Normalize();

			Vector3 moveVector = delta * _offset;

			a = new Vector3( a.x - moveVector.x, a.y - moveVector.y );
			b = new Vector3( b.x + moveVector.x, b.y + moveVector.y );
		}

		line.points3.Clear();
		line.points3.Add( a.SetZ( 0f ) );
		line.points3.Add( b.SetZ( 0f ) );

		line.Draw3D();
	}

	protected override void OnColorChanged()
	{
		foreach ( VectorLine line in _lines )
		{
			line.color = Color;
			line.Draw3D();
		}
	}

	public override void Destroy()
	{
		base.Destroy();

		foreach ( VectorLine line in _lines )
		{
			// A foreach variable cannot be passed by ref, so it is copied to a local first.
			VectorLine v = line;
			VectorLine.Destroy( ref v );
		}
	}

	public override void PreloadMemory()
	{
		base.PreloadMemory();
		CreateLine( 0 );
	}
}
