/*
 * Wraps a native frame composer handle and feeds it colored 3D points. DrawImage converts a bitmap
 * through CachedProjectedImage.FromBitmap, using the minimum alpha that matches its transparency
 * flag, and then draws the cached image. DrawCircle builds circle points at the minimum pixel
 * density, transforms each one by the given trafo and sends them to DrawPoints in one color. Clear
 * flushes the composer. Dispose destroys the native composer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using RaltaTor;
using SO.Logging;

namespace SO_ProjectorApiFacade
{
    public unsafe partial class FrameComposer : IDisposable
    {
        public static Logger logger = Logger.GetLogger("SO_ProjectorApiFacade::FrameComposer");
        //==================================================================================================================
        private soProjectorApiHandle* m_apiHandle;
        /// <summary>
        /// Sampling density passed to FrameComposerDrawUtils.CreateCircle when a circle is built.
        /// </summary>
        private float m_minimumPixelPerMillimeter;
        /// <summary>
        /// Alpha floor that DrawImage uses for opaque images; DefaultMinimumAlpha exposes it.
        /// </summary>
        private byte m_opaqueImagesMinimumAlpha;
        /// <summary>
        /// Alpha floor that DrawImage uses when withTransparency is true;
        /// DefaultWithTransparencyMinimumAlpha exposes it.
        /// </summary>
        private byte m_withTransparencyImagesMinimumAlpha;
        //------------------------------------------------
        private Size m_size;

        //------------------------------------------------
        private void SoProjectorDestroyFrameComposer()
        {
            // The handle is destroyed only when it is non-null and is then cleared, so repeated
            // Dispose calls reach the native destroy once.
            var apiHandle = m_apiHandle;
            if (apiHandle != null)
            {
                LibProjectorApi.soProjectorDestroyFrameComposer(apiHandle);
                GC.KeepAlive(this);
                m_apiHandle = null;
            }
        }
        //--------------------------------------------------------------------------------------
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The false branch passes m_apiHandle to the native destroy without a null test and
            // does not clear it.
            if (disposing)
            {
                SoProjectorDestroyFrameComposer();
            }
            else
            {
                LibProjectorApi.soProjectorDestroyFrameComposer(m_apiHandle);
                GC.KeepAlive(this);
            }
        }
        //------------------------------------------------
        public void Dispose()
        {
            this.Dispose(true);
            // Keeps the runtime from finalizing the object after the composer is destroyed.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        //--------------------------------------------------------------------------------------
        public byte DefaultMinimumAlpha
        {
            get { return m_opaqueImagesMinimumAlpha; }
        }
        //--------------------------------------------------------------------------------------
        public byte DefaultWithTransparencyMinimumAlpha
        {
            get { return m_withTransparencyImagesMinimumAlpha; }
        }
        //--------------------------------------------------------------------------------------
        public void Clear()
        {
            logger.Trace("Clear()");
            LibProjectorApi.soProjectorFrameComposerFlush(m_apiHandle).Check();
            GC.KeepAlive(this);
        }
        //---------------------------------------------------------------------------
        public void DrawImage(Bitmap image, float pixelPerMillimeter, [MarshalAs(UnmanagedType.U1)] bool withTransparency, [MarshalAs(UnmanagedType.U1)] bool zeroInCenter, SimpleTrafo trafo)
        {
            // Uses the minimum alpha matching withTransparency, and a zero z
            // offset.
            CachedProjectedImage cachedImage = CachedProjectedImage.FromBitmap(image, pixelPerMillimeter, withTransparency, zeroInCenter, withTransparency ? m_withTransparencyImagesMinimumAlpha : m_opaqueImagesMinimumAlpha, 0f);
            // The null byte? passes no per-call alpha override to the cached-image overload.
            DrawImage(cachedImage, trafo, (byte?)null);
            GC.KeepAlive(this);
        }
        //---------------------------------------------------------------------------
        public void DrawCircle(Vector3D center, float radiusMicroMeter, byte r, byte g, byte b, SimpleTrafo trafo)
        {
            float[] points = FrameComposerDrawUtils.CreateCircle(center, radiusMicroMeter, m_minimumPixelPerMillimeter);
            int index = 0;
            // The loop runs once per full xyz triple (points.Length / 3 times), and an empty array
            // skips it. vectorIndex points at each z: the second point uses indices 3, 4 and 5
            // with vectorIndex 5.
            if (0 < points.Length / 3)
            {
                int vectorIndex = 2;
                do
                {
                    // Each point is overwritten in place with its transformed coordinates.
                    Vector3D transformedVector = trafo.getTransformedVector(new Vector3D(points[vectorIndex - 2], points[vectorIndex - 1], points[vectorIndex]));
                    points[vectorIndex - 2] = transformedVector.X;
                    points[vectorIndex - 1] = transformedVector.Y;
                    points[vectorIndex] = transformedVector.Z;
                    index++;
                    vectorIndex += 3;
                }
                while (index < points.Length / 3);
            }
            // ColorsFor only reads the array length, so the colors match the point count after the
            // transform.
            DrawPoints(points, FrameComposerDrawUtils.ColorsFor(points, r, g, b));
            GC.KeepAlive(this);
        }
        //--------------------------------------------------------------------------------------
        private void DrawPointsInternal(int numPoints, float* points, [MarshalAs(UnmanagedType.U1)] bool withTransparency, byte* colors)
        {
            // Forwards to the five-argument overload, moving colors ahead of withTransparency and
            // passing null last.
            DrawPointsInternal(numPoints, points, colors, withTransparency, null);
        }
    }
}
