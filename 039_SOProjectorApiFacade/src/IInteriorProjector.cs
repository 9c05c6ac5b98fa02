using System;
using System.Drawing;

namespace SO_ProjectorApiFacade
{
    /// <summary>
    /// The interior projector as the scanner uses it; BaseProjector implements it for the real and
    /// the virtual device.
    /// </summary>
    public interface IInteriorProjector : IDisposable
    {
        Version HardwareVersion { get; }
        Version FirmwareVersion { get; }
        Size Size { get; }
        float MinimumPixelPerMillimeter { get; }
        bool IsStreaming { get; }
        string ReadUniqueId();
        void ProjectorLED(bool enabled);
        void StartStreamingThreads();
        void StopStreaming();
        string GetCalibrationFilePath();
        void SetCalibrationInformation(string calibrationFile, string sensorId, string interior3DSensorSerialNumber, float minimumPixelPerMillimeter);
        void RenderComposedFrame();
        void RenderUncorrectedImage(Bitmap image);
        void RenderUncorrectedPixels(byte[] pixels);
        bool HasNewImageSubscriber();
        event Action<Bitmap> NewImage;
        event Action<bool> LedStatusChanged;
    }
}
