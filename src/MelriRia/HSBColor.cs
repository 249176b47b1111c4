/*
 * Converts between Unity's RGB Color and hue, saturation and brightness using the hexagonal model.
 * Hue is stored as a fraction of a full turn, and alpha is copied unchanged.
 */
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A colour as hue, saturation and brightness (each 0..1) with alpha, made from and turned back into an RGB
	/// Color.
	/// </summary>
	public struct HSBColor
	{
		public float h;
		public float s;
		public float b;
		public float a;

		public HSBColor(Color color)
		{
			float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
			float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
			float delta = max - min;
			h = 0f;
			if (delta > 0f)
			{
				// Hue is first found in sixths: pure green (0,1,0) gives 2, which becomes 2/6 =
				// 0.333 after the division below.
				if (max == color.r) h = (color.g - color.b) / delta;
				else if (max == color.g) h = 2f + (color.b - color.r) / delta;
				else h = 4f + (color.r - color.g) / delta;
				h /= 6f;
				if (h < 0f) h += 1f;
			}
			s = max > 0f ? delta / max : 0f;
			b = max;
			a = color.a;
		}

		public Color ToColor()
		{
			// Repeat wraps out-of-range hues, so h = 1.25 is treated like 0.25. The % 6 keeps the
			// sector within 0..5.
			float hue = Mathf.Repeat(h, 1f) * 6f;
			int sector = Mathf.FloorToInt(hue) % 6;
			float f = hue - Mathf.Floor(hue);
			float p = b * (1f - s);
			float q = b * (1f - s * f);
			float t = b * (1f - s * (1f - f));
			switch (sector)
			{
				case 0: return new Color(b, t, p, a);
				case 1: return new Color(q, b, p, a);
				case 2: return new Color(p, b, t, a);
				case 3: return new Color(p, q, b, a);
				case 4: return new Color(t, p, b, a);
				default: return new Color(b, p, q, a);
			}
		}
	}
}
