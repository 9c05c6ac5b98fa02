/*
 * Wraps a managed region point cloud callback along with a GCHandle and a raw pointer, and frees
 * the handle on disposal. Calling Dispose twice is harmless, because DisposeUnmanaged nulls
 * m_managedCallback after the first release and returns early on the next call. Dispose(false)
 * calls FreeUnmanagedMemory directly. The IsAllocated check there keeps it from freeing a handle
 * twice.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace SO.StereoSensorApiWrapper
{
  /// Wrapped native region point cloud callback delegate
  internal partial class RegionPointCloudCallbackWrapper : IDisposable
  {
    private RegionPointCloudCallback m_managedCallback;
    private IntPtr m_ptr;
    private GCHandle m_callbackHandle;

    public RegionPointCloudCallbackWrapper(RegionPointCloudCallback value)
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

      // Skips the Free call when the handle was never allocated or has already been released.
      if (m_callbackHandle.IsAllocated)
      {
        m_callbackHandle.Free();
      }
      GC.KeepAlive(this);
    }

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
      // Keeps this object reachable until the dispose steps above have finished.
      GC.KeepAlive(this);
    }
  }
}
