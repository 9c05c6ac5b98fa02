/*
 * Wraps one natively monitored region. The constructor creates the region through
 * StereoAlgorithmsApi, throwing if that fails, and derives a pixel bounding box from the boundary.
 * StartMonitoring and WaitForCallbacks act on the region by its Id, and Dispose deletes it once,
 * raising Disposing first.
 */
using System;
using System.Drawing;
using System.Linq;
using RaltaTor;
using SO.StereoSensorApiWrapper;
using SO.StereoSensorFacade.EventArgs;
using UnitsNet;

namespace SO.StereoSensorFacade.Hardware
{
    /// <summary>
    /// A region of the depth image that the sensor's algorithms watch: the boundary in depth-image
    /// pixels, closed by the far plane and the volume height above it.
    /// </summary>
    public sealed class MonitoredRegion : IMonitoredRegion
    {
        private readonly ApiHandle m_apiHandle;
        private readonly float m_micrometersPerDepthGrayValue;
        private bool m_disposed;

        public MonitoredRegion(ApiHandle apiHandle, float micrometersPerDepthGrayValue, float[] xyBoundary, Plane3D farPlane, Length volumeHeight, bool selfIntersecting)
        {
            m_apiHandle = apiHandle;
            m_micrometersPerDepthGrayValue = micrometersPerDepthGrayValue;
            // The far plane is passed as its normal x, y, z and d, and the height in millimetres.
            Utils.ThrowIfError(StereoAlgorithmsApi.CreateRegionMonitoring(apiHandle, xyBoundary,
                new[] { farPlane.NormalX, farPlane.NormalY, farPlane.NormalZ, farPlane.D },
                (float)volumeHeight.Millimeters, selfIntersecting, out var id));
            Id = id;
            // The bounding box of the boundary points, which come as x,y pairs.
            var xs = xyBoundary.Where((_, i) => i % 2 == 0).ToArray();
            var ys = xyBoundary.Where((_, i) => i % 2 == 1).ToArray();
            if (xs.Length > 0)
            {
                // For example, boundary {10.5, 20, 30, 5.2} gives x from 10.5 to 30 and y from 5.2
                // to 20, so Rect is LTRB (10, 5, 30, 20). With no points, Rect stays empty.
                Rect = Rectangle.FromLTRB((int)Math.Floor(xs.Min()), (int)Math.Floor(ys.Min()), (int)Math.Ceiling(xs.Max()), (int)Math.Ceiling(ys.Max()));
            }
        }

        public int Id { get; }

        public bool MonitoringStarted { get; private set; }

        public (RegionUpdateEventArgs update, TimeSpan tictoc)? LastUpdate { get; private set; }

        public Rectangle Rect { get; }

        public void StartMonitoring()
        {
            Utils.ThrowIfError(StereoAlgorithmsApi.StartRegionMonitoring(m_apiHandle, Id));
            // Set only after the start call succeeds, because ThrowIfError throws first on
            // failure.
            MonitoringStarted = true;
        }

        public void WaitForCallbacks()
        {
            Utils.ThrowIfError(StereoAlgorithmsApi.WaitForMonitorCallbackFunctions(m_apiHandle, Id));
        }

        /// <summary>A checkerboard of the region's size with 10-pixel cells.</summary>
        public Bitmap GetTestGrid()
        {
            // The bitmap is at least 1 × 1, since a Bitmap needs a positive size and an empty Rect
            // has 0.
            var grid = new Bitmap(Math.Max(1, Rect.Width), Math.Max(1, Rect.Height));
            for (int y = 0; y < grid.Height; y++)
                for (int x = 0; x < grid.Width; x++)
                    grid.SetPixel(x, y, ((x / 10 + y / 10) % 2 == 0) ? Color.White : Color.Black);
            return grid;
        }

        public event EventHandler<RegionUpdateEventArgs> RegionUpdate;

        public event EventHandler<RegionDepthImageEventArgs> NewDepthImage;

        public event EventHandler Disposing;

        public void Dispose()
        {
            // A second Dispose returns here and deletes nothing.
            if (m_disposed)
                return;
            m_disposed = true;
            // Handlers run before the native delete, while the region still exists.
            Disposing?.Invoke(this, System.EventArgs.Empty);
            StereoAlgorithmsApi.DeleteRegionMonitoring(m_apiHandle, Id);
        }
    }
}
