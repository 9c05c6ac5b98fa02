using System.Drawing;
using SO_ProjectorApiFacade;

namespace CalviDex
{
    /// <summary>
    /// The scanner's interior projector as the user interface draws on it: frames rendered off
    /// screen go to the device as uncorrected pixels. A scanner without an interior projector
    /// leaves it unavailable.
    /// </summary>
    internal sealed class InteriorProjector
    {
        /// <summary>
        /// What the scene needs to place elements: the frame size and the pixels per millimeter of
        /// the calibrated projection, with the frame centre as origin.
        /// </summary>
        internal sealed class Calibration
        {
            public Calibration(Size size, float pixelPerMillimeter)
            {
                Size = size;
                PixelPerMillimeter = pixelPerMillimeter;
            }

            public Size Size { get; }
            public float PixelPerMillimeter { get; }
        }

        private readonly ActivityControl.Scanner m_scanner;
        private Calibration m_calibration;

        public InteriorProjector(ActivityControl.Scanner scanner)
        {
            m_scanner = scanner;
        }

        private IInteriorProjector Device => m_scanner.InteriorProjector;

        public bool isAvailable => Device != null;

        public bool IsStreaming => Device?.IsStreaming ?? false;

        public Size Size => Device?.Size ?? Size.Empty;

        /// <summary>
        /// Reads the calibration once from the device and keeps it.
        /// </summary>
        public Calibration GetCalibrationData()
        {
            if (m_calibration == null && Device != null)
            {
                m_calibration = new Calibration(Device.Size, Device.MinimumPixelPerMillimeter);
            }
            return m_calibration;
        }

        public void SetProjectorLed(bool enabled) => Device?.ProjectorLED(enabled);

        public void StartStreamingThreads() => Device?.StartStreamingThreads();

        public void StopStreaming() => Device?.StopStreaming();

        /// <summary>
        /// The frames sent here are whole frames, so each one replaces what was shown; there is
        /// nothing left to clear on the device.
        /// </summary>
        public void ClearFrame()
        {
        }

        public void DrawUncorrectedPixels(byte[] pixels) => Device?.RenderUncorrectedPixels(pixels);
    }
}
