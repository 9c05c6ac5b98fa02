/*
 * Manages the scanner's hardware for this class: finding and configuring cameras, reading and
 * writing the device EEPROM, reading axis positions, driving the status LED, loading PMT
 * calibration, and shutting everything down. Most methods act on the card handle in ourCard, so
 * they depend on it having been created, and Check, ReconnectScanner and Dispose change whether it
 * is present. Cameras are built by CreateCams, which calls CreateCam once per bus index and places
 * each camera in a slot chosen by its serial number. Other methods read m_Cameras until
 * DeleteAllCameras or Dispose releases it. Dispose switches off the light and LED while the card
 * is still present, and only then stops threads, sensors and cameras and drops the card.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using SO.StereoSensorFacade;
using Tools;
using System.Threading;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using CommandSettingsModul;
using MelbeRix.PropertyUtils;
using MelbeRix.LambdaUtils;
using PCMInterface;
using UnitsNet;

namespace ActivityControl
{
	public partial class TalreTor : IDisposable
    {
        #region AllMembers

        /// <summary>
        /// Tears down in a fixed order: GUI off, then logo, light and LED (only if Check reports a
        /// connection, since these need ourCard), then a 200 ms pause, then background threads,
        /// touchscreen polling, 3D sensor and projector, card, cameras, wait handles, PMTs,
        /// processing manager and merge thread.
        /// </summary>
        public void Dispose()
        {
            Tools.Settings.IsGuiEnabled = false;

            // Check also refreshes m_scannerConnected, so a scanner that was unplugged skips the
            // light and LED commands here instead of sending them to a missing card.
            if (this.Check())
            {
                if (m_Touchscreen as Touchscreen != null)
                    (m_Touchscreen as Touchscreen).showLogo();

                TurnLightOff();

                SetStatusLED(StatusLED.Off);
            }

			Thread.Sleep(200);

			if (myKeyCheckingThread != null && myKeyCheckingThread.IsAlive)
            {
				myKeyCheckingThread.Abort();
				myKeyCheckingThread = null;
			}
			
            if (our3DDataProcessingThread != null && our3DDataProcessingThread.IsAlive)
            {
                our3DDataProcessingThread.Abort();
                our3DDataProcessingThread = null;
            }

            if (m_Touchscreen != null)
                m_Touchscreen.stopPolling();
         
            if (m_interior3DSensor != null)
            {
                m_interior3DSensor.StopStreaming();
                m_interior3DSensor.Dispose();
                m_interior3DSensor = null;
            }
        
            if (m_interiorProjector != null)
            {
                m_interiorProjector.StopStreaming();
                m_interiorProjector = null;
            }

            // The card reference is dropped before DeleteCams, so nothing after this point may
            // send commands to the hardware card.
            ourCard = null;
      
            DeleteCams();

            //Shutdown all Events
            if (ourAxesMovementIsFinished != null)
                ourAxesMovementIsFinished.Close();
            if (ourImageGrabbingIsFinished != null)
                ourImageGrabbingIsFinished.Close();           
            m_StrategyList = null;
            m_fun = null;

            // Null entries are skipped, and the list itself is released afterwards, so calling
            // Dispose a second time would fail at this loop.
            foreach (var pmt in m_pmts)
            {
                if (pmt != null)
                    pmt.Dispose();
            }
            m_pmts = null;

            if (ourProcessingManager != null)
            {
                ourProcessingManager.terminate();
            }

            StopSensorMergeThread();
        }
        #endregion

        #region NonStaticMembers

		public event ToothPresentationHandler OnToothPresentation;

        /// <summary>
        /// Returns null when no feature set has been loaded, not an empty array.
        /// </summary>
        public IxbeLix.ActivityFeature[] SoftwareFeatures
        {
            get { return (ourAvailableFeatures == null) ? null : ourAvailableFeatures.Features; }
        }

        #region Get Methods

        public Thread OurScanningThread()
        {
            return ourScanningThread;
        }

        /// <summary>
        /// Reads the configured EEPROM byte range by wrapping the card in an encoded dongle
        /// operation and using it through its EEPROM_Operation view; ourCard must be set.
        /// </summary>
        public DalroTec.SO_ByteArray GetDongleBytes()
        {
            var encOp = new SO_CardControl.EncodedDongleOperation(ourCard);
            var op = encOp as SO_CardControl.EEPROM_Operation;

            return op.ReadBytesInRange();
        }

        /// <summary>
        /// Same wrapping as GetDongleBytes, but through the authenticated view, so the password is
        /// passed to the write.
        /// </summary>
        public void WriteDongleBytes(DalroTec.SO_ByteArray bytesToWrite, string password)
        {
            var encOp = new SO_CardControl.EncodedDongleOperation(ourCard);
            var op = encOp as SO_CardControl.AuthenticatedEEPROM_Operation;

            op.WriteBytesInRange(bytesToWrite, password);
        }

        public EEPROMSensorID GetEEPROMSensorID()
        {
            return myEEPROMSensorID;
        }

        /// <summary>
        /// Writes the sensor id to the EEPROM of the device.
        /// </summary>
        /// <param name = "sensorID">The ID to write</param>
        /// <param name = "password">The password to write the EEPROM data</param>
        public void WriteEEPROMSensorID(EEPROMSensorID sensorID, string password)
        {
            // A null ID is silently ignored, and the cached myEEPROMSensorID is replaced only
            // after WriteToEEPROM returns without throwing, so the cache never holds an ID whose
            // write failed.
            if (sensorID != null)
            {
                sensorID.WriteToEEPROM(ourCard, password);
                myEEPROMSensorID = sensorID;
            }
        }

        /// <summary>
        /// Writes the reseller code, the compatibility id and the hardware id to the EEPROM of the device.
        /// </summary>
        /// <param name = "reseller">The reseller to write</param>
        /// <param name = "compatabilityId">The compatibility id to write</param>
        /// <param name = "hardwareId">The hardware id to write</param>
        /// <param name = "password">The password to write the EEPROM data</param>
        public void WriteEEPROMHardwareId(IxbeLix.Reseller reseller, byte compatabilityId, byte hardwareId, string password)
        {
            // Three separate authenticated writes, done in the order reseller, compatibility id,
            // hardware id; if one throws, the later values are not written and the earlier ones
            // stay in the EEPROM.
            new SO_CardControl.ScannerResellerCode(ourCard).WriteReseller(reseller, password);
            new SO_CardControl.ScannerCompatibilityId(ourCard).WriteScannerCompatibilityId(compatabilityId, password);
            new SO_CardControl.ScannerHardwareId(ourCard).WriteHardwareId(hardwareId, password);
        }

        public void SetViewer3DControl(Viewer3DControl viewer3DControl)
        {
            // Unsubscribes from the previous control first so that a replaced viewer no longer
            // starts onRescanStarted; the new control must not be null, because the subscription
            // below dereferences it.
            if (m_Viewer3DControl != null)
            {
                m_Viewer3DControl.rescanStarted -= new EventHandler(onRescanStarted);
            }
            m_Viewer3DControl = viewer3DControl;
            m_Viewer3DControl.rescanStarted += new EventHandler(onRescanStarted);
		}

        public Viewer3D CreateViewer3D()
        {
            // Any existing viewer is closed before a new one bound to this instance is built and
            // its control is wired up through SetViewer3DControl.
            if (m_Viewer3D != null)
                m_Viewer3D.Close();

            m_Viewer3D = new Viewer3D(this);
            SetViewer3DControl(m_Viewer3D.getViewer());
            return m_Viewer3D;
        }

        public void SetAbort()
        {
            SetAbort(true);
		}

        public void requestPause()
        {
			// The pause flag is set atomically and the unpause signal is reset; unpause undoes
			// both in the same order, flag first.
			Interlocked.Exchange(ref m_pauseScanningRequest, 1);
            m_unpauseScanSignal.Reset();
		 }

        public void unpause()
        {
			Interlocked.Exchange(ref m_pauseScanningRequest, 0);
            m_unpauseScanSignal.Set();
        }

        public void ClearAbort()
        {
            SetAbort(false);
        }

        public bool isAborted()
        {
            return ourIs3DScanningToBeAborted;
        }

        public void DoAbort()
        {
            Abort(20000);  // timeout 20 seconds - adapted for big height movements
       }
      
        public MotorControl.MotorController GetMotor()
        {
            return m_Motor;
        }
        /// <summary>
        /// Shortcut for positions relative to the motor's null position.
        /// </summary>
        public Dictionary<int, float> GetCurrentPosition()
        {
            return GetCurrentPosition(true);
        }

		/// <summary>
		/// Returns a map keyed by axis number: 2 and 3 always, and 4 (elevator) only on devices
		/// with a motorized elevator. With relativeToNullPosition, each value has the matching null
		/// position subtracted, e.g. an axis read at 12.5 with null position 2.5 gives 10.
		/// </summary>
		public Dictionary<int, float> GetCurrentPosition(bool relativeToNullPosition)
        {
			Dictionary<int, float> result = new Dictionary<int, float>();
			
			MotorControl.AxesPosition pos = ourCard.GetAxesPosition();
			
			result[2] = (float) pos.Axis[2];
			result[3] = (float) pos.Axis[3];
			
			if (relativeToNullPosition)
			{
				result[2] -= (float)m_Motor.GetPos0_WH();
				result[3] -= (float)m_Motor.GetPos0_WW();
			}

			if (Tools.DeviceInfo.Current.hasMotorizedElevator())
			{
				result[4] = (float) ourCard.GetElevatorPosition();

				if (relativeToNullPosition)
				{
					result[4] -= (float) m_Motor.m_MotorInfo.getNullPos().elevatorInMM;
				}
			}

			return result;
        }

        public int NumberOfCameras()
        {
            // Returns 0 rather than throwing when no cameras have been created.
            return m_Cameras == null ? 0 : m_Cameras.Length;
        }

        public SO_CameraWrapper.Camera GetCamera(int index)
        {
            return m_Cameras == null ? null : m_Cameras[index];
        }
        /// <summary>
        /// Indices go straight into m_Cameras, so the cameras must already exist and each index
        /// must be in range.
        /// </summary>
        public SO_CameraWrapper.Camera[] GetCamerasByIndices(int[] indices)
        {
            List<SO_CameraWrapper.Camera> cams = new List<SO_CameraWrapper.Camera>();
            foreach (int i in indices)
                cams.Add(m_Cameras[i]);
            return cams.ToArray();
        }
        #endregion

		#region delete Cam
		public void DeleteAllCameras()
        {
            // Every slot is disposed and cleared before the array is released; this assumes that
            // all slots hold a camera.
            if (m_Cameras != null)
            {
                for (int i = 0; i < m_Cameras.Length; i++)
                {
                    m_Cameras[i].Dispose();
                    m_Cameras[i] = null;
                }

                m_Cameras = null;
			}
        }
		#endregion

        /// <summary>
        /// Creates the folder structure for the service and the work directory.
        /// </summary>
        /// <exception cref="Exception">Thrown if an error occurred when trying to create the work or service directories.</exception>
        public void CreateServiceAndProjectRepositoryDirectories()
        {
            // Create service directory
            try
            {
                if (!Directory.Exists(ActivityRegKey.sServiceDir))
                    Directory.CreateDirectory(ActivityRegKey.sServiceDir);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Exception occurred when attempting to create the service directory \"{0}\":\n\n{1}", ActivityRegKey.sServiceDir, e.Message), e);
            }

            // Create work directory
            try
            {
                if (!Settings.PathToProjectRepository.FolderExists())
				    Directory.CreateDirectory(Settings.PathToProjectRepository.Path);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Exception occurred when attempting to create the work directory \"{0}\":\n\n{1}", Settings.PathToProjectRepository.Path, e.Message), e);
            }
		}
		
		/// <summary>
		/// True opens the shared FreeRunView modally, which blocks until it closes; false closes
		/// that same shared instance.
		/// </summary>
		public void FreeRun(bool lb)
		{
			if (lb)
				FreeRunView.Get().ShowDialog();
			else
				FreeRunView.Get().Close();
		}

		/// <summary>
		/// Lateral resolution times the thinning factor for the skip level times the mean of
		/// horizontal and vertical binning; e.g. binning 2 by 1 gives a multiplier of 1.5.
		/// initThinningSettings must have loaded m_thinningSettings first.
		/// </summary>
		public double GetMergeRadius(eSKIPVALUE skipValue, Tools.CameraBinning binningMode)
        {
            int hBinning = binningMode.GetHBinning();
            int vBinning = binningMode.GetVBinning();

            return Tools.SensorInfo.Current.getLateralResolution() 
                * m_thinningSettings.MergeRadiusFactor[(int) skipValue] 
                * (0.5 * (hBinning + vBinning));
        }

        /// <summary>
        /// Returns -1 as a sentinel when there is no card, otherwise the card's own motion time
        /// estimate between the two positions.
        /// </summary>
        public double GetMotionTime(double[] From, double[] To)
        {
            if (ourCard == null) return -1;

            return ourCard.GetMotionTime(From, To);
        }

		/// <summary>
		/// Sends the 2D brightness to the card and gives each camera the shutter setting divided by
		/// 1000, e.g. 60000 becomes 60.
		/// </summary>
		public void SetProperties()
		{
			ourCard.Set2DHelligkeits(Tools.ActivityRegKey.iHelligkeit2D);
            if (m_Cameras != null)
			    foreach (var cam in m_Cameras)
				    cam.SetShutter((float)Tools.Settings.CameraShutterDelayInMicroseconds / 1000f);
		}

		public DentInfoModul.DentalArch GetDentalArch()
		{
			return m_dentalArch;
		}

        /// <summary>
        /// Sets the value for the member variable m_dentalArch
        /// </summary>
        /// <param name="zk">specifies the DentalArch to assign</param>
        public void SetDentalArch(DentInfoModul.DentalArch zk)
		{
            m_dentalArch = zk;
		}

		#region Check
        // checks if the scanner is connected
        public bool Check()
        {
            // Any exception from the version query counts as not connected; the result is also
            // stored in m_scannerConnected for later checks.
            bool result = false;
            try
            {
                if (ourCard != null) 
                    result = ourCard.getVersion();
            }
            catch (Exception)
            {
            }

            m_scannerConnected = result;

            return result;
        }//Check
		#endregion

        #region CreateCams
        
        

        /// <summary>
        /// Tries each non-virtual camera type in enum order at the given bus index and returns the
        /// first camera that TryCreate yields. A null result or an exception only logs and moves on
        /// to the next type, and null is returned when no type matches.
        /// </summary>
        public SO_CameraWrapper.Camera CreateCam(uint index)
        {
            foreach (SO_CameraWrapper.Camera.CameraType cam in Enum.GetValues(typeof(SO_CameraWrapper.Camera.CameraType)))
            {
                if (cam == SO_CameraWrapper.Camera.CameraType.Virtual) //skip the virtual scanner as real cameras shall be used
                    continue;
                try
                {
                    var cameraByType = SO_CameraWrapper.Camera.TryCreate(cam, index);
                    if (cameraByType == null)
                    {
                        log.Info(string.Format("No {0} camera found", cam));
                        continue;
                    }
                    return cameraByType;
                }
                catch (Exception any)
                {
                    //Ignore this because it just means camera of different type
                    log.Error(any, string.Format("Error connecting to {0} camera", cam));
                    continue;
                }
            }
            return null;
        }


		/// <summary>
		/// Builds one camera slot per serial number in the map, or a single slot when the map is
		/// null. Bus indices are probed from 0 upward until every slot is filled. Configuration
		/// failures delete the cameras, show a message and return null, while a missing camera or
		/// too slow a bus throws.
		/// </summary>
		public SO_CameraWrapper.Camera[] CreateCams(IDictionary<string, int> serialNrToIndex)
		{
            log.Debug("Initializing the camera(s)...");

            // check preconditions for this calling this method
            int numCams = serialNrToIndex != null ? serialNrToIndex.Count : 1;

			// create the camera array
			SO_CameraWrapper.Camera[] cams = new SO_CameraWrapper.Camera[numCams];
            // In virtual mode no hardware is probed; slot i simply gets a virtual camera with
            // index i.
            if (VirtualScannerEnabled)
            {
                for (int i = 0; i < numCams; i++)
                {
                    cams[i] = SO_CameraWrapper.Camera.Create(SO_CameraWrapper.Camera.CameraType.Virtual, (uint)i);
                }
            }
            else
            {
                // loop over all cameras available (starting with index 0)
                for (uint index = 0;; index++)
                {
                    // Running out of cameras before all slots are filled ends the search with an
                    // exception, so a missing expected camera is reported here.
                    var cam = CreateCam(index);
                    if (cam == null)
                        throw new Tools.soException(Tools.InfoText.EInfoTextType.Error, "NoCameraConnected");


                    // acquire the serial number of the camera		
                    int camIndex = 0;
                    string serialNumber = cam.SerialNumber;
                    // A known serial number selects the slot, while an unknown one skips to the
                    // next bus index. Without a serial number only a single expected camera is
                    // allowed, and it goes into slot 0.
                    if (!string.IsNullOrEmpty(serialNumber))
                    {
                        log.Info("Camera serial number: {0}", serialNumber);
                        if (serialNrToIndex != null && !serialNrToIndex.TryGetValue(serialNumber, out camIndex))
                        {
                            log.Warn("Unknown camera with serial number '{0}' connected. Expected one of {1}", serialNumber, String.Join(", ", serialNrToIndex.Keys));
                            continue;
                        }
                    }
                    else
                    {
                        if (numCams > 1)
                            throw new Exception(string.Format("Error when reading camera serial number while more than one camera expected", numCams));
                    }

                    // check if the bus speed is high enough
                    uint? busSpeed = cam.BusSpeed;
                    // When the camera reports a bus speed, it is compared against the required
                    // speed for this slot; if it is too slow, this camera and all cameras already
                    // placed are deleted before throwing, so nothing stays open.
                    if (busSpeed.HasValue)
                    {
                        var busSpeedBytesPerSecond = BitRate.FromBytesPerSecond(busSpeed.Value);
                        log.Info($"Camera bus signaling speed: {busSpeedBytesPerSecond.MegabytesPerSecond} MB/sec");

                        var requiredBusSpeed = Tools.SensorInfo.Current.getCameraInfo()[camIndex].RequiredBusSpeed;
                        if (requiredBusSpeed > busSpeedBytesPerSecond)
                        {
                            // break the loop after all, because it is pointless to continue
                            GlobalMembers.deleteCamera(cam);
                            GlobalMembers.deleteCameras(cams);

                            throw new Tools.UsbBusSpeedTooLowException((int)busSpeedBytesPerSecond.MegabytesPerSecond, (int)requiredBusSpeed.MegabytesPerSecond, camIndex);
                        }
                    }

                    // configure the pgr camera
                    int width = Tools.SensorInfo.Current.getWidth();
                    int height = Tools.SensorInfo.Current.getHeight();
                    var triggerPin = (int)Tools.SensorInfo.Current.getTriggerSource();

                    if (!Tools.SensorInfo.Current.setBinningAvailable(cam.IsBinningAvailable))
                    {
                        log.Debug("Binning capabilities overridden by BinningAvailable entry in sensor.xml.");
                    }

                    if (!cam.SetUsedCameraResolution(width, height))
                    {
                        MessageBox.Show("FATAL ERROR: Sensor resolution mismatch. (Sensor.XML)");

                        // after the default cam has been deleted, it cannot be used any longer
                        GlobalMembers.deleteCamera(cam);
                        GlobalMembers.deleteCameras(cams);
                        return null;
                    }

                    if (Tools.SensorInfo.Current.rotateCameraOutput180Degree() && (!cam.SetOutputImageRotatedBy180Deg(true)))
                    {
                        MessageBox.Show("FATAL ERROR: Couldn't configure rotated camera output. (Sensor.XML)");

                        // after the default cam has been deleted, it cannot be used any longer
                        GlobalMembers.deleteCamera(cam);
                        GlobalMembers.deleteCameras(cams);
                        return null;
                    }

                    if (!cam.SetTriggerPin(triggerPin))
                    {
                        MessageBox.Show("FATAL ERROR: Sensor triggerSource mismatch. (Sensor.XML)");

                        // after the default cam has been deleted, it cannot be used any longer
                        GlobalMembers.deleteCamera(cam);
                        GlobalMembers.deleteCameras(cams);
                        return null;
                    }

                    // ActiveHigh maps to a rising edge and ActiveLow to a falling edge; Undefined
                    // keeps the camera's own default polarity.
                    var triggerPolarity = cam.DefaultTriggerPolarity;
                    switch (Tools.SensorInfo.Current.getTriggerPolarity())
                    {
                        case Tools.SensorInfo.TriggerPolarity.ActiveHigh:
                            triggerPolarity = SO_CameraWrapper.Camera.TriggerPolarity.Raising;
                            break;
                        case Tools.SensorInfo.TriggerPolarity.ActiveLow:
                            triggerPolarity = SO_CameraWrapper.Camera.TriggerPolarity.Falling;
                            break;
                        case Tools.SensorInfo.TriggerPolarity.Undefined:
                            break;
                    }

                    if (!cam.SetTriggerPolarity(triggerPolarity))
                    {
                        MessageBox.Show("FATAL ERROR: Sensor failed to set triggerPolarity");

                        // after the default cam has been deleted, it cannot be used any longer
                        GlobalMembers.deleteCamera(cam);
                        GlobalMembers.deleteCameras(cams);
                        return null;
                    }

                    log.Debug("PGR camera found and initialized");
                    Tools.ActivityRegKey.sCameraName = "Point Grey Camera";

                    // Devices without 2D shutter values get defaults of 40000, 60000 and 80000
                    // here, so the following block always runs after this one.
                    if (!DeviceInfo.Current.hasShutter2D())
                    {
                        DeviceInfo.Current.shutter2DFound();
                        DeviceInfo.Current.setDarkShutter2D(40000);
                        DeviceInfo.Current.setStandardShutter2D(60000);
                        DeviceInfo.Current.setBrightShutter2D(80000);
                    }
                    // A stored shutter setting that matches none of the three presets is reset to
                    // the standard one.
                    if (DeviceInfo.Current.hasShutter2D())
                    {
                        // Prevents underexposed 2D images in older devices.
                        if (Settings.CameraShutterDelayInMicroseconds != DeviceInfo.Current.getDarkShutter2D() &&
                            Settings.CameraShutterDelayInMicroseconds != DeviceInfo.Current.getStandardShutter2D() &&
                            Settings.CameraShutterDelayInMicroseconds != DeviceInfo.Current.getBrightShutter2D())
                        {
                            Settings.CameraShutterDelayInMicroseconds = (uint) DeviceInfo.Current.getStandardShutter2D();
                            cam.SetShutter((float)Math.Floor(SensorInfo.Current.getTriggerShutter()));
                        }
                    }

                    // Gain 0 and the trigger shutter, rounded down, are applied to every camera;
                    // failures are only logged and do not stop setup.
                    bool gainOK = cam.SetGain(0);
                    bool shutterOK = cam.SetShutter((float) Math.Floor(SensorInfo.Current.getTriggerShutter()));
                    if (!gainOK || !shutterOK) { log.Debug("Wrong gain/shutter value: 0/{0}", Settings.CameraShutterDelayInMicroseconds); }

                    // A second camera reporting the same serial number would overwrite this slot,
                    // and the search would then continue at the next index.
                    cams[camIndex] = cam;

                    // The search stops only when no slot is null; until then the loop moves on to
                    // the next bus index.
                    bool allCamsInitialized = true;
                    for (int i = 0; i < cams.Length; i++)
                        if (cams[i] == null)
                            allCamsInitialized = false;
                    if (allCamsInitialized)
                        break;
                }
            }

            return cams;
		}
		#endregion

		#region FW-Status 
        // Features Status setzen
        public void setCardFeatureStatus(int status)
        {
            SO_CardControl.SO_Card.setFeatureStatus(status);
        }
		#endregion

        #region GetDateTimeFromID
        /// <summary>
        /// Expects exactly 12 digits as six two-digit fields in the order year, month, day, hour,
        /// minute, second, where the year field is added to 2000. Wrong length, null, non-digits or
        /// an impossible value such as month 13 all return the zero-tick DateTime.
        /// </summary>
        public DateTime GetDateTimeFromID(string id)
        {
            if (id == null || id.Length != 12)
				return new DateTime(0);

            try
            {
                int year = 2000 + Convert.ToInt32(id.Substring(0, 2));
                int month = Convert.ToInt32(id.Substring(2, 2));
                int day = Convert.ToInt32(id.Substring(4, 2));
                int hour = Convert.ToInt32(id.Substring(6, 2));
                int minute = Convert.ToInt32(id.Substring(8, 2));
                int second = Convert.ToInt32(id.Substring(10, 2));

                DateTime time = new DateTime(year, month, day, hour, minute, second);
                return time;
            }
            catch
            {
            }
			return new DateTime(0);
        }
		#endregion

		#region SendMotorParamiter
		public void SendMotorParameter()
		{
			if (ourCard != null)
				ourCard.SendMotorParameter();
		}
		#endregion

		#region SetStatusLED
		/// <summary>
		/// Does nothing on devices without a status LED; otherwise each state sends the color
		/// configured for it, and any other value falls back to the Off color.
		/// </summary>
		public void SetStatusLED(StatusLED led)
		{
			if (!DeviceInfo.Current.getHasStatusLED())
				return;

			switch (led)
			{
				case StatusLED.Off: ourCard.SetStatusLED(MapColorToStatusLEDCommand(Settings.StatusLEDOffStateColor)); break;
				case StatusLED.Idle: ourCard.SetStatusLED(MapColorToStatusLEDCommand(Settings.StatusLEDIdleStateColor)); break;
				case StatusLED.Busy: ourCard.SetStatusLED(MapColorToStatusLEDCommand(Settings.StatusLEDBusyStateColor)); break;
				case StatusLED.Waiting: ourCard.SetStatusLED(MapColorToStatusLEDCommand(Settings.StatusLEDWaitingStateColor)); break;
				default: ourCard.SetStatusLED(MapColorToStatusLEDCommand(Settings.StatusLEDOffStateColor)); break;
			}
        }

        /// <summary>
        /// Sends the byte unchanged, skipping the color mapping, and is still ignored on devices
        /// without a status LED.
        /// </summary>
        public void SetStatusLEDRaw(byte led)
        {
            if (!DeviceInfo.Current.getHasStatusLED())
                return;

            ourCard.SetStatusLED(led);
        }

        /// <summary>
        /// Maps a given LED color to the corresponding command binding for the device.
        /// </summary>
        /// <param name="color">The color to map.</param>
        /// <returns></returns>
        public static byte MapColorToStatusLEDCommand(Color color)
        {
            // Only whether each channel is non-zero matters: red sets bit 7 (128), green bit 6
            // (64), blue bit 5 (32); e.g. pure magenta, R and B above zero, gives 160.
            return (byte) (0 | (color.R > 0 ? 128 : 0) | (color.G > 0 ? 64 : 0) | (color.B > 0 ? 32 : 0));
        }
		#endregion

        /// <summary>
        /// Returns true at once if the scanner is already connected. Otherwise it drops the card,
        /// marks the axes model for recreation before releasing it, reinitializes everything and
        /// reports the new connection state.
        /// </summary>
        public bool ReconnectScanner()
        {
            if (!this.IsScannerConnected())
            {
                if (ourCard != null)
                    ourCard = null;

                if (m_fun != null)
                {
                    m_fun.RecreateAxesModelOnNextUse();
                    m_fun = null;
                }
                
                InitializeAll();

                return this.IsScannerConnected();
            }

            return true;
        }


        /// <summary>
        /// Must run before GetMergeRadius, which indexes the loaded merge radius factors.
        /// </summary>
        public void initThinningSettings()
        {
            m_thinningSettings = Tools.ThinningSettings.load();
		}

        /// <summary>
        /// The path must exist or an exception is thrown. The size is set before calibration is
        /// loaded, a failed load throws with its description, and the corner and center evaluations
        /// are only logged for diagnosis. Device values for AMaximum and erosion radius are applied
        /// only when they are above zero.
        /// </summary>
        public TallaRel.PmtBaseControl initializePMT(int cameraIndex, string path, int width, int height)
        {
            if (!Directory.Exists(path))
            {
                string err = string.Format("Failed to load calibration data from path {0}. The path does not exist.", path);
                log.Debug(err);
                throw new Exception(err);
            }
            log.Debug("Loading PMT calibration data from {0}", path);
            var pmt = TallaRel.PmtBaseControl.Create(path);

            log.Debug("PMT version: {0}", pmt.VersionNumber);

            // Binds the camera index as the first argument of pmtPrint, so each PMT's messages are
            // tagged with the camera it belongs to.
            Action<string> debugPrint = LambdaUtils.@partial<int, string>(new Action<int, string>(pmtPrint), cameraIndex);

            pmt.SetPrintFunc(debugPrint);

            pmt.SetSize((short)width, (short)height);

            var error = pmt.LoadCalibrationData();
            if (error.IsFailed)
                throw new Exception("Failed to load calibration data: " + error.Description);

            pmt.ProvisionalCalibration();

            var xyz = pmt.EvaluateXyz(0, 0);
            log.Debug("PMT middle front left: {0}, {1}, {2}", xyz.Item1, xyz.Item2, xyz.Item3);

            xyz = pmt.EvaluateXyz((short)width, 0);
            log.Debug("PMT middle front right: {0}, {1}, {2}", xyz.Item1, xyz.Item2, xyz.Item3);

            xyz = pmt.EvaluateXyz((short)(width - 1), (short)(height - 1));
            log.Debug("PMT middle back right: {0}, {1}, {2}", xyz.Item1, xyz.Item2, xyz.Item3);

            xyz = pmt.EvaluateXyz(0, (short)(height - 1));
            log.Debug("PMT middle back left: {0}, {1}, {2}", xyz.Item1, xyz.Item2, xyz.Item3);

            xyz = pmt.EvaluateXyz((short)(width / 2), (short)(height / 2));
            log.Debug("PMT middle center: {0}, {1}, {2}", xyz.Item1, xyz.Item2, xyz.Item3);

            if (DeviceInfo.Current.getAMaximunForPMT() > 0) 
            {
                float aMax = (float)DeviceInfo.Current.getAMaximunForPMT();
                log.Debug("Using AMaximum: {0} for PMT", aMax);
                pmt.AMaximum = aMax;
            }

            if (DeviceInfo.Current.getMMErrorErosionRadiusForPMT() > 0)
            {
                int erosionRadius = DeviceInfo.Current.getMMErrorErosionRadiusForPMT();
                log.Debug("Using erosion radius: {0} for PMT MM Error", erosionRadius);
                pmt.MMErosionRadius = erosionRadius;
            }


            return pmt;
		}
		#endregion
	}
}
