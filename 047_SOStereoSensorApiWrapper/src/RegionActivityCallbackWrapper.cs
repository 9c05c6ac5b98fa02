/*
 * Holds a managed region activity callback with its GCHandle and raw pointer until disposal. A
 * disposing call goes through DisposeUnmanaged, which uses a null m_managedCallback to mean
 * already released: it returns early in that case, and otherwise frees the handle and nulls the
 * field. A non-disposing call frees the handle whatever the field holds.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace SO.StereoSensorApiWrapper
{
  /// Wrapped native region activity callback delegate
  internal partial class RegionActivityCallbackWrapper : IDisposable
  {
    private RegionActivityCallback m_managedCallback;
    private IntPtr m_ptr;
    private GCHandle m_callbackHandle;

    public RegionActivityCallbackWrapper(RegionActivityCallback value)
    {
      m_managedCallback = null;
      Callback = value;
    }

    private void DisposeUnmanaged()
    {
      // A null callback means the wrapper is empty or already disposed, so there is nothing to
      // free.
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
        // This path frees the handle without the callback check, and the IsAllocated test still
        // prevents a double free.
        FreeUnmanagedMemory();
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
