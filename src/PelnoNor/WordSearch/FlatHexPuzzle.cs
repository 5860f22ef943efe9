/*
 * Builds and persists a word-search puzzle on a flat hex grid. The grid shape comes from the size
 * fields, so both load paths restore those first and call Initialize to rebuild the grid. They
 * then restore the letters and rebuild each Word by looking up its saved cells in the new grid.
 * The full object written through the save writer carries language, charset, colors and found
 * flags. The compact bit-packed format carries only sizes, letters and word cell coordinates.
 */
using System.Linq;
using GarleVia.Libraries.Utils;
using Gamelogic;
using Gamelogic.Grids;
using ZallaRix.Core.Utils;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace PelnoNor.WordSearch
{
	// ReSharper disable once UnusedMember.Global
	public sealed class FlatHexPuzzle_SavedGame
	{
		public string Language;
		public int Width;
		public int Height;
		public int HexSize;
		public int CornerRadius;
		public bool IsExtendedCharset;
		public string Letters;
		public System.Collections.Generic.List<FlatHexPuzzle_SavedGame_WordData> Words;
	}

	// ReSharper disable once UnusedMember.Global
	public sealed class FlatHexPuzzle_SavedGame_WordData
	{
		public Color Color;
		public bool Found;
		public System.Collections.Generic.List<Vector2_Int32> Cells;
	}

	/// <summary>
	/// Represents a puzzle in a hexagonal grid.
	/// </summary>
	public class FlatHexPuzzle : WSPuzzle<FlatHexPoint>
	{
		public FlatHexPuzzle()
		{
			Info.WordCurliness = 0.3f;
		}

		public FlatHexPuzzle( int width, int height, int cornerRadius )
			: this()
		{
			Width = width;
			Height = height;
			CornerRadius = cornerRadius;
		}

		public FlatHexPuzzle( int hexSize )
			: this()
		{
			HexSize = hexSize;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public int HexSize { get; private set; }
		public int CornerRadius { get; private set; }

		protected override void InitializeGrid()
		{
			// When width, height and corner radius are all set, the grid is a fat rectangle with
			// its corners cut off. Otherwise a positive HexSize gives a hexagon, and anything else
			// gives a plain fat rectangle.
			if( Width > 0 && Height > 0 && CornerRadius > 0 )
			{
				int gridWidth = Width;
				int gridHeight = Height + GLMathf.Div( Width, 2 ); // For width=8, height=5 -> 9
				// The shape is walked from this origin so that the negative Y values reached by
				// the later columns of a fat rectangle fall inside it.
				var pointAtZero = new FlatHexPoint( 0, -GLMathf.Div( Width, 2 ) );

				Grid = FlatHexGrid<WSCell>
					.BeginShape()
					.Shape( gridWidth, gridHeight, x => IsInsideRoundedFatRectangle( x, Width, Height ), pointAtZero )
					.EndShape();
			}
			else
			{
				Grid = HexSize > 0
					? FlatHexGrid<WSCell>.Hexagon( HexSize )
					: FlatHexGrid<WSCell>.FatRectangle( Width, Height );
			}
		}

		private static bool IsInsideRoundedFatRectangle( FlatHexPoint p, int width, int height )
		{
			// Example for width 8 and height 5: dist is 8. The test drops rows Y = 4 and Y = -4,
			// the points (0,0) and (1,-1), and any point 8 or more steps from the origin.
			int dist = height + (int)(width / 2.0f) - 1;

			return
				IsInsideFatRectangle( p, width, height ) &&
				p.Y != height - 1 &&
				p.Y != (int)(-width / 2.0f) &&
				( p.X != 0 || p.Y != 0 ) &&
				( p.X != 1 || p.Y != -1 ) &&
				p.DistanceFrom( FlatHexPoint.Zero ) < dist;
		}

		private static bool IsInsideFatRectangle( FlatHexPoint point, int width, int height )
		{
			// Each column's lowest Y drops by one every two columns. For X = 3, limY is -1 and Mod
			// lowers the bound one more, so Y runs from -2 to 3 when height is 5.
			int limY = -GLMathf.Div( point.X, 2 );

			return
				point.Y >= limY - GLMathf.Mod( point.X, 2 ) &&
				point.Y < limY + height &&
				point.X >= 0 &&
				point.X < width;
		}

		protected override void InitializeCells()
		{
		}

		protected override void DoSaveState( ES2Writer writer )
		{
			writer.Write( new FlatHexPuzzle_SavedGame
			{
				Language = this.Language,
				Width = this.Width,
				Height = this.Height,
				HexSize = this.HexSize,
				CornerRadius = this.CornerRadius,
				IsExtendedCharset = this.IsExtendedCharset,

				Letters = this.SaveLetters(),
				Words = Words
					.Select( word => new FlatHexPuzzle_SavedGame_WordData
					{
						Color = word.Color,
						Found = word.Found,
						Cells = word.Cells.Select( c =>
						{
							var p = (FlatHexPoint)c.Point;
							return new Vector2_Int32( p.X, p.Y );
						} ).ToList()
					} )
					.ToList()
			} );
		}

		protected override void DoLoadState( ES2Reader reader )
		{
			FlatHexPuzzle_SavedGame savedGame = reader.Read<FlatHexPuzzle_SavedGame>();

			this.Width = savedGame.Width;
			this.Height = savedGame.Height;
			this.HexSize = savedGame.HexSize;
			this.CornerRadius = savedGame.CornerRadius;
			this.IsExtendedCharset = savedGame.IsExtendedCharset;
			this.Language = savedGame.Language;
			Initialize();

			this.RestoreLetters( savedGame.Letters );

			// Found words get their saved color back; unfound words keep the color a new Word
			// starts with.
			foreach( var savedGameWord in savedGame.Words )
			{
				var word = new Word();

				if( savedGameWord.Found )
					word.SetFound( savedGameWord.Color );

				foreach( var cell in savedGameWord.Cells )
				{
					word.AddCell( Grid[ new FlatHexPoint( cell.x, cell.y ) ] );
				}

				Words.Add( word );
			}
		}

		/// <summary>
		/// Like RectPuzzle's compact format, with HexSize and CornerRadius after the size, and each
		/// coordinate stored as value + 64 in 7 bits, since hex points can be negative.
		/// </summary>
		protected override void DoSaveBaseState( BitWriter writer )
		{
			writer.Write( Width, 7 );
			writer.Write( Height, 7 );
			writer.Write( HexSize, 7 );
			writer.Write( CornerRadius, 7 );
			writer.Write( this.SaveLetters(), System.Text.Encoding.UTF8, 16 );

			// Counts use 8 bits for the number of words and 6 for each word's cells, so the
			// compact format holds at most 255 words of up to 63 cells.
			writer.Write( Words.Count, 8 );
			foreach( Word word in Words )
			{
				writer.Write( word.Length, 6 );

				foreach( WSCell cell in word.Cells )
				{
					var p = (FlatHexPoint) cell.Point;
					writer.Write( p.X + 64, 7 );
					writer.Write( p.Y + 64, 7 );
				}
			}
		}

		protected override void DoLoadBaseState( BitReader reader )
		{
			// The read order must mirror DoSaveBaseState field for field. The compact format holds
			// no language, charset, colors or found flags, so Language and IsExtendedCharset keep
			// their current values and every word comes back unfound.
			this.Width = (int) reader.Read( 7 );
			this.Height = (int) reader.Read( 7 );
			this.HexSize = (int) reader.Read( 7 );
			this.CornerRadius = (int) reader.Read( 7 );
			string savedLetters = reader.ReadString( System.Text.Encoding.UTF8, 16 );
			Initialize();

			this.RestoreLetters( savedLetters );

			int wordsCount = (int) reader.Read( 8 );
			for( int i = 0; i < wordsCount; i++ )
			{
				var word = new Word();

				int wordCellsCount = (int) reader.Read( 6 );
				for( int j = 0; j < wordCellsCount; j++ )
				{
					// Undoes the +64 bias, so a stored 60 becomes -4.
					var posX = (int) reader.Read( 7 ) - 64;
					var posY = (int) reader.Read( 7 ) - 64;

					word.AddCell( Grid[ new FlatHexPoint( posX, posY ) ] );
				}

				Words.Add( word );
			}
		}
	}
}
