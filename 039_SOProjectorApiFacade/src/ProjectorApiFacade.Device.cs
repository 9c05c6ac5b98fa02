/*
 * Connects to the projector when constructed and sends frames to it as packed 24-bit pixel
 * buffers. A frame may come from the frame composer or from a caller's bitmap. Either way it ends
 * in RenderUncorrectedPixels, which renders it natively and then, if anyone listens, raises
 * NewImage with a bitmap made from the same bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SO_ProjectorApiFacade
{
    public unsafe partial class ProjectorApiFacade
    {
        public ProjectorApiFacade()
        {
            soProjectorApiHandle* handle;
            LibProjectorApi.soProjectorConnect(&handle).Check();
            m_apiHandle = handle;
        }

        public override string ReadUniqueId()
        {
            LibProjectorApi.soProjectorReadUniqueId(m_apiHandle, out var uniqueId).Check();
            return uniqueId;
        }

        public override void RenderComposedFrame()
        {
            logger.Trace("RenderComposedFrame()");
            // The field is read once into a local, so the null check and the use see the same
            // composer even if the field is replaced meanwhile.
            var frameComposer = m_frameComposer;
            if (frameComposer == null)
                throw new Exception("No FrameComposer created!");
            using (var frame = frameComposer.GetFrame())
                RenderUncorrectedImage(frame);
        }

        public override void RenderUncorrectedImage(Bitmap image)
        {
            // Locking as Format24bppRgb gives 3 bytes per pixel whatever the bitmap's own format.
            // Rows are copied one by one to leave out the stride padding.
            var data = image.LockBits(new Rectangle(Point.Empty, image.Size), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            var pixels = new byte[image.Width * image.Height * 3];
            for (int row = 0; row < image.Height; row++)
                Marshal.Copy(data.Scan0 + row * data.Stride, pixels, row * image.Width * 3, image.Width * 3);
            image.UnlockBits(data);
            RenderUncorrectedPixels(pixels);
        }

        public override void RenderUncorrectedPixels(byte[] pixels)
        {
            fixed (byte* p = pixels)
                LibProjectorApi.soProjectorRenderFrame(m_apiHandle, p, m_size.Width, m_size.Height).Check();
            // The event bitmap is built only when someone has subscribed.
            if (newImageEventHasSubscribers())
                raise_NewImage(BitmapFromPixels(pixels));
        }

        protected override void ValidateCalibrationInformation(sbyte* projectorCalibFile, sbyte* sensorId, sbyte* coordinateSystemSourceName, sbyte* interior3DSensorSerialNumber)
        {
            LibProjectorApi.soProjectorLoadCalibration(m_apiHandle, projectorCalibFile, sensorId, coordinateSystemSourceName, interior3DSensorSerialNumber).Check();
        }
    }
}
