/*
 * Abstract base for projectors that keeps the shared state (native handle, versions, frame size,
 * streaming flag, calibration path, minimum pixel density and frame composer) and serves it
 * through virtual getters, while subclasses supply the device operations. It offers two events
 * with different locking: NewImage uses its own lock object, which stays held while handlers run,
 * and LedStatusChanged locks on the instance only while handlers are added or removed. Subclasses
 * report versions through SetVersion and push frames out through raise_NewImage. Disposal releases
 * the native handle by calling DeleteApiHandle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using SO.Logging;
using RaltaTor;

namespace SO_ProjectorApiFacade
{
    public abstract unsafe partial class BaseProjector : IInteriorProjector
    {
        protected static Logger logger = Logger.GetLogger("SO_ProjectorApiFacade");

        //----------------------------------------------------------------------------------
        protected soProjectorApiHandle* m_apiHandle;
        /// <summary>
        /// Set together with m_firmwareVersion only through SetVersion, which also logs both.
        /// </summary>
        protected Version m_hardwareVersion;
        protected Version m_firmwareVersion;
        /// <summary>
        /// Frame size reported by Size; VirtualProjector fixes it at 1280x720.
        /// </summary>
        protected Size m_size;
        /// <summary>
        /// Written by the subclasses' start and stop methods, which test it first so repeated calls
        /// do nothing; IsStreaming returns it.
        /// </summary>
        protected bool m_streaming;
        /// <summary>
        /// Returned as is by GetCalibrationFilePath; nothing in this class assigns it.
        /// </summary>
        protected string m_calibrationFile;
        protected float m_minimumPixelPerMillimeter;
        /// <summary>
        /// VirtualProjector.RenderComposedFrame throws when this is still null.
        /// </summary>
        protected FrameComposer m_frameComposer;

        //==================================================================================
        public virtual Version HardwareVersion { get { return m_hardwareVersion; } }
        //----------------------------------------------------------------------------------
        public virtual Version FirmwareVersion { get { return m_firmwareVersion; } }
        //----------------------------------------------------------------------------------
        public virtual Size Size { get { return m_size; } }
        //----------------------------------------------------------------------------------
        public abstract string ReadUniqueId();
        //----------------------------------------------------------------------------------
        public virtual float MinimumPixelPerMillimeter { get { return m_minimumPixelPerMillimeter; } }
        //----------------------------------------------------------------------------------
        public abstract void ProjectorLED([MarshalAs(UnmanagedType.U1)] bool enabled);
        //----------------------------------------------------------------------------------
        public virtual bool IsStreaming { [return: MarshalAs(UnmanagedType.U1)] get { return m_streaming; } }
        //----------------------------------------------------------------------------------
        public abstract void StartStreamingThreads();
        //----------------------------------------------------------------------------------
        public virtual string GetCalibrationFilePath() { return m_calibrationFile; }
        //----------------------------------------------------------------------------------
        public abstract void RenderComposedFrame();
        //----------------------------------------------------------------------------------
        public abstract void RenderUncorrectedImage(Bitmap image);
        //----------------------------------------------------------------------------------
        public abstract void RenderUncorrectedPixels(byte[] pixels);
        //----------------------------------------------------------------------------------
        public abstract void StopStreaming();
        //----------------------------------------------------------------------------------
        private Action<Bitmap> m_newImageEvent;
        /// <summary>
        /// Guards m_newImageEvent in add, remove, raise_NewImage and HasNewImageSubscriber;
        /// newImageEventHasSubscribers reads the field without it.
        /// </summary>
        private Object m_newImageEventLock = new Object();
        //----------------------------------------------------------------------------------
        public virtual event Action<Bitmap> NewImage
        {
            add
            {
                //+++++++++++++++
                Monitor.Enter(m_newImageEventLock);
                // Both branches give the same result: adding to a null list stores value itself,
                // and Delegate.Combine appends it to the existing list.
                if (m_newImageEvent == null)
                    m_newImageEvent += value;
                else
                    m_newImageEvent = (Action<Bitmap>)Delegate.Combine(m_newImageEvent, value);
                Monitor.Exit(m_newImageEventLock);
                //---------------
                GC.KeepAlive(this);
            }

            remove
            {
                //+++++++++++++++
                Monitor.Enter(m_newImageEventLock);
                // Delegate.Remove returns null once the last handler is gone, so the subscriber
                // checks report false again; removing a handler that was never added leaves the
                // list unchanged.
                if (m_newImageEvent != null)
                    m_newImageEvent = (Action<Bitmap>)Delegate.Remove(m_newImageEvent, value);
                Monitor.Exit(m_newImageEventLock);
                //---------------
                GC.KeepAlive(this);
            }
        }
        //----------------------------------------------------------------------------------
        public virtual void raise_NewImage(Bitmap arg)
        {
            //+++++++++++++++
            Monitor.Enter(m_newImageEventLock);
            // The lock stays held while the handlers run, so another thread that subscribes or
            // unsubscribes waits until every handler returns. The same thread may still subscribe
            // from inside a handler, because Monitor is reentrant.
            try
            {
                if (m_newImageEvent != null)
                    m_newImageEvent.Invoke(arg);
            }
            finally
            {
                // Releasing the lock in finally keeps it from staying held when a handler throws;
                // the exception still reaches the caller.
                Monitor.Exit(m_newImageEventLock);
            }
            //---------------
            GC.KeepAlive(this);
        }
        //----------------------------------------------------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool HasNewImageSubscriber()
        {
            //+++++++++++++++
            Monitor.Enter(m_newImageEventLock);
            // The value is read under the lock but can be stale by the time the caller uses it.
            var value = m_newImageEvent != null;
            Monitor.Exit(m_newImageEventLock);
            //---------------
            GC.KeepAlive(this);
            return value;
        }
        //----------------------------------------------------------------------------------
        private Action<bool> m_ledStatusHasChanged;
        //-= = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
        public virtual event Action<bool> LedStatusChanged
        {
            // Synchronized locks on this instance, not on m_newImageEventLock, so this event and
            // NewImage never block each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_ledStatusHasChanged += value;
                GC.KeepAlive(this);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_ledStatusHasChanged -= value;
                GC.KeepAlive(this);
            }
        }
        //-- = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
        protected virtual void raise_LedStatusChanged([MarshalAs(UnmanagedType.U1)] bool value0)
        {
            // Copying to a local first means an unsubscribe on another thread between the null
            // test and the call cannot cause a null dereference; raising takes no lock.
            var evt = this.m_ledStatusHasChanged;
            if (evt != null)
                evt(value0);
        }
        //---------------------------------------------------------------------------
        protected void SetVersion(Version hardwareVersion, Version firmwareVersion)
        {
            m_hardwareVersion = hardwareVersion;
            m_firmwareVersion = firmwareVersion;
            logger.Info("Projector hardware version: {0} Firmware version: {1}", hardwareVersion, m_firmwareVersion);
            GC.KeepAlive(this);
        }
        //---------------------------------------------------------------------------
        protected abstract void ValidateCalibrationInformation(sbyte* projectorCalibFile, sbyte* sensorId, sbyte* coordinateSystemSourceName, sbyte* interior3DSensorSerialNumber);
        //-----------
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool newImageEventHasSubscribers()
        {
            // Same test as HasNewImageSubscriber, but without taking m_newImageEventLock.
            var value = m_newImageEvent != null;
            GC.KeepAlive(this);
            return value;
        }
        //-------------------------------------------------------------------------------
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // An explicit Dispose goes through ApiFree, which tests for null and clears the
            // pointer. The false branch calls DeleteApiHandle directly, with no null test.
            if (disposing)
            {
                ApiFree();
            }
            else
            {
                DeleteApiHandle();
            }
        }
        //-----------------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            // Keeps the runtime from finalizing the object after the handle has already been
            // released here.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        //-----------------------------------------------------------------------
        private void ApiFree()
        {
            if (m_apiHandle != null)
            {
                DeleteApiHandle();
                // Clearing the pointer makes a second Dispose skip DeleteApiHandle.
                m_apiHandle = null;
            }
        }
    }
}
