/*
 * Connects to and initializes the scanner hardware, then offers the status, LED, brightness and
 * axis-reference calls that act on the motor controller card it finds. InitializeAll works through
 * the stages in order: cameras and lateral resolution, native library unlock and logging, motor
 * controller card discovery on COM ports (or a fake card for the virtual scanner), and the sensor
 * ID read. It then runs InitializeScanner on a background task alongside optional tasks for the
 * interior 3D sensor, projector and touchscreen, waits for all of them, and turns the outcome into
 * an InitializationReport. A shared state value records the stage reached, so a failure is
 * reported against the step where it happened. Most later methods act through
 * m_motorControllerCard. Those that do not check it for null require that InitializeAll has
 * already found a card.
 */
#region Using Directives

using DentInfoModul;
using SO;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Runtime;
using SO_CardControl;
using SO.Logging;
using AlneVik;
using BelvoVex;
using SO.ScannerInfo;
using SO.SensorInfo;
using SO.StereoSensorFacade;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Xml.Linq;

using AxesModul;
using SO_CameraWrapper;
using MotorControl;
using TallaRel;
using ScanModeling;

using UnitsNet;
using Tools;
using ActivityControl.UserInterfaceDevices;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Logger = SO.Logging.Logger;

#endregion

namespace ActivityControl
{
    public sealed partial class Scanner : IDisposable
    {
        /*****************************************************************************
        * Function name: InitializeAll
        * Description: Connect to the scanner.
        *
        * Return value: bool
        ****************************************************************************/

        public InitializationReport InitializeAll(IList<string> availableThemes)
        {
            // Every path below assigns this report except the early return when no COM port is
            // found, which returns its own report directly.
            InitializationReport report;

            // The stage is advanced before each step. Both the outer catch and the background task
            // report the last value set, so an exception is tagged with the stage it interrupted.
            InitializationReport.InitializationState state = InitializationReport.InitializationState.InitializationModules;

            // Access determination fields are cleared for this run. They are only populated again
            // below when calibration mode is off.
            m_accessDeterminationParams = null;
            m_accessDeterminationThread = null;
            m_accessDeterminationException = null;

            // The feature list starts empty on every initialization.
            this.AvailableSoftwareFeatures = new SO.Licensing.FeatureList();

            // Cleared up front so that a failed EEPROM read below leaves no sensor ID from an
            // earlier run.
            this.m_eepromSensorId = null;

            // PMT dimensions are read once here and passed to InitializeScanner, which sizes each
            // PmtBaseControl with them and evaluates the sensor centre from them.
            int pmtWidth = SensorProperties.Current.getWidth();
            int pmtHeight = SensorProperties.Current.getHeight();



            SystemInfo.LogMemoryStatus();

            // Environment.GetCommandLineArgs puts the program name at index 0, so the executable
            // is logged as argument[0].
            string[] cmdLineArgs = System.Environment.GetCommandLineArgs();
            for (int i = 0; i < cmdLineArgs.Length; i++)
            {
                s_scanningLogger.Debug("argument[{0}] = {1}", i, cmdLineArgs[i]);
            }

            // A new multi-case dental arch replaces any arch from a previous initialization.
            m_dentalArch = new DentalArch(JawType.MultiCase);

            try
            {
                // --- Initialize camera(s) ------------------
                s_scanningLogger.Info("Initializing camera(s)");
                // From here until ReadingCardIdentity is set, any exception is reported as a
                // camera-module failure, including the native library and COM port steps.
                state = InitializationReport.InitializationState.ModuleCameras;

                // The serial-number-to-index map may be null (no camera entries, or a legacy first
                // camera), and CreateCams receives that null as is.
                m_cameras = CreateCams(CameraSerialNumberToInternalIndex(SensorProperties.Current));

                CreateServiceAndProjectRepositoryDirectories();

                // The virtual scanner gets a fixed lateral resolution when the sensor properties
                // lack one. Real hardware tries to infer it from camera 0. If inference fails, the
                // setting stays absent.
                if (VirtualScannerEnabled)
                {
                    if (!SensorProperties.Current.hasLateralResolution())
                    {
                        SensorProperties.Current.setLateralResolution(0.061f);
                    }
                }
                else if (!SensorProperties.Current.hasLateralResolution())
                {
                    if (m_cameras != null && m_cameras[0] != null)
                    {
                        (int width, int height) = m_cameras[0].PhysicalSensorResolution;
                        // Example: camera 0 reports 1280x960, so 0.0788 is returned and stored. A
                        // resolution outside the table returns -1, which is only logged and not
                        // stored.
                        float inferredLateralResolution = InferLateralResolutionFromCameraSensorResolution(width, height);
                        s_scanningLogger.Info("sensor.xml didn't contain LateralResoulution entry. Inferred lateral resolution = {0} from physical sensor resolution {1}x{2}.", inferredLateralResolution, width, height);
                        if (inferredLateralResolution > 0)
                        {
                            SensorProperties.Current.setLateralResolution(inferredLateralResolution);
                        }
                    }
                }
                // -------------------------------------------

                // --- Unlock DLL! ---------------------------
                var dllUnlockResult = PagodaLibWrapper.PAGDLL_UnlockDLL(Environment.TickCount ^ 26052007);
                // The native library must unlock successfully. Any other return value throws, and
                // the outer catch reports it with the ModuleCameras state.
                if (dllUnlockResult != PagodaLibWrapper.PAGRetVal.PAG_OK)
                    throw new soException(LogLevel.Error, GetPagodaReturnValueString(dllUnlockResult));
                // -------------------------------------------

                var logFilename = Path.Combine(SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.SessionDirectory, "SO_ScanProcessing.log");

                // The same result variable is reused for the scan-processing logging call.
                // EnableLogging is passed as 1 or 0, and the log file is placed in the session
                // directory.
                dllUnlockResult = (PagodaLibWrapper.PAGRetVal)AlneVik.ScanProcessor.enableLogging(SystemSettings.Instance.EnableLogging ? 1 : 0, new FilePath(logFilename));
                if (dllUnlockResult != PagodaLibWrapper.PAGRetVal.PAG_OK)
                    throw new soException(LogLevel.Error, GetPagodaReturnValueString(dllUnlockResult));

                // A negative setting leaves the library's thread count untouched. Zero or any
                // positive value is passed on, and the returned code is not checked.
                if (SystemSettings.Instance.NumThreads >= 0)
                {
                    var numThreadsResult = PagodaLibWrapper.PAGDLL_SetNumThreads(SystemSettings.Instance.NumThreads);
                }

                // A constructor failure is swallowed, and m_motorController is left as it was.
                // InitializeScanner calls Init through a null-conditional, so a null controller is
                // tolerated there.
                try
                {
                    m_motorController = new MotorController(SystemSettings.Instance.ScannerXmlFilePath);
                }
                catch
                {
                    // irrelevant for scanners without motors
                }

                // --- Communication with Motor Control Chip ---
                int comPortNr = -1;

                // comPortNr stays -1 unless a card is found. The virtual scanner supplies a fake
                // card and port 0 up front, which skips the COM search.
                if (VirtualScannerEnabled)
                {
                    m_motorControllerCard = VirtualScannerUtils.CreateFakeMotorControllerCard();
                    comPortNr = 0;
                }

                // search serial port!
                m_comInterface = CreateComInterface(m_cameras, SensorProperties.Current.getCameraInfo());

                // The COM search runs only when the virtual branch did not already provide a card.
                if (m_motorControllerCard == null)
                {
                    s_scanningLogger.Info("Iterating COM ports");

                    // Candidate ports are tried in this order: the configured runtime port, every
                    // "COMn" name the system reports, then 0 as the last fallback. Example:
                    // configured 3 with ports COM1 and COM3 gives [3, 1, 3, 0].
                    List<byte> pciCardPortList = new List<byte>();

                    if (RuntimeSettings.Instance.ComPortNumber != null)
                    {
                        pciCardPortList.Add((byte)RuntimeSettings.Instance.ComPortNumber.Value);
                    }

                    string[] names = System.IO.Ports.SerialPort.GetPortNames();

                    foreach (string myPortName in names)
                    {
                        if (myPortName.StartsWith("COM"))
                        {
                            // The digits after "COM" are parsed as a short and then cast to a
                            // byte. A non-numeric suffix makes Convert.ToInt16 throw, which ends
                            // in the outer catch.
                            pciCardPortList.Add((byte)Convert.ToInt16(myPortName.Substring(3)));
                        }
                    }

                    pciCardPortList.Add(0);		// default comport

                    // A null result leaves comPortNr at -1, which triggers the early return below.
                    m_motorControllerCard = MotorControllerCard.findScannerCard(m_comInterface, pciCardPortList.ToArray());

                    s_scanningLogger.Debug("DONE.");

                    if (m_motorControllerCard != null)
                    {
                        // The port actually used is taken from the card's communicator, which may
                        // differ from the first candidate.
                        comPortNr = m_motorControllerCard.getPortCommunicator().Port;

                        s_scanningLogger.Info("Scanner found at COM port [{0}]", comPortNr);
                        s_scanningLogger.Info("Firmware No: [{0}]", m_motorControllerCard.VersionString());
                    }
                }

                // --- Communication with Motor Control Chip DONE ---

                if (comPortNr == -1)
                {
                    // With no card, Connected is set false and a report carrying only the current
                    // stage is returned. No background or optional-component tasks have been
                    // started at this point.
                    s_scanningLogger.Error("ERROR: No COM port for Scanner found!");
                    this.Connected = false;
                    return new InitializationReport(state);
                }

                // --- Reading Firmware-ID (Bootloader Version = Alpha Version No.) ---
                state = InitializationReport.InitializationState.ReadingCardIdentity;

                if (VirtualScannerEnabled)
                {
                    s_scanningLogger.Info("Scanner found: Using Virtual Scanner");
                }
                else
                {
                    s_scanningLogger.Info("Scanner found @ COM port {0}", comPortNr);
                }
                // --- Reading Firmware-ID DONE -----------------


                m_eepromSensorId = null;
                try
                {
                    // The virtual scanner has no EEPROM, so its sensor ID is taken from the regex
                    // match on the calibration directory's last path segment.
                    if (VirtualScannerEnabled)
                    {
                        string directory = Path.GetFileName(FolderPath.RemoveDirectorySeparatorAtEnd(SystemSettings.Instance.CalibrationDirectory));
                        System.Text.RegularExpressions.Match m = SensorID.Regex.Match(directory);
                        var id = new IxbeLix.SO_SensorID(m.Value);
                        m_eepromSensorId = new EEPROMSensorID(id);
                    }
                    else
                    {
                        // --- Reading Sensor id from EEPROM ---------------
                        m_eepromSensorId = new EEPROMSensorID(new EfficientSensorIdOperation(m_motorControllerCard).ReadSensorId());
                    }

                    // The logged value is the ID just read, or the ID derived from the directory
                    // for the virtual scanner.
                    s_scanningLogger.Info("Sensor ID: {0}", m_eepromSensorId);
                }
                catch (Exception e)
                {
                    // log empty sensor id
                    s_scanningLogger.Error(e, "Exception: A sensor ID could not be read from the EEPROM");
                    // Any read failure is logged and leaves the ID null. Initialization continues
                    // without it.
                    m_eepromSensorId = null;
                }

                // The EEPROM ID is cross-checked against the ID embedded in the calibration
                // directory name. A mismatch is only logged and does not stop initialization.
                if (m_eepromSensorId != null)
                {
                    string directory = Path.GetFileName(FolderPath.RemoveDirectorySeparatorAtEnd(SystemSettings.Instance.CalibrationDirectory));
                    System.Text.RegularExpressions.Match m = SensorID.Regex.Match(directory);
                    if (m.Success)
                    {
                        SensorID idFromFile = new SensorID(m.Value);
                        s_scanningLogger.Info("Sensor ID from SO folder: [{0}]", idFromFile);

                        if (!m_eepromSensorId.Equals((IxbeLix.SO_SensorID)idFromFile))
                        {
                            s_scanningLogger.Error("SensorId in EEPROM: {0} doesn't match SensorId {1} from used calibration directory {2}",
                                                            m_eepromSensorId, idFromFile, SystemSettings.Instance.CalibrationDirectory);
                        }
                    }
                }

                // --- Reading Sensor id from EEPROM done -----------

                RuntimeSettings.Instance.ComPortNumber = (comPortNr >= 0 && comPortNr <= 255) ?
                                                                                 (byte?)comPortNr :
                                                                                  null;

                // Outside calibration mode, fixators are added to the scanner XML and access
                // determination starts with the sensor ID string.
                if (!m_calibrationModeEnabled)
                {
                    DeviceInfo.Current.AddFixatorsToScannerXML();

                    this.StartAccessDetermination(GetEEPROMSensorID().ToString());
                }
                // InitializeScanner runs on a pool thread starting from the current stage. It
                // returns its final stage and any exception in a tuple instead of throwing, so its
                // errors never reach the outer catch.
                Task<Tuple<InitializationReport.InitializationState, Exception>> task = Task.Factory.StartNew(() => this.InitializeScanner(state, pmtWidth, pmtHeight));

                // Failed optional components are collected here. They only appear in the report
                // when the main initialization succeeds.
                List<InitializationReport.OptionalComponentWarning> warnings = new List<InitializationReport.OptionalComponentWarning>();

                // Each optional component gets its own task, started only when DeviceInfo declares
                // it. These tasks run concurrently with InitializeScanner.
                Task<IStereoSensor> taskInterior3dSensor = null;
                if (DeviceInfo.Current.HasInterior3DSensor)
                {
                    taskInterior3dSensor = Task.Factory.StartNew(() => this.InitializeInterior3DSensor(DeviceInfo.Current, m_calibrationModeEnabled));
                }

                Task<SO_ProjectorApiFacade.IInteriorProjector> taskInteriorProjector = null;
                if (DeviceInfo.Current.HasInteriorProjector)
                {
                    taskInteriorProjector = Task.Factory.StartNew(() => this.InitializeInteriorProjector(DeviceInfo.Current, m_calibrationModeEnabled));
                }

                Task<ActivityControl.UserInterfaceDevices.ComplexTouchscreen.ComplexTouchscreenPollingThread> taskCTS = null;
                if (DeviceInfo.Current.HasComplexTouchscreenDisplay)
                {
                    taskCTS = Task.Factory.StartNew(() => this.InitializeComplexTouchscreen(availableThemes));
                }

                // Task.Result blocks until the task finishes. An exception inside a task surfaces
                // as an AggregateException and is reported by the outer catch.
                if (taskInterior3dSensor != null)
                {
                    Interior3DSensor = taskInterior3dSensor.Result;

                    if (Interior3DSensor == null)
                    {
                        warnings.Add(InitializationReport.OptionalComponentWarning.Interior3DSensor);
                    }
                }

                // The projector is handled after the 3D sensor because its calibration check uses
                // the sensor's serial number.
                if (taskInteriorProjector != null)
                {
                    InteriorProjector = taskInteriorProjector.Result;
                    if (InteriorProjector != null)
                    {
                        // When the sensor is absent, the serial number stays null and the
                        // coordinate-system source check is skipped, as the warning states.
                        string sensorSerialNumber = null;
                        if (Interior3DSensor != null)
                        {
                            sensorSerialNumber = Interior3DSensor.GetSerialNumber();
                        }
                        else
                        {
                            s_scanningLogger.Warn("Interior 3D sensor is missing. 'coordinate system source match' test of interior projector calibration data will be skipped.");
                        }

                        try
                        {
                            // Projector calibration is loaded from calibProjector.json in the
                            // calibration directory. It is matched against the EEPROM sensor ID
                            // and the sensor serial number, and uses the device's minimum pixels
                            // per millimetre.
                            InteriorProjector.SetCalibrationInformation(Path.Combine(SystemSettings.Instance.CalibrationDirectory, "calibProjector.json"),
                                                                                            this.GetEEPROMSensorID().ToString(),
                                                                                            sensorSerialNumber,
                                                                                            DeviceInfo.Current.InteriorProjectorInfo.MinimumPixelPerMillimeter);
                        }
                        catch (Exception e)
                        {
                            // In calibration mode the exception is swallowed, and the projector
                            // stays assigned without a warning. Otherwise the projector is dropped
                            // and reported as a warning.
                            if (m_calibrationModeEnabled == false)
                            {
                                s_scanningLogger.Error(e, "While setting interior projector calibration data");
                                InteriorProjector = null;
                                warnings.Add(InitializationReport.OptionalComponentWarning.InteriorProjector);
                            }
                        }
                    }
                    else
                    {
                        warnings.Add(InitializationReport.OptionalComponentWarning.InteriorProjector);
                    }
                }
                if (taskCTS != null)
                {
                    // A null touchscreen from the task becomes a CTS warning.
                    this.Touchscreen = taskCTS.Result;
                    if (this.Touchscreen == null)
                    {
                        warnings.Add(InitializationReport.OptionalComponentWarning.CTS);
                    }
                }

                // The main task is awaited last. Its stage becomes the reported stage, and its
                // exception, if any, replaces the collected warnings in the report.
                var result = task.Result;
                state = result.Item1;
                if (result.Item2 != null)
                {
                    s_scanningLogger.Error(result.Item2, "Exception occurred");
                    report = new InitializationReport(state, result.Item2);
                }
                else
                {
                    s_scanningLogger.Info("InitializeAll() DONE.");
                    report = new InitializationReport(InitializationReport.InitializationState.AllInitializationsOkay, warnings);
                }
            }
            catch (Exception e)
            {
                // Catches failures from the synchronous steps and from the Result of the
                // optional-component tasks, reporting the stage reached so far.
                s_scanningLogger.Error(e, "Exception occurred");
                report = new InitializationReport(state, e);
            }

            return report;
        }

        /// <summary>
        /// Builds a camera serial number to index map. It returns null when there are no camera
        /// entries or when the first entry is legacy; only the first entry is checked.
        /// Dictionary.Add throws on a repeated serial number.
        /// </summary>
        private static Dictionary<String,Int32> CameraSerialNumberToInternalIndex(SensorProperties info)
        {
            CameraInfo[] _info = info.getCameraInfo();
            if (_info.Length == 0)
            {
                return null;
            }

            if (_info[0].IsLegacy())
            {
                return null;
            }

            Dictionary<String,Int32> dic = new Dictionary<String, Int32>();
            foreach(var infoElem in _info)
            {
                dic.Add(infoElem.SerialNumber,infoElem.Index);
            }
            return dic;
        }

        /// <summary>
        /// Desperate attempt to restore broken out sensor.xml for old sensors.
        /// </summary>
        /// <param name="physicalWidth">Physical camera sensor width</param>
        /// <param name="physicalHeight">Physical camera sensor height</param>
        /// <returns>Lateral resolution (if found) else -1</returns>
        private static float InferLateralResolutionFromCameraSensorResolution(int physicalWidth, int physicalHeight)
        {
            // Exact lookup on width and height pairs only. Swapped dimensions such as 960x1280
            // match nothing and fall through to -1.
            if (physicalWidth == 1280 && physicalHeight == 960)
            {
                return 0.0788f;
            }

            if (physicalWidth == 2464 && physicalHeight == 2056)
            {
                return 0.0333f;
            }

            if (physicalWidth == 2592 && physicalHeight == 1944)
            {
                return 0.0365f;
            }

            if (physicalWidth == 1296 && physicalHeight == 964)
            {
                return 0.0683f;
            }

            if (physicalWidth == 1280 && physicalHeight == 1024)
            {
                return 0.05826f;
            }

            if (physicalWidth == 1928 && physicalHeight == 1448)
            {
                return 0.0461f;
            }

            if (physicalWidth == 2048 && physicalHeight == 1536)
            {
                return 0.0431f;
            }

            if (physicalWidth == 2448 && physicalHeight == 1668)
            {
                return 0.0303f;
            }

            // -1 marks no match. InitializeAll stores only values greater than zero.
            return -1f;
        }

        /// <summary>
        /// Runs on the background task started by InitializeAll. It never throws: any exception is
        /// returned with the stage reached. The stage moves to InitializationPMTs only once the
        /// earlier hardware setup has passed.
        /// </summary>
        public Tuple<InitializationReport.InitializationState, Exception> InitializeScanner(InitializationReport.InitializationState state,
                                                                                            int pmtWidth,
                                                                                            int pmtHeight)
        {
            try
            {
                // Connected is set before any step can fail, and nothing in this method resets it
                // on error.
                this.Connected = true;

                this.InitThinningSettings();

                // The null-conditional skips Init when the MotorController constructor failed in
                // InitializeAll.
                this.m_motorController?.Init(this.m_motorControllerCard);

                // A simple touchscreen is created on the card. The busy indicator is shown only on
                // real hardware.
                if (DeviceInfo.Current.HasSimpleTouchscreenDisplay)
                {
                    SimpleTouchscreen simpleTouchscreen = new SimpleTouchscreen(m_motorControllerCard);
                    if (!this.VirtualScannerEnabled)
                    {
                        simpleTouchscreen.ShowBusy(-1f);
                    }
                    this.Touchscreen = simpleTouchscreen;
                }

                this.SetStatusLED(StatusLED.Off);

                // VCOM is sent only when a card exists, the sensor defines VCOM, and the device
                // lacks that projector type. A non-zero return is logged but does not stop
                // initialization.
                if ((m_motorControllerCard != null) &&
                    SensorProperties.Current.hasVCOM() &&
                    !DeviceInfo.Current.getHasTexasInstrumentsProjector())
                {
                    if (m_motorControllerCard.SendVCOM(SensorProperties.Current.getVCOM()) != 0)
                    {
                        s_scanningLogger.Error("Critical error: could not send {0} as VOM value",
                                               SensorProperties.Current.getVCOM());
                    }
                    else
                    {
                        s_scanningLogger.Debug("using {0} for VCOM", SensorProperties.Current.getVCOM());
                    }
                }

                // Without axis transforms, rotation correction and calibration evaluation are
                // switched on globally.
                if (DeviceInfo.Current.AxesTrafos == null)
                {
                    AxesFuncs.bCorrectRotation = true;
                    SystemSettings.Instance.EvaluateCalibration = true;
                }

                state = InitializationReport.InitializationState.InitializationPMTs;
                // The axes model must exist before the PMTs are built.
                this.Axes = new AxesFuncs();

                this.Axes.EnsureAxesModelExists();

                CameraInfo[] cameraInfo = SensorProperties.Current.getCameraInfo();
                // One PMT is created per camera entry, each with its own output folder under the
                // calibration directory. Its cyclopian parameters pair that camera's triangulation
                // angle with camera 0's.
                m_pmts = new PmtBaseControl[cameraInfo.Length];

                for (int i = 0; i < cameraInfo.Length; i++)
                {
                    m_pmts[i] = CreatePmtBaseControl(i, Path.Combine(SystemSettings.Instance.CalibrationDirectory, cameraInfo[i].OutputFolder), pmtWidth, pmtHeight);

                    m_pmts[i].SetCyclopianParameters(SensorProperties.Current.getCameraInfo()[i].TriangulationAngle, SensorProperties.Current.getCameraInfo()[0].TriangulationAngle);
                }

                // Last measured distances are kept per camera, so each array length matches the
                // camera count.
                LastMeasuredXDistance = new double[cameraInfo.Length];
                LastMeasuredYDistance = new double[cameraInfo.Length];
                LastMeasuredZDistance = new double[cameraInfo.Length];


                // start at middle of sensor field

                (float x, float y, float z) = m_pmts[0].EvaluateXyz((short)(pmtWidth / 2), (short)(pmtHeight / 2));


                // The centre comes from camera 0 at pixel (pmtWidth/2, pmtHeight/2). For example,
                // 1280x1024 gives (640, 512). With no camera entries, m_pmts[0] throws, and the
                // error is returned with the InitializationPMTs stage.
                DeviceInfo.Current.setPmtMiddlePoint(x, y, z);

                s_scanningLogger.Debug("PMT Center: {0}, {1}, {2}", x, y, z);

                // LoadStrategyFile rethrows, so a bad strategy file ends initialization with the
                // InitializationPMTs stage.
                LoadStrategyFile();

                s_scanningLogger.Info("Using ModelTraySystem: {0}", DeviceInfo.Current.getModelTraySystem());

                // Any previous processing manager is terminated before being replaced. The new one
                // runs Processing3dApp.exe from the application base directory, and its progress
                // and finished events are wired to this scanner.
                this.ProcessingManager?.terminate();

                this.ProcessingManager = new ProcessingManager(new FilePath(new FolderPath(AppDomain.CurrentDomain.BaseDirectory), "Processing3dApp.exe"));
                ProcessingManager.myProgressEventHandler += OnProcessingChainProgress;
                ProcessingManager.myChainFinishedEventHandler += OnProcessingChainFinished;

                /* Button is used by scan unit, therefore front buttons / LEDs will be
                   switched off */
                if ((m_motorControllerCard != null) &&
                    (
                        (
                            OemSettings.IsAG && (DeviceInfo.Current.IsActivity885 || DeviceInfo.Current.IsActivity855 || DeviceInfo.Current.IsCeramillMap600)
                        )
                    ))
                {
                    // The return value of SetBlinking(0) is used to detect the hardware button.
                    // When the button is present, Touchscreen is replaced by a polling thread on
                    // the card and the COM camera, which requires m_cameras to be set.
                    m_hasHardwareButton = m_motorControllerCard.SetBlinking(0);

                    if (m_hasHardwareButton)
                    {
                        s_scanningLogger.Debug("Scanner has single front LED!");
                        Touchscreen = new HardwareButtonPollingThread(m_motorControllerCard, m_cameras[GetComCameraIndex(SensorProperties.Current.getCameraInfo())]);
                    }
                }
                else
                {
                    m_hasHardwareButton = false;
                }

                // The click mask is cleared for legacy buttons. This call does not check the card
                // for null.
                if (DeviceInfo.Current.HasLegacyHardwareButton)
                {
                    m_motorControllerCard.SetClickMask(0);
                }

                if (m_motorControllerCard != null)
                {	// send hardware parameter via com-port to motorstate card
                    s_scanningLogger.Info("SendMotorParameter() - if not okay: maybe the SO folder doesn't match the hardware?");

                    // Motor parameters go to the card only when one exists. The log line suggests
                    // a mismatched calibration folder if this fails.
                    m_motorControllerCard.SendMotorParameter();

                    s_scanningLogger.Debug("DONE.");
                }

                // calculate plate restriction for global "z" rotation
                double maxWedge = DeviceInfo.Current.getMaxWedgeAngleWithRespectToNullPos();

                // The maximum wedge angle is only logged here.
                s_scanningLogger.Debug("Viewer3DControl::LoadSettings() max wedge: {0}", maxWedge);
            }
            catch (Exception e)
            {
                // The exception is returned rather than thrown, so InitializeAll can report it
                // together with the stage.
                return new Tuple<InitializationReport.InitializationState, Exception>(state, e);
            }

            return new Tuple<InitializationReport.InitializationState, Exception>(state, null);
        }

        /// <summary>
        /// </summary>
        /// <param name="param">Parameter is an instance of class TrivialWrapper&lt;IStereoSensor&gt; which will receive the result.</param>
        private void ConnectToInterior3DSensor(object param)
        {
            // Thread start routine. The parameter must be a TrivialWrapper of IStereoSensor; any
            // other type makes the cast null and the assignment throw. Every exception is logged,
            // leaving Value unset, so the caller sees null.
            try
            {
                Scanner.TrivialWrapper<IStereoSensor> wrapper = param as Scanner.TrivialWrapper<IStereoSensor>;
                // Init virtual 3d sensor or real sensor
                wrapper.Value = this.VirtualScannerEnabled
                                    ? (IStereoSensor)new SO.StereoSensorFacade.Virtual.StereoSensor()
                                    : (IStereoSensor)new SO.StereoSensorFacade.Hardware.StereoSensor();
            }
            catch (Exception exc)
            {
                s_scanningLogger.Error(exc, "Couldn't initialize interior 3D sensor");
            }
        }

        /// <summary>
        /// Attempts to connect to the interior 3D sensor. Works in a background thread in
        /// to not block the main thread during the connection attempt.
        /// </summary>
        /// <param name="timeout">Timeout for the connection attempt</param>
        /// <returns>Instance of the 3D sensor</returns>
        public IStereoSensor ConnectToInterior3DSensor(TimeSpan timeout)
        {
            // Connects on a dedicated thread so a hanging constructor cannot block the caller past
            // the timeout.
            TrivialWrapper<IStereoSensor> wrapper = new TrivialWrapper<IStereoSensor>();
            Thread connectionThread = new Thread(this.ConnectToInterior3DSensor);

            connectionThread.Start(wrapper);

            // On timeout the thread is aborted and given up to the same timeout again to exit, so
            // the worst-case wait is about twice the timeout before TimeoutException.
            if (false == connectionThread.Join(timeout))
            {
                // thread did not return in time, we give up
                connectionThread.Abort();
                connectionThread.Join(timeout); // try to wait for exit
                throw new TimeoutException("Connection attempt to interior 3d sensor timed out.");
            }

            // A null Value means the worker logged a failure, and this turns it into
            // InvalidOperationException.
            return wrapper.Value ?? throw new InvalidOperationException("No interior 3d sensor found");
        }

        /// <summary>
        /// Strategy.xml is required, and its errors are logged and rethrown. Strategy_custom.xml is
        /// optional and, when present, is merged into the base list. m_strategyList is already
        /// replaced before the custom file is read, so a custom-file error leaves the base
        /// strategies loaded while still propagating.
        /// </summary>
        public void LoadStrategyFile()
        {
            try
            {
                s_scanningLogger.Info("Reading Strategy.xml");
                m_strategyList = new ReadActivityXML(new FilePath(ResourceDirectories.ResourcesDir, "Strategy.xml")).ReadStrategy();
                s_scanningLogger.Debug("DONE.");
            }
            catch (Exception exc)
            {
                s_scanningLogger.Debug(exc, "Exception while reading Strategy.xml -> check your latest changes! format could be wrong.");
                throw;
            }
            try
            {
                FilePath customStrategyXml = new FilePath(ResourceDirectories.ResourcesDir, "Strategy_custom.xml");

                if (customStrategyXml.FileExists())
                {
                    s_scanningLogger.Debug("Found Strategy_custom.xml, Reading");

                    Strategy43D customStrategies = new ReadActivityXML(customStrategyXml).ReadStrategy();

                    m_strategyList.MergeStrategies(customStrategies);

                    s_scanningLogger.Debug("DONE.");
                }
            }
            catch (Exception exc)
            {
                s_scanningLogger.Debug(exc, "Exception while reading Strategy_custom.xml -> check your latest changes! format could be wrong.");
                throw;
            }
        }

        /// <summary>
        /// Does nothing unless a hardware button was detected and a card exists. Clickable maps to
        /// 255 and otherwise to 0. The click mask is set only on legacy-button devices, while
        /// blinking is set on all of them.
        /// </summary>
        public void EnableLegacyHardwareButton(bool clickable)
        {
            if ((!m_hasHardwareButton) || (m_motorControllerCard == null))
            {
                return;
            }

            if (DeviceInfo.Current.HasLegacyHardwareButton)
            {
                m_motorControllerCard.SetClickMask((byte)(clickable ? 255 : 0));
            }

            m_motorControllerCard.SetBlinking((byte)(clickable ? 255 : 0));
        }

        /// <summary>
        /// Returns without storing anything when there is no card. The code is upper-cased, so
        /// "dsp_status_ready" matches DSP_STATUS_READY and is stored as a WARNING. With overwrite
        /// false, an identical current status is skipped. Unrecognised codes change nothing.
        /// </summary>
        public void SetStatus(string status_code, bool overwrite = true)
        {
            if (m_motorControllerCard == null)
                return;

            // A null status_code throws here.
            string myUpperCaseStatusCode = status_code.ToUpperInvariant();

            if (!overwrite && myUpperCaseStatusCode.Equals(GetStatus()))
                return;

            if (myUpperCaseStatusCode.Equals("DSP_STATUS_READY"))
            {
                this.SetMessageStatus(new MessageStatus(myUpperCaseStatusCode, MessageStatus.eCategory.WARNING));
            }
            else if (myUpperCaseStatusCode.Equals("DSP_STATUS_2DSCANN"))
            {
                this.SetMessageStatus(new MessageStatus(myUpperCaseStatusCode, MessageStatus.eCategory.MESSAGE));
            }
            else if (myUpperCaseStatusCode.Equals("DSP_STATUS_3DSCANN"))
            {
                this.SetMessageStatus(new MessageStatus(myUpperCaseStatusCode, MessageStatus.eCategory.MESSAGE));
            }
            else if (myUpperCaseStatusCode.Equals("DSP_STATUS_RESCAN"))
            {
                this.SetMessageStatus(new MessageStatus(myUpperCaseStatusCode, MessageStatus.eCategory.MESSAGE));
            }
            else if (myUpperCaseStatusCode.Equals("DSP_STATUS_MATCHING"))
            {
                this.SetMessageStatus(new MessageStatus(myUpperCaseStatusCode, MessageStatus.eCategory.MESSAGE));
            }
            else if (myUpperCaseStatusCode.Equals("DSP_STATUS_QSTARTMATCHING"))
            {
                this.SetMessageStatus(new MessageStatus(myUpperCaseStatusCode, MessageStatus.eCategory.WARNING));
            }
            else if (myUpperCaseStatusCode.Equals("DSP_STATUS_QSTART3DSCAN"))
            {
                this.SetMessageStatus(new MessageStatus(myUpperCaseStatusCode, MessageStatus.eCategory.WARNING));
            }
            else if (myUpperCaseStatusCode.Equals("DSP_STATUS_DENTDEFINE"))
            {
                this.SetMessageStatus(new MessageStatus(myUpperCaseStatusCode, MessageStatus.eCategory.WARNING));
            }
        }

        public string GetStatus()
        {
            // Null until the first SetMessageStatus call.
            return this.m_messageStatus?.Status;
        }

        /// <summary>
        /// The status is stored first, so GetStatus reflects it even when the LED and button
        /// updates below are skipped.
        /// </summary>
        public void SetMessageStatus(MessageStatus ms)
        {
            this.m_messageStatus = ms;

            if ((!DeviceInfo.Current.HasLegacyHardwareButton) || (m_motorControllerCard == null))
            {
                return;
            }

            // Category LEDs are set only without a detected button and without that projector
            // type. Categories other than WARNING and MESSAGE set no category LED, but the
            // clickable LED is still sent.
            if (!m_hasHardwareButton && !DeviceInfo.Current.getHasTexasInstrumentsProjector())
            {
                // switch on front led(s)
                switch (ms.Category)
                {
                    case MessageStatus.eCategory.WARNING:
                        m_motorControllerCard.SetLED(17);
                        break;
                    case MessageStatus.eCategory.MESSAGE:
                        m_motorControllerCard.SetLED(18);
                        break;
                }
                m_motorControllerCard.SetLED(33); // show button as clickable!
            }

            // switch on front button - only for the controllers with buttons!
            m_motorControllerCard.SetClickMask(this.m_hasHardwareButton ? (byte)255 : (byte)15); // only earlier Chips have button!
        }

        public void UseLED(SO_CardControl.SO_Card.ESOC_LICHT ledToUse)
        {
            // This call does not check the card for null, so it requires that InitializeAll found
            // one.
            m_motorControllerCard.Licht(ledToUse);
        }

        public void TurnLightOn()
        {
            // Devices that use RGB LEDs as 2D light get the white LED through LEDLight. Others use
            // the 2D LED through Licht.
            if (!DeviceInfo.Current.useRGBLEDSas2DLight())
            {
                m_motorControllerCard.Licht(SO_CardControl.SO_Card.ESOC_LICHT.SOCL_LED2D);
            }
            else
            {
                m_motorControllerCard.LEDLight(SO_CardControl.SO_Card.ESOC_LICHT.SOCL_LEDWTH);
            }
        }
        public void TurnLightOff()
        {
            // The API is chosen by color texture support, not by the RGB flag used in TurnLightOn.
            if (!DeviceInfo.Current.isColorTextureSupported())
            {
                m_motorControllerCard.Licht(SO_CardControl.SO_Card.ESOC_LICHT.SOCL_OFF);
            }
            else
            {
                m_motorControllerCard.LEDLight(SO_CardControl.SO_Card.ESOC_LICHT.SOCL_OFF);
            }
        }

        public void Set2DBrightness(int new2DBrightness)
        {
            // Passes the value straight to the card without a null check or a range check.
            m_motorControllerCard.Set2DHelligkeits(new2DBrightness);
        }

        public void Set3DBrightness(int new3DBrightness)
        {
            // Passes the value straight to the card without a null check or a range check.
            m_motorControllerCard.Set3DHelligkeits(new3DBrightness);
        }
        public void AdjustBrightness(SO.ApplicationSettings.Enumerations.PlasterTypes plasterType)
        {
            // Bright plaster uses 55, dark plaster uses 100, and any other type uses 75.
            switch (plasterType)
            {
                case SO.ApplicationSettings.Enumerations.PlasterTypes.Bright: Set3DBrightness(55); break;
                case SO.ApplicationSettings.Enumerations.PlasterTypes.Dark: Set3DBrightness(100); break;
                default: Set3DBrightness(75); break;
            }
        }

        public bool CheckIfCoverIsOpenByCommand()
        {
            // The virtual scanner reports the cover as closed. Real hardware requires a card.
            if (this.VirtualScannerEnabled)
            {
                return false;
            }

            return m_motorControllerCard.CheckIfCoverIsOpenByCommand();
        }

        // PUBLIC!
        public bool Referenz()
        {
            // Connect must succeed and a card must exist. The axis flags are OR'd into one byte
            // mask for a single reference run, and the card's result is returned; false otherwise.
            if (Connect() && m_motorControllerCard != null)
            {
                return m_motorControllerCard.Referenzfahrt((byte)(MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_0 |
                                                     MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_1 |
                                                     MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_2 |
                                                     MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_3 |
                                                     MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_4 |
                                                     MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_4));
            }

            return false;
        }

        // PUBLIC!
        public bool Referenz(MotorControllerCard.ESOC_Achsen achse)
        {
            // Unlike the parameterless overload, this does not call Connect. It only needs a card
            // and passes the single axis flag as the mask.
            if (m_motorControllerCard != null)
            {
                return m_motorControllerCard.Referenzfahrt((byte)achse);
            }

            return false;
        }
    }
}
