using UnityEngine;

/// <summary>
/// Cell letter drawn by a plain TextMesh, for extended charsets; its size is fixed on the prefab.
/// </summary>
public class LetterCellTextTM : LetterCellText
{
	public float fontSize = 1f;

	public override float FontSize
	{
		get { return fontSize; }
		set { fontSize = value; }
	}

	public override string Text
	{
		get { return GetComponent<TextMesh>().text; }
		set { GetComponent<TextMesh>().text = value; }
	}
}
