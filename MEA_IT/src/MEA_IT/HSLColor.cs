using System;
using System.Drawing;

namespace MEA_IT
{
	/// <summary>
	/// A colour by hue, saturation and lightness, each 0..1.
	/// </summary>
	public class HSLColor
	{
		private readonly double hue, saturation, lightness;

		public HSLColor(double hue, double saturation, double lightness)
		{
			this.hue = hue;
			this.saturation = saturation;
			this.lightness = lightness;
		}

		public static explicit operator Color(HSLColor hsl)
		{
			double q = hsl.lightness < 0.5 ? hsl.lightness * (1 + hsl.saturation) : hsl.lightness + hsl.saturation - hsl.lightness * hsl.saturation;
			double p = 2 * hsl.lightness - q;
			return Color.FromArgb(Channel(p, q, hsl.hue + 1.0 / 3), Channel(p, q, hsl.hue), Channel(p, q, hsl.hue - 1.0 / 3));
		}

		private static int Channel(double p, double q, double t)
		{
			t -= Math.Floor(t);
			double v;
			if (t < 1.0 / 6)
				v = p + (q - p) * 6 * t;
			else if (t < 0.5)
				v = q;
			else if (t < 2.0 / 3)
				v = p + (q - p) * (2.0 / 3 - t) * 6;
			else
				v = p;
			return (int)Math.Round(255 * Math.Max(0, Math.Min(1, v)));
		}

		/// <summary>
		/// The colour at t on the way from a (t = 0) to b (t = 1), mixed in hue, saturation and
		/// lightness.
		/// </summary>
		public static Color MixColor(Color a, Color b, float t)
		{
			return (Color)new HSLColor((a.GetHue() + (b.GetHue() - a.GetHue()) * t) / 360.0,
				a.GetSaturation() + (b.GetSaturation() - a.GetSaturation()) * t,
				a.GetBrightness() + (b.GetBrightness() - a.GetBrightness()) * t);
		}
	}
}
