/*
 * Initializes the scanner hardware and drives it afterwards. InitializeAll creates the cameras,
 * unlocks the processing library, locates the motor controller card among the COM ports (or a fake
 * card for the virtual scanner) and checks the sensor ID. It then runs InitializeScanner on a
 * background task while the optional interior 3D sensor and projector connect on their own tasks,
 * and waits for all of them to build an InitializationReport. The card found there, stored in
 * ourCard, is used by the later status, LED, brightness, reference-run and calibration methods,
 * and most of them return early or do nothing while it is null. LoadStrategyFile, called from
 * InitializeScanner, fills m_StrategyList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using MotorControl;
using SO_CardControl;
using IxbeLix;
using TallaRel;
using RenmeTix;
using BelvoVex;
using SO_Text;
using Tools;
using static PagodaLibWrapper;


namespace ActivityControl
{
	public partial class TalreTor : IDisposable
	{
		/// <summary>
		/// Most failures are returned in the report instead of being thrown. currentState records
		/// the last stage entered, so the report shows where initialization stopped. For example,
		/// when no card is found the report still carries Cameras, because ControlCard is only set
		/// after the search. Only a missing DeviceInfo.Current throws, because that check runs
		/// before the try block.
		/// </summary>
		public InitializationReport InitializeAll()
		{
			InitializationReport.InitializationState currentState = InitializationReport.InitializationState.Starting;

			if (DeviceInfo.Current == null)
			{
				throw new Exception("The scanner characteristics were not read properly");
			}

			// Clears the access-determination data and sensor ID, so a repeated call does not keep
			// values from an earlier run.
			ourAccessDeterminationParams = null;
			s_ourAccessDeterminationThread = null;
			ourAccessDeterminationException = null;
			ourAvailableFeatures = new FeatureList();
			myEEPROMSensorID = null;
			// The PMT size is read here on the calling thread and later bound into the
			// InitializeScanner task as plain integers.
			var pmtWidth = SensorInfo.Current.getWidth();
			var pmtHeight = SensorInfo.Current.getHeight();

			SystemInfo.LogMemoryStatus();

			string[] args = Environment.GetCommandLineArgs();
			for (int i = 0; i < args.Length; ++i)
			{
				log.Debug("argument[{0}] = {1}", i, args[i]);
			}


			m_dentalArch = new DentInfoModul.DentalArch(DentInfoModul.JawType.UpperJaw);

			try
			{
				log.Info("Initializing camera(s)");
				currentState = InitializationReport.InitializationState.Cameras;
				m_Cameras = CreateCams(GlobalMembers.cameraSerialNrToInternalIndex(SensorInfo.Current));

				CreateServiceAndProjectRepositoryDirectories();  // after camera creation

				// Lateral resolution is only filled in when sensor.xml lacks it. The virtual
				// scanner gets a fixed value; a real sensor infers it from the first camera's
				// physical resolution.
				if (VirtualScannerEnabled && (!SensorInfo.Current.hasLateralResolution()))
				{
					// simulate EEPROM check for new sensors (=> set lateral resolution and save sensor.xml)
					SensorInfo.Current.setLateralResolution(0.061f);
				}
				else if (
					(!SensorInfo.Current.hasLateralResolution())
					&& (m_Cameras != null)
					&& (m_Cameras[0] != null)
					)
				{
					// old sensor: infer lateral resolution
					var (sensorWidth, sensorHeight) = m_Cameras[0].PhysicalSensorResolution;
					var lateralResolution = GlobalMembers.inferLateralResolutionFromCameraSensorResolution(sensorWidth, sensorHeight);
					log.Info("sensor.xml didn't contain LateralResoulution entry. Inferred lateral resolution = {0} from physical sensor resolution {1}x{2}.",
						lateralResolution, sensorWidth, sensorHeight);

					// A non-positive inferred value is logged but not stored, so the sensor stays
					// without a lateral resolution.
					if (lateralResolution > 0)
					{
						SensorInfo.Current.setLateralResolution(lateralResolution);
					}
				}

				// now unlock the DLL
				PAGRetVal ret = PAGDLL_UnlockDLL(PGDK.doPgD());
				// A failed unlock throws here, and the outer catch turns it into a report at the
				// Cameras stage.
				if (ret != PAGRetVal.RETVAL_OK)
				{
					throw new soException(InfoText.EInfoTextType.kInternal, GetPAGRetValStr(ret));
				}

				// The scan-processing log goes into the session directory, and the registry flag
				// is passed as 1 or 0.
				PAGRetVal result = (PAGRetVal)AlneVik.ScanProcessor.enableLogging(
					ActivityRegKey.bEnableLogging ? 1 : 0,
					new FilePath(Path.Combine(SO_Reflection.SO_App.Current.SessionDirectory.Path, "SO_ScanProcessing.log")));
				if (result != PAGRetVal.RETVAL_OK)
				{
					throw new soException(InfoText.EInfoTextType.kInternal, GetPAGRetValStr(result));
				}

				// A negative registry value skips the call entirely, so only values of zero or
				// more are applied.
				if (ActivityRegKey.iNumThreads >= 0)
				{
					PAGDLL_SetNumThreads(ActivityRegKey.iNumThreads);
				}

				// motor
				try
				{
					// If construction throws, m_Motor keeps its prior value. InitializeScanner
					// tolerates a null motor through m_Motor?.Init.
					m_Motor = new MotorControl.MotorController(Settings.ScannerXmlFilePath);
				}
				catch
				{
					//just ignore the exception here, in case the file is not present
				}

				// -1 marks "no card found". The virtual scanner uses 0 so that the check below
				// passes without a real port.
				int iStart = -1;
				if (VirtualScannerEnabled)
				{
					ourCard = VirtualScannerUtils.CreateFakeMotorControllerCard();
					iStart = 0;
				}

				// that's the interface we use to talk to the motor
				// and - in case of the combined projector - the 2D camera
				ourComInterface = getCOMInterface(m_Cameras, SensorInfo.Current.getCameraInfo());

				// The COM port search runs only when ourCard is still null after the
				// virtual-scanner branch.
				if (ourCard == null)
				{
					// we need the projector COM port (the serial LED one is only for older sensors)
					log.Info("Iterating COM ports");

					// Candidates are tried in this order: the saved port, every COMn name the OS
					// reports, then 0. For example, saved port 5 with ports COM1 and COM5 gives
					// {5, 1, 5, 0}; duplicates are kept. Numbers are cast to byte, so only 0–255
					// pass through unchanged.
					var comPortCandidates = new List<byte>();
					if (Settings.ComPortNumber >= 0)
					{
						comPortCandidates.Add((byte)Settings.ComPortNumber);
					}

					var portNames = System.IO.Ports.SerialPort.GetPortNames();
					foreach (var portName in portNames)
					{
						if (portName.StartsWith("COM"))
						{
							comPortCandidates.Add((byte)Convert.ToInt16(portName.Substring(3)));
						}
					}

					comPortCandidates.Add((byte)0);

					ourCard = MotorControllerCard.findScannerCard(ourComInterface, comPortCandidates.ToArray());

					log.Debug("DONE.");

					if (ourCard != null)
					{
						// The port the card actually answered on becomes iStart, and it is saved
						// to the settings further down.
						iStart = ourCard.getPortCommunicator().Port;
						log.Info("Scanner found at COM port [{0}]", iStart);
						log.Info("Firmware No: [{0}]", ourCard.VersionString());
					}
				}

				// No card means no further setup. m_scannerConnected is set to false, and the
				// report keeps the Cameras stage.
				if (iStart == -1)
				{
					log.Error("ERROR: No COM port for Scanner found!");
					m_scannerConnected = false;

					return new InitializationReport(currentState);
				}

				currentState = InitializationReport.InitializationState.ControlCard;
				if (VirtualScannerEnabled)
				{
					log.Info("Scanner found: Using Virtual Scanner");
					// MessageBox.Show is modal, so initialization waits here until the user
					// confirms the warning.
					MessageBox.Show(
						$"The application is running with a virtual scanner!\n\n",
						"Starting without a scanner",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
				}
				else
				{
					log.Info("Scanner found @ COM port {0}", iStart);
				}

				try
				{
					if (VirtualScannerEnabled)
					{
						// The virtual scanner has no EEPROM, so its sensor ID is taken from the
						// part of the calibration folder name that matches SO_SensorID.regex().
						var folderName = Path.GetFileName(FolderPath.RemoveDirectorySeparatorAtEnd(ActivityRegKey.sCalDir));
						SO_SensorID virtualScannerEepromSensorID = new SO_SensorID(SO_SensorID.regex().Match(folderName).Value);

						myEEPROMSensorID = new EEPROMSensorID(virtualScannerEepromSensorID);
					}
					else
					{
						// On real hardware the ID bytes are read from the card's EEPROM.
						var scannerSensorIdBytes = new EfficientSensorIdOperation(ourCard).ReadSensorId();
						myEEPROMSensorID = new EEPROMSensorID(scannerSensorIdBytes);
					}

					log.Info("Sensor ID: {0}", myEEPROMSensorID.ToString());
				}
				catch (Exception ex)
				{
					// A failed read is not fatal: the ID becomes null, and the folder check below
					// is skipped.
					log.Error(ex, "Exception: A sensor ID could not be read from the EEPROM");
					myEEPROMSensorID = null;
				}

				// Validate that the sensor ID matches the calibration files
				if (myEEPROMSensorID != null)
				{
					// A mismatch between the EEPROM ID and the calibration folder is only logged;
					// initialization continues with that folder.
					var folderName = Path.GetFileName(FolderPath.RemoveDirectorySeparatorAtEnd(ActivityRegKey.sCalDir));
					Match idRegexMatch = SO_SensorID.regex().Match(folderName);
					if (idRegexMatch.Success)
					{
						SO_SensorID soFolderSensorID = new SO_SensorID(idRegexMatch.Value);
						log.Info("Sensor ID from SO folder: [{0}]", soFolderSensorID.ToString());

						if (!myEEPROMSensorID.Equals(soFolderSensorID))
						{
							log.Error("SensorId in EEPROM: {0} doesn't match SensorId {1} from used calibration directory {2}",
								myEEPROMSensorID.ToString(), soFolderSensorID.ToString(), ActivityRegKey.sCalDir);
						}
					}
				}

				// save port number for next time
				Settings.ComPortNumber = iStart; // To avoid failing the autodetection in the future.
				// The port that worked is saved, so the next start tries it first in the candidate
				// list.
				Settings.SaveToDisk();

				// Access determination starts only outside calibration mode and only once the
				// registry reports the device as initialized. The fixators are added to the
				// scanner XML before it starts.
				if ((!s_ActivityKalibrationMode) && ActivityRegKey.bInitialized)
				{
					DeviceInfo.Current.AddFixatorsToScannerXML();

					StartAccessDetermination(GetEEPROMSensorID().ToString());
				}

				// currentState is ControlCard at this point, so InitializeScanner reports
				// ControlCard for failures before its axes step. It runs in parallel with the
				// interior-device connections below.
				Task<Tuple<InitializationReport.InitializationState, Exception>> scannerInitResult =
					Task.Factory.StartNew(
					MelbeRix.LambdaUtils.LambdaUtils.bind(InitializeScanner, currentState, pmtWidth, pmtHeight));

				var optionalComponentsWarnings = new List<InitializationReport.OptionalComponentWarning>();
				Task<SO.StereoSensorFacade.IStereoSensor> interior3DSensorResult = null;
				// Each optional interior device connects on its own task, and only when DeviceInfo
				// says the device has one.
				if (DeviceInfo.Current.HasInterior3DSensor)
				{
					Func<SO.StereoSensorFacade.IStereoSensor> connectFunc =
						MelbeRix.LambdaUtils.LambdaUtils.bind<DeviceInfo, bool, SO.StereoSensorFacade.IStereoSensor>(InitializeInterior3DSensor, DeviceInfo.Current, ActivityKalibrationModeEnabled);
					interior3DSensorResult = Task.Factory.StartNew(connectFunc);
				}

				Task<SO_ProjectorApiFacade.IInteriorProjector> interiorProjectorResult = null;
				if (DeviceInfo.Current.HasInteriorProjector)
				{
					Func<SO_ProjectorApiFacade.IInteriorProjector> connectFunc = MelbeRix.LambdaUtils.LambdaUtils.bind<DeviceInfo, bool, SO_ProjectorApiFacade.IInteriorProjector>(InitializeInteriorProjector, DeviceInfo.Current, ActivityKalibrationModeEnabled);
					interiorProjectorResult = Task.Factory.StartNew(connectFunc);
				}

				// .Result blocks until the connection task finishes. A null sensor only adds a
				// warning and does not fail initialization.
				if (interior3DSensorResult != null)
				{
					// it is okay if this is null, as long as this device doesn't have an interior 3D sensor
					m_interior3DSensor = interior3DSensorResult.Result;
					if (m_interior3DSensor == null)
					{
						optionalComponentsWarnings.Add(InitializationReport.OptionalComponentWarning.Interior3DSensorNotFound);
					}
				}

				if (interiorProjectorResult != null)
				{
					// it is okay if this is null, as long as this device doesn't have an interior projector or if we are in KalibrationsMode
					m_interiorProjector = interiorProjectorResult.Result;
					// The 3D sensor serial may be null here. It is passed along with the
					// calibProjector.json file from the calibration directory, the EEPROM sensor
					// ID and the minimum pixel-per-millimetre value.
					if (m_interiorProjector != null)
					{
						string interior3DSensorSerial = null;
						if (m_interior3DSensor != null)
						{
							interior3DSensorSerial = m_interior3DSensor.GetSerialNumber();
						}
						else
						{
							log.Warn("Interior 3D sensor is missing. 'coordinate system source match' test of interior projector calibration data will be skipped.");
						}

						try
						{
							var calibrationJson = Path.Combine(ActivityRegKey.sCalDir, "calibProjector.json");
							var eepromSensorId = GetEEPROMSensorID().ToString();
							var minimumPixelPerMillimeter = DeviceInfo.Current.InteriorProjectorInfo.MinimumPixelPerMillimeter;
							m_interiorProjector.SetCalibrationInformation(calibrationJson, eepromSensorId, interior3DSensorSerial, minimumPixelPerMillimeter);
						}
						catch (Exception ex)
						{
							// In calibration mode the exception is ignored and the projector stays
							// assigned. Otherwise the projector is dropped and a warning is added.
							if (!ActivityKalibrationModeEnabled)
							{
								log.Error(ex, "While setting interior projector calibration data");
								m_interiorProjector = null;
								m_interiorProjector = null;
								optionalComponentsWarnings.Add(InitializationReport.OptionalComponentWarning.InteriorProjectorInitFailed);
							}
						}
					}
					else
					{
						optionalComponentsWarnings.Add(InitializationReport.OptionalComponentWarning.InteriorProjectorInitFailed);
					}
				}

				(InitializationReport.InitializationState returnedState, Exception returnedException) = scannerInitResult.Result;
				currentState = returnedState;
				if (returnedException != null)
				{
					log.Error(returnedException, "Exception occurred");
					return new InitializationReport(currentState, returnedException);
				}

				log.Info("InitializeAll() DONE.");
				// Success always reports Done, together with any warnings about the optional
				// components.
				return new InitializationReport(InitializationReport.InitializationState.Done, optionalComponentsWarnings);
			}
			catch (Exception ex)
			{
				// Catches exceptions thrown on this thread, including the unlock and logging
				// failures above. The report carries the stage reached when the exception
				// occurred.
				log.Error(ex, "Exception occurred");
				return new InitializationReport(currentState, ex);
			}
		}

		/// <summary>
		/// Runs on a background task started by InitializeAll. Exceptions are returned in the tuple
		/// instead of being thrown. The state passed in is reported until the axes step, and Axes
		/// is reported from then on, including for failures while loading the PMTs and the strategy
		/// file.
		/// </summary>
		public Tuple<InitializationReport.InitializationState, Exception> InitializeScanner(
			InitializationReport.InitializationState state,
			int pmtWidth, int pmtHeight)
		{
			try
			{
				// Set at the start, so it stays true even if a later step fails.
				m_scannerConnected = true;

				initThinningSettings();

				// init the motors
				m_Motor?.Init(ourCard);

				if (DeviceInfo.Current.hasTouchscreenDisplay())
				{
					Touchscreen touchscreenPolling = new Touchscreen(ourCard);
					if (!VirtualScannerEnabled)
					{
						// The busy display is only shown on real hardware; the virtual scanner
						// skips it.
						touchscreenPolling.showBusy();
					}

					m_Touchscreen = touchscreenPolling;
				}

				// led off
				SetStatusLED(StatusLED.Off);

				// set gamma for all projectors
				if ((ourCard != null) && SensorInfo.Current.hasGamma() && !DeviceInfo.Current.getHasTexasInstrumentsProjector())
				{
					// Indices 0–15 are checked, and only positive gamma values are sent. Logs
					// number them from 1, so index 0 appears as Gamma1.
					for (int projector = 0; projector < 16; ++projector)
					{
						int gamma = SensorInfo.Current.getGammaValue(projector);
						if (gamma > 0)
						{
							if (ourCard.SendGamma(projector, gamma) != (int)RetVal.RETVAL_OK)
							{
								log.Error("Critical error: could not send {0} for Gamma{1}", gamma, projector + 1);
							}
							else
							{
								log.Debug("using {0} for Gamma{1}", gamma, projector + 1);
							}
						}
					}
				}

				// set VCOM value
				if ((ourCard != null) && SensorInfo.Current.hasVCOM() && !DeviceInfo.Current.getHasTexasInstrumentsProjector())
				{
					if (ourCard.SendVCOM(SensorInfo.Current.getVCOM()) != (int)RetVal.RETVAL_OK)
					{
						log.Error("Critical error: could not send {0} as VOM value", SensorInfo.Current.getVCOM());
					}
					else
					{
						log.Debug("using {0} for VCOM", SensorInfo.Current.getVCOM());
					}
				}

				// Without axis transforms from the device, rotation correction and calibration
				// evaluation are both switched on.
				if (DeviceInfo.Current.AxesTrafos == null)
				{
					AxesModul.AxesFuncs.bCorrectRotation = true;
					ActivityRegKey.bEvaluateCalibration = true;
				}

				//// Load Axis
				state = InitializationReport.InitializationState.Axes;
				m_fun = new AxesModul.AxesFuncs();
				m_fun.EnsureAxesModelExists();

				// pmt-setup
				var cameraInfos = SensorInfo.Current.getCameraInfo();
				// One PMT is created per camera, from that camera's output folder inside the
				// calibration directory. Each gets its own triangulation angle and camera 0's
				// angle as its cyclopian parameters.
				m_pmts = new PmtBaseControl[cameraInfos.Length];
				for (int i = 0; i < cameraInfos.Length; ++i)
				{
					m_pmts[i] = initializePMT(i, Path.Combine(ActivityRegKey.sCalDir, cameraInfos[i].OutputFolder), pmtWidth, pmtHeight);
					m_pmts[i].SetCyclopianParameters(SensorInfo.Current.getCameraInfo()[i].TriangulationAngle, SensorInfo.Current.getCameraInfo()[0].TriangulationAngle);
				}

				// The last-measured distance arrays are resized to one entry per camera, which
				// discards earlier values.
				dLastMeasuredXDistance = new double[cameraInfos.Length];
				dLastMeasuredYDistance = new double[cameraInfos.Length];
				dLastMeasuredZDistance = new double[cameraInfos.Length];

				// PMT 0 is evaluated at the centre pixel using integer division. For example,
				// 1280×1024 gives (640, 512), and an odd width of 1281 also gives 640.
				var pmtCenterValues = m_pmts[0].EvaluateXyz((short)(pmtWidth / 2), (short)(pmtHeight / 2));
				DeviceInfo.Current.setPmtMiddlePoint(pmtCenterValues.Item1, pmtCenterValues.Item2, pmtCenterValues.Item3);

				log.Debug("PMT Center: {0}, {1}, {2}", pmtCenterValues.Item1, pmtCenterValues.Item2, pmtCenterValues.Item3);

				// LoadStrategyFile throws on a missing or broken file, which ends this method with
				// the Axes state.
				LoadStrategyFile();

				log.Info("Using ModelTraySystem: {0}", DeviceInfo.Current.getModelTraySystem());

				// Any existing processing manager is terminated before a new one replaces it and
				// the progress and finish handlers are attached.
				if (ourProcessingManager != null)
				{
					ourProcessingManager.terminate();
				}

				ourProcessingManager = new AlneVik.ProcessingManager(new FilePath(SO_Reflection.SO_App.AppDirectory, ourProcessorExeFilename));
				ourProcessingManager.myProgressEventHandler += onProcessingChainProgress;
				ourProcessingManager.myChainFinishedEventHandler += onProcessingChainFinished;

				// Only for these models with the reseller flag set: the boolean result of
				// SetBlinking(0) decides whether a hardware button is present. If it is, a
				// button-polling object replaces any touchscreen set earlier, using the camera
				// returned by getCOMCameraIndex.
				if ((ourCard != null) && Settings.isResellerAG && (DeviceInfo.Current.IsActivity885 || DeviceInfo.Current.IsActivity855 || DeviceInfo.Current.IsSydedorMap600))
				{
					m_hasHardwareButton = ourCard.SetBlinking(0);
					if (m_hasHardwareButton)
					{
						log.Debug("Scanner has single front LED!");

						m_Touchscreen = new IDCButonPollingThread(ourCard, m_Cameras[getCOMCameraIndex(SensorInfo.Current.getCameraInfo())]);
					}
				}
				else
				{
					m_hasHardwareButton = false;
				}

				// clickmask off (click-lost)
				if (DeviceInfo.Current.HasLegacyHardwareButton)
				{
					ourCard.SetClickMask(0);
				}

				if (ourCard != null)
				{
					// SendMotorParameter is called only when a card exists.
					log.Info("SendMotorParameter() - if not okay: maybe the SO folder doesn't match the hardware?");
					ourCard.SendMotorParameter();
					log.Debug("DONE.");
				}

				// The maximum wedge angle is only read and logged here.
				double maxScanAngle = DeviceInfo.Current.getMaxWedgeAngleWithRespectToNullPos();
				log.Debug("Viewer3DControl::LoadSettings() max wedge: {0}", maxScanAngle);
			}
			catch (Exception ex)
			{
				return new Tuple<InitializationReport.InitializationState, Exception>(state, ex);
			}
			return new Tuple<InitializationReport.InitializationState, Exception>(state, null);
		}

		/// <summary>
		/// Thread entry point for ConnectToInterior3DSensor. param must be the TrivialWrapper that
		/// caller created, and the sensor is written into it. Any exception, including a failed
		/// cast, is logged and leaves value null, which the caller reports as "No interior 3d
		/// sensor found".
		/// </summary>
		public void ConnectToInterior3DSensorImpl(object param)
		{
			try
			{
				var trivialWrapperForRefType = (TrivialWrapper<SO.StereoSensorFacade.IStereoSensor>)param;
				if (VirtualScannerEnabled)
				{
					trivialWrapperForRefType.value = new SO.StereoSensorFacade.Virtual.StereoSensor();
				}
				else
				{
					trivialWrapperForRefType.value = new SO.StereoSensorFacade.Hardware.StereoSensor();
				}
			}
			catch (Exception ex)
			{
				log.Error(ex, "Couldn't initialize interior 3D sensor");
			}
		}

		/// <summary>
		/// Waits up to timeout for the connect thread. On timeout it aborts the thread and waits up
		/// to timeout again before throwing, so a 10 s timeout can take about 20 s. It returns a
		/// sensor or throws; it never returns null.
		/// </summary>
		public SO.StereoSensorFacade.IStereoSensor ConnectToInterior3DSensor(System.TimeSpan timeout)
		{
			var trivialWrapperForRefType = new TrivialWrapper<SO.StereoSensorFacade.IStereoSensor>();
			var connectThread = new System.Threading.Thread(this.ConnectToInterior3DSensorImpl);
			connectThread.Start(trivialWrapperForRefType);
			if (!connectThread.Join(timeout))
			{
				// timed out
				connectThread.Abort();
				connectThread.Join(timeout);
				throw new System.Exception("Connection attempt to interior 3d sensor timed out.");
			}

			if (trivialWrapperForRefType.value == null)
			{
				throw new System.Exception("No interior 3d sensor found");
			}

			return trivialWrapperForRefType.value;
		}

		/// <summary>
		/// Strategy.xml is required, and any error there throws "NoStrategyFile" with the cause as
		/// the inner exception. Strategy_custom.xml is optional and merged on top; an error while
		/// reading or merging it throws "CustomStrategyFileBroken". By then m_StrategyList already
		/// holds the list read from Strategy.xml.
		/// </summary>
		public void LoadStrategyFile()
		{
			try
			{
				log.Info("Reading Strategy.xml");
				var readActivity = new ReadActivityXML(new FilePath(ResourceDirectories.ResourcesDir, "Strategy.xml"));
				m_StrategyList = readActivity.ReadStrategy();
				log.Debug("DONE.");
			}
			catch (Exception ex)
			{
				log.Debug(ex, "Exception while reading Strategy.xml -> check your latest changes! format could be wrong.");
				// This means, that either there is no strategy.xml or it contains errors.
				// This is critical. Some kind of warning should be displayed or read from the log, so a service technician can fix this.
				throw new Exception("NoStrategyFile", ex);
			}

			// optional custom strategy file
			try
			{
				var customStrategyFile = new FilePath(ResourceDirectories.ResourcesDir, "Strategy_custom.xml");
				if (customStrategyFile.FileExists())
				{
					log.Debug("Found Strategy_custom.xml, Reading");
					var customStrategy = new ReadActivityXML(customStrategyFile).ReadStrategy();
					m_StrategyList.MergeStrategies(customStrategy);

					log.Debug("DONE.");
				}
			}
			catch (Exception ex)
			{
				log.Debug(ex, "Exception while reading Strategy_custom.xml -> check your latest changes! format could be wrong.");
				// This is critical, but should not lead to invalid entries in the strategy file.
				// Some kind of warning should be displayed or read from the log, so a service technician can fix this.
				throw new Exception("CustomStrategyFileBroken", ex);
			}
		}

		/// <summary>
		/// Does nothing without a detected hardware button or a card. The click mask is changed
		/// only on legacy-button devices, but blinking follows clickable either way: 255 when true,
		/// 0 when false.
		/// </summary>
		public void EnableLegacyHardwareButton(bool clickable)
		{
			if ((!m_hasHardwareButton) || (ourCard == null))
			{
				return;
			}

			if (DeviceInfo.Current.HasLegacyHardwareButton)
			{
				ourCard.SetClickMask((byte)(clickable ? 255 : 0));
			}

			ourCard.SetBlinking((byte)(clickable ? 255 : 0));
		}

		public void setStatus(string status_code)
		{
			// Defaults to overwrite, so the status is re-sent even when it is unchanged.
			setStatus(status_code, true);
		}

		/// <summary>
		/// Codes are compared in upper case, so "dsp_status_ready" is treated as DSP_STATUS_READY.
		/// With overwrite false, a code equal to the current status is skipped. Nothing is recorded
		/// while ourCard is null, and unknown codes leave the status unchanged.
		/// </summary>
		public void setStatus(string status_code, bool overwrite)
		{
			if (ourCard == null)
			{
				return;
			}

			string upperCaseStatusCode = status_code.ToUpperInvariant();

			if ((!overwrite) && upperCaseStatusCode.Equals(GetStatus()))
			{
				return;
			}

			// READY, QSTARTMATCHING, QSTART3DSCAN and DENTDEFINE map to kFWReady; 2DSCANN,
			// 3DSCANN, RESCAN and MATCHING map to kFW2DScann.
			if (upperCaseStatusCode.Equals("DSP_STATUS_READY"))
			{
				SetMessageStatus(new MessageStatus(upperCaseStatusCode, MessageStatus.eCategory.kFWReady));
			}
			else if (upperCaseStatusCode.Equals("DSP_STATUS_2DSCANN"))
			{
				SetMessageStatus(new MessageStatus(upperCaseStatusCode, MessageStatus.eCategory.kFW2DScann));
			}
			else if (upperCaseStatusCode.Equals("DSP_STATUS_3DSCANN"))
			{
				SetMessageStatus(new MessageStatus(upperCaseStatusCode, MessageStatus.eCategory.kFW2DScann));
			}
			else if (upperCaseStatusCode.Equals("DSP_STATUS_RESCAN"))
			{
				SetMessageStatus(new MessageStatus(upperCaseStatusCode, MessageStatus.eCategory.kFW2DScann));
			}
			else if (upperCaseStatusCode.Equals("DSP_STATUS_MATCHING"))
			{
				SetMessageStatus(new MessageStatus(upperCaseStatusCode, MessageStatus.eCategory.kFW2DScann));
			}
			else if (upperCaseStatusCode.Equals("DSP_STATUS_QSTARTMATCHING"))
			{
				SetMessageStatus(new MessageStatus(upperCaseStatusCode, MessageStatus.eCategory.kFWReady));
			}
			else if (upperCaseStatusCode.Equals("DSP_STATUS_QSTART3DSCAN"))
			{
				SetMessageStatus(new MessageStatus(upperCaseStatusCode, MessageStatus.eCategory.kFWReady));
			}
			else if (upperCaseStatusCode.Equals("DSP_STATUS_DENTDEFINE"))
			{
				SetMessageStatus(new MessageStatus(upperCaseStatusCode, MessageStatus.eCategory.kFWReady));
			}
		}

		public string GetStatus()
		{
			// Returns null until a status has been set. Stored statuses come from setStatus in
			// upper case, which matches the comparison setStatus makes.
			return s_messageStatus?.Status;
		}


		public void SetMessageStatus(MessageStatus ms)
		{
			// The status is always recorded. The card is updated only on legacy-button devices
			// that have a card.
			s_messageStatus = ms;

			if (!DeviceInfo.Current.HasLegacyHardwareButton)
			{
				return;
			}

			if (ourCard == null)
			{
				return;
			}

			// The category-specific LED command and the fixed follow-up command are sent only when
			// no hardware button was detected and the projector-type check returns false.
			if (!m_hasHardwareButton && !DeviceInfo.Current.getHasTexasInstrumentsProjector())
			{
				switch (ms.Category)
				{
					case MessageStatus.eCategory.kFWReady:
						ourCard.SetLED(17);
						break;
					case MessageStatus.eCategory.kFW2DScann:
						ourCard.SetLED(18);
						break;
				}

				ourCard.SetLED(33);
			}

			// The click mask is 255 with a detected hardware button and 15 otherwise.
			ourCard.SetClickMask((byte)(m_hasHardwareButton ? 255 : 15));
		}

		public void UseLED(SO_CardControl.SO_Card.ESOC_LICHT ledToUse)
		{
			ourCard.Licht(ledToUse);
		}
		public void TurnLightOn()
		{
			// The device setting decides whether the 2D light uses the Licht command or the RGB
			// LEDs.
			if (!DeviceInfo.Current.useRGBLEDSas2DLight())
			{
				ourCard.Licht(SO_CardControl.SO_Card.ESOC_LICHT.eSOC_L2DScan);
			}
			else
			{
				ourCard.LEDLight(SO_CardControl.SO_Card.ESOC_LICHT.eSOC_LRGB);
			}
		}
		public void TurnLightOff()
		{
			// This choice depends on colour-texture support, not on the RGB-LED flag that
			// TurnLightOn checks.
			if (!DeviceInfo.Current.isColorTextureSupported())
			{
				ourCard.Licht(SO_CardControl.SO_Card.ESOC_LICHT.eSOC_LAUS);
			}
			else
			{
				ourCard.LEDLight(SO_CardControl.SO_Card.ESOC_LICHT.eSOC_LAUS);
			}
		}
		public void Set2DBrightness(int new2DBrightness)
		{
			ourCard.Set2DHelligkeits(new2DBrightness);
		}
		public void Set3DBrightness(int new3DBrightness)
		{
			ourCard.Set3DHelligkeits(new3DBrightness);
		}

		public void AdjustBrightness(PlasterType newPlaster)
		{
			// Null, or a plaster type other than these three, leaves the brightness unchanged.
			if (newPlaster == null)
			{
				return;
			}

			// Matched by equality with fresh instances. Bright sets 55, standard sets 75 and dark
			// sets 100 as the 3D brightness.
			if (newPlaster.Equals(new BrightPlaster()))
			{
				ourCard.Set3DHelligkeits(55);
			}
			else if (newPlaster.Equals(new StandardPlaster()))
			{
				ourCard.Set3DHelligkeits(75);
			}
			else if (newPlaster.Equals(new DarkPlaster()))
			{
				ourCard.Set3DHelligkeits(100);
			}
		}

		public bool CheckIfCoverIsOpenByCommand()
		{
			// The virtual scanner always reports the cover as closed.
			if (VirtualScannerEnabled)
			{
				return false;
			}

			return ourCard.CheckIfCoverIsOpenByCommand();
		}

		public bool Referenz()
		{
			// A full reference run needs both a connection and a card; otherwise it returns false
			// without moving.
			if (!Connection() || (ourCard == null))
			{
				return false;
			}

			return ourCard.Referenzfahrt();
		}

		public bool Referenz(MotorControllerCard.ESOC_Achsen achse)
		{
			if (ourCard == null)
			{
				return false;
			}

			// The single-axis variant only checks for a card and sends the axis enum as a byte.
			return ourCard.Referenzfahrt((byte)achse);
		}

		/// <returns>0 if success, 1 if not</returns>
		public int DetermineSensorCorrectionFactors(
			ScanInfo scanInfo,
			bool bValidationMode)
		{
			// 0 means success. Any exception sets 1, and the status and progress reset at the end
			// run in both cases.
			int ret = 0;

			setStatus("DSP_STATUS_3DSCANN");

			ProgressInit(DalroTec.eProgress.kIncremental1_20);

			DeviceInfo device = DeviceInfo.Current;
			int numCams = NumberOfCameras();

			// One flag per camera, so three cameras give {0, 1, 2}.
			int[] camFlags = Enumerable.Range(0, numCams).ToArray();

			try
			{
				Tuple<double, double, string[], SensorFactorCalibrationDirection>[] scanAngles = null;
				// Each tuple holds the rotation angle, the z shift, one PCM file name per camera
				// and the axis being measured. Scan boxes without the reseller flag use a single
				// position (0, 15); other devices use four positions at 0, 180, 90 and 270
				// degrees, two for X and two for Y.
				if (device.IsScanBox && !Settings.isResellerAG)
				{
					scanAngles = new[]
					{
					new Tuple<double, double, string[], SensorFactorCalibrationDirection>(0, 15, TextUtilities.CreateNamesWithSuffix(
						Path.Combine(ActivityRegKey.sServiceDir, "Z.pcm"), numCams), SensorFactorCalibrationDirection.DirectionX),
				};
				}
				else
				{
					scanAngles = new[]
					{
					new Tuple<double, double, string[], SensorFactorCalibrationDirection>(0, 0, TextUtilities.CreateNamesWithSuffix(
						System.IO.Path.Combine(ActivityRegKey.sServiceDir, "Zx1.pcm"), numCams), SensorFactorCalibrationDirection.DirectionX),
					new Tuple<double, double, string[], SensorFactorCalibrationDirection>(180, 0, TextUtilities.CreateNamesWithSuffix(
						Path.Combine(ActivityRegKey.sServiceDir, "Zx2.pcm"), numCams), SensorFactorCalibrationDirection.DirectionX),
					new Tuple<double, double, string[], SensorFactorCalibrationDirection>(90, 0, TextUtilities.CreateNamesWithSuffix(
						Path.Combine(ActivityRegKey.sServiceDir, "Zy1.pcm"), numCams), SensorFactorCalibrationDirection.DirectionY),
					new Tuple<double, double, string[], SensorFactorCalibrationDirection>(270, 0, TextUtilities.CreateNamesWithSuffix(
						Path.Combine(ActivityRegKey.sServiceDir, "Zy2.pcm"), numCams), SensorFactorCalibrationDirection.DirectionY),
				};
				}

				// Old PCM files are deleted first, so the existence check after each scan only
				// passes for files produced in this run.
				foreach (var scanAngle in scanAngles)
				{
					foreach (var file in scanAngle.Item3)
					{
						File.Delete(file);
					}
				}

				// High-quality projection and colour adjustment are switched on only in validation
				// mode.
				var postProcessingSettings = new AnalyzeFringeImagePostProcessingSettings(
					bHqProj: bValidationMode,
					bSegmentation: false,
					bColorAdjust: bValidationMode,
					bDirectBlobColoring: false);

				foreach (var scanAngle in scanAngles)
				{
					var cesw = scanAngle.Item1;
					var zshift = scanAngle.Item2;
					// The motor moves to the requested position, and DoRescan receives the
					// corrected axis positions rather than the requested ones.
					m_Motor.MoveToPositionCESW(0, 0, cesw, zshift);
					var positions = m_Motor.CorrectedAxesPositions(0, 0, cesw, zshift);
					var realCorrectedPosition = new AxesModul.sMotorAngle(positions[0], positions[1], positions[2], positions[3]);

					DoRescan(
						scanInfo,
						camFlags,
						postProcessingSettings,
						null,
						scanAngle.Item3,
						realCorrectedPosition,
						-1,
						null,
						false,
						true);

					// A user abort ends the measurement. The catch below clears the abort flag, so
					// the next run is not aborted immediately.
					if (ourIs3DScanningToBeAborted)
					{
						throw new Exception("UserAbort");
					}
					else
					{
						foreach (var filenames in scanAngle.Item3)
						{
							if (!File.Exists(filenames))
							{
								throw new Exception("One of the X/Y/Z sensor-factor calibration measurements (PCM) was not created!");
							}
						}
					}
				}

				// ok we got the scans for determining the correction factors
				// compute the resulting XML file
				for (int camIdx = 0; camIdx < numCams; camIdx++)
				{
					var scans = new Tuple<string, SensorFactorCalibrationDirection>[scanAngles.Length];
					for (int scanAngleIndex = 0; scanAngleIndex < scanAngles.Length; scanAngleIndex++)
					{
						var filename = scanAngles[scanAngleIndex].Item3[camIdx];
						scans[scanAngleIndex] = new Tuple<string, SensorFactorCalibrationDirection>(filename, scanAngles[scanAngleIndex].Item4);
					}

					var correctionResult = ComputeDistancesFor3DCalibration(camIdx, scans);
					if (!bValidationMode)
					{
						UpdateCorrectionFrom3DCalibrationResult(device.Correction, device.Correction.Reference, (PointCloudBased3DCalibrationResult)(object)correctionResult);
					}
				}

				// The progress value 10 is raised only on success.
				ehScannerCalibrationProgress?.Invoke(this, new IntEventArgs(10));
			}
			catch (Exception ex)
			{
				ret = 1;
				ourIs3DScanningToBeAborted = false;
				log.Error(ex, "Exception occurred");
			}

			// Runs on success and failure alike: the viewer progress and progress mode are reset,
			// and the status returns to ready.
			OnViewerProgress(0);
			ProgressInit(DalroTec.eProgress.kNone);
			setStatus("DSP_STATUS_READY");
			return ret;
		}
	}
}
