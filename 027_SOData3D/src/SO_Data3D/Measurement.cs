/*
 * Holds one loaded point-cloud scan as a native PCM block together with its name, its backing file
 * path, a skip value, rescan grouping and a measurement instruction. The block is either loaded
 * from a file or cloned from another instance, and it is owned by this instance until disposal
 * destroys it, frees it and deletes the backing file. Cutting, whether by bounding volume or by
 * cut masks, takes a lock on the instance, logs the number of removed points and raises the
 * geometry events only when that number is positive. Each change event is raised twice: first
 * through the IData3D event, then through the Measurement-typed event.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using ActivityControl;
using SO.Logging;
using AlneVik;
using BelvoVex;
using RaltaTor;

namespace SO_Data3D
{
    using Module1 = AlneVik.Module1;

    public partial class Measurement : IData3D, IDisposable
    {
        private static Logger log = Logger.GetLogger("SO_Data3D");

        private string m_name;
        private string m_pcmFilename;
        private eSKIPVALUE m_skipVal;
        /// <summary>
        /// Native block owned exclusively by this instance; it is null after disposal, and every
        /// reader of it (getPCM, getTrafo, cutting) depends on it being non-null.
        /// </summary>
        private unsafe PcmStorage.PCM* m_data;
        private bool m_isRescan;
        /// <summary>
        /// Set to -1 by the constructor without rescan arguments, so -1 goes with m_isRescan being
        /// false.
        /// </summary>
        private int m_rescanGroup;
        private MeasurementInstruction m_instruction;


        // Ctor
        public unsafe Measurement(Measurement other, BoundingVolume boundingVolume)
        {
            this.m_name = other.m_name;
            this.m_pcmFilename = other.m_pcmFilename;
            this.m_skipVal = other.m_skipVal;
            // The native data is cloned and the instruction is copied, so cutting this instance
            // leaves the source untouched.
            this.m_data = Module1.PCM_clone(other.m_data);
            this.m_isRescan = other.m_isRescan;
            this.m_rescanGroup = other.m_rescanGroup;
            this.m_instruction = new MeasurementInstruction(other.m_instruction);
            // The cut runs on the clone before the constructor returns, so no GeometryChanged
            // event is raised for it.
            int validMeasurementPoints = this.cutToBoundingVolumeCalculation(boundingVolume);
            Measurement.log.Debug("Created new measurement by cutting the original measurement '" + other.m_name + "' which cut away " + (object)validMeasurementPoints + " valid points");
            GC.KeepAlive((object)this);
        }

        public unsafe Measurement(Measurement other)
        {
            this.m_name = other.m_name;
            this.m_pcmFilename = other.m_pcmFilename;
            this.m_skipVal = other.m_skipVal;
            // Deep-copies the native data; the name, file path and skip value are shared as the
            // same values.
            this.m_data = Module1.PCM_clone(other.m_data);
            this.m_isRescan = other.m_isRescan;
            this.m_rescanGroup = other.m_rescanGroup;
            this.m_instruction = new MeasurementInstruction(other.m_instruction);
        }

        public unsafe Measurement(PcmFilePath fileNamePath, eSKIPVALUE skipVal, MeasurementInstruction instruction, [MarshalAs(UnmanagedType.U1)] bool isRescan, int rescanGroup)
        {
            this.m_name = fileNamePath.FilenameWithoutExtension;
            this.m_pcmFilename = fileNamePath.Path;
            this.m_skipVal = skipVal;
            this.m_data = this.loadPCM(fileNamePath);
            this.m_isRescan = isRescan;
            this.m_rescanGroup = rescanGroup;
            // The instruction reference is stored as given, not copied, unlike in the copy
            // constructors.
            this.m_instruction = instruction;
        }

        public unsafe Measurement(PcmFilePath fileNamePath, eSKIPVALUE skipVal, MeasurementInstruction instruction)
        {
            this.m_name = fileNamePath.FilenameWithoutExtension;
            this.m_pcmFilename = fileNamePath.Path;
            this.m_skipVal = skipVal;
            this.m_data = this.loadPCM(fileNamePath);
            this.m_isRescan = false;
            this.m_rescanGroup = -1;
            this.m_instruction = instruction;
        }

        // Methods
        private void disposeManaged()
        {
            // Takes the same lock as cutToBoundingVolume and CutData, so the native block cannot
            // be freed while a cut is running on it.
            Monitor.Enter((object)this);
            this.disposeUnmanaged();
            Monitor.Exit((object)this);
        }

        private unsafe void disposeUnmanaged()
        {
            PcmStorage.PCM* data = this.m_data;
            // The null check makes a second disposal skip the free; the same byte count that
            // loadPCM passes to the allocator is passed back to delete.
            if (data != null)
            {
                Module1.PCM_destruct(data);
                Module1.delete((void*)data, 280UL);
            }
            this.m_data = null;
            // Runs even when the block was already null, removing the backing file from disk.
            this.deletePCM();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isVisibleToUser()
        {
            bool visibleToUser = this.m_instruction.visibleToUser;
            GC.KeepAlive((object)this);
            return visibleToUser;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isRescan()
        {
            return this.m_isRescan;
        }

        public int rescanGroup()
        {
            return this.m_rescanGroup;
        }

        public string getName()
        {
            return this.m_name;
        }

        public string getPcmFilename()
        {
            return this.m_pcmFilename;
        }

        public eSKIPVALUE getSkipValue()
        {
            return this.m_skipVal;
        }

        public void cutToBoundingVolume(BoundingVolume boundingVolume)
        {
            // An OmegaBoundingVolume skips the whole cut: no lock is taken and no event is raised.
            if (boundingVolume is OmegaBoundingVolume)
            {
                Measurement.log.Debug("Ignoring cut of " + this.m_name + " : with omaga bounding volume");
                GC.KeepAlive((object)this);
            }
            else
            {
                Monitor.Enter((object)this);
                int boundingVolumeCalculation = this.cutToBoundingVolumeCalculation(boundingVolume);
                Measurement.log.Debug("Cutting " + this.m_name + " cut away " + (object)boundingVolumeCalculation + " valid points");
                Monitor.Exit((object)this);
                // The event is raised only after Monitor.Exit, so handlers do not run while the
                // lock is held; a count of 0 or less raises nothing.
                if (boundingVolumeCalculation <= 0)
                    return;
                this.OnGeometryChanged();
            }
        }

        /// <summary>
        /// Returns the raw owned pointer without locking; it becomes null once the instance is
        /// disposed.
        /// </summary>
        public unsafe PcmStorage.PCM* getPCM()
        {
            return this.m_data;
        }

        public unsafe float[] getTrafo()
        {
            // The 16 floats are copied into a fresh managed array, so changing the returned array
            // has no effect on the native data.
            float[] destination = new float[16];
            IntPtr source;
            source = new IntPtr((void*)Module1.get_trafo_const(this.m_data));
            Marshal.Copy(source, destination, 0, 16);
            GC.KeepAlive((object)this);
            return destination;
        }


        public virtual event Action<IData3D> GeometryChanged;

        protected virtual void raise_GeometryChanged(IData3D value0)
        {
            if (this.GeometryChanged == null)
                return;
            this.GeometryChanged(value0);
        }

        /// <summary>
        /// Both events get this instance; the IData3D event fires first, and a null typed event
        /// only stops the second call.
        /// </summary>
        public void OnGeometryChanged()
        {
            this.raise_GeometryChanged((IData3D)this);
            if (this.measurementGeometryChanged == null)
                return;
            this.measurementGeometryChanged(this);
        }

        public virtual event Action<IData3D, SimpleTrafo> TrafoChanged;

        protected virtual void raise_TrafoChanged(IData3D value0, SimpleTrafo value1)
        {
            if (this.TrafoChanged == null)
                return;
            this.TrafoChanged(value0, value1);
        }

        /// <summary>
        /// The Measurement-typed event gets only the instance, not the trafo passed in here.
        /// </summary>
        public void OnTrafoChanged(SimpleTrafo trafo)
        {
            this.raise_TrafoChanged((IData3D)this, trafo);
            if (this.measurementTrafoChanged == null)
                return;
            this.measurementTrafoChanged(this);
        }

        public virtual int CutData(ActivityControlNative.ViewerCutMask[] cutMasks, ClipPlaneDef clipPlane)
        {
            Monitor.Enter((object)this);
            int num = this.CutDataImpl(cutMasks, clipPlane);
            object[] args = new object[4];
            // For example, two masks with a clip plane set put 2 into the message and append the
            // clip-plane text; with no clip plane the text is empty.
            args[0] = (object)cutMasks.Length;
            string str;
            if (clipPlane != null)
                str = " and the clipplin plane";
            else
                str = "";
            args[1] = (object)str;
            args[2] = (object)this.m_name;
            args[3] = (object)num;
            Measurement.log.Debug("Applying {0} cut masks{1} to {2} removed {3} points", args);
            Monitor.Exit((object)this);
            // The removed-point count is returned either way; only a positive count raises
            // GeometryChanged, and that happens after the lock is released.
            if (num <= 0)
                return num;
            this.OnGeometryChanged();
            return num;
        }



        public event Action<Measurement> measurementGeometryChanged;

        protected void raise_measurementGeometryChanged(Measurement value0)
        {
            if (this.measurementGeometryChanged == null)
                return;
            this.measurementGeometryChanged(value0);
        }







        public event Action<Measurement> measurementTrafoChanged;

        protected void raise_measurementTrafoChanged(Measurement value0)
        {
            if (this.measurementTrafoChanged == null)
                return;
            this.measurementTrafoChanged(value0);
        }




        /// <summary>
        /// Only marks the instance; nothing else is reloaded or changed.
        /// </summary>
        public void setAsRescan(int rescanGroup)
        {
            this.m_isRescan = true;
            this.m_rescanGroup = rescanGroup;
        }


        private unsafe PcmStorage.PCM* loadPCM(PcmFilePath fileNamePath)
        {
            // Memory is allocated raw and then the PCM is constructed in place; a null allocation
            // gives a null pcm, which is still passed on to the loading overload.
            PcmStorage.PCM* ptr1 = (PcmStorage.PCM*)Module1.@new(280UL);
            bool flag = false;
            PcmStorage.PCM* pcm;
            try
            {
                pcm = ptr1 == null ? null : Module1.PCM_construct(ptr1);
                // The flag is set only after construction succeeds, so the finally block frees the
                // raw block when PCM_construct throws and keeps it otherwise.
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    Module1.delete((void*)ptr1, 280UL);
                }
            }
            this.loadPCM(pcm, fileNamePath);
            return pcm;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool isValid()
        {
            // Strictly greater than: 3000 valid points is invalid and 3001 is valid.
            return this.calculateNumberOfValidMeasurementPoints() > 3000;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool isValid(int numberOfValidPoints)
        {
            return numberOfValidPoints > 3000;
        }

        private void deletePCM()
        {
            if (this.m_pcmFilename == null)
                return;
            if (File.Exists(this.m_pcmFilename))
                File.Delete(this.m_pcmFilename);
            // Clearing the path makes later calls return early, so disposing twice does not touch
            // the file system again.
            this.m_pcmFilename = (string)null;
        }

        // Dispose
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The managed path goes through the lock, while the false path frees the native data
            // directly without locking.
            if (disposing)
            {
                this.disposeManaged();
            }
            else
            {
                this.disposeUnmanaged();
            }
        }

        // Dispose
        public void Dispose()
        {
            this.Dispose(true);
            // Suppresses finalization so that the Dispose(false) path does not run again for an
            // already released instance.
            GC.SuppressFinalize((object)this);
            GC.KeepAlive((object)this);
        }
    }
}
