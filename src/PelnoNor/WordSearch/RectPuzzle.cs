/*
 * Builds and persists a word-search puzzle on a rectangular grid whose cells neighbor in all eight
 * directions. Loading restores Width and Height, calls Initialize to rebuild the grid, restores
 * the letters, then rebuilds each Word from its saved cell coordinates. The full save carries
 * language, charset, colors and found flags. The compact bit-packed one carries only size, letters
 * and cell coordinates.
 */
using System;
using System.Linq;
using System.Text;
using GarleVia.Libraries.Utils;
using Gamelogic.Grids;
using ZallaRix.Core.Utils;

// ReSharper disable once CheckNamespace
namespace PelnoNor.WordSearch
{
	// ReSharper disable once UnusedMember.Global
	public sealed class RectPuzzle_SavedGame
	{
		public string Language;
		public int Width;
		public int Height;
		public bool IsExtendedCharset;
		public string Letters;
		public System.Collections.Generic.List<RectPuzzle_SavedGame_WordData> Words;
	}

	// ReSharper disable once UnusedMember.Global
	public sealed class RectPuzzle_SavedGame_WordData
	{
		public UnityEngine.Color Color;
		public bool Found;
		public System.Collections.Generic.List<Vector2_Int32> Cells;
	}

	/// <summary>
	/// Represents a puzzle in a rectangular grid.
	/// </summary>
	public class RectPuzzle : WSPuzzle<RectPoint>
	{
		/// <summary>
		/// Leaves Width and Height at zero; the load methods set them before Initialize builds the
		/// grid.
		/// </summary>
		public RectPuzzle()
		{
		}

		public RectPuzzle( int width, int height )
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		protected override void InitializeGrid()
		{
			var grid = RectGrid<WSCell>.Rectangle( Width, Height );
			grid.SetNeighborsMainAndDiagonals();

			Grid = grid;
		}

		protected override void DoSaveState( ES2Writer writer )
		{
			writer.Write( new RectPuzzle_SavedGame
			{
				Language = this.Language,
				Width = this.Width,
				Height = this.Height,
				IsExtendedCharset = this.IsExtendedCharset,

				Letters = this.SaveLetters(),
				Words = Words
					.Select( word => new RectPuzzle_SavedGame_WordData
					{
						Color = word.Color,
						Found = word.Found,
						Cells = word.Cells.Select( c =>
						{
							var p = (RectPoint)c.Point;
							return new Vector2_Int32( p.X, p.Y );
						} ).ToList()
					} )
					.ToList()
			} );
		}

		protected override void DoLoadState( ES2Reader reader )
		{
			RectPuzzle_SavedGame savedGame = reader.Read<RectPuzzle_SavedGame>();

			this.Width = savedGame.Width;
			this.Height = savedGame.Height;
			this.Language = savedGame.Language;
			this.IsExtendedCharset = savedGame.IsExtendedCharset;
			// Initialize must come after the size fields and before RestoreLetters and the Grid
			// lookups below, since the grid is built from Width and Height.
			Initialize();

			this.RestoreLetters( savedGame.Letters );

			foreach( var savedGameWord in savedGame.Words )
			{
				var word = new Word();

				if( savedGameWord.Found )
					word.SetFound( savedGameWord.Color );

				foreach( var cell in savedGameWord.Cells )
				{
					word.AddCell( Grid[ new RectPoint( cell.x, cell.y ) ] );
				}

				Words.Add( word );
			}
		}

		protected override void DoSaveBaseState( BitWriter writer )
		{
			writer.Write( Width, 7 );
			writer.Write( Height, 7 );
			writer.Write( this.SaveLetters(), Encoding.UTF8, 16 );

			writer.Write( Words.Count, 8 );
			foreach( Word word in Words )
			{
				writer.Write( word.Length, 6 );

				foreach( WSCell cell in word.Cells )
				{
					var p = (RectPoint) cell.Point;
					// Coordinates go in unbiased 7-bit fields (0 to 127). Width and Height are
					// also 7 bits, so every cell index fits.
					writer.Write( p.X, 7 );
					writer.Write( p.Y, 7 );
				}
			}
		}

		protected override void DoLoadBaseState( BitReader reader )
		{
			this.Width = (int) reader.Read( 7 );
			this.Height = (int) reader.Read( 7 );
			string savedLetters = reader.ReadString( Encoding.UTF8, 16 );
			Initialize();

			this.RestoreLetters( savedLetters );

			// Read words
			int wordsCount = (int) reader.Read( 8 );
			for( int i = 0; i < wordsCount; i++ ) // For each word
			{
				var word = new Word();

				// The cell count is 6 bits, so a word holds at most 63 cells; this count sets how
				// many coordinate pairs follow.
				int wordCellsCount = (int) reader.Read( 6 );
				for( int j = 0; j < wordCellsCount; j++ )
				{
					var posX = (int) reader.Read( 7 );
					var posY = (int) reader.Read( 7 );

					word.AddCell( Grid[ new RectPoint( posX, posY ) ] );
				}

				Words.Add( word );
			}
		}

		public override string ToString()
		{
			var stringBuilder = new StringBuilder();
			// Prints row by row starting at y = 0, each cell through its own ToString, with a
			// newline after every row.
			for( int y = 0; y < Height; y++ )
			{
				for( int x = 0; x < Width; x++ )
				{
					stringBuilder.Append( Grid[ new RectPoint( x, y ) ] );
				}

				stringBuilder.Append( Environment.NewLine );
			}

			return stringBuilder.ToString();
		}
	}
}
