using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace SO.Utils
{
    /// <summary>
    /// Reading image data and recolouring SVG images.
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// The pixel bytes of an 8-bit bitmap, row after row; withStride keeps the padding at the
        /// end of each row, otherwise each row is exactly as wide as the image.
        /// </summary>
        public static byte[] BitmapToByteBuffer(Bitmap bitmap, bool withStride)
        {
            var bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
            try
            {
                int rowLength = withStride ? bits.Stride : bitmap.Width;
                var buffer = new byte[rowLength * bitmap.Height];
                for (int row = 0; row < bitmap.Height; row++)
                {
                    Marshal.Copy(bits.Scan0 + row * bits.Stride, buffer, row * rowLength, rowLength);
                }
                return buffer;
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
        }

        /// <summary>
        /// The SVG with every colour written as #RRGGBB (any case) that is a key of colorsToReplace
        /// replaced by its value.
        /// </summary>
        public static MemoryStream ReplaceColorInSvg(Stream svg, Dictionary<Color, Color> colorsToReplace)
        {
            string text = new StreamReader(svg).ReadToEnd();
            foreach (var pair in colorsToReplace)
            {
                text = Regex.Replace(text, Regex.Escape(ToHex(pair.Key)), ToHex(pair.Value), RegexOptions.IgnoreCase);
            }
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        private static string ToHex(Color color)
        {
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
