using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SO_ProjectorApiFacade
{
    public abstract unsafe partial class BaseProjector
    {
        /// <summary>
        /// Validates the calibration file against the sensor and the interior 3D sensor, then
        /// creates the frame composer that draws in the calibrated space.
        /// </summary>
        public virtual void SetCalibrationInformation(string calibrationFile, string sensorId, string interior3DSensorSerialNumber, float minimumPixelPerMillimeter)
        {
            var file = Marshal.StringToHGlobalAnsi(calibrationFile);
            var id = Marshal.StringToHGlobalAnsi(sensorId);
            var serial = Marshal.StringToHGlobalAnsi(interior3DSensorSerialNumber);
            try
            {
                // The interior 3D sensor is the source of the coordinate system, so its serial
                // number names it.
                ValidateCalibrationInformation((sbyte*)file, (sbyte*)id, (sbyte*)serial, (sbyte*)serial);
            }
            finally
            {
                Marshal.FreeHGlobal(file);
                Marshal.FreeHGlobal(id);
                Marshal.FreeHGlobal(serial);
            }
            m_calibrationFile = calibrationFile;
            m_minimumPixelPerMillimeter = minimumPixelPerMillimeter;
            m_frameComposer?.Dispose();
            m_frameComposer = new FrameComposer(m_apiHandle, m_size, minimumPixelPerMillimeter);
        }

        /// <summary>
        /// A frame of width × height BGR pixels, rows packed, as a 24-bit bitmap.
        /// </summary>
        protected Bitmap BitmapFromPixels(byte[] pixels)
        {
            var bitmap = new Bitmap(m_size.Width, m_size.Height, PixelFormat.Format24bppRgb);
            var data = bitmap.LockBits(new Rectangle(Point.Empty, m_size), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (int row = 0; row < m_size.Height; row++)
                Marshal.Copy(pixels, row * m_size.Width * 3, data.Scan0 + row * data.Stride, m_size.Width * 3);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        private void DeleteApiHandle()
        {
            m_frameComposer?.Dispose();
            LibProjectorApi.soProjectorDelete(m_apiHandle);
        }
    }

    internal static class ProjectorApiResult
    {
        public static void Check(this soProjectorResult result)
        {
            if (result == soProjectorResult.Timeout)
                throw new ApiTimeoutException("Projector API call timed out");
            if (result != soProjectorResult.Ok)
                throw new Exception("Projector API call failed: " + result);
        }
    }
}
