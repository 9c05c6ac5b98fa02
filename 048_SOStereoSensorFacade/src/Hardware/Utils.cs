/*
 * Helpers for the sensor facade. ThrowIfError turns a non-Ok Result into a
 * StereoSensorApiException, and the image helpers copy a native depth or infrared frame into
 * managed memory and paint it into a 24-bit gray bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SO.StereoSensorApiWrapper;

namespace SO.StereoSensorFacade.Hardware
{
    internal static class Utils
    {
        public static void ThrowIfError(Result result)
        {
            if (result.errorCode != Error.Ok)
            {
                throw new StereoSensorApiException($"Stereo sensor API call failed: {result.errorCode}");
            }
        }

        /// <summary>16-bit depth values shown as gray, the upper byte of each value.</summary>
        public static Bitmap DepthImageDataToBitmap(ImageData depth)
        {
            var values = new short[depth.width * depth.height];
            // Reads width × height 16-bit values from the native buffer, which must hold at least
            // that many.
            Marshal.Copy(depth.data, values, 0, values.Length);
            // Only the upper byte is kept, e.g. 0xABCD shows as 0xAB = 171, so 256 neighbouring
            // depth values share one gray level.
            return GrayBitmap(depth.width, depth.height, i => (byte)((ushort)values[i] >> 8));
        }

        /// <summary>8-bit infrared values shown as gray.</summary>
        public static Bitmap IrImageDataToBitmap(ImageData ir)
        {
            var values = new byte[ir.width * ir.height];
            Marshal.Copy(ir.data, values, 0, values.Length);
            return GrayBitmap(ir.width, ir.height, i => values[i]);
        }

        private static Bitmap GrayBitmap(int width, int height, Func<int, byte> gray)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            var row = new byte[width * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Writing the same byte to blue, green and red gives a gray pixel.
                    row[3 * x] = row[3 * x + 1] = row[3 * x + 2] = gray(y * width + x);
                }
                // Rows go to Scan0 + y * Stride because a bitmap row can be padded beyond width *
                // 3 bytes.
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
