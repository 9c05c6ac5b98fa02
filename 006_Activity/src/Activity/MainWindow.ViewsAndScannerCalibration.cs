/*
 * Handles the main form's window messages, refreshes the scan panel, project labels and progress
 * bar, and switches between the 2D tooth-position view and the 3D view. It also runs scanner
 * calibration and tears down the new scan workflow. Calibration starts on the UI thread in
 * OnStartScannerCalibration, runs on a named worker thread in DoScannerCalibration, and returns to
 * the UI thread through BeginInvoke into OnScannerCalibrationFinished. m_scannerCalibrationRunning
 * is shared by these methods and by the abort handler. The 2D/3D switch is driven by UpdateView
 * and by the ViewIs2d flag, which ShowView2D and ShowView3D keep in step with the panels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Automation;
using ActivityControl;
using ActivityControl.Actions;
using ActivityControlNative;
using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;
using Activity.ViewModels.Osw;
using AxesModul;
using CommonWin32;
using FlatGUIFramework;
using Multi3DViewerRegistrationAdapter;
using MultiViewRegistration;
using PCMInterface;
using ScanDataProcessing;
using ScanModeling;
using SharpGL;
using SO;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Runtime;
using SO.Logging;
using SO.Resources;
using SO.ScannerInfo;
using SO.SocketCommunication;
using SO.StereoSensorFacade;
using TorneLin;
using SO_Resources;
using MelbeRix;
using Tools;
using Activity.ViewModels.Nsw;
using ReferenceObject = SO.ScannerInfo.ReferenceObject;

namespace Activity
{
    using rectangle = System.Drawing.Rectangle;
    using DentInfoModul;
    using MessageBox = System.Windows.Forms.MessageBox;
    using RaltaTor;
    using System.Xml.Linq;

    /// <summary>
    ///     main Form of application
    /// </summary>
    internal partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient
    {
        /// <summary>
        /// Sets a shutdown flag on Windows session-end messages, then lets base handling run. For
        /// hit-testing it reports resize handles in the lower corners, upper corners and along the
        /// right edge when the cursor is within a 16-pixel border. Every other message or position
        /// goes to base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_QUERYENDSESSION = 0x0011;            
            const int WM_NCHITTEST = 0x84;
            const int WM_ENDSESSION = 0x0016;
            const int FORM_RESIZE_TOLERANCE_BORDER = 16;

            #region Windows Shutdown

            // Both session messages only record the request in m_bWindowsShutdownRequested and
            // still fall through to base.WndProc, so default processing is not altered.
            if (m.Msg == WM_QUERYENDSESSION)    // Called when the user wants to begin Windows shutdown process
            {
                log.Info("WM_QUERYENDSESSION: Windows wants to shut down [{0}]", m.LParam.ToInt64());
                m_bWindowsShutdownRequested = true;
            }
            if (m.Msg == WM_ENDSESSION) // Called after everything is shutdown
            {
                log.Info("WM_ENDSESSION: Windows wants to shut down [{0}]", m.LParam.ToInt64());
                m_bWindowsShutdownRequested = true;
            }

            #endregion

            #region Forum Bug601 - Wrong form resizing
            // Solution proposed by http://www.codeproject.com/KB/cs/MultiplePanelResizeForm.aspx 
            if (m.Msg == WM_NCHITTEST)
            {                
                // Handle form resizing manually

                // Get cursor coordinates
                int l = unchecked((short)(m.LParam.ToInt64() & 0xFFFFL));
                // LParam packs the screen x in the low word and y in the high word. The casts to
                // short keep the sign, so positions left of or above the primary monitor stay
                // negative. Example: 0x00C8FFF6 gives x = -10 and y = 200.
                int t = unchecked((short)((m.LParam.ToInt64() & 0xFFFF0000L) >> 16));
                // Convert from screen coordinates to client coordinates
                Point pt = new Point(l, t);
                pt = PointToClient(pt);

                // Corners are tested before the plain right edge, so a point in a corner gets the
                // corner code. Example with ClientSize 800x600: (790, 595) is south east and (790,
                // 300) is east. There is no branch for the left, top or bottom edges away from the
                // corners, so those positions fall through to base handling.
                if (pt.X <= FORM_RESIZE_TOLERANCE_BORDER)
                {
                    if (pt.Y >= (ClientSize.Height - FORM_RESIZE_TOLERANCE_BORDER))
                    {
                        // South West
                        m.Result = (IntPtr)16;
                        return;
                    }
                }

                if (pt.X >= (ClientSize.Width - FORM_RESIZE_TOLERANCE_BORDER))
                {
                    if (pt.Y >= (ClientSize.Height - FORM_RESIZE_TOLERANCE_BORDER))
                    {
                        // South East
                        m.Result = (IntPtr)17;
                        return;
                    }
                }

                if (pt.X <= FORM_RESIZE_TOLERANCE_BORDER)
                {
                    if (pt.Y <= FORM_RESIZE_TOLERANCE_BORDER)
                    {
                        // North West
                        m.Result = (IntPtr)13;
                        return;
                    }
                }

                if (pt.X >= ClientSize.Width - FORM_RESIZE_TOLERANCE_BORDER)
                {
                    if (pt.Y <= FORM_RESIZE_TOLERANCE_BORDER)
                    {
                        // North East
                        m.Result = (IntPtr)14;
                        return;
                    }
                }

                // Returns the right-edge resize code for any remaining point within the right
                // border band.
                if (pt.X >= (ClientSize.Width - FORM_RESIZE_TOLERANCE_BORDER))
                {
                    // East
                    m.Result = (IntPtr)11;
                    return;
                }
            }
            #endregion

            base.WndProc(ref m);
        }

        /// <summary>
        /// Refreshes every custom GUI area. The scan panel and labels come first, then the progress
        /// bar, the 2D/3D view and finally the buttons and visibility handlers.
        /// </summary>
        public void UpdateCustomGUI()
        {
            UpdateScanPanel();
            UpdateProjectLabels();

            // Before update of progress bar
            UpdateProgressBar();
            UpdateView();

            UpdateInfoButtons(finalizing: false, rescanning: false);
            UpdateCustomVisibilityHandlers();
            UpdateProjectControlButtons();
        }

        public void UpdateCustomVisibilityHandlers()
        {
            // Notifies subscribers such as the stand-by menu item of the current stand-by
            // availability. It does nothing when no handler is attached.
            StandByAvailableChanged?.Invoke(this, IsStandByAvailable());
        }

        /// <summary>
        /// Shows the larger of the 3D viewer's backend progress and m_progressValue. A combined
        /// value of 100 or more is shown as 0, so a finished run empties the bar. Example: backend
        /// 40 and local 70 show 70, and 100 with 100 shows 0. Nothing is updated while the bar is
        /// missing or MVR is connected.
        /// </summary>
        public void UpdateProgressBar()
        {
            if(FlatProgress == null)
            {
                return;
            };

            if(m_MVRConnected == true)
            {
                return;
            };

            int backendProgress = 0;

            if (Viewer3D != null)
            {
                backendProgress = Viewer3D.CurrentProgressValue;
            }

            int progressValue = Math.Max(backendProgress, m_progressValue);

            if (progressValue >= 100)
            {
                progressValue = 0;
            }

            FlatProgress.UpdateProgress(progressValue);
        }

        /// <summary>
        /// Ignored on devices without a motorized elevator. Otherwise the move is queued on
        /// m_actionQueue, so it runs in turn with other queued scanner actions rather than inside
        /// this handler.
        /// </summary>
        public void AsyncOnHeightSelectionChanged(object sender, float elevatorHeight)
        {
            if (!DeviceInfo.Current.hasMotorizedElevator())
            {
                return;
            }

            m_actionQueue.EnqueueAction(
                () =>
                {
                    m_scanner.MoveElevatorToPosition(elevatorHeight);
                });
        }

        /// <summary>
        /// The null check on ProjectIDLabel skips the update before the labels exist. A missing
        /// project model blanks the names. The title shows the patient name, or the project name
        /// when the patient is empty. Example: patient "" and project "P1" gives "P1".
        /// </summary>
        public void UpdateProjectLabels()
        {
            if(ProjectIDLabel == null)
            {
                return;
            }

            ProjectIDLabel.Text = Measurement.ProjectName ?? "";
            DentistNameLabel.Text = m_projectModel == null ? "" : m_projectModel.Dentist;
            TechnicianNameLabel.Text = m_projectModel == null ? "" : m_projectModel.Technician;
            PatientNameLabel.Text = m_projectModel == null ? "" : m_projectModel.Patient;
            ScanTabsContainerTitleLabel.Text = m_projectModel == null ? "" : 
                (string.IsNullOrEmpty(m_projectModel.Patient) ? m_projectModel.ProjectName : m_projectModel.Patient);
        }

        /// <summary>
        /// Determines the visibility of the AG actions panel. 
        /// </summary>
        /// <param name="mouseArgs">The last mouse event's raw arguments</param>
        private void DetermineAGActionPanelVisibility(object sender, MouseEventArgs mouseArgs)
        {
            // Compute relevant state for visibility of action panel
            bool shouldShowToolbarFromMousePosition =
                this.PointToClient(new Point(mouseArgs.X, mouseArgs.Y)) is var mousePositionRelativeToForm &&
                (ActionsPanel.Visible ? /* Currently visible, is mouseover */ ActionsPanel.Bounds.Contains(mousePositionRelativeToForm)
                                      :
                                      /* Currently hidden, activate toolbar when close to top of form */ ShowActionsTriggerPanel.Bounds.Contains(mousePositionRelativeToForm));

            // Any of these three dialogs being visible counts as an obstruction, and it suppresses
            // only the hover-driven display.
            bool windowIsActive = ScannerCalibrationDialog.Visible || ProjectDefinitionDialog.Visible || ToothPresentationDialog.Visible;
            bool anyActionEnabled = ActionsPanel.Controls.OfType<FlatImageButton>().Any(x => x.Enabled);
            bool anyActionToggled = ActionsPanel.Controls.OfType<FlatImageButton>().Any(x => x.Toggled);
            bool isInFinalization = ButtonSave.Enabled;

            // Holding the left or right button stops the panel from appearing on hover, for
            // example while dragging.
            bool pressedButton = mouseArgs.Button.HasFlag(MouseButtons.Left) || mouseArgs.Button.HasFlag(MouseButtons.Right);

            // The operands are joined with non-short-circuit OR, so every condition is evaluated.
            // Any single true one makes the panel visible. While the panel is shown, hovering over
            // its own bounds keeps it open; while it is hidden, only the trigger panel near the
            // top opens it.
            ActionsPanel.Visible = !SO.ApplicationSettings.Properties.Settings.Default.EnableAutoHideToolbar   // Always show
                                 | anyActionToggled                           // Any button is in on-state
                                 | isInFinalization                           // We are in finalization mode, do not hide panel
                                 | (shouldShowToolbarFromMousePosition && anyActionEnabled && !windowIsActive && !pressedButton);   // Normal behavior - visible on hover, make sure panel is not obscured by dialog
        }

        #region Scan Panel

        /// <summary>
        /// Only acts for the new scan workflow; m_projectModel must be non-null here. For both jaws
        /// it draws the upper and lower jaw from the dental definition. For a single jaw it first
        /// clears the tooth bow with a null arch and then draws only that jaw.
        /// </summary>
        public void SetScanPanel(DentInfoModul.JawType jawDrawRestriction)
        {
            if (!m_projectModel.IsNewScanWorkflow()) return;

            RemoveMulticaseFromScanPanel();
            ScanPanelImageOverlay.Visible = false;
            ToothbowPanel.Visible = true;

            if (jawDrawRestriction == JawType.Both)
            {
                FlatGUIActivityInterfacer.UpdateToothBowPanelJawFromDentalDefinition(ToothbowPanel, m_projectModel.DentalDefinition, JawType.UpperJaw, true);
                FlatGUIActivityInterfacer.UpdateToothBowPanelJawFromDentalDefinition(ToothbowPanel, m_projectModel.DentalDefinition, JawType.LowerJaw, true);
            }
            else
            {
                FlatGUIActivityInterfacer.UpdateToothBowPanel(ToothbowPanel, null);
                FlatGUIActivityInterfacer.UpdateToothBowPanelJawFromDentalDefinition(ToothbowPanel, m_projectModel.DentalDefinition, jawDrawRestriction, true);
            }
        }

        /// <summary>
        /// Old-workflow counterpart of SetScanPanel, and it returns at once for the new workflow.
        /// It chooses between the tooth bow, the multicase tree and an image overlay, based on the
        /// project job type and the current measurement.
        /// </summary>
        public void UpdateScanPanel()
        {
            if (m_projectModel != null && m_projectModel.IsNewScanWorkflow()) return;       

            MultiCaseContainerPanel.SuspendLayout();
            ScanPanel.SuspendLayout();
            // The bounds are captured before the update so that the finally block can repaint both
            // the old and the new area of the scan panel.
            rectangle oldBounds = ScanPanel.Bounds;
            try
            {
                if (Measurement.ProjectName == null || Measurement.ProjectName.Equals(string.Empty))
                {
                    // Default view when no Project is selected
                    ToothbowPanel.Visible = true;
                    ScanPanelImageOverlay.Visible = false;
                    RemoveMulticaseFromScanPanel();
                    FlatGUIActivityInterfacer.UpdateToothBowPanel(ToothbowPanel, null);
                }
                else if (GetCurrentProjectJobType() == DentalJobType.MODEL_SCAN)
                {
                    // for ModelScan, all graphical output is handled by model scan, so no need to show the scan panel interface at all.
                    ToothbowPanel.Visible = false;
                    ScanPanelImageOverlay.Visible = false;
                    RemoveMulticaseFromScanPanel();
                } 
                else
                {
                    // depending on current measurement, we need to switch out between the dental interface or the multicase tree
                    if (m_tabListVm.CurrentMeasurement == null)
                    {
                        // Project types other than these three cases match no branch and leave the
                        // panel as it was.
                        switch (m_projectModel.DentalDefinition.ProjectType)
                        {
                            case DentalJobType.Patient:
                            case DentalJobType.MESIAL_BITE: 
                                // project without any measurements in it; show default dental interface
                                RemoveMulticaseFromScanPanel();
                                ToothbowPanel.Visible = true;
                                ScanPanelImageOverlay.Visible = false;
                                FlatGUIActivityInterfacer.UpdateToothBowPanelFromDentalDefinition(ToothbowPanel, m_projectModel.DentalDefinition);
                                break;
                            case DentalJobType.MultiCase: 
                                // multicase project without any measurements in it
                                ToothbowPanel.Visible = false;
                                ScanPanelImageOverlay.Visible = false;
                                SetMulticaseInScanPanel(MulticaseProjectControl);
                                break;
                        }
                    }
                    else if (m_tabListVm.CurrentMeasurement.MeasurementCategory.IsMultiCase)
                    {
                        ToothbowPanel.Visible = false;
                        ScanPanelImageOverlay.Visible = false;
                        // A measurement flagged as multicase that is not a MultiCaseMeasurement
                        // yields a null control for SetMulticaseInScanPanel.
                        Control multicaseControl = (m_tabListVm.CurrentMeasurement as MultiCaseMeasurement)?.GetGUIElement();
                        SetMulticaseInScanPanel(multicaseControl);
                    }
                    else if (m_tabListVm.CurrentMeasurement.MeasurementCategory.IsCombineMeshRegistration)
                    {
                        RemoveMulticaseFromScanPanel();
                        ToothbowPanel.Visible = false;
                        var overlayIcon = ActivityGUIElements.IconProvider.TabIconFromMeasurementType(MeasurementDescription.MeasurementType.CombineMeshRegistration, false);
                        // The overlay icon path is cleared to null when the measurement type has
                        // no tab icon.
                        ScanPanelImageOverlay.PathToIcon = overlayIcon.HasValue ? ResourceDirectories.GetPath(overlayIcon.Value) : null;
                        ScanPanelImageOverlay.Visible = true;
                    }
                    else
                    {
                        RemoveMulticaseFromScanPanel();
                        ToothbowPanel.Visible = true;
                        ScanPanelImageOverlay.Visible = false;

                        DentDefineMeasurement measurementMsp = m_tabListVm.CurrentMeasurement as DentDefineMeasurement;
                        if(measurementMsp == null)
                        {
                            // This early return, like the return in the catch block, still runs
                            // the finally block, so layout is always resumed and the area
                            // repainted.
                            return;
                        }

                        DentalArch arch = measurementMsp.DentalArch;
                        
                        // for vestibular, model replacement and free scans, update using dentaldefinition
                        if (measurementMsp.MeasurementCategory.IsVestibular || measurementMsp.MeasurementCategory.Type == MeasurementDescription.MeasurementType.ModelReplacement || measurementMsp.MeasurementCategory.Type == MeasurementDescription.MeasurementType.FreeScan)
                        {
                            FlatGUIActivityInterfacer.UpdateToothBowPanelFromDentalDefinition(ToothbowPanel, m_projectModel.DentalDefinition);
                        }
                        else if (arch != null)    // for all other standard and mesial bite scans use their own dental arch
                        {                            
                            FlatGUIActivityInterfacer.UpdateToothBowPanel(ToothbowPanel, arch);

                            if (measurementMsp.ScanPlan?.ScanningOrLastScannedGroup != null)
                            {
                                FlatGUIActivityInterfacer.UpdateToothBowPanelForPresentationGroup(ToothbowPanel, measurementMsp.ScanPlan?.ScanningOrLastScannedGroup);
                            }
                        }
                    }
                }

            }
            catch
            {
                // Any exception in the panel update is swallowed, leaving the panel partly
                // updated.
                return;
            }
            finally
            {
                MultiCaseContainerPanel.ResumeLayout();
                ScanPanel.ResumeLayout();
                // The union covers the area the panel left and the area it now occupies, so no
                // stale pixels remain after a resize.
                rectangle r = Rectangle.Union(oldBounds, ScanPanel.Bounds);
                this.Invalidate(r, true);
            }

        }

        #endregion
        
        #region View handling methods (2D and 3D)
        /// <summary>
        /// Falls back to 3D in every case except one. The 2D view is shown only when ViewIs2d is
        /// already set, the current measurement needs 2D positions and has 2D scan data, and its
        /// arch has no 3D positions yet. Once Set3DPositionDataFrom2DPositions fills Positions3D,
        /// the next update switches to 3D. Exceptions are swallowed.
        /// </summary>
        public void UpdateView()
        {
            try
            {
                if (Measurement.ProjectName == null || Measurement.ProjectName.Equals(string.Empty))
                {
                    ShowView3D();
                }
                else if (ScannerStatus == MainWindow.ScannerStatusType.Scanning3D)
                {
                    ShowView3D();
                }
                else
                {
                    Measurement currentMeasurement = m_tabListVm.CurrentMeasurement;
                    //non normal mode (e.g. vestibular, toothless) doesn't support the 2d view. show 3d instead
                    if (currentMeasurement == null || currentMeasurement.MeasurementCategory.IsVestibular || currentMeasurement.MeasurementCategory.IsToothless)
                    {
                        ShowView3D();
                    }
                    else if (ViewIs2d && currentMeasurement.Requires2DPositions && currentMeasurement.ScanData2D != null)
                    {
                        if (currentMeasurement.DentalArch.Scan2DPositionInfo?.Positions3D == null)
                        {
                            ShowView2D(currentMeasurement.DentalArch, currentMeasurement.ScanData2D);
                        }
                        else
                        {
                            ShowView3D();
                        }
                    }
                    else
                    {
                        ShowView3D();
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// If the device UI can pick 2D tooth positions and either illumination setting is on,
        /// projection for tooth positions is started unless already active, and the method returns.
        /// Otherwise the touchscreen start button is enabled, except while matching is running.
        /// </summary>
        public void View2DConfigureScannerUserInterface()
        {            

            if (m_scannerUserInterface.SupportsState(CalviDex.ScannerUserInterface.State.PickTooth2DPositions))
            {
                if (SO.ApplicationSettings.Properties.Settings.Default.EnableIlluminateTeethToKeep || SO.ApplicationSettings.Properties.Settings.Default.EnableIlluminateTeethToRemove)
                {
                    if (m_scannerUserInterface.CurrentState != CalviDex.ScannerUserInterface.State.PickTooth2DPositions)
                    {
                        StartProjectionForToothPositions();
                    }

                    return;
                }
            }           

            if (m_scannerUserInterface.CurrentState != CalviDex.ScannerUserInterface.State.DURING_MATCHING)
            {
                EnableTouchscreenStartButtonIn2DView();
            }            
        }

        /// <summary>
        /// Returns early while the 2D view is visible, so the visualization is not rebuilt on
        /// repeated calls. ViewIs2d is set before the scanner UI is configured, and the panel is
        /// brought to the front last.
        /// </summary>
        public void ShowView2D(DentalArch dentalArch, PrescanInfo scan2DData)
        {
            if (m_view2D.Visible)
            {
                return;
            }

            m_view2D.CreateVisualizationFromDentalArch(dentalArch, scan2DData);

            ViewIs2d = true;

            m_view2D.Visible = true;
            View2DConfigureScannerUserInterface();

            View2DPanel.BringToFront();
            View2DPanel.Visible = true;
        }

        /// <summary>
        /// Hides the 2D panel and stops the tooth-position projection only if the device UI is in
        /// that picking state, then clears ViewIs2d.
        /// </summary>
        public void ShowView3D()
        {
            View2DPanel.Visible = false;

            if (m_scannerUserInterface.CurrentState == CalviDex.ScannerUserInterface.State.PickTooth2DPositions)
            {
                StopProjectionForToothPositions();
            }

            ViewIs2d = false;
        }

        /// <summary>
        /// Converts the picked 2D tooth positions into 3D points stored on the arch. Positions3D is
        /// rebuilt from scratch on each call, one entry per key in info2D, with each pixel position
        /// mapped to micrometre coordinates by the scan data. A new View2DInfo is created only when
        /// none exists. Its origin records whether depth data was present.
        /// </summary>
        private static void Set3DPositionDataFrom2DPositions(DentalArch arch, PrescanInfo scan2DData,
            Dictionary<int, View2DSingleInfo> info2D)
        {
            if (arch.Scan2DPositionInfo == null)
            {
                View2DInfo.Position3DOrigin origin = scan2DData.DepthInformation != null
                    ? View2DInfo.Position3DOrigin.FROM_2D_BIT
                    : View2DInfo.Position3DOrigin.NONE;
                arch.Scan2DPositionInfo = new View2DInfo(origin);
            }

            // Size2D and Positions2D are replaced on each call. Positions2D holds the caller's
            // dictionary itself, so later changes to info2D are visible here.
            arch.Scan2DPositionInfo.Size2D = new Size(scan2DData.getPxWidth(), scan2DData.getPxHeight());
            arch.Scan2DPositionInfo.Positions2D = info2D;
            arch.Scan2DPositionInfo.Positions3D = new Dictionary<int, Vector3D>();

            foreach (var scanPos in arch.Scan2DPositionInfo.Positions2D)
            {
                arch.Scan2DPositionInfo.Positions3D[scanPos.Key] = scan2DData
                    .Get3DCoordinatesInMicroMeterFromPixelCoordinates(scanPos.Value.Position);
            }
        }

        #endregion

        #region Scanner calibration

        /// <summary>
        /// Prepares and shows the calibration dialog modally. Stored reference values are loaded if
        /// present. The last calibration time is the write time of calobj.stl in the service
        /// directory. When that file is missing or unreadable, the time is empty for AG OEM builds
        /// and a "not available" text otherwise.
        /// </summary>
        public void ShowScannerCalibrationBox(bool forceCalibration)
        {
            ScannerCalibrationDialog.SetStartLayout();

            if (DeviceInfo.Current.Correction.Reference != null)
            {
                ScannerCalibrationDialog.SetReferenceValues(DeviceInfo.Current.Correction.Reference);
            }

            ScannerCalibrationDialog.SetMessage(s_resources.LAYON_CALIBRATION_MODEL);

            bool fileExists = false;
            string filename = String.Format("{0}\\calobj.stl", RuntimeSettings.Instance.ServiceDirectory);

            DateTime changed = new DateTime(1970, 1, 1);
            // set last time the sphere was calibrated
            try
            {
                if (File.Exists(filename))
                {
                    changed = File.GetLastWriteTime(filename);
                    fileExists = true;
                }
            }
            catch
            {
                // no further action needed
            }
            // The 1970 default is never displayed, because a missing file selects one of the
            // fallback texts instead.
            string dateTime = fileExists ? changed.ToString() : OemSettings.IsAG ? "" : s_resources.Calibration_DateNotAvailable;
            
            this.ScannerCalibrationDialog.EnforceCalibration = forceCalibration;
            this.ScannerCalibrationDialog.FlatProgress.Text = string.Format(s_resources.LastCalibrated, dateTime);
            this.ScannerCalibrationDialog.ShowModal(this);
        }

        /// <summary>
        /// Sets the scanner abort flag only while the dialog is working. When calibration is
        /// enforced, Calibration.ini is deleted. DoScannerCalibration restores the old fine matrix
        /// on failure only while that file exists.
        /// </summary>
        public void OnAbortScannerCalibration(object sender, EventArgs e)
        {
            if (ScannerCalibrationDialog.State == ScannerCalibrationBox.States.Working)
            {
                m_scanner.SetAbort();
                ScannerCalibrationDialog.FlatProgress.Text = s_resources.USERABBORT;
            }

            if (ScannerCalibrationDialog.EnforceCalibration)
            {
                string caliIni = String.Format("{0}\\Calibration.ini", SystemSettings.Instance.CalibrationDirectory);

                if (File.Exists(caliIni))
                {
                    File.Delete(caliIni);
                }
            }

            m_scannerCalibrationRunning = false;
        }

        public void OnScannerCalibrationBoxClosing(object sender, CancelEventArgs e)
        {
            DoStatusUpdate();
        }

        /// <summary>
        /// Ignored while a calibration is running. The reference values entered in the dialog are
        /// saved to the device info first. If parsing fails, the stored values are put back into
        /// the dialog, an error naming the valid bounds is shown, and nothing starts.
        /// </summary>
        public void OnStartScannerCalibration(object sender, EventArgs eventArgs)
        {
            if (m_scannerCalibrationRunning)
            {
                return;
            }

            // store current reference values
            try
            {		
                ReferenceObject refObject = ScannerCalibrationDialog.GetReferenceValues();

                DeviceInfo.Current.Correction.Reference = refObject;
                DeviceInfo.Current.saveToFile();
            }
            catch(Exception ex)
            {
                log.Debug(ex.ToString());

                if (DeviceInfo.Current.Correction.Reference != null)
                {
                    ScannerCalibrationDialog.SetReferenceValues(DeviceInfo.Current.Correction.Reference);
                }
                FlatGUIFramework.GUIFactory.ShowMessageBox(
                    this, 
                    s_resources.INVALID_VALUE_CALIBOBJECT_PARAM,
                    string.Format(s_resources.ONLY_NUMERICAL_VALUES_CALIBOBJECT_TEXT, ReferenceObject.GetBounds()),
                    MessageBoxButtons.OK);
                return;
            }
            // Reference editing stays locked and the progress handler stays subscribed until
            // OnScannerCalibrationFinished undoes both on the UI thread.
            ScannerCalibrationDialog.lockReferenceValuesAlteration(true);

            m_scanner.ScannerCalibrationProgress += OnScannerCalibrationProgress;

            FlatProgress.Visible = false;
            ScannerCalibrationDialog.SetWorkingLayout();
            ScannerCalibrationDialog.FlatProgress.Text = s_resources.PLANEAXESCALIBRATION_PLEASEWAIT;

            m_scannerCalibrationRunning = true;

            SoftwareIsBusy?.Invoke(this, m_scannerCalibrationRunning);

            // The abort flag is cleared before the thread starts, so an earlier abort cannot stop
            // the new run.
            m_scanner.ClearAbort();
            Thread t = Tools.Threading.CreateNamedThread("ScannerCalibrationThread", DoScannerCalibration);
            t.Start();
        }

        /// <summary>
        /// Runs on the calibration worker thread. It snapshots the correction data, each sensor's
        /// camera alignment matrices keyed by sensor index, and the axes' fine matrix. On failure
        /// it writes all three back. The result is then posted to the UI thread.
        /// </summary>
        public void DoScannerCalibration()
        {
            m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.SCANNER_CALIBRATING);

            ScannerCorrectionData oldCorrData = DeviceInfo.Current.Correction.Clone();

            Dictionary<int, Dictionary<int, SimpleTrafo>> oldSensorMatrices = new Dictionary<int, Dictionary<int, SimpleTrafo>>();

            foreach (var sensor in DeviceInfo.Current.Correction.Sensors)
            {
                oldSensorMatrices[sensor.Index] = sensor.GetCameraAlignmentMatrices();
            }
            FineMatrix oldFineMatrix = m_scanner.Axes.GetCurrentFineMatrix();

            bool success = m_scanner.PerformScannerCalibration(false);

            if (!success)
            {
                DeviceInfo.Current.Correction = oldCorrData;
                foreach (var data in oldSensorMatrices)
                {
                    // First throws if the restored correction data has no sensor with a saved
                    // index.
                    DeviceInfo.Current.Correction.Sensors.First(a => a.Index == data.Key).SetCameraAlignmentMatrices(data.Value);
                }

                // The fine matrix is restored and saved only when Calibration.ini still exists; an
                // enforced abort deletes that file.
                if (File.Exists($"{SystemSettings.Instance.CalibrationDirectory}\\Calibration.ini"))
                {
                    m_scanner.Axes.SetAndSaveFineMatrix(oldFineMatrix);
                }
            }

            // BeginInvoke posts the completion to the UI thread without waiting, so the worker
            // thread ends right after this call.
            BeginInvoke(new Action<bool>(OnScannerCalibrationFinished), success);
        }

        /// <summary>
        /// Runs on the UI thread after the worker. It unlocks the reference values, shows the
        /// success or failure layout, sends the elevator to service position, and detaches the
        /// progress handler attached in OnStartScannerCalibration. It then clears the running flag
        /// and returns the device UI to ready.
        /// </summary>
        public void OnScannerCalibrationFinished(bool success)
        {
            ScannerCalibrationDialog.lockReferenceValuesAlteration(false);

            if (success)
            {
                ScannerCalibrationDialog.SetFinishedLayout();
            }
            else
            {
                ScannerCalibrationDialog.SetFailureLayout();
            }

            // Move elevator to service position
            m_scanner.FireMove2ServicePosition();

            // Unsubscribe from finished-event of the calibration-thread
            m_scanner.ScannerCalibrationProgress -= OnScannerCalibrationProgress;

            FlatProgress.Visible = true;
            m_scannerCalibrationRunning = false;
            m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.MEASURING_READY);
        }

        /// <summary>
        /// Re-enters itself on the UI thread with a blocking Invoke, so the raiser sees
        /// SelectedActionType once the call returns. The event arguments must be ActionEventArgs,
        /// or the cast throws.
        /// </summary>
        public void OnScanInterrupted(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(this.OnScanInterrupted), this, e);
                return;
            }
            
            // A previous abort dialog that is still open is closed before a new one is created.
            if (AbortScanningDialog != null && AbortScanningDialog.Visible)
            {
                AbortScanningDialog.Close();
            }
            
            ActionEventArgs requestArgs = (ActionEventArgs)e;

            if (myIsClosing)
            {
                // While the form is closing, the positive answer is chosen without asking the
                // user.
                requestArgs.SelectedActionType = requestArgs.PositiveAnswer;
                return;
            }

            AbortScanningDialog = GUIFactory.CreateSelectionBox(requestArgs);
            AbortScanningDialog.ShowModal(this);
            requestArgs.SelectedActionType = (ActionType)AbortScanningDialog.SelectedAction;

            // Confirming the abort during a multi-die scan cancels that scan and re-enables the
            // user interface.
            if (IsMultiDieActive && requestArgs.SelectedActionType == requestArgs.PositiveAnswer)
            {
                m_multiDiePresentationScan.ConfirmedCancel();                
                ActivateUserInterface(true);
            }
        }
        #endregion

        #region OnButtons and OnEvents
        public void OnProjectPanelHeaderLabelDoubleClick(object sender, MouseEventArgs e)
        {
            OnScanTabsContainerTitleLabelDoubleClicked(this, null);
        }

        /// <summary>
        /// May be raised off the UI thread; the log records whether it was. BeginInvoke queues the
        /// continue action on the UI thread without blocking the device's thread.
        /// </summary>
        private void HandleScannerUiStartButtonClick(object sender, EventArgs e)
        {
            logUserClicked.Info($"User interface device start button, cross-thread: {InvokeRequired}");

            BeginInvoke((MethodInvoker)(() => { ContinueAction?.Invoke(sender, e); }));            
        }

        private void HandleScannerUiStartMatchingButtonClick(object sender, EventArgs e)
        {
            logUserClicked.Info($"User interface device 'start matching' button, cross-thread: {InvokeRequired}");

            BeginInvoke((MethodInvoker)(() => { ButtonMatching_Click(sender, e); }));
        }

        /// <summary>
        /// In the new workflow, finalizing is delegated to FinalizeButtonClicked subscribers.
        /// Otherwise rescan mode is turned off before finalizing, and the settings decide whether
        /// the software closes afterwards.
        /// </summary>
        public void OnFinalizeClicked(object sender, EventArgs e)
        {
            logUserClicked.Info("Finalize");

            if (m_projectModel.IsNewScanWorkflow())
            {
                FinalizeButtonClicked?.Invoke();
                return;
            }

            Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);
            FinalizeProject(SystemSettings.Instance.CloseSoftwareAfterFinishingAction);
        }

        /// <summary>
        /// The finalize button and the continue button are kept mutually exclusive.
        /// </summary>
        public void EnableSOFinalizeButton(bool enabled)
        {
            ButtonFinalizeNew.Visible = enabled;
            ButtonFinalizeNew.Enabled = enabled;
            ButtonContinue.Enabled = !enabled;
        }

        public void TriggerStandBy(object sender, EventArgs e)
        {            
             StandBy(true);            
        }

        public void OnButtonHideShowStandByChanged(object sender, bool enabled)
        {
            MenuItemGoInStandBy.Enabled = enabled;
        }

        #endregion

        #region New scan workflow
        /// <summary>
        /// Does nothing when m_tabDispatcher is null, so a second call returns at once after the
        /// first clears it. Each tab's handlers are detached from the rescan and cutting events,
        /// and its button is removed. The scanner progress is hooked to OnProgress, and the button,
        /// workflow and dialog handlers are detached.
        /// </summary>
        public void DisconnectNewScanWorkflow()
        {
            if(m_tabDispatcher == null)
            {
                return;
            }

            foreach (var tabInfo in m_tabDispatcher.TabButtons)
            {
                NewScanTabPanel.RemoveTabButton(tabInfo.Button);

                var tab = tabInfo.Tab;

                PeformRescanClicked -= tab.PerformRescanAction.trigger;
                
                Viewer3D.rescanComplete -= tab.RescanAction.trigger;
                Viewer3D.rescanStarted -= tab.StartRescanAction.trigger;
                Viewer3D.undoRescan -= tab.UndoRescanAction.trigger;
                Viewer3D.UndoRescanConnected = false;

                Viewer3D.cuttingStarted -= tab.CuttingStartedAction.trigger;
                Viewer3D.SaveCuttingRequested -= tab.SaveCuttingRequestedAction.trigger;
            }
                       
            m_scanner.ProgressEvent += OnProgress;
            ButtonToggleShowHideScanTabs.Visible = true;

            DisconnectMVRGeneralButtons();

            m_newScanWorkflow.NewScanWorkflowFinished -= OnNewScanWorkflowFinished;

            // Handlers are detached before the dispatcher fields are set to null. Reading .trigger
            // on a null dispatcher afterwards would throw.
            ContinueButtonClicked -= m_continueButtonDispatcher.trigger;
            FinalizeButtonClicked -= m_newScanWorkflow.FinalizeProject;
            m_newScanWorkflow.FinalizeProjectRequested -= m_continueButtonDispatcher.trigger;
            AbortButtonClicked -= m_abortButtonDispatcher.trigger;
            StartOverButtonClicked -= m_startOverButtonDispatcher.trigger;
            MatchingButtonClicked -= m_matchingButtonDispatcher.trigger;
            m_continueButtonDispatcher = null;
            m_abortButtonDispatcher = null;
            m_startOverButtonDispatcher = null;
            m_matchingButtonDispatcher = null;
            
            foreach (var dialog in m_mvrDialogs)
            {
                dialog.updateStatusMessages -= SetAllStatusMessages;
                dialog.updateProgress -= UpdateProgress;

                var vm = dialog.getVM();
                // This loop still reads m_tabDispatcher, so that field is cleared only after the
                // loop.
                vm.UserInteractionStarted -= EventHandling.CreateInvokeIfRequiredDelegate(this, EventHandling.BindArgument(m_tabDispatcher.ShowDialog, dialog));
                vm.UserInteractionFinished -= m_tabDispatcher.OnDialogApproved;
                vm.UserInteractionAborted -= m_tabDispatcher.OnDialogCanceled;
            }
            m_mvrDialogs.Clear();

            m_tabDispatcher = null;
            m_BlockTabChange = false;
        }

        #endregion
    }
}
