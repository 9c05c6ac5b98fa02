using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SO.Utils
{
    /// <summary>
    /// Saving raw 8-bit image planes as indexed bitmaps.
    /// </summary>
    public static class BitmapUtils
    {
        /// <summary>
        /// Saves width x height bytes of data, starting at offset, as an 8-bit indexed PNG. The
        /// palette holds 256 entries of four bytes each in the order blue, green, red, alpha.
        /// </summary>
        public static void SaveIndexedBitmapAsPNG(string fileName, byte[] palette, uint width, uint height, byte[] data, uint offset)
        {
            using (var bitmap = new Bitmap((int)width, (int)height, PixelFormat.Format8bppIndexed))
            {
                var colors = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                {
                    colors.Entries[i] = Color.FromArgb(palette[i * 4 + 3], palette[i * 4 + 2], palette[i * 4 + 1], palette[i * 4]);
                }
                bitmap.Palette = colors;

                var bits = bitmap.LockBits(new Rectangle(0, 0, (int)width, (int)height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(data, (int)(offset + row * width), bits.Scan0 + row * bits.Stride, (int)width);
                }
                bitmap.UnlockBits(bits);
                // Written through a stream: GDI+ does not see Mono's mapping of backslash paths.
                using (var stream = System.IO.File.Create(fileName))
                    bitmap.Save(stream, ImageFormat.Png);
            }
        }
    }
}
