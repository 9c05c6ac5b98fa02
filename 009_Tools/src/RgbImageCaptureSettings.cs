namespace Tools {
  public class RgbImageCaptureSettings {
    /// <summary>
    /// Plain readonly fields, set only in the constructor.
    /// </summary>
    public readonly double CameraGain;

    public readonly double CameraExposure;

    /// <summary>
    /// How long to show each color in milli seconds
    /// </summary>
    public readonly byte TimePerLed;

    public RgbImageCaptureSettings(double cameraGain, double cameraExposure, byte timePerLed) {
      CameraGain = cameraGain;
      CameraExposure = cameraExposure;
      TimePerLed = timePerLed;
    }
  }
}
