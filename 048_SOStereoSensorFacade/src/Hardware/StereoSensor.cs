/*
 * Wraps the native stereo sensor API behind IStereoSensor: the constructor opens and checks a
 * handle and reads the depth scale, stored as micrometers per depth gray value and handed out with
 * every depth image and monitored region. Frames reach callers either pushed through the events,
 * via native callbacks registered by StartStreaming, or pulled one at a time by the GetOne
 * methods, which pin managed arrays for the native call to fill. StartStreaming compares the
 * requested streaming state with what the sensor reports, so it can skip, start or restart
 * capture. The laser is switched on before capture starts and off after it stops, and an
 * idle-state guard is held from the first StartStreaming until StopStreaming or Dispose. Dispose
 * clears callbacks, stops capture, turns the laser off and deletes the handle, and the finalizer
 * runs the same path.
 */
using SO.StereoSensorApiWrapper;
using RaltaTor;
using System;
using System.Drawing;
using System.Linq;
using Tools;
using UnitsNet;
using Logger = SO.Logging.Logger;

namespace SO.StereoSensorFacade.Hardware
{
    public sealed class StereoSensor : IStereoSensor, IDisposable
    {
        /// <summary>
        /// Nullable so that Dispose can tell whether there is a handle to release; every other
        /// member reads it with the null-forgiving operator.
        /// </summary>
        private ApiHandle? m_apiHandle;
        /// <summary>
        /// Set once in the constructor and passed unchanged with each depth frame, region and depth
        /// image.
        /// </summary>
        private readonly float m_micrometersPerDepthGrayValue;

        /// <summary>
        /// Opens the API instance and refuses to finish construction unless the device reports
        /// itself initialized.
        /// </summary>
        public StereoSensor()
        {
            var answering_status = StereoSensorApi.Create(out m_apiHandle, default(SensorType), out _, 0);
            if( answering_status.errorCode != Error.Ok )
            {
                // If the constructor throws, the finalizer still runs on this object, and a null
                // handle makes Dispose return at once instead of touching a handle that Create
                // never produced.
                m_apiHandle = null;
            }
            Utils.ThrowIfError(answering_status);           

            var deviceUseCheck = StereoSensorApi.IsInitialized(m_apiHandle.Value, out var initialized);
            // Both a failed query and a false flag count as failure, and the handle is deleted
            // before the exception leaves.
            if (!initialized || deviceUseCheck.errorCode != Error.Ok)
            {
                StereoSensorApi.DeleteInstance(ref m_apiHandle);
                throw new StereoSensorApiException("Stereo Sensor wasn't initialized properly");
            }

            Utils.ThrowIfError(StereoSensorApi.GetDepthScale(m_apiHandle.Value, out m_micrometersPerDepthGrayValue));
            // The scale from GetDepthScale is multiplied by a million, so 0.0001 would become 100
            // gray-value micrometers.
            m_micrometersPerDepthGrayValue *= 1e6f;
        }

        //helper wrapper for readability
        private readonly record struct StreamingState(SensorSource Sources, bool IsCapturing, bool CallbacksEnabled);

        /// <summary>
        /// Queries the sensor for its active sources, whether it is capturing and whether callbacks
        /// are on, so that record equality can compare the whole state at once.
        /// </summary>
        private StreamingState GetCurrentStreamingState()
        {
            Utils.ThrowIfError(StereoSensorApi.IsSensorCapturing(m_apiHandle!.Value, out var sources, out var isCapturing));
            Utils.ThrowIfError(StereoSensorApi.IsUsingCallbackFn(m_apiHandle!.Value, out var callbacksEnabled));
            return new StreamingState(sources, isCapturing, callbacksEnabled);
        }

        private void StartCapturing(StreamingState currentState, StreamingState targetState)
        {
            // Any difference in sources, capture flag or callback flag counts, so a running
            // capture is stopped and the laser switched off before restarting with the new
            // settings.
            if (currentState.IsCapturing && targetState != currentState)
            {
                m_logger.Info("Must restart streaming due to different callback settings");
                Utils.ThrowIfError(StereoSensorApi.StopCapture(m_apiHandle!.Value));
                EnableLaser(false);
            }

            // The laser is switched on before StartCapture in every case, including a fresh start.
            EnableLaser(true);

            m_logger.Info("Start streaming");
            Utils.ThrowIfError(StereoSensorApi.StartCapture(m_apiHandle!.Value, (int)targetState.Sources, targetState.CallbacksEnabled));
        }

        /// <summary>
        /// Remembers which sources the current callback registration covers, so unchanged
        /// registrations are not rebuilt.
        /// </summary>
        private SensorSource m_sourcesWithCallback;

        private void UpdateCallbackRegistrations(StreamingState target)
        {
            // With callbacks disabled, earlier registrations are left in place and the remembered
            // sources are not changed.
            if (!target.CallbacksEnabled || target.Sources == m_sourcesWithCallback)
            {
                return;
            }

            Utils.ThrowIfError(StereoSensorApi.ClearAllCallbackFunctions(m_apiHandle!.Value));

            ImageCallback? visibleCallback = null;
            // The depth callback is always registered; the IR callback only when IR is among the
            // streamed sources.
            if ((target.Sources & SensorSource.IR) != 0)
            {
                visibleCallback = OnNewIrImage;
            }

            // The status of this call is not passed to ThrowIfError.
            _ = StereoSensorApi.AddCallbackFunctions(
                m_apiHandle!.Value,
                OnNewDepthImage,
                visibleCallback, /* callbacks for ir image */
                (ImageCallback?)null, /* callbacks for color image */
                (PointCloudCallback?)null, /* callbacks for point cloud */
                true /* enable all callbacks */);

            // Recorded only after the new registration, so the next call with the same sources
            // returns early.
            m_sourcesWithCallback = target.Sources;
        }

        private void OnNewDepthImage(ImageData depth)
        {
            m_logger.Trace("OnNewDepthImage()");
            // Hands out the native buffer pointer as it arrives, together with the
            // micrometers-per-gray-value scale.
            NewRawDepthImage?.Invoke(depth.width, depth.height, depth.data, m_micrometersPerDepthGrayValue);
        }

        private void OnNewIrImage(ImageData ir)
        {
            m_logger.Trace("OnNewIrImage()");
            NewRawCameraImage?.Invoke(ir.width, ir.height, ir.data);
        }

        /// <summary>
        /// Created by the first StartStreaming that gets past its early return, and disposed by
        /// StopStreaming and Dispose.
        /// </summary>
        private IdleStateGuard? m_disableIdleStateWhileStreaming;
        private static readonly Logger m_logger = Logger.GetLogger("SO.StereoSensorFacade");

        public void StartStreaming(bool enableCallbacks, bool enableCameraStream)
        {
            // Depth is always streamed; the camera flag only adds IR.
            SensorSource targetSources = SensorSource.Depth;
            if (enableCameraStream)
            {
                targetSources |= SensorSource.IR;
            }

            var targetState = new StreamingState(targetSources, true, enableCallbacks);
            var currentState = GetCurrentStreamingState();

            // The early return also skips creating the idle-state guard.
            if (targetState == currentState)
            {
                m_logger.Debug("Already streaming with the correct settings.");
                return;
            }

            // Capture is (re)started before callback registrations are brought in line with the
            // target state.
            StartCapturing(currentState, targetState);
            UpdateCallbackRegistrations(targetState);

            // Kept as is when a guard already exists, so repeated starts hold a single guard.
            m_disableIdleStateWhileStreaming ??= new();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~StereoSensor()
        {
            Dispose(false);
        }


        /// <summary>
        /// With disposing false (finalizer path), a failed callback clear is not raised; the
        /// capture-stop and laser statuses are not checked on either path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(m_apiHandle == null)
            {
               return;
            }

            // The guard is released first, before any native call that might throw.
            if(m_disableIdleStateWhileStreaming != null)
            {
                m_disableIdleStateWhileStreaming.Dispose();
                m_disableIdleStateWhileStreaming = null;
            }

            var clearCbStatus = StereoSensorApi.ClearAllCallbackFunctions(m_apiHandle!.Value);
            // Errors are thrown only on explicit Dispose, since an exception from a finalizer
            // would end the process.
            if (disposing)
            {
                Utils.ThrowIfError(clearCbStatus);
            }
            //API ensures there are no callback ongoing after this call returns
            var stopCapturingStatus = StereoSensorApi.StopCapture(m_apiHandle!.Value);

            var laserStatus = StereoSensorApi.EnableLaser(m_apiHandle!.Value, false);

            StereoSensorApi.DeleteInstance(ref m_apiHandle);
        }

        public float[] UnprojectPoints(float[] xyzMicrometer, bool clampToBounds)
        {
            // Input coordinates in micrometers are scaled by 1e-6, so 250000 becomes 0.25, before
            // they go to ProjectPoints.
            var uscaledPoints = xyzMicrometer.Select(x => x * 1e-6f).ToArray();
            float[] xy;
            Utils.ThrowIfError(StereoAlgorithmsApi.ProjectPoints(m_apiHandle!.Value, uscaledPoints, out xy, clampToBounds));
            return xy;
        }

        public string GetSerialNumber()
        {
            Utils.ThrowIfError(StereoSensorApi.GetSerialNumber(m_apiHandle!.Value, out var serialNumber));
            return serialNumber;
        }

        public void SetExposure(float milliSeconds)
        {
            m_logger.Info($"Setting exposure to {milliSeconds}ms");
            Utils.ThrowIfError(StereoSensorApi.SetExposureTime(m_apiHandle!.Value, milliSeconds));
        }

        public IMonitoredRegion MonitorRegion(float[] xyBoundary, Plane3D farPlane, Length volumeHeight, bool selfIntersecting)
        {
            var result = new MonitoredRegion(m_apiHandle!.Value, m_micrometersPerDepthGrayValue, xyBoundary, farPlane, volumeHeight, selfIntersecting);
            // The boundary is a flat x,y array, so 8 floats are logged as 4 points.
            m_logger.Info($"Created region monitor {result.Id} with {xyBoundary.Length / 2} boundary points " +
                          $"from far plane = {farPlane.D}mm to {volumeHeight.Millimeters}mm height.");
            // Subscribers are told about the region, with this sensor as sender, before it is
            // returned to the caller.
            NewDepthImageRegionCreated?.Invoke(this, result);
            return result;
        }

        public void StopStreaming()
        {
            // Capture is stopped and the laser switched off only when the sensor reports it is
            // capturing; callback registrations are left untouched.
            Utils.ThrowIfError(StereoSensorApi.IsSensorCapturing(m_apiHandle!.Value, out _, out var isCapturing));
            if (isCapturing)
            {
                Utils.ThrowIfError(StereoSensorApi.StopCapture(m_apiHandle!.Value));
                EnableLaser(false);
            }

            // The guard is released whether or not capture was running.
            if (m_disableIdleStateWhileStreaming != null)
            {
                m_disableIdleStateWhileStreaming.Dispose();
                m_disableIdleStateWhileStreaming = null;
            }
        }

        public void EnableLaser(bool enable)
        {

            Utils.ThrowIfError(StereoSensorApi.EnableLaser(m_apiHandle!.Value, enable));
        }

        /// <summary>
        /// Arguments are width, height, native data pointer and the micrometers-per-gray-value
        /// scale.
        /// </summary>
        public event Action<int, int, IntPtr, float>? NewRawDepthImage;
        public event Action<int, int, IntPtr>? NewRawCameraImage;
        public event EventHandler<IMonitoredRegion>? NewDepthImageRegionCreated;

        public void WaitForCallbacks()
        {
            Utils.ThrowIfError(StereoSensorApi.WaitForCallbackFunctions(m_apiHandle!.Value));
        }

        public void SaveCalibrationDataAsJson(string file)
        {
            Utils.ThrowIfError(StereoSensorApi.SaveCalibrationData(m_apiHandle!.Value, file));
        }

        public Size DepthImageSize()
        {
            Utils.ThrowIfError(StereoSensorApi.GetCurrentStreamProfile(m_apiHandle!.Value, StreamType.Depth, out var profile));
            return new Size(profile.width, profile.height);
        }

        /// <summary>
        /// With auto exposure enabled, a missing region means whole-image auto exposure, and a
        /// region without intensity uses a fixed target of 1536; when disabling, region and
        /// intensity are ignored.
        /// </summary>
        public void SetAutoExposure(bool enabled, Rectangle? imageRoi = null, int? meanIntensity = null) {
            if(enabled) {
                if(!imageRoi.HasValue) {
                    // auto exposure
                    m_logger.Info($"Enabling auto exposure.");
                    Utils.ThrowIfError(StereoSensorApi.EnableAutoExposure(m_apiHandle!.Value));
                } else if(!meanIntensity.HasValue ) {
                    // auto exposure within region, default intensity
                    m_logger.Info( $"Setting auto exposure to region {imageRoi!.Value.Left}, {imageRoi!.Value.Top}, {imageRoi!.Value.Right}, {imageRoi!.Value.Bottom}, intensity default");
                    // The API takes edges rather than size: Rectangle(610, 280, 170, 160) is sent
                    // as left 610, top 280, right 780, bottom 440.
                    Utils.ThrowIfError(StereoSensorApi.EnableAutoExposureWithROI(m_apiHandle!.Value,
                        (int)imageRoi!.Value.Left, (int)imageRoi.Value.Top, (int)imageRoi.Value.Right, (int)imageRoi.Value.Bottom,
                        1536));
                } else {
                    // auto exposure within region, given intensity
                    m_logger.Info($"Setting auto exposure to region {imageRoi!.Value.Left}, {imageRoi!.Value.Top}, {imageRoi!.Value.Right}, {imageRoi!.Value.Bottom}, intensity {meanIntensity}");
                    Utils.ThrowIfError(StereoSensorApi.EnableAutoExposureWithROI(m_apiHandle!.Value,
                        imageRoi!.Value.Left, imageRoi!.Value.Top, imageRoi!.Value.Right, imageRoi!.Value.Bottom,
                        meanIntensity.Value));
                }
            } else {
                m_logger.Info($"Disabling auto exposure to");
                Utils.ThrowIfError(StereoSensorApi.DisableAutoExposure(m_apiHandle!.Value));
            }
        }

        public (TimeSpan, Rectangle?, int?) GetExposureSettings()
        {
            Utils.ThrowIfError(StereoSensorApi.IsAutoExposureEnabled(m_apiHandle!.Value, out var isEnabled,
                out var left, out var top, out var right, out var bottom, out var intensity));
            Utils.ThrowIfError(StereoSensorApi.GetShutter(m_apiHandle!.Value, out var exposureMs));
            // The shutter value is truncated to whole milliseconds and raised to at least 1, so
            // 0.4 becomes 1 ms and 12.7 becomes 12 ms.
            var exposure = TimeSpan.FromMilliseconds(Math.Max(1, (int)exposureMs));
            if(!isEnabled) {
                return (exposure, null, null);
            } else {
                // Rebuilds the rectangle from the reported edges: width is right minus left,
                // height bottom minus top.
                return (exposure, new Rectangle(left, top, right-left, bottom-top), intensity);
            }
        }

        public (Bitmap depthImage, float scale) GetOneDepthImage()
        {
            m_logger.Trace("GetOneDepthImage()");
            Utils.ThrowIfError(StereoSensorApi.GetCurrentStreamProfile(m_apiHandle!.Value, StreamType.Depth, out var depthPofile));

            // Sized from the current depth stream profile at two bytes per pixel, so 640 by 480
            // gives 307200 values and 614400 bytes.
            ushort[] depthData = new ushort[depthPofile.width * depthPofile.height ];
            unsafe {
                fixed( void* depthPtr = depthData) {
                    var depthBuffer = new ImageData {
                        height = depthPofile.height,
                        width = depthPofile.width,
                        dataBytes = (ulong)depthData.Length * sizeof(ushort),
                        data = (IntPtr)depthPtr
                    };
                    Utils.ThrowIfError(StereoSensorApi.GetOneDepthFrame(m_apiHandle!.Value, ref depthBuffer));
                    // The bitmap is built inside the fixed block, while the array the native call
                    // filled is still pinned.
                    return (Utils.DepthImageDataToBitmap(depthBuffer), m_micrometersPerDepthGrayValue);
                }
            }
        }

        public (Bitmap color, (Bitmap depthImage, float scale)) GetOneFrameSet() {
            m_logger.Trace("GetOneFrameSet()");
            Utils.ThrowIfError(StereoSensorApi.GetCurrentStreamProfile(m_apiHandle!.Value, StreamType.Depth, out var depthProfile));
            Utils.ThrowIfError(StereoSensorApi.GetCurrentStreamProfile(m_apiHandle!.Value, StreamType.Infrared, out var irProfile));

            ushort[] depthData = new ushort[depthProfile.width * depthProfile.height];
            // IR is sized at one byte per pixel, unlike the two-byte depth values.
            byte[] irData = new byte[irProfile.width * irProfile.height];

            unsafe {
                fixed (void* depthPtr = depthData, irPtr = irData) {
                    ImageData? depthBuffer = new ImageData {
                        height = depthProfile.height,
                        width = depthProfile.width,
                        dataBytes = (ulong)depthData.Length * sizeof(ushort),
                        data = (IntPtr)depthPtr
                    };
                    ImageData? irBuffer = new ImageData {
                        height = irProfile.height,
                        width = irProfile.width,
                        dataBytes = (ulong)irData.Length,
                        data = (IntPtr)irPtr
                    };
                    // A null color buffer leaves color out of the frame set.
                    ImageData? colorBuffer = null;
                    Utils.ThrowIfError(StereoSensorApi.GetOneFrameSet(
                        m_apiHandle!.Value,
                        ref depthBuffer, ref irBuffer, ref colorBuffer));
                    // The first tuple element, named color, holds the IR bitmap.
                    Bitmap infrared = Utils.IrImageDataToBitmap(irBuffer.Value);
                    return (infrared, (Utils.DepthImageDataToBitmap(depthBuffer.Value), m_micrometersPerDepthGrayValue));
                }
            }
        }


        public (Size size, float[] points) GetOnePointCloud()
        {
            m_logger.Trace("GetOnePointCloud()");
            Utils.ThrowIfError(StereoSensorApi.GetCurrentStreamProfile(m_apiHandle!.Value, StreamType.Points, out var pointProfile));

            // Three floats per pixel, one each for x, y and z.
            float[] points = new float[3 * pointProfile.width * pointProfile.height];
            unsafe {
                fixed (void* pointsPtr = points) {
                    var pointsBuffer = new ImageData {
                        height = pointProfile.height,
                        width = pointProfile.width,
                        dataBytes = (ulong)points.Length * sizeof(float),
                        data = (IntPtr)pointsPtr
                    };
                    var depthBuffer = (ImageData?)null;
                    Utils.ThrowIfError(StereoSensorApi.GetOnePointCloud(m_apiHandle!.Value, ref pointsBuffer, ref depthBuffer, false));

                    // marking points with zero distance as -1 and scaling all other points by 1000
                    for(int i = 0; i < pointProfile.width * pointProfile.height; i++) {
                        // Only z is tested, so a point with zero z becomes (-1, -1, -1) whatever
                        // its x and y; any other point is scaled, turning (0.1, 0.2, 0.5) into
                        // (100, 200, 500).
                        if (points[3*i+2] == 0.0f) {
                            points[3 * i + 0] = -1.0f;
                            points[3 * i + 1] = -1.0f;
                            points[3 * i + 2] = -1.0f;
                        } else {
                            points[3 * i + 0] = points[3 * i + 0] * 1000f;
                            points[3 * i + 1] = points[3 * i + 1] * 1000f;
                            points[3 * i + 2] = points[3 * i + 2] * 1000f;
                        }
                    }

                    return (new Size((int)pointProfile.width, (int)pointProfile.height), points);
                }
            }
        }

        public float GetCurrentObjectDistance() {
            m_logger.Trace("GetCurrentObjectDistance()");
            // Switches the sensor to auto exposure on this region with the default intensity; the
            // setting stays in effect after this method returns.
            SetAutoExposure(true, new Rectangle(610, 280, 170, 160));
            
            // The status is passed to ThrowIfError before the measured distance is returned.
            Utils.ThrowIfError(
                StereoAlgorithmsApi.GetCurrentObjectDistance(m_apiHandle!.Value, out var objectDistance, 
                695, 360, 245, 200, 300f));
            return objectDistance;
        }
    }
}
