/*
 * Software projector with no native device: every frame it renders goes straight to NewImage
 * subscribers. The LED and streaming methods only log, raise events or flip m_streaming.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SO_ProjectorApiFacade
{
    public unsafe partial class VirtualProjector : BaseProjector
    {
        //===================================================================================================
        public VirtualProjector() : base()
        {
            // If setup throws before this flag is set, the finally disposes the object; with no
            // handle, ApiFree skips deletion.
            var initiated = false;
            //++++++++++++++++++++++++
            try
            {
                // A virtual device reports version 0.0 for both hardware and firmware.
                SetVersion(new Version(0, 0), new Version(0, 0));
                // No hardware reports a resolution, so the virtual frames take a fixed 720p size.
                m_size = new Size(1280, 720);
                initiated = true;
            }
            finally
            {
                if (!initiated)
                    Dispose(true);
            }
            //+++++++++++++++++++++++
        }
        //-----------------------------------------------------------------------
        public override string ReadUniqueId()
        {
            return "Virtual Projector";
        }
        //-----------------------------------------------------------------------
        public override void ProjectorLED([MarshalAs(UnmanagedType.U1)] bool enabled)
        {
            logger.Info("Projector led {0}", enabled ? "enabled" : "disabled");
            raise_LedStatusChanged(enabled);
        }
        //-----------------------------------------------------------------------
        public override void StartStreamingThreads()
        {
            if (!m_streaming)
            {
                logger.Info("Starting projector stream");
                // Only the flag changes; neither render method checks it.
                m_streaming = true;
            }
        }
        //-----------------------------------------------------------------------
        public override void RenderComposedFrame()
        {
            logger.Trace("RenderComposedFrame()");

            // The local copy is the one that gets tested and used.
            var frameComposer = m_frameComposer;
            if (frameComposer == null)
                throw new Exception("No FrameComposer created!");

            var frame = frameComposer.GetFrame();
            // The frame reaches subscribers under m_newImageEventLock, through raise_NewImage.
            raise_NewImage(frame);
        }
        //-----------------------------------------------------------------------
        public override void RenderUncorrectedImage(Bitmap image)
        {
            logger.Trace("RenderUncorrectedImage()");

            // These checks run only in Debug builds; release builds pass any bitmap, even null, to
            // subscribers.
            Debug.Assert(image != null);
            Debug.Assert(image.Size == m_size);
            Debug.Assert(image.PixelFormat == PixelFormat.Format24bppRgb);

            raise_NewImage(image);
        }
        //-----------------------------------------------------------------------
        public override void StopStreaming()
        {
            if (m_streaming)
            {
                logger.Info("Stopping projector stream");
                m_streaming = false;
            }
        }
    }
}
