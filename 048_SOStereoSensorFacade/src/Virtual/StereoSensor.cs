/*
 * Implements IStereoSensor without hardware, for use where no physical sensor is attached. Setters
 * and streaming controls do nothing, and getters return fixed or zero-filled results sized from
 * DepthImageSize, which is 1280x720. MonitorRegion is the one call with side effects: it builds a
 * MonitoredRegion, logs it, and raises NewDepthImageRegionCreated before returning the region. The
 * raw image events are declared but never raised here. Dispose only sets a flag.
 */
using System;
using System.Drawing;
using SO.Logging;
using RaltaTor;
using UnitsNet;

namespace SO.StereoSensorFacade.Virtual
{
    public sealed class StereoSensor : IStereoSensor
    {
        private static readonly Logger m_logger = Logger.GetLogger( "SO_VirtualStereoSensor" );

        private bool m_disposedValue;

        public void Dispose()
        {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public float[] UnprojectPoints( float[] xyzMicrometer, bool clampToBounds )
        {
            // The input is packed x,y,z triples, and integer division drops a partial triple, so 7
            // floats give 2 points.
            int numPoints = xyzMicrometer.Length / 3;
            // Two zeroed image coordinates come back per point, so 2 points give 4 floats;
            // clampToBounds has no effect.
            return new float[2 * numPoints];
        }

        public string GetSerialNumber()
        {
            return "Virtual StereoSensor";
        }

        public void SetExposure( float milliSeconds )
        {
            
        }

        public IMonitoredRegion MonitorRegion( float[] xyBoundary, Plane3D farPlane, Length volumeHeight, bool selfIntersecting )
        {
            MonitoredRegion region = new MonitoredRegion();

            // The boundary is packed x,y pairs, so the point count is half the array length.
            m_logger.Info($"Created region monitor {region.Id} with {xyBoundary.Length / 2} boundary points from zMin = {farPlane}mm to {volumeHeight.Millimeters}mm");

            // Subscribers get the region before the caller does, and the null-conditional call
            // skips the event when nobody is subscribed.
            NewDepthImageRegionCreated?.Invoke( this, region );
            return region;
        }

        public void StartStreaming( bool enableCallbacks, bool enableCameraStream )
        {
            
        }

        public void EnableLaser( bool enable )
        {
            
        }

        public event Action< int, int, IntPtr, float > NewRawDepthImage;
        public event Action< int, int, IntPtr > NewRawCameraImage;

        public void WaitForCallbacks()
        {
            
        }

        public Size DepthImageSize()
        {
            return new Size( 1280, 720 );
        }

        public void SetAutoExposure( bool enabled, Rectangle? imageRoi, int? meanIntensity )
        {

        }

        public (TimeSpan exposure, Rectangle? imageRoi, int? meanIntensity) GetExposureSettings()
        {
            return (TimeSpan.Zero, null, null);
        }

        public (Bitmap depthImage, float scale) GetOneDepthImage()
        {
            Size size = DepthImageSize();
            // A blank bitmap at depth-image size is returned with a scale of 0.
            return (new Bitmap( size.Width, size.Height ), 0);
        }

        public (Bitmap color, (Bitmap depthImage, float scale)) GetOneFrameSet()
        {
            m_logger.Trace( "GetOneFrameSet()");

            Size size = DepthImageSize();
            return (new Bitmap( size.Width, size.Height ), ( new Bitmap( size.Width, size.Height ), 0 ));
        }

        public (Size size, float[] points) GetOnePointCloud()
        {
            m_logger.Trace( "GetOnePointCloud()" );

            Size size = DepthImageSize();
            // Three floats per pixel gives 1280 * 720 * 3 = 2,764,800 zeroed values.
            return (new Size( size.Width, size.Height ), new float[3 * size.Width * size.Height]);
        }

        public float GetCurrentObjectDistance()
        {
            return 0;
        }

        public void StopStreaming()
        {
            
        }

        public void SaveCalibrationDataAsJson( string file )
        {
            
        }

        public event EventHandler<IMonitoredRegion> NewDepthImageRegionCreated;

        private void Dispose( bool disposing )
        {
            // The flag makes repeated Dispose calls no-ops; there are no resources to release.
            if( !m_disposedValue )
            {
                m_disposedValue = true;
            }
        }
    }
}
