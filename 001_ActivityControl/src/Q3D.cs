/*
 * Holds one named scan record with its frame and texture images, transformation, tooth group, four
 * position values and camera index. Dispose, reachable only through an IDisposable reference, logs
 * and then drops the object references.
 */
using System;
using ActivityCommon;
using MotorControl;
using System.Diagnostics;
using Tools;
using RaltaTor;
using BelvoVex;
using System.IO;
using ToothPresentationGroup = SO_ScanPlanning.ToothPresentationGroup;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    public class Q3D : IDisposable
    {
        /// <summary>
        /// The defaults mark an unset record: -1 in every numeric field, an empty name, no images,
        /// an all-zero transformation and an empty tooth group.
        /// </summary>
        public Q3D()
        {
            Name = "";
            FrameBuffer = null;
            TextureBuffer = null;
            Trafo = SimpleTrafo.getAllZeroTransformationMatrix();
            TeethToBeScanned = new ToothPresentationGroup(0);
            carrier = -1;
            excenter = -1;
            spin = -1;
            wedge = -1;
            CameraIndex = -1;
        }

        /// <summary>
        /// Releases the references; the fields are null afterwards.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The log shows only the file-name part of Name, followed by the current memory
            // information.
            Logger logger = Logger.GetLogger("Data");
            logger.Debug("Clearing memory for the Q3D object with the name: {0}", Path.GetFileName(Name));
            logger.Debug(SystemInfo.getMemoryInfoString());
            FrameBuffer = null;
            TextureBuffer = null;
            Trafo = null;
            TeethToBeScanned = null;
        }

        public string Name;
        public FlatImage FrameBuffer;
        public FlatImage TextureBuffer;
        public SimpleTrafo Trafo;
        public ToothPresentationGroup TeethToBeScanned;

        public double carrier;
        public double excenter;
        public double spin;
        public double wedge;
        public int    CameraIndex;
    }
}
