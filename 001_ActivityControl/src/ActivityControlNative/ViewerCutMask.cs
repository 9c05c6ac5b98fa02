using System;

namespace ActivityControlNative
{
    /// <summary>
    /// A cut the user drew in the 3D viewer: a width x height pixel mask of the view and the 4x4
    /// matrix (row-major) that takes a point of the scene to the view's normalized coordinates
    /// (-1..1 in x and y). A point whose projection falls on a set pixel is cut away.
    /// </summary>
    public class ViewerCutMask
    {
        public ViewerCutMask(int width, int height, bool[] mask, float[] viewProjection)
        {
            Width = width;
            Height = height;
            Mask = mask;
            ViewProjection = viewProjection;
        }

        public int Width { get; }
        public int Height { get; }
        public bool[] Mask { get; }
        public float[] ViewProjection { get; }

        public bool Cuts(float x, float y, float z)
        {
            float[] m = ViewProjection;
            float w = m[12] * x + m[13] * y + m[14] * z + m[15];
            if (w <= 0)
                return false;
            float nx = (m[0] * x + m[1] * y + m[2] * z + m[3]) / w;
            float ny = (m[4] * x + m[5] * y + m[6] * z + m[7]) / w;
            int px = (int)Math.Floor((nx + 1) / 2 * Width);
            int py = (int)Math.Floor((1 - ny) / 2 * Height);
            return px >= 0 && px < Width && py >= 0 && py < Height && Mask[py * Width + px];
        }
    }
}
