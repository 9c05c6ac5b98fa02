using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Activity.ViewModels.Osw;
using ActivityControl.Actions;
using Activity.Workflow;
using AlneVik;
using BelvoVex;
using CalviDex;
using RaltaTor;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Records;
using TorneLin;

namespace Activity
{
    /// <summary>
    /// The window's helpers that its workflow, project and scanner UI code call.
    /// </summary>
    internal partial class MainWindow
    {
        /// <summary>Below this the project's drive is too full for a scan project's data.</summary>
        private const long MinimumFreeDiskSpaceBytes = 2L * 1024 * 1024 * 1024;

        /// <summary>Shows each status text on its info button; a button without text is hidden.</summary>
        private void UpdateInfoButtons(bool finalizing = false, bool rescanning = false)
        {
            string[] texts = { ourTextForTaskFinished, ourTextForHints, ourTextForNextStep, ourTextForWait };
            var buttons = InfoButtons;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Text = texts[i] ?? "";
                buttons[i].Visible = !string.IsNullOrEmpty(texts[i]);
            }
        }

        private void WarnIfNotEnoughFreeDiskSpace(DentalProjectModel projectModel)
        {
            var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(projectModel.ProjectDirectory.Path)));
            if (drive.AvailableFreeSpace < MinimumFreeDiskSpaceBytes)
            {
                logprj.Warn("Only {0} MB free on {1} for the project", drive.AvailableFreeSpace / (1024 * 1024), drive.Name);
            }
        }

        /// <summary>
        /// A tab per measurement instruction of the workflow: with the loaded measurement of that
        /// name, else one that creates its measurement when the tab is first used. Loaded
        /// measurements that no instruction names (additional scans) get a tab of their own. Loaded
        /// measurements take their state from the project folder before a tab shows them.
        /// </summary>
        private List<TabVm> CreateTabVms(List<WorkflowInstruction> instructions, List<Measurement> existingMeasurements)
        {
            var existing = existingMeasurements ?? new List<Measurement>();
            existing.ForEach(m => m.RefreshStatusInfoObject(m_projectModel.ProjectDirectory));
            bool hasVestibularReference = instructions.Any(i => i.MeasurementType != null && i.MeasurementType.IsVestibular);
            var tabs = new List<TabVm>();
            foreach (WorkflowInstruction instruction in instructions.Where(i => i.Type == WorkflowInstruction.InstructionType.Measurement || i.MeasurementType.IsHybrid))
            {
                Func<Measurement> creator = () => MeasurementFactory.CreateMeasurement(m_projectModel, m_dentalArches.Value, m_tabListVm.Measurements, instruction, hasVestibularReference);
                Measurement loaded = existing.Find(m => m.BaseFileName == instruction.MeasurementName);
                tabs.Add(loaded != null ? new TabVm(loaded, creator) : new TabVm(instruction.MeasurementTitle, creator, instruction.MeasurementType.Type));
            }
            tabs.AddRange(existing.Where(m => instructions.All(i => i.MeasurementName != m.BaseFileName)).Select(m => new TabVm(m)));
            return tabs;
        }

        /// <summary>Finishes the finished project: output files, then close project or application.</summary>
        private async void OnProjectFinished(bool closeApplication)
        {
            m_closeApplication = closeApplication;
            m_finsihProjectResult = System.Windows.Forms.DialogResult.Yes;
            await FinalizeProjectAutomatically();
        }

        /// <summary>An STL beside each measurement's mesh.</summary>
        private void CreateStlFiles()
        {
            foreach (Measurement measurement in m_tabListVm.Measurements.Where(m => File.Exists(m.MeshFileName)))
            {
                var stlFilePath = new FilePath(measurement.MeshFileName) { Extension = new Tools.StlOutputFormat().getExtension() };
                new StlMeshFile(MeshFileFactory.createFromFile(new FilePath(measurement.MeshFileName)).getMesh()).save(stlFilePath);
            }
        }

        /// <summary>
        /// A copy of each mesh (and STL) in the axes the settings ask for, named with the custom
        /// transform suffix.
        /// </summary>
        private void ResavePlyWithCustomTransformation()
        {
            SimpleTrafo trafo = new SimpleTrafo(MeshTransformationMatrix(SO.ApplicationSettings.Properties.Settings.Default.MeshTransformation));
            foreach (Measurement measurement in m_tabListVm.Measurements.Where(m => File.Exists(m.MeshFileName)))
            {
                string baseName = Path.Combine(Path.GetDirectoryName(measurement.MeshFileName), Path.GetFileNameWithoutExtension(measurement.MeshFileName) + ActivityControl.Viewer3DControl.customTransformSuffix);
                MeshFile mesh = MeshFileFactory.createFromFile(new FilePath(measurement.MeshFileName));
                mesh.transform(trafo);
                mesh.save(new FilePath(baseName + ".ply"));
                if (SO.ApplicationSettings.Properties.Settings.Default.OutputFormatType == OutputFormatTypes.STL)
                {
                    new StlMeshFile(mesh.getMesh()).save(new FilePath(baseName + new Tools.StlOutputFormat().getExtension()));
                }
            }
        }

        /// <summary>Row-major 4x4: output axis i is the input axis the type names at i, negated where asked.</summary>
        private static float[] MeshTransformationMatrix(MeshTransformation transformation)
        {
            string order = transformation.XyzTransformationType.ToString();
            bool[] negative = { transformation.IsNegativeX, transformation.IsNegativeY, transformation.IsNegativeZ };
            float[] matrix = new float[16];
            for (int row = 0; row < 3; row++)
            {
                matrix[row * 4 + (order[row] - 'X')] = negative[row] ? -1 : 1;
            }
            matrix[15] = 1;
            return matrix;
        }

        private bool NoTabDefinedInUniversalMode()
        {
            return WorkflowGuide != null && WorkflowGuide.Instructions.Any(i => i.Type == WorkflowInstruction.InstructionType.Universal) && m_tabListVm.Measurements.Count == 0;
        }

        /// <summary>The tabs whose scan is still to be made, with the measurement type each stands for.</summary>
        private List<(ViewModels.ITabVm innerTabVm, MeasurementDescription.MeasurementType MeasurementType)> GetTabsYetToBeScanned()
        {
            return m_tabListVm.TabViewModels
                .Where(tab => tab.Measurement == null || tab.Measurement.ScanState != ScanState.Finished)
                .Select(tab => ((ViewModels.ITabVm)tab, tab.AssociatedMeasurementType))
                .ToList();
        }

        /// <summary>The scanned measurements whose mesh is still to be made.</summary>
        private List<Measurement> GetTabsYetToBeTriangulated()
        {
            return m_tabListVm.Measurements.Where(m => m.ScanState == ScanState.Finished && !File.Exists(m.MeshFileName) && m.CreateMeshPossible).ToList();
        }

        /// <summary>The scanner's touchscreen offers continue: its start button continues the workflow.</summary>
        private void EnableScannerUiContinueButton(TouchscreenState touchscreenState)
        {
            EnterScannerUiButtonState(touchscreenState, HandleScannerUiStartButtonClick);
        }

        private void EnableScannerUiMatchingButton()
        {
            EnterScannerUiButtonState(TouchscreenState.MatchingButtonPolling, HandleScannerUiStartMatchingButtonClick);
        }

        private void EnterScannerUiButtonState(TouchscreenState touchscreenState, EventHandler startHandler)
        {
            var config = new ScannerUiStateConfig
            {
                ObjectDetection = false,
                ProjectedStartButton = false,
                TouchscreenState = touchscreenState
            };
            m_scannerUserInterface.StartButtonClick -= startHandler;
            m_scannerUserInterface.ChangingState -= DisconnectStartButtonOnStateModification;
            m_scannerUserInterface.EnterState(ScannerUserInterface.State.WaitingInPosition, config);
            m_scannerUserInterface.StartButtonClick += startHandler;
            m_scannerUserInterface.ChangingState += DisconnectStartButtonOnStateModification;
        }

        /// <summary>The scanner's touchscreen offers the tabs yet to be scanned; a pick selects the tab.</summary>
        private void EnableScannerUiTabSelectionButtons()
        {
            var buttons = GetTabsYetToBeScanned().Select(TabIconOfMeasurementTab).Where(icon => icon.HasValue)
                .Select(icon => (icon.Value.Item1, Path.GetFileNameWithoutExtension(icon.Value.Item2), new System.Drawing.Bitmap(Tools.ResourceDirectories.GetPath(icon.Value).Path)))
                .ToList();
            var config = new ScannerUiStateConfig { ScrollableScanTabButtons = (buttons, 0) };
            m_scannerUserInterface.TabSelected -= HandleScannerUiStartButtonClickInSelectScanTabState;
            m_scannerUserInterface.ChangingState -= DisconnectEventHandlerOnSelectScanTabLeft;
            m_scannerUserInterface.EnterState(ScannerUserInterface.State.SelectScanTab, config);
            m_scannerUserInterface.TabSelected += HandleScannerUiStartButtonClickInSelectScanTabState;
            m_scannerUserInterface.ChangingState += DisconnectEventHandlerOnSelectScanTabLeft;
        }

        // While the scanner is busy the status texts say what it does; the workflow goes on when it is ready.
        private void HandleScannerIsScanning2D()
        {
            ClearWorkflowMessages();
            UpdateInfoButtons();
        }

        private void HandleScannerIsScanning3D()
        {
            SetAllStatusMessages(waitStatusMessage: s_resources.TutorAdvice_3DScan);
        }

        private void HandleScannerIsMatching()
        {
            SetAllStatusMessages(waitStatusMessage: s_resources.TutorAdvice_MatchingProcess);
        }

        private void HandleScannerIsCalculating()
        {
            ClearWorkflowMessages();
            UpdateInfoButtons();
        }

        /// <summary>A correction scan needs the current measurement scanned (its mesh is made on start).</summary>
        private bool IsCorrectionScanPossible()
        {
            Measurement m = m_tabListVm.CurrentMeasurement;
            return m != null && m.ScanState == ScanState.Finished && (File.Exists(m.MeshFileName) || m.CreateMeshPossible);
        }

        /// <summary>Back to the start of the workflow with no project; the tab panel is enabled again, as at the start.</summary>
        private void ResetWorkflowState()
        {
            ResetWorkflow();
            m_currentWorkflowState = WorkflowState.Starting;
            EnableTabControl(true);
        }

        /// <summary>New and open while the scanner and software are idle; close, export and clearing with an open project too.</summary>
        private void UpdateProjectControlButtons()
        {
            bool idle = !ScannerOrSoftwareIsWorking();
            bool projectOpen = idle && m_projectModel != null;
            MenuItemNew.Enabled = idle;
            MenuItemLoad.Enabled = idle;
            MenuItemClose.Enabled = projectOpen;
            MenuItemExport.Enabled = projectOpen;
            MenuItemClearOldMeasurements.Enabled = projectOpen;
        }

        /// <summary>Asks the user what the scanner asks (e.g. to remove the articulator); the answer goes into the arguments.</summary>
        private void OnShowSelectionBox(ActionEventArgs args, bool modal = true)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Windows.Forms.MethodInvoker(() => OnShowSelectionBox(args, modal)));
                return;
            }
            var box = FlatGUIFramework.GUIFactory.CreateSelectionBox(args);
            if (!modal)
            {
                box.Show(this);
                return;
            }
            box.ShowModal(this);
            args.SelectedActionType = (ActionType)box.SelectedAction;
        }

        /// <summary>Selects the tab of the workflow's next measurement, which creates the measurement.</summary>
        private void CreateNextScanTab()
        {
            WorkflowInstruction next = WorkflowGuide.GetNextWorkflowInstruction(m_tabListVm.Measurements);
            m_tabListVm.TabViewModels.FirstOrDefault(tab => tab.Measurement == null && tab.SelectableName() == next.MeasurementTitle)?.SetSelected(true);
        }

        /// <summary>The scanner started or ended a measurement: the buttons follow on the window's thread.</summary>
        private void ScannerMeasurementStatusUpdate(object sender, EventArgs e)
        {
            BeginInvoke(new System.Windows.Forms.MethodInvoker(DoStatusUpdate));
        }

        /// <summary>The running scanner calibration reports its percentage on the calibration dialog.</summary>
        private void OnScannerCalibrationProgress(object sender, EventArgs e)
        {
            int percentage = ((ActivityControl.IntEventArgs)e).wert;
            BeginInvoke(new System.Windows.Forms.MethodInvoker(() => ScannerCalibrationDialog.FlatProgress.UpdateProgress(percentage)));
        }

        /// <summary>
        /// The correction mesh is registered onto the jaw's: its region is cut out of the jaw's mesh and the
        /// correction merged in (the jaw's mesh file), then the correction scan ends.
        /// </summary>
        private void OnCorrectionRegistrationCompletedUpdate(object sender, EventArgs e)
        {
            BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                DisconnectMultiViewRegistrationEvents();
                m_CorrectionScan.doCorrectionSubtraction();
                m_CorrectionScan.doCorrectionMerging(m_projectModel.Articulation);
                StopCorrectionScan();
            }));
        }

        /// <summary>A step of the manual bite registration is left: the buttons follow its state.</summary>
        private void OnManualRegistration_LeaveWorkflowItem(MultiViewRegistration.RegistrationTask sender, MultiViewRegistration.WorkflowItem item)
        {
            BeginInvoke(new System.Windows.Forms.MethodInvoker(DoStatusUpdate));
        }

        /// <summary>
        /// The project can be finished now: Yes meshes and finishes it; Matching only meshes, the project stays
        /// open (Retry, as FinalizeProject reads it); No leaves it as it is.
        /// </summary>
        private System.Windows.Forms.DialogResult AskHowToAutoFinish()
        {
            var box = FlatGUIFramework.GUIFactory.CreateSelectionBox(s_resources.FinalizeProject, s_resources.PressFinishProject, new List<ActivityControl.Actions.Action> {
                new ActivityControl.Actions.Action(s_resources.Yes, ActionType.Yes), new ActivityControl.Actions.Action(s_resources.Matching, ActionType.Matching), new ActivityControl.Actions.Action(s_resources.NoButton, ActionType.No) });
            box.ShowModal(this);
            return box.SelectedAction == (int)ActionType.Yes ? System.Windows.Forms.DialogResult.Yes
                 : box.SelectedAction == (int)ActionType.Matching ? System.Windows.Forms.DialogResult.Retry : System.Windows.Forms.DialogResult.No;
        }

        /// <summary>The hint for the scans whose mesh is still to be made.</summary>
        private string GetWorkflowMessageForUnmatchedScans()
        {
            return s_resources.ScanDataNotFinishedHint;
        }

        /// <summary>Each tab takes its state from the files left on disk.</summary>
        private void CheckScanFiles()
        {
            foreach (Measurement measurement in m_tabListVm.Measurements)
            {
                measurement.ReevaluateState();
            }
        }

        /// <summary>The tabs leave the plan mode in which they only stood for scans to come.</summary>
        private void StopScanPlanMode()
        {
            foreach (Measurement measurement in m_tabListVm.Measurements)
            {
                measurement.IsPlanModeTab = false;
            }
        }

        /// <summary>A reopened project's measurements take their state from the project folder.</summary>
        private void UpdateAllPlanTabs10X()
        {
            foreach (Measurement measurement in m_tabListVm.Measurements)
            {
                measurement.RefreshStatusInfoObject(m_projectModel.ProjectDirectory);
            }
        }

        /// <summary>The optional third command line argument names the multi-die plug-in.</summary>
        private static bool IsMultiCaseDentalProjectCommandLineArgument(string argument)
        {
            return !string.IsNullOrWhiteSpace(argument);
        }

        /// <summary>Articulation with automatic registration: the registration finalizes itself.</summary>
        private void InitializeAutomaticArticulation()
        {
            m_ArticulationState = TorneLin.Articulation.ArticulationState.NotStarted;
            StartArticulation(true);
        }

        /// <summary>Keeps a jaw's transformation to the articulator as the articulator's calibration.</summary>
        private void UpdateArticulatorTrafo(string articulatorName, float[] trafoToArticulator, bool isLowerJaw)
        {
            BelvoVex.XmlInterface deviceInterface = Tools.SystemSettings.Instance.DeviceInterface;
            deviceInterface.set_Value("Activity102/Articulator/" + articulatorName + (isLowerJaw ? "/TrafoLower" : "/Trafo"), GetTrafoString(trafoToArticulator.AsDouble()));
            deviceInterface.save();
        }

        /// <summary>
        /// The virtual articulator's frame from the articulated upper jaw: its centre lies midway
        /// between the two condyle points, its x axis runs from the first condyle to the second,
        /// its z axis is the upper jaw's vertical axis made square to x.
        /// </summary>
        private void CalcJawAlignmentParameters(double[] upperJawTrafoToArticulator, double[] lowerJawTrafoToArticulator)
        {
            double[] condyle1 = new double[3];
            double[] condyle2 = new double[3];
            if (!LoadArticulatorParameters(condyle1, condyle2))
            {
                return;
            }
            double[] x = Normalized(new[] { condyle2[0] - condyle1[0], condyle2[1] - condyle1[1], condyle2[2] - condyle1[2] });
            double[] vertical = { upperJawTrafoToArticulator[8], upperJawTrafoToArticulator[9], upperJawTrafoToArticulator[10] };
            double[] y = Normalized(Cross(vertical, x));
            double[] z = Cross(x, y);
            CalcTransformationIntoVirtualArticulatorSystem((condyle1[0] + condyle2[0]) / 2, (condyle1[1] + condyle2[1]) / 2, (condyle1[2] + condyle2[2]) / 2,
                x[0], x[1], x[2], y[0], y[1], y[2], z[0], z[1], z[2]);
        }

        private static double[] Cross(double[] a, double[] b)
        {
            return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        private static double[] Normalized(double[] v)
        {
            double length = Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
            return new[] { v[0] / length, v[1] / length, v[2] / length };
        }

        /// <summary>
        /// The meshes of the additional scan layers move with their jaw into the articulated
        /// position.
        /// </summary>
        private void ApplyArticulationTrafoToAdditionalScanLayerMeshes()
        {
            foreach (Measurement measurement in m_tabListVm.Measurements.Where(m => m.MeasurementCategory.IsAdditional && File.Exists(m.MeshFileName)))
            {
                float[] trafo = measurement.MeasurementCategory.IsUpperJaw
                    ? m_projectModel.Articulation.UpperJawPreciseTrafoToArticulator
                    : m_projectModel.Articulation.LowerJawPreciseTrafoToArticulator;
                if (trafo == null)
                {
                    continue;
                }
                var meshFile = MeshFileFactory.createFromFile(new FilePath(measurement.MeshFileName));
                meshFile.transform(new SimpleTrafo(trafo));
                meshFile.save(new FilePath(measurement.MeshFileName));
            }
        }

        /// <summary>
        /// The 2D prescan of the current measurement: taken on a worker thread at the given elevator height,
        /// kept in the measurement, its image saved in the project folder; then the 2D view is shown for the
        /// tooth positions (with2DImage: the picked teeth are projected) and the scan procedure goes on.
        /// </summary>
        private void Start2DScan(FolderPath projectDirectory, float? zPosition, bool with2DImage)
        {
            var measurement = (Measurement)m_tabListVm.CurrentMeasurement;
            ScannerStatus = ScannerStatusType.Scanning2D;
            System.Threading.Tasks.Task.Run(() => Perform2DScan(zPosition))
                .ContinueWith(task => BeginInvoke((System.Action)(() =>
                {
                    if (task.IsFaulted)
                    {
                        log.Error(task.Exception, "2D scan failed");
                        ScannerStatus = ScannerStatusType.Ready;
                        return;
                    }
                    Keep2DScan(measurement, task.Result, projectDirectory);
                    ShowView2D(measurement.DentalArch, task.Result);
                    if (with2DImage)
                        StartProjectionForToothPositions();
                    Scan2DFinish();
                    measurement.ScanState = ScanState.PrescanDone;
                    ScanProcedure.Update(measurement);
                })));
        }

        /// <summary>
        /// The 2D scan taken without showing the 2D view (the measurement needs only its data): kept in
        /// the measurement and saved as its 2D file.
        /// </summary>
        private void StartHidden2DScan(Measurement measurement)
        {
            Keep2DScan(measurement, Perform2DScan(measurement.ScanInfo.ScanZPosition), m_projectModel.ProjectDirectory);
        }

        /// <summary>The 2D prescan over the whole sensor at the given elevator height.</summary>
        private Tools.PrescanInfo Perform2DScan(float? zPosition)
        {
            return m_scanner.Perform2DScan(Tools.SensorInfo.Current.getWidth(), Tools.SensorInfo.Current.getHeight(), zPosition);
        }

        /// <summary>Keeps the 2D scan in the measurement and saves its image as the measurement's 2D file.</summary>
        private static void Keep2DScan(Measurement measurement, Tools.PrescanInfo prescan, FolderPath projectDirectory)
        {
            measurement.ScanData2D = prescan;
            measurement.Scan2DFilename = Path.Combine(projectDirectory.ToString(), measurement.BaseFileName + "_2D.png");
            prescan.getPrescanImage().Save(measurement.Scan2DFilename, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>A progress in percent of a step that has no progress type of its own.</summary>
        private void OnProgress(int percentage)
        {
            OnProgress(new ActivityControl.ProgressUpdate(ActivityControl.ProgressType.Standard, percentage));
        }
    }

    internal static class FloatArrayExtensions
    {
        public static double[] AsDouble(this float[] values)
        {
            return Array.ConvertAll(values, value => (double)value);
        }
    }
}
