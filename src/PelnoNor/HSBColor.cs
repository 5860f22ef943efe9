/*
 * Converts between RGB colours and hue, saturation and brightness: the Color constructor derives
 * hue from which channel is largest, saturation from the spread over that maximum and brightness
 * from the maximum, while ToColor maps back through six hue sectors.
 */
using System;
using UnityEngine;

namespace PelnoNor
{
	/// <summary>
	/// A colour as hue, saturation and brightness, each 0 to 1, plus alpha.
	/// </summary>
	[Serializable]
	public struct HSBColor
	{
		public float h;
		public float s;
		public float b;
		public float a;

		public HSBColor(float h, float s, float b, float a = 1f)
		{
			this.h = h;
			this.s = s;
			this.b = b;
			this.a = a;
		}

		public HSBColor(Color color)
		{
			float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
			float delta = max - Mathf.Min(color.r, Mathf.Min(color.g, color.b));
			h = 0f;
			if (delta > 0f)
			{
				// Pure green (0,1,0) gives (0-0)/1+2 = 2, so 1/3 after dividing by six; magenta
				// (1,0,1) gives (0-1)/1+6 = 5, so the added 6 keeps hue positive at 5/6.
				h = max == color.r ? (color.g - color.b) / delta + (color.g < color.b ? 6f : 0f)
					: max == color.g ? (color.b - color.r) / delta + 2f
					: (color.r - color.g) / delta + 4f;
				h /= 6f;
			}

			s = max > 0f ? delta / max : 0f;
			b = max;
			a = color.a;
		}

		/// <summary>
		/// Saturation and brightness are clamped to 0..1; the hue wraps round.
		/// </summary>
		public Color ToColor()
		{
			float v = Mathf.Clamp01(b);
			float sat = Mathf.Clamp01(s);
			// Only the fractional part of h counts: h = 1.25 gives sector 1.5, so i = 1 and f =
			// 0.5.
			float sector = (h - Mathf.Floor(h)) * 6f;
			int i = (int)sector;
			float f = sector - i;
			float p = v * (1f - sat);
			float q = v * (1f - sat * f);
			float t = v * (1f - sat * (1f - f));
			switch (i)
			{
				case 0: return new Color(v, t, p, a);
				case 1: return new Color(q, v, p, a);
				case 2: return new Color(p, v, t, a);
				case 3: return new Color(p, q, v, a);
				case 4: return new Color(t, p, v, a);
				// Sector 5, from magenta back to red.
				default: return new Color(v, p, q, a);
			}
		}
	}
}
