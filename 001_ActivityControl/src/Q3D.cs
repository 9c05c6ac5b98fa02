using System;
using ActivityCommon;
using ActivityCommon.Acm3DCorrection;
using MotorControl;
using System.Diagnostics;
using Tools;
using BelvoVex;
using System.IO;
using ToothPresentationGroup = SO_ScanPlanning.ToothPresentationGroup;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    /// <summary>
    /// Holds one scan: name, frame and texture images, a 4x4 transform and scan parameters. -1
    /// marks a parameter that is not set.
    /// </summary>
    public class Q3D : IDisposable
    {
        public Q3D()
        {
            name = "";
            frameBuffer = null;
            textureBuffer = null;
            trafo = new float[16];
            for (int i = 0; i < 16; i++) trafo[i] = 0;
            teethToBeScanned = new ToothPresentationGroup(0);
            carrier = -1;
            excenter = -1;
            spin = -1;
            wedge = -1;
            cameraIndex = -1;
        }

        /// <summary>
        /// Releases references and disposes the tooth group; the fields are null afterwards.
        /// </summary>
        void IDisposable.Dispose()
        {
            Logger logger = Logger.GetLogger("Data");
            logger.Debug("Clearing memory for the Q3D object with the name: {0}", Path.GetFileName(name));
            logger.Debug(SystemInfo.getMemoryInfoString());
            frameBuffer = null;
            textureBuffer = null;
            trafo = null;
            teethToBeScanned?.Dispose();
            teethToBeScanned = null;
        }

        public string name;
        public FlatImage frameBuffer;
        public FlatImage textureBuffer;
        public float[] trafo;
        public ToothPresentationGroup teethToBeScanned;

        public double carrier;
        public double excenter;
        public double spin;
        public double wedge;
        public int    cameraIndex;
    }
}
