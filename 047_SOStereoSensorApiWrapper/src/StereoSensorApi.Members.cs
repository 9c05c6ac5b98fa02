/*
 * Thin static bindings to the native sensor and algorithm calls exposed by Module1. Each method
 * passes the raw handle and the addresses of locals, wraps the returned code in a Result and
 * copies the locals into the out or ref parameters, which are written even when the call fails.
 * Callback wrappers and the per-region callback entries are kept in static dictionaries, so their
 * function pointers stay valid while the native side may call them.
 */
using System;

namespace SO.StereoSensorApiWrapper
{
  public static unsafe partial class StereoSensorApi
  {
    public static Result Create(out ApiHandle? handle, SensorType sensorType, out int numSensors, int index)
    {
      soStereoSensorApiHandle* native;
      int count;
      var result = new Result(Module1.create(&native, (int)sensorType, &count, index));
      // A null native handle becomes a null ApiHandle?, so callers can tell whether a sensor
      // instance was created.
      handle = native == null ? (ApiHandle?)null : new ApiHandle(native);
      numSensors = count;
      return result;
    }

    /// <summary>Deletes the native instance and clears the handle; a cleared handle is left alone.</summary>
    public static Result DeleteInstance(ref ApiHandle? handle)
    {
      // Returns Ok without a native call, so deleting twice sends only one native delete.
      if (handle == null)
        return new Result(Module1.soStereoSensor_Ok);
      var result = new Result(Module1.deleteInstance(handle.Value.handle));
      // The handle is cleared even when the native delete reports an error.
      handle = null;
      return result;
    }

    public static Result IsInitialized(ApiHandle handle, out bool initialized)
    {
      bool value;
      var result = new Result(Module1.isInitialized(handle.handle, &value));
      initialized = value;
      return result;
    }

    public static Result GetDepthScale(ApiHandle handle, out float scale)
    {
      float value = 0;
      var result = new Result(Module1.getDepthScale(handle.handle, &value));
      scale = value;
      return result;
    }

    public static Result IsSensorCapturing(ApiHandle handle, out SensorSource sources, out bool capturing)
    {
      // The locals start at 0 or false, so the out values are defined even when the native call
      // writes nothing.
      int s = 0;
      bool c = false;
      var result = new Result(Module1.isSensorCapturing(handle.handle, &s, &c));
      // The native bit set is cast straight to SensorSource, e.g. 5 reads as Depth | Color.
      sources = (SensorSource)s;
      capturing = c;
      return result;
    }

    public static Result IsUsingCallbackFn(ApiHandle handle, out bool usingCallbacks)
    {
      bool value = false;
      var result = new Result(Module1.isUsingCallbackFn(handle.handle, &value));
      usingCallbacks = value;
      return result;
    }

    /// <summary>
    /// Wraps each given delegate once and keeps the wrapper until ClearAllCallbackFunctions; a
    /// null delegate registers no callback for that stream.
    /// </summary>
    public static Result AddCallbackFunctions(ApiHandle handle, ImageCallback depth, ImageCallback infrared, ImageCallback color, PointCloudCallback pointCloud, bool enable)
    {
      return new Result(Module1.addCallbackFunctions(handle.handle, Wrap(depth), Wrap(infrared), Wrap(color), Wrap(pointCloud), enable));
    }

    private static IntPtr Wrap(ImageCallback callback)
    {
      if (callback == null)
        return IntPtr.Zero;
      // Delegates compare equal when they have the same target and method, so registering the same
      // handler again reuses its wrapper and function pointer.
      if (!m_imageCallbacks.TryGetValue(callback, out var wrapper))
        m_imageCallbacks[callback] = wrapper = new ImageCallbackWrapper(callback);
      return wrapper.Pointer;
    }

    private static IntPtr Wrap(PointCloudCallback callback)
    {
      if (callback == null)
        return IntPtr.Zero;
      if (!m_pointcloudCallbacks.TryGetValue(callback, out var wrapper))
        m_pointcloudCallbacks[callback] = wrapper = new PointCloudCallbackWrapper(callback);
      return wrapper.Pointer;
    }

    public static Result GetSerialNumber(ApiHandle handle, out string serialNumber)
    {
      return new Result(Module1.getSerialNumber(handle.handle, out serialNumber));
    }

    public static Result SaveCalibrationData(ApiHandle handle, string file)
    {
      return new Result(Module1.saveCalibrationData(handle.handle, file));
    }

    public static Result GetCurrentStreamProfile(ApiHandle handle, StreamType streamType, out StreamProfile profile)
    {
      int width = 0, height = 0, fps = 0;
      var result = new Result(Module1.getCurrentStreamProfile(handle.handle, (int)streamType, &width, &height, &fps));
      profile = new StreamProfile { width = width, height = height, fps = fps };
      return result;
    }

    public static Result IsAutoExposureEnabled(ApiHandle handle, out bool enabled, out int left, out int top, out int right, out int bottom, out int meanIntensity)
    {
      bool e = false;
      int l = 0, t = 0, r = 0, b = 0, m = 0;
      var result = new Result(Module1.isAutoExposureEnabled(handle.handle, &e, &l, &t, &r, &b, &m));
      enabled = e;
      left = l;
      top = t;
      right = r;
      bottom = b;
      meanIntensity = m;
      return result;
    }

    public static Result GetShutter(ApiHandle handle, out float milliseconds)
    {
      float value = 0;
      var result = new Result(Module1.getShutter(handle.handle, &value));
      milliseconds = value;
      return result;
    }

    public static Result GetOneDepthFrame(ApiHandle handle, ref ImageData depth)
    {
      // The caller's width, height, size and buffer go in, and whatever the native call writes
      // back replaces depth.
      var native = depth.ToNative();
      var result = new Result(Module1.getOneDepthFrame(handle.handle, &native));
      depth = new ImageData(native);
      return result;
    }

    /// <summary>A null buffer asks for no frame of that stream.</summary>
    public static Result GetOneFrameSet(ApiHandle handle, ref ImageData? depth, ref ImageData? infrared, ref ImageData? color)
    {
      // For a stream without a value, the default struct is never passed; a null pointer goes to
      // the native call instead.
      var d = depth?.ToNative() ?? default;
      var i = infrared?.ToNative() ?? default;
      var c = color?.ToNative() ?? default;
      var result = new Result(Module1.getOneFrameSet(handle.handle, depth.HasValue ? &d : null, infrared.HasValue ? &i : null, color.HasValue ? &c : null));
      // Only the requested streams are written back, and an absent one stays null.
      if (depth.HasValue) depth = new ImageData(d);
      if (infrared.HasValue) infrared = new ImageData(i);
      if (color.HasValue) color = new ImageData(c);
      return result;
    }

    public static Result GetOnePointCloud(ApiHandle handle, ref ImageData points, ref ImageData? depth, bool aligned)
    {
      var p = points.ToNative();
      var d = depth?.ToNative() ?? default;
      // points is always passed, depth only when it has a value, and aligned is handed through.
      var result = new Result(Module1.getOnePointCloud(handle.handle, &p, depth.HasValue ? &d : null, aligned));
      points = new ImageData(p);
      if (depth.HasValue) depth = new ImageData(d);
      return result;
    }
  }

  public static unsafe partial class StereoAlgorithmsApi
  {
    /// <summary>Projects x, y, z triples (metres) to x, y pixel pairs of the depth image.</summary>
    public static Result ProjectPoints(ApiHandle handle, float[] xyz, out float[] xy, bool clampToBounds)
    {
      // Each full triple gives two outputs: 7 input floats give 2 points and 4 output floats, and
      // a trailing partial triple is ignored.
      xy = new float[xyz.Length / 3 * 2];
      fixed (float* input = xyz)
      fixed (float* output = xy)
        return new Result(Module1.projectPoints(handle.handle, input, xyz.Length / 3, output, clampToBounds));
    }

    public static Result GetCurrentObjectDistance(ApiHandle handle, out float distance, int x, int y, int width, int height, float maxDistance)
    {
      float value = 0;
      var result = new Result(Module1.getCurrentObjectDistance(handle.handle, &value, x, y, width, height, maxDistance));
      distance = value;
      return result;
    }

    /// <summary>
    /// Creates a monitored region from x, y boundary pairs, the far plane (a, b, c, d) and the
    /// volume height; the region gets no callbacks yet, so its entry holds none.
    /// </summary>
    public static Result CreateRegionMonitoring(ApiHandle handle, float[] xyBoundary, float[] farPlane, float heightMillimeter, bool selfIntersecting, out int regionId)
    {
      int id = 0;
      Result result;
      fixed (float* boundary = xyBoundary)
      fixed (float* plane = farPlane)
        result = new Result(Module1.createRegionMonitoring(handle.handle, boundary, xyBoundary.Length / 2, plane, heightMillimeter, selfIntersecting, &id));
      regionId = id;
      // Only a successfully created region gets an entry. Its slots are, in order, the activity
      // wrapper, two image wrappers and the point-cloud wrapper.
      if (result.errorCode == Error.Ok)
        m_pointCloudCallbacks[id] = Tuple.Create<RegionActivityCallbackWrapper, RegionImageCallbackWrapper, RegionImageCallbackWrapper, RegionPointCloudCallbackWrapper>(null, null, null, null);
      return result;
    }
  }
}
