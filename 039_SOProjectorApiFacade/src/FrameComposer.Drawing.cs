/*
 * Draws points into a frame composer that lives in the native projector library and reads the
 * composed frame back as a bitmap. The constructor creates the native composer from a projector
 * handle and keeps its handle and the frame size. The draw methods pin x, y, z float triples, with
 * a colour byte triple per point, and hand both arrays to the native composer.
 * CachedProjectedImage.FromBitmap prepares such arrays from a bitmap, and CreateCircle builds the
 * points of a filled disc.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using RaltaTor;

namespace SO_ProjectorApiFacade
{
    public unsafe partial class FrameComposer
    {
        public FrameComposer(soProjectorApiHandle* projector, Size size, float minimumPixelPerMillimeter)
        {
            m_size = size;
            m_minimumPixelPerMillimeter = minimumPixelPerMillimeter;
            // DrawImage uses these defaults when its caller passes no minimum alpha: 1 for opaque
            // images and 128 for images with transparency.
            m_opaqueImagesMinimumAlpha = 1;
            m_withTransparencyImagesMinimumAlpha = 128;
            soProjectorApiHandle* composer;
            // The native call writes the new composer's handle into the local, and m_apiHandle is
            // assigned only after Check() has returned.
            LibProjectorApi.soProjectorCreateFrameComposer(projector, size.Width, size.Height, minimumPixelPerMillimeter, &composer).Check();
            m_apiHandle = composer;
        }

        /// <summary>
        /// The frame composed since the last Clear, as a 24-bit bitmap of the projector's size.
        /// </summary>
        public Bitmap GetFrame()
        {
            var frame = new Bitmap(m_size.Width, m_size.Height, PixelFormat.Format24bppRgb);
            // The native side fills a tightly packed buffer of 3 bytes per pixel with no row
            // padding, e.g. 640 × 480 gives 921600 bytes.
            var pixels = new byte[m_size.Width * m_size.Height * 3];
            fixed (byte* p = pixels)
                LibProjectorApi.soProjectorFrameComposerGetFrame(m_apiHandle, p).Check();
            var data = frame.LockBits(new Rectangle(Point.Empty, m_size), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // Bitmap rows may be padded to data.Stride, so each packed row of Width * 3 bytes is
            // copied to the start of its own bitmap row rather than in one block.
            for (int row = 0; row < m_size.Height; row++)
                Marshal.Copy(pixels, row * m_size.Width * 3, data.Scan0 + row * data.Stride, m_size.Width * 3);
            frame.UnlockBits(data);
            // Keeps this instance reachable until the native call has finished with m_apiHandle.
            GC.KeepAlive(this);
            return frame;
        }

        public void DrawImage(CachedProjectedImage image, SimpleTrafo trafo, byte? minimumAlpha)
        {
            // Works on a copy so that transforming the points does not change the cached image,
            // which can be drawn again with another trafo.
            var points = (float[])image.Points.Clone();
            trafo.transformInPlace(points);
            fixed (float* p = points)
            fixed (byte* c = image.Colors)
            {
                byte alpha = minimumAlpha ?? (image.WithTransparency ? m_withTransparencyImagesMinimumAlpha : m_opaqueImagesMinimumAlpha);
                DrawPointsInternal(points.Length / 3, p, c, image.WithTransparency, &alpha);
            }
        }

        public void DrawPoints(float[] points, byte[] colors)
        {
            fixed (float* p = points)
            fixed (byte* c = colors)
                DrawPointsInternal(points.Length / 3, p, false, c);
        }

        /// <summary>
        /// The points arrive already cut to those at or above the minimum alpha (see
        /// CachedProjectedImage.FromBitmap), so the composer paints all of them.
        /// </summary>
        private void DrawPointsInternal(int numPoints, float* points, byte* colors, bool withTransparency, byte* minimumAlpha)
        {
            LibProjectorApi.soProjectorFrameComposerDrawPoints(m_apiHandle, numPoints, points, colors).Check();
            GC.KeepAlive(this);
        }
    }

    public partial class CachedProjectedImage
    {
        /// <summary>
        /// One point (metres, on the plane zOffsetMillimeter) and one b, g, r colour per pixel whose
        /// alpha reaches minimumAlpha.
        /// </summary>
        public static CachedProjectedImage FromBitmap(Bitmap image, float pixelPerMillimeter, bool withTransparency, bool zeroInCenter, byte minimumAlpha, float zOffsetMillimeter)
        {
            float[] grid = Project2DImage(image.Width, image.Height, pixelPerMillimeter, zeroInCenter, zOffsetMillimeter);
            var points = new System.Collections.Generic.List<float>();
            var colors = new System.Collections.Generic.List<byte>();
            for (int row = 0; row < image.Height; row++)
            {
                for (int col = 0; col < image.Width; col++)
                {
                    Color color = image.GetPixel(col, row);
                    if (color.A < minimumAlpha)
                        continue;
                    // The grid from Project2DImage holds three floats per pixel in row order, e.g.
                    // width 4, row 1, col 2 gives offset 3 * 6 = 18.
                    int offset = 3 * (row * image.Width + col);
                    points.AddRange(new[] { grid[offset], grid[offset + 1], grid[offset + 2] });
                    // Points and colours are added together, one triple each per kept pixel, so
                    // the two arrays stay aligned even when pixels are skipped.
                    colors.AddRange(new[] { color.B, color.G, color.R });
                }
            }
            return new CachedProjectedImage(image.Size, pixelPerMillimeter, points.ToArray(), colors.ToArray(), withTransparency);
        }
    }

    public partial class FrameComposerDrawUtils
    {
        /// <summary>
        /// The points of a filled disc around center (metres) with the radius in micrometres, one
        /// point per projector pixel at the minimum resolution.
        /// </summary>
        public static float[] CreateCircle(Vector3D center, float radiusMicroMeter, float minimumPixelPerMillimeter)
        {
            float radius = radiusMicroMeter * 1e-6f;
            // This is one pixel's width in metres at the minimum resolution, e.g. 2 pixels per
            // millimetre gives 0.0005 m. A radius of 500 µm then spans a 3 × 3 grid. The four
            // corners lie at √2 × radius and fall outside, which leaves 5 points, all at center.Z.
            float step = 1f / (minimumPixelPerMillimeter * 1000f);
            var points = new System.Collections.Generic.List<float>();
            for (float y = -radius; y <= radius; y += step)
                for (float x = -radius; x <= radius; x += step)
                    if (x * x + y * y <= radius * radius)
                        points.AddRange(new[] { center.X + x, center.Y + y, center.Z });
            return points.ToArray();
        }
    }
}
