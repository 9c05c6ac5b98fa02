/*
 * Owns a converter delegate and a GC handle for it and releases both on disposal; Dispose(true)
 * frees the handle and clears the delegate, while Dispose(false) only frees the handle.
 */
#region

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#endregion

namespace SO.StereoSensorApiWrapper
{
  internal class NativeCallbackHolder : IDisposable
  {
    private RegionImageCallbackWrapper.RegionImageConverterCallback m_managedCallback;
    private IntPtr m_ptr;
    private GCHandle m_callbackHandle;

    public NativeCallbackHolder()
    {
      m_managedCallback = default;
    }

    private void ReleaseCallback()
    {
      // With no delegate stored there is nothing to free.
      if (m_managedCallback == default)
      {
        GC.KeepAlive(this);
      }
      else
      {
        FreeHandle();
        m_managedCallback = default;
      }
    }

    private void FreeHandle()
    {
      // Freeing an unallocated GCHandle throws, so this check lets FreeHandle run more than once.
      if (m_callbackHandle.IsAllocated)
        m_callbackHandle.Free();
      GC.KeepAlive(this);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseCallback();
      }
      else
      {
        FreeHandle();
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
