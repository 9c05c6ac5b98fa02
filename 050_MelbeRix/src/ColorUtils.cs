using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MelbeRix
{
    /// <summary>
    /// Colour helpers: variations of a base colour, recolouring of images.
    /// </summary>
    public static class ColorUtils
    {
        /// <summary>
        /// A variation of the base colour: value (0..1) moves hue, saturation and brightness by up
        /// to the given fractions from one end (value 0) to the other (value 1), the same value
        /// always giving the same colour.
        /// </summary>
        public static Color fixedVariation(Color baseColor, float hueVariation, float saturationVariation, float brightnessVariation, double value)
        {
            double offset = 2 * value - 1;
            double hue = (baseColor.GetHue() / 360.0 + hueVariation * offset + 1) % 1.0;
            double saturation = Math.Max(0, Math.Min(1, baseColor.GetSaturation() + saturationVariation * offset));
            double brightness = Math.Max(0, Math.Min(1, baseColor.GetBrightness() - brightnessVariation * offset));
            return FromHsl(baseColor.A, hue, saturation, brightness);
        }

        private static Color FromHsl(int alpha, double h, double s, double l)
        {
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            double p = 2 * l - q;
            Func<double, int> channel = t =>
            {
                t = (t + 1) % 1.0;
                double c = t < 1 / 6.0 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2 / 3.0 ? p + (q - p) * (2 / 3.0 - t) * 6 : p;
                return (int)Math.Round(c * 255);
            };
            return Color.FromArgb(alpha, channel(h + 1 / 3.0), channel(h), channel(h - 1 / 3.0));
        }

        /// <summary>Draws every pixel of an image in the colour, keeping its transparency.</summary>
        public static ImageAttributes ImageAttributesForRecoloring(Color color)
        {
            var attributes = new ImageAttributes();
            attributes.SetColorMatrix(new ColorMatrix(new[]
            {
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { color.R / 255f, color.G / 255f, color.B / 255f, 0, 1 }
            }));
            return attributes;
        }
    }
}
