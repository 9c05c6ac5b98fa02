using ActivityCommon;
using MotorControl;
using SO_CardControl;
using SO_CameraWrapper;
using System;
using System.Windows.Forms;
using UnitsNet;
using UnitsNet.Units;
using Tools;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using DentInfoModul;
using MelbeRix;
using TorneLin;
using AlneVik;
using BelvoVex;
using TallaRel;
using SO.ScannerInfo;
using RaltaTor;
using IxbeLix;
using static MotorControl.MotorControllerCard;
using System.Timers;
using SO_Text;
using static SO_CameraWrapper.Camera;
using System.Runtime.InteropServices;
using SO.StereoSensorFacade;
using MultiViewRegistration;
using SO_ProjectorApiFacade;
using System.Threading;
using SO.Resources;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    public sealed partial class Scanner
    {
        public static Logger logdata = Logger.GetLogger("Data");

        /// <summary>
        /// Callback to receive tooth presentation events.
        /// </summary>
        public delegate Actions.ActionType ToothPresentationHandler(Actions.ActionEventArgs args);

        public MeasurementStatus MeasurementStatus { get; private set; }

        internal void OnMeasurementStatus(MeasurementStatus status)
        {
            MeasurementStatus = status;
            MeasurementStatusUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns one camera's fringe images into a height map, then into xyz points. It also fills
        /// one error code per pixel: 1 means valid, and other values are the codes mapped below.
        /// Returns false if either native step fails.
        /// </summary>
        private bool ExecutePMT(int cameraIndex, GenericFloatMap xyzBuffer, GenericUCharMap errorcodes,
            FlatImage imageBuffer, bool usePencilSharpening)
        {
            // Outside calibration mode, a missing main activity feature ends the process after the
            // message.
            if (!m_calibrationModeEnabled && !AvailableSoftwareFeatures.MainActivitySoftwareAccessFeature)
            {
                MessageBox.Show(s_resources.SecurityNoActivationCodesProvidedSimple, s_resources.SecurityAccessDeniedTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                System.Environment.Exit(0);
            }

            Contract.Requires(cameraIndex >= 0 && cameraIndex < m_pmts.Length);
            PmtBaseControl pmt = m_pmts[cameraIndex];
            Contract.Requires(imageBuffer != null && imageBuffer.m_imageDataPtr != null, "imageBuffer");
            Contract.Requires(xyzBuffer != null && xyzBuffer.m_mapPtr != null, "xyzBuffer");
            Contract.Requires(errorcodes != null && errorcodes.m_mapPtr != null, "errorcodes");

            var mirror_y = ActivityRegKey.bMirrorSensor;
            s_scanningLogger.Debug("Calling 'PMT->CalcHeight' with mirror_y = {0}", mirror_y ? "TRUE" : "FALSE");
            var useSharpen = usePencilSharpening && Tools.Settings.PencilScanModeEnabled;
            var filterKernelWidth = useSharpen ? ActivityRegKey.iHeightMapGaussBlurKernelSize : 0;
            var filterStandardDeviation = useSharpen ? ActivityRegKey.iHeightMapGaussBlurKernelSize : 0;
            var winnerTakesItAll = pmt.CalcHeight(imageBuffer.m_imageDataPtr, (int)imageBuffer.m_realWidth, (int)imageBuffer.m_realHeight, (int)imageBuffer.m_horizontalBinning, (int)imageBuffer.m_verticalBinning, 0, mirror_y, filterKernelWidth, filterStandardDeviation);
            if (winnerTakesItAll.pmtError.IsFailed)
            {
                s_scanningLogger.Debug("Call of 'pmt->CalcHeight' failed with error: " + winnerTakesItAll.pmtError.Description);
                return false;
            }
            ushort[] depth_map_buffer = winnerTakesItAll.heightMap;

            // Debug dump of the height map. Values of 0xE000 and above are per-pixel error codes,
            // so they are written as 0. The two-digit counter keeps successive dumps apart, for
            // example 00_dmap.pgm, 01_dmap.pgm.
            if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("SAVE_ALL_DEPTH_MAPS"))
            {
                ushort[] depth_map_buffer_copy = new ushort[imageBuffer.m_realWidth * imageBuffer.m_realHeight];
                var depthmapWidth = pmt.SizeX;
                var depthmapHeight = pmt.SizeY;
                for (int row = 0; row < depthmapHeight; row++)
                {
                    for (int column = 0; column < depthmapWidth; column++)
                    {
                        long depth_map_index = (column * imageBuffer.m_horizontalBinning) + depthmapWidth * row * imageBuffer.m_verticalBinning;
                        ushort depth = depth_map_buffer[depth_map_index] < 0xe000 ? depth_map_buffer[depth_map_index] : (ushort)0;
                        depth_map_buffer_copy[(row * depthmapWidth) + column] = (ushort)(depth);
                    }
                }
                string pmtPrefix = m_pmtCounter.ToString("00");
                ImageDumping.WriteDebugDepthMap(Path.Combine(ActivityRegKey.sServiceDir, pmtPrefix) + "_dmap" + ".pgm", (int)imageBuffer.m_realWidth, (int)imageBuffer.m_realHeight, depth_map_buffer_copy);
                m_pmtCounter++;
            }
            
            s_scanningLogger.Debug("Calling 'pmt->MakeXdt()'");
            // convert xdt_map to xyz (-1 in case of pmtError::PmtError::XdtEmpty or PmtError::XdtW)
            var winnerTakesItAllXdt = pmt.MakeXdt(depth_map_buffer, (int)imageBuffer.m_realWidth, (int)imageBuffer.m_realHeight, (int)imageBuffer.m_horizontalBinning, (int)imageBuffer.m_verticalBinning, mirror_y);
            if (winnerTakesItAllXdt.pmtError.IsFailed)
            {
                s_scanningLogger.Debug("Call of 'pmt->MakeXdt' failed with error: " + winnerTakesItAllXdt.pmtError.Description);
                return false;
            }
            float[] xdt_xyz_points = winnerTakesItAllXdt.xdt;
            // Points are stored as three floats per pixel. MakeXdt marks undefined points with x =
            // -1, and that is what the loop below tests.
            xyzBuffer.update(xyzBuffer.m_width, xyzBuffer.m_height, xyzBuffer.m_dimensions, float.NaN, xdt_xyz_points, true);
            s_scanningLogger.Debug("MakeXdt done.");
            
            var depthmapWidth_copy = pmt.SizeX;
            for (uint height = 0; height < errorcodes.m_height; height++)
            {
                for (uint width = 0; width < errorcodes.m_width; width++)
                {
                    // The error map is indexed with its own width, while the height map and the
                    // xyz buffer use the PMT width SizeX. The xyz x value sits at three times the
                    // pixel index.
                    var errorcode_index = width + (uint)(height * errorcodes.m_width);
                    var depthmap_index = width + (uint)(height * depthmapWidth_copy);

                    ushort depth_value = depth_map_buffer[depthmap_index];

                    float x = xyzBuffer.m_mapPtr[depthmap_index * 3];
                    var xyzIsDefined = (x != -1);
                    var errorcodeLowerBound = (ushort)0xE000;
                    // A pixel is valid only if its height is below the error range and its point
                    // is defined.
                    var noError = ((depth_value < errorcodeLowerBound) && xyzIsDefined);
                    if (noError)
                    {
                        errorcodes.m_mapPtr[errorcode_index] = 1;
                        continue;
                    }
                    // Heights from 0xE000 upward encode an error number, for example 0xE002 gives
                    // 2. Only 0 to 7 are known, and anything else becomes 255. A pixel with a
                    // valid height but an undefined point gives a negative number and lands here
                    // too.
                    var error_code_index = (int)(depth_value - errorcodeLowerBound);
                    if (error_code_index < 0 || error_code_index > 7)
                    {
                        errorcodes.m_mapPtr[errorcode_index] = 255;
                        continue;
                    }

                    PmtBaseControl.ErrorValues error_code = (PmtBaseControl.ErrorValues)error_code_index;
                    if (error_code == PmtBaseControl.ErrorValues.External)
                        errorcodes.m_mapPtr[errorcode_index] = 252;
                    else if (error_code == PmtBaseControl.ErrorValues.TooHigh)
                        errorcodes.m_mapPtr[errorcode_index] = 248;
                    else if (error_code == PmtBaseControl.ErrorValues.TooLow)
                        errorcodes.m_mapPtr[errorcode_index] = 249;

                    else if (error_code == PmtBaseControl.ErrorValues.MmFailure)
                        errorcodes.m_mapPtr[errorcode_index] = 243;
                    else if (error_code == PmtBaseControl.ErrorValues.Shading)
                        errorcodes.m_mapPtr[errorcode_index] = 245;
                    else if (error_code == PmtBaseControl.ErrorValues.LowContrast)
                        errorcodes.m_mapPtr[errorcode_index] = 242;
                    else if (error_code == PmtBaseControl.ErrorValues.Overflow)
                        errorcodes.m_mapPtr[errorcode_index] = 240;
                    else if (error_code == PmtBaseControl.ErrorValues.WrongSecondFilter)
                        errorcodes.m_mapPtr[errorcode_index] = 246;

                    // If the error number matched none of the codes above and the entry still
                    // holds 0, the undefined point is marked with 251.
                    if (!xyzIsDefined && errorcodes.m_mapPtr[errorcode_index] == 0)
                    {
                        errorcodes.m_mapPtr[errorcode_index] = 251;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Ends the scan with a UserAbortException when the user has asked to abort it.
        /// </summary>
        private void ThrowIfUserWantsToAbort()
        {
            if (Is3dScanningToBeAborted)
            {
                throw new ActivityControl.Exceptions.UserAbortException("3D scan aborted by the user");
            }
        }

        /// <summary>
        /// Moves the axes to the target position of the measurement.
        /// </summary>
        private void Move2Position(MeasurementInformation measInfo)
        {
            m_motorController.MoveToPositionCESW(measInfo.Target.Axis[0], measInfo.Target.Axis[1], measInfo.Target.Axis[2], measInfo.Target.Axis[3]);
        }

        /// <summary>
        /// The factor that brings the mean of the covered (non-zero) pixels to the target
        /// intensity; 1 when no pixel is covered.
        /// </summary>
        private static float ComputeIntensityCorrectionFactor(byte[] image, int width, int height, float targetIntensity)
        {
            long sum = 0;
            int count = 0;
            for (int i = 0; i < width * height; i++)
            {
                if (image[i] != 0)
                {
                    sum += image[i];
                    count++;
                }
            }
            return count == 0 || sum == 0 ? 1f : targetIntensity * count / sum;
        }

        public void MoveElevatorToPosition(double elevatorHeightInMM)
        {
            m_motorController.MoveElevatorToPosition(elevatorHeightInMM);
        }

        /// <summary>
        /// The elevator position above its null position, in mm.
        /// </summary>
        public double GetNullCorrectedElevatorPosition()
        {
            return m_motorControllerCard.GetElevatorPosition() - m_motorController.MotorInfo.getNullPos().ElevatorInMM;
        }

        /// <summary>
        /// Moves spin (key 2) and wedge (key 3), both required, with carrier and excenter kept at 0;
        /// key 4, the elevator offset, defaults to 0.
        /// </summary>
        public bool MoveTo(IDictionary<int, float> targetPos)
        {
            System.Diagnostics.Trace.Assert(targetPos.ContainsKey(2) && targetPos.ContainsKey(3)); // For Spin=2 and Wedge=3
            bool moved = m_motorController.MoveToPositionCESW(0, 0, targetPos[2], targetPos[3]);
            m_motorController.MoveElevatorToPosition(targetPos.ContainsKey(4) ? targetPos[4] : 0);
            return moved;
        }

        public void MoveElevatorFromCurrentPosition(double deltaInMM)
        {
            MoveElevatorToPosition(m_motorControllerCard.GetElevatorPosition() + deltaInMM);
        }

        /// <summary>
        /// How far the elevator can still move in the direction of the given move: to the Bottom end
        /// of its range for a positive move, to the Top end (a negative distance) otherwise.
        /// </summary>
        public double GetElevatorCurrentRemainingRangeRelative(double deltaInMM)
        {
            var range = SO.ScannerInfo.DeviceInfo.ElevatorRange;
            double position = m_motorControllerCard.GetElevatorPosition();
            return deltaInMM >= 0 ? range.Bottom - position : range.Top - position;
        }

        /// <summary>
        /// Turns the spin by the given degrees from where it stands, the wedge and the elevator
        /// too where an amount is given for them.
        /// </summary>
        public void MoveRelative(double spinDelta, double? wedgeDelta, double? elevatorDeltaInMM)
        {
            var current = m_motorController.GetCurrentPosition();
            m_motorController.MoveToPositionCESW(current.Carrier, current.ExCenter, current.Spin + spinDelta, current.Wedge + (wedgeDelta ?? 0));
            if (elevatorDeltaInMM.HasValue)
            {
                MoveElevatorFromCurrentPosition(elevatorDeltaInMM.Value);
            }
        }

        /// <summary>
        /// Takes one frame with the camera's current settings, without trigger; null if the
        /// camera delivers none.
        /// </summary>
        private FlatImage MakeOneBufferShot(Camera camera)
        {
            var imageParameter = camera.ImageParameter;
            if (!imageParameter.HasValue || !camera.Start(1) || !camera.Stop())
            {
                return null;
            }
            var data = camera.GetImages(1);
            return data == null ? null : new FlatImage(imageParameter.Value, 1, data);
        }

        /// <summary>
        /// Live view of the first camera: while captureImages stays true, each frame is handed on
        /// as an 8-bit grey bitmap (onNewImage). onFailedImage gets 1 (no camera), 2 (the camera
        /// can't run freely) or 3 (no picture) and ends the live view.
        /// </summary>
        public void gatherFreerunImages(ref bool captureImages, EventHandler onNewImage, EventHandler onFailedImage)
        {
            var camera = m_cameras?.FirstOrDefault();
            if (camera == null)
            {
                onFailedImage(this, new IntEventArgs(1));
                return;
            }
            if (!camera.SetMode(Camera.Mode.Freerun))
            {
                onFailedImage(this, new IntEventArgs(2));
                return;
            }
            while (captureImages)
            {
                var frame = MakeOneBufferShot(camera);
                if (frame == null)
                {
                    onFailedImage(this, new IntEventArgs(3));
                    return;
                }
                var bitmap = new System.Drawing.Bitmap((int)frame.m_width, (int)frame.m_height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                bitmap.Palette = m_colorPalette;
                var bits = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
                for (int row = 0; row < bitmap.Height; row++)
                {
                    Marshal.Copy(frame.m_imageDataPtr, row * bitmap.Width, bits.Scan0 + row * bits.Stride, bitmap.Width);
                }
                bitmap.UnlockBits(bits);
                onNewImage(this, new ImageEventArgs(bitmap));
            }
        }

        /// <summary>
        /// The live view of gatherFreerunImages as an asynchronous sequence of pictures; it ends when
        /// cancel is requested or the camera gives no more pictures. Pictures the reader has not
        /// taken yet are dropped for newer ones.
        /// </summary>
        public async IAsyncEnumerable<System.Drawing.Image> CaptureLoop([System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancel)
        {
            var frames = new System.Collections.Concurrent.BlockingCollection<System.Drawing.Image>(1);
            var producer = System.Threading.Tasks.Task.Run(() =>
            {
                bool capture = true;
                using (cancel.Register(() => capture = false))
                {
                    gatherFreerunImages(ref capture, (s, e) => frames.TryAdd(((ImageEventArgs)e).Image), (s, e) => capture = false);
                }
                frames.CompleteAdding();
            });
            while (true)
            {
                var frame = await System.Threading.Tasks.Task.Run(() => TakeFrameOrNull(frames, cancel));
                if (frame == null)
                {
                    break;
                }
                yield return frame;
            }
            await producer;
        }

        private static System.Drawing.Image TakeFrameOrNull(System.Collections.Concurrent.BlockingCollection<System.Drawing.Image> frames, CancellationToken cancel)
        {
            try
            {
                return frames.Take(cancel);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Funcion que se encarga de actualizar el progreso del viewer 
        /// </summary>
        public void OnViewerProgress(int inx)
        {
            if (Viewer3DControl != null)
            {
                Viewer3DControl.OnProgress(inx);
            }
        }

        /// <summary>
        /// Failed shutter, resolution, mode or trigger settings are only logged, and the caller is
        /// not told. Gain gets one retry after 200 ms.
        /// </summary>
        public void SetCameraSettings(Camera camera, int width, int height, float shutterTimeMs, float gain, Camera.Mode mode, TriggerMode triggerMode)
        {
            if (!camera.SetShutter(shutterTimeMs))
                s_cameraLogger.Error("Couldn't set camera shutter.");
            if (!camera.SetUsedCameraResolution(width, height))
                s_cameraLogger.Error("Couldn't set camera resolution.");
            if (!camera.SetMode(mode))
                s_cameraLogger.Error("Couldn't switch camera into triggered mode.");
            if (!camera.SetTriggerMode(triggerMode))
                s_cameraLogger.Error("Couldn't set interleaved trigger mode.");
            if (!camera.SetGain(gain))
            {
                s_scanningLogger.Debug("Calling setGain({0}). Trying again...", gain);
                System.Threading.Thread.Sleep(200);
                if (!camera.SetGain(gain))
                    s_scanningLogger.Debug("Calling setGain({0}). Trying again...", gain);
            }
        }

        /// <summary>
        /// Execute acquisition for a certain amount of images with the cameras in the given array.
        /// </summary>
        /// <param name="cameras">Array with cameras used for capturing.</param>
        /// <param name="numImages">Array with corresponding number of images for each camera.</param>
        /// <param name="triggerCommand">Action that performs the actual acquisition. If it fails it should return false, otherwise true.</param>
        /// <param name="logContext">Addition message for debug logging</param>
        /// <returns>List of sequences of camera images of corresponding camera. If the acquisition fails, the function returns null.</returns>
        public ActivityCommon.FlatImage[] acquireTriggeredImages(Camera[] cameras, int[] numImages, Func<bool> triggerCommand, string logContext)
        {
            // Cameras and image counts are paired by index, so both arrays must have the same
            // length.
            Trace.Assert(cameras != null && numImages != null && cameras.Length == numImages.Length && triggerCommand != null);

            bool allStartStopOkay = true;
            // Only cameras whose Start succeeded are stopped in the finally block. Stop is called
            // on each of them, even after a failure.
            var startedCameras = new List<Camera>(); // for later `Stop`, whenever `Start` fails
            try
            {
                // invoke start, which enables camera to capture images when command fire-method is invoked
                s_cameraLogger.Info("Starting all cameras for {0}", logContext);
                for (int i = 0; i < cameras.Length; ++i)
                {
                    Camera cam = cameras[i];
                    var camIndex = Array.IndexOf(m_cameras, cam);
                    if (!cam.Start(numImages[i]))
                    {
                        s_cameraLogger.Error("Couldn't start image capture of {0} images for camera {1} during {2}", numImages[i], camIndex, logContext);
                        allStartStopOkay = false;
                    }
                    else { startedCameras.Add(cam); }
                }

                // issue some command for resulting image acquisition
                if (allStartStopOkay)
                {
                    s_cameraLogger.Info("Calling trigger command for {0}", logContext);
                    allStartStopOkay = triggerCommand();
                    if (!allStartStopOkay)
                        s_cameraLogger.Error("Trigger command failed during {0}", logContext);
                }
            }
            finally // we call stop() in any case, although start() (or the trigger command) might have failed
            {
                s_cameraLogger.Info("Stopping all cameras for {0}", logContext);
                foreach (Camera cam in startedCameras)
                    if (!cam.Stop())
                    {
                        var camIndex = Array.IndexOf(m_cameras, cam);
                        s_cameraLogger.Error("Error stopping image capture for camera {0} during {1}", camIndex, logContext);
                        allStartStopOkay = false;
                        // no 'break', because we really want to call cam.Stop() for each capturing camera in 'startedCameras'
                    }
            }

            // Any start, trigger or stop failure discards the whole acquisition. Images are read
            // only after all cameras have stopped.
            if (!allStartStopOkay)
                return null;

            // retrieve images from cameras
            var bufferImages = new FlatImage[cameras.Length];
            for (int i = 0; i < cameras.Length; ++i)
            {
                var camIndex = Array.IndexOf(m_cameras, cameras[i]);
                var imageParameterOrNull = cameras[i].ImageParameter;
                if (!imageParameterOrNull.HasValue)
                {
                    s_cameraLogger.Error("Couldn't get image parameters from camera {0} during {1}", camIndex, logContext);
                    return null;
                }
                var imageParameter = imageParameterOrNull.Value;
                var imageData = cameras[i].GetImages((uint)numImages[i]);
                if (imageData == null)
                {
                    s_cameraLogger.Error("Couldn't get images from camera {0} during {1}", camIndex, logContext);
                    return null;
                }
                // the call GetImages() above internally switches camera back to "non-triggered mode" to get the images.
                bufferImages[i] = new FlatImage(imageParameter, (uint)numImages[i], imageData);
            }

            s_cameraLogger.Info("Successfully captured images for {0}", logContext);
            return bufferImages;
        }

        public void SetBinning(int horizontalBinning, int verticalBinning)
        {
            var actualResolutionNumber = "unknown resolution";

            // The label falls back to "unknown resolution" when no known type matches. Binning is
            // applied to every camera anyway.
            foreach (CameraBinning binning in CameraBinning.getTypes())
            {
                if (binning.GetHBinning() == horizontalBinning && binning.GetVBinning() == verticalBinning)
                {
                    actualResolutionNumber = binning.Type;
                    break;
                }
            }

            for (int i = 0; i < m_cameras.Length; ++i)
            {
                m_cameras[i].SetBinning((uint)horizontalBinning, (uint)verticalBinning);

                var resolution = m_cameras[i].RequestedImageResolution;
                s_cameraLogger.Info("Binning of camera {0} set to {1} horizontal / {2} vertical. Resolution type: {3}. Resolution: {4}x{5}",
                    i, horizontalBinning,
                    verticalBinning, actualResolutionNumber, resolution.Item1, resolution.Item2);
            }
        }

        /// <summary>
        /// A fringe image set is valid when none of its images is black (a camera that failed to
        /// deliver a frame).
        /// </summary>
        private static bool validateFringeImages(FlatImage images)
        {
            if (images?.m_imageDataPtr == null)
                return false;
            int size = (int)(images.m_width * images.m_height);
            int count = (int)Math.Max(1, images.m_numberOfImages);
            for (int image = 0; image < count; image++)
            {
                bool lit = false;
                for (int i = image * size; i < (image + 1) * size && i < images.m_imageDataPtr.Length && !lit; i++)
                    lit = images.m_imageDataPtr[i] > 0;
                if (!lit)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Acquire all images from a array of cameras
        /// </summary>
        /// <param name="cameras">Cameras</param>
        public FlatImage[] AcquireFringeImages(Camera[] cameras, CameraBinning binning = null)
        {
            // we try multiple times to get a set of fringe images, since e.g. camera driver has
            // sometimes show-and-tell (randomly fails with 1 frame black image) and we have to trigger the card
            // again for getting new images
            int retryCount = 5;
            bool isValid = false;

            // setup cameras, switch to triggered mode for following external image captures
            var shutterTimeMs = (float)SO.ScannerInfo.DeviceInfo.Current.getTriggerShutter();
            var gain = (float)SO.ScannerInfo.DeviceInfo.Current.getFastScanGain();
            var gainOffset = (float)SO.SensorInfo.SensorProperties.Current.getAdditionalGain();
            var targetWidth = SO.SensorInfo.SensorProperties.Current.getWidth();
            var targetHeight = SO.SensorInfo.SensorProperties.Current.getHeight();
            foreach (var camera in cameras)
                SetCameraSettings(camera, targetWidth, targetHeight, shutterTimeMs, gain + gainOffset, Camera.Mode.Triggered, TriggerMode.Interleaved);
            if (binning != null)
                SetBinning(binning.GetHBinning(), binning.GetVBinning());

            // allocate memory for captured images
            var bufferImages = new FlatImage[cameras.Length];
            do
            {
                isValid = true;

                if (!VirtualScannerEnabled)
                {
                    // Each camera captures as many frames as its PMT needs. The PMT is found by
                    // the camera's position in m_cameras.
                    int[] imageCounts = cameras.Select(cam =>
                    {
                        var index = Array.IndexOf(m_cameras, cam);
                        return m_pmts[index].RequiredImagesCount;
                    }).ToArray();
                    bufferImages = acquireTriggeredImages(cameras, imageCounts, () => m_motorControllerCard.Measurement((SO_CardControl.SO_Card.ESOC_MESTYPE)1), "fringe image acquisition");
                    isValid = (bufferImages != null);
                }
                else
                {
                    for (var i = 0; i < cameras.Length; i++)
                    {
                        var imageParameterOrNull = cameras[i].ImageParameter;
                        if (!imageParameterOrNull.HasValue)
                        {
                            s_cameraLogger.Error("Couldn't get image parameters");
                            isValid = false;
                            break;
                        }
                        var camIndex = Array.IndexOf(m_cameras, cameras[i]);
                        bufferImages[i] = VirtualScannerUtils.FindVirtualScannerPreExistingFringeImages(camIndex,
                            (uint)m_pmts[camIndex].RequiredImagesCount,
                            VirtualScannerUtils.s_acquireFringeImages_VirtualCameraLoadedFringeImageSetCounter,
                            imageParameterOrNull.Value
                            );
                    }
                    // The virtual counter advances on every attempt, so a retry loads the next
                    // stored fringe set.
                    VirtualScannerUtils.s_acquireFringeImages_VirtualCameraLoadedFringeImageSetCounter++;
                }

                // check all the images for validity. If any is invalid, do the capture loop again
                if (isValid)
                {
                    for (int i = 0; i < bufferImages.Length; ++i)
                    {
                        // Virtual images are validated only when that is enabled. One invalid
                        // camera fails the whole set, so the remaining cameras are not checked.
                        if ((!VirtualScannerEnabled || VirtualScannerUtils.VirtualScannerValidateFringeImagesEnabled()) && !validateFringeImages(bufferImages[i]))
                        {
                            var camIndex = Array.IndexOf(m_cameras, cameras[i]);
                            if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("DUMP_FRINGE_IMAGES") || Tools.Settings.SaveDebugDataForCurrentSession) // in order to enable dumping go to %PROGRAMMDATA%/SelnoTia/custom.cfg and insert "<add key="ScannerMode" value="DUMP_FRINGE_IMAGES"/>"
                            {
                                ImageDumping.DumpFringeImageSet(bufferImages[i], Tools.ActivityRegKey.sServiceDir, camIndex, m_acquireFringeImages_dumpInvalidFringeImagesCounter, "_invalid");
                                s_cameraLogger.Info("Saved invalid fringe images of camera {0} with counter {1}", camIndex, m_acquireFringeImages_dumpInvalidFringeImagesCounter);
                                m_acquireFringeImages_dumpInvalidFringeImagesCounter++;
                            }

                            s_cameraLogger.Error("Fringe images of camera {0} failed validation.", camIndex);
                            isValid = false;
                            bufferImages[i] = null;
                            break; // sequence is not repeated, so we can break here
                        }
                    }
                }

                if (!isValid)
                {
                    retryCount--;

                    // At least on 6th gen sensors we sometimes get corrupt images.
                    // we assume this has something to do with camera configuration 
                    foreach (var camera in cameras)
                    {
                        // reset camera
                        // Example error output:  brcm isp: invalid embedded data line
                        camera.SetMode(Camera.Mode.Freerun);
                        Thread.Sleep(500);
                        camera.SetMode(Camera.Mode.Triggered);
                        SetCameraSettings(camera, targetWidth, targetHeight, shutterTimeMs, gain + gainOffset, Camera.Mode.Triggered, TriggerMode.Interleaved);
                    }

                    // the light must be switched off in cases of extended contrast to prevent deep yellow light bleeding
                    m_motorControllerCard.Licht((SO_CardControl.SO_Card.ESOC_LICHT)1);

                    // let it cool off in order to prevent rapid on/off switches (effectively extending contrast as well)
                    Thread.Sleep(500);
                }
            } // ==image transmission error/black frame belirtisi check==
            while (!isValid && retryCount >= 0);
            if (retryCount < 0)
                return null;

            if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("DUMP_FRINGE_IMAGES") || Tools.Settings.SaveDebugDataForCurrentSession) // in order to enable dumping go to %PROGRAMMDATA%/SelnoTia/custom.cfg and insert "<add key="ScannerMode" value="DUMP_FRINGE_IMAGES"/>"
            {
                for (int i = 0; i < bufferImages.Length; ++i)
                {
                    var camIndex = Array.IndexOf(m_cameras, cameras[i]);
                    ImageDumping.DumpFringeImageSet(bufferImages[i], Tools.ActivityRegKey.sServiceDir, camIndex, m_acquireFringeImages_dumpFringeImagesCounter, "");
                    s_cameraLogger.Info("Saved fringe images of camera {0} with counter {1}", camIndex, m_acquireFringeImages_dumpFringeImagesCounter);
                }
                // One counter value is shared by all cameras of a set, so dumps of the same
                // capture carry the same number.
                m_acquireFringeImages_dumpFringeImagesCounter++;
            }

            return bufferImages;
        }

        /// <summary>
        /// This function takes pics with the actual camera gain without triggering light for filtering out constant noise patterns, such as from Rasberry 6th gen sensor.
        /// </summary>
        private FlatImage AcquireDarkFrame(Camera camera)
        {
            // Takes one frame with the current gain and shutter while the projector is not
            // triggered, for subtraction from colour images.
            var imageParameterOrNull = camera.ImageParameter;
            if (!imageParameterOrNull.HasValue)
            {
                s_cameraLogger.Error("Couldn't get image parameters for dark frame acquisition");
                return null;
            }

            if (VirtualScannerEnabled)
            {
                var imageParameter = imageParameterOrNull.Value;
                // With the virtual scanner, the frame is built from the camera parameters alone,
                // with a count of 1, and no capture is made.
                return new FlatImage(imageParameter.Item1, imageParameter.Item2, imageParameter.Item3, imageParameter.Item4, imageParameter.Item5, imageParameter.Item6, 1);
            }
            if (camera.SupportsSoftwareTrigger)
            {
                var fimages = acquireTriggeredImages(new[] { camera }, new[] { 1 }, () => camera.FireSoftwareTrigger(), "AcquireDarkFrame()");
                if (fimages == null)
                    return null;
                return fimages[0];
            }
            // we want a default camera state after returning
            try
            {
                var camIndex = Array.IndexOf(m_cameras, camera);
                camera.SetMode(Camera.Mode.Freerun);
                // Start(1) followed by Stop completes one capture before GetImages reads it.
                if (!camera.Start(1) || !camera.Stop())
                {
                    s_cameraLogger.Error("Getting in AcquireDarkFrame() failed for camera {0}.", camIndex);
                    return null;
                }
                var data = camera.GetImages(1);
                if (data == null)
                {
                    s_cameraLogger.Error("Call of getImages() in AcquireDarkFrame() failed for camera {0}.", camIndex);
                    return null;
                }
                return new FlatImage(imageParameterOrNull.Value, 1, data);
            }
            finally
            {
                camera.SetMode(Camera.Mode.Triggered);
            }
        }

        /// <summary>
        /// Acquire RGB images for captured 3d object (high resolution, for texture usage)
        /// </summary>
        /// <param name="cameras">Full resolution cameras</param>
        public FlatImage[] AcquireRGBTextureImages(Camera[] cameras)
        {
            var captureSettings = SO.SensorInfo.SensorProperties.Current.GetRgbImageCaptureSettings();

            // prepare the camera settings for making this breathtaking colored selfie pics
            foreach (var camera in cameras)
            {
                if (!camera.SetGain((float)captureSettings.CameraGain))
                    s_scanningLogger.Error($"Setting gain to {captureSettings.CameraGain} failed");
                if (!camera.SetShutter((float)captureSettings.CameraExposure.TotalMilliseconds))
                    s_scanningLogger.Error($"Setting exposure time to {captureSettings.CameraExposure} failed");
            }
            // Waits for the trigger shutter time after changing gain and exposure, before the RGB
            // capture starts.
            Thread.Sleep((int)SO.ScannerInfo.DeviceInfo.Current.getTriggerShutter());

            // Three frames per camera. Below they are read as consecutive red, green and blue
            // planes of pixelCount values each.
            var numImages = Enumerable.Repeat(3, cameras.Length).ToArray();

            FlatImage[] capturedImages = null;
            if (!VirtualScannerEnabled)
            {
                capturedImages = acquireTriggeredImages(cameras, numImages, () => m_motorControllerCard.triggeredRGBLED((byte)captureSettings.TimePerLed.TotalMilliseconds), "acquireRGBTextureImages()");
            }
            else
            {
                var imageList = new List<FlatImage>();
                foreach (var camera in cameras)
                {
                    var imageParameter = camera.ImageParameter;
                    if (!imageParameter.HasValue)
                    {
                        s_cameraLogger.Error("Error getting image parameters of camera {0}", Array.IndexOf(m_cameras, camera));
                        return null;
                    }
                    imageList.Add(VirtualScannerUtils.FindVirtualScannerPreExistingColorImages
                        (Array.IndexOf(m_cameras, camera), imageParameter.Value));
                }
                capturedImages = imageList.ToArray();
            }
            if (capturedImages == null)
                return null;

            for (int i = 0; i < cameras.Length; ++i)
            {
                var camera = cameras[i];
                // A new dark frame is taken per camera after the colour capture. Any failure
                // returns null for the whole set.
                var darkFrame = AcquireDarkFrame(camera);
                if (darkFrame == null)
                    return null;
                var image = capturedImages[i];
                int pixelCount = (int)(image.m_realWidth * image.m_realHeight);

                // subtracting the dark frame from the captured images
                for (int j = 0; j < pixelCount; ++j)
                {
                    short darkFrameValue = darkFrame.m_imageDataPtr[j];
                    short redValue = image.m_imageDataPtr[j];
                    short greenValue = image.m_imageDataPtr[j + pixelCount];
                    short blueValue = image.m_imageDataPtr[j + pixelCount * 2];
                    redValue -= darkFrameValue;
                    greenValue -= darkFrameValue;
                    blueValue -= darkFrameValue;

                    // clip negative values and values > 255 to 0 and 255 toregain the least amount of 8bit data back out of the 12 bit values
                    redValue = (redValue >= 0) ? ((redValue > 255) ? (short)255 : redValue) : (short)0;
                    greenValue = (greenValue >= 0) ? ((greenValue > 255) ? (short)255 : greenValue) : (short)0;
                    blueValue = (blueValue >= 0) ? ((blueValue > 255) ? (short)255 : blueValue) : (short)0;


                    image.m_imageDataPtr[j] = (byte)redValue;
                    image.m_imageDataPtr[j + pixelCount] = (byte)greenValue;
                    image.m_imageDataPtr[j + pixelCount * 2] = (byte)blueValue;
                }
                darkFrame = null;
                capturedImages[i] = image;
                if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("DUMP_RGB_IMAGES") || Tools.Settings.SaveDebugDataForCurrentSession) // in order to enable dumping go to %PROGRAMMDATA%/SelnoTia/custom.cfg and insert "<add key="ScannerMode" value="DUMP_RGB_IMAGES"/>"
                {
                    var camIndex = Array.IndexOf(m_cameras, camera);
                    ImageDumping.DumpColorImageSet(capturedImages[i], ActivityRegKey.sServiceDir, camIndex, m_countOfAcquiredRGBTextureImages, "");
                    // The counter advances per dumped camera, not per set, so each camera's dump
                    // has its own number.
                    m_countOfAcquiredRGBTextureImages++;
                }
            }
            return capturedImages;
        }
        public void SetProperties()
        {
            m_motorControllerCard.Set2DHelligkeits(Tools.ActivityRegKey.iHelligkeit2D);
            if (m_cameras != null)
                foreach (var cam in m_cameras)
                    cam.SetShutter((float)Tools.Settings.CameraShutterDelayInMicroseconds / 1000f);
        }

        public static void LoadDDDScan(string filename, ActivityCommon.GenericFloatMap xyz, ActivityCommon.GenericFloatMap conf )
        {
            s_scanningLogger.Debug("LoadDDDScan [{0}]", filename);

            PCMInterface.MeasurementInterface mi = new PCMInterface.MeasurementInterface();

            // Failure to load is reported by exception, not by return value.
            if (!mi.Load(filename))
                throw new System.Exception(String.Format("Couldn't load file '{0}'", filename));

            // The caller's maps are filled in place; nothing is returned.
            mi.CopyXYZTo(xyz);
            mi.CopyConfidenceTo(conf);

            s_scanningLogger.Info("File loaded [{0}]", filename);
        }

        /// <summary>
        /// Performs a rescan
        /// </summary>
        /// <remarks>
        /// If fixedNames is null, name of the resulting file will be based on current "relative" position. (See buildUpFileNameForNextMeasurement)
        /// </remarks>
        /// <returns>the name of the file that has been rescanned into, or null, if rescanning has failed or has been interrupted by user</returns>
        internal string[] DoRescan(ScanInfo scanInfo, int[] cameraIndices, AnalyzeFringeImagePostProcessingSettings postProcessing, string baseName, string[] fixedNames, AxesPosition axesPosition, int rescanGroup, Action<float> progress, bool loadIntoViewer, bool isCalibrating)
        {
            // Runs inside an idle-state guard so the status change is scoped to this rescan.
            using (new IdleStateGuard())
            {
                SetStatus("DSP_STATUS_RESCAN");

                // 2D-Helligkeit einstellen
                m_motorControllerCard.Set2DHelligkeits(Tools.ActivityRegKey.iHelligkeit2D);

                OnMeasurementStatus(MeasurementStatus.Active);

                if ( progress != null )
                    progress(0f);

                s_scanningLogger.Debug("Scanner::DoRescan() at current position");

                // Turn light on to get better quality of images for rescanning
                m_motorControllerCard.Licht(SO_CardControl.SO_Card.ESOC_LICHT.SOCL_LED3D);

                if (progress != null)
                    progress(0.35f);

				// If view is rotated, tell rotation to cameras
				float[] camerasRotationAngles = Axes.Rotation(axesPosition, scanInfo.ScanZPosition);

                // One output file per camera index, in the same order as cameraIndices.
                string[] outputFileNames = new string[cameraIndices.Length];

                for (int i=0; i < outputFileNames.Length; i++)
                {
					outputFileNames[i] = fixedNames != null ? fixedNames[i] : BuildUpFileNameForNextMeasurement(baseName, axesPosition, "", true, cameraIndices[i]);
                }

				SetBinning(scanInfo.BinningMode.GetHBinning(), scanInfo.BinningMode.GetVBinning());
				
				bool measurementSuccessful = false;	
				ActivityCommon.FlatImage[] imagesFringes = null;
				
				bool doPreScanCheck = false;
				bool passedCoverAndRegKeyCheck = false;

				// Repeats until a full acquisition completes with the cover closed both before and
				// after; every opening shows a dialog and restarts, with no retry limit.
				do
				{						
				    doPreScanCheck = CheckIfCoverIsOpenByCommand();

				    if (doPreScanCheck)
				    {
					    s_scanningLogger.Debug("Reached into scanner or opened door during measurement. Restarting measurement.");
					    ShowReachedIntoScannerOrDoorOpenedDuringMeasurementDialog();
				    }
				    else
				    {
						imagesFringes = AcquireFringeImages(GetCamerasByIndices(cameraIndices));
						measurementSuccessful = imagesFringes != null;

						// Check if cover opened during measurement
						if (CheckIfCoverIsOpenByCommand())
						{
							s_scanningLogger.Debug("Reached into scanner or opened door during measurement. Restarting measurement.");
							ShowReachedIntoScannerOrDoorOpenedDuringMeasurementDialog();
						}
						else
						{
							m_motorControllerCard.Licht(SO_CardControl.SO_Card.ESOC_LICHT.SOCL_OFF);
							passedCoverAndRegKeyCheck = true;
						}
				    }
				} while (!passedCoverAndRegKeyCheck);

				if (progress != null)
					progress(0.4f);


				// Every camera starts with an empty texture, used when colour texture is
				// unsupported, not requested or not acquired.
				var texturePerCamera = new ActivityCommon.FlatImage[cameraIndices.Length];
                for (int i=0; i < texturePerCamera.Length; i++)
                {
                    texturePerCamera[i] = new ActivityCommon.FlatImage();
                }

                if( measurementSuccessful && DeviceInfo.Current.isColorTextureSupported() )
                {
                    if ( scanInfo.TextureMode == TextureScanMode.Colored )
                    {
                        ActivityCommon.FlatImage[] rgbTextures = AcquireRGBTextureImages(GetCamerasByIndices(cameraIndices));
                        if ( rgbTextures != null )
                            texturePerCamera = rgbTextures;
                    }
                }


				if (progress != null)
					progress(0.55f);

                if (measurementSuccessful)
                {
                    AnalyzeFringeImagesResult[] xyzArraysSink = new AnalyzeFringeImagesResult[texturePerCamera.Length];
                    var confidencePerCamera = new List<ActivityCommon.GenericFloatMap>();

                    // -------- Image processing
                    for (int i = 0; i < imagesFringes.Length; i++  )
                    {
                        ActivityCommon.FlatImage imageFringes = imagesFringes[i];
                            
                        var result = this.AnalyzeFringeImages(cameraIndices[i], imageFringes, postProcessing);
                        measurementSuccessful = result != null;
                        if(!measurementSuccessful)
                            break;

                        if (progress != null)
                            progress(0.7f);

                        xyzArraysSink[i] = result;

                        confidencePerCamera.Add( CalculateConfidence(cameraIndices[i], imageFringes, result.XyzData) );
                    }

                    // Merging requires exactly two sensors, is skipped during calibration, and is
                    // switched on by a registry setting.
                    bool dualSensorAvailable = imagesFringes.Length == 2;
                    if (m_sensorMerger != null && !isCalibrating && dualSensorAvailable && (Tools.ActivityRegKey.UseDualSensorMerging))
                    {
						using ( var merge_trace = Tools.EtwTraceHelper.TraceBlock("SO_Merge") )
						{
							bool dump_merge = Tools.ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("SENSOR_MERGE_DEBUG"); 
							string merge_out_dir = string.Empty;
							if ( dump_merge )
							{
								Logger merge_logger = Logger.GetLogger("SO_Merge");
								
								merge_out_dir = Path.Combine(Tools.ActivityRegKey.ServiceDir.ToString(), "SO_Merge");
								try{
									Directory.CreateDirectory(merge_out_dir);
								}
								catch(Exception e){
									merge_logger.Debug("Failed to create debug output directory {0}. Debug dumping deactivated. \nFull message: {1}", merge_out_dir, e.Message);
									dump_merge = false;
								}
							}

							// Targeting the 2nd sensor by reducing the data it measured
							var source = xyzArraysSink[0].XyzData;
							var source_conf = confidencePerCamera[0];
							var target = xyzArraysSink[1].XyzData;
							var target_conf = confidencePerCamera[1];

							var survivor_mask = m_sensorMerger.ReduceSecondary( dump_merge, m_pmts[0], source, source_conf, target, target_conf );

							InvalidateConfidence(target, target_conf, survivor_mask.Map, 1);
						}
                    }

                    
                    if (measurementSuccessful)
                    {
                        for (int i = 0; i < imagesFringes.Length; i++)
                        {
                            var imageFringes = imagesFringes[i];
                            var textureSink = texturePerCamera[i];
                            var confidenceSink = confidencePerCamera[i];

                            var storeCallback = ProcessRawMeasurementData(
								cameraIndices[i],
                                new PcmFilePath(outputFileNames[i]),
                                m_teethToBeScanned,
                                ref xyzArraysSink[i].XyzData, 
                                confidenceSink,
                                new SimpleTrafo(camerasRotationAngles),
                                imageFringes,
                                textureSink, 
                                xyzArraysSink[i].PmtErrorCodes,
                                m_dentalArch, 
                                ScanObject,
                                ScanModeling.MeasurementContext.Rescan,
                                scanInfo.TextureMode,
                                scanInfo.PresentationMode,
                                rescanGroup,
                                loadIntoViewer);

                            if( storeCallback!=null )
                                storeCallback();
                        }
                    }
                }

			   
                // Null tells the caller the rescan failed; file names are returned only on
                // success.
                if ( !measurementSuccessful )
                    outputFileNames = null;

				if (progress != null)
					progress(1f);
				
				SetProperties();


				OnMeasurementStatus(MeasurementStatus.Inactive);
                SetStatus("DSP_STATUS_READY");

                s_scanningLogger.Debug("Scanner::DoRescan() DONE");
                return outputFileNames;
            }
        }		

        /// <summary>
        /// The user's rescan: from where the scanner stands (after a reference move of the axes when
        /// asked), turned by each spin angle offset in turn, every camera rescans into a file named after
        /// the base file name; the teeth of the group, when one is given, are the ones rescanned.
        /// </summary>
        /// <returns>the files rescanned into, up to the first rescan that failed</returns>
        public List<string> PerformRescan(ScanInfo scanInfo, string baseFileName, bool doReference, float[] spinAngleOffsets, SO_ScanPlanning.ToothPresentationGroup group, int rescanGroup)
        {
            if (doReference)
                Move2ReferencePositionAndThenBackToPrevious();
            if (group != null)
            {
                m_teethToBeScanned.clear();
                m_teethToBeScanned.mergeWith(group);
            }
            var postProcessing = new AnalyzeFringeImagePostProcessingSettings(true, true, true,
                SO.ApplicationSettings.Properties.Settings.Default.EnablePencilScanMode && scanInfo.TextureMode != TextureScanMode.Monochrome);
            var files = new List<string>();
            float turned = 0;
            foreach (float offset in spinAngleOffsets)
            {
                MoveRelative(offset - turned, null, null);
                turned = offset;
                string[] rescanned = DoRescan(scanInfo, Enumerable.Range(0, NumberOfCameras()).ToArray(), postProcessing, baseFileName, null,
                    m_motorController.GetCurrentPosition(), rescanGroup, null, true, false);
                if (rescanned == null)
                    break;
                files.AddRange(rescanned);
            }
            return files;
        }

		/// <summary>
		/// Counts the all the measurements that are to be taken for all positions for this strategy. (cannot pass
		/// a strategy object, as wippes are what is checked out of safearray in computeSingleMeasurement)
		/// </summary>
		/// <param name="strategyName">Name of strategy file</param>
		/// <returns>total number of measurements to be taken</returns>
		public int CountMeasurements(string strategyName )
		{
			Strategy currentStrategy = m_strategyList.GetStrategy(strategyName);
			if (currentStrategy == null)
				return 0;

			int measurementCount = 0;
			// Sums the positions of every rocker entry; an unknown strategy name yields 0.
			for (int wippeCount = 0; currentStrategy != null && wippeCount < currentStrategy.WippeList.Count; wippeCount++)
			{
				measurementCount += ((Position4Wippe)currentStrategy.WippeList[wippeCount]).Count;
			}
			return measurementCount;

		}

        public void SetStrategyInformation( StrategyInformation si, SO_ScanPlanning.ToothPresentationGroup teethToBeScanned )
		{
			// Replaces, not extends, the set of teeth to scan.
			if (si == null)
				throw new Exception("No strategy information");

			m_scanStrategyName = si.Name;
			m_teethToBeScanned.clear();
			m_teethToBeScanned.mergeWith( teethToBeScanned );
		}

        /// <summary>
        /// Moves the axes to setting which corresponds to the null position checked by the light barriers.
        /// </summary>
        /// <returns>True, if successfully moved, otherwise false</returns>
        public bool MoveRelativeToLightBarriers(double carrier, double excenter, double spin, double wedge )
        {
            if (m_motorControllerCard == null)
                return false;

            // The order carrier, excenter, spin, wedge must match what the card expects.
            double[] arg = { carrier, excenter, spin, wedge };
            return m_motorControllerCard.moveTo(arg);
        }
    }
}
