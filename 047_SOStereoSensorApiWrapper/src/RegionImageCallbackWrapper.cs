/*
 * Adapts a native image callback to a managed one: the converter copies the native image data into
 * a managed ImageData and passes it with the id to the stored callback, and disposing the wrapper
 * disposes its NativeCallbackHolder.
 */
#region

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#endregion

namespace SO.StereoSensorApiWrapper
{
  internal class RegionImageCallbackWrapper : IDisposable
  {
    internal unsafe delegate void RegionImageConverterCallback(int id, soStereoSensor_ImageData* imageData);

    private RegionImageCallback m_actualCallback;
    private readonly NativeCallbackHolder m_converterCallback;

    internal unsafe void ConvertArgumentsAndCallActualCallback(
      int id,
      soStereoSensor_ImageData* imageData)
    {
      // imageData must be non-null and valid for this call, since the struct is dereferenced and
      // passed by value.
      var local = new ImageData(*imageData);
      m_actualCallback(id, local);
      // Keeps this wrapper reachable until the managed callback returns.
      GC.KeepAlive(this);
    }

    public void Placeholder()
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        var converterCallback = m_converterCallback;
        converterCallback.Dispose();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
