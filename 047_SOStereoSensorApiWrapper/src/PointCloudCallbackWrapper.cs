/*
 * Ties a managed point cloud callback to a GCHandle and a raw pointer so both can be released
 * together. The public Dispose calls Dispose(true), which reaches FreeUnmanagedMemory through
 * DisposeUnmanaged only while m_managedCallback is non-null. That field is then nulled, so
 * disposing twice is harmless. The false branch skips that null check and frees the handle
 * directly.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace SO.StereoSensorApiWrapper
{
  /// Wrapped native point cloud callback delegate
  internal partial class PointCloudCallbackWrapper : IDisposable
  {
    private PointCloudCallback m_managedCallback;
    private IntPtr m_ptr;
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
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    public PointCloudCallbackWrapper(PointCloudCallback value)
    {
      // Starts null so the wrapper counts as empty until the Callback assignment below runs.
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

      // IsAllocated guards against freeing a handle twice, since GCHandle.Free throws when the
      // handle is not allocated.
      if (m_callbackHandle.IsAllocated)
      {
        m_callbackHandle.Free();
      }
      GC.KeepAlive(this);
    }
  }
}
