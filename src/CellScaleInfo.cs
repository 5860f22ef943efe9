/// <summary>
/// Scale of the grid transform that fits a puzzle on screen, and the letters' font size under it.
/// </summary>
public struct CellScaleInfo
{
	public float CellScale;
	public float FontSize;
}
