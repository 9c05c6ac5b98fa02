using System.Drawing;

namespace SO_ProjectorApiFacade
{
    public unsafe partial class VirtualProjector
    {
        public override void RenderUncorrectedPixels(byte[] pixels)
        {
            logger.Trace("RenderUncorrectedPixels()");
            raise_NewImage(BitmapFromPixels(pixels));
        }

        /// <summary>
        /// A virtual projector has no stored calibration to compare, so every file is taken.
        /// </summary>
        protected override void ValidateCalibrationInformation(sbyte* projectorCalibFile, sbyte* sensorId, sbyte* coordinateSystemSourceName, sbyte* interior3DSensorSerialNumber)
        {
        }
    }
}
