/*
 * Managed counterparts of the native stereo sensor API's types. They cover a handle wrapper, error
 * codes and results, source flags, stream kinds and profiles, an image descriptor that converts to
 * and from its native struct, and the delegates that callbacks are delivered through.
 */
using System;

namespace SO.StereoSensorApiWrapper
{
  /// <summary>The native sensor instance the API calls act on.</summary>
  public unsafe struct ApiHandle
  {
    public soStereoSensorApiHandle* handle;

    public ApiHandle(soStereoSensorApiHandle* value)
    {
      handle = value;
    }
  }

  public enum Error
  {
    Ok = Module1.soStereoSensor_Ok,
    NoDevice = Module1.soStereoSensor_NoDevice,
  }

  /// <summary>The native return code of one call.</summary>
  public struct Result
  {
    public Error errorCode;

    public Result(int nativeCode)
    {
      // Any native code is kept, and one without a named Error member stays as its bare number.
      errorCode = (Error)nativeCode;
    }
  }

  /// <summary>
  /// The values are single bits, so sources can be combined, e.g. Depth | Color is 5.
  /// </summary>
  [Flags]
  public enum SensorSource
  {
    None = 0,
    Depth = 1,
    IR = 2,
    Color = 4,
    Points = 8,
  }

  public enum SensorType
  {
    Default = 0,
  }

  public enum StreamType
  {
    Depth = 0,
    Infrared = 1,
    Color = 2,
    Points = 3,
  }

  public struct StreamProfile
  {
    public int width;
    public int height;
    public int fps;
  }

  /// <summary>One frame: width × height pixels of dataBytes bytes in all at data.</summary>
  public struct ImageData
  {
    public int width;
    public int height;
    public ulong dataBytes;
    /// <summary>
    /// Points into memory this struct does not own, so copying an ImageData copies the pointer, not
    /// the pixels.
    /// </summary>
    public IntPtr data;

    public ImageData(soStereoSensor_ImageData native)
    {
      width = native.width;
      height = native.height;
      dataBytes = native.dataBytes;
      data = native.data;
    }

    internal soStereoSensor_ImageData ToNative()
    {
      return new soStereoSensor_ImageData { width = width, height = height, dataBytes = dataBytes, data = data };
    }
  }

  public delegate void ImageCallback(ImageData image);
  public delegate void PointCloudCallback(ImageData points);
  public delegate void RegionActivityCallback(int regionId, float coverage, float averageZShift, float averageZ);
  public delegate void RegionImageCallback(int regionId, ImageData image);
  public delegate void RegionPointCloudCallback(int regionId, ImageData points);
}
