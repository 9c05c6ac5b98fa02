/*
 * Exposes native region monitoring calls and wraps each native status code in a Result.
 * DeleteRegionMonitoring also removes the region's entry from a shared map keyed by region id.
 * That entry holds up to four callback wrappers, and each non-null wrapper is disposed only after
 * the native delete has run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace SO.StereoSensorApiWrapper
{
  public static partial class StereoAlgorithmsApi
  {
    public static unsafe Result StartRegionMonitoring(ApiHandle handle, int regionId)
    {
      return new Result(Module1.startRegionMonitoring(handle.handle, regionId));
    }

    public static unsafe Result WaitForMonitorCallbackFunctions(ApiHandle handle, int regionId)
    {
      return new Result(Module1.waitForMonitorCallbackFunctions(handle.handle, regionId));
    }

    public static unsafe Result DeleteRegionMonitoring(ApiHandle handle, int regionId)
    {
      var result = new Result(Module1.deleteRegionMonitoring(handle.handle, regionId));
      // The indexer throws KeyNotFoundException when regionId has no entry, and this happens after
      // the native delete has already been issued.
      var callbacks = m_pointCloudCallbacks[regionId];
      m_pointCloudCallbacks.Remove(regionId);

      // Each slot in the tuple may be null, so every wrapper is checked before it is disposed.
      if (callbacks.Item1 != null)
      {
        callbacks.Item1.Dispose();
      }
      if (callbacks.Item2 != null)
      {
        callbacks.Item2.Dispose();
      }
      if (callbacks.Item3 != null)
      {
        callbacks.Item3.Dispose();
      }
      if (callbacks.Item4 != null)
      {
        callbacks.Item4.Dispose();
      }

      return result;
    }


    /// <summary>
    /// Each tuple holds, in order, an activity wrapper, two region image wrappers and a region
    /// point cloud wrapper for one region id.
    /// </summary>
    private static IDictionary<int, Tuple<RegionActivityCallbackWrapper, RegionImageCallbackWrapper, RegionImageCallbackWrapper, RegionPointCloudCallbackWrapper>> m_pointCloudCallbacks = new ConcurrentDictionary<int, Tuple<RegionActivityCallbackWrapper, RegionImageCallbackWrapper, RegionImageCallbackWrapper, RegionPointCloudCallbackWrapper>>();
  }
}
