/*
 * Holds a color as hue, saturation, brightness and alpha, each meant in 0..1, and converts to and
 * from Unity's RGB Color. FromColor finds the hue in degrees from whichever channel is largest and
 * then scales it to 0..1. ToColor rebuilds the channels sector by sector and clamps them. Lerp
 * blends two colors along the shorter way around the hue circle.
 */
using System;
using UnityEngine;

[Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(float h, float s, float b)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = 1f;
	}

	/// <summary>
	/// Routes through FromColor so both constructors and the static method share one formula.
	/// </summary>
	public HSBColor(Color col)
	{
		HSBColor hsbColor = HSBColor.FromColor(col);
		this.h = hsbColor.h;
		this.s = hsbColor.s;
		this.b = hsbColor.b;
		this.a = hsbColor.a;
	}

	public static HSBColor FromColor(Color color)
	{
		HSBColor result = new HSBColor(0f, 0f, 0f, color.a);

		float r = color.r;
		float g = color.g;
		float b = color.b;

		float max = Mathf.Max(r, Mathf.Max(g, b));
		// Pure black returns zero h, s and b, which also avoids dividing by max below.
		if (max <= 0f)
		{
			return result;
		}

		float min = Mathf.Min(r, Mathf.Min(g, b));
		float dif = max - min;

		if (max > min)
		{
			if (g == max)
			{
				result.h = (b - r) / dif * 60f + 120f;
			}
			else if (b == max)
			{
				result.h = (r - g) / dif * 60f + 240f;
			}
			else if (b > g)
			{
				result.h = (g - b) / dif * 60f + 360f;
			}
			else
			{
				result.h = (g - b) / dif * 60f;
			}

			if (result.h < 0f)
			{
				result.h += 360f;
			}
		}
		else
		{
			result.h = 0f;
		}

		// Multiplying by about 1/360 scales degrees to 0..1; pure green (0,1,0) gives 120 degrees,
		// so h is about 0.333, with s = 1 and b = 1.
		result.h *= 0.00277777785f;
		result.s = dif / max * 1f;
		result.b = max;
		return result;
	}

	public static Color ToColor(HSBColor hsbColor)
	{
		float r = hsbColor.b;
		float g = hsbColor.b;
		float b = hsbColor.b;

		// Zero saturation leaves all three channels at the brightness, a gray.
		if (hsbColor.s != 0f)
		{
			float max = hsbColor.b;
			float dif = hsbColor.b * hsbColor.s;
			float min = hsbColor.b - dif;

			// For h = 0.5 the hue is 180 degrees, which lands in the sector below 240 and gives r
			// = min and g = b = max, a cyan.
			float h = hsbColor.h * 360f;

			if (h < 60f)
			{
				r = max;
				g = h * dif / 60f + min;
				b = min;
			}
			else if (h < 120f)
			{
				r = -(h - 120f) * dif / 60f + min;
				g = max;
				b = min;
			}
			else if (h < 180f)
			{
				r = min;
				g = max;
				b = (h - 120f) * dif / 60f + min;
			}
			else if (h < 240f)
			{
				r = min;
				g = -(h - 240f) * dif / 60f + min;
				b = max;
			}
			else if (h < 300f)
			{
				r = (h - 240f) * dif / 60f + min;
				g = min;
				b = max;
			}
			else if (h <= 360f)
			{
				r = max;
				g = min;
				b = -(h - 360f) * dif / 60f + min;
			}
			else
			{
				// A hue above 1 falls outside every sector and yields black.
				r = 0f;
				g = 0f;
				b = 0f;
			}
		}

		return new Color(Mathf.Clamp01(r), Mathf.Clamp01(g), Mathf.Clamp01(b), hsbColor.a);
	}

	public Color ToColor()
	{
		return HSBColor.ToColor(this);
	}

	public override string ToString()
	{
		return "H:" + h + " S:" + s + " B:" + b;
	}

	public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
	{
		float h, s;

		//check special case were a or b is gray
		if (a.b == 0f)
		{
			//a is gray so just use b's h and s
			h = b.h;
			s = b.s;
		}
		else if (b.b == 0f)
		{
			//b is gray so just use a's h and s
			h = a.h;
			s = a.s;
		}
		else
		{
			//normal case of interpolating between 2 colours

			if (a.s == 0f)
			{
				// A zero-saturation color has no meaningful hue, so the other color's hue is kept.
				h = b.h;
			}
			else if (b.s == 0f)
			{
				h = a.h;
			}
			else
			{
				// works around bug with LerpAngle
				float angle = Mathf.LerpAngle(a.h * 360f, b.h * 360f, t);
				// LerpAngle can return angles outside 0..360, so the angle is wrapped back before
				// scaling; from 0.9 to 0.1 at t = 0.25 it goes from 324 to 342 degrees, so h is
				// 0.95.
				while (angle < 0f)
					angle += 360f;
				while (angle > 360f)
					angle -= 360f;
				h = angle / 360f;
			}

			s = Mathf.Lerp(a.s, b.s, t);
		}

		return new HSBColor(h, s, Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
	}
}
