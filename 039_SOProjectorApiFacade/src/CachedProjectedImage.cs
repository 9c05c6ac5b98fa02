/*
 * Holds an image as a flat array of xyz points with matching color bytes, its original size, its
 * pixel density and a transparency flag. Project2DImage turns a width-by-height pixel grid into
 * those points: each pixel gets x and y in meters from its column and row divided by the pixel
 * density, and every point gets the same z. The constructor does not set
 * NumPointAtMaskValueOrLess.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SO_ProjectorApiFacade
{
    public partial class CachedProjectedImage
    {
        //================================================================================================================
        public Size OriginalSize;
        //----------------------------------------------------------------------------------------------------------------
        public float OriginalPixelPerMillimeter;
        //----------------------------------------------------------------------------------------------------------------
        public float[] Points;
        //----------------------------------------------------------------------------------------------------------------
        public byte[] Colors;
        //----------------------------------------------------------------------------------------------------------------
        public int[] NumPointAtMaskValueOrLess;
        //----------------------------------------------------------------------------------------------------------------
        private bool m_withTransparency;
        //================================================================================================================
        public CachedProjectedImage(Size size, float pixelPerMillimeter, float[] points, byte[] colors, [MarshalAs(UnmanagedType.U1)] bool withTransparency)
        {
            OriginalSize = size;
            OriginalPixelPerMillimeter = pixelPerMillimeter;
            Points = points;
            Colors = colors;
            m_withTransparency = withTransparency;
        }
        //----------------------------------------------------------------------------------------------------------------
        public bool WithTransparency { [return: MarshalAs(UnmanagedType.U1)] get { return m_withTransparency; } }
        //----------------------------------------------------------------------------------------------------------------
        private static float[] Project2DImage(int width, int height, float pixelPerMillimeter, [MarshalAs(UnmanagedType.U1)] bool zeroInCenter, float zOffsetMillimeter)
        {
            // Three floats per pixel, laid out row by row; width*height*3 is computed in int.
            float[] points = new float[width * height * 3];
            // Millimeters to meters: 5 mm gives 0.005.
            float zOffset = zOffsetMillimeter / 1000.0f;
            float xOffset = 0;
            float yOffset = 0;
            // Centering moves the origin to the middle of the image. For width 200 at 10 px/mm,
            // xOffset = -(100/10)/1000 = -0.01 m, so column 0 lands at -0.01 and column 100 at 0.
            if (zeroInCenter)
            {
                xOffset = (float)(-((float)width / 2.0f) / (double)pixelPerMillimeter / 1000.0);
                yOffset = (float)(-((float)height / 2.0f) / (double)pixelPerMillimeter / 1000.0);
            }

            for (int row = 0; row < height; row++)
            {
                // Pixels to meters: row 5 at 10 px/mm gives 5/10/1000 = 0.0005 m, plus yOffset.
                float y = (float)((double)(float)row / (double)pixelPerMillimeter / 1000.0 + yOffset);

                int rowOffset = row * width * 3;
                for (int col = 0; col < width; col++)
                {
                    float x = (float)((double)(float)col / (double)pixelPerMillimeter / 1000.0 + xOffset);

                    // With width 4, pixel (row 1, col 2) starts at 1*4*3 + 3*2 = 18.
                    int pointOffset = rowOffset + 3 * col;
                    points[pointOffset + 0] = x;
                    points[pointOffset + 1] = y;
                    points[pointOffset + 2] = zOffset;
                }
            }

            return points;
        }
    }
}
