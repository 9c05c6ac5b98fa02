/*
 * Holds camera gain and exposure, and derives the time per LED from them; all three are fixed at
 * construction.
 */
using System.Diagnostics;
using UnitsNet;

namespace SO.SensorInfo {
  public class RgbImageCaptureSettings {
    public double CameraGain { get; }
    public System.TimeSpan CameraExposure { get; }
    public System.TimeSpan TimePerLed { get; }

    public RgbImageCaptureSettings(double cameraGain, System.TimeSpan cameraExposure, 
      System.TimeSpan estimatedTransferTime) {
      CameraGain = cameraGain;
      CameraExposure = cameraExposure;
      TimePerLed = cameraExposure + estimatedTransferTime;
      // For example, 200 ms exposure plus 40 ms transfer gives 240 ms and passes, while 230 ms
      // plus 40 ms gives 270 ms and fails the assertion.
      Trace.Assert(TimePerLed.TotalMilliseconds <= 255.0, "Total time per LED must fit into a byte");
    }
  }
}
