/*
 * Animates a selection by scaling its cells. While it is current, newly selected cells tween up to
 * the target scale, and cells dropped from the selection play that tween backwards. When the word
 * is found, each cell plays a staggered pulse and halo. Leaving the current state, or calling
 * Destroy, reverses the scale on the last cells.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelnoNor;

/// <summary>
/// Draws the word selection as a set of scalable cells
/// </summary>
public class ScaleCellSelection : WordSelection
{
	private const string AnimationScale = "SCS_Scale";
	private const string AnimationFinish = "SCS_Finish";

	private readonly float _fromScale;
	private readonly float _toScale;
	private readonly float _scaleDuration;
	private List<LetterCell> _curCells;

	public ScaleCellSelection( float fromScale, float toScale, float scaleDuration )
	{
		_fromScale = fromScale;
		_toScale = toScale;
		_scaleDuration = scaleDuration;
	}

	public override void SetCells<TPoint>( List<LetterCell> cells, Gamelogic.Grids.IMap3D<TPoint> gridMap )
	{
		if ( !IsCurrent )
			return;

		GoTweenConfig tweenConfig = new GoTweenConfig()
			.scale( _toScale );

		foreach ( LetterCell cell in cells )
		{
			cell.PlayAnimation( AnimationScale, () =>
				new GoTween( cell.transform, _scaleDuration, tweenConfig ) );
		}

		// Except keeps only cells that were selected before but not now: going from A,B,C to A,B
		// reverses C alone.
		if ( _curCells != null )
		{
			foreach ( LetterCell cell in _curCells.Except( cells ) )
			{
				cell.PlayAnimationBackwards( AnimationScale );
			}
		}

		_curCells = cells;
	}

	public override void OnWordFound()
	{
		const float offsetStep = 0.05f;
		const float duration = 0.35f;

		var hsb = new HSBColor( Color.Alpha( 1f ) );
		float curOffset = 0f;

		foreach ( LetterCell cell in _curCells )
		{
			// Per-iteration copies keep each closure on its own cell and offset, since curOffset
			// keeps growing.
			LetterCell refCell = cell;
			var thisOffset = curOffset;

			refCell.KillAnimation( AnimationScale );
			refCell.KillAnimation( AnimationFinish );
			refCell.PlayAnimation( AnimationFinish, () =>
			{
				// Timeline for each cell, relative to its offset: it scales up from 0 to 0.35 s
				// and flashes to a paler, brighter color from 0 to about 0.117 s. It fades back to
				// the cell color until about 0.467 s and scales to _fromScale from 0.35 to 0.70 s.
				// The third cell starts at 0.10 s.
				Color colorJump = new HSBColor( hsb.h, 0.5f * hsb.s, hsb.b + 0.14f ).ToColor();

				GoTweenFlow flow = new GoTweenFlow();
				flow.insert( thisOffset,
					new GoTween( refCell.transform, duration,
						new GoTweenConfig().setEaseType( GoEaseType.QuadOut ).scale( _toScale * 1f ) ), true );
				flow.insert( thisOffset,
					new GoTween( refCell.BackgroundRenderer, duration / 3,
						new GoTweenConfig().colorProp( "color", colorJump ) ), true );
				flow.insert( thisOffset + duration / 3,
					new GoTween( refCell.BackgroundRenderer, duration,
						new GoTweenConfig().colorProp( "color", refCell.Color ) ), true );
				flow.insert( thisOffset + duration,
					new GoTween( refCell.transform, duration,
						new GoTweenConfig().setEaseType( GoEaseType.QuadIn ).scale( _fromScale ) ), true );

				return flow;
			} );

			refCell.TriggerHaloAnimation( thisOffset );
			
			curOffset += offsetStep;
		}
	}

	protected override void OnCurrentStateChanged()
	{
		if ( !IsCurrent )
			RestoreOriginalState();
	}

	private void RestoreOriginalState()
	{
		if ( _curCells == null )
			return;

		foreach ( LetterCell cell in _curCells )
		{
			cell.PlayAnimationBackwards( AnimationScale );
		}
	}

	public override void Destroy()
	{
		base.Destroy();
		RestoreOriginalState();
	}
}
