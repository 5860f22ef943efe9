using UnityEngine;

namespace PelnoNor
{
	public static class ColorExtensions
	{
		public static Color Alpha(this Color color, float alpha)
		{
			return new Color(color.r, color.g, color.b, alpha);
		}

		/// <summary>
		/// Scales the brightness (r, g and b), keeping hue, saturation and alpha.
		/// </summary>
		public static Color BrightnessMul(this Color color, float factor)
		{
			return new Color(Mathf.Clamp01(color.r * factor), Mathf.Clamp01(color.g * factor), Mathf.Clamp01(color.b * factor), color.a);
		}

		/// <summary>
		/// RRGGBBAA, as rich-text colour tags take it.
		/// </summary>
		public static string HexValue(this Color color)
		{
			return Hex(color.r) + Hex(color.g) + Hex(color.b) + Hex(color.a);
		}

		private static string Hex(float value)
		{
			return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f).ToString("X2");
		}
	}
}
