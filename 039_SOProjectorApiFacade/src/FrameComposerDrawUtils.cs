/*
 * Builds a color array as long as the point array, giving every full xyz triple the same color in
 * b, g, r order.
 */
using System.Drawing.Imaging;
using RaltaTor;

namespace SO_ProjectorApiFacade
{
    public partial class FrameComposerDrawUtils
    {
        //---------------------------------------------------------------------------
        public static byte[] ColorsFor(float[] points, byte r, byte g, byte b)
        {
            int length = points.Length;
            byte[] array = new byte[length];
            int index = 0;
            if (0 < length / 3)
            {
                int pointComponentOffset = 1;
                do
                {
                    // For the first point, pointComponentOffset is 1, so array[0] = b, array[1] =
                    // g, array[2] = r.
                    array[pointComponentOffset + 1] = r;
                    array[pointComponentOffset + 0] = g;
                    array[pointComponentOffset - 1] = b;
                    index++;
                    pointComponentOffset += 3;
                } while (index < points.Length / 3);
            }

            return array;
        }
    }
}
