/*
 * Hardware projector built on BaseProjector: LED switching and streaming go through native calls
 * whose results pass through Check, and the start and stop methods guard on m_streaming so repeats
 * do nothing. Disposal first stops streaming and disconnects from the device, then lets the base
 * class release the handle.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using RaltaTor;
using SO.Logging;

namespace SO_ProjectorApiFacade
{
    public unsafe partial class ProjectorApiFacade : BaseProjector
    {
        //-----------------------------------------------------------------------------------------
        private string m_dlpcFirmwareVersion;
        //-----------------------------------------------------------------------------------------

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // In the disposing branch, the early return still runs the finally, so
            // base.Dispose(true) follows ProjectorStopStreaming even if that throws; the code
            // below runs only when disposing is false.
            if (disposing)
            {
                try
                {
                    this.ProjectorStopStreaming();
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            // Finalizer path: stop and disconnect, then base.Dispose(false) deletes the handle.
            try
            {
                StopStreamingAndDisconnect();
            }
            finally
            {
                base.Dispose(false);
            }
        }
        //--------------------------------------------------------------------------------------
        public string DlpcFirmwareVersion { get { return m_dlpcFirmwareVersion; } }
        //--------------------------------------------------------------------------------------
        public override void ProjectorLED([MarshalAs(UnmanagedType.U1)] bool enabled)
        {
            logger.Info("Projector led {0}", enabled ? "enabled" : "disabled");
            if (enabled)
                LibProjectorApi.soProjectorLEDOn(m_apiHandle).Check();
            else
                LibProjectorApi.soProjectorLEDOff(m_apiHandle).Check();

            // Raised after the native call, so subscribers get the state that was just requested.
            raise_LedStatusChanged(enabled);
        }
        //--------------------------------------------------------------------------------------
        public override void StartStreamingThreads()
        {
            if (!m_streaming)
            {
                logger.Info("Starting projector stream");
                LibProjectorApi.soProjectorStartStreaming(m_apiHandle, 2).Check();
                // The flag is set only after the native start call returns.
                m_streaming = true;
            }
        }
        //--------------------------------------------------------------------------------------
        public override void StopStreaming()
        {
            if (m_streaming)
            {
                logger.Info("Stopping projector stream");
                LibProjectorApi.soProjectorStopStreaming(m_apiHandle).Check();
                m_streaming = false;
            }
        }

        private void ProjectorStopStreaming()
        {
            // Skips the native calls once the handle has been released.
            if (this.m_apiHandle != null)
            {
                this.StopStreamingAndDisconnect();
            }
        }

        private void StopStreamingAndDisconnect()
        {
            var apiHandle = m_apiHandle;
            if (apiHandle != null)
            {
                // These results are not passed to Check, and m_streaming is left unchanged.
                LibProjectorApi.soProjectorStopStreaming(apiHandle);
                LibProjectorApi.soProjectorDisconnect(m_apiHandle);
                GC.KeepAlive(this);
            }
        }
    }
}
