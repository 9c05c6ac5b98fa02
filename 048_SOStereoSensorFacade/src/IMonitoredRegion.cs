using SO.StereoSensorFacade.EventArgs;
using System;
using System.Drawing;

namespace SO.StereoSensorFacade
{
    /// <summary>
    /// A Region volume being monitored, the 3d shaped defined by a set of xy points in around a rectangle on the camera.
    /// </summary>
    public interface IMonitoredRegion : IDisposable
    {
        /// <summary>
        /// Identifier to allow comparison between multiple matches for the same Region
        /// </summary>
        int Id { get; }

        /// <summary>
        /// True once monitoring has been started
        /// </summary>
        bool MonitoringStarted { get; }

        /// <summary>
        /// Update available from the last call to DepthCallback(no double counting)
        /// Contains coverage and AverageMicrometres
        /// If coverage = 0, AverageMicrometres=0;
        /// </summary>
        (RegionUpdateEventArgs update, TimeSpan tictoc)? LastUpdate { get; }

        /// <summary>
        /// The rectangle on the camera frame enclosing the region
        /// </summary>
        Rectangle Rect { get; }

        /// <summary>
        /// Start callbacks
        /// </summary>
        void StartMonitoring();

        /// <summary>
        /// Sensor Volume.Dispose() will return when all callbacks have unregistered
        /// </summary>
        void WaitForCallbacks();

        /// <summary>
        /// Make an image showing the boundary of the region, including maybe critical areas around the boundary
        /// </summary>
        /// <returns>The image returned, or null if an image could not be rendered for some reason</returns>
        Bitmap GetTestGrid();

        /// <summary>
        /// Fired when coverage and AverageMicrometres values are updated
        /// </summary>
        event EventHandler<RegionUpdateEventArgs> RegionUpdate;

        /// <summary>
        /// Fired when a new depth image of the region is available
        /// </summary>
        event EventHandler<RegionDepthImageEventArgs> NewDepthImage;

        /// <summary>
        /// No callback or image events will be received after this event has fired..
        /// Callbacks will be blocked on Dispose to ensure this.
        /// </summary>
        event EventHandler Disposing;
    }
}
