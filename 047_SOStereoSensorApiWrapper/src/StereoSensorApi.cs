/*
 * Forwards sensor settings, capture control and callback management to native functions, passing
 * the handle's inner value and wrapping each returned status in a Result. Two static maps pair
 * each managed image callback and point cloud callback with its wrapper. ClearAllCallbackFunctions
 * first tells the native side to drop its callbacks and then disposes and empties both maps. None
 * of the setters check their arguments on the managed side; they go to the native call unchanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SO.StereoSensorApiWrapper
{
  public static partial class StereoSensorApi
  {
    public static unsafe Result EnableAutoExposure(ApiHandle handle)
    {
      return new Result(Module1.enableAutoExposure(handle.handle));
    }

    /// <summary>
    /// The four ROI corner coordinates and the mean intensity target are passed through as given,
    /// with no ordering or range check here.
    /// </summary>
    public static unsafe Result EnableAutoExposureWithROI(ApiHandle handle, int roiMin_x, int roiMin_y, int roiMax_x, int roiMax_y, int meanIntensity)
    {
      return new Result(Module1.enableAutoExposureWithROI(handle.handle, roiMin_x, roiMin_y, roiMax_x, roiMax_y, meanIntensity));
    }

    public static unsafe Result DisableAutoExposure(ApiHandle handle)
    {
      return new Result(Module1.disableAutoExposure(handle.handle));
    }

    /// <summary>
    /// The exposure time is in milliseconds and the gain in decibels, as the parameter names show;
    /// both are forwarded as float.
    /// </summary>
    public static unsafe Result SetExposureTime(ApiHandle handle, float milliseconds)
    {
      return new Result(Module1.setExposureTime(handle.handle, milliseconds));
    }

    public static unsafe Result SetGain(ApiHandle handle, float decibel)
    {
      return new Result(Module1.setGain(handle.handle, decibel));
    }

    public static unsafe Result EnableLaser(ApiHandle handle, [MarshalAs(UnmanagedType.U1)] bool enabled)
    {
      return new Result(Module1.enableLaser(handle.handle, enabled));
    }

    public static unsafe Result ToggleLaser(ApiHandle handle, [MarshalAs(UnmanagedType.U1)] bool enabled)
    {
      return new Result(Module1.toggleLaser(handle.handle, enabled));
    }

    public static unsafe Result SetLaserPower(ApiHandle handle, float power)
    {
      return new Result(Module1.setLaserPower(handle.handle, power));
    }

    /// <summary>
    /// Scale, clamp bounds and disparity shift are passed through unchanged, so this call does not
    /// check that clamp_min is at most clamp_max.
    /// </summary>
    public static unsafe Result SetDepthTableSettings(ApiHandle handle, float scale, float clamp_min, float clamp_max, float disparityShift)
    {
      return new Result(Module1.setDepthTableSettings(handle.handle, scale, clamp_min, clamp_max, disparityShift));
    }

    public static unsafe Result EnableImageAlignment(ApiHandle handle, [MarshalAs(UnmanagedType.U1)] bool enabled)
    {
      return new Result(Module1.enableImageAlignment(handle.handle, enabled));
    }

    public static unsafe Result EnableTextureMapping(ApiHandle handle, [MarshalAs(UnmanagedType.U1)] bool enabled)
    {
      return new Result(Module1.enableTextureMapping(handle.handle, enabled));
    }

    public static unsafe Result WaitForCallbackFunctions(ApiHandle handle)
    {
      return new Result(Module1.waitForCallbackFunctions(handle.handle));
    }

    /// <summary>
    /// Managed wrappers are disposed after the native side is told to clear its callbacks, and the
    /// wrapper maps are emptied even if the native call reports an error.
    /// </summary>
    public static unsafe Result ClearAllCallbackFunctions(ApiHandle handle)
    {
      // The native clear runs first, so the wrappers are disposed only once the native side no
      // longer holds their callbacks.
      var result = new Result(Module1.clearAllCallbackFunctions(handle.handle));

      DisposeAllCallbackWrappers();

      return result;
    }

    /// <summary>
    /// sensorSources is forwarded as a plain int, so any combination of sources is encoded by the
    /// caller.
    /// </summary>
    public static unsafe Result StartCapture(ApiHandle handle, int sensorSources, [MarshalAs(UnmanagedType.U1)] bool useCallbacks)
    {
      return new Result(Module1.startCapture(handle.handle, sensorSources, useCallbacks));
    }


    public static unsafe Result StopCapture(ApiHandle handle)
    {
      return new Result(Module1.stopCapture(handle.handle));
    }

    /// <summary>
    /// Image wrappers are disposed first, then point cloud wrappers. Each map is emptied only after
    /// all of its values have been disposed.
    /// </summary>
    private static void DisposeAllCallbackWrappers()
    {
      foreach (var callback in m_imageCallbacks)
      {
        // A null value fails the is test, so empty slots are skipped rather than dereferenced.
        if (callback.Value is IDisposable)
        {
          (callback.Value as IDisposable).Dispose();
        }
      }
      // ConcurrentDictionary enumeration tolerates changes made during the loop, so entries added
      // meanwhile may or may not be disposed before Clear removes them.
      m_imageCallbacks.Clear();


      foreach (var callback in m_pointcloudCallbacks)
      {
        if (callback.Value is IDisposable)
        {
          (callback.Value as IDisposable).Dispose();
        }
      }
      m_pointcloudCallbacks.Clear();

    }

    /// <summary>
    /// Keyed by the managed delegate, and delegate equality compares target and method, so two
    /// equal delegates map to the same wrapper entry.
    /// </summary>
    private static IDictionary<ImageCallback, ImageCallbackWrapper> m_imageCallbacks = new ConcurrentDictionary<ImageCallback, ImageCallbackWrapper>();
    private static IDictionary<PointCloudCallback, PointCloudCallbackWrapper> m_pointcloudCallbacks = new ConcurrentDictionary<PointCloudCallback, PointCloudCallbackWrapper>();

  }
}
