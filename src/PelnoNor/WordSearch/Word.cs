using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PelnoNor.WordSearch
{
	/// <summary>
	/// This class represents a word in the puzzle.
	/// </summary>
	public class Word : IComparable<Word>
	{
		/// <summary>
		/// This field indicates that this word was found by the player
		/// </summary>
		public bool Found { get; private set; }

		public Color Color { get; private set; }

		/// <summary>
		/// These cells form this word. These are in order, and the cells have been added to the list via the
		/// AddCell method.
		/// </summary>
		public readonly List<WSCell> Cells = new List<WSCell>();

		/// <summary>
		/// Parallel to Cells, one append per AddCell. Index-based removal assumes each cell
		/// contributes exactly one character.
		/// </summary>
		protected StringBuilder Letters;

		public Word()
		{
			Letters = new StringBuilder();
		}

		public virtual void AddCell( WSCell cell )
		{
			Cells.Add( cell );
			Letters.Append( cell.ToString() );
		}

		/// <summary>
		/// Removes the cell and everything after it, or only what follows when removeCurrent is
		/// false. Example: ABCDE from C gives AB, or ABC. Uses the first occurrence, and returns
		/// false if the cell is absent.
		/// </summary>
		public bool RemoveCellsFrom( WSCell cell, bool removeCurrent = true )
		{
			int idx = Cells.IndexOf( cell );
			if( idx < 0 )
				return false;

			if( !removeCurrent )
				idx += 1;

			int count = Cells.Count - idx;

			Cells.RemoveRange( idx, count );
			Letters.Remove( idx, count );

			return true;
		}

		public WSCell FirstCell
		{
			get { return Cells.Count > 0 ? Cells[ 0 ] : null; }
		}

		public WSCell LastCell
		{
			get { return Cells.Count > 0 ? Cells[ Cells.Count - 1 ] : null; }
		}

		public int UnusedCellsCount
		{
			get
			{
				int count = 0;
				foreach( WSCell cell in Cells )
				{
					if( cell.UsedCount == 0 )
						count++;
				}

				return count;
			}
		}

		public void Reverse()
		{
			Cells.Reverse();

			// Letters is rebuilt from its own reversed text, not from the cells.
			Letters = new StringBuilder( ToReverseString() );
		}

		public void SetFound( Color color )
		{
			Found = true;
			Color = color;
		}

		public int Length
		{
			get { return Cells.Count; }
		}

		/// <summary>
		/// Ordinal compare of the letter text, culture ignored, so "B" sorts before "a". Reachable
		/// only through IComparable&lt;Word&gt;, as in List.Sort.
		/// </summary>
		int IComparable<Word>.CompareTo( Word word )
		{
			return String.Compare( Letters.ToString(), word.ToString(), StringComparison.Ordinal );
		}

		public override string ToString()
		{
			return Letters.ToString();
		}

		public string ToReverseString()
		{
			char[] arr = Letters.ToString().ToCharArray();
			Array.Reverse( arr );

			return new string( arr );
		}
	}
}
