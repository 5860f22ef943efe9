// Stands in for Vectrosity's line renderer: a line keeps its points and settings and draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous
	}

	public enum Joins
	{
		Weld
	}

	public enum EndCap
	{
		Mirror
	}

	public class VectorLine
	{
		public List<Vector3> points3;
		public Color color = Color.white;
		public bool active = true;
		public string endCap;
		// The line's own object, holding its Renderer.
		public RectTransform rectTransform;

		public VectorLine(string name, List<Vector3> points, Texture2D texture, float width, LineType lineType, Joins joins)
		{
			points3 = points;
			rectTransform = (RectTransform)new GameObject(name, typeof(RectTransform), typeof(Renderer)).transform;
		}

		public void Draw3D()
		{
		}

		public void Draw3D(Material material)
		{
			if (material != null)
				rectTransform.GetComponent<Renderer>().material = material;
		}

		public static void Destroy(ref VectorLine line)
		{
			Object.Destroy(line.rectTransform.gameObject);
			line = null;
		}

		public static void SetEndCap(string name, EndCap capType, Texture2D lineTexture, Texture2D capTexture)
		{
		}
	}
}
