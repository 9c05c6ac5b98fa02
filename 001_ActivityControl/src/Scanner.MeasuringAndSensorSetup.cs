/*
 * Holds the scan acquisition loop and the helpers that set up scanner hardware and sensor
 * calibration. MessenThread works in lockstep with an axes-movement thread through two events. It
 * waits on m_axesMovementIsFinished, grabs fringe images (and colour texture when requested), then
 * resets that event and sets m_imageGrabbingIsFinished. Each camera's Q3D record then goes into
 * the synchronized m_queue3DData for the processing thread. The device initializers return null on
 * any failure rather than throwing. The calibration helpers turn measured sphere distances and
 * cylinder heights into scale factors, and SetAbort handles lid-open aborts together with the
 * processing thread.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

using ActivityCommon;

using ActivityControl.Actions;

using AxesModul;

using MotorControl;

using PCMInterface;

using SO;
using SO.ApplicationSettings.Runtime;
using SO_CardControl;
using DalroTec;
using SO.Licensing;
using SO.Logging;
using TallaRel;
using SO_ProjectorApiFacade;
using SO.Resources;
using SO.ScannerInfo;
using SO_ScanPlanning;
using BelvoVex;
using SO.StereoSensorFacade;
using SO.Touchscreen;
using RaltaTor;

using Tools;

using Logger = SO.Logging.Logger;
using AxesPosition = Tools.AxesPosition;
using ReferenceObject = SO.ScannerInfo.ReferenceObject;

namespace ActivityControl
{
    partial class Scanner
    {
        #region Privates
        /// <summary>
        /// Acquires images and passes them on to a subsequent processing thread.
        /// </summary>
        /// <param name="baseFileName"> The full file name including the path (except that it does not provide the extension *.3d or *.AVZ). </param>
        /// <param name="scanInfo"> Scan settings such as camera, texture and binning mode. </param>
        /// <param name="toothGroupName"> If not empty, group of teeth is part of the measurement name</param>
        private void MessenThread(string baseFileName, ScanInfo scanInfo, string toothGroupName)
        {
            // Each pass of the loop below handles one axes position: wait for the move, acquire,
            // signal the axes thread, enqueue.
            s_scanningLogger.Debug("Starting MessenThread...");
            // The synchronized wrapper makes Enqueue safe against the processing thread dequeuing
            // at the same time. The log line below reads Count from the underlying queue.
            Queue myQueue = Queue.Synchronized(m_queue3DData);

            try
            {
                // The guard stays alive for the whole loop and is disposed when the try block
                // exits, including through an exception.
                using var _ = new IdleStateGuard();

                // The loop runs once per axes position until s_messungActive is cleared, for
                // example by the outer catch below.
                while (s_messungActive)
                {
                    s_scanningLogger.Debug("Function MessenThread: Waiting for signal that axes movement is finished...");
                    // The wait blocks until the axes thread reports a finished move. This event is
                    // reset only after a successful grab or in the general exception handler.
                    m_axesMovementIsFinished.WaitOne();
                    s_scanningLogger.Debug("Function MessenThread: Received signal that axes movement is finished");

                    // Measurement may have been stopped while waiting for next axes position
                    if (!s_messungActive)
                    {
                        // Stopping while blocked above skips acquisition entirely, and
                        // m_messenThreadFinished is still set after the loop.
                        s_scanningLogger.Debug("Measurement was stopped -> leaving MessenThread()");
                        break;
                    }

                    // Build list of referenced cameras
                    List<SO_CameraWrapper.Camera> cameras = new List<SO_CameraWrapper.Camera>();
                    {
                        // The cameras are copied so the single-camera crop below leaves m_cameras
                        // untouched.
                        foreach (var cam in m_cameras)
                        {
                            cameras.Add(cam);
                        }

                        // crop camera list to one camera
                        if (cameras.Count >= 2 && scanInfo.CameraMode == CameraScanMode.UseSingleCamera)
                        {
                            // Only the camera at index 1 is removed, so with two cameras the first
                            // one is scanned.
                            cameras.Remove(m_cameras[1]);
                        }
                    }

                    //Images initialisieren
                    FlatImage[] imageBuffer = null;
                    // Empty placeholders guarantee that every Q3D gets a non-null TextureBuffer
                    // when no colour texture is captured.
                    FlatImage[] textureBuffer = new FlatImage[cameras.Count];
                    for (int i = 0; i < textureBuffer.Length; i++)
                    {
                        textureBuffer[i] = new FlatImage();
                    }

                    bool success = false;
                    // The position is copied value by value, so the transform and file names for
                    // this measurement stay fixed even if m_axesPosition changes later.
                    var axesPosition = new AxesPosition(m_axesPosition.Carrier,
                                                        m_axesPosition.ExCenter,
                                                        m_axesPosition.Spin,
                                                        m_axesPosition.Wedge
                                                        );

                    s_scanningLogger.Trace("Function MessenThread: Setting up Q3D");
                    Q3D[] q3DArray = new Q3D[cameras.Count];
                    for (int i = 0; i < q3DArray.Length; i++)
                    {
                        // CameraIndex is the position in m_cameras, not in the cropped list, so
                        // names keep the hardware index. For example, with m_cameras [A, B] in
                        // single-camera mode, the list is [A] and the index is 0.
                        q3DArray[i] = new Q3D()
                        {
                            CameraIndex = (Array.IndexOf(m_cameras, cameras[i])),
                        };
                    }

                    try
                    {
                        // Hole die Winkel für die 3D-Koordinatensysteme für die späteren Messungen
                        s_scanningLogger.Debug("Function MessenThread: Getting angles from axes system");
                        // The rotation comes from the copied axes position and the optional scan Z
                        // position. All Q3D records of this pass share these parameters.
                        var parameters = Axes.Rotation(axesPosition, scanInfo.ScanZPosition);
                        if (scanInfo.ScanZPosition != null)
                        {
                            s_scanningLogger.Debug($"Normalized new scanned Measurement with z-translation of {scanInfo.ScanZPosition.Value} mm.");
                        }

                        s_scanningLogger.Debug("Function MessenThread: Finished getting angles from axes system");
                        for (int i = 0; i < q3DArray.Length; i++)
                        {
                            s_scanningLogger.Trace("Function MessenThread: Setting up Q3D->teethToBeScanned");
                            q3DArray[i].TeethToBeScanned = m_teethToBeScanned;
                            // Each Q3D gets its own SimpleTrafo instance built from the same
                            // parameters.
                            q3DArray[i].Trafo = new SimpleTrafo(parameters);
                            if (scanInfo.HolderType == HolderTypes.ImpressionHolderTilted30DegreeBackwards)
                            {
                                SO.Logging.Logger.GetClassLogger().Info("SO mini impression scan: adding trafo to undo impression holder tilt");
                                // For the tilted holder, the -30 degree tilt from
                                // GetTrafoToTiltImpressionHolder is combined with the axes
                                // transform.
                                q3DArray[i].Trafo = q3DArray[i].Trafo.getTransformed(GetTrafoToTiltImpressionHolder(-30f));
                            }
                            s_scanningLogger.Debug("Function MessenThread: Getting name for measurement");
                            // isRescan is false here, so names get the "A" marker and the strategy
                            // name rather than "Rescan".
                            q3DArray[i].Name = BuildUpFileNameForNextMeasurement(baseFileName,
                                                                                axesPosition,
                                                                                m_scanStrategyName,
                                                                                false,
                                                                                q3DArray[i].CameraIndex,
                                                                                toothGroupName);
                            s_scanningLogger.Debug("Function MessenThread: Finished getting name for measurement");
                        }

                        s_scanningLogger.Debug("Function MessenThread: Acquiring measurements...");
                        bool proceed = false;
                        // The cover is checked before the fringe images, after them and after the
                        // texture stage. Any trip shows the dialog and restarts from the fringe
                        // images. The loop leaves only once all three checks pass, whether
                        // acquisition succeeded or not.
                        do
                        {
                            if (!DeviceInfo.Current.allowReachingIntoScannerDuringMeasurement() && CheckIfCoverIsOpenByCommand())
                            {
                                s_scanningLogger.Debug("Reached into scanner or opened door during measurement. Restarting measurement.");
                                ShowReachedIntoScannerOrDoorOpenedDuringMeasurementDialog();
                            }
                            else
                            {
                                // A null return means the fringe acquisition failed.
                                imageBuffer = AcquireFringeImages(cameras.ToArray(), scanInfo.BinningMode);
                                bool fringeImagesSuccess = imageBuffer != null;
                                if (!DeviceInfo.Current.allowReachingIntoScannerDuringMeasurement() && CheckIfCoverIsOpenByCommand())
                                {
                                    s_scanningLogger.Debug("Reached into scanner or opened door during measurement. Restarting measurement.");
                                    ShowReachedIntoScannerOrDoorOpenedDuringMeasurementDialog();
                                }
                                else
                                {
                                    bool textureSuccess = true;
                                    // Colour texture is taken only if the fringes succeeded,
                                    // colour mode was requested and the device supports it. The
                                    // light is switched off before the RGB capture.
                                    if (fringeImagesSuccess && scanInfo.TextureMode == TextureScanMode.Colored && DeviceInfo.Current.isColorTextureSupported())
                                    {
                                        ((SO_CardControl.SO_Card)m_motorControllerCard).Licht(SO_Card.ESOC_LICHT.SOCL_OFF);

                                        // This replaces the empty placeholders; a null return
                                        // means texture acquisition failed.
                                        textureBuffer = AcquireRGBTextureImages(cameras.ToArray());
                                        textureSuccess = textureBuffer != null;
                                    }
                                    if (!DeviceInfo.Current.allowReachingIntoScannerDuringMeasurement() && CheckIfCoverIsOpenByCommand())
                                    {
                                        s_scanningLogger.Debug("Reached into scanner or opened door color measurement. Restarting measurement.");
                                        ShowReachedIntoScannerOrDoorOpenedDuringMeasurementDialog();
                                    }
                                    else
                                    {
                                        // The reset comes before the signal: if the axes thread
                                        // were released first, its next "movement finished" signal
                                        // could arrive before the reset and be wiped out.
                                        if (fringeImagesSuccess && textureSuccess)
                                        {
                                            success = true;

                                            s_scanningLogger.Debug("Function MessenThread: Reset axes movement finished signal now");
                                            m_axesMovementIsFinished.Reset();

                                            s_scanningLogger.Debug("Function MessenThread: Reset axes movement finished. Signaling axis movement thread to continue.");
                                            m_imageGrabbingIsFinished.Set();
                                        }


                                        // This is also reached on failure. In that case the axes
                                        // thread is not signalled and nothing is enqueued, and the
                                        // outer loop waits again.
                                        proceed = true;
                                    }

                                }
                            }
                        } while (!proceed);

                        s_scanningLogger.Debug("Function MessenThread: Acquiring measurements finished");
                    }
                    catch (SerialComException ex)
                    {
                        // A serial error releases the axes thread and then throws. The outer catch
                        // handles the new exception, which stops the measurement completely.
                        s_scanningLogger.Error($"A serial communication exception occurred in MessenThread: {ex.Message}");

                        // Den Axes-Thread entsperren, ansonsten muss der end-user die 3D-Aufnahme abbrechen.
                        m_imageGrabbingIsFinished.Set();
                        throw new soException(LogLevel.Fatal, "3DABBORT");
                    }
                    catch (Exception ex)
                    {
                        // Other errors drop only this position. The events are reset and set so
                        // the axes thread can move on, and the outer loop continues.
                        success = false;
                        s_scanningLogger.Error($"Exception occurred in MessenThread: {ex.Message}");
                        m_axesMovementIsFinished.Reset();
                        m_imageGrabbingIsFinished.Set();
                    }

                    // 3. Messungen an das Processing-Modul übergeben
                    if (success)
                    {
                        // imageBuffer.Length indexes q3DArray and textureBuffer, so
                        // AcquireFringeImages is expected to return one image per camera in the
                        // list.
                        for (int i = 0; i < imageBuffer.Length; i++)
                        {
                            q3DArray[i].FrameBuffer = imageBuffer[i];
                            q3DArray[i].TextureBuffer = textureBuffer[i];
                        }

                        // If the scanner mode contains this token (case-insensitive), the images
                        // are acquired but never queued for processing.
                        if (!Tools.SystemSettings.Instance.ScannerMode.ToUpperInvariant().Contains("ONLY_SCAN_DONT_ADD_TO_PROCESSING_QUEUE"))
                        {
                            myQueue.Enqueue(q3DArray);

                            for (int i = 0; i < imageBuffer.Length; ++i)
                            {
                                s_scanningLogger.Debug("MessenThread: Measurement {0} added to '3D-Data queue (count = {1})'...", Path.GetFileName(q3DArray[i].Name), m_queue3DData.Count.ToString());
                            }
                        }
                    }
                }

                // This is reached only when the loop ends without an exception; the catch below
                // sets the flag itself.
                m_messenThreadFinished = true;
                s_scanningLogger.Debug("MessenThread finished");
            }
            catch (Exception ex)
            {
                // Exceptions whose message equals the Abort3D resource text are not logged as
                // errors; the cleanup below runs for every exception.
                if (!ex.Message.Equals(s_resources.Abort3D))
                {
                    s_scanningLogger.Error($"Exception occurred in MessenThread (final catch handler): {ex.Message}");
                }
                ((SO_CardControl.SO_Card)m_motorControllerCard).Licht(SO_Card.ESOC_LICHT.SOCL_OFF);
                // The cleanup marks the thread finished, stops the loop flag, requests a scan
                // abort and releases a possibly waiting axes thread before touching the processing
                // thread.
                m_messenThreadFinished = true;
                s_messungActive = false;
                Is3dScanningToBeAborted = true;
                m_imageGrabbingIsFinished.Set();
                if ((m_data3dProcessingThread != null) && (m_data3dProcessingThread.IsAlive))
                {
                    m_data3dProcessingThread.Abort();
                }
            }
        }

        /// <summary>
        /// Generates a file name for the next measurement to build the file path.
        /// </summary>
        /// <param name="baseFileName"> The base file name. </param>
        /// <param name="motorAngles"> The motor angles. </param>
        /// <param name="nameOfScanStrategy"> The name of the current scan strategy. </param>
        /// <param name="isRescan"> True if is rescan. </param>
        /// <param name="cameraIndex">The index of the camera</param>
        /// <param name="toothGroupName">The tooth or missing tooth group name that is being scanned. If not empty, is included in the file name.</param>
        private static string BuildUpFileNameForNextMeasurement(string baseFileName,
                                                                AxesPosition motorAngles,
                                                                string nameOfScanStrategy,
                                                                bool isRescan,
                                                                int cameraIndex,
                                                                string toothGroupName = null)
        {
            // Example: base "C:\scans\job", no rescan, strategy "Std", no tooth group, motorized
            // wedge 12.7 and spin 90, camera 1. This gives "job_#A" + GetDateTimeID() +
            // "_Std_w12h90_1" + ScanFileExtension, placed in C:\scans.
            string outpt = Path.GetFileName(baseFileName);
            outpt += $"_#{(isRescan ? "R" : "A")}";
            outpt += GetDateTimeID() + "_";
            // A null or empty group name adds nothing, not even a separator.
            if (!string.IsNullOrEmpty(toothGroupName))
            {
                outpt += $"{toothGroupName}_";
            }
            // With neither axis 2 nor axis 3 motorized, this underscore is followed directly by
            // the camera one, e.g. "Std__1".
            outpt += (isRescan ? "Rescan" : nameOfScanStrategy) + "_";
            // Axis 3 supplies the wedge part and axis 2 the spin part. The (int) casts truncate,
            // so 12.7 becomes 12.
            if (DeviceInfo.Current.isMotorizedAxis(3))
                outpt += $"w{(int)motorAngles.Wedge}";
            if (DeviceInfo.Current.isMotorizedAxis(2))
                outpt += $"h{(int)motorAngles.Spin}";
            outpt += $"_{cameraIndex}";
            outpt += Data3D.ScanFileExtension;

            // Prepend path
            outpt = Path.Combine(Path.GetDirectoryName(baseFileName), outpt);

            return outpt;
        }
        #endregion
    }

    #region Privates
    partial class Scanner
    {
        /// <summary>
        /// Examines whether an interior 3D-sensor has been incorporated into the scanner. If so, attempts to connect to this device.
        /// </summary>
        /// <param name="deviceInfo">The device information for the current scanner.</param>
        /// <param name="activityKalibrationModeEnabled">Whether activity is in calibration mode</param>
        /// <returns>
        /// Returns the connected interior 3D-sensor device, if one was detected.
        /// If none was detected: returns null
        /// </returns>
        private IStereoSensor InitializeInterior3DSensor(DeviceInfo deviceInfo, bool activityKalibrationModeEnabled)
        {
            // Every failure path below ends in the catch and returns null, so the caller treats
            // the sensor as absent rather than aborting startup.
            s_scanningLogger.Info("Trying to connect to interior 3d sensor.");

            try
            {
                {
                    //initialize empty calibration-data structures if calibration mode is enabled.
                    //This is necessary if the device is not calibrated, and we need to recalibrate it.
                    if (DeviceInfo.Current.Interior3DSensorInfo is null || DeviceInfo.Current.Interior3DSensorInfo.CalibrationTrafo is null)
                    {
                        if (!activityKalibrationModeEnabled)
                        {
                            throw new InvalidOperationException("Missing interior 3D sensor calibration data");
                        }

                        if (deviceInfo.Interior3DSensorInfo is null)
                        {
                            deviceInfo.Interior3DSensorInfo = new Interior3DSensorInfo_t();
                        }
                        if (deviceInfo.Interior3DSensorInfo.CalibrationTrafo is null)
                        {
                            deviceInfo.Interior3DSensorInfo.CalibrationTrafo = SimpleTrafo.getIdentityTransformationMatrix();
                        }
                    }
                }
                // Waits up to 10 seconds for the connection; a timeout or connection error ends in
                // the catch below.
                var sensor = ConnectToInterior3DSensor(TimeSpan.FromSeconds(10));
                s_scanningLogger.Info("Connected to interior 3d sensor with serial number: {0}", sensor.GetSerialNumber());

                // Missing detection regions are only warned about, and the connected sensor is
                // still returned.
                if (deviceInfo.InteractionAreaDetectionRegion == null)
                {
                    s_scanningLogger.Warn("Scanner has an interior sensor but DeviceInfo is missing 'InteractionAreaDetectionRegion'");
                }
                if (deviceInfo.AnyObjectInsertedDetectionRegion == null)
                {
                    s_scanningLogger.Warn("Scanner has an interior sensor but DeviceInfo is missing 'AnyObjectInsertedDetectionRegion'");
                }
                return sensor;
            }
            catch (Exception ex)
            {
                s_scanningLogger.Error(ex, "Couldn't initialize interior 3D sensor");
                return null;
            }
        }

        /// <summary>
        /// Examines whether an interior projector has been incorporated into the scanner. If so, attempts to connect to this device.
        /// </summary>
        /// <param name="deviceInfo">The device information for the current scanner.</param>
        /// <param name="activityKalibrationModeEnabled">Whether activity is in calibration mode</param>
        /// <returns>
        /// Returns an initialized projector instance, if a projector was detected.
        /// If none was detected: returns null
        /// </returns>
        private IInteriorProjector InitializeInteriorProjector(DeviceInfo deviceInfo, bool activityKalibrationModeEnabled)
        {
            s_scanningLogger.Info("Trying to connect to interior projector.");
            try
            {
                {
                    //initialize empty calibration-data structures if calibration mode is enabled.
                    //This is necessary if the device is not calibrated, and we need to recalibrate it.
                    if (deviceInfo.InteriorProjectorInfo is null || deviceInfo.InteriorProjectorInfo.CalibrationTrafo is null)
                    {
                        if (!activityKalibrationModeEnabled)
                        {
                            throw new InvalidOperationException("Missing interior projector data");
                        }

                        if (deviceInfo.InteriorProjectorInfo is null)
                        {
                            deviceInfo.InteriorProjectorInfo = new InteriorProjectorData();
                        }
                        if (deviceInfo.InteriorProjectorInfo.CalibrationTrafo is null)
                        {
                            deviceInfo.InteriorProjectorInfo.CalibrationTrafo = SimpleTrafo.getIdentityTransformationMatrix();
                        }
                    }
                }

                // Virtual scanner mode substitutes VirtualProjector, so no projector hardware is
                // needed.
                IInteriorProjector optical_emitter = VirtualScannerEnabled ? new VirtualProjector() : (IInteriorProjector)new ProjectorApiFacade();
                s_scanningLogger.Info("Connected to interior projector with unique id: {0}", optical_emitter.ReadUniqueId());
                // The projector's Size is stored in the device info, which is non-null at this
                // point: it either already existed or was created in calibration mode above.
                deviceInfo.InteriorProjectorInfo.Resolution = optical_emitter.Size;
                return optical_emitter;
            }
            catch (Exception ex)
            {
                s_scanningLogger.Error(ex, "Couldn't initialize interior projector");
                return null;
            }
        }

        /// <summary>
        /// Discover any complex touchscreen, verify that its software is up to date, update images if necessary, restart the application if necessary
        /// </summary>
        /// <returns>A polling thread for the touchscreen, or null if the search / update failed</returns>
        private ActivityControl.UserInterfaceDevices.ComplexTouchscreen.ComplexTouchscreenPollingThread InitializeComplexTouchscreen(IList<string> availableThemes, string serialNumber = null)
        {
            // A null serial number matches the first complex touchscreen found.
            s_scanningLogger.Debug("Searching for complex touchscreen with serial number " + (serialNumber ?? "<any>"));
            try
            {
                var fc = ActivityControl.Touchscreens.ComplexTouchscreen.FindComplexTouchscreen.FindFirstComplexTouchscreen(serialNumber);
                if (fc == null)
                {
                    s_scanningLogger.Error("Scanner shold have a complex touchscreen connected but it wasn't found.");
                    return null;
                }

                // The version query waits one second; a timeout ends in the catch and yields null.
                var (application, appVersion, hardwareVersion, systemVersion, vendor) = fc.GetVersion(TimeSpan.FromSeconds(1));
                s_scanningLogger.Info($"Complex touchscreen running application {application} version app {appVersion}, hw {hardwareVersion}, sys {systemVersion}, {vendor} connected");
                // Only this exact application name is accepted; any other application makes the
                // method return null.
                if (application != "SO_TouchscreenApplication")
                {
                    s_scanningLogger.Error("Unknown application type " + application);
                    return null;
                }

                // An update is attempted only when the bundled version is newer, the hardware
                // major is listed as compatible and the base system is not older. Otherwise the
                // old application version is kept and checked below.
                if (ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.ApplicationVersion > appVersion)
                {
                    s_scanningLogger.Info($"Complex touchscreen running application version is out of date. Newest version is {ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.ApplicationVersion} for hws {string.Join(", ", ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.CompatibleHardwareMajors)}), sys {ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.SystemVersion}");
                    if (ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.CompatibleHardwareMajors.Contains((byte)hardwareVersion.Major))
                    {
                        if (systemVersion < ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.SystemVersion)
                        {
                            s_scanningLogger.Info("Complex touchscreen base system update required");
                        }
                        else
                        {
                            // appVersion is replaced by the version returned from the update, so
                            // the major check below sees the updated version.
                            appVersion = ActivityControl.UserInterfaceDevices.ComplexTouchscreen.UpdateComplexTouchscreen.UpdateApplicationSoftware(fc);
                            s_scanningLogger.Info($"Complex touchscreen running application updated to version {appVersion}");
                        }
                    }
                    else
                    {
                        s_scanningLogger.Info("Connected touchscreen can't be updated, hardware version not supported");
                    }
                }

                // Example: the bundled version is 3.2 and the touchscreen still runs 2.9. The
                // majors 2 and 3 differ, so this returns null in normal mode. In calibration mode
                // a modal warning is shown and setup continues.
                if (appVersion.Major != ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.ApplicationVersion.Major)
                {
                    if (!m_calibrationModeEnabled)
                    {
                        s_scanningLogger.Error($"The currently running complex touchscreen application version is incompatible. Compatible version: {ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.ApplicationVersion}");
                        return null;
                    }
                    else
                    {
                        MessageBox.Show($"Warning: The connected touchscreen is running v{appVersion}, but only v{ActivityControl.UserInterfaceDevices.ComplexTouchscreen.SO_TouchscreenApplicationUpdateFile.ApplicationVersion} is fully supported.{Environment.NewLine}Expect issues with the touchscreen!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // Image syncing and the restart are skipped in calibration mode.
                if (!m_calibrationModeEnabled)
                {
                    s_scanningLogger.Info("Updating images to touchscreen");
                    // If something was updated, restart the app
                    if (ActivityControl.UserInterfaceDevices.ComplexTouchscreen.UpdateComplexTouchscreen.UpdateImagesOnTouchscreen(fc, availableThemes))
                    {
                        s_scanningLogger.Info($"Images on touchscreen changed, restart required");
                        ActivityControl.UserInterfaceDevices.ComplexTouchscreen.UpdateComplexTouchscreen.RestartTouchscreenApplication(fc);
                    }
                }

                s_scanningLogger.Info("Create polling thread (not yet started)");
                // The polling thread is created but not started; starting it is left to the
                // caller.
                var ss = new ActivityControl.UserInterfaceDevices.ComplexTouchscreen.ComplexTouchscreenPollingThread(fc);
                if (!VirtualScannerEnabled)
                {
                    // The busy display is shown only on real hardware.
                    ss.ShowBusy();
                }
                return ss;
            }
            catch (Exception e)
            {
                s_scanningLogger.Error(e, "When trying to connetc to complex touchscreen");
                return null;
            }
        }

        /// <summary>
        /// Requests termination, blocks on Join until the merge thread has exited, then clears both
        /// fields so a new merger can be created. Each step tolerates null, so calling this when
        /// nothing runs does nothing.
        /// </summary>
        private void StopSensorMergeThread()
        {
            m_sensorMerger?.RequestTerminate();
            m_sensorMergeThread?.Join();
            m_sensorMerger = null;
            m_sensorMergeThread = null;
        }

        /// <summary>
        /// Position axes for sensor calibration
        /// </summary>
        private AxesPosition MoveToAxesCalibrationPosition(int i)
        {
            // i selects one entry from each table; valid values are 0 to 4. i=1 moves the carrier
            // to its standard angle, i=3 the spin, and i=4 gives the wedge as the second argument.
            // i=0 or i=2 gives 0 and 0, and any other i throws IndexOutOfRangeException.
            var pos0 = new double[] { .0, AxesModul.AxesFuncs.StdCalMotorAngle.Carrier, .0, .0, .0 };
            var pos1 = new double[] { .0, .0, .0, AxesModul.AxesFuncs.StdCalMotorAngle.Spin, .0 };
            var pos2 = new double[] { .0, .0, .0, .0, AxesModul.AxesFuncs.StdCalMotorAngle.Wedge };

            // A pending scan abort is checked before every move, so a calibration sequence stops
            // at its next position.
            if (Is3dScanningToBeAborted)
            {
                throw new soException(LogLevel.Fatal, "3DABBORT");
            }

            // A failed move throws rather than returning; on success the position is read back
            // from the controller instead of echoing the request.
            if (!m_motorController.MoveToPositionHW(pos0[i] + pos1[i], pos2[i]))
            {
                throw new MotorException("MotorPositioningError");
            }

            return m_motorController.GetCurrentPosition();
        }

        private Calibrate3DResult ComputeDistancesFor3DCalibration(int camIndex, Tuple<string, SensorFactorCalibrationDirection>[] files)
        {
            // Inputs are validated before any file is processed: a non-empty list, files that
            // exist, and a type taken from the first file.
            if (files is null || files.Length == 0)
            {
                throw new ArgumentException("Empty file list");
            }

            foreach (var file in files)
            {
                if (string.IsNullOrEmpty(file.Item1) || !File.Exists(file.Item1))
                {
                    throw new FileNotFoundException("File '" + (file.Item1 ?? "null") + "' doesn't exist");
                }
            }

            // The first file decides between the mesh and point-cloud paths. When it is a point
            // cloud, every other file must be one too, while in the mesh case later files are not
            // type-checked here.
            var isMesh = Files.IsMeshFilename(files[0].Item1);
            var isPcm = Files.IsPCMFilename(files[0].Item1);

            if (!isMesh && !isPcm)
            {
                throw new FormatException("File '" + files[0].Item1 + "' must be a point cloud or a mesh file");
            }

            foreach (var file in files)
            {
                if (isPcm && !Files.IsPCMFilename(file.Item1))
                {
                    throw new FormatException("File '" + file.Item1 + "' must be a point cloud file");
                }
            }

            // data and the running idx are passed to CalcCalibrationDistances for every file, so
            // results build up in one CalibrationData.
            CalibrationData data = new CalibrationData();
            int idx = 0;

            Mean meanX = new Mean(0, 0);
            Mean meanY = new Mean(0, 0);
            Mean meanZ = new Mean(0, 0);

            foreach (var file in files)
            {
                var path = file.Item1;

                // Values are reset for every file. A result of zero or less means nothing was
                // found and is left out of the means.
                double sphereDist = 0, cylinderHeight = 0;
                CalcCalibrationDistances(path, data, idx++, ref sphereDist, ref cylinderHeight, isPcm);

                if (sphereDist > 0)
                {
                    // Sphere distances go to the X or Y mean by the file's direction, and any
                    // other direction is ignored. Cylinder heights go to the Z mean whatever the
                    // direction.
                    switch (file.Item2)
                    {
                        case SensorFactorCalibrationDirection.DirectionX:
                            meanX.Add(sphereDist);
                            break;
                        case SensorFactorCalibrationDirection.DirectionY:
                            meanY.Add(sphereDist);
                            break;
                    }
                    s_scanningLogger.Debug("Got sphere distance for {0}: {1}", path, sphereDist);
                }
                if (cylinderHeight > 0)
                {
                    meanZ.Add(cylinderHeight);
                    s_scanningLogger.Debug("Got cylinder height for {0}: {1}", path, cylinderHeight);
                }
            }

            Calibrate3DResult result;

            // The mesh path uses only the X sphere and Z height means and stores single values.
            // The point-cloud path stores per-camera values indexed by camIndex, which must fit
            // those arrays.
            if (isMesh)
            {
                LastMeasuredBallDistance = meanX.Value();
                LastMeasuredZMeshDistance = meanZ.Value();
                result = new MeshBased3CalibrationResult(camIndex, meanX, meanZ);
            }
            else
            {
                LastMeasuredXDistance[camIndex] = meanX.Value();
                LastMeasuredYDistance[camIndex] = meanY.Value();
                LastMeasuredZDistance[camIndex] = meanZ.Value();

                result = new PointCloudBased3DCalibrationResult(camIndex, meanX, meanY, meanZ);
            }

            return result;
        }

        private static void UpdateCorrectionFrom3DCalibrationResult(ScannerCorrectionData target, ReferenceObject reference, PointCloudBased3DCalibrationResult result)
        {
            if (!result.SphereXDistance.IsValid())
            {
                throw new InvalidOperationException("Spheres not found");
            }
            if (!result.CylinderHeight.IsValid())
            {
                throw new InvalidOperationException("Cylinder not found");
            }

            // Sensors[camIndex] is written below, so the result's camera index must exist in
            // target.Sensors.
            int camIndex = result.CameraIndex;

            // The tolerance is 5 % of each reference value. Example: a half-sphere distance of
            // 10000 µm gives a 500 µm tolerance; a measured 10200 µm would set ScaleFactorX to
            // 10000/10200 ≈ 0.980.
            var tolPercent = 5;
            var tolHalfSpheresDistMicrometer = reference.HalfSpheresDistance.Micrometers * (tolPercent / 100.0);
            var tolCylinderHeightMicrometer = reference.CylinderHeight.Micrometers * (tolPercent / 100.0);

            var estDistX = result.SphereXDistance.Value();
            if (!IsValueSimilar(reference.HalfSpheresDistance.Micrometers, estDistX, tolHalfSpheresDistMicrometer))
            {
                throw new InvalidOperationException("Sphere distance calculation for x axis failed");
            }
            target.Sensors[camIndex].ScaleFactorX = reference.HalfSpheresDistance.Micrometers / estDistX;

            // Without a valid Y distance, the X distance is reused, so ScaleFactorY ends up equal
            // to ScaleFactorX.
            var estDistY = result.SphereYDistance.IsValid() ? result.SphereYDistance.Value() : estDistX;
            if (!IsValueSimilar(reference.HalfSpheresDistance.Micrometers, estDistY, tolHalfSpheresDistMicrometer))
            {
                throw new InvalidOperationException("Sphere distance calculation for y axis failed");
            }
            target.Sensors[camIndex].ScaleFactorY = reference.HalfSpheresDistance.Micrometers / estDistY;

            // The cylinder height check uses its own 5 % tolerance based on the reference height.
            var estDistZ = result.CylinderHeight.Value();
            if (!IsValueSimilar(reference.CylinderHeight.Micrometers, estDistZ, tolCylinderHeightMicrometer))
            {
                throw new InvalidOperationException("Height calculation failed");
            }
            target.Sensors[camIndex].ScaleFactorZ = reference.CylinderHeight.Micrometers / estDistZ;
            // The point-cloud path resets the mesh factor to 1, while the mesh overload below sets
            // only MeshScaleFactor and leaves the per-sensor factors unchanged.
            target.MeshScaleFactor = 1;
        }

        private static void UpdateCorrectionFrom3DCalibrationResult(ScannerCorrectionData target, ReferenceObject reference, MeshBased3CalibrationResult result)
        {
            if (!result.SphereDistance.IsValid())
            {
                throw new InvalidOperationException("Spheres not found");
            }

            var tolPercent = 5;
            // Only the sphere distance is checked here, although the mesh result also carries a Z
            // mean.
            var tolHalfSpheresDistMicrometer = reference.HalfSpheresDistance.Micrometers * (tolPercent / 100.0);

            var estDistX = result.SphereDistance.Value();
            if (!IsValueSimilar(reference.HalfSpheresDistance.Micrometers, estDistX, tolHalfSpheresDistMicrometer))
            {
                throw new InvalidOperationException("Sphere distance calculation for x axis failed");
            }
            
            // Example: reference 10000 µm and a measured 9800 µm give a MeshScaleFactor of about
            // 1.020.
            target.MeshScaleFactor = reference.HalfSpheresDistance.Micrometers / estDistX;
        }

        /// <summary>
        /// Stop the machine on opening lid
        /// </summary>
        internal void SetAbort(bool abort)
        {
            // When abort is true, the light is switched off first, even if the user later chooses
            // to continue.
            if (abort)
            {
                ((SO_CardControl.SO_Card)m_motorControllerCard).Licht(SO_Card.ESOC_LICHT.SOCL_OFF);
                // The lock serialises this check-and-ask with other users of the abort signal, so
                // two lid events cannot both prompt or both cancel.
                lock (this.Process3DDataAbortSignalLock)
                {
                    // set process3DData thread abort signal, if we are currently just scanning / capturing data
                    if (this.HandleAbortInProcessingThread && !m_process3DDataAbortSignal.IsCancellationRequested)
                    {
                        var args = CreateInterrupt3DScanDialogArgs();
                        ScanInterrupted?.Invoke(this, args);
                        // If the user declines, the method returns early and
                        // Is3dScanningToBeAborted stays unchanged, so scanning carries on.
                        // Otherwise the processing thread is cancelled and the flag is set below.
                        if (args.SelectedActionType == args.PositiveAnswer)
                        {
                            this.SetAbortProcess3DDataThreadSignal();
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }

            // With abort false, this is the only effect: the flag is cleared.
            Is3dScanningToBeAborted = abort;
        }

        /// <summary>Tilt of the impression holder about the x axis, in degrees.</summary>
        private static SimpleTrafo GetTrafoToTiltImpressionHolder(float angleInDeg)
        {
            // MessenThread calls this with -30 to undo the backward tilt of the impression holder.
            return new SimpleTrafo(1f, 0f, 0f, angleInDeg);
        }
    }
    #endregion
}
