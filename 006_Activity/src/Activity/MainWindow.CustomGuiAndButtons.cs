/*
 * Builds the borderless main window at startup and handles the buttons and drags that follow.
 * ApplyCustomGUI hides and clears the form, then wires handlers. The form and its panels get mouse
 * handlers that drag the window and toggle maximize. Buttons and menu items go to viewer, scanner
 * and workflow handlers. Last it adds the controls, sizes and places the form and shows it. Most
 * workflow handlers branch: the new scan workflow is handed off through events or
 * PeformRescanClicked, while the other path drives Viewer3D and the measurement directly. The
 * three drag fields are shared by the mouse down, move and up handlers.
 */
using FlatGUIFramework;
using SO.ApplicationSettings.Oem;
using SO.ScannerInfo;
using SO.SocketCommunication;
using SO.Utils;
using CalviDex;
using TorneLin;
using TorneLin.Articulation;
using SO.Logging;
using MelbeRix;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tools;

namespace Activity {
    internal partial class MainWindow : global::ActivityGUIElements.FlatGUI.WindowStateHandledForm, Automation.IAutomationClient, Automation.IProjectFolderProjectExecutorClient, Automation.IProjectExecutorClient, Automation.IDentalProjectExecutorClient, Automation.INorviZaProjectExecutorClient, Automation.ISelnoTiaProjectExecutorClient, SO.SocketCommunication.ISocketCommunicationClient
    {
        #region CustomGUI -------------------------------
        /// <summary>
        /// Subscribes all UI handlers, so it has to run before the user can interact with the
        /// window. The device argument supplies the LED timeout and decides whether the Trafo menu
        /// item is shown.
        /// </summary>
        public void ApplyCustomGUI(SO.ScannerInfo.DeviceInfo device)
        {
            // Start with a clean UI.
            Controls.Clear();

            // The form stays hidden while it is rebuilt and is shown only at the end of this
            // method. It also starts from the normal state, so the size and location set next
            // apply directly.
            MonitoredFormWindowState = FormWindowState.Normal;
            Visible = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            // Sizing to the design-time size before adding controls means anchored controls
            // measure their edge distances against the design layout. They then stretch when the
            // start-up size is applied below.
            Size = MainFormConfig.DesignTimeSize;
            Location = new Point(100, 100);
            Padding = new Padding(0);
            Margin = new Padding(0);

            // Setup Background Form ------------------------------------

            this.BackColor = Viewer3DTopLeftColor;

            // The form and every panel below share these handlers. Pressing and moving anywhere on
            // the background or a panel drags the borderless window, and a double-click toggles
            // maximize.
            this.MouseMove += OnCustomGUIMouseMove;
            this.MouseDown += OnCustomGUIMouseDown;
            this.MouseUp += OnCustomGUIMouseUp;
            this.MouseDoubleClick += OnCustomGUIDoubleClick;
            this.SoftwareIsBusy += OnHandleSoftwareBusy;

            // ToothPresentationDialog -------------------
            ToothPresentationDialog.ElevatorHeightChanged += AsyncOnHeightSelectionChanged;
            // Gives the tooth presentation dialog the current sensor's width, height and lateral
            // resolution together with the device's LED auto-shutoff timeout.
            ToothPresentationDialog.SetSensorParameters(
                SO.SensorInfo.SensorProperties.Current.getWidth(),
                SO.SensorInfo.SensorProperties.Current.getHeight(),
                SO.SensorInfo.SensorProperties.Current.getLateralResolution(),
                device.LedAutoShutoffTimeout);

            #region UI Panels

            // ProjectPanel ---------------------
            ProjectPanel.MouseMove += OnCustomGUIMouseMove;
            ProjectPanel.MouseDown += OnCustomGUIMouseDown;
            ProjectPanel.MouseUp += OnCustomGUIMouseUp;
            ProjectPanel.MouseDoubleClick += OnCustomGUIDoubleClick;

            // ActionPanel ----------------------
            ActionsPanel.MouseMove += OnCustomGUIMouseMove;
            ActionsPanel.MouseDown += OnCustomGUIMouseDown;
            ActionsPanel.MouseUp += OnCustomGUIMouseUp;
            ActionsPanel.MouseDoubleClick += OnCustomGUIDoubleClick;

            // WizardPanel ------------------------
            WizardPanel.MouseMove += OnCustomGUIMouseMove;
            WizardPanel.MouseDown += OnCustomGUIMouseDown;
            WizardPanel.MouseUp += OnCustomGUIMouseUp;
            WizardPanel.MouseDoubleClick += OnCustomGUIDoubleClick;

            // ScanPanel -------------------------
            ScanPanel.MouseMove += OnCustomGUIMouseMove;
            ScanPanel.MouseDown += OnCustomGUIMouseDown;
            ScanPanel.MouseUp += OnCustomGUIMouseUp;
            ScanPanel.MouseDoubleClick += OnCustomGUIDoubleClick;

            // Toothbowl Panel -----------------------
            ToothbowPanel.MouseMove += OnCustomGUIMouseMove;
            ToothbowPanel.MouseDown += OnCustomGUIMouseDown;
            ToothbowPanel.MouseUp += OnCustomGUIMouseUp;
            ToothbowPanel.MouseDoubleClick += OnCustomGUIDoubleClick;

            // Sidebar Panel ------------------------
            SideBarPanel.MouseMove += OnCustomGUIMouseMove;
            SideBarPanel.MouseDown += OnCustomGUIMouseDown;
            SideBarPanel.MouseUp += OnCustomGUIMouseUp;
            SideBarPanel.MouseDoubleClick += OnCustomGUIDoubleClick;

            #endregion // UI Panels

            // View2DPanel -------------------
            View2DPanel.Controls.Add(m_view2D);
            // The 2D view fills its host panel. OnContinue later reads its visibility and tooth
            // positions.
            m_view2D.Dock = DockStyle.Fill;

            // Buttons ---------------------------------
            ButtonMatching.Click += ButtonMatching_Click;
            ButtonFinishProject.Click += ButtonFinishProject_Click;
            // Finish starts disabled.
            ButtonFinishProject.Enabled = false;
            // Continue goes on with the workflow; the multi-view registration adds its own handler
            // while it runs. The lambda reads ContinueAction when the click happens, so a handler
            // assigned after this setup is still called.
            ContinueAction = OnContinue;
            ButtonContinue.Click += (s, e) => ContinueAction?.Invoke(s, e);
            ButtonTrashBin.Click += OnButtonTrashBinClick;
            ButtonAbortWithDynamicVisibility.Click += OnButtonAbortClick;
            ButtonRescanMode.Click += OnRescanModeClicked;
            // The rescan buttons work in the view's rescan mode: entering it enables them, leaving it
            // disables them.
            Viewer3D.rescanStarted += (_, _) => EnableRescanButtons(true);
            Viewer3D.rescanModeLeft += () => EnableRescanButtons(false);
            // ButtonAbort may be absent, so it is wired only when present.
            // ButtonAbortWithDynamicVisibility is wired unconditionally.
            if(ButtonAbort != null)
            {
                ButtonAbort.Click += OnAbortOrRescan;
            }

            // Each of these buttons is linked to a 3D-viewer button, and the click logic hangs on
            // the viewer button. As wired here, StartCutting takes 1 for the lingual cut, 2 for
            // depth and 0 for the buccal cut.
            ButtonUndo.LinkTo(Viewer3D.Get3DViewerButton(ActivityObjectNames.SeparationUndoService));
            ButtonCutInner.LinkTo(Viewer3D.Get3DViewerButton(ActivityObjectNames.SeparationLingual));
            ButtonCutInsideDepth.LinkTo(Viewer3D.Get3DViewerButton(ActivityObjectNames.Depth));
            ButtonCutOuter.LinkTo(Viewer3D.Get3DViewerButton(ActivityObjectNames.SeparationBuccal));
            Viewer3D.Get3DViewerButton(ActivityObjectNames.SeparationUndoService).Click += (_, _) => Viewer3D.UndoCutting();
            Viewer3D.Get3DViewerButton(ActivityObjectNames.SeparationLingual).Click += (_, _) => Viewer3D.StartCutting(1);
            Viewer3D.Get3DViewerButton(ActivityObjectNames.Depth).Click += (_, _) => Viewer3D.StartCutting(2);
            Viewer3D.Get3DViewerButton(ActivityObjectNames.SeparationBuccal).Click += (_, _) => Viewer3D.StartCutting(0);
            // Save uses the same pattern as the cutting buttons: the window button links to the
            // viewer's save button, whose click calls Save.
            ButtonSave.LinkTo(Viewer3D.Get3DViewerButton(ActivityObjectNames.ProjectSaveService));
            Viewer3D.Get3DViewerButton(ActivityObjectNames.ProjectSaveService).Click += (s, e) => Save();
            ButtonCombineMesh.Click += OnCombineMeshClicked;
            ButtonInvertMesh.Click += (_, _) => OnInvertMeshFileClicked();
            ButtonFillHoles.Click += OnButtonFillHolesClick;

            // Both ButtonOpenAddScanMenu and ButtonAddScan end in OnAddScanClicked.
            ButtonOpenAddScanMenu.Click += OnAddScanClicked;
            ButtonMeasurement.Click += OnButtonRescanClick;
            ButtonPerformRescanSequence.Click += OnButtonRescanSequenceClick;
            ButtonPerform360DegreeRescan.Click += OnButton360DegreeRescanClick;
            ButtonApplicationOptions.Click += OnApplicationOptionsButtonMouseDown;
            ButtonProjectOptions.Click += OnProjectOptionsButtonMouseDown;
            ButtonScannerOptions.Click += OnScannerOptionsButtonMouseDown;
            ButtonRenderOptions.Click += OnRenderOptionsButtonMouseDown;
            // Rotation modes as wired: 0 is the X axis, 1 the Y axis, 2 the Z axis and 3 all axes.
            ButtonRotateAroundXAxis.Click += (a, b) => Viewer3D.SetRotationMode(0);
            ButtonRotateAroundYAxis.Click += (a, b) => Viewer3D.SetRotationMode(1);
            ButtonRotateAroundZAxis.Click += (a, b) => Viewer3D.SetRotationMode(2);
            ButtonRotateAroundAllAxis.Click += (a, b) => Viewer3D.SetRotationMode(3);
            ButtonViewFront.Click += (a, b) => Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.ViewPresetFront);
            ButtonViewBack.Click += (a, b) => Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.ViewPresetBack);
            ButtonViewLeft.Click += (a, b) => Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.ViewPresetLeft);
            ButtonViewRight.Click += (a, b) => Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.ViewPresetRight);
            ButtonViewTop.Click += (a, b) => Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.ViewPresetTop);
            ButtonViewBottom.Click += (a, b) => Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.ViewPresetBottom);
            ButtonShowResult.Click += OnShowResultsClicked;
            ButtonShowResult.VisibleChanged += OnShowResultsVisibleChanged;
            ButtonDeleteMesh.Click += OnButtonDeleteMeshClick;

            ButtonAddScan.Click += OnAddScanClicked;
            ButtonAddOcclusionScan.Click += OnAddOcclusionScanClicked;
            ButtonAddArticulatorScan.Click += OnAddArticulatorScanClicked;
            ButtonAddMultiCaseScan.Click += OnAddMultiCaseScanClicked;

            // -----------------------------------

            MenuItemSettings.Click += OnMenuItemSettingsClick;
            MenuItemAddActivationCode.Click += OnMenuItemExtrasAddActivationCodeClick;
            MenuItemRemoveActivationCodes.Click += OnResetActivationIdClick;
            MenuItemClearOldMeasurements.Click += OnProjectMaintenanceClearOldMeasurementsClick;
            MenuItemInfo.Click += OnMenuItemInfoClick;

            // ----------------------------------------
            MenuItemNew.Click += NewProjectButton_Click;
            MenuItemLoad.Click += (a, b) => BrowseProjectDialog();
            MenuItemExport.Click += OnExport3DCClick;
            MenuItemClose.Click += OnMenuItemCloseClick;

            // -----------------------------------

            MenuItemDrawModePoints.Click += (_, _) => Viewer3D.SetDrawMode(0);
            // Draw modes as wired: 0 points, 1 triangles, 2 flat shaded, 3 Gouraud shaded.
            MenuItemDrawModeTriangles.Click += (_, _) => Viewer3D.SetDrawMode(1);
            MenuItemDrawModeFlatShaded.Click += (_, _) => Viewer3D.SetDrawMode(2);
            MenuItemDrawModeGouraudShaded.Click += (_, _) => Viewer3D.SetDrawMode(3);

            // -----------------------------------

            MenuItemMoveToService.Click += OnMoveToServicePositionClick;
            MenuItemCalibration.Click += OnMenuItemCalibrationClick;
            MenuItemCorrectionScan.Click += async (_, _) => await StartCorrectionScan();

            // The Trafo item is offered only when the device cannot scan in the articulator and
            // can use the fixator for articulation. Otherwise it is hidden and gets no handler.
            if (device.isArticulatorScanningSupported() || !device.getCanUseFixatorForArticulation())
            {
                MenuItemTrafo.Visible = false;
            }
            else
            {
                MenuItemTrafo.Click += OnMenuItemTrafoClick;
            }

            StandByAvailableChanged += OnButtonHideShowStandByChanged;
            MenuItemGoInStandBy.Click += this.TriggerStandBy;

            #region View3D buttons

            if (ButtonFinalizeNew != null)
            {
                ButtonFinalizeNew.Click += OnFinalizeClicked;
            }

            #endregion // View3D buttons

            // ---------------------------------------------
            ScanTabsContainerTitleLabel.MouseDoubleClick += OnScanTabsContainerTitleLabelDoubleClicked;
            ProjectPanelHeaderLabel.MouseDoubleClick += OnProjectPanelHeaderLabelDoubleClick;

            // -------------------------------------------------------------
            m_scanner.OnToothPresentation += PresentTooth;
        

            ScannerCalibrationDialog.StartAction += OnStartScannerCalibration;
            ScannerCalibrationDialog.ButtonAbort.Click += OnAbortScannerCalibration;
            ScannerCalibrationDialog.Closing += OnScannerCalibrationBoxClosing;

            m_scanner.ScanInterrupted += OnScanInterrupted;

            ToothPresentationDialog.SettingsButton.Click += OnMenuItemSettingsClick;
            var heightControl = ToothPresentationDialog.HeightControl;
            // The height control does not move hardware itself; it calls these delegates. Spin
            // left turns +90 degrees, and spin right turns -90 degrees.
            heightControl.MoveElevatorAbsoluteFunc = AsyncMoveElevatorAbsolute;
            heightControl.MoveElevatorRelativeFunc = AsyncMoveElevatorRelative;
            heightControl.MoveRangeRemainingFunc = m_scanner.GetElevatorCurrentRemainingRangeRelative;
            heightControl.MoveSpinLeftFunc = () => AsyncMoveSpin(90.0);
            heightControl.MoveSpinRightFunc = () => AsyncMoveSpin(-90.0);

            ProjectDefinitionDialog.SettingsButton.Click += OnMenuItemSettingsClick;

            // -----------------------------
            var requiredControls = getFormParentingRequiredControls();
            // The controls are re-added after the earlier Controls.Clear. They go in before
            // Viewer3D, so they sit above it in the WinForms z-order, where the earlier index
            // draws on top.
            for (int i = 0; i < requiredControls.Count; i++)
            {
                Controls.Add(requiredControls[i]);
            }

            // -------------------------------------------
            Viewer3D.Padding = new Padding(0);
            Viewer3D.Margin = new Padding(0);
            // The viewer is placed by the stored location, size and anchor instead of docking, so
            // it keeps its place within the design layout as the form resizes.
            Viewer3D.Dock = DockStyle.None;
            Viewer3D.Location = m_viewer3DLocation;
            Viewer3D.Size = m_viewer3DSize;
            Viewer3D.Anchor = m_viewer3DAnchor;

            // The top-left colour also painted the form background earlier, so the viewer and the
            // form edges meet in the same colour.
            Viewer3D.Set3DViewerColors(Viewer3DTopLeftColor, Viewer3DTopRightColor, Viewer3DBottomLeftColor, Viewer3DBottomRightColor, Viewer3DClipPlaneColor, Viewer3DClipPlaneHandleColor, Viewer3DClipPlaneOutlineColor);
            this.Controls.Add(Viewer3D);

            // For the AG OEM, an application-wide message filter reports every mouse move so the
            // action panel visibility can be decided. The filter is registered here and not
            // removed in this code.
            if (OemSettings.IsAG)
            {
                var agActionPanelHider = new GlobalMouseMoveHandler();
                agActionPanelHider.MouseMoved += DetermineAGActionPanelVisibility;

                Application.AddMessageFilter(agActionPanelHider);
            }

            // In the maximized case, Size sets the restore size. Unless full screen is wanted,
            // MaximumSize is capped to the working area of the screen containing the form's
            // location, so maximizing leaves the taskbar visible.
            if (MainFormConfig.StartMaximized)
            {
                Size = MainFormConfig.StartUpSize;
                if (!MainFormConfig.FullScreenOnMaximized)
                {
                    var screen = Screen.FromPoint(Location);
                    this.MaximumSize = screen.WorkingArea.Size;
                }
                MonitoredFormWindowState = FormWindowState.Maximized;
            }
            else
            {
                MonitoredFormWindowState = FormWindowState.Normal;
                Size = MainFormConfig.StartUpSize;
                StartPosition = FormStartPosition.Manual;

                var screen = Screen.FromPoint(this.Location);
                // Centres the form in the working area. For example, a 1920x1040 working area and
                // a 1600x900 size give a location of (160, 70).
                Location = new Point((screen.WorkingArea.Size.Width - Size.Width) / 2, (screen.WorkingArea.Size.Height - Size.Height) / 2);
            }

            this.Visible = true;
            // Processes pending window messages so the newly shown form paints before the caller
            // continues.
            Application.DoEvents();
        }
        /// <summary>
        /// Inverts the current measurement's mesh file on disk, then clears the viewer and reloads
        /// that file so the display shows the inverted mesh.
        /// </summary>
        public void OnInvertMeshFileClicked()
        {
            MeshProcessor.InvertMesh(m_tabListVm.CurrentMeasurement.MeshFileName);
            Viewer3D.RemoveAllMeasurements();
            Viewer3D.LoadMeshFile(m_tabListVm.CurrentMeasurement.MeshFileName);
        }
        public void OnButtonFillHolesClick(object sender, EventArgs e)
        {
            ShowHoleFillingDialog();
        }

        /// <summary>
        /// A vestibular measurement is not deleted here; articulation is restarted instead. Other
        /// measurements lose their mesh and get their point clouds restored in the viewer.
        /// </summary>
        public void OnButtonDeleteMeshClick(object sender, EventArgs e)
        {
            if (m_tabListVm.CurrentMeasurement.MeasurementCategory.IsVestibular)
            {
                RestartArticulation();
                return;
            }

            Workflow.MeasurementStewart.DeleteMeshAndRestorePcms(Viewer3D, m_tabListVm.CurrentMeasurement);
            // the buttons follow the measurement back to its scans, as they followed its meshing
            DoStatusUpdate();
        }

        /// <summary>
        /// Each of the three rescan handlers needs the spin axis and shows a tooltip on the clicked
        /// button when it is missing. They differ only in the presentation angles; this one uses a
        /// single angle of 0.
        /// </summary>
        public void OnButtonRescanClick(object sender, EventArgs e)
        {
            if (!IsSpinAxisConnected())
            {
                ShowToolTip((Control)sender, s_resources.SpinAxisNotConnected_Title);
                return;
            }

            m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Manipulator);
            if (m_newScanWorkflow != null)
            {
                PeformRescanClicked(false, new float[] { 0.0f });
            }
            else
            {
                // The file base is the project directory path joined to the measurement's base
                // file name by plain concatenation. Only this single-angle rescan passes the
                // device's detachable-spin-axis flag; the other two pass false.
                Viewer3D.StartRescan(ProjectInfo.CurrentScan, m_projectModel.ProjectDirectory.Path + m_tabListVm.CurrentMeasurement.BaseFileName,
                    DeviceInfo.Current.HasDetachableSpinAxis, new float[] { 0.0f }, ScanProcedure.GetCurrentPresentationGroup(m_tabListVm.CurrentMeasurement));
            }
        }

        public void OnButtonRescanSequenceClick(object sender, EventArgs e)
        {
            if (!IsSpinAxisConnected())
            {
                ShowToolTip((Control)sender, s_resources.SpinAxisNotConnected_Title);
                return;
            }

            m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Manipulator);
            if (m_newScanWorkflow != null)
            {
                // Uses the spin offsets configured in the system settings as the presentation
                // angles.
                PeformRescanClicked(false, Tools.SystemSettings.Instance.Viewer3DRescanSpinOffsets);
            }
            else
            {
                Viewer3D.StartRescan(ProjectInfo.CurrentScan,
                m_projectModel.ProjectDirectory.Path + m_tabListVm.CurrentMeasurement.BaseFileName, false, Tools.SystemSettings.Instance.Viewer3DRescanSpinOffsets,
                ScanProcedure.GetCurrentPresentationGroup(m_tabListVm.CurrentMeasurement));
            }
        }

        public void OnButton360DegreeRescanClick(object sender, EventArgs e)
        {
            if (!IsSpinAxisConnected())
            {
                ShowToolTip((Control)sender, s_resources.SpinAxisNotConnected_Title);
                return;
            }

            m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Manipulator);
            // With N angles configured, the step is 360/N degrees, for example 45 for 8, and N
            // values are taken from the sequence starting at -180. When N is 0, the float step
            // becomes infinity, Take returns nothing, and the angle array is empty.
            var presentationAngles = System.Linq.Enumerable.ToArray(EndlessSteps(-180, 360.0f / SystemSettings.Instance.Viewer3DRescan360DegreeNumberOfAngles).Take(SystemSettings.Instance.Viewer3DRescan360DegreeNumberOfAngles));
            if (m_newScanWorkflow != null)
            {
                PeformRescanClicked(false, presentationAngles);
            }
            else
            {
                Viewer3D.StartRescan(ProjectInfo.CurrentScan, m_projectModel.ProjectDirectory.Path + m_tabListVm.CurrentMeasurement.BaseFileName, false, presentationAngles,
                ScanProcedure.GetCurrentPresentationGroup(m_tabListVm.CurrentMeasurement));
            }
        }

        /// <summary>
        /// With fixator-and-intercusp articulation, the viewer data, previous articulation results
        /// and workflow messages are cleared before automatic articulation is initialized. Any
        /// other mode goes through StartArticulation(false).
        /// </summary>
        public void OnButtonStartArticulationClick(object sender, EventArgs e)
        {
            m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Manipulator);
            if (m_projectModel.Articulation.Mode == ArticulationMode.FixatorAndIntercuspScan)
            {
                Viewer3D.ClearData();
                DeleteArticulationResults(true);
                ClearWorkflowMessages();

                m_projectModel.Articulation.Mode = ArticulationMode.FixatorAndIntercuspScan;

                InitializeAutomaticArticulation();
            }
            else
            {
                StartArticulation(false);
            }
        }

        /// <summary>
        /// Under the new scan workflow, the start-over event takes over. Otherwise the first
        /// matching case wins: a pending multi-die presentation is cancelled, or a running
        /// articulation is aborted, and both leave rescan mode first. Failing both, the current
        /// measurement's tab is restarted.
        /// </summary>
        public void OnButtonTrashBinClick(object sender, EventArgs e)
        {
            // ---------------- New Scan Workflow Start ------------------
            if (m_projectModel != null && m_projectModel.IsNewScanWorkflow())
            {
                StartOverButtonClicked?.Invoke();
                return;
            }

            // ---------------- New Scan Workflow End ------------------

            if (IsToProceedWithMultiDiePresentation())
            {
                Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);
                m_multiDiePresentationScan.Cancel();
            }
            else if (IsArticulationRunning())
            {
                Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);
                AbortArticulationMVR();
            }
            else if (m_Measurement != null)
            {
                RestartTab(m_Measurement, true);
            }
        }

        /// <summary>
        /// Enables the scanner UI's continue button in its generic polling state.
        /// </summary>
        public void EnableScannerUiGenericContinueButton()
        {
            EnableScannerUiContinueButton(TouchscreenState.GenericContinueButtonPolling);
        }

        /// <summary>
        /// Returns early while the button is disabled. The multi-die continue command runs before
        /// the new-workflow check, so it runs in both workflows.
        /// </summary>
        public void OnContinue(object sender, EventArgs e)
        {
            if (!ButtonContinue.Enabled)
            {
                return;
            }

            var continueCmd = m_multiDiePresentationScan?.Continue;
            if (continueCmd != null && continueCmd.CanExecute(null))
            {
                m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Manipulator);
                continueCmd.Execute(null);
            }

            if (IsMultiDieActive && m_tabListVm.CurrentMeasurement is MultiCaseMeasurement)
            {
                var state = m_multiDiePresentationScan.ScanState;
                if (state == MultiDiePresentationController.MultiDieScanState.AwaitUserVerifyScan ||
                    state == MultiDiePresentationController.MultiDieScanState.PrepareRegistrationAndAwaitUserVerification)
                {
                    // In the two verification states, the trash bin is disabled.
                    ButtonTrashBin.Enabled = false;//Keep it correct even in case of error
                }
            }

            // ---------------- New Scan Workflow Start ------------------
            if (m_projectModel != null && m_projectModel.IsNewScanWorkflow())
            {
                // The new workflow takes over through the event and skips the steps below.
                ContinueButtonClicked?.Invoke();
                return;
            }

            // ---------------- New Scan Workflow End ------------------

            if (m_Measurement != null && m_Measurement.ScanData2D != null && m_view2D.Visible && m_tabListVm.CurrentMeasurement.ScanState == ScanState.PrescanDone)
            {
                Set3DPositionDataFrom2DPositions(m_Measurement.DentalArch, m_Measurement.ScanData2D, m_view2D.GetTooth2DInfo());
                //Save the teeth so positions are saved too!
                m_Measurement.DentalArch.ReSave();
            }
            if (m_Measurement != null && m_view2D != null && m_view2D.Visible)
            {
                // Leaves the tooth-list entry state for the manipulator state once the 2D step is
                // passed.
                if (m_scannerUserInterface.CurrentState == CalviDex.ScannerUserInterface.State.WriteToothlist)
                {
                    m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Manipulator);
                }
            }
            // Rescan mode and 2D scanning are switched off before the workflow state is updated
            // and the next step starts. UpdateWorkflow runs first, so ProceedWithWorkflow acts on
            // the current state.
            Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);
            Viewer3D.Set2DScan(false);
            UpdateWorkflow();
            ProceedWithWorkflow();
        }

        public void OnButtonAbortClick(object sender, EventArgs e)
        {
            HandleAbort();
        }

        /// <summary>
        /// Records the screen cursor position and the form location at the press.
        /// OnCustomGUIMouseMove moves the form by the cursor's offset from this point.
        /// </summary>
        public void OnCustomGUIMouseDown(object sender, MouseEventArgs e)
        {
            m_isDragging = true;
            m_dragCursorPoint = Cursor.Position;
            m_dragFormPoint = this.Location;
        }

        public void OnCustomGUIMouseMove(object sender, MouseEventArgs e)
        {
            if (m_isDragging)
            {
                // Screen coordinates are used, so the result does not depend on which panel raised
                // the event. For example, pressing at (500, 300) with the form at (100, 100) and
                // moving to (520, 310) gives an offset of (20, 10) and a location of (120, 110).
                var dif = Point.Subtract(Cursor.Position, new Size(m_dragCursorPoint));
                this.Location = Point.Add(m_dragFormPoint, new Size(dif));
            }
        }

        public void OnCustomGUIMouseUp(object sender, MouseEventArgs e)
        {
            m_isDragging = false;
            // After a drag, the maximize cap is recomputed for the screen now holding the form, so
            // maximizing on another monitor fits that monitor's working area.
            if (!MainFormConfig.FullScreenOnMaximized)
            {
                var screen = Screen.FromPoint(this.Location);
                this.MaximumSize = screen.WorkingArea.Size;
            }
        }

        public void OnCustomGUIDoubleClick(object sender, MouseEventArgs e)
        {
            // Any state other than Maximized, minimized included, switches to Maximized, and
            // Maximized switches back to Normal.
            this.MonitoredFormWindowState = this.MonitoredFormWindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
        }
        #endregion // CustomGUI -------------------------------
    }
}
