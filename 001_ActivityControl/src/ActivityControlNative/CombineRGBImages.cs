using System;
using System.Numerics;

namespace ActivityControlNative
{
    /// <summary>
    /// Combines the red, green and blue planes of a texture capture into one colour per pixel.
    /// </summary>
    public static class CombineRGBImages
    {
        /// <summary>
        /// Each output colour channel is the gain matrix row (M11..M13 red, M21..M23 green,
        /// M31..M33 blue) applied to the pixel's (r, g, b), clipped to 0..255. The result is packed
        /// as 0xFFRRGGBB; the caller replaces the top byte with the confidence.
        /// </summary>
        public static unsafe uint[] Combine(int length, byte* red, byte* green, byte* blue, Matrix4x4 gain)
        {
            var colors = new uint[length];
            for (int i = 0; i < length; i++)
            {
                float r = red[i], g = green[i], b = blue[i];
                uint outR = Clip(gain.M11 * r + gain.M12 * g + gain.M13 * b);
                uint outG = Clip(gain.M21 * r + gain.M22 * g + gain.M23 * b);
                uint outB = Clip(gain.M31 * r + gain.M32 * g + gain.M33 * b);
                colors[i] = 0xFF000000u | outR << 16 | outG << 8 | outB;
            }
            return colors;
        }

        private static uint Clip(float value)
        {
            return (uint)Math.Max(0f, Math.Min(255f, (float)Math.Round(value)));
        }
    }
}
