/*
 * Keeps a managed image callback together with a GCHandle and a raw pointer, and releases the
 * handle when the wrapper is disposed. Dispose(true) goes through DisposeUnmanaged, which frees
 * the handle only while a callback is still set and then clears it, so later calls do nothing.
 * Dispose(false) frees the handle directly.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace SO.StereoSensorApiWrapper
{
  /// Wrapped native image callback delegate
  internal partial class ImageCallbackWrapper : IDisposable
  {
    private ImageCallback m_managedCallback;
    private IntPtr m_ptr;
    /// <summary>
    /// Freed only when IsAllocated is true, so a handle that was never allocated or was already
    /// freed is skipped.
    /// </summary>
    private GCHandle m_callbackHandle;

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(
                       [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        DisposeUnmanaged();
      }
      else
      {
        FreeUnmanagedMemory();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      // Disposal already released the handle, so the finalizer pass is not needed.
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    public ImageCallbackWrapper(ImageCallback value)
    {
      m_managedCallback = null;
      Callback = value;
    }

    private void DisposeUnmanaged()
    {
      if (m_managedCallback == null)
      {
        GC.KeepAlive(this);
        return;
      }

      FreeUnmanagedMemory();

      // Set to null to indicate it's been freed
      m_managedCallback = null;
    }

    private void FreeUnmanagedMemory()
    {

      if (m_callbackHandle.IsAllocated)
      {
        m_callbackHandle.Free();
      }
      GC.KeepAlive(this);
    }
  }
}
