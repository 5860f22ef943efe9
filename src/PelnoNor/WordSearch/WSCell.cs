/*
 * Holds one word-search grid cell: a fixed grid point, a letter where 0 means none, a use counter
 * and a block flag, shown as one character.
 */
using Gamelogic.Grids;
namespace PelnoNor.WordSearch
{
    public class WSCell : ICell
    {
        public readonly IGridPoint Point;
        public char Letter;
        public int UsedCount;
        public bool IsBlock;

        public bool IsEmpty
        {
            // A block never counts as empty, even with no letter set.
            get { return !IsBlock && Letter == 0; }
        }
        public char DisplayValue
        {
            get { return IsBlock ? '#' : Letter == 0 ? '.' : Letter; }
        }

        public WSCell(IGridPoint point)
        {
            Point = point;
        }

        public override string ToString()
        {
            return string.Empty + DisplayValue;
        }
    }
}
