/*
 * A candidate placement of a word. Cells are added or popped one at a time while it counts those
 * that were empty when added. Apply writes the word's letters into the cells once the placement is
 * chosen. Placements of fewer than three cells are not valid.
 */
using System.Collections.Generic;

namespace PelnoNor.WordSearch
{
    /// <summary>
    /// This class is used a proposition for placing some word in the puzzle.
    /// </summary>
    public sealed class Proposition : Word
    {
        public Proposition()
        {
        }

        public int EmptyCellsCount { get; private set; }

        public override void AddCell( WSCell cell )
        {
            base.AddCell( cell );

            if( cell.IsEmpty )
                EmptyCellsCount++;
        }

        public void Apply( string word, List<WSCell> emptyCells, List<WSCell> usedCells = null )
        {
            // The word must have at least as many characters as there are cells. Each filled cell
            // leaves the empty list and, when that list is given, joins the used list.
            for( int i = 0; i < Cells.Count; i++ )
            {
                WSCell cell = Cells[ i ];
                char letter = word[ i ];

                cell.Letter = letter;
                emptyCells.Remove( cell );
            }

            Letters.Length = 0;
            Letters.Append( word );

            if( usedCells != null )
                usedCells.AddRange( Cells );
        }

        public bool IsValid
        {
            get { return Cells.Count >= 3; }
        }

        public void PopCell()
        {
            if( Cells.Count == 0 )
                return;

            var cell = Cells[ Cells.Count - 1 ];
            Cells.RemoveAt( Cells.Count - 1 );

            Letters.Length--;

            if( cell.IsEmpty )
                EmptyCellsCount--;
        }
    }
}
