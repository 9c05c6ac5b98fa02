using SO.StereoSensorFacade.EventArgs;

using RaltaTor;

using System;
using System.Drawing;

using UnitsNet;

namespace SO.StereoSensorFacade
{
    /// <summary>
    /// Interface to a structured light stereo sensor sensor.
    /// </summary>
    public interface IStereoSensor : IDisposable
    {
        /// <summary>
        /// Convert a list of XDevice-space micrometer points in place into a list of world-space micrometer points.
        /// </summary>
        /// <param name="xyzMicrometer">A single dimensional array of any size so long as it is a multiple of 3.</param>
        /// <param name="clampToBounds">A value indicating whether points that do not land inside the frustum should 
        /// be clamped to the bounds, maintaining their relative positions, or left un-clamped.</param>
        /// <returns>A list of micrometer points in the same format.</returns>
        float[] UnprojectPoints(float[] xyzMicrometer, bool clampToBounds);

        /// <summary>
        /// Get the serial number of the sensor as a string.
        /// </summary>
        /// <returns>The serial number of the sensor as a string.</returns>
        string GetSerialNumber();

        /// <summary>
        /// Set the desired integration time for color imaging in milliseconds. Can be changed during capture.
        /// </summary>
        /// <param name="milliSeconds">Sets the integration time of 2.2 µm pixels on particular type sensor</param>
        void SetExposure(float milliSeconds);

        /// <summary>
        /// Create a <see cref="IMonitoredRegion"/> monitor a region on the cameras, in the shape of boundary, within a volume of space extruded from that boundary.
        /// </summary>
        /// <param name="xyBoundary">Boundary of the region on the camera, between 3 and 16 vertices must be supplied</param>
        /// <param name="farPlane">Ideally a plane that is infinite in the xy, so only z coordinate is required.</param>
        /// <param name="volumeHeight">Volume height to base coverage and AverageMicrometres values on</param>
        /// <param name="selfIntersecting">If true, the boundary is checked to ensure edges don't cross other edges.</param>
        /// <returns><see cref="IMonitoredRegion"/> representing a volume of space extruded from the 2d boundary on the sensor</returns>
        IMonitoredRegion MonitorRegion(float[] xyBoundary, Plane3D farPlane, Length volumeHeight, bool selfIntersecting);

        /// <summary>
        /// Start the continuous capture process.
        /// Must call StopStreaming when you finish.
        /// </summary>
        /// <param name="enableCallbacks">Register to the appropriate events after calling.</param>
        /// <param name="enableCameraStream">Receive camera images in addition to depth images. Only enable if needed.</param>
        void StartStreaming(bool enableCallbacks, bool enableCameraStream);

        /// <summary>
        /// Enable or disable the laser.
        /// </summary>
        /// <param name="enable">True to turn the laser on. False to turn the laser off.</param>
        void EnableLaser(bool enable);

        /// <summary>
        /// Event fires when a new frame including depth is produced on the depth thread.
        /// Slowest framerate should be at least 1Hz, presented as 2d data of invalid value(NAN?) and valid values between 0 and FrustumLength
        /// </summary>
        event Action<int, int, IntPtr, float> NewRawDepthImage;

        /// <summary>
        /// Event fires when a new frame including a camera image is available.
        /// Only fires if requested in StartStreaming
        /// </summary>
        event Action<int, int, IntPtr> NewRawCameraImage;

        /// <summary>
        /// Block until all callbacks complete in preparation to exit program.
        /// </summary>
        void WaitForCallbacks();

        /// <summary>
        /// Get the width and height of the depth image
        /// </summary>
        Size DepthImageSize();

        /// <summary>
        /// Enable automatic exposure control.
        /// </summary>
        /// <param name="enabled">True to enable auto exposure, false to disable.</param>
        /// <param name="imageRoi">A region of interest to control exposure, null to use the default region of interest.</param>
        /// <param name="meanIntensity">The intensity that the camera should try to achieve during auto exposure, null to take the current exposure settings.</param>
        void SetAutoExposure(bool enabled, Rectangle? imageRoi, int? meanIntensity);

        /// <summary>
        /// Get current exposure and autoexposure setting values.
        /// </summary>
        /// <returns>The current exposure and autoexposure parameters</returns>
        (TimeSpan exposure, Rectangle? imageRoi, int? meanIntensity) GetExposureSettings();

        /// <summary>
        /// Synchronously get a single depth image.
        /// </summary>
        (Bitmap depthImage, float scale) GetOneDepthImage();

        /// <summary>
        /// Synchronously get a single frame set.
        /// </summary>
        (Bitmap color, (Bitmap depthImage, float scale)) GetOneFrameSet();

        /// <summary>
        /// Synchronously capture a point cloud
        /// </summary>
        /// <returns>A point cloud.</returns>
        (Size size, float[] points) GetOnePointCloud();

        /// <summary>
        /// Returns a center weighted mean micrometers from the sensor.
        /// </summary>
        /// <returns>The measured distance in micrometers, including laser distance and disparity to depth conversion.</returns>
        float GetCurrentObjectDistance();

        /// <summary>
        /// Stop the continuous capture process
        /// </summary>
        void StopStreaming();

        /// <summary>
        /// Saves calibration data to a file.
        /// </summary>
        /// <param name="file">The path where the file should be written.</param>
        void SaveCalibrationDataAsJson(string file);

        /// <summary>
        /// Event fires when a new depth region is added
        /// </summary>
        event EventHandler<IMonitoredRegion> NewDepthImageRegionCreated;
    }
}
