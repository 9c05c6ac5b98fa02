/*
 * Drives a 3D scanner: its connection check, its licence check, motor moves to reference, service
 * and presentation positions, and scan abort or dialog setup. The Get…Position methods return
 * axis-id-to-angle dictionaries, and the matching Move… methods drive the motors to those
 * positions. Service positions come from GetServicePosition, which most move and get methods
 * share. Motor work goes through m_motorController and m_motorControllerCard, and some of it runs
 * on background threads that StopThreads aborts. A polling thread started in the constructor sets
 * Is3dScanningToBeAborted when Escape is pressed, and StartProcessing clears that flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ActivityControl.Actions;
using ActivityControl.UserInterfaceDevices;
using AxesModul;
using DentInfoModul;
using FlexeraFacade;
using MotorControl;
using MultiViewRegistration;
using PAGRetVal = ActivityControl.PagodaLibWrapper.PAGRetVal;
using PCMInterface;
using ScanDataProcessing;
using ScanModeling.Objects;
using SO;
using AxisIds = SO_Resources.AxisIds;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Runtime;
using SO.Licensing;
using SO.Logging;
using SO.ScannerInfo;
using SO.SensorInfo;
using SO.StereoSensorFacade;
using SO_CameraWrapper;
using Camera = SO_CameraWrapper.Camera;
using SO_CardControl;
using TallaRel;
using AlneVik;
using SO_ProjectorApiFacade;
using Tools;
using Action = ActivityControl.Actions.Action;
using ToothPresentationGroup=SO_ScanPlanning.ToothPresentationGroup;
using Logger = SO.Logging.Logger;
using AxesPosition = Tools.AxesPosition;

namespace ActivityControl
{
    public sealed partial class Scanner : IDisposable
    {
        /// <summary>
        /// Turns a processing-library return code into its enum identifier text for log and error
        /// messages.
        /// </summary>
        public static string GetPagodaReturnValueString(PAGRetVal returnValue)
        {
            switch (returnValue)
            {
                case PAGRetVal.PAG_OK:
                    return "PAG_OK";
                case PAGRetVal.PAG_DLL_LOCKED:
                    return "PAG_DLL_LOCKED";
                case PAGRetVal.PAG_INVALID_KEY:
                    return "PAG_INVALID_KEY";
                case PAGRetVal.PAG_INVALID_PARAMS:
                    return "PAG_INVALID_PARAMS";
                case PAGRetVal.PAG_INVALID_RESULT:
                    return "PAG_INVALID_RESULT";
                case PAGRetVal.PAG_ADDDATA_FAILED:
                    return "PAG_ADDDATA_FAILED";
                case PAGRetVal.PAG_MATCHING_FAILED:
                    return "PAG_MATCHING_FAILED";
                case PAGRetVal.PAG_MESHING_FAILED:
                    return "PAG_MESHING_FAILED";
                case PAGRetVal.PAG_FILLHOLE_FAILED:
                    return "PAG_FILLHOLE_FAILED";
                case PAGRetVal.PAG_CANCELLED:
                    return "PAG_CANCELLED";
                case PAGRetVal.PAG_MEMORY_EXCEPTION:
                    return "PAG_MEMORY_EXCEPTION";
                case PAGRetVal.PAG_UNKNOWN_EXCEPTION:
                    return "PAG_UNKNOWN_EXCEPTION";
                case PAGRetVal.PAG_INVALID_CONDITION:
                    return "PAG_INVALID_CONDITION";
                case PAGRetVal.PAG_WAXUPALIGN_FAILED:
                    return "PAG_WAXUPALIGN_FAILED";
                case PAGRetVal.PAG_WAXUPDIFF_FAILED:
                    return "PAG_WAXUPDIFF_FAILED";
                case PAGRetVal.PAG_WRITERESULT_FAILED:
                    return "PAG_WRITERESULT_FAILED";
                case PAGRetVal.PAG_OOCMODE_FAILED:
                    return "PAG_OOCMODE_FAILED";
                default:
                    // For a code with no named case, Convert.ToString gives the enum's text (its
                    // number when undefined), so the unknown code still shows up in the message.
                    return $"UNKNOWN_PAG_EXCEPTION_ERRORCODE ({Convert.ToString(returnValue)})";
            }
        }

        /// <summary>
        /// Distances from the last measurement, one value per entry, set only inside this class.
        /// </summary>
        public double[] LastMeasuredXDistance { get; private set; }
        public double[] LastMeasuredYDistance { get; private set; }
        public double[] LastMeasuredZDistance { get; private set; }
        public double LastMeasuredZMeshDistance { get; private set; }

        public double LastMeasuredBallDistance { get; private set; }

        public ProcessingChain ProcessingChain { get; set; } = null;

        public ProcessingManager ProcessingManager { get; set; } = null;
        public ScanObject ScanObject { get; set; } = null;
        public bool VirtualScannerEnabled { get; private set; } 
        private AxesPosition m_axesPosition = new AxesPosition(0.0, 0.0, 0.0, 0.0);

        /// <summary>
        /// Set to the most recently constructed Scanner at the end of its constructor, so other
        /// code can reach the current scanner without a reference.
        /// </summary>
        public static Scanner Instance { get; private set; } = null;

        /// <summary>
        /// Imports a rescan file into the 3D viewer under the given rescan group, and on failure
        /// removes the file so it is not imported again.
        /// </summary>
        public void ImportRescanIntoViewerControl(string Filename, bool bCenterView, int color, int rescanGroup)
        {
            if (!Viewer3DControl.ImportRescan(Filename, color, bCenterView, rescanGroup))
            {
                try
                {
                    // The file is kept when ScannerMode contains NO_IMPORT_DELETE; the mode is
                    // upper-cased first, so the check ignores case.
                    if (!(SystemSettings.Instance.ScannerMode.ToUpperInvariant()).Contains("NO_IMPORT_DELETE"))
                    {
                        File.Delete(Filename);
                    }
                }
                catch
                {
                    // A failed delete only logs the file name, so a locked or missing file never
                    // aborts the import call.
                    s_scanningLogger.Error("Could not open file {0}", Filename);
                }
            }
        }

        /// <summary>
        /// Same failure handling as ImportRescanIntoViewerControl, but imports as a normal scan
        /// mesh with the third ImportScan argument set to true.
        /// </summary>
        public void ImportMeshIntoViewerControl(string Filename, bool bCenterView, int color)
        {
            if (!Viewer3DControl.ImportScan(Filename, color, true, bCenterView))
            {
                try
                {
                    if (!(SystemSettings.Instance.ScannerMode.ToUpperInvariant()).Contains("NO_IMPORT_DELETE"))
                    {
                        File.Delete(Filename);
                    }
                }
                catch
                {
                    s_scanningLogger.Error("FILE_OPEN_ERROR in ImportMeshIntoViewerControl");
                    s_scanningLogger.Error("Could not open file {0}", Filename);
                }
            }
        }

        public bool Connected { get; private set; }

        /// <returns>
        ///     <see langword="true" /> if connection succeeded;
        ///     <see langword="false" /> if connection failed;
        /// </returns>
        public bool Connect()
        {
            if (m_comInterface == null)
                m_comInterface = CreateComInterface(m_cameras, SensorProperties.Current.getCameraInfo());

            // Status 2 marks an earlier failed check: later calls return false at once without
            // calling Check or showing the error box again.
            if (m_connectionStatus == 2)
            {
                return false;
            }

            // Status 3 counts as connected without a new hardware check.
            if (m_connectionStatus == 3)
            {
                return true;
            }

            // Prüfung ob Steuerungskarte vorhanden und mit dem PC verbunden ist.
            if (!Check())
            {
                MessageBox.Show(s_resources.NoControlCardConnecting, s_resources.Scanner3D, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Only a status below 2 is raised to 2, so a higher status already set elsewhere
                // is not lowered.
                if (m_connectionStatus < 2)
                {
                    m_connectionStatus = 2;
                }
                return false;
            }

            // A successful Check does not change m_connectionStatus, so a status of 0 or 1 makes
            // the next call check the card again.
            return true;
        }

        /// <summary>
        /// Picks the camera that carries the serial line: the Index of the first CameraInfo with
        /// SerialCom set, or 0 when none has it, or the array is empty.
        /// </summary>
        public static int GetComCameraIndex(CameraInfo[] cameraInfo)
        {
            foreach (CameraInfo c in cameraInfo)
            {
                if (c.SerialCom)
                    return c.Index;
            }

            return 0;
        }

        public static SerialCOMInterface CreateComInterface (Camera[] cameras, CameraInfo[] cameraInfo)
        {
            // The returned index is used directly into cameras, so it must be a valid position in
            // that array.
            return new Camera_COM(cameras[GetComCameraIndex(cameraInfo)]);
        }
        
        public static string GetDateTimeID()
        {
            // Twelve digits built from local time: two-digit year, month, day, hour, minute and
            // second, with the invariant culture so the digits do not depend on locale.
            return DateTime.Now.ToString("yyMMddHHmmss", DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Finishes the licence check started on m_accessDeterminationThread: waits for it, handles
        /// a failure, reports expired or expiring trial features, then clears the parameters.
        /// </summary>
        public void ResumeAccessDetermination()
        {
            if (m_accessDeterminationThread != null)
            {
                // Join blocks until the background check ends, so the exception and parameters
                // read below are final.
                m_accessDeterminationThread.Join();
                m_accessDeterminationThread = null;
            }

            if (m_accessDeterminationException != null)
            {
                if (RuntimeSettings.Instance.UseFlexeraLicensing)
                {
                    HandleFailedFlexeraLicensing((FlexeraAccessDeterminationParameters) m_accessDeterminationParams);
                }
                else
                {
                    // Non-Flexera path: the parameters are the sentinel kind, holding the sensor
                    // id shown in the denial dialog.
                    var accessParams = (AccessSentinelAccessDeterminationParameters) m_accessDeterminationParams;
                    WriteMessagesToLog(accessParams.LogMessageList);

                    var dlg = new SoftwareAccessDeniedDialog
                    {
                        SensorId = accessParams.SensorId,
                    };
                    dlg.ShowDialog();
                    // A non-empty reply is treated as an activation code and stored both in
                    // DeviceInfo and in the scanner XML, which is loaded first so the save keeps
                    // existing content.
                    if (dlg.UserReply.Length > 0)
                    {
                        DeviceInfo.Current.addActivationCode(dlg.UserReply);
                        var xmlInterface = DeviceInfo.Current.ScannerXml;
                        xmlInterface.load();
                        DeviceInfo.addActivationCodeToDocument(xmlInterface, dlg.UserReply);
                        xmlInterface.save();

                        MessageBox.Show(
                            string.Format(s_resources.ActivationCodeAddedSuccessfully, dlg.UserReply) +
                            "\n\n" + s_resources.PleaseRestartActivityForAccess,
                            s_resources.ActivationCodeAddedSuccessfullyTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                    // The process exits whether or not a code was entered; a stored code takes
                    // effect only after restart.
                    Environment.Exit(0);
                }
            }
            
            if (m_accessDeterminationParams != null)
            {
                WriteMessagesToLog(m_accessDeterminationParams.LogMessageList);

                // Builds one message from up to two sections: recently expired features, then
                // features expiring soon.
                if (m_accessDeterminationParams.RecentlyExpiredFeatures.Count > 0 ||
                    m_accessDeterminationParams.SoonToExpireFeatures.Count > 0)
                {
                    string trialExpiredMessage = "";
                    if (m_accessDeterminationParams.RecentlyExpiredFeatures.Count > 0)
                    {
                        // A single feature uses a format string with its name; several use a
                        // header followed by each name on its own indented line.
                        if (m_accessDeterminationParams.RecentlyExpiredFeatures.Count == 1)
                        {
                            trialExpiredMessage = string.Format(
                                s_resources.SecurityRecentlyExpiredTrialFeature,
                                m_accessDeterminationParams.RecentlyExpiredFeatures.GetAt(0).Name);
                        }
                        else
                        {
                            trialExpiredMessage = s_resources.SecurityRecentlyExpiredTrialFeatures;
                            foreach (Feature f in m_accessDeterminationParams.RecentlyExpiredFeatures.Features)
                            {
                                trialExpiredMessage += "\n    " + f.Name;
                            }
                        }
                    }

                    if (m_accessDeterminationParams.SoonToExpireFeatures.Count > 0)
                    {
                        if (m_accessDeterminationParams.RecentlyExpiredFeatures.Count > 0)
                        {
                            // A blank line separates the two sections only when both are present.
                            trialExpiredMessage += "\n\n";
                        }

                        if (m_accessDeterminationParams.SoonToExpireFeatures.Count == 1)
                        {
                            trialExpiredMessage += string.Format(
                                s_resources.SecurityTrialFeatureExpiringSoon,
                                m_accessDeterminationParams.SoonToExpireFeatures.GetAt(0).Name);
                        }
                        else
                        {
                            trialExpiredMessage += s_resources.SecurityTrialFeaturesExpiringSoon;
                            foreach (Feature f in m_accessDeterminationParams.SoonToExpireFeatures.Features)
                            {
                                trialExpiredMessage += "\n    " + f.Name;
                            }
                        }
                    }

                    // Line breaks become spaces and doubled spaces are halved so the message fits
                    // on one log line.
                    s_scanningLogger.Debug(trialExpiredMessage.Replace("\n", " ").Replace("\r", " ").Replace("  ", " "));

                    // The message box is only shown when the GUI is enabled; headless runs get
                    // only the log entry.
                    if (RuntimeSettings.Instance.IsGuiEnabled)
                    {
                        MessageBox.Show(
                            trialExpiredMessage,
                            s_resources.SecurityTrialFeatureAccessNoticeTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                }
            }

            // Clearing the parameters means a second call skips the reporting above.
            m_accessDeterminationParams = null;
            // Fixator articulation is enabled only on devices that are not a ScanBox and only when
            // the virtual articulator feature is licensed.
            if (!DeviceInfo.Current.IsScanBox && AvailableSoftwareFeatures.VirtualArticulatorFeature)
            {
                DeviceInfo.Current.setCanUseFixatorForArticulation(true);
            }
        }

        /// <summary>
        /// Maps scan quality to a skip level: the finer the quality, the less is skipped (VeryHigh
        /// gives OFF, Coarse gives STRONG).
        /// </summary>
        public static eSKIPVALUE SkipValueFromScanQuality(ScanQualityTypes scanQualityType)
        {
            switch (scanQualityType)
            {
                case ScanQualityTypes.VeryHigh:
                    return eSKIPVALUE.OFF;
                case ScanQualityTypes.High:
                    return eSKIPVALUE.LOW;
                case ScanQualityTypes.Normal:
                    return eSKIPVALUE.MIDDLE;
                case ScanQualityTypes.Coarse:
                    return eSKIPVALUE.STRONG;
                default:
                    // Any other quality returns -1 cast to eSKIPVALUE, which callers can test for.
                    return (eSKIPVALUE) (-1);
            }
        }

        public Viewer3DControl Viewer3DControl { get; private set; } = null;
        public Viewer3D Viewer3D { get; private set; } = null;

        public FeatureList AvailableSoftwareFeatures { get; private set; } = new FeatureList();

        /// <summary>
        /// Clears the abort flag before starting, so an Escape press from an earlier scan does not
        /// cancel the new chain.
        /// </summary>
        public void StartProcessing(ProcessingChain chainToStart)
        {
            Is3dScanningToBeAborted = false;
            ProcessingManager.startProcessingChain(chainToStart);
        }

        /// <summary>
        /// Starts MoveToServicePosition on a named background thread and returns at once;
        /// WaitUntilInServicePosition waits for it.
        /// </summary>
        public void FireMove2ServicePosition()
        {
            s_scanningLogger.Debug("fireMove2ServicePosition");

            // A second request while the thread is still running is dropped, so two service moves
            // never run at the same time from here.
            if ((m_moveToServicePositionThread != null) && (m_moveToServicePositionThread.IsAlive))
            {
                s_scanningLogger.Debug("fireMove2ServicePosition: aborted because scanner is already about to move to service position");
                return;
            }
            m_moveToServicePositionThread = Tools.Threading.CreateNamedThread("MoveToServicePositionThread", MoveToServicePosition);
            m_moveToServicePositionThread.Start();
        }

        /// <summary>
        /// Blocks until the last service move thread has ended; returns at once if none was
        /// started.
        /// </summary>
        public void WaitUntilInServicePosition()
        {
            s_scanningLogger.Debug("WaitUntilInServicePosition: start");
            if (m_moveToServicePositionThread != null)
            {
                //Wenn der ServicePosition-Thread nicht alive ist, dann ist der Thread vllt.
                //schon durchgelaufen und es steht in m_moveToServicePositionThread eine
                //deaktivierte Instanz des Threads -> hilft also, nicht auf !Alive zu prüfen.
                m_moveToServicePositionThread.Join();
            }
            s_scanningLogger.Debug("WaitUntilInServicePosition: end");
        }

        /// <summary>
        /// Moves one axis to its reference; throws soException when no control card is present, and
        /// turns any card error into soException "MotorReferenzError".
        /// </summary>
        public void Move2ReferencePosition(byte axis)
        {
            if (m_motorControllerCard == null)
            {
                throw new soException(LogLevel.Info, "ControlCardError");
            }

            try
            {
                m_motorControllerCard.Move2ReferencePosition(axis);
            }
            catch (Exception)
            {
                throw new soException(LogLevel.Info, "MotorReferenzError");
            }
        }

        /// <summary>
        /// References the whole device; unlike the one-axis overload it returns silently when
        /// Connect fails or no card exists.
        /// </summary>
        public void Move2ReferencePosition()
        {
            if ((!Connect()) || (m_motorControllerCard == null))
            {
                return;
            }

            try
            {
                m_motorControllerCard.Move2DeviceReferencePosition();
            }
            catch (Exception)
            {
                throw new soException(LogLevel.Info, "MotorReferenzError");
            }
        }

        /// <returns>The axis position to which the <see cref="Move2PrepareScanModelPosition"/> moves the scanner.</returns>
        public IDictionary<int, float> GetPrepareScanModelPosition(double elevatorHeightInMM)
        {
            var servicePosition = GetServicePosition(false);
            var result = new Dictionary<int, float>
            {
                [(int)AxisIds.Spin] = (float)servicePosition.Axis[(int)AxisIds.Spin],
                [(int)AxisIds.TurningAxis] = (float)servicePosition.Axis[(int)AxisIds.TurningAxis]
            };

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                result[(int)AxisIds.Elevator] = (float)elevatorHeightInMM;
            }
            return result;
        }

        /// <summary>
        /// Order matters: service position first, then elevator, then full motor power so the axes
        /// hold the position.
        /// </summary>
        public void Move2PrepareScanModelPosition(double elevatorHeightInMM)
        {
            MoveToServicePosition();
            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                MoveElevatorToPosition(elevatorHeightInMM);
            }
            m_motorControllerCard.SetFullPowerToMotors();
        }

        /// <returns>The axis position to which the <see cref="Move2ToothPresentation"/> moves the scanner.</returns>
        public IDictionary<int, float> GetToothPresentationPosition(int toothIndex, double elevatorHeightInMM)
        {
            int[] presentationAngles = new int[] { 10, 20, 45, 90, 135, 160, 170 };
            int[] toothIndex2Presentation = new int[] { 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 6 };

            float Presentation = presentationAngles[toothIndex2Presentation[toothIndex]];
            double SpinPos = 90.0 + Presentation;

            double WedgePos = GetServicePosition(false).Axis[(int)AxisIds.TurningAxis];
            // The raw spin and service wedge are passed through the controller's correction before
            // the fixed offsets are added.
            AxesPosition correctedAxesPositions = m_motorController.CorrectedAxesPositions(0, 0, SpinPos, WedgePos);

            SpinPos = (float)correctedAxesPositions.Spin;
            WedgePos = (float)correctedAxesPositions.Wedge;


            // Fixed 105° offset, plus another 90° on a ScanBox so the tooth faces the sensor from
            // the front.
            SpinPos += 105;
            if (DeviceInfo.Current.IsScanBox)
            {
                SpinPos += 90;
            }
            var result = new Dictionary<int, float>
            {
                [(int)AxisIds.Spin] = (float)SpinPos,
                [(int)AxisIds.TurningAxis] = (float)WedgePos
            };

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                result[(int)AxisIds.Elevator] = (float)elevatorHeightInMM;
            }
            return result;
        }

        /// <summary>
        /// Turns a failed presentation move into MotorException, then sets the elevator and full
        /// motor power like Move2PrepareScanModelPosition.
        /// </summary>
        public void Move2ToothPresentationPosition(int toothIndex, double elevatorHeightInMM)
        {
            if (!Move2ToothPresentation(toothIndex))
            {
                throw new MotorException("MotorPositioningError");
            }
            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                MoveElevatorToPosition(elevatorHeightInMM);
            }
            m_motorControllerCard.SetFullPowerToMotors();
        }

        /// <summary>
        /// Moves spin and wedge so the selected tooth is presented; returns false instead of
        /// throwing when not connected or when any step fails, including an index outside 0..15.
        /// </summary>
        public bool Move2ToothPresentation(int inx)
        {
            if (!Connect())
            {
                return false;
            }

            try
            {
                int[] presentationAngles = new int[] { 10, 20, 45, 90, 135, 160, 170 };
                int[] toothIndex2Presentation = new int[] { 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 6 };

                float Presentation = presentationAngles[toothIndex2Presentation[inx]];
                s_scanningLogger.Debug("Move2ToothPresentation input angle: {0}", Presentation);

                // Here the correction gets the device's fixed excenter angle and a zero wedge, and
                // only the corrected spin is used; the wedge comes from the service position.
                double SpinPos = m_motorController.CorrectedAxesPositions(0, DeviceInfo.Current.getFixedExcenterAngle(), Presentation + 90.0, 0).Spin;
                SpinPos += 105;
                //--> Einsatz der Scanbox --> um eine Frontansicht vom Zahn zu haben muessen die Achsen um 90 Grad verstellt werden
                if (DeviceInfo.Current.IsScanBox)
                {
                    SpinPos += 90;
                }

                double WedgePos = GetServicePosition(false).Axis[(int)AxisIds.TurningAxis];
                m_motorController.MoveToPositionHW(SpinPos, WedgePos);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <returns>The first axis position of the given scan strategy.</returns>
        public IDictionary<int, float> GetFirstPositionOfScanStrategy(string strategy, double elevatorHeightInMM, bool leaveWedgeInServicePosition)
        {
            MeasurementInformation firstPosition = GetMeasurementListForScanStrategy(strategy, false)[0];
            var result = new Dictionary<int, float>
            {
                [(int)AxisIds.Spin] = (float)((AxesPosition)firstPosition.Target).Axis[(int)AxisIds.Spin],
                [(int)AxisIds.TurningAxis] = (float)((AxesPosition)firstPosition.Target).Axis[(int)AxisIds.TurningAxis]
            };

            // Optionally keeps the wedge at its service angle and moves only spin and elevator.
            if (leaveWedgeInServicePosition)
            {
                result[(int)AxisIds.TurningAxis] = (float)GetServicePosition(false).Axis[(int)AxisIds.TurningAxis];
            }

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                result[(int)AxisIds.Elevator] = (float)elevatorHeightInMM;
            }
            return result;
        }

        /// <summary>
        /// Gibt die Service-Position für die momentane Konfiguration zurück. Die Position
        /// kann von der virtuellen Scanner-Nullposition verschieden sein, insofern im
        /// Scanner-Konfigurations-Tool Lichtschranken eingestellt wurden.
        /// </summary>
        /// <param name="anglesRelativeToLightBarriers">Wenn dieser Parameter angegeben wird
        /// und true ist, werden die Service-Winkel relativ zu den lichtschrankengeschickten
        /// Null-Positionen angegeben.</param>
        public AxesPosition GetServicePosition(bool anglesRelativeToLightBarriers)
        {
            // SpinPos and WedgePos are always 0; PosSPIN and PosWEDGE hold the service angles. All
            // four go into the returned AxesPosition in that order.
            double SpinPos, WedgePos, PosSPIN, PosWEDGE;

            double LightBarrierNullPosSPIN = m_motorController.GetPos0_WH();
            double LightBarrierNullPosWEDGE = m_motorController.GetPos0_WW();

            // Elevator or detachable-spin devices use spin 90°, wedge 45°.
            if (DeviceInfo.Current.hasMotorizedElevator() || DeviceInfo.Current.HasDetachableSpinAxis)
            {
                // Motorisierter Höhenverstellung: Wedge soll zum Artikulieren frei stehen.
                SpinPos = 0;
                WedgePos = 0;
                PosSPIN = 90;
                PosWEDGE = 45;
            }
            else if (DeviceInfo.Current.getNumberOfMotorizedAxes() == 2)
            {
                SpinPos = 0;
                WedgePos = 0;
                PosSPIN = 90;
                PosWEDGE = 40;
                // On a two-axis ScanBox spin becomes 90 − 270 = −180 and wedge 40 + 20 = 60,
                // before normalization.
                if (DeviceInfo.Current.IsScanBox)
                {
                    PosSPIN -= 270;
                    PosWEDGE += 20;
                }
            }
            else
            {
                // Devices with neither an elevator, a detachable spin axis nor exactly two
                // motorized axes have no service position, and every caller of this method gets
                // this exception.
                throw new NotSupportedException("No service position defined for this scanner. Please contact your support.");
            }
            if (anglesRelativeToLightBarriers)
            {
                // Light-barrier zero offsets are added only for axes that are motorized; axis 2 is
                // spin, axis 3 is the wedge.
                if (DeviceInfo.Current.isMotorizedAxis(2))
                {
                    PosSPIN += LightBarrierNullPosSPIN;
                }
                if (DeviceInfo.Current.isMotorizedAxis(3))
                {
                    PosWEDGE += LightBarrierNullPosWEDGE;
                }
            }

            // All four values go through NormalizeAxis after any offsets are added, so they are
            // returned in the controller's normalized form.
            SpinPos  = MotorController.NormalizeAxis(SpinPos);
            WedgePos = MotorController.NormalizeAxis(WedgePos);
            PosSPIN  = MotorController.NormalizeAxis(PosSPIN);
            PosWEDGE = MotorController.NormalizeAxis(PosWEDGE);

            return new AxesPosition(SpinPos, WedgePos, PosSPIN, PosWEDGE);
        }

        /// <summary>
        /// Gibt die Service-Position als Dictionary für die momentane Konfiguration zurück. Die Positionen
        /// können von den virtuellen Scanner-Nullpositionen verschieden sein, insofern im
        /// Scanner-Konfigurations-Tool Lichtschranken eingestellt wurden.
        /// </summary>
        public IDictionary<int, float> GetServicePositionDict()
        {
            Dictionary<int, float> retVal = new Dictionary<int, float>();
            AxesPosition Pos = GetServicePosition(false);
            // Copies every axis whose id is below AxisIds.Elevator from the service position.
            for (int i = 0; i < (int)AxisIds.Elevator; i++)
            {
                retVal.Add(i, (float)Pos.Axis[i]);
            }

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                // The elevator entry comes from the system calibration height, and only when the
                // elevator is motorized.
                retVal.Add((int)AxisIds.Elevator, (float)SystemSettings.Instance.CalibrationZ);
            }
            return retVal;

        }

        /// <summary>
        ///     Gets the physical sensor position to be used for calibration of
        ///     the Interior 3D Sensor.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///     This overload sets the elevator, wedge and spin.
        ///     </para>
        ///     <para>
        ///     The elevator must be in the position of the calibration target
        ///     to get a good focus (emitter of the Interior 3D Sensor will not
        ///     be visible), or in the upper position to get visible emitters.
        ///     </para>
        /// </remarks>
        /// <returns>The axis position to which the <see cref="Move2ServicePositionAndThenBackToPreviousHeight"/> moves the scanner.</returns>
        public IDictionary<int, float> GetInterior3DSensorCalibrationPosition()
        {
            Dictionary<int, float> retVal = new Dictionary<int, float>();
            AxesPosition Pos = GetServicePosition(false);
            for (int i = 0; i < (int)AxisIds.Elevator; i++)
            {
                retVal.Add(i, (float)Pos.Axis[i]);
            }

            // Same axes as GetServicePositionDict, but the elevator goes to the interior sensor's
            // calibration height.
            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                retVal.Add((int)AxisIds.Elevator, (float)Interior3DSensorInfo_t.CalibrationZ);
            }

            return retVal;
        }

        public IDictionary<int, float> GetInteriorProjectorCalibrationPosition()
        {
            // The interior projector is calibrated at the same position as the interior 3D sensor.
            return GetInterior3DSensorCalibrationPosition();
        }

        /// <summary>
        /// Moves spin and wedge to the service position unless they are already there; does nothing
        /// without a control card or on a virtual scanner.
        /// </summary>
        public void MoveToServicePosition()
        {
            if(m_motorControllerCard == null)
                return;

            if (VirtualScannerEnabled)
            {
                return;
            }

            // The lock serializes this with other callers, such as the background thread from
            // FireMove2ServicePosition.
            lock (this)
            {

                // Light-barrier-relative angles are used here because they are compared with the
                // card's reported axis positions.
                AxesPosition positionForService = GetServicePosition(true);

                try
                {
                    bool isServicePosition = true;
                    AxesPosition currentPosition = m_motorControllerCard.GetAxesPosition();
                    // Only motorized axes are compared, with exact equality; a non-motorized axis
                    // never forces a move.
                    if (DeviceInfo.Current.isMotorizedAxis(2) && currentPosition.Axis[(int)AxisIds.Spin] != positionForService.Axis[(int)AxisIds.Spin])
                    {
                        isServicePosition = false;
                    }
                    if (DeviceInfo.Current.isMotorizedAxis(3) && currentPosition.Axis[(int)AxisIds.TurningAxis] != positionForService.Axis[(int)AxisIds.TurningAxis])
                    {
                        isServicePosition = false;
                    }

                    if (isServicePosition)
                    {
                        s_scanningLogger.Debug("already in service position...");
                        return;
                    }

                    s_scanningLogger.Debug("moving to service position...");
                    MoveRelativeToLightBarriers(positionForService.Axis[0],
                                                positionForService.Axis[1],
                                                positionForService.Axis[2],
                                                positionForService.Axis[3]);
                }
                catch (Exception)
                {
                    // Any failure, including reading the current position, is rethrown as
                    // soException "MotorServiceError".
                    throw new soException(LogLevel.Info, "MotorServiceError");
                }
            }
        }

        public void Move2ReferenceAndServicePosition()
        {
            Move2ReferencePosition();
            MoveToServicePosition();
        }

        /// <summary>
        /// Saves the elevator height, references and moves to service position, then restores that
        /// absolute elevator height.
        /// </summary>
        public void Move2ServicePositionAndThenBackToPreviousHeight()
        {
            double position = m_motorControllerCard.GetElevatorPosition();
            Move2ReferenceAndServicePosition();

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                // The logged value is the height minus the elevator null position, so it reads
                // relative to that zero.
                s_scanningLogger.Info($@"Moving elevator to {position - m_motorController.MotorInfo.getNullPos().ElevatorInMM}");
                m_motorControllerCard.MoveElevatorToAbsolutePosition(position);
            }
        }

        /// <summary>
        /// Saves all axes and the elevator height, references the device, then drives back to the
        /// saved spot.
        /// </summary>
        public void Move2ReferencePositionAndThenBackToPrevious()
        {
            AxesPosition axesPosition = m_motorControllerCard.GetAxesPosition();
            double position = m_motorControllerCard.GetElevatorPosition();

            Move2ReferencePosition();

            MoveRelativeToLightBarriers(axesPosition.Axis[0], axesPosition.Axis[1], axesPosition.Axis[2], axesPosition.Axis[3]);

            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                s_scanningLogger.Info($@"Moving elevator to {position - m_motorController.MotorInfo.getNullPos().ElevatorInMM}");
                m_motorControllerCard.MoveElevatorToAbsolutePosition(position);
            }
        }

        public event EventHandler<(string, string)> MeasurementFinished;

        public IScannerPollingThread Touchscreen { get; private set; } = null;
        
        public event EventHandler ScanInterrupted;
        public event System.Action ScanPaused;
        public event System.Action<ProgressUpdate> ProgressEvent;
        public event EventHandler ScannerCalibrationProgress;
        public event System.Action<bool> Scan3dFinished;
        public event EventHandler MeasurementStatusUpdated;
        
        /// <summary>
        /// Asks the Escape-polling loop to stop, aborts each running worker thread, and terminates
        /// the processing manager.
        /// </summary>
        public void StopThreads()
        {
            // The loop notices this flag on its next check, within about 200 ms.
            m_terminateEscKeyCheckThread = true;

            if (Scanning.ScanningThread != null)
                Scanning.ScanningThread.Abort();
            if (m_measuringThread != null)
                m_measuringThread.Abort();
            if (m_data3dProcessingThread != null)
                m_data3dProcessingThread.Abort();
            if (m_moveToServicePositionThread != null)
                m_moveToServicePositionThread.Abort();
            if(ProcessingManager != null)
                 ProcessingManager.terminate();
        }

        public IntPtr MainWindowHandle { get; set; }

        private static short GetAsyncKeyState(Keys Keys) => CommonWin32.API.User32.GetAsyncKeyState(Keys);

        private static IntPtr GetForegroundWindow() => CommonWin32.API.User32.GetForegroundWindow();

        /// <summary>
        /// Überwachen der ESC-Taste bei aktivem Scanvorgang
        /// </summary>
        public void KeyCheck()
        {
            while (!m_terminateEscKeyCheckThread)
            {
                // GetAsyncKeyState is nonzero when the key is down or was pressed since the last
                // poll, so brief presses between polls are caught.
                if (GetAsyncKeyState(Keys.Escape) != 0)
                {
                    IntPtr hWnd = GetForegroundWindow();
                    // Escape only counts while the main window is in front, so presses in other
                    // applications are ignored.
                    if (MainWindowHandle == hWnd)
                    {
                        // The flag is only ever set here; StartProcessing clears it for the next
                        // run.
                        this.Is3dScanningToBeAborted = true;
                    }
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Builds the abort-3D-scan confirmation dialog; PositiveAnswer names the action that
        /// confirms the abort.
        /// </summary>
        public static ActionEventArgs CreateInterrupt3DScanDialogArgs()
        {
	        ActionEventArgs dialog = new ActionEventArgs
            {
                Title = s_resources.Abort3D,
                Message = s_resources.DIALOG_ABORT_3D_MEASUREMENT_MESSAGE,
            };
            // AG OEM builds use a Delete action carrying VERY_FAST_3D_MEASUREMENT as result code;
            // others use a plain Yes/No pair where No carries CANCEL.
            if (OemSettings.IsAG)
            {
                dialog.Actions.Add(new Action(s_resources.YesAbortMeasurement,
                                              ActionType.Delete,
                                              (int)MessageDialogResult.VERY_FAST_3D_MEASUREMENT));
                dialog.Actions.Add(new Action(s_resources.NotAbortMeasurement, ActionType.Cancel));
                dialog.PositiveAnswer = ActionType.Delete;
            }
            else
            {
                dialog.Actions.Add(new Action(s_resources.Yes, ActionType.Yes));
                dialog.Actions.Add(new Action(s_resources.NoButton, ActionType.Cancel, (int)MessageDialogResult.CANCEL));
                dialog.PositiveAnswer = ActionType.Yes;
            }
            return dialog;
        }

        /// <summary>
        /// One-button prompt; the OK action is the default action and is not bound to Escape.
        /// </summary>
        public static ActionEventArgs CreateRemoveArticulatorDialogArgs()
        {
	        ActionEventArgs dialog = new ActionEventArgs
            {
                Title = s_resources.REMOVE_ARTICULATOR_TITLE,
                Message = s_resources.REMOVE_ARTICULATOR_MESSAGE,
                Actions = new List<Action>(1)
                {
                    new Action(s_resources.OK_Button, ActionType.Ok, isDefaultAction: true, isEscapeAction: false),
                },
            };
            return dialog;
        }

        public static ActionEventArgs CreateRemoveManualScanObjectDialogArgs()
        {
            var dialog = new ActionEventArgs
            {
                Title = s_resources.SingleShotOcclusion,
                Message = s_resources.Remove_ManualScanObject_Message,
                Actions = new List<Action>(1)
                {
                    new Action(s_resources.OK_Button, ActionType.Ok, isDefaultAction: true, isEscapeAction: false),
                },
            };
            return dialog;
        }

        #region private fields

        Queue m_queue3DData = null;

        readonly bool m_calibrationModeEnabled;
        int m_pmtCounter = 0;
        int m_acquireFringeImages_dumpFringeImagesCounter = 0;
        int m_acquireFringeImages_dumpInvalidFringeImagesCounter = 0;
        int m_countOfAcquiredRGBTextureImages = 0;
        int m_countOfAsyncInterior3DSensorMeasurementsDuring2DScan = 0;
        int m_countOfTaken2DScanImages = 0;
        /// <summary>
        /// Read by Connect: 2 means the control card check failed, 3 means already connected.
        /// </summary>
        int m_connectionStatus;
        int m_statusWorking;
        const string DefaultFlexeraUrl = "https://TENANT_ID.flexnetoperations.com/flexnet/deviceservices";

        Camera[] m_cameras = null;

        bool m_messenThreadFinished;

        /// <summary>
        /// Cancels 3D data processing; guarded by Process3DDataAbortSignalLock.
        /// </summary>
        CancellationTokenSource m_process3DDataAbortSignal = null;
        internal Object Process3DDataAbortSignalLock { get; } = new Object();

        MessageStatus m_messageStatus = null;
        MotorController m_motorController = null;
        SerialCOMInterface m_comInterface = null;
        MotorControllerCard m_motorControllerCard = null;
        /// <summary>
        /// Manual reset: stays signaled once set until reset, so every waiter passes.
        /// </summary>
        ManualResetEvent m_axesMovementIsFinished = new ManualResetEvent(false);
        /// <summary>
        /// Auto reset: each Set releases only one waiter and then clears itself.
        /// </summary>
        AutoResetEvent m_imageGrabbingIsFinished = new AutoResetEvent(false);
        string m_scanStrategyName = null;
        AutoResetEvent m_unpauseScanSignal = new AutoResetEvent(false);
        ToothPresentationGroup m_teethToBeScanned = new ToothPresentationGroup(0);
        static bool s_messungActive;

        AccessDeterminationParameters m_accessDeterminationParams = null;
        Thread m_accessDeterminationThread = null;
        Exception m_accessDeterminationException;

        Thread m_measuringThread = null;
        Thread m_data3dProcessingThread = null;
        Thread m_moveToServicePositionThread = null;
        
        bool m_hasHardwareButton = false;
        /// <summary>
        /// Set by StopThreads to end the KeyCheck loop.
        /// </summary>
        bool m_terminateEscKeyCheckThread;
        Thread m_keyCheckingThread;
       
        EEPROMSensorID m_eepromSensorId = null;
        Strategy43D m_strategyList;
        DentalArch m_dentalArch = null;
        Thread m_sensorMergeThread = null;
        DualSensorMerger m_sensorMerger = null;

        PmtBaseControl[] m_pmts = null;

        readonly ColorPalette m_colorPalette;

        /// <summary>
        /// Pause request counter.
        /// </summary>
        int m_pauseScanningRequest = 0;
        AxesPosition m_positionBeforeRescanMovement = null;

        ThinningSettings m_thinningSettings;

        double m_progress;
        ProgressType m_progressType;
        int m_lastReportedProcessingChainProgress = 0;

        #endregion

        #region properties

        public IStereoSensor Interior3DSensor { get; private set; }
        public IInteriorProjector InteriorProjector { get; private set; }

        public Scanning Scanning { get; } = null;
        public AxesFuncs Axes { get; private set; } = null;

        #endregion

        #region construction & destruction

        /// <summary>
        /// Reads the virtual scanner flag once, builds the grayscale palette, starts Escape
        /// polling, loads thinning settings, then publishes the instance and creates Scanning.
        /// </summary>
        public Scanner (bool calibrationModeEnabled)
        {
            m_calibrationModeEnabled = calibrationModeEnabled;
            VirtualScannerEnabled = VirtualScannerUtils.ReadVirtualScannerEnabledFlag();

            // An 8-bit indexed bitmap of sensor size is created only to get a 256-entry palette
            // object.
            using (Bitmap bm = new Bitmap(SensorProperties.Current.getWidth(), SensorProperties.Current.getHeight(), PixelFormat.Format8bppIndexed))
            {
                m_colorPalette = bm.Palette;
            }
            for (int i = 0; i < 256; i++)
            {
                // Entry i is opaque gray with red, green and blue all i, so pixel values 0..255
                // map to black through white.
                m_colorPalette.Entries[i] = Color.FromArgb(255, i, i, i);
            }

            //Wenn KeyCheckingThread gerade noch aktiv
            if ((m_keyCheckingThread != null) && m_keyCheckingThread.IsAlive)
            {
                m_keyCheckingThread.Abort();
            }

            // The polling thread runs until StopThreads sets m_terminateEscKeyCheckThread.
            m_keyCheckingThread = Tools.Threading.CreateNamedThread("KeyCheckingThread", KeyCheck);
            m_keyCheckingThread.Start();

            InitThinningSettings();

            // Instance is set before Scanning is created, so Scanning's construction can already
            // reach this scanner through Instance.
            Instance = this;

            Scanning = new Scanning(this);
        }

        #endregion

    }
}
