using System;
using System.Runtime.InteropServices;

namespace TallaRel
{
    /// <summary>
    /// The managed half of the wrapper that hands the calls on to the native PMT control.
    /// </summary>
    public partial class PmtBaseControl
    {
        string m_calibrationFolder;

        /// <summary>
        /// Creates the native control for the calibration data in the given folder.
        /// </summary>
        public static unsafe PmtBaseControl Create(string calibrationFolder)
        {
            var pmt = new PmtBaseControl(PMT_BaseControl.New());
            pmt.m_calibrationFolder = calibrationFolder;
            return pmt;
        }

        ~PmtBaseControl()
        {
            Dispose(false);
        }

        unsafe void ReleaseNative()
        {
            if (m_baseControl != null)
            {
                PMT_BaseControl.Delete(m_baseControl);
                m_baseControl = null;
            }
        }

        /// <summary>
        /// Hands one image set to native code as a copy in unmanaged memory, which native code frees;
        /// no callback or no image set gives a null pointer.
        /// </summary>
        static nint LoadImagesetFuncDispatcher(int i, Func<int, byte[]> loadImagesetFunc)
        {
            byte[] imageset = loadImagesetFunc?.Invoke(i);
            if (imageset is null)
                return 0;
            IntPtr copy = Marshal.AllocHGlobal(imageset.Length);
            Marshal.Copy(imageset, 0, copy, imageset.Length);
            return copy;
        }

        public string VersionNumber => PMT_BaseControl.Version;

        public void SetPrintFunc(Action<string> printAction)
        {
            m_printAction = printAction;
        }

        public unsafe void SetSize(short sizeX, short sizeY)
        {
            m_baseControl->SizeX = sizeX;
            m_baseControl->SizeY = sizeY;
        }

        public unsafe int SizeX => m_baseControl->SizeX;

        public unsafe int SizeY => m_baseControl->SizeY;

        public unsafe float AMaximum
        {
            get { return m_baseControl->AMaximum; }
            set { m_baseControl->AMaximum = value; }
        }

        public unsafe int MMErosionRadius
        {
            get { return m_baseControl->MMErosionRadius; }
            set { m_baseControl->MMErosionRadius = value; }
        }

        public unsafe PmtError LoadCalibrationData()
        {
            return new PmtError(m_baseControl->LoadCalibrationData(m_calibrationFolder));
        }

        public unsafe void ProvisionalCalibration()
        {
            m_baseControl->ProvisionalCalibration();
        }

        /// <summary>
        /// The 3D point of one pixel.
        /// </summary>
        public unsafe (float, float, float) EvaluateXyz(short x, short y)
        {
            m_baseControl->EvaluateXyz(x, y, out float px, out float py, out float pz);
            return (px, py, pz);
        }

        /// <summary>
        /// The 3D point of the sensor's center pixel.
        /// </summary>
        public (float, float, float)? Center => EvaluateXyz((short)(SizeX / 2), (short)(SizeY / 2));

        public int RequiredImagesCount => PMT_BaseControl.RequiredImagesCount;

        public unsafe void SetCyclopianParameters(float triangulationAngle, float referenceTriangulationAngle)
        {
            m_baseControl->TriangulationAngle = triangulationAngle;
            m_baseControl->ReferenceTriangulationAngle = referenceTriangulationAngle;
        }

        /// <summary>
        /// One confidence value per pixel of the given point map.
        /// </summary>
        public unsafe float[] CalcConfidenceMap(byte[] images, float[] xyz, int width, int height, float smoothSigma, float centerToCenterDistance, float lateralResolution, float maxValue)
        {
            return m_baseControl->CalcConfidenceMap(width, height);
        }

        public unsafe (PmtError pmtError, ushort[] heightMap) CalcHeight(byte[] images, int width, int height, int horizontalBinning, int verticalBinning, int firstImage, bool mirrorY, int filterKernelWidth, float filterStandardDeviation)
        {
            return (new PmtError(PMT_ErrorCode.PMT_OK), m_baseControl->CalcHeight());
        }

        public unsafe (PmtError pmtError, float[] xdt) MakeXdt(ushort[] heightMap, int width, int height, int horizontalBinning, int verticalBinning, bool mirrorY)
        {
            return (new PmtError(PMT_ErrorCode.PMT_OK), m_baseControl->MakeXdt());
        }
    }

    public partial class PmtError
    {
        public string Description => m_description ?? m_errorCode.ToString();
    }
}
