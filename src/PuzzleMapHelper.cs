using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Grids;
using PelnoNor.Utils;
using PelnoNor.WordSearch;

/// <summary>
/// Places a puzzle's points in the grid's local space, the grid's middle at the origin and cells
/// spaced cellSize x scale, and answers the path and direction questions of word selection.
/// </summary>
public class PuzzleMapHelper<TPoint> : IMap3D<TPoint>
	where TPoint : IGridPoint<TPoint>, IVectorPoint<TPoint>
{
	static readonly bool IsHex = typeof(TPoint) == typeof(FlatHexPoint);

	WSPuzzle<TPoint> _puzzle;
	Vector2 _cellSize;
	Vector2 _middle;
	Vector3 _offset;
	float _scale;

	public struct ClosestCell
	{
		public TPoint CellPoint;
		public TPoint Direction;
	}

	public IMap3D<TPoint> Map
	{
		get { return this; }
	}

	public void Initialize(WSPuzzle<TPoint> puzzle, AbstractUniformGrid<LetterCell,TPoint> grid,
		Vector2 cellSize, Rect bounds, float scale)
	{
		_puzzle = puzzle;
		_cellSize = cellSize;
		_scale = scale;

		var min = new Vector2(float.MaxValue, float.MaxValue);
		var max = -min;
		foreach (var point in grid)
		{
			var v = Lattice(point);
			min = new Vector2(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y));
			max = new Vector2(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y));
		}

		_middle = (min + max) / 2f;
		// WordGrid moves its transform by this (offsetToCenter): world positions are Map
		// positions plus it.
		_offset = ScreenUtils.GetOrthographicCameraWorldSize(Camera.main) / 2f - bounds.center;
	}

	public Vector3 this[TPoint point]
	{
		get { return (Lattice(point) - _middle) * _scale; }
	}

	/// <summary>
	/// The lattice point with the nearest centre, in the grid or not.
	/// </summary>
	public TPoint this[Vector3 position]
	{
		get
		{
			var v = (Vector2)position / _scale + _middle;
			float fx = IsHex ? v.x / (0.75f * _cellSize.x) : v.x / _cellSize.x;
			float fy = IsHex ? v.y / _cellSize.y - fx / 2f : v.y / _cellSize.y;
			int x0 = Mathf.RoundToInt(fx), y0 = Mathf.RoundToInt(fy);

			var best = Make(x0, y0);
			float bestDistance = float.MaxValue;
			for (int x = x0 - 1; x <= x0 + 1; x++)
				for (int y = y0 - 1; y <= y0 + 1; y++)
				{
					var point = Make(x, y);
					float distance = (Lattice(point) - v).magnitude;
					if (distance < bestDistance)
					{
						best = point;
						bestDistance = distance;
					}
				}

			return best;
		}
	}

	/// <summary>
	/// Shortest path of neighbour steps over non-block cells, without from and ending on to; null
	/// when to is from, unreachable, or more than maxLength steps away.
	/// </summary>
	public PointList<TPoint> FindPathToCell(TPoint from, TPoint to, int maxLength)
	{
		if (from.Equals(to))
			return null;

		var grid = _puzzle.Grid;
		var previous = new Dictionary<TPoint,TPoint> { { from, from } };
		var frontier = new List<TPoint> { from };

		for (int length = 1; length <= maxLength && frontier.Count > 0; length++)
		{
			var next = new List<TPoint>();
			foreach (var point in frontier)
				foreach (var direction in grid.NeighborDirections)
				{
					var neighbor = point.Translate(direction);
					if (previous.ContainsKey(neighbor) || !grid.Contains(neighbor) || grid[neighbor].IsBlock)
						continue;

					previous[neighbor] = point;
					if (neighbor.Equals(to))
					{
						var path = new PointList<TPoint>();
						for (var p = to; !p.Equals(from); p = previous[p])
							path.Insert(0, p);
						return path;
					}

					next.Add(neighbor);
				}

			frontier = next;
		}

		return null;
	}

	/// <summary>
	/// From the cell at fromWorld: the neighbour direction nearest the drag to toWorld, and the
	/// cell on that line nearest toWorld (possibly outside the grid).
	/// </summary>
	public ClosestCell FindClosestCell(Vector3 fromWorld, Vector3 toWorld)
	{
		var result = new ClosestCell { CellPoint = this[fromWorld - _offset] };
		Vector2 drag = toWorld - fromWorld;
		var step = Vector2.zero;
		float bestAlong = float.MinValue;

		foreach (var direction in _puzzle.Grid.NeighborDirections)
		{
			var v = Lattice(direction) * _scale;
			float along = Vector2.Dot(drag, v) / v.magnitude;
			if (along > bestAlong)
			{
				bestAlong = along;
				result.Direction = direction;
				step = v;
			}
		}

		for (int k = Mathf.RoundToInt(Vector2.Dot(drag, step) / Vector2.Dot(step, step)); k > 0; k--)
			result.CellPoint = result.CellPoint.Translate(result.Direction);

		return result;
	}

	// Centre at scale 1 before centring: rect (x*w, y*h), flat hex (x*3/4*w, (y + x/2)*h).
	Vector2 Lattice(TPoint point)
	{
		if (IsHex)
		{
			var hex = (FlatHexPoint)(object)point;
			return new Vector2(hex.X * 0.75f * _cellSize.x, (hex.Y + hex.X / 2f) * _cellSize.y);
		}

		var rect = (RectPoint)(object)point;
		return new Vector2(rect.X * _cellSize.x, rect.Y * _cellSize.y);
	}

	static TPoint Make(int x, int y)
	{
		return IsHex ? (TPoint)(object)new FlatHexPoint(x, y) : (TPoint)(object)new RectPoint(x, y);
	}
}
