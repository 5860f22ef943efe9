using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel in the main menu for each puzzle type.
/// </summary>
public class GridTypePanel : MonoBehaviour {
	public Image gridImage;
	public Text textTitle;
	public Text textDescription;
}
