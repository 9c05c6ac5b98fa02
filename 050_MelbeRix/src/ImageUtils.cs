using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace MelbeRix
{
    /// <summary>
    /// Helpers for image files.
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// The SVG document read from the stream with each colour written as #RRGGBB (or #RGB) that
        /// is a key of the dictionary replaced by its value, as a new stream at its start.
        /// </summary>
        public static MemoryStream ReplaceColorInSvg(Stream svg, Dictionary<Color, Color> colorsToReplace)
        {
            string text;
            using (var reader = new StreamReader(svg, Encoding.UTF8, true, 4096, true))
            {
                text = reader.ReadToEnd();
            }
            text = Regex.Replace(text, "#([0-9a-fA-F]{6}|[0-9a-fA-F]{3})\\b", match =>
            {
                string hex = match.Groups[1].Value;
                if (hex.Length == 3)
                {
                    hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
                }
                int rgb = int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
                foreach (var pair in colorsToReplace)
                {
                    if ((pair.Key.ToArgb() & 0xFFFFFF) == rgb)
                    {
                        return $"#{pair.Value.R:X2}{pair.Value.G:X2}{pair.Value.B:X2}";
                    }
                }
                return match.Value;
            });
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The pixel bytes of an 8-bit bitmap, row after row; withStride keeps the padding at the
        /// end of each row, otherwise each row is exactly as wide as the image.
        /// </summary>
        public static byte[] BitmapToByteBuffer(Bitmap bitmap, bool withStride)
        {
            var bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
            try
            {
                int rowLength = withStride ? bits.Stride : bitmap.Width;
                var buffer = new byte[rowLength * bitmap.Height];
                for (int row = 0; row < bitmap.Height; row++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(bits.Scan0 + row * bits.Stride, buffer, row * rowLength, rowLength);
                }
                return buffer;
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
        }
    }
}
