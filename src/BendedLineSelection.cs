/*
 * Draws a selection as one continuous welded Vectrosity line through the selected cells' map
 * positions, recolouring it on colour change and freeing it on destroy.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Gamelogic.Grids;

using Vectrosity;


public class BendedLineSelection : WordSelection
{
	VectorLine _line;

    public BendedLineSelection(float pixelWidth)
    {
		_line = new VectorLine("Line", new List<Vector3>(), null, pixelWidth, LineType.Continuous, Joins.Weld);
    }

    public override void SetCells<TPoint>(List<LetterCell> cells, IMap3D<TPoint> gridMap)
    {
		_line.points3.Clear();
		// The points are rebuilt from scratch on each call from the grid map's local positions.
		_line.points3.AddRange(cells.Select(c => gridMap[(TPoint)c.Point]));
		_line.Draw3D();
	}

    protected override void OnColorChanged()
    {
		_line.color = Color;
	}

    public override void Destroy()
    {
		base.Destroy();
		VectorLine.Destroy(ref _line);
	}
}
