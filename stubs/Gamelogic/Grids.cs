// Stands in for the Gamelogic Grids library: points, uniform grids of rect and flat-hex shapes, maps.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gamelogic
{
	public static class GLMathf
	{
		// Division rounding down, and the matching non-negative remainder.
		public static int Div(int m, int n) { return (int)Math.Floor((double)m / n); }
		public static int Mod(int m, int n) { return m - n * Div(m, n); }
	}
}

namespace Gamelogic.Grids
{
	public interface IGridPoint { }

	public interface IGridPoint<TPoint> : IGridPoint, IEquatable<TPoint> where TPoint : IGridPoint<TPoint>
	{
	}

	public interface IVectorPoint<TPoint> where TPoint : IVectorPoint<TPoint>
	{
		TPoint Translate(TPoint other);
	}

	public interface ICell { }

	public interface IMap3D<TPoint>
	{
		Vector3 this[TPoint point] { get; }
		TPoint this[Vector3 point] { get; }
	}

	public class PointList<TPoint> : List<TPoint> { }

	public struct RectPoint : IGridPoint<RectPoint>, IVectorPoint<RectPoint>
	{
		public readonly int X, Y;

		public RectPoint(int x, int y)
		{
			X = x;
			Y = y;
		}

		public RectPoint Translate(RectPoint o) { return new RectPoint(X + o.X, Y + o.Y); }
		public bool Equals(RectPoint o) { return X == o.X && Y == o.Y; }
		public override bool Equals(object o) { return o is RectPoint p && Equals(p); }
		public override int GetHashCode() { return HashCode.Combine(X, Y); }
		public override string ToString() { return "(" + X + ", " + Y + ")"; }
	}

	public struct FlatHexPoint : IGridPoint<FlatHexPoint>, IVectorPoint<FlatHexPoint>
	{
		public static readonly FlatHexPoint Zero = new FlatHexPoint(0, 0);
		public readonly int X, Y;

		public FlatHexPoint(int x, int y)
		{
			X = x;
			Y = y;
		}

		public FlatHexPoint Translate(FlatHexPoint o) { return new FlatHexPoint(X + o.X, Y + o.Y); }

		public int DistanceFrom(FlatHexPoint o)
		{
			int dx = X - o.X, dy = Y - o.Y;
			return Math.Max(Math.Max(Math.Abs(dx), Math.Abs(dy)), Math.Abs(dx + dy));
		}

		public bool Equals(FlatHexPoint o) { return X == o.X && Y == o.Y; }
		public override bool Equals(object o) { return o is FlatHexPoint p && Equals(p); }
		public override int GetHashCode() { return HashCode.Combine(X, Y); }
		public override string ToString() { return "(" + X + ", " + Y + ")"; }
	}

	/// <summary>A set of points in a fixed order, each holding a cell.</summary>
	public abstract class AbstractUniformGrid<TCell, TPoint> : IEnumerable<TPoint>
	{
		protected readonly List<TPoint> points;
		protected List<TPoint> directions;
		readonly Dictionary<TPoint, TCell> _cells = new Dictionary<TPoint, TCell>();

		protected AbstractUniformGrid(IEnumerable<TPoint> points, IEnumerable<TPoint> directions)
		{
			this.points = new List<TPoint>(points);
			this.directions = new List<TPoint>(directions);
			foreach (var p in this.points)
				_cells[p] = default(TCell);
		}

		public TCell this[TPoint point]
		{
			get { return _cells[point]; }
			set
			{
				if (!_cells.ContainsKey(point))
					throw new IndexOutOfRangeException("Point not in grid: " + point);
				_cells[point] = value;
			}
		}

		public IEnumerable<TPoint> NeighborDirections { get { return directions; } }

		public bool Contains(TPoint point) { return _cells.ContainsKey(point); }

		/// <summary>A new grid of the same shape and directions, with empty cells.</summary>
		public abstract AbstractUniformGrid<TNew, TPoint> CloneStructure<TNew>();

		public IEnumerator<TPoint> GetEnumerator() { return points.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class RectGrid<TCell> : AbstractUniformGrid<TCell, RectPoint>
	{
		static readonly RectPoint[] Main = { new RectPoint(1, 0), new RectPoint(0, 1), new RectPoint(-1, 0), new RectPoint(0, -1) };
		static readonly RectPoint[] Diagonals = { new RectPoint(1, 1), new RectPoint(-1, 1), new RectPoint(-1, -1), new RectPoint(1, -1) };

		RectGrid(IEnumerable<RectPoint> points, IEnumerable<RectPoint> directions) : base(points, directions) { }

		public static RectGrid<TCell> Rectangle(int width, int height)
		{
			var points = new List<RectPoint>();
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					points.Add(new RectPoint(x, y));
			return new RectGrid<TCell>(points, Main);
		}

		public void SetNeighborsMainAndDiagonals()
		{
			directions = new List<RectPoint>(Main);
			directions.AddRange(Diagonals);
		}

		public override AbstractUniformGrid<TNew, RectPoint> CloneStructure<TNew>()
		{
			return new RectGrid<TNew>(points, directions);
		}
	}

	public class FlatHexGrid<TCell> : AbstractUniformGrid<TCell, FlatHexPoint>
	{
		static readonly FlatHexPoint[] Directions =
		{
			new FlatHexPoint(1, 0), new FlatHexPoint(0, 1), new FlatHexPoint(-1, 1),
			new FlatHexPoint(-1, 0), new FlatHexPoint(0, -1), new FlatHexPoint(1, -1)
		};

		FlatHexGrid(IEnumerable<FlatHexPoint> points) : base(points, Directions) { }

		public static FlatHexGrid<TCell> Hexagon(int side)
		{
			return BeginShape().Shape(2 * side - 1, 2 * side - 1,
				p => p.DistanceFrom(FlatHexPoint.Zero) < side, new FlatHexPoint(1 - side, 1 - side)).EndShape();
		}

		/// <summary>Columns x in 0..width-1; even columns hold height points, odd ones height + 1.</summary>
		public static FlatHexGrid<TCell> FatRectangle(int width, int height)
		{
			var points = new List<FlatHexPoint>();
			for (int x = 0; x < width; x++)
			{
				int top = -GLMathf.Div(x, 2);
				for (int y = top - GLMathf.Mod(x, 2); y < top + height; y++)
					points.Add(new FlatHexPoint(x, y));
			}
			return new FlatHexGrid<TCell>(points);
		}

		public static ShapeBuilder BeginShape() { return new ShapeBuilder(); }

		public override AbstractUniformGrid<TNew, FlatHexPoint> CloneStructure<TNew>()
		{
			return new FlatHexGrid<TNew>(points);
		}

		public class ShapeBuilder
		{
			readonly List<FlatHexPoint> _points = new List<FlatHexPoint>();

			/// <summary>Adds the points origin + (i, j), i below width and j below height, that pass.</summary>
			public ShapeBuilder Shape(int width, int height, Func<FlatHexPoint, bool> isInside, FlatHexPoint origin)
			{
				for (int i = 0; i < width; i++)
					for (int j = 0; j < height; j++)
					{
						var p = origin.Translate(new FlatHexPoint(i, j));
						if (isInside(p))
							_points.Add(p);
					}
				return this;
			}

			public FlatHexGrid<TCell> EndShape() { return new FlatHexGrid<TCell>(_points); }
		}
	}
}
