/*
 * Turns managed callbacks into function pointers the native sensor library can call. Setting
 * Callback builds an adapter delegate that copies the native image struct into an ImageData and
 * forwards it to the stored managed callback. The adapter is then pinned with a GCHandle, and its
 * function pointer becomes Pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace SO.StereoSensorApiWrapper
{
  // The native side calls back through m_ptr; m_callbackHandle keeps the delegate behind it alive.

  internal unsafe partial class ImageCallbackWrapper
  {
    private delegate void NativeImageCallback(soStereoSensor_ImageData* image);

    public IntPtr Pointer => m_ptr;

    public ImageCallback Callback
    {
      get { return m_managedCallback; }
      set
      {
        m_managedCallback = value;
        // The adapter reads m_managedCallback at call time, so a null callback makes a native call
        // do nothing. The ImageData passed on still points into native memory.
        NativeImageCallback native = image => m_managedCallback?.Invoke(new ImageData(*image));
        m_callbackHandle = GCHandle.Alloc(native);
        m_ptr = Marshal.GetFunctionPointerForDelegate(native);
      }
    }
  }

  internal unsafe partial class PointCloudCallbackWrapper
  {
    private delegate void NativePointCloudCallback(soStereoSensor_ImageData* points);

    public IntPtr Pointer => m_ptr;

    public PointCloudCallback Callback
    {
      get { return m_managedCallback; }
      set
      {
        m_managedCallback = value;
        NativePointCloudCallback native = points => m_managedCallback?.Invoke(new ImageData(*points));
        m_callbackHandle = GCHandle.Alloc(native);
        m_ptr = Marshal.GetFunctionPointerForDelegate(native);
      }
    }
  }

  internal partial class RegionActivityCallbackWrapper
  {
    public IntPtr Pointer => m_ptr;

    public RegionActivityCallback Callback
    {
      get { return m_managedCallback; }
      set
      {
        m_managedCallback = value;
        // All parameters here are plain values, so the managed delegate itself is pinned and
        // turned into a function pointer with no adapter.
        m_callbackHandle = GCHandle.Alloc(value);
        m_ptr = Marshal.GetFunctionPointerForDelegate(value);
      }
    }
  }

  internal unsafe partial class RegionPointCloudCallbackWrapper
  {
    private delegate void NativeRegionPointCloudCallback(int regionId, soStereoSensor_ImageData* points);

    public IntPtr Pointer => m_ptr;

    public RegionPointCloudCallback Callback
    {
      get { return m_managedCallback; }
      set
      {
        m_managedCallback = value;
        NativeRegionPointCloudCallback native = (id, points) => m_managedCallback?.Invoke(id, new ImageData(*points));
        m_callbackHandle = GCHandle.Alloc(native);
        m_ptr = Marshal.GetFunctionPointerForDelegate(native);
      }
    }
  }
}
