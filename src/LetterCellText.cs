using UnityEngine;

/// <summary>
/// The letter shown on a cell, whatever renders it.
/// </summary>
public abstract class LetterCellText : MonoBehaviour
{
	/// <summary>Letter height in world units at scale 1.</summary>
	public abstract float FontSize { get; set; }

	public abstract string Text { get; set; }
}
