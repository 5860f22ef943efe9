/*
 * A serializable pair of plain integer fields, x and y.
 */
namespace GarleVia.Libraries.Utils
{
	[System.Serializable]
	public struct Vector2_Int32
	{
		public int x;
		public int y;

		public Vector2_Int32(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
