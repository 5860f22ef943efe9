// Stands in for TextMesh Pro: the 3D text component and its font asset.
using UnityEngine;

namespace TMPro
{
	public class TMP_FontAsset : Object
	{
	}

	public class TextMeshPro : Component
	{
		public string text { get; set; }
		public float fontSize { get; set; } = 36f;
		public Color color { get; set; } = Color.white;
		public TMP_FontAsset font { get; set; }
	}
}
