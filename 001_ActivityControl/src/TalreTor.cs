/*
 * Keeps one static scanner instance and static handles to the motor controller, control card and
 * cameras, and uses them to move the axes to reference, service and tooth-presentation positions.
 * It also computes target axis dictionaries without moving, checks the control-card connection,
 * finishes the licence check run on another thread, and builds arguments for abort and removal
 * dialogs. The constructor registers the new instance as the static scanner and creates the wait
 * events. It also fills a 256-entry grey palette and starts a thread that polls the Escape key and
 * sets the static abort flag. StopThreads ends that polling loop, aborts the worker threads and
 * terminates the processing manager.
 */
namespace ActivityControl
{
    using ActivityControl.Actions;
    using AxesModul;
    using DentInfoModul;
    using MotorControl;
    using SO_CardControl;
    using IxbeLix;
    using DalroTec;
    using TallaRel;
    using AlneVik;
    using SO_ProjectorApiFacade;
    using SO_ScanPlanning;
    using RenmeTix;
    using BelvoVex;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Tools;
    using Tools.InfoText;
    using Action = ActivityControl.Actions.Action;

    /// <summary>
    /// Control all activities of the scanner from the outside. An activity can
    /// be scanning of the object or calibration of the camera.
    /// </summary>
    public partial class TalreTor: IDisposable
    {
        #region Fields

        /// <summary>
        /// Returns the most recently constructed instance, because the constructor overwrites
        /// ourScanner each time. Static members that dereference Scanner, such as the import
        /// helpers and Move2ServicePosition, fail with a null reference if no instance has been
        /// created yet.
        /// </summary>
        public static TalreTor Scanner => ourScanner;
        public static double[] dLastMeasuredXDistance;
        public static double[] dLastMeasuredYDistance;
        public static double[] dLastMeasuredZDistance;
        public static Queue Queue3DData;

        public bool bUniversal;

        public SO.StereoSensorFacade.IStereoSensor m_interior3DSensor;
        public SO_ProjectorApiFacade.IInteriorProjector m_interiorProjector;

        public AxesFuncs m_fun = null;

        public static AlneVik.ProcessingChain ourProcessingChain = null;
        public static ProcessingManager ourProcessingManager = null;
        public static ScanModeling.Objects.ScanObject ourScanObject = null;


        public ScannerPollingThread m_Touchscreen = null;

        public Viewer3DControl m_Viewer3DControl = null;

        public Viewer3D m_Viewer3D = null;

        private int PMT_Execute_counter = 0;
        private int acquireFringeImages_dumpFringeImagesCounter = 0;
        private int acquireFringeImages_dumpInvalidFringeImagesCounter = 0;
        private int acquireRGBTextureImages_counter = 0;
        public bool IsScanInterupted = false;
        private int asyncInterior3DSensorMeasurementDuring2DScan_counter = 0;
        private int take2DScanImages_counter = 0;

        /// <summary>
        /// Reference to Activity.
        /// </summary>
        private static TalreTor ourScanner = null;

        /// <summary>
        /// Reference to connected cameras. index 1 = second camera.
        /// </summary>
        private static SO_CameraWrapper.Camera[] m_Cameras = null;

        /// <summary>
        /// Flag if process of 3D-data creation has to be terminated.
        /// </summary>
        private static bool ourIs3DScanningToBeAborted = false;

        /// <summary>
        /// Flag if the Messen-Thread has finished
        /// </summary>
        private static bool m_MessenThreadFinished = true;

        private static CancellationTokenSource s_process3DDataAbortSignal = null;

        /// <summary>
        /// Reference to the axis-control.
        /// </summary>
        private static MotorControl.MotorController m_Motor = null;

        /// <summary>
        /// Reference to control-card.
        /// </summary>
        private static MotorControl.MotorControllerCard ourCard = null;


        /// <summary>
        /// name of selected strategy
        /// </summary>
        private static string ourScanStrategyName = null;

        private static bool m_MessungActive = false;

        /// <summary>
        /// Constructed non-signaled in the constructor. As a ManualResetEvent it stays signaled
        /// after Set until Reset is called, so every waiter passes.
        /// </summary>
        private static ManualResetEvent ourAxesMovementIsFinished;

        /// <summary>
        /// As an AutoResetEvent, each Set releases a single waiting thread and then returns to
        /// non-signaled on its own.
        /// </summary>
        private static AutoResetEvent ourImageGrabbingIsFinished;

        /// <summary>
        /// Also a ManualResetEvent, created non-signaled by the constructor.
        /// </summary>
        private static ManualResetEvent myResetEventForContinue3DScan = null;

        private static Thread our3DDataProcessingThread;

        private bool m_hasHardwareButton = false;

        private string m_STLName = null;
        /// <summary>
        /// Signals whether the Scanner.KeyCheck() method should terminate
        /// </summary>
        static private bool bTerminateEscKeyCheckThread = false;

        /// <summary>
        /// Monitors the keyboard for the Escape key and requests an abort of the
        /// 3D scan when it is pressed while the main window is in the foreground.
        /// </summary>
        unsafe static public void KeyCheck()
        {
            // Polls until StopThreads sets the static termination flag. The thread therefore ends
            // within about one 200 ms sleep after that.
            while (!bTerminateEscKeyCheckThread)
            {
                // A nonzero result means Escape is down now or was pressed since the previous
                // query. A short press between two polls is therefore still caught.
                if (GetAsyncKeyState(System.Windows.Forms.Keys.Escape) != 0)
                {
                    IntPtr hwnd = GetForegroundWindow();
                    // The raw handles are compared, so an Escape press is acted on only while the
                    // application's main window has focus. Presses in other applications are
                    // ignored.
                    if (History.hMainWindow.ToPointer() == (void*)hwnd)
                    {
                        // The flag is only ever set here. StartProcessing clears it before a new
                        // processing chain starts, so a stale press does not cancel the next run.
                        ourIs3DScanningToBeAborted = true;
                    }
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Being readonly, the field can only be assigned in the constructor, so each instance
        /// starts and keeps its own key-check thread.
        /// </summary>
        readonly private Thread myKeyCheckingThread = null;


        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TalreTor"/> class.
        /// </summary>
        public TalreTor()
            : base()
        {
            bUniversal = false;

            // These licensing fields are static and are read later by ResumeAccessDetermination,
            // so constructing an instance discards any previous licence-check state.
            ourAccessDeterminationParams = null;
            s_ourAccessDeterminationThread = null;
            ourAccessDeterminationException = null;
            ourAvailableFeatures = new FeatureList();

            // The grey bitmap created below takes its size from the current sensor's image
            // dimensions.
            int width = SensorInfo.Current.getWidth();
            int height = SensorInfo.Current.getHeight();

            // Registered before the events and the thread are created, so the Scanner property
            // already points at this instance while the rest of the constructor runs.
            ourScanner = this;

            m_Angle = new sMotorAngle();

            // All three events start non-signaled, so any wait on them blocks until some other
            // code calls Set.
            ourAxesMovementIsFinished = new ManualResetEvent(false);
            ourImageGrabbingIsFinished = new AutoResetEvent(false);
            myResetEventForContinue3DScan = new ManualResetEvent(false);

            ourCard = null;

            // create grey scale bitmap
            bmp = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            // Bitmap.Palette hands out a copy of the palette. Edits to m_pal's entries therefore
            // stay in m_pal until that palette is assigned to a bitmap's Palette property.
            m_pal = bmp.Palette;
            for (int i = 0; i < 256; i++)
            {
                // Entry i becomes opaque grey with red, green and blue all equal to i. Pixel byte
                // 0 maps to black, 128 to mid grey and 255 to white.
                m_pal.Entries[i] = Color.FromArgb(255, i, i, i);
            }

            //Create the thread for monitoring the Keys pressed
            if (myKeyCheckingThread != null && myKeyCheckingThread.IsAlive)
            {
                myKeyCheckingThread.Abort();
            }
            // The flag is static, so it has to be cleared before the thread starts. If it were
            // not, a constructor call after StopThreads would start a KeyCheck loop that exits at
            // once.
            bTerminateEscKeyCheckThread = false;
            myKeyCheckingThread = Threading.CreateNamedThread("KeyCheckingThread", KeyCheck);
            myKeyCheckingThread.Start();

            initThinningSettings();
        }

        /// <summary>
        /// Maps each listed PAGRetVal to its member name as text. Any other value falls to the
        /// default case, which embeds Convert.ToString(ret). For a value outside the enum's defined
        /// members that is its number, so 99 gives "UNKNOWN_PAG_EXCEPTION_ERRORCODE (99)".
        /// </summary>
        public static string GetPAGRetValStr(PagodaLibWrapper.PAGRetVal ret)
        {
            switch (ret)
            {
                case PagodaLibWrapper.PAGRetVal.PAG_OK:
                    return "PAG_OK";
                case PagodaLibWrapper.PAGRetVal.PAG_DLL_LOCKED:
                    return "PAG_DLL_LOCKED";
                case PagodaLibWrapper.PAGRetVal.PAG_INVALID_KEY:
                    return "PAG_INVALID_KEY";
                case PagodaLibWrapper.PAGRetVal.PAG_INVALID_PARAMS:
                    return "PAG_INVALID_PARAMS";
                case PagodaLibWrapper.PAGRetVal.PAG_INVALID_RESULT:
                    return "PAG_INVALID_RESULT";
                case PagodaLibWrapper.PAGRetVal.PAG_ADDDATA_FAILED:
                    return "PAG_ADDDATA_FAILED";
                case PagodaLibWrapper.PAGRetVal.PAG_MATCHING_FAILED:
                    return "PAG_MATCHING_FAILED";
                case PagodaLibWrapper.PAGRetVal.PAG_MESHING_FAILED:
                    return "PAG_MESHING_FAILED";
                case PagodaLibWrapper.PAGRetVal.PAG_FILLHOLE_FAILED:
                    return "PAG_FILLHOLE_FAILED";
                case PagodaLibWrapper.PAGRetVal.PAG_CANCELLED:
                    return "PAG_CANCELLED";
                case PagodaLibWrapper.PAGRetVal.PAG_MEMORY_EXCEPTION:
                    return "PAG_MEMORY_EXCEPTION";
                case PagodaLibWrapper.PAGRetVal.PAG_UNKNOWN_EXCEPTION:
                    return "PAG_UNKNOWN_EXCEPTION";
                case PagodaLibWrapper.PAGRetVal.PAG_INVALID_CONDITION:
                    return "PAG_INVALID_CONDITION";
                case PagodaLibWrapper.PAGRetVal.PAG_WAXUPALIGN_FAILED:
                    return "PAG_WAXUPALIGN_FAILED";
                case PagodaLibWrapper.PAGRetVal.PAG_WAXUPDIFF_FAILED:
                    return "PAG_WAXUPDIFF_FAILED";
                case PagodaLibWrapper.PAGRetVal.PAG_WRITERESULT_FAILED:
                    return "PAG_WRITERESULT_FAILED";
                case PagodaLibWrapper.PAGRetVal.PAG_OOCMODE_FAILED:
                    return "PAG_OOCMODE_FAILED";
                default:
                    return string.Format("UNKNOWN_PAG_EXCEPTION_ERRORCODE ({0})", Convert.ToString(ret));
            }
        }

        /// <summary>
        /// On a successful import the file is left in place. On failure it is deleted unless the
        /// scanner mode contains NO_IMPORT_DELETE. A failed delete is logged and swallowed rather
        /// than thrown.
        /// </summary>
        public static void ImportRescanIntoViewerControl(string Filename, bool bCenterView, int color, int rescanGroup)
        {
            if (!Scanner.m_Viewer3DControl.ImportRescan(Filename, color, bCenterView, rescanGroup))
            {
                try
                {
                    // The mode string is upper-cased with the invariant culture first, so the
                    // check ignores case. A mode of "debug,no_import_delete" keeps the file.
                    if (!ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("NO_IMPORT_DELETE"))
                        File.Delete(Filename);
                }
                catch
                { log.Error("Could not open file {0}", Filename); }
            }
        }

        /// <summary>
        /// Follows the same delete-on-failure rule as ImportRescanIntoViewerControl. It calls
        /// ImportScan with true for its third argument and writes two log lines when the delete
        /// fails.
        /// </summary>
        public static void ImportMeshIntoViewerControl(string Filename, bool bCenterView, int color)
        {
            if (!Scanner.m_Viewer3DControl.ImportScan(Filename, color, true, bCenterView))
            {
                try
                {
                    if (!ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("NO_IMPORT_DELETE"))
                        File.Delete(Filename);
                }
                catch
                {
                    log.Error("FILE_OPEN_ERROR in ImportMeshIntoViewerControl");
                    log.Error("Could not open file {0}", Filename);
                }
            }
        }

        #region properties

        /// <summary>
        /// Read-only view of s_ActivityKalibrationMode; nothing in this class sets it through this
        /// property.
        /// </summary>
        public static bool ActivityKalibrationModeEnabled
        {
            get { return s_ActivityKalibrationMode; }
        }

        #endregion

        /// <summary>
        /// Returns the stored m_scannerConnected flag without contacting the hardware, unlike
        /// Connection, which may call Check.
        /// </summary>
        public static bool IsScannerConnected()
        {
            return m_scannerConnected;
        }

        /// <summary>
        ///     Tests if the Scancard is connected
        /// </summary>
        /// <returns></returns>
        public static bool Connection(bool bDoReference)
        {
            // The COM interface is created lazily on the first call, on the camera chosen by
            // getCOMCameraIndex, and reused afterwards.
            if (ourComInterface == null)
            {
                ourComInterface = getCOMInterface(m_Cameras, SensorInfo.Current.getCameraInfo());
            }

            // Status 2 marks an earlier failed check and returns false at once, with no retry and
            // no message box. Status 3 returns true without calling Check.
            if (m_ConnectionStatus == 2)
            {
                return false;
            }

            if (m_ConnectionStatus == 3)
            {
                return true;
            }

            // Without a constructed instance there is nothing to run Check on, so the result is
            // false and no message is shown.
            if (ourScanner == null)
            {
                return false;
            }

            bool bRet = ourScanner.Check();
            if (!bRet)
            {
                MessageBox.Show(s_resources.NoControlCardConnecting, s_resources.Scanner3D, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // A status of 0 or 1 becomes 2 after a failed check. The next call then returns at
                // the status-2 test, so the "no control card" box appears only once per failure.
                if (m_ConnectionStatus < 2)
                {
                    m_ConnectionStatus = 2;
                }

                return false;
            }

            return bRet;
        }

        /// <summary>
        /// Produces twelve digits: two-digit year, month, day, 24-hour hour, minute and second. The
        /// invariant culture keeps the digits and calendar independent of the user's locale, and
        /// IDs from the same century sort in time order.
        /// </summary>
        public static string GetDateTimeID()
        {
            return DateTime.Now.ToString("yyMMddHHmmss", DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Joining first ensures the licence-check thread has finished writing the params and
        /// exception fields before they are read below. Clearing the thread reference makes a
        /// second call skip the join.
        /// </summary>
        public static void ResumeAccessDetermination()
        {
            if (s_ourAccessDeterminationThread != null)
            {
                s_ourAccessDeterminationThread.Join();
                s_ourAccessDeterminationThread = null;
            }

            // A recorded exception means access was not granted. In the non-settings-flag branch
            // the user is shown an activation dialog, and the process exits with code 0 whatever
            // the user enters.
            if (ourAccessDeterminationException != null)
            {
                if (Settings.UseFlexeraLicensing)
                {
                    handleFailedFlexeraLicensing((FlexeraAccessDeterminationParameters)ourAccessDeterminationParams);
                }
                else
                {
                    AccessSentinelAccessDeterminationParameters llParams = (AccessSentinelAccessDeterminationParameters)ourAccessDeterminationParams;

                    writeMessagesToLog(llParams.LogMessageList);

                    SoftwareAccessDeniedDialog dlgMissingActivation = new SoftwareAccessDeniedDialog();
                    dlgMissingActivation.SensorId = llParams.SensorId;
                    dlgMissingActivation.ShowDialog();

                    // Only a non-empty reply is stored. It is added to the in-memory device info,
                    // then persisted by loading the XML document, adding the code and saving,
                    // before the user is told to restart.
                    if (dlgMissingActivation.UserReply.Length > 0)
                    {
                        DeviceInfo.Current.addActivationCode(dlgMissingActivation.UserReply);

                        XmlInterface xmlItf = DeviceInfo.Current.getXmlInterface();
                        xmlItf.load();
                        DeviceInfo.Current.addActivationCodeToDocument(xmlItf, dlgMissingActivation.UserReply);
                        xmlItf.save();

                        MessageBox.Show(string.Format(s_resources.ActivationCodeAddedSuccessfully, dlgMissingActivation.UserReply) + "\n\n" + s_resources.PleaseRestartActivityForAccess, s_resources.ActivationCodeAddedSuccessfullyTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    System.Environment.Exit(0);
                }
            }

            // Builds one warning from both feature lists. One recently expired feature gives a
            // single formatted sentence. Three give a header with each name on its own line
            // indented by four spaces. When both lists are non-empty, a blank line separates the
            // two parts.
            if (ourAccessDeterminationParams != null)
            {
                writeMessagesToLog(ourAccessDeterminationParams.LogMessageList);

                if (ourAccessDeterminationParams.RecentlyExpiredFeatures.Count > 0 || ourAccessDeterminationParams.SoonToExpireFeatures.Count > 0)
                {
                    var message = "";

                    if (ourAccessDeterminationParams.RecentlyExpiredFeatures.Count > 0)
                    {
                        if (1 == ourAccessDeterminationParams.RecentlyExpiredFeatures.Count)
                        {
                            message = string.Format(s_resources.SecurityRecentlyExpiredTrialFeature, ourAccessDeterminationParams.RecentlyExpiredFeatures.GetAt(0).Name);
                        }
                        else
                        {
                            message = s_resources.SecurityRecentlyExpiredTrialFeatures;

                            IEnumerator enumerator = ourAccessDeterminationParams.RecentlyExpiredFeatures.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                message = message + "\n    " + ((ActivityFeature)enumerator.Current).Name;
                            }
                        }
                    }

                    if (ourAccessDeterminationParams.SoonToExpireFeatures.Count > 0)
                    {
                        if (ourAccessDeterminationParams.RecentlyExpiredFeatures.Count > 0)
                        {
                            message = message + "\n\n";
                        }

                        if (1 == ourAccessDeterminationParams.SoonToExpireFeatures.Count)
                        {
                            message = message + string.Format(s_resources.SecurityTrialFeatureExpiringSoon, ourAccessDeterminationParams.SoonToExpireFeatures.GetAt(0).Name);
                        }
                        else
                        {
                            message = message + s_resources.SecurityTrialFeaturesExpiringSoon;

                            IEnumerator enumerator = ourAccessDeterminationParams.SoonToExpireFeatures.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                message = message + "\n    " + ((ActivityFeature)enumerator.Current).Name;
                            }
                        }
                    }

                    // The log gets the text on one line. Replace("  "," ") is a single pass, so
                    // "\n    Name" becomes five spaces and then three spaces before Name.
                    log.Debug(message.Replace("\n", " ").Replace("\r", " ").Replace("  ", " "));

                    // The dialog appears only when the GUI is enabled; the debug log entry is
                    // always written.
                    if (Settings.IsGuiEnabled)
                        MessageBox.Show(message, s_resources.SecurityTrialFeatureAccessNoticeTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            // Clearing the params means a later call does not log or show these expiry notices
            // again.
            ourAccessDeterminationParams = null;

            // Array.IndexOf compares using Equals. These lookups therefore find the feature only
            // if the feature classes treat a new instance as equal to the stored one. The flags
            // are only ever set to true here, never cleared.
            if (Array.IndexOf(ourScanner.SoftwareFeatures, new SecondDieFeature()) > -1)
                DeviceInfo.Current.Is2ndStumpAvailable = true;
            if (Array.IndexOf(ourScanner.SoftwareFeatures, new MultiCaseFeature()) > -1)
                DeviceInfo.Current.IsMultiCaseAvailable = true;
            if (Array.IndexOf(ourScanner.SoftwareFeatures, new SegmentationFeature()) > -1)
                DeviceInfo.Current.IsSegmentationModeAvailable = true;

            // Articulation with the fixator is enabled only when the device is not a ScanBox and
            // the virtual articulator feature is present.
            if (!DeviceInfo.Current.IsScanBox && Array.IndexOf(ourScanner.SoftwareFeatures, new VirtualArticulatorFeature()) > -1)
                DeviceInfo.Current.setCanUseFixatorForArticulation(true);
        }

        /// <summary>
        /// A null quality maps to the value -1 cast to the enum; otherwise the quality's Index is
        /// used directly, so Index 2 gives (eSKIPVALUE)2.
        /// </summary>
        public static eSKIPVALUE SkipValueFromScanQuality(ScanQuality scanQuality)
        {
            return scanQuality == null ? (eSKIPVALUE)(-1) : (eSKIPVALUE)scanQuality.Index;
        }

        /// <summary>
        /// The abort flag is reset before the chain starts, so an earlier Escape press does not
        /// cancel the new run. ourProcessingManager must already be assigned.
        /// </summary>
        public static void StartProcessing(ProcessingChain chainToStart)
        {
            ourIs3DScanningToBeAborted = false;
            ourProcessingManager.startProcessingChain(chainToStart);
        }

        /// <summary>
        /// Wraps the camera at the index returned by getCOMCameraIndex. The camera array must be
        /// non-null and contain that index.
        /// </summary>
        public static SO_CardControl.SerialCOMInterface getCOMInterface(SO_CameraWrapper.Camera[] cameras, SensorInfo.CameraInfo[] cameraInfo)
        {
            return new Camera_COM(cameras[getCOMCameraIndex(cameraInfo)]);
        }

        /// <summary>
        /// Returns the Index property of the first camera flagged SerialCom, not its position in
        /// the array. Flags false,true with Indices 0,1 give 1; with no flagged camera the result
        /// is 0.
        /// </summary>
        public static int getCOMCameraIndex(SensorInfo.CameraInfo[] cameraInfo)
        {
            foreach (SensorInfo.CameraInfo cameraI in cameraInfo)
            {
                if (cameraI.SerialCom)
                {
                    return cameraI.Index;
                }
            }

            return 0;
        }

        /// <summary>
        /// Starts a thread that moves the scanner to its service position.
        /// </summary>
        public static void fireMove2ServicePosition()
        {
            log.Debug("fireMove2ServicePosition");

            // Only one Move2Service thread allowed at once
            if (ourMoveToServiceThread != null && ourMoveToServiceThread.IsAlive)
            {
                log.Debug("fireMove2ServicePosition: aborted because scanner is already about to move to service position");
                return;
            }

            // New thread that calls Move2ServicePosition
            ourMoveToServiceThread = Threading.CreateNamedThread("MoveToServiceThread", Move2ServicePosition);

            //start Thread
            ourMoveToServiceThread.Start();
        }

        /// <summary>
        /// Blocks the caller until the most recently started service-move thread ends. It returns
        /// at once if none was started or if it has already finished.
        /// </summary>
        public static void WaitUntilInServicePosition()
        {
            log.Debug("WaitUntilInServicePosition: start");

            if (ourMoveToServiceThread != null)
            {
                ourMoveToServiceThread.Join();
            }

            log.Debug("WaitUntilInServicePosition: end");
        }

        /// <summary>
        ///     Fährt die angegebene Achse in die Referenzposition.
        /// </summary>
        /// <param name="axis">Motorachse</param>
        /// <returns></returns>
        public static int Move2ReferencePosition(byte axis)
        {
            if (ourCard == null)
            {
                throw new soException(EInfoTextType.Error, "ControlCardError");
            }

            try
            {
                return ourCard.Move2ReferencePosition(axis);
            }
            catch (Exception)
            {
                throw new soException(EInfoTextType.Error, "MotorReferenzError");
            }
        }

        /// <summary>
        /// Fährt die Motorachsen in die Referenzposition.
        /// </summary>
        /// <returns></returns>
        public static int Move2ReferencePosition()
        {
            if (!Connection(false) ||
                ourCard == null)
            {
                return 1000;
            }

            try
            {
                return ourCard.Move2DeviceReferencePosition();
            }
            catch (Exception)
            {
                throw new soException(EInfoTextType.Error, "MotorReferenzError");
            }
        }

        /// <summary>
        /// Computes targets without moving anything. Keys 2 and 3 come from the service position
        /// without light-barrier offsets, and key 4 (elevator height) is added only for a motorized
        /// elevator. Keys 0 and 1 are omitted.
        /// </summary>
        public IDictionary<int, float> GetPrepareScanModelPosition(double elevatorHeightInMM)
        {
            var servicePos = GetServicePosition(false);
            var result = new Dictionary<int, float>();
            result[2] = (float)servicePos.Axis[2];
            result[3] = (float)servicePos.Axis[3];

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                result[4] = (float)elevatorHeightInMM;
            }

            return result;
        }

        /// <summary>
        /// Runs the service move synchronously on the caller's thread, not through
        /// fireMove2ServicePosition. It then adjusts the elevator and finally powers the motors
        /// fully.
        /// </summary>
        public static void Move2PrepareScanModelPosition(double elevatorHeightInMM)
        {
            Move2ServicePosition();

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                Scanner.MoveElevatorToPosition(elevatorHeightInMM);
            }

            ourCard.SetFullPowerToMotors();
        }

        /// <summary>
        /// A tooth index is mapped to a group by siWC_NamesIndex and the group to an offset angle.
        /// Index 7 gives group 3 and 90 degrees, so the axis-3 input is 180. The table holds 16
        /// entries, so indices outside 0..15 throw IndexOutOfRangeException.
        /// </summary>
        public IDictionary<int, float> GetToothPresentationPosition(int toothIndex, double elevantorHeightInMM)
        {
            int[] siModelMidlinePresentationOffsetAngle = { 10, 20, 45, 90, 135, 160, 170 };
            int[] siWC_NamesIndex = { 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 6 };

            float fWAngle = siModelMidlinePresentationOffsetAngle[siWC_NamesIndex[toothIndex]];

            double dPZAngle = 90 + fWAngle;
            // The second angle passed to the correction comes from the service position without
            // light-barrier offsets.
            double dWAngle = GetServicePosition(false).Axis[3];

            double[] Angles = m_Motor.CorrectedAxesPositions(0, 0, dPZAngle, dWAngle);

            // Both corrected values pass through float before being stored back in doubles, so
            // precision beyond float is lost here and again in the dictionary.
            dPZAngle = (float)Angles[2];
            dWAngle = (float)Angles[3];

            // The offset of 105, plus 90 on a ScanBox, is applied after correction and the sum is
            // not wrapped here. A corrected 180 becomes 285 on other devices and 375 on a ScanBox.
            dPZAngle += 105;

            if (DeviceInfo.Current.IsScanBox)
                dPZAngle += 90;

            var result = new Dictionary<int, float>();
            result[2] = (float)dPZAngle;
            result[3] = (float)dWAngle;

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                result[4] = (float)elevantorHeightInMM;
            }

            return result;
        }

        /// <summary>
        /// Any false result from Move2ToothPresentation becomes a plain Exception with message
        /// "MotorPositioningError". That covers both no connection and a caught error. The elevator
        /// move and full motor power follow only after success.
        /// </summary>
        public static void Move2ToothPresentationPosition(int toothIndex, double elevatorHeightInMM)
        {
            if (!Scanner.Move2ToothPresentation(toothIndex))
            {
                throw new Exception("MotorPositioningError");
            }

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                Scanner.MoveElevatorToPosition(elevatorHeightInMM);
            }

            ourCard.SetFullPowerToMotors();
        }

        /// <summary>
        /// Moves the axes so that the tooth with the given index is presented.
        /// </summary>
        /// <param name="inx"></param>
        public bool Move2ToothPresentation(int inx)
        {
            if (!Connection(true))
            {
                return false;
            }

            try
            {
                int[] siModelMidlinePresentationOffsetAngle = { 10, 20, 45, 90, 135, 160, 170 };
                int[] siWC_NamesIndex = { 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 6 };

                float fWAngle = siModelMidlinePresentationOffsetAngle[siWC_NamesIndex[inx]];

                log.Debug("Move2ToothPresentation input angle: {0}", fWAngle);

                double[] TPA = m_Motor.CorrectedAxesPositions(0, DeviceInfo.Current.getFixedExcenterAngle(), fWAngle + 90, 0);

                // Same offsets as the position getter: 105 always, plus another 90 on a ScanBox.
                TPA[2] += 105;

                if (DeviceInfo.Current.IsScanBox)
                    TPA[2] += 90;

                // The corrected second angle in TPA is not used; the move keeps the service
                // position's axis-3 value.
                double dWAngle = GetServicePosition(false).Axis[3];

                // Only two axis values are handed to MoveToPositionHW: the corrected and offset
                // axis-2 angle and the service axis-3 angle.
                m_Motor.MoveToPositionHW(TPA[2], dWAngle);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the first position of the given scan strategy
        /// </summary>
        /// <returns></returns>
        public IDictionary<int, float> GetFirstPositionOfScanStrategy(string strategy,
                                                                      double elevatorHeightInMM,
                                                                      bool leaveWedgeInServicePosition)
        {
            // Only the first measurement of the strategy is used. An empty list makes the [0]
            // access throw, and a Target that is not an AxesPosition makes the cast throw
            // InvalidCastException.
            var targetPosition = (AxesPosition)ourScanner.getMeasurementListForScanStrategy(strategy, false)[0].Target;

            var result = new Dictionary<int, float>();
            result[2] = (float)targetPosition.Axis[2];
            result[3] = (float)targetPosition.Axis[3];

            // When the flag is set, the key-3 value is replaced by axis 3 of the service position
            // without light-barrier offsets.
            if (leaveWedgeInServicePosition)
            {
                result[3] = (float)GetServicePosition(false).Axis[3];
            }

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                result[4] = (float)elevatorHeightInMM;
            }

            return result;
        }

        public static AxesPosition GetServicePosition(bool anglesRelativeToLightBarriers)
        {
            double fixedExcenter;
            double elevator;
            double wedge;
            double pz;

            double wHWOffset = m_Motor.GetPos0_WH();
            double wWOffset = m_Motor.GetPos0_WW();

            // The motorized-elevator case is tested first, so it wins even on a device that also
            // reports two motorized axes. Any configuration matching neither case throws.
            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                fixedExcenter = 0;
                elevator = 0;
                wedge = 90;
                pz = 45;
            }
            else if (DeviceInfo.Current.getNumberOfMotorizedAxes() == 2)
            {
                fixedExcenter = 0;
                elevator = 0;
                wedge = 90;
                pz = 40;

                // ScanBox devices use a different pair: 90 - 270 = -180 for the value placed at
                // axis 2, and 40 + 20 = 60 for axis 3, before normalization.
                if (DeviceInfo.Current.IsScanBox)
                {
                    wedge -= 270; //makes it 180 absolute 
                    pz += 20;
                }
            }
            else
            {
                throw new Exception("No service position defined for this scanner. Please contact your support.");
            }

            // Light-barrier zero offsets are added only for axes that are motorized. For example,
            // 90 with a GetPos0_WH of 12.5 becomes 102.5 before normalization.
            if (anglesRelativeToLightBarriers)
            {
                if (DeviceInfo.Current.isMotorizedAxis(2))
                {
                    wedge += wHWOffset;
                }

                if (DeviceInfo.Current.isMotorizedAxis(3))
                {
                    pz += wWOffset;
                }
            }

            // Normalization runs last, so offset-shifted and negative angles are brought into the
            // controller's range only at the end.
            fixedExcenter = MotorController.NormalizeAxis(fixedExcenter);
            elevator = MotorController.NormalizeAxis(elevator);
            wedge = MotorController.NormalizeAxis(wedge);
            pz = MotorController.NormalizeAxis(pz);

            return new AxesPosition(fixedExcenter, elevator, wedge, pz);
        }

        /// <summary>
        /// Keys 0 to 3 take the service position without light-barrier offsets. Key 4 is the
        /// calibration Z from the registry settings, added only for a motorized elevator. Add is
        /// safe because the dictionary is new.
        /// </summary>
        public static IDictionary<int, float> GetServicePositionDict()
        {
            var result = new Dictionary<int, float>();

            var servicePosition = GetServicePosition(false);
            for (var a = 0; a < 4; a++)
            {
                result.Add(a, (float)servicePosition.Axis[a]);
            }

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                result.Add(4, (float)ActivityRegKey.dCalibrationZ);
            }

            return result;
        }

        /// <summary>
        /// Identical to GetServicePositionDict except for key 4, which uses the interior 3D
        /// sensor's calibration Z.
        /// </summary>
        public static IDictionary<int, float> GetInterior3DSensorCalibrationPosition()
        {
            var result = new Dictionary<int, float>();

            var servicePosition = GetServicePosition(false);
            for (var a = 0; a < 4; a++)
            {
                result.Add(a, (float)servicePosition.Axis[a]);
            }

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                result.Add(4, Interior3DSensorInfo_t.CalibrationZ);
            }

            return result;
        }

        /// <summary>
        /// Projector calibration reuses the interior sensor's calibration position unchanged.
        /// </summary>
        public static IDictionary<int, float> GetInteriorProjectorCalibrationPosition()
        {
            return GetInterior3DSensorCalibrationPosition();
        }

        /// <summary>
        /// Moves the motor axes to the service position.
        /// </summary>
        public static void Move2ServicePosition()
        {
            // Returns silently without a card, and also in virtual scanner mode, so callers see no
            // error when nothing moves.
            if (ourCard == null)
            {
                return;
            }

            if (VirtualScannerEnabled) //in virtual mode, we must not try to move anywhere
            {
                return;
            }

            // The target includes light-barrier offsets, so it can be compared with the card's
            // reported axes and passed to MoveRelativeToLightBarriers.
            AxesPosition servicePosition = GetServicePosition(true);

            // The lock is held across both reading and moving, so other code that locks the same
            // instance cannot move the axes in between. A null Scanner throws
            // ArgumentNullException here, before the try.
            Monitor.Enter(Scanner);

            try
            {
                bool alreadyInServicePosition = true;
                AxesPosition currentAxesPosition = ourCard.GetAxesPosition();
                // Exact double equality is used on motorized axes 2 and 3 only. If either differs
                // at all, all four axes are commanded, while axes 0 and 1 never force a move.
                if ((DeviceInfo.Current.isMotorizedAxis(2) && currentAxesPosition.Axis[2] != servicePosition.Axis[2]) ||
                    (DeviceInfo.Current.isMotorizedAxis(3) && currentAxesPosition.Axis[3] != servicePosition.Axis[3]))
                {
                    alreadyInServicePosition = false;
                }

                if (alreadyInServicePosition)
                {
                    log.Debug("already in service position...");
                }
                else
                {
                    log.Debug("moving to service position...");
                    Scanner.MoveRelativeToLightBarriers(servicePosition.Axis[0],
                                                        servicePosition.Axis[1],
                                                        servicePosition.Axis[2],
                                                        servicePosition.Axis[3]);
                }
            }
            catch (Exception)
            {
                // The lock must be released here because the exception is replaced by a
                // MotorServiceError soException and the Exit at the end is then skipped.
                Monitor.Exit(Scanner);
                throw new soException(EInfoTextType.Error, "MotorServiceError");
            }

            Monitor.Exit(Scanner);
        }


        /// <summary>
        /// Moves to the reference position and, if that succeeded, to the service position.
        /// </summary>
        public static void Move2ReferenceAndServicePosition()
        {

            // Only a return of 0 counts as success. A 1000 (no connection or card) or any other
            // code skips the service move.
            if (Move2ReferencePosition() == 0)
            {
                Move2ServicePosition();
            }
        }

        /// <summary>
        /// The elevator height is read first, even on devices without a motorized elevator, and
        /// restored as an absolute position after the service move.
        /// </summary>
        public static void Move2ServicePositionAndThenBackToPreviousHeight()
        {
            double elevatorPos = ourCard.GetElevatorPosition();

            Move2ReferenceAndServicePosition();

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                ourCard.MoveElevatorToAbsolutePosition(elevatorPos);
            }
        }

        /// <summary>
        /// Axes and elevator are recorded before referencing and then restored. The restore runs
        /// whatever Move2ReferencePosition returns, because the result is not checked.
        /// </summary>
        public static void Move2ReferencePositionAndThenBackToPrevious()
        {
            AxesPosition axesPosition = ourCard.GetAxesPosition();
            double elevatorPos = ourCard.GetElevatorPosition();

            Move2ReferencePosition();

            Scanner.MoveRelativeToLightBarriers(axesPosition.Axis[0], axesPosition.Axis[1], axesPosition.Axis[2], axesPosition.Axis[3]);

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                ourCard.MoveElevatorToAbsolutePosition(elevatorPos);
            }
        }

        /// <summary>
        /// The key-check thread is stopped by setting its flag and ends on its next poll. The
        /// scanning, measuring, processing and service-move threads are stopped with Thread.Abort,
        /// and the processing manager is asked to terminate.
        /// </summary>
        public static void StopThreads()
        {
            // Aborting background threads

            // KeyCheckThread
            bTerminateEscKeyCheckThread = true;

            if (ourScanningThread != null)
                ourScanningThread.Abort();

            if (ourMeasuringThread != null)
                ourMeasuringThread.Abort();

            if (our3DDataProcessingThread != null)
                our3DDataProcessingThread.Abort();

            if (ourMoveToServiceThread != null)
                ourMoveToServiceThread.Abort();

            if (ourProcessingManager != null)
                ourProcessingManager.terminate();
        }

        /// <summary>
        /// Callers compare the chosen action with PositiveAnswer. In reseller builds that is
        /// Delete, with the extra value 3 on the confirming action; otherwise it is Yes, with the
        /// extra value 2 on the cancel action.
        /// </summary>
        public static ActionEventArgs CreateInterrupt3DScanDialogArgs()
        {
            var args = new ActionEventArgs();
            args.Title = s_resources.Abort3D;
            args.Message = s_resources.DIALOG_ABORT_3D_MEASUREMENT_MESSAGE;
            if (Settings.isResellerAG)
            {
                args.Actions.Add(new Action(s_resources.YesAbortMeasurement, ActionType.Delete, 3));
                args.Actions.Add(new Action(s_resources.NotAbortMeasurement, ActionType.Cancel));
                args.PositiveAnswer = ActionType.Delete;
            }
            else
            {
                args.Actions.Add(new Action(s_resources.Yes, ActionType.Yes));
                args.Actions.Add(new Action(s_resources.NoButton, ActionType.Cancel, 2));
                args.PositiveAnswer = ActionType.Yes;
            }

            return args;
        }

        /// <summary>
        /// A single OK action; no PositiveAnswer is set for this dialog.
        /// </summary>
        public static ActionEventArgs CreateRemoveArticulatorDialogArgs()
        {
            List<Action> actions = new List<Action>();
            actions.Add(new Action(s_resources.OK_Button, ActionType.Ok, true, false));

            return new ActionEventArgs
            {
                Title = s_resources.REMOVE_ARTICULATOR_TITLE,
                Message = s_resources.REMOVE_ARTICULATOR_MESSAGE,
                Actions = actions,
            };
        }

        public static ActionEventArgs CreateRemoveManualScanObjectDialogArgs()
        {
            List<Action> actions = new List<Action>();
            actions.Add(new Action(s_resources.OK_Button, ActionType.Ok, true, false));

            return new ActionEventArgs
            {
                Actions = actions,
                Title = s_resources.SingleShotOcclusion, 
                Message =s_resources.Remove_ManualScanObject_Message 
            };
        }

        /// <summary>
        /// Strategy_custom.xml in the resources folder takes precedence. If that file is missing or
        /// has no strategy of this name, Strategy.xml is tried, and null is returned when neither
        /// provides it.
        /// </summary>
        public static List<MeasurementInstruction> getMeasurementInstructions(string strategyName)
        {
            List<MeasurementInstruction> measurementInstructions = null;

            FilePath strategyCustomFile = new FilePath(ResourceDirectories.ResourcesDir, "Strategy_custom.xml");
            FilePath strategyFile = new FilePath(ResourceDirectories.ResourcesDir, "Strategy.xml");

            if (strategyCustomFile.FileExists())
            {
                log.Debug("Found Strategy_custom.xml at {0}", strategyCustomFile.Path);
                measurementInstructions = GlobalMembers.loadMeasurementInstructions(strategyCustomFile, strategyName);
                if (measurementInstructions != null)
                {
                    log.Debug("Using Strategy {0} from custom Strategy at {1}.", strategyName, strategyCustomFile.Path);
                }
            }

            if (measurementInstructions == null)
            {
                measurementInstructions = GlobalMembers.loadMeasurementInstructions(strategyFile, strategyName);
                if (measurementInstructions != null)
                {
                    log.Debug("Using Strategy {0} from default Strategy at {1}.", strategyName, strategyFile.Path);
                }
            }

            return measurementInstructions;
        }

        public event EventHandler<bool> AllowAbort;
        public event EventHandler ehScanInterrupted;
        public event System.Action ehScanPaused;
        public event SO_ProgressEventHandler ehProgress;
        public event EventHandler ehScannerCalibrationProgress;
        public event EventHandler eh3DScanFinished;
        public event EventHandler ehMeasurementStatus;
        public event EventHandler<string> ehMeasurementFinished;
        public event Action<bool> ehSwitchToRescanMode;

        public event System.Action ehOnTriggerMultiDiePresentation;
        public event System.Action ehOnTriggerMultiDiePlusPresentation;

        public event EventHandler ehTouchscreenEvent;
        public event EventHandler ehShowSelectionBox;

        #region Fields

        private AutoResetEvent m_unpauseScanSignal = new AutoResetEvent(false);
        private EEPROMSensorID myEEPROMSensorID = null;

        private Strategy43D m_StrategyList;
        private DentalArch m_dentalArch;
        private Thread m_sensorMergeThread;
        private DualSensorMerger m_sensorMerger;

        private TallaRel.PmtBaseControl[] m_pmts = null;

        private Image bmp;
        private ColorPalette m_pal;

        private int m_pauseScanningRequest = 0;

        private AxesPosition m_positionBeforeRescanMovement = null;

        // The settings used for 2D grey image Thinning operation
        private ThinningSettings m_thinningSettings;

        #endregion
        #region Comm

        private double m_Progress = 0;

        private eProgress m_pType;

        private DentalPresentationScanPlan m_presentationScanPlan = null;

        private int onProcessingChainProgress___LastProgressPctReported__;

        #endregion

        /// <summary>
        /// Keys values equal Windows virtual-key codes, so Keys.Escape can be passed straight
        /// through. Any nonzero return is treated as pressed.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern short GetAsyncKeyState(System.Windows.Forms.Keys keys);

        /// <summary>
        /// Supplies the foreground window handle that KeyCheck compares with the main window
        /// handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
    }
}
