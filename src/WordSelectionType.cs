/// <summary>
/// How a grid draws a word being selected and the words found.
/// </summary>
public enum WordSelectionType
{
	Line,
	MultiLine,
	Cell,
	Scale
}
