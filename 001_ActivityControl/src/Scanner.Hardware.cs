/*
 * Gives the Scanner access to its hardware: an ordered shutdown in Dispose, access to the motor
 * controller card (dongle bytes, EEPROM sensor ID, axis positions, status LED), pause and abort
 * control for on-the-fly scanning, camera discovery and setup, and loading of PMT calibration.
 * Most members go through the shared m_motorControllerCard field and fail or do nothing when it is
 * null. Check records the card's reachability in Connected, and ReconnectScanner reads that value
 * to decide whether to rebuild the card and axes. CreateCams fills a camera array slot by slot,
 * using serial numbers to place each camera. It either returns a fully configured array or
 * releases every camera it created.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ActivityControl.Properties;
using ActivityControl.UserInterfaceDevices;
using ActivityControlNative;
using AxesModul;
using DentInfoModul;
using MotorControl;
using ScanModeling;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Runtime;
using SO.CardControl;
using SO.Licensing;
using SO.Logging;
using SO.Resources;
using SO.ScannerInfo;
using SO.SensorInfo;
using SO.StereoSensorFacade;
using SO.Utils;
using Tools;
using UnitsNet;
using SO;
using SO_CameraWrapper;
using Camera = SO_CameraWrapper.Camera;
using SO_CardControl;
using DalroTec;
using TallaRel;
using Logger = SO.Logging.Logger;


#endregion

namespace ActivityControl
{
    public sealed partial class Scanner : IDisposable
    {
        #region Events

        public event ToothPresentationHandler OnToothPresentation;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// free all camera(s) and interfaces (MIC, Imager)
        /// </summary>
        public void Dispose()
        {
            // stop miniature-view
            RuntimeSettings.Instance.IsGuiEnabled = false;
            // light off
            if (Check())
            {
                // The light and the status LED are switched only when Check confirms that the card
                // answers, because both commands go through m_motorControllerCard. Check also
                // refreshes Connected.
                TurnLightOff();
                SetStatusLED(StatusLED.Off);
            }

            Thread.Sleep(200); // minimiere Datenverlust bei sudden shut down of camera / GUI / NV-Monitor

            // The worker threads are stopped before the sensor, projector and cameras they may use
            // are released further down. Each reference is cleared so a repeated check finds
            // nothing to stop.
            if (m_keyCheckingThread != null && m_keyCheckingThread.IsAlive)
            {
                m_keyCheckingThread.Abort();
                m_keyCheckingThread = null;
            }

            if (m_data3dProcessingThread != null && m_data3dProcessingThread.IsAlive)
            {
                m_data3dProcessingThread.Abort();
                m_data3dProcessingThread = null;
            }

            // Touchscreen polling stops before the display is switched to its logo, so no poll
            // runs after the logo is shown.
            if (Touchscreen != null)
                Touchscreen.stopPolling();

            // Only a touchscreen that also implements the non-interactive display interface can
            // show the logo.
            if (Touchscreen is ITouchscreenNonInteractiveDisplay display)
                display.ShowLogo();

            // The interior 3D sensor is stopped before it is disposed. The projector below is only
            // stopped and its reference dropped, with no Dispose call.
            if (Interior3DSensor != null)
            {
                Interior3DSensor.StopStreaming();
                Interior3DSensor.Dispose();
                Interior3DSensor = null;
            }
            if (InteriorProjector != null)
            {
                InteriorProjector.StopStreaming();
                InteriorProjector = null;
            }
            // The card reference is only cleared, not disposed. After this, Check returns false
            // and SetStatusLED or GetCurrentPosition would fail on the null card.
            m_motorControllerCard = null;
            // Null camera entries are skipped, so a partly filled array from CreateCams is
            // released without error.
            if (m_cameras != null)
            {
                foreach (var camera in m_cameras)
                {
                    camera?.Dispose();
                }
                m_cameras = null;
            }

            // Closing the wait handles releases their OS resources. The null-conditional calls
            // cover handles that were never created.
            m_axesMovementIsFinished?.Close();
            m_imageGrabbingIsFinished?.Close();
            m_strategyList = null;
            Axes = null;

            // Each PMT control is disposed, with null entries skipped, and then the collection
            // reference is dropped.
            foreach (var pmtControl in m_pmts)
            {
                pmtControl?.Dispose();
            }
            m_pmts = null;
            
            //terminate processing manager and processing thread
            ProcessingManager?.terminate();

            // Sensor fusion
            StopSensorMergeThread();
         }
        // Dispose
        #endregion

        /// <summary>
        /// handle motor control card
        /// </summary>
        #region properties
        public MotorControllerCard Card
        {
            get { return m_motorControllerCard; }
        }
        #endregion

        public SO_ByteArray GetDongleBytes()
        {
            // Each call builds a new EncodedDongleOperation over the current card and returns
            // whatever ReadBytesInRange yields. No copy is kept here.
            var operation = new EncodedDongleOperation(m_motorControllerCard);
            SO_ByteArray allBytes = operation.ReadBytesInRange();
            return allBytes;
        }

        public void WriteDongleBytes(SO_ByteArray bytesToWrite, string password)
        {
            // The password is passed to the operation unchanged. Any checking of it happens inside
            // WriteBytesInRange.
            var operation = new EncodedDongleOperation(m_motorControllerCard);
            operation.WriteBytesInRange(bytesToWrite, password);
        }

        /// <summary>
        /// Returns the sensor ID read from the EEPROM.
        /// </summary>
        /// <returns>EEPROMSensorID</returns>
        public EEPROMSensorID GetEEPROMSensorID()
        {
            // Returns the cached value. It is not read again from the card, so it only reflects
            // what was loaded earlier or what WriteEEPROMSensorID stored.
            return m_eepromSensorId;
        }

        /// <summary>
        /// Write hardware (camera, MIC, extMIC) serial numbers to EEPROM
        /// </summary>
        /// <param name="sensorID"></param>
        /// <param name="password"></param>
        public void WriteEEPROMSensorID(EEPROMSensorID sensorID, string password)
        {
            // A null sensor ID is ignored silently. The cache is updated only after WriteToEEPROM
            // returns, so a write that throws leaves the previous value in place.
            if (sensorID != null)
            {
                sensorID.WriteToEEPROM(m_motorControllerCard, password);
                m_eepromSensorId = sensorID;
            }
        }

        public void SetViewer3DControl(Viewer3DControl viewer3DControl)
        {
            // The handler is detached from the old control first, so that replacing the control
            // never leaves OnRescanStarted attached twice or still listening on a discarded
            // control. The argument must not be null, because the handler is attached to it
            // unconditionally.
            if (Viewer3DControl != null)
            {
                Viewer3DControl.rescanStarted -= OnRescanStarted;
            }

            Viewer3DControl = viewer3DControl;
            Viewer3DControl.rescanStarted += OnRescanStarted;
        }

        public Viewer3D CreateViewer3D()
        {
            // Any previous viewer is closed before the new one, bound to this scanner, replaces
            // it. SetViewer3DControl then moves the rescan subscription to the new viewer's
            // control.
            Viewer3D?.Close();

            Viewer3D = new Viewer3D(this);
            SetViewer3DControl(Viewer3D.getViewer());

            return Viewer3D;
        }

        #region on-fly scanning pause/abort/unpause functions
        /// <summary>
        /// abort 3D data acquisition
        /// </summary>
        public void SetAbort()
        {
            // Sets the abort flag through the boolean overload. IsAborted reports it and
            // ClearAbort resets it.
            SetAbort(true);
        }

        public void RequestPause()
        {
            // The pause flag is set atomically first. The signal is reset afterwards, so code
            // waiting on m_unpauseScanSignal blocks until Unpause sets it again.
            Interlocked.Exchange(ref m_pauseScanningRequest, 1);

            m_unpauseScanSignal.Reset();
        }

        public void Unpause()
        {
            // This mirrors RequestPause in reverse order. The flag is cleared first and the signal
            // is set last, so released waiters already see the flag cleared.
            Interlocked.Exchange(ref m_pauseScanningRequest, 0);

            m_unpauseScanSignal.Set();
        }

        /// <summary>
        /// abort 3D data acquisition
        /// </summary>
        public void Abort(int abortWaitMS = 20000)
        {
            // Acts only while the message status category is RUNNING; otherwise nothing happens.
            // It polls every 50 ms, pumping window messages between polls so the UI thread keeps
            // responding, until the category leaves RUNNING or abortWaitMS passes. With the
            // default of 20000 ms that is about 400 polls.
            if (m_messageStatus != null && 
                m_messageStatus.Category == MessageStatus.eCategory.RUNNING)
            {
                try
                {
                    s_scanningLogger.Info("Abort...");
                    SetAbort();
                    var sw = Stopwatch.StartNew();
                    bool abortDone = false;
                    do
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                        if (m_messageStatus != null &&
                            m_messageStatus.Category != MessageStatus.eCategory.RUNNING)
                        {
                            s_scanningLogger.Info("Abort done ({0}s).", sw.Elapsed.TotalSeconds);
                            abortDone = true;
                            break;
                        }
                    } while (sw.ElapsedMilliseconds < abortWaitMS);
                    // A timeout is only logged. The caller gets no exception and no return value
                    // telling it that the abort did not finish.
                    if (!abortDone)
                    {
                        s_scanningLogger.Info("Abort failed.");
                    }
                }
                catch (Exception ex)
                {
                    s_scanningLogger.Error(ex, "Abort failed");
                }
                // ClearAbort runs after success, timeout or exception alike, so the next scan does
                // not start with the abort flag still set.
                ClearAbort();
                Application.DoEvents();
            }
        }

        public void ClearAbort()
        {
            SetAbort(false);
        }

        public bool IsAborted()
        {
            // Reports the flag that SetAbort and ClearAbort toggle through the boolean overload.
            return Is3dScanningToBeAborted;
        }
        #endregion

        /// <summary>
        /// returns the MotorController connected to this Scanner
        /// </summary>
        /// <returns></returns>
        public MotorController GetMotor()
        {
            return m_motorController;
        }

        /// <summary>
        /// returns whether all axes are connected
        /// </summary>
        /// <returns></returns>
        public (bool connected, bool ready)[] GetAxesConnectionStatus()
        {
            // Passes through the card's per-axis tuples. This requires the card to exist.
            return m_motorControllerCard.GetAxesConnectionStatus();
        }

        /// <summary>
        /// returns the current motor positions
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, float> GetCurrentPosition()
        {
            // Positions default to being relative to the motor's null position.
            return GetCurrentPosition(true);
        }

        /// <summary>
        /// returns the current motor positions
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, float> GetCurrentPosition(bool relativeToNullPosition)
        {
            // Only axes 2 and 3 are copied from the card, keyed by axis number. When relative
            // positions are asked for, axis 2 is offset by GetPos0_WH and axis 3 by GetPos0_WW.
            // For example, a raw value of 1500 with a Pos0_WH of 1000 gives 500 for key 2.
            var intPos = m_motorControllerCard.GetAxesPosition();
            var ret = new Dictionary<int, float>
            {
                [2] = (float) intPos.Axis[2],
                [3] = (float) intPos.Axis[3]
            };
            if (relativeToNullPosition)
            {
                ret[2] -= (float) m_motorController.GetPos0_WH();
                ret[3] -= (float) m_motorController.GetPos0_WW();
            }
            // Key 4 is present only on devices with a motorized elevator, so callers must check
            // for it. When relative positions are asked for, its null position in millimetres is
            // subtracted.
            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                ret[4] = (float) m_motorControllerCard.GetElevatorPosition();
                if (relativeToNullPosition)
                {
                    ret[4] -= (float) m_motorController.MotorInfo.getNullPos().ElevatorInMM;
                }
            }
            return ret;
        }

        #region camera functions
        /// <summary>
        /// get number of cameras
        /// </summary>
        /// <returns></returns>
        public int NumberOfCameras()
        {
            // Returns 0 when the camera array is null, for example after Dispose or
            // DeleteAllCameras.
            return m_cameras?.Length ?? 0;
        }

        /// <summary>
        /// get camera based on its index
        /// </summary>
        /// <returns></returns>
        public Camera GetCamera(int index)
        {
            // Returns null when there is no array at all. An index outside the array throws.
            return m_cameras?[index];
        }

        /// <summary>
        /// get cameras based on its index
        /// </summary>
        /// <returns></returns>
        public Camera[] GetCamerasByIndices(int[] indices)
        {
            // The result keeps the order of the given indices, and a repeated index gives the same
            // camera twice.
            var camList = new List<Camera>();
            foreach (var index in indices)
            {
                camList.Add(m_cameras[index]);
            }

            return camList.ToArray();
        }

        /// <summary>
        /// deletes all cameras
        /// </summary>
        /// <returns></returns>
        public void DeleteAllCameras()
        {
            // Each camera is disposed and its slot cleared before the array is dropped, so
            // NumberOfCameras returns 0 afterwards.
            if (m_cameras == null) return;
            for (int i = 0; i < m_cameras.Length; i++)
            {
                m_cameras[i].Dispose();
                m_cameras[i] = null;
            }

            m_cameras = null;
        }
        #endregion

        public static void CreateServiceAndProjectRepositoryDirectories()
        {
            //Create service directory if it does not exist
            if (!Directory.Exists(RuntimeSettings.Instance.ServiceDirectory))
            {
                // Both directories are created only when missing, so calling this repeatedly is
                // harmless.
                Directory.CreateDirectory(RuntimeSettings.Instance.ServiceDirectory);
            }

            //Create extended project directory
            var extendedPath = SO.ApplicationSettings.Properties.Settings.Default.ProjectRepositoryExtendedPath;
            if (!extendedPath.Exists)
            {
                extendedPath.Create();
            }
        }

        public static void FreeRun(bool lb)
        {
            // True shows the view returned by FreeRunView.Get() modally, and ShowDialog blocks the
            // caller until it closes. False closes the view returned by that same call.
            if (lb)
            {
                FreeRunView.Get().ShowDialog();
            }
            else
            {
                FreeRunView.Get().Close();
            }
        }
        #region misc functions
        /// <summary>
        /// Caculates the merge radius for given skip setting and 3d sensor resolution
        /// </summary>
        /// <param name="skipValue"></param>
        /// <param name="binningMode"></param>
        /// <returns></returns>
        public double GetMergeRadius(eSKIPVALUE skipValue, CameraBinningTypes binningMode)
        {
            // The radius is the lateral resolution times the factor stored for the skip value,
            // times the mean of horizontal and vertical binning. For example, a resolution of
            // 0.02, a factor of 1.5 and 2×2 binning give 0.02 × 1.5 × 2 = 0.06.
            // InitThinningSettings must have loaded m_thinningSettings first.
            double lateralResolution = SensorProperties.Current.getLateralResolution();
            double mergeRadius = lateralResolution * m_thinningSettings.MergeRadiusFactor[(int)skipValue] * (0.5 *
                                (CameraBinning.GetTypes()[(int)binningMode].GetHBinning() + CameraBinning.GetTypes()[(int)binningMode].GetVBinning()));
            return mergeRadius;
        }

        public double GetMotionTime(double[] From, double[] To)
        {
            // Without a card, -1 is returned in place of a time, so callers must treat negative
            // values as unavailable.
            if (m_motorControllerCard == null)
                return -1;
            return m_motorControllerCard.GetMotionTime(From, To);
        }
        /// <summary>
        /// Returns the dental arch of the actually scanned jaw. 
        /// In case that dentalArch is not supported, A_UPPER_JAW_BEGO is returned.
        /// </summary>
        /// <returns>DentalArch; defaults to 10 (upper jaw)</returns>
        public DentalArch GetDentalArch()
        {
            // Returns whatever SetDentalArch stored last. No check against the device is made
            // here.
            return m_dentalArch;
        }

        /// <summary>
        /// Sets the actually scanned dental arch
        /// </summary>
        /// <param name="zk"></param>
        public void SetDentalArch(DentalArch zk)
        {
            m_dentalArch = zk;
        }

        public bool Check()
        {
            bool connected;
            try
            {
                // The card counts as connected only if it exists and getVersion returns true. Any
                // exception during that call is treated as disconnected rather than passed on.
                connected = m_motorControllerCard != null && m_motorControllerCard.getVersion();
            }
            catch
            {
                connected = false;
            }

            // The result is stored in Connected, which ReconnectScanner reads to decide whether to
            // rebuild the connection.
            Connected = connected;
            return connected;
        }

        public static Camera CreateCam(uint index)
        {
            // Camera types are tried in enum order, skipping Virtual. The first type that yields a
            // camera at this device index wins.
            foreach (var camType in Enum.GetValues(typeof(Camera.CameraType)).Cast<Camera.CameraType>())
            {
                if (camType == Camera.CameraType.Virtual) continue;

                try
                {
                    var cam = Camera.TryCreate(camType, index);
                    if (cam == null)
                    {
                        s_scanningLogger.Info($"No {camType} camera found");
                        continue;
                    }
                    return cam;
                }
                catch (Exception e)
                {
                    // A failing camera type is logged and the next type is tried. Null is returned
                    // only after every type has failed or found nothing.
                    s_scanningLogger.Error(e, $"Error connecting to {camType} camera");
                }
            }

            return null;
        }

        /// <summary>
        /// Create and configure camera object
        /// </summary>
        public Camera[] CreateCams(IDictionary<string, int> serialNrToIndex)
        {
            // The loop runs until every slot holds a camera. Each new device is placed in a slot
            // by its serial number, and the loop ends either with a full array, a thrown
            // exception, or null after a configuration failure.
            s_scanningLogger.Debug("Initializing the camera(s)...");

            // With no serial map, exactly one camera is expected and it goes into slot 0.
            int numCams = serialNrToIndex?.Count ?? 1;
            var cams = new Camera[numCams];
            uint nextDeviceIndex = 0;
            while (cams.Any(cam => cam == null))
            {
                Camera cam;
                if (VirtualScannerEnabled)
                {
                    cam = Camera.Create(Camera.CameraType.Virtual, nextDeviceIndex);
                }
                else
                {
                    cam = CreateCam(nextDeviceIndex++);
                }

                // Running out of devices before every slot is filled ends the search with an
                // exception rather than a partial array.
                if (cam == null)
                {
                    throw new soException(LogLevel.Error, "NoCameraConnected");
                }

                // Slot 0 is used when the map is null or the serial number is empty. The same
                // index also selects the sensor's camera info further down.
                var camSetupIndex = 0;

                string serialNr = cam.SerialNumber;
                if (!string.IsNullOrEmpty(serialNr))
                {
                    s_scanningLogger.Info("Camera serial number: {0}", serialNr);
                    // A camera whose serial number is not in the map is skipped with a warning,
                    // and the search moves on to the next device index.
                    if (serialNrToIndex != null && !serialNrToIndex.TryGetValue(serialNr, out camSetupIndex))
                    {
                        s_scanningLogger.Warn("Unknown camera with serial number '{0}' connected. Expected one of {1}", serialNr, string.Join(", ", serialNrToIndex.Keys));
                        continue;
                    }
                }
                else if (numCams > 1)
                {
                    throw new InvalidOperationException("Error when reading camera serial number while more than one camera expected");
                }

                // Get the camera bus speed and tell the user whether it is too slow for the sensor we use
                var camBusSpeed = cam.BusSpeed;
                if (null != camBusSpeed)
                {
                    // The bus speed is given in bytes per second and is compared with the required
                    // speed of this slot's camera entry. When it is too slow, this camera and all
                    // earlier ones are released and the exception carries both speeds, truncated
                    // to whole MB/s, plus the slot index.
                    var camBusSpeedMBps = BitRate.FromBytesPerSecond((long)camBusSpeed.Value);
                    s_scanningLogger.Info($"Camera bus signaling speed: {camBusSpeedMBps.MegabytesPerSecond} MB/sec");
                    var req = SensorProperties.Current.getCameraInfo()[camSetupIndex].RequiredBusSpeed;
                    if (req > camBusSpeedMBps)
                    {
                        cam.Dispose();
                        Array.ForEach(cams, cam1 => cam1?.Dispose());
                        throw new UsbBusSpeedTooLowException((int)camBusSpeedMBps.MegabytesPerSecond, (int)req.MegabytesPerSecond, camSetupIndex);
                    }
                }

                // A false return means the sensor configuration overrode the camera's binning
                // capability. This is only logged.
                if (!SensorProperties.Current.setBinningAvailable(cam.IsBinningAvailable))
                {
                    s_scanningLogger.Debug("Binning capabilities overridden by BinningAvailable entry in sensor.xml.");
                }

                // Set camera resolution
                if (!cam.SetResolutionSetting(SensorProperties.Current.getWidth(), SensorProperties.Current.getHeight(),
                                             1, 1))
                {
                    MessageBox.Show("FATAL ERROR: Sensor resolution mismatch. (Sensor.XML)");
                    cam.Dispose();
                    Array.ForEach(cams, cam1 => cam1?.Dispose());
                    return null;
                }

                if (SensorProperties.Current.rotateCameraOutput180Degree())
                {
                    if (!cam.SetOutputImageRotatedBy180Deg(true))
                    {
                        MessageBox.Show("FATAL ERROR: Couldn't configure rotated camera output. (Sensor.XML)");
                        cam.Dispose();
                        Array.ForEach(cams, cam1 => cam1?.Dispose());
                        return null;
                    }
                }

                int triggerSource = (int)SensorProperties.Current.getTriggerSource();
                if (!cam.SetTriggerPin(triggerSource))
                {
                    MessageBox.Show("FATAL ERROR: Sensor triggerSource mismatch. (Sensor.XML)");
                    cam.Dispose();
                    Array.ForEach(cams, cam1 => cam1?.Dispose());
                    return null;
                }

                // The camera's default polarity stays in place unless the sensor settings say
                // Falling or Raising.
                var triggerPolarity = cam.DefaultTriggerPolarity;
                switch (SensorProperties.Current.getTriggerPolarity())
                {
                    case TriggerPolarity.Falling:
                        triggerPolarity = Camera.TriggerPolarity.Falling;
                        break;
                    case TriggerPolarity.Raising:
                        triggerPolarity = Camera.TriggerPolarity.Raising;
                        break;
                }

                if (!cam.SetTriggerPolarity(triggerPolarity))
                {
                    MessageBox.Show("FATAL ERROR: Sensor failed to set triggerPolarity");
                    cam.Dispose();
                    Array.ForEach(cams, cam1 => cam1?.Dispose());
                    return null;
                }

                s_scanningLogger.Debug("camera found and initialized");

                // Gain/Shutter setup for cameras with own gain/shutter controlers
                if (!(cam.SetGain(0) && cam.SetShutter((float) Math.Floor(SensorProperties.Current.getTriggerShutter()))))
                {
                    s_scanningLogger.Debug("Wrong gain/shutter value: 0/{0}", (float)Math.Floor(SensorProperties.Current.getTriggerShutter()));
                }
                // The camera is stored in its slot, which removes that slot from the loop's null
                // check.
                cams[camSetupIndex] = cam;
            }

            return cams;
        }

        /// <summary>
        /// Creates a DateTime object from ID
        /// </summary>
        /// <param name="id">ID as string</param>
        /// <returns>DateTime object</returns>
        public static DateTime GetDateTimeFromID(string id)
        {
            // The ID is read as six two-digit fields, YYMMDDhhmmss, with 2000 added to the year. A
            // wrong length, a null ID, a non-numeric field or an out-of-range value all lead to
            // DateTime(0), the minimum value.
            if (id != null && id.Length == 12)
            {
                try
                {
                    int year = 2000 + System.Convert.ToInt32(id.Substring(0, 2));
                    int month = System.Convert.ToInt32(id.Substring(2, 2));
                    int day = System.Convert.ToInt32(id.Substring(4, 2));
                    int hours = System.Convert.ToInt32(id.Substring(6, 2));
                    int minutes = System.Convert.ToInt32(id.Substring(8, 2));
                    int seconds = System.Convert.ToInt32(id.Substring(10, 2));

                    return new DateTime(year, month, day, hours, minutes, seconds);
                }
                catch
                {
                }
            }

            return new DateTime(0);
        }

        public void SendMotorParameter()
        {
            // Without a card this does nothing.
            if (m_motorControllerCard != null)
            {
                m_motorControllerCard.SendMotorParameter();
            }
        }

        // translate StatusLED type to StatusLED command
            public void SetStatusLED(StatusLED led)
        {
            // Devices without a status LED ignore the call. Each state maps to the colour
            // configured for it in the runtime settings, and unknown states fall back to the Off
            // colour.
            if (!DeviceInfo.Current.getHasStatusLED())
            {
                return;
            }

            switch (led)
            {
                case StatusLED.Off:
                    m_motorControllerCard.SetStatusLED(MapColorToStatusLEDCommand(SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedOffStateColor));
                    break;
                case StatusLED.Idle:
                    m_motorControllerCard.SetStatusLED(MapColorToStatusLEDCommand(SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedIdleStateColor));
                    break;
                case StatusLED.Busy:
                    m_motorControllerCard.SetStatusLED(MapColorToStatusLEDCommand(SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedBusyStateColor));
                    break;
                case StatusLED.Waiting:
                    m_motorControllerCard.SetStatusLED(MapColorToStatusLEDCommand(SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedWaitingStateColor));
                    break;
                default:
                    m_motorControllerCard.SetStatusLED(MapColorToStatusLEDCommand(SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedOffStateColor));
                    break;
            }
        }

        public void SetStatusLEDRaw(byte led)
        {
            // The byte goes to the card unchanged, and it is subject to the same status LED
            // presence check as SetStatusLED.
            if (!DeviceInfo.Current.getHasStatusLED())
            {
                return;
            }

            m_motorControllerCard.SetStatusLED(led);
        }

        public static byte MapColorToStatusLEDCommand(Color color)
        {
            // Each colour channel that is above zero sets one bit: red sets 128, green 64 and blue
            // 32. Intensity is ignored, so yellow (255,255,0) and orange (255,165,0) both map to
            // 192.
            byte command = 0;
            command = (byte)(command | (color.R > 0 ? 128 : 0));
            command = (byte)(command | (color.G > 0 ? 64 : 0));
            command = (byte)(command | (color.B > 0 ? 32 : 0));
            
            return command;
        }

        /// <summary>
        /// tries to reconnect to scanner
        /// </summary>
        /// <returns></returns>
        public bool ReconnectScanner()
        {
            // There is still room for improvements. For example instead of recreating every Axis instance every time the
            // scanner connection is recreated, only those axes should be recreated which where not ready. All others
            // could be reused. But this is a rare edge-case right now so just recreate all axes :)
            if ( !Connected )
            {
                // Runs only when the last Check found no connection. The card is dropped, the axes
                // model is flagged for recreation and released, and initialization runs again with
                // an empty list. The method returns Connected as it stands afterwards.
                m_motorControllerCard = null;
                if ( Axes != null )
                {
                    Axes.RecreateAxesModelOnNextUse();
                    Axes = null;
                }
                InitializeAll(new List<string>());
            }               

            return Connected;
        }

        public void InitThinningSettings() {
            // Replaces the thinning settings that GetMergeRadius indexes by skip value.
            m_thinningSettings = ThinningSettings.load();
        }

        public static PmtBaseControl CreatePmtBaseControl(int cameraIndex, string path, int width, int height)
        {

            // A missing calibration directory is logged and then raised as FileNotFoundException
            // before any PMT object is created.
            if (!Directory.Exists(path))
            {
                string error = $"Failed to load calibration data from path {path}. The path does not exist.";
                s_scanningLogger.Debug(error);
                throw new FileNotFoundException(error);
            }

            s_scanningLogger.Debug($"Loading PMT calibration data from {path}");
            var pmt = PmtBaseControl.Create(path);
            s_scanningLogger.Debug($"PMT version: {pmt.VersionNumber}");
            // Messages from the PMT go to a logger named after the camera index, so output from
            // several cameras stays separate.
            pmt.SetPrintFunc(message =>
                Logger.GetLogger($"Pmt cam: {cameraIndex}").Debug(message));
            pmt.SetSize((short)width, (short)height);

            // A failed calibration load throws an IOException that carries the result's
            // description. Provisional calibration runs only after a successful load.
            var result = pmt.LoadCalibrationData();
            if (result.IsFailed)
                throw new System.IO.IOException("Failed to load calibration data: " + result.Description);
            pmt.ProvisionalCalibration();

            // The evaluated coordinates at the corners and at the centre are written only to the
            // debug log. Nothing is checked against them.
            var xyz = pmt.EvaluateXyz(0, 0);
            s_scanningLogger.Debug($"PMT middle front left: {xyz.Item1}, {xyz.Item2}, {xyz.Item3}");
            xyz = pmt.EvaluateXyz((short)width, 0);
            s_scanningLogger.Debug($"PMT middle front right: {xyz.Item1}, {xyz.Item2}, {xyz.Item3}");
            xyz = pmt.EvaluateXyz((short)(width - 1), (short)(height - 1));
            s_scanningLogger.Debug($"PMT middle back right: {xyz.Item1}, {xyz.Item2}, {xyz.Item3}");
            xyz = pmt.EvaluateXyz((short)0, (short)(height - 1));
            s_scanningLogger.Debug($"PMT middle back left: {xyz.Item1}, {xyz.Item2}, {xyz.Item3}");
            xyz = pmt.EvaluateXyz((short)(width / 2), (short)(height / 2));
            s_scanningLogger.Debug($"PMT middle center: {xyz.Item1}, {xyz.Item2}, {xyz.Item3}");
            // AMaximum and the erosion radius are applied only when the device values are
            // positive. Zero or negative values leave the PMT's own defaults in place.
            if (DeviceInfo.Current.getAMaximunForPMT() > 0)
            {
                float amax = (float)DeviceInfo.Current.getAMaximunForPMT();
                s_scanningLogger.Debug($"Using AMaximum: {amax} for PMT");
                pmt.AMaximum = amax;
            }

            if (DeviceInfo.Current.getMMErrorErosionRadiusForPMT() > 0)
            {
                int radius = DeviceInfo.Current.getMMErrorErosionRadiusForPMT();
                s_scanningLogger.Debug($"Using erosion radius: {radius} for PMT MM Error");
                pmt.MMErosionRadius = radius;
            }

            return pmt;
        }
        #endregion
    }
}
