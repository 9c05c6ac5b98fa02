using System;
using System.Drawing;
using System.Threading;
using SO.StereoSensorFacade.EventArgs;

namespace SO.StereoSensorFacade.Virtual
{
    /// <summary>
    /// A region of the virtual stereo sensor: it has no depth stream, so it never reports an
    /// update or a depth image.
    /// </summary>
    public sealed class MonitoredRegion : IMonitoredRegion
    {
        private static int s_lastId;

        public int Id { get; } = Interlocked.Increment(ref s_lastId);

        public bool MonitoringStarted { get; private set; }

        public (RegionUpdateEventArgs update, TimeSpan tictoc)? LastUpdate => null;

        public Rectangle Rect => Rectangle.Empty;

        public void StartMonitoring()
        {
            MonitoringStarted = true;
        }

        public void WaitForCallbacks()
        {
        }

        public Bitmap GetTestGrid()
        {
            return new Bitmap(1, 1);
        }

        public event EventHandler<RegionUpdateEventArgs> RegionUpdate { add { } remove { } }

        public event EventHandler<RegionDepthImageEventArgs> NewDepthImage { add { } remove { } }

        public event EventHandler Disposing;

        public void Dispose()
        {
            Disposing?.Invoke(this, System.EventArgs.Empty);
            MonitoringStarted = false;
        }
    }
}
