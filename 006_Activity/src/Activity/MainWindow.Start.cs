/*
 * Builds and starts the scanning program's main window, and opens projects that other programs or
 * the user hand to it. The constructor creates the viewers and the action queue and reads the skin
 * layout. It then runs every customize step, then every layout step, then registers events, and
 * only after that connects to the scanner and applies the custom GUI. OnLoad runs once: it may
 * start the standby listener, and it queues any project given on the command line. Automation
 * calls, the startup project and the browse dialog all come to the window thread, close the
 * current project once CanCloseProject agrees, and then open the new file. Most handlers and
 * helpers read the shared m_projectModel and do nothing while it is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using ActivityControl;
using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;
using Activity.ViewModels.Osw;
using Activity.Workflow;
using Automation;
using BelvoVex;
using DentInfoModul;
using FlatGUIFramework;
using MelbeRix;
using Multi3DViewerRegistrationAdapter;
using SO.ApplicationSettings.Oem;
using SO.ScannerInfo;
using TorneLin;
using Tools;
using AG = ActivityGUIElements.FlatGUI;

namespace Activity
{
    /// <summary>
    /// The window's construction, its controls and state, the Load handler, the automation client
    /// members and the handlers that ApplyCustomGUI attaches.
    /// </summary>
    internal partial class MainWindow
    {
        /// <summary>
        /// The skin's layout ("Layout/Style" in the custom GUI settings; 0 when it names none).
        /// </summary>
        public enum LayoutTypes
        {
            LAYOUT_SO = 0,
            LAYOUT_AG = 1,
            LAYOUT_GC = 2
        }

        #region Controls (made by the customize steps)

        private NewProjectBox ProjectDefinitionDialog;
        private ToothPresentationBox ToothPresentationDialog;
        private ScannerCalibrationBox ScannerCalibrationDialog;
        private SelectActionBox AbortScanningDialog;
        private ISettingsDialog SettingsDialog;

        private AG.FlatPanel ProjectPanel;
        private FlatLabel ProjectPanelHeaderLabel;
        private FlatLabel PatientTitleLabel;
        private FlatLabel PatientNameLabel;
        private FlatLabel DentistTitleLabel;
        private FlatLabel DentistNameLabel;
        private FlatLabel TechnicianTitleLabel;
        private FlatLabel TechnicianNameLabel;
        private FlatLabel ProjectTitleIDLabel;

        private AG.FlatPanel ScanPanelContainer;
        private FlatLabel ScanPanelHeaderLabel;
        private AG.FlatPanel MultiCaseContainerPanel;
        private AG.FlatImageButton ScanPanelImageOverlay;
        private FlatToggleImageButton ButtonToggleShowHideScanTabs;
        private ToothBowPanel ToothbowPanel;
        private Control MulticaseProjectControl;
        private Control m_multiCaseContainer;
        private FlatToolBar ViewerToolbar;
        private AG.FlatProgressBar FlatProgress;

        private AG.FlatPanel ActionsPanel;
        private AG.FlatPanel ShowActionsTriggerPanel;
        private AG.FlatPanel WizardPanel;
        private AG.FlatPanel SelnoTiaWizardAreaPanel;
        private Panel WizardDummyFiller;
        private AG.FlatPanel SideBarPanel;
        private MinimalTableLayout SideBarButtonsPanel;
        private AG.FlatPanel SideBarSmallButtonsPanel;
        private FlatButtonSlidePanel ToothBowButtonSlidePanel;
        private FlatButtonSlideButton ToothBowButtonSlidePanelButton;
        private AG.FlatPanel ButtonShowResultBorderedDummy;

        // Built here, because only the Ag layout's scan tab list fills them (CreateWorkflowTabPanel).
        private AG.FlatPanel ScanTabsContainer = new AG.FlatPanel();
        private FlatLabel ScanTabsContainerTitleLabel = new FlatLabel();
        private AG.FlatImageButton ButtonScanTabsOptions = new AG.FlatImageButton();
        /// <summary>
        /// The field's declared type is AG.FlatImageButton, but the object it holds is the linked
        /// subtype, FlatImageButtonLinked.
        /// </summary>
        private AG.FlatImageButton ButtonOpenAddScanMenu = new FlatImageButtonLinked();
        private IWorkflowSelectionControl NewScanTabPanel;
        private NewInfoPanel InfoPanel;
        // The menu of the tray icon that stands for the window while it is in standby.
        private ToolStripMenuItem serviceTrayNotifyIconContextMenuStripOpen = new ToolStripMenuItem();
        private ToolStripMenuItem serviceTrayNotifyIconContextMenuStripExit = new ToolStripMenuItem();
        /// <summary>
        /// PushInfoButtonVisibilty fills this with one flag per InfoButtons entry, in that array's
        /// order. It stays null until the first push, so PopInfoButtonVisibility must not run
        /// before a push.
        /// </summary>
        private bool[] m_pushedInfoButtonVisibility;

        private AG.FlatImageButton ButtonApplicationOptions;
        private AG.FlatImageButton ButtonProjectOptions;
        private AG.FlatImageButton ButtonScannerOptions;
        private AG.FlatImageButton ButtonRenderOptions;
        private AG.FlatImageButton ButtonPerspectives;
        private AG.FlatImageButton ButtonModifyMesh;
        private AG.FlatImageButton ButtonAdditionalScans;

        private AG.FlatImageButton ButtonMatching;
        private AG.FlatImageButton ButtonFinishProject;
        private AG.FlatImageButton ButtonFinalizeNew;
        private AG.FlatImageButton ButtonContinue;
        private AG.FlatImageButton ButtonAbort;
        private AG.FlatImageButton ButtonDeleteMesh;
        private AG.FlatImageButton ButtonAddScan;
        private AG.FlatImageButton ButtonAddOcclusionScan;
        private AG.FlatImageButton ButtonAddArticulatorScan;
        private AG.FlatImageButton ButtonAddMultiCaseScan;
        private AG.FlatImageButton ButtonCombineMesh;
        private AG.FlatImageButton ButtonInvertMesh;
        private AG.FlatImageButton ButtonRescanMode;
        private AG.FlatImageButton ButtonMeasurement;
        private AG.FlatImageButton ButtonPerformRescanSequence;
        private AG.FlatImageButton ButtonPerform360DegreeRescan;
        private AG.FlatImageButton ButtonFillHoles;
        private FlatImageButtonLinked ButtonUndo;
        private FlatImageButtonLinked ButtonCutInner;
        private FlatImageButtonLinked ButtonCutOuter;
        private FlatImageButtonLinked ButtonCutInsideDepth;
        private FlatImageButtonLinked ButtonSave;

        private AG.FlatImageButton ButtonViewCube;
        private AG.FlatImageButton ButtonViewFront;
        private AG.FlatImageButton ButtonViewBack;
        private AG.FlatImageButton ButtonViewLeft;
        private AG.FlatImageButton ButtonViewRight;
        private AG.FlatImageButton ButtonViewTop;
        private AG.FlatImageButton ButtonViewBottom;
        private AG.FlatRadioButton ButtonRotateAroundXAxis;
        private AG.FlatRadioButton ButtonRotateAroundYAxis;
        private AG.FlatRadioButton ButtonRotateAroundZAxis;
        private AG.FlatRadioButton ButtonRotateAroundAllAxis;

        private AG.FlatImageButton ButtonCloseApp;
        private MinimizeButton ButtonMinimizeApp;
        private MaximizeButton ButtonMaximizeApp;

        private AG.FlatImageButton InfoButtonTaskFinished;
        private AG.FlatImageButton InfoButtonHints;
        private AG.FlatImageButton InfoButtonNextStep;
        private AG.FlatImageButton InfoButtonWait;

        private FlatImageButtonLinked MenuItemSettings;
        private FlatImageButtonLinked MenuItemAddActivationCode;
        private FlatImageButtonLinked MenuItemRemoveActivationCodes;
        private FlatImageButtonLinked MenuItemClearOldMeasurements;
        private FlatImageButtonLinked MenuItemInfo;
        private FlatImageButtonLinked MenuItemNew;
        private FlatImageButtonLinked MenuItemLoad;
        private FlatImageButtonLinked MenuItemExport;
        private FlatImageButtonLinked MenuItemClose;
        private FlatImageButtonLinked MenuItemMoveToService;
        private FlatImageButtonLinked MenuItemCalibration;
        private FlatImageButtonLinked MenuItemTrafo;
        private FlatImageButtonLinked MenuItemCorrectionScan;
        private AG.FlatImageButton MenuItemGoInStandBy;
        private AG.FlatImageButton MenuItemDrawModePoints;
        private AG.FlatImageButton MenuItemDrawModeTriangles;
        private AG.FlatImageButton MenuItemDrawModeFlatShaded;
        private AG.FlatImageButton MenuItemDrawModeGouraudShaded;

        private AG.FlatToolMenu FlatToolMenuApplicationOptions;
        private AG.FlatToolMenu FlatToolMenuProjectOptions;
        private AG.FlatToolMenu FlatToolMenuScannerOptions;
        private AG.FlatToolMenu FlatToolMenuRenderOptions;
        private AG.FlatToolMenu FlatToolMenuScanTabsOptions;
        private AG.FlatToolMenu FlatToolMenuPerspectives;
        private AG.FlatToolMenu FlatToolMenuModifyMesh;
        private AG.FlatToolMenu FlatToolMenuAdditionalScans;

        public Viewer3DControl Viewer3D { get; private set; }

        /// <summary>
        /// Read once in the constructor from the custom GUI settings and never changed afterwards
        /// in this class.
        /// </summary>
        private LayoutTypes m_layoutStyle;
        private Point m_viewer3DLocation;
        private AnchorStyles m_viewer3DAnchor;
        private Size m_viewer3DSize;
        private int m_scanPanel_distanceFromBottom;
        private bool m_isDragging;
        private Point m_dragCursorPoint;
        private Point m_dragFormPoint;

        #endregion

        #region State

        private ActivityControl.Scanner m_scanner;
        private CalviDex.ScannerUserInterface m_scannerUserInterface;
        private DentalProjectModel m_projectModel;
        private DentalArches? m_dentalArches;
        private TabListVm m_tabListVm;
        internal WorkflowGuide WorkflowGuide { get; set; }
        private ActionQueue m_actionQueue;
        private View2D m_view2D;
        private Multi3DViewerControlProvider m_multiViewControlProvider;
        private Multi3DViewerUIAdapter m_multiViewUIAdapter;
        private ViewModels.Nsw.TabDispatcher m_tabDispatcher;
        private SO.NewScanWorkflow m_newScanWorkflow;
        private bool m_newScanWorkflowFinished;
        private SOActionDispatcher m_continueButtonDispatcher;
        private SOActionDispatcher m_abortButtonDispatcher;
        private SOActionDispatcher m_startOverButtonDispatcher;
        private SOActionDispatcher m_matchingButtonDispatcher;
        private List<MVRDialog> m_mvrDialogs;
        private CombineMeshOperation m_combineMeshOperation;
        private HybridScanAlgorithmController hybridScan;
        private AdditionalScan myAdditionalScan;
        private MultiViewRegistration.VestScanRegistrationTask2V m_ArticulationRegistrationTask;
        /// <summary>
        /// Every window starts with articulation NotStarted, whatever project is opened later.
        /// </summary>
        private TorneLin.Articulation.ArticulationState m_ArticulationState = TorneLin.Articulation.ArticulationState.NotStarted;
        private BackgroundWorker m_intercuspWorker;
        private WorkflowState m_currentWorkflowState;
        private FileStream myProjectLogFileStream;
        private ProjectCommunicator myProjectCommunicator;
        private string myApplicationName;

        private bool m_MVRConnected;
        private bool m_MVRGeneralButtonsConnected;
        private bool m_MVRInManualArticulationState;
        private bool m_articulationTaskStarted;
        private bool m_autoProceedArticulationWorkflow;
        private bool m_closeApplication;
        private DialogResult m_finsihProjectResult;
        /// <summary>
        /// Static, so the flag belongs to the process rather than to one window, and code outside
        /// this class in the assembly can reach it.
        /// </summary>
        internal static bool m_bWindowsShutdownRequested;
        // Status updates run while this is at least 1 (SuspendDoStatusUpdate/ResumeDoStatusUpdate).
        private int m_doStatusUpdateIsToBePerformed = 1;
        private ScannerStatusType _scannerStatus;
        private string myTitleSuffix;
        private bool m_scannerCalibrationRunning;
        private bool m_skipHandlePrepareNewScan;
        private bool m_trashBinVirtuallyEnabled;
        private bool m_viewIs2d;
        private int m_progressValue;
        private bool my3DMeasurementIsRunning;
        private bool myIsClosing;
        private bool myLoadEventHasFinished;
        private System.Threading.Thread myWindowThread;

        // Set from the command line before the window exists (see Program).
        private static bool myIsBeginningInStandbyMode;
        private static SelnoTiaProjectAssignment myStartupSelnoTiaProjectAssignment;
        private static FilePath myStartupDentalProjectFile;

        /// <summary>
        /// Static wrapper over m_BlockTabChange, so one value is shared by every MainWindow and by
        /// any caller in the assembly.
        /// </summary>
        internal static bool BlockTabChange
        {
            get { return m_BlockTabChange; }
            set { m_BlockTabChange = value; }
        }

        // Handlers kept so that they can be detached again (MVR workflow buttons).
        private EventHandler m_OnNextClickedHandler;
        private EventHandler m_OnCancelClickedHandler;
        private EventHandler<bool> m_ButtonAbortChangeEnabledHandler;
        private EventHandler<bool> m_ButtonContinueChangedEnabledHandler;
        private EventHandler<bool> m_mvrStatusUpdateHandler;
        private EventHandler<bool> m_progressBarVisibilityChangedHandler;
        private EventHandler<int> m_progressChangedHandler;
        private EventHandler<string> m_updateWaitStatusMessageHandler;
        private EventHandler<string> m_updateHintStatusMessageHandler;
        private EventHandler<string> m_updateNextStepStatusMessageHandler;
        private EventHandler<string> m_updateTaskFinishedStatusMessageHandler;
        private EventHandler m_changeViewDirectionToFrontHandler;
        private EventHandler m_changeViewDirectionToBackHandler;
        private EventHandler m_changeViewDirectionToLeftHandler;
        private EventHandler m_changeViewDirectionToRightHandler;
        private EventHandler m_changeViewDirectionToTopHandler;
        private EventHandler m_changeViewDirectionToBottomHandler;
        private EventHandler m_changeRotationModeXHandler;
        private EventHandler m_changeRotationModeYHandler;
        private EventHandler m_changeRotationModeZHandler;
        private EventHandler m_changeRotationModeAllHandler;
        private EventHandler m_changeRenderModePointsHandler;
        private EventHandler m_changeRenderModeTrianglesHandler;
        private EventHandler m_changeRenderModeFlatHandler;
        private EventHandler m_changeRenderModeGouraudHandler;

        /// <summary>What the continue button does right now; it does nothing while unset.</summary>
        private EventHandler ContinueAction;

        /// <summary>
        /// These events are private, so only MainWindow can subscribe to and raise them. Raising
        /// them with ?.Invoke does nothing while no handler is attached.
        /// </summary>
        private event Action ContinueButtonClicked;
        private event Action AbortButtonClicked;
        private event Action StartOverButtonClicked;
        private event Action FinalizeButtonClicked;
        private event Action MatchingButtonClicked;
        private event EventHandler<bool> SoftwareIsBusy;
        private event EventHandler<bool> StandByAvailableChanged;

        #endregion

        #region Construction and Load

        /// <summary>
        /// Builds the window in the order its parts depend on each other: the skin settings and
        /// layout first, then the controls, their layout, the settings dialog and the events; then it
        /// connects to the scanner (which determines the licence) and lays out the custom GUI.
        /// </summary>
        public MainWindow()
        {
            // The instance is published before any other step of construction runs. Closing and
            // Load are only attached here; Load fires later, when the window is first shown.
            ourInstance = this;
            Closing += OnClosing;
            Load += OnLoad;

            // Taken from the assembly's product attribute at construction.
            myApplicationName = Application.ProductName;
            m_actionQueue = new ActionQueue();
            m_tabListVm = new TabListVm();
            // The field and the TabListVm property hold the same instance, so measurements counted
            // in GetNumberOfMeasurements come from the list the property exposes.
            TabListVm = m_tabListVm;
            m_mvrDialogs = new List<MVRDialog>();
            Viewer3D = new Viewer3DControl();
            // Measurement gets this viewer before any customize step runs, so both refer to the
            // same Viewer3DControl.
            Measurement.Viewer3D = Viewer3D;
            m_view2D = new View2D();

            // The cast does not check the range: a Style value other than 0, 1 or 2 yields a
            // LayoutTypes value that matches no named member. A missing entry gives 0, which is
            // LAYOUT_SO.
            m_layoutStyle = (LayoutTypes)Customization.GetInteger("Layout", "Style", 0);

            // Customize steps create the controls declared above. The scan tab panel and the info
            // panel are created between them, after the wizard panel and before the side bar.
            customizeMainForm();
            customize3DViewer();
            customizeDialogBoxes();
            customize2DPanel();
            customizeProjectPanel();
            customizeScanPanel();
            customizeActionsPanel();
            customizeViewerToolbar();
            customizeWizardPanel();
            NewScanTabPanel = CreateWorkflowTabPanel();
            InfoPanel = CreateInfoPanel();
            customizeSideBar();
            customizeSideBarMenus();
            customizeSideBarViewAndRotationButtons();
            customizeInfoButtons();
            customizeStatusLED();

            // The layout steps run only after every customize step, because they arrange controls
            // that those steps create.
            layoutProjectPanel();
            layoutScanPanel();
            layoutSideBar();
            layoutSideBarMenus();
            layoutSideBarViewAndRotationButtons();
            layoutActionsPanel();
            layoutWizardPanel();
            // The settings dialog follows the reseller, not the skin layout.
            SettingsDialog = Tools.Settings.isResellerAG ? (ISettingsDialog)new AGSettingsDialog() : new SOSettingsDialog();
            // Events are registered only once every control and the settings dialog exist.
            registerEvents();

            // The adapter captures Dispatcher.CurrentDispatcher of the constructing thread, which
            // is the window thread, so its callbacks are queued on the dispatcher that the timer
            // below pumps.
            m_multiViewControlProvider = new Multi3DViewerControlProvider(Viewer3D);
            m_multiViewUIAdapter = new Multi3DViewerUIAdapter(m_multiViewControlProvider, FlatProgress,
                Dispatcher.CurrentDispatcher, false, false, ModifyUserHintForMultiDiePlus);
            // Mono's Windows Forms message loop does not run the dispatcher's queue (the registration's
            // and the All-In workflow's calls back to this thread), so a timer runs it, as SOMvrTestApp does.
            var dispatcherPump = new System.Windows.Forms.Timer { Interval = 20 };
            // The timer ticks on the window thread every 20 ms, at most 50 times a second. Each
            // tick drains the dispatcher queue and then returns.
            dispatcherPump.Tick += (sender, e) =>
            {
                var frame = new DispatcherFrame();
                // The exit callback is queued at Background priority, so PushFrame first runs
                // every item queued ahead of it at higher or equal priority. The callback then
                // ends the frame and control returns to the Windows Forms loop.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            };
            dispatcherPump.Start();

            // Connect receives the names of all themes the customization offers. It runs before
            // ApplyCustomGUI, so the GUI is applied to the device state that connecting has set.
            Connect(Customization.AvailableThemes.Select(theme => theme.Name).ToList());
            ApplyCustomGUI(DeviceInfo.Current);
        }

        /// <summary>
        /// Starts listening for projects handed over by other programs when standby is enabled,
        /// opens a project given on the command line and sets the buttons by the status update (with no
        /// project, those that need one are disabled). Runs once: under Mono, Load comes again
        /// each time the window's handle is made anew (ShowInTaskbar).
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // Set only at the end of a complete run, so a later Load returns at once. If a run
            // throws before the end, the next Load repeats the whole handler.
            if (myLoadEventHasFinished)
            {
                return;
            }
            // With standby disabled, no communicator is created. StandBy and IsStandByAvailable
            // then always refuse, because both test myProjectCommunicator for null.
            if (SO.ApplicationSettings.Properties.Settings.Default.EnableStandby)
            {
                // The window itself is passed to the communicator along with the configured
                // standby address and port.
                myProjectCommunicator = new ProjectCommunicator(Tools.Settings.StandbyIP_Address, (int)Tools.Settings.StandbyPort, this);
                myProjectCommunicator.Start();
                if (myIsBeginningInStandbyMode)
                {
                    // Standby waits until the start has shown the window (Application.Run shows it
                    // once more); hiding it inside Load hangs the Load under Mono.
                    myWindowThread = System.Threading.Thread.CurrentThread;
                    // The handler detaches itself on its first call from this thread, so standby
                    // is entered once per start.
                    Application.Idle += StandByOnceIdle;
                }
            }
            // A project on this instance's own command line opens once the window has loaded.
            FilePath startupProjectFile = myStartupSelnoTiaProjectAssignment?.PathToProject ?? myStartupDentalProjectFile;
            // A project from a SelnoTia assignment takes precedence. The plain dental project file
            // is used only when there is no assignment or its path is null.
            if (startupProjectFile != null)
            {
                // BeginInvoke queues the call rather than running it, so Load finishes and
                // DoStatusUpdate sets the buttons for the empty window before the project opens.
                BeginInvoke(new Action<FilePath>(OpenHandedOverProject), startupProjectFile);
            }
            // Runs in every standby mode. When standby is entered, the window is hidden later,
            // from the idle handler.
            DoStatusUpdate();
            myLoadEventHasFinished = true;
        }

        /// <summary>
        /// Goes into standby when the window's own message loop first idles; under Mono, Idle comes
        /// from every thread's loop (the splash screen's too), and InvokeRequired is false on every
        /// thread until the handle is made (Load runs while it is made).
        /// </summary>
        private void StandByOnceIdle(object sender, EventArgs e)
        {
            // Idle events raised by other threads' message loops, such as the splash screen's, are
            // ignored. Only the thread that ran Load can enter standby.
            if (System.Threading.Thread.CurrentThread != myWindowThread)
            {
                return;
            }
            // The handler detaches before StandBy runs, so standby cannot be entered a second time
            // from a later Idle.
            Application.Idle -= StandByOnceIdle;
            StandBy(true);
        }

        #endregion

        #region IAutomationClient members

        /// <summary>
        /// Null while no project is loaded. PathToProject behaves the same way.
        /// </summary>
        public string ProjectName => m_projectModel?.ProjectName;

        public FolderPath PathToProject => m_projectModel?.ProjectDirectory;

        /// <summary>
        /// Both conditions must hold: Measurement's project flag alone is not enough without a
        /// loaded model, and a model alone is not enough without the flag.
        /// </summary>
        public bool IsProjectDefined => Measurement.ProjectDefined && m_projectModel != null;

        public void LogMessage(string messageToLog)
        {
            loga.Info(messageToLog);
        }

        public void LogError(string errorMessageToLog, Exception e)
        {
            loga.Error(e, errorMessageToLog);
        }

        /// <summary>
        /// A finished axis calibration leaves Calibration.ini in the calibration folder.
        /// </summary>
        public bool AreScannerAxesCalibrated()
        {
            // The path is built with a backslash. For example, a calibration directory D:\Cal is
            // checked as D:\Cal\Calibration.ini.
            return File.Exists(String.Format("{0}\\{1}", Tools.SystemSettings.Instance.CalibrationDirectory, "Calibration.ini"));
        }

        /// <summary>
        /// Shows the window again after standby; returns false when it was not hidden.
        /// </summary>
        public bool RestoreFromStandBy()
        {
            // A call from another thread is marshalled to the window thread with Invoke. That call
            // blocks until the restore finishes and passes on its result.
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<bool>(RestoreFromStandBy));
            }
            // The window counts as hidden when it is either not visible or not in the taskbar.
            // Only when it is both visible and in the taskbar does the method return false without
            // changing anything.
            if (Visible && ShowInTaskbar)
            {
                return false;
            }
            // The taskbar entry is set back before Show, then the window is set to Normal and
            // brought to the front.
            ShowInTaskbar = true;
            Show();
            MonitoredFormWindowState = FormWindowState.Normal;
            Activate();
            return true;
        }

        /// <summary>
        /// Goes through the same close-then-open path as every other handed-over project.
        /// </summary>
        public void PerformDentalProject(FilePath pathToDentalProject, string multiDiePluginName)
        {
            OpenHandedOverProject(pathToDentalProject);
        }

        public void PerformProjectFolderProject(ProjectFolderProjectAssignment projectToPerform)
        {
            // The folder holds one project: its dental project file, else its SOP file.
            var folder = projectToPerform.PathToProject.Path;
            // Dental project files are listed before SOP files, so a folder holding both opens its
            // dental project. Within one kind, the first file in Directory.GetFiles order is
            // taken.
            var projectFile = Directory.GetFiles(folder, "*.dentalproject").Concat(Directory.GetFiles(folder, "*.sop")).FirstOrDefault();
            // A folder with neither kind of file gives null, and OpenHandedOverProject then
            // returns without closing the current project.
            OpenHandedOverProject(projectFile == null ? null : new FilePath(projectFile));
        }

        public void PerformNorviZaProject(NorviZaProjectAssignment projectToPerform)
        {
            OpenHandedOverProject(projectToPerform.PathToProject);
        }

        public void PerformSelnoTiaProject(SelnoTiaProjectAssignment projectToPerform)
        {
            OpenHandedOverProject(projectToPerform.PathToProject);
        }

        /// <summary>
        /// Closes the current project and opens the handed-over one on the window's thread.
        /// </summary>
        private void OpenHandedOverProject(FilePath pathToProjectFile)
        {
            // Calls from the communicator's threads are run on the window thread with a blocking
            // Invoke, and the method then returns there.
            if (InvokeRequired)
            {
                Invoke(new Action<FilePath>(OpenHandedOverProject), pathToProjectFile);
                return;
            }
            // A null path, or a refusal from CanCloseProject, leaves the current project open and
            // unchanged.
            if (pathToProjectFile == null || !CanCloseProject())
            {
                return;
            }
            // The current project is closed before the new file is opened, so the two are never
            // loaded together.
            CloseProject(false);
            OpenProject(pathToProjectFile);
        }

        #endregion

        #region Handlers attached by ApplyCustomGUI

        private void NewProjectButton_Click(object sender, EventArgs e)
        {
            HideAllContextMenus();
            StartEmptyProject();
        }

        /// <summary>
        /// Lets the user pick a project file (dental project or SOP) and opens it.
        /// </summary>
        private void BrowseProjectDialog()
        {
            HideAllContextMenus();
            // With no last project path, InitialDirectory is null and the dialog opens in its
            // default folder.
            using (var dialog = new OpenFileDialog
            {
                Filter = "Project (*.dentalProject;*.sop)|*.dentalProject;*.sop",
                InitialDirectory = SO.ApplicationSettings.Properties.Settings.Default.LastProjectPath?.FullName
            })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // CanCloseProject is asked only after a file has been chosen, so cancelling the
                // file dialog never touches the open project.
                if (!CanCloseProject())
                {
                    return;
                }
                CloseProject(false);
                OpenProject(new FilePath(dialog.FileName));
            }
        }

        /// <summary>
        /// Opens the project definition of the current project for editing.
        /// </summary>
        private void OnScanTabsContainerTitleLabelDoubleClicked(object sender, MouseEventArgs e)
        {
            // Editing is refused while no project is open and while the scanner or the software is
            // working.
            if (m_projectModel == null || ScannerOrSoftwareIsWorking())
            {
                return;
            }
            // A null result, from a cancelled dialog, leaves the model as it was. Otherwise the
            // returned project replaces it, is saved, and the labels are refreshed.
            var project = ShowProjectDefinitionDialog(m_projectModel, NewProjectBox.ProjectContextType.Existing);
            if (project != null)
            {
                m_projectModel = project;
                Save();
                UpdateProjectLabels();
            }
        }

        private void ButtonFinishProject_Click(object sender, EventArgs e)
        {
            OnFinalizeClicked(sender, e);
        }

        private void ButtonMatching_Click(object sender, EventArgs e)
        {
            logUserClicked.Info("Matching");
            // Projects of the new scan workflow raise MatchingButtonClicked and stop here. Any
            // other project uses the button as a continue button.
            if (m_projectModel != null && m_projectModel.IsNewScanWorkflow())
            {
                MatchingButtonClicked?.Invoke();
                return;
            }
            // While ContinueAction is unset, the click does nothing beyond the log entry.
            ContinueAction?.Invoke(sender, e);
        }

        private void OnAbortOrRescan(object sender, EventArgs e)
        {
            OnButtonAbortClick(sender, e);
        }

        private void OnCombineMeshClicked(object sender, EventArgs e)
        {
            HideAllContextMenus();
            HandleCombineMeshOperation();
        }

        /// <summary>
        /// Saves the project together with its report and packs the project folder into a zip
        /// file that the user names.
        /// </summary>
        private void OnExport3DCClick(object sender, EventArgs e)
        {
            HideAllContextMenus();
            if (m_projectModel == null)
            {
                return;
            }
            // The project is saved before the file dialog opens, so it is saved even when the user
            // then cancels the export.
            Save();
            // The suggested name is the project name with .zip appended. For example, project
            // Case12 suggests Case12.zip.
            using (var dialog = new SaveFileDialog { Filter = "Zip (*.zip)|*.zip", FileName = m_projectModel.ProjectName + ".zip" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                ZipFolder(m_projectModel.ProjectDirectory.Path, dialog.FileName);
            }
        }

        private static void ZipFolder(string folder, string zipFilePath)
        {
            // File.Create replaces an existing file with that name. Disposing the archive writes
            // the zip's directory and closes the file stream.
            using (var archive = new System.IO.Compression.ZipArchive(File.Create(zipFilePath), System.IO.Compression.ZipArchiveMode.Create))
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    // Entry names are relative paths with forward slashes. For example, folder
                    // C:\P\Case and file C:\P\Case\sub\a.stl give "\sub\a.stl" after Substring,
                    // "sub\a.stl" after TrimStart, and "sub/a.stl" after Replace.
                    var entry = archive.CreateEntry(file.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace('\\', '/'));
                    using (Stream source = File.OpenRead(file), target = entry.Open())
                    {
                        source.CopyTo(target);
                    }
                }
            }
        }

        private void OnProjectMaintenanceClearOldMeasurementsClick(object sender, EventArgs e)
        {
            HideAllContextMenus();
            var projectFolders = new List<FolderPath>();
            // The folder that holds the last project folder is treated as the projects root, and
            // each of its direct subfolders is offered as a project.
            var projectsRoot = SO.ApplicationSettings.Properties.Settings.Default.LastProjectPath?.Parent;
            if (projectsRoot != null && projectsRoot.Exists)
            {
                projectFolders.AddRange(projectsRoot.GetDirectories().Select(d => new FolderPath(d.FullName)));
            }
            // With no last project path, or a root that no longer exists, the list is empty. The
            // clearing period is truncated to whole days for the call.
            ClearMeasurementsDialog.DeleteOldScanData(this, (int)Tools.Settings.IntermediateScanDataClearingPeriodInDays, projectFolders, ".pcm");
        }

        private void OnMenuItemExtrasAddActivationCodeClick(object sender, EventArgs e)
        {
            HideAllContextMenus();
            ShowActivationCodeDialog();
        }

        /// <summary>
        /// Forgets the activation ids entered on this machine (only the Flexera path holds them); the
        /// features are determined again from the scanner's activation codes.
        /// </summary>
        private void OnResetActivationIdClick(object sender, EventArgs e)
        {
            HideAllContextMenus();
            // When no Flexera id list exists, ?. skips the clear and the steps below still run.
            DeviceInfo.Current.FlexeraActivationIds?.Clear();
            // Access determination is restarted from the scanner's EEPROM sensor ID in text form
            // and then resumed. Only after both calls are the available features read.
            m_scanner.StartAccessDetermination(m_scanner.GetEEPROMSensorID().ToString());
            m_scanner.ResumeAccessDetermination();
            // The device's activated features are replaced with what the scanner now reports, and
            // the status update then enables or disables the buttons to match.
            DeviceInfo.Current.ActivatedFeatures = m_scanner.AvailableSoftwareFeatures;
            DoStatusUpdate();
        }

        /// <summary>
        /// Deletes, after the user confirms, the fixator transformations learned for the project's
        /// articulator, so that the next articulation determines them anew.
        /// </summary>
        private void OnMenuItemTrafoClick(object sender, EventArgs e)
        {
            HideAllContextMenus();
            // With no project, ?. yields null, so a missing project and a project without an
            // articulator name both end here.
            string articulatorName = m_projectModel?.Articulation.ArticulatorName;
            if (string.IsNullOrEmpty(articulatorName))
            {
                return;
            }
            // Values are deleted only on Yes. Any other answer keeps the learned transformations.
            if (GUIFactory.ShowMessageBox(this, s_resources.A_miDeleteTrafos, articulatorName, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DeviceInfo.Current.deleteArticulatorTrafoValues(false, articulatorName);
            }
        }

        private void OnHandleSoftwareBusy(object sender, bool isBusy)
        {
            UseWaitCursor = isBusy;
        }

        #endregion

        #region Helpers the handlers rest on

        /// <summary>
        /// Another copy runs when this process did not get the single-instance lock.
        /// </summary>
        private static bool IsActivityAlreadyRunning()
        {
            // A null mutex means this process did not get the lock.
            return SingleInstance.m_mutex == null;
        }

        private static string StandbyIpAddress => Tools.Settings.StandbyIP_Address;

        private static int StandbyPort => (int)Tools.Settings.StandbyPort;

        private bool IsStandByAvailable()
        {
            // All three conditions must hold: standby enabled in the settings, a running
            // communicator from OnLoad, and no scanner or software work in progress.
            return SO.ApplicationSettings.Properties.Settings.Default.EnableStandby && myProjectCommunicator != null && !ScannerOrSoftwareIsWorking();
        }

        /// <summary>
        /// Hides the window while it waits for a project from another program.
        /// </summary>
        private void StandBy(bool isToHide)
        {
            // StandBy(false) does nothing; this method only hides the window and never shows it.
            // Restoring goes through RestoreFromStandBy.
            if (!isToHide || !SO.ApplicationSettings.Properties.Settings.Default.EnableStandby || myProjectCommunicator == null)
            {
                return;
            }
            HideInterface();
            Hide();
        }

        /// <summary>
        /// Tries to reconnect a scanner that has lost its connection.
        /// </summary>
        private void CheckScannerConnection()
        {
            if (m_scanner != null && !m_scanner.Connected)
            {
                m_scanner.ReconnectScanner();
            }
        }

        /// <summary>
        /// A fixed spin axis is always there; a detachable one only while the scanner reaches its
        /// axes.
        /// </summary>
        private bool IsSpinAxisConnected()
        {
            // The || short-circuits, so a scanner with a fixed spin axis reports true without
            // reading m_scanner at all.
            return !DeviceInfo.Current.HasDetachableSpinAxis || (m_scanner.Connected && m_scanner.Axes != null);
        }

        private ScanModeTypes GetCurrentProjectScanMode()
        {
            // Both Get helpers require a loaded project, because they dereference m_projectModel
            // without a null check.
            return m_projectModel.DentalDefinition.ScanMode;
        }

        private DentalJobType GetCurrentProjectJobType()
        {
            return m_projectModel.DentalDefinition.ProjectType;
        }

        private int GetNumberOfMeasurements(MeasurementDescription.MeasurementType type)
        {
            // Counts the tab list's measurements whose category has the given type; an empty list
            // gives 0.
            return m_tabListVm.Measurements.Count(measurement => measurement.MeasurementCategory.Type == type);
        }

        /// <summary>
        /// A new array is built on every read, always in the order task finished, hints, next step,
        /// wait. Push and Pop rely on this fixed order to pair each flag with its button.
        /// </summary>
        private AG.FlatImageButton[] InfoButtons => new[] { InfoButtonTaskFinished, InfoButtonHints, InfoButtonNextStep, InfoButtonWait };

        private void PushInfoButtonVisibilty()
        {
            // Saves a snapshot and overwrites any earlier one, so pushes do not nest. For example,
            // task finished and wait visible gives [true, false, false, true].
            m_pushedInfoButtonVisibility = InfoButtons.Select(button => button.Visible).ToArray();
        }

        private void PopInfoButtonVisibility()
        {
            var buttons = InfoButtons;
            // Sets each button back from the flag at the same index, so the last push is restored
            // as it was.
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Visible = m_pushedInfoButtonVisibility[i];
            }
        }

        private void HideAllInfoButtons()
        {
            foreach (var button in InfoButtons)
            {
                button.Visible = false;
            }
        }

        // The MVR adapter's status texts: each one replaces all four status messages.
        private void DisplayOnlyWaitStatusMessage(object sender, string message)
        {
            SetAllStatusMessages(waitStatusMessage: message);
        }

        private void DisplayOnlyHintStatusMessage(object sender, string message)
        {
            SetAllStatusMessages(hintStatusMessage: message);
        }

        private void DisplayOnlyNextStepStatusMessage(object sender, string message)
        {
            SetAllStatusMessages(nextStepStatusMessage: message);
        }

        private void DisplayOnlyTaskFinishedStatusMessage(object sender, string message)
        {
            SetAllStatusMessages(taskFinishedStatus: message);
        }

        // The MVR adapter's button states and progress bar.
        private void MVRButtonContinueChangeEnabled(object sender, bool enabled)
        {
            ButtonContinue.Enabled = enabled;
        }

        private void OnButtonAbortChangeEnabled(object sender, bool enabled)
        {
            // ButtonAbortWithDynamicVisibility is set unconditionally, while ButtonAbort is
            // changed only when it has been created.
            ButtonAbortWithDynamicVisibility.Enabled = enabled;
            if (ButtonAbort != null)
            {
                ButtonAbort.Enabled = enabled;
            }
        }

        private void OnProgressBarVisibilityChanged(object sender, bool visible)
        {
            FlatProgress.Visible = visible;
        }

        internal SO.NewScanWorkflow getNewScanWorkflow()
        {
            return m_newScanWorkflow;
        }

        /// <summary>
        /// Rescans in the new scan workflow: each tab's rescan action listens and applies to its
        /// own measurement.
        /// </summary>
        private event Action<bool, float[]> PeformRescanClicked;

        /// <summary>
        /// The three rescan buttons of the viewer toolbar.
        /// </summary>
        public void EnableRescanButtons(bool enable)
        {
            ButtonMeasurement.Enabled = enable;
            ButtonPerformRescanSequence.Enabled = enable;
            ButtonPerform360DegreeRescan.Enabled = enable;
        }

        /// <summary>
        /// The Ag layout shows either continue or the abort button, not both.
        /// </summary>
        private void HideAbortIfContinueVisibleAG()
        {
            // This only ever hides the abort button. Showing it again when continue disappears is
            // left to other code.
            if (OemSettings.IsAG && ButtonContinue.Visible)
            {
                ButtonAbortWithDynamicVisibility.Visible = false;
            }
        }

        private void InitializeWorkflow()
        {
            // Requires m_dentalArches to hold a value, since reading .Value of an empty nullable
            // throws InvalidOperationException.
            WorkflowGuide = new WorkflowGuide(m_dentalArches.Value, m_projectModel);
        }

        /// <summary>
        /// start, start + step, start + 2 step, ... without end.
        /// </summary>
        private static IEnumerable<float> EndlessSteps(float start, float step)
        {
            // Each value is computed from the index rather than by adding step again and again, so
            // rounding errors do not build up. For example, start 0.5 and step 2 give 0.5, 2.5,
            // 4.5. Callers must bound the sequence, for example with Take.
            for (int i = 0; ; i++)
            {
                yield return start + i * step;
            }
        }

        #endregion
    }
}
