using TMPro;

/// <summary>
/// Cell letter drawn by TextMesh Pro, whose font follows the player's choice.
/// </summary>
public class LetterCellTextTMPro : LetterCellText
{
	TextMeshPro Mesh
	{
		get { return GetComponent<TextMeshPro>(); }
	}

	public override float FontSize
	{
		get { return Mesh.fontSize; }
		set { Mesh.fontSize = value; }
	}

	public override string Text
	{
		get { return Mesh.text; }
		set { Mesh.text = value; }
	}

	public TMP_FontAsset Font
	{
		get { return Mesh.font; }
		set { Mesh.font = value; }
	}
}
