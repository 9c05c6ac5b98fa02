using ActivityControl;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using ActivityGUIElements.FlatGUI.ImageRendering;
using AxSO_3DVCONTROLLib;
using DentInfoModul;
using FlatGUIFramework;
using Multi3DViewerRegistrationAdapter;
using MultiViewRegistration;
using MelbeRix;
using ScanDataProcessing;
using ScanModeling;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Runtime;
using SO.Licensing;
using SO.Logging;
using SO.Resources;
using SO.ScannerInfo;
using SO.SensorInfo;
using SO.SocketCommunication;
using JalviRa;
using SO.Version;
using BelvoVex;
using RaltaTor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Collections;
using Tools;
using Automation;
using TorneLin;
using System.ComponentModel;
using Activity.ViewModels.Osw;
using SO_CardControl;
using System.Timers;
using System.Net;
using System.Net.Sockets;
using UnitsNet;
using System.IO.Compression;
using AlneVik;
using Application = System.Windows.Application;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using StreamReader = System.IO.StreamReader;
using Color = System.Drawing.Color;
using Bitmap = System.Drawing.Bitmap;
using File = System.IO.File;
using SocketSender = JalviRa.SocketSender;

namespace Activity
{
    internal partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient,
                                        IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient,
                                        ISelnoTiaProjectExecutorClient, ISocketCommunicationClient
    {
        #region tmp from dentalprojecteditor here

        private void NotifyCalibration(bool forceCalibration)
        {
            if (RuntimeSettings.Instance.IsGuiEnabled)
            {
                logcal.Info("Forced calibration: Notify user about calibration");
                List<ActivityControl.Actions.Action> orderToCalibrateActions = new List<ActivityControl.Actions.Action>
                {
                    new ActivityControl.Actions.Action(s_resources.StartCalibration, ActionType.Normal, true, false),
                    new ActivityControl.Actions.Action(string.Format(forceCalibration ? s_resources.AbortAndClose : s_resources.CancelButton,
                                                                   myApplicationName),
                                                   ActionType.Exit, false, true)
                };

                var orderToCalibrateBox = GUIFactory.CreateSelectionBox(s_resources.TID_MCALIBRATION, s_resources.PLEASE_CALIBRATE, orderToCalibrateActions);
                orderToCalibrateBox.Name = "AxisCalibrationDialog";
                orderToCalibrateBox.ShowModal(this);

                // Index 1 is the StartCalibration action, the first entry in the list above.
                if (orderToCalibrateBox.SelectedAction == 1)
                {
                    ShowScannerCalibrationBox(forceCalibration);
                    // A missing Calibration.ini after the calibration box closes is taken as an
                    // aborted calibration, and the user is asked again. The recursion has no depth
                    // limit and only ends when the file exists or the user picks the exit action.
                    if (!File.Exists(String.Format("{0}\\{1}", Tools.SystemSettings.Instance.CalibrationDirectory,
                                                   "Calibration.ini")))
                    {
                        logcal.Info("Forced calibration: User started calibration, but no calibration.ini was found. Calibration aborted?");
                        NotifyCalibration(forceCalibration);
                    }
                }

                // user pressed "cancel", this only show up during startup -> exit
                else if (orderToCalibrateBox.SelectedAction == (int)ActionType.Exit)
                {
                    // Without forced calibration, cancelling just returns and the application
                    // keeps running.
                    if (forceCalibration) // should we abort the application or continue
                    {
                        logcal.Info("Forced calibration: Closing software because of user abort");
                        Close();
                    }
                }
            }
            else
            {
                logcal.Info("Forced calibration: GUI not enabled");
            }
        }

        #region events of dentalprojecteditor
        public void OnProjectOptionsButtonMouseDown(object sender, EventArgs e)
        {
            defaultShowHide(this.FlatToolMenuProjectOptions, this.ButtonProjectOptions);
        }

        public void OnScannerOptionsButtonMouseDown(object sender, EventArgs e)
        {
            defaultShowHide(this.FlatToolMenuScannerOptions, this.ButtonScannerOptions);
        }

        public void OnApplicationOptionsButtonMouseDown(object sender, EventArgs e)
        {
            // Removing activation codes is allowed when Flexera licensing is off, or when no case
            // is open.
            MenuItemRemoveActivationCodes.Enabled = !RuntimeSettings.Instance.UseFlexeraLicensing
                                                || !Measurement.ProjectDefined
                                                || this.m_projectModel == null;

            var addActivationCodeEnabled = true;
            string flexeraIdVisible;
            if (RuntimeSettings.Instance.UseFlexeraLicensing &&
                DeviceInfo.Current.FlexeraActivationIds.TryGetValue(FlexeraHelpers.TranslationKey(FlexeraHelpers.FlexeraActivationIdType.Visible), out flexeraIdVisible))
            {
                // With Flexera licensing, a code can only be added while no visible activation ID
                // is stored yet; an empty string counts as none.
                addActivationCodeEnabled = string.IsNullOrEmpty(flexeraIdVisible);
            }
            MenuItemAddActivationCode.Enabled = addActivationCodeEnabled;

            defaultShowHide(this.FlatToolMenuApplicationOptions, this.ButtonApplicationOptions);
        }

        public void OnRenderOptionsButtonMouseDown(object sender, EventArgs e)
        {
            defaultShowHide(this.FlatToolMenuRenderOptions, this.ButtonRenderOptions);
        }
       
        private void ActivateUserInterface(bool enabled)
        {
            // Status updates are skipped while the UI is disabled; see SkipDoStatusUpdate for why
            // late queued messages must not touch the case.
            this.SkipDoStatusUpdate = !enabled;

            BlockTabChange = !enabled;
            this.SideBarPanel.Enabled = enabled;
            this.ActionsPanel.Enabled = enabled;

            this.EnableTabControl(enabled);
            this.ButtonTrashBin.Enabled = enabled;
            this.ViewerToolbar.Enabled = enabled;
        }

        public DentalProjectModel ShowProjectDefinitionDialog(DentalProjectModel project = null,
                                                        NewProjectBox.ProjectContextType context = NewProjectBox.ProjectContextType.New)
        {
            if (SO.ApplicationSettings.Properties.Settings.Default.EnableInteriorProjectorLogo
                && m_scannerUserInterface.SupportsState(CalviDex.ScannerUserInterface.State.CompanyLogo))
            {
                var logoFilePath = CustomerSelectableImagesContainer.Instance.ImagePath(CustomerSelectableImagesContainer.ImageType.InteriorProjectorCompanyLogo);
                // This throws rather than falling back when the logo is enabled but no image file
                // exists, so the dialog is never shown in that case.
                if (logoFilePath == null)
                    throw new System.IO.FileNotFoundException("File \"InteriorProjectorLogo.*\" not found in Resources\\Images\\Projections");

                var config = new CalviDex.ScannerUiStateConfig
                {
                    CompanyLogo = logoFilePath
                };
                m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.CompanyLogo, config);
            }

            // Reset has to run before the Enable calls and before the project is loaded into the
            // dialog, otherwise options from the previous case would remain selected.
            ProjectDefinitionDialog.Reset(); // sets all options to "not selected"

            ProjectDefinitionDialog.EnableMultiCase();
            if (!OemSettings.IsAG)
            {
                ProjectDefinitionDialog.EnableUniversal();
                ProjectDefinitionDialog.EnableOrthodontic();
            }
            ProjectDefinitionDialog.UpdateDueToSettingsChange();

            if (ProjectDefinitionDialog.SupportsTextureScanModeSelection)
            {
                var textureScanModes = DeviceInfo.Current.AvailableTextureScanModes();
                // Offering a texture choice only makes sense when more than one mode is available.
                ProjectDefinitionDialog.TextureScanModeAvailable = (textureScanModes.Count > 1);

                // These devices hide the texture selection unless their upgrade feature is
                // present, even when several modes are listed.
                if ((DeviceInfo.Current.IsSoMini && !DeviceInfo.Current.SoMiniComfortModeAvailable)
                    || (DeviceInfo.Current.IsCeramillMapFX && !DeviceInfo.Current.MapFxProUpgradeAvailable))
                {
                    ProjectDefinitionDialog.TextureScanModeAvailable = false;
                }

                ProjectDefinitionDialog.AvailableTextureScanModes = textureScanModes;
                ProjectDefinitionDialog.SelectedTextureScanMode = (project != null
                    ? project.DentalDefinition.TextureMode
                    : TextureScanModeExtension.GetDefault());
            }


            // HD SCANS
            ProjectDefinitionDialog.ShowHDScanModeSelection = ProjectDefinitionDialog.SupportsHDScanModeSelection(SensorProperties.Current);
            if (project != null)
            {
                // An existing case keeps its recorded binning: no binning means HD is on. An
                // unknown value throws instead of silently picking a mode.
                ProjectDefinitionDialog.SelectedHDScanMode = project.DentalDefinition.CameraBinningMode switch
                {
                    HighResCameraMode => HDScanMode.Enabled,
                    LowResCameraMode => HDScanMode.Disabled,
                    _ => throw new NotImplementedException("Unknown Camera Binning Mode!")
                };
            }
            else
            {
                // For a new case, HD is off only when the sensor supports binning and the setting
                // asks for binning; otherwise HD is on.
                ProjectDefinitionDialog.SelectedHDScanMode =
                            ((SensorProperties.Current.isBinningAvailable() &&
                            SO.ApplicationSettings.Properties.Settings.Default.CameraBinningType != CameraBinningTypes.HighResolution) ?
                            HDScanMode.Disabled : HDScanMode.Enabled);
            }

            ProjectDefinitionDialog.ShowCameraScanModeSelection = (SensorProperties.Current.getCameraInfo().Length > 1);
            // A single-camera sensor is always forced to PRIMARY_ONLY, whatever the case or the
            // default settings say.
            if (SensorProperties.Current.getCameraInfo().Length > 1)
            {
                ProjectDefinitionDialog.SetSelectedCameraScanMode((project != null
                    ? project.DentalDefinition.CameraMode
                    : SO.ApplicationSettings.Properties.Settings.Default.DefaultCameraScanType.AsCameraScanMode()));
            }
            else
            {
                ProjectDefinitionDialog.SetSelectedCameraScanMode(CameraScanMode.PRIMARY_ONLY);
            }



            // Loading the existing case has to come after all the defaults above so that its
            // values override them.
            if (project != null)
                FlatGUIActivityInterfacer.SetDentalProject(project, ProjectDefinitionDialog);

            ProjectDefinitionDialog.ProjectContext = context;

            Tools.Monitoring.add(Tools.Monitoring.ProjectEvent.DialogShow, (project == null ? "empty" : project.OriginalProjectDirectory.Path));

            // wait for user action
            ProjectDefinitionDialog.ShowModal(this);
            Tools.Monitoring.add(Tools.Monitoring.ProjectEvent.DialogClosed, ((ActionType)ProjectDefinitionDialog.SelectedAction).ToString());

            if (ProjectDefinitionDialog.SelectedAction == (int)ActionType.Exit)
            {
                // The monitoring log is cleared only when a new case is abandoned; cancelling an
                // edit keeps the log of the existing case.
                if(project == null)
                {
                    Tools.Monitoring.clearLog();
                }                
                return null;
            }

            // user created a project or wants to edit it

            // check if we want to remove all images
            if (ProjectDefinitionDialog.JobType == DentalJobType.Arch)
            {
                // For an arch job, the 16 upper and 16 lower tooth entries are reset, so no
                // per-tooth selection is carried into the case.
                for (int i = 0; i < 16; ++i)
                {
                    ProjectDefinitionDialog.get_UpperTooth(i).Reset();
                    ProjectDefinitionDialog.get_LowerTooth(i).Reset();
                }
            }


            // An edited case keeps its original folder; a new one goes under the repository path,
            // named by the trimmed ID with invalid path characters removed.
            FolderPath projectPath = (project != null)
                ? project.OriginalProjectDirectory
                : new FolderPath(global::System.IO.Path.Combine(SO.ApplicationSettings.Properties.Settings.Default.ProjectRepositoryExtendedPath.FullName,
                                 FolderPath.RemoveInvalidPathCharacters(ProjectDefinitionDialog.ID.Trim())));


            var projectId = ProjectDefinitionDialog.ID;

            // With names in the path, a new case uses the ID combined with the patient name as
            // both ID and folder name. This name does not pass through RemoveInvalidPathCharacters
            // here.
            if (SO.ApplicationSettings.Properties.Settings.Default.EnableNameInProjectPath && project == null)
            {
                projectId = ProjectDefinitionDialog.projectIdWithPatientName();
                projectPath = new FolderPath(global::System.IO.Path.Combine(SO.ApplicationSettings.Properties.Settings.Default.ProjectRepositoryExtendedPath.FullName, projectId));
            }

            // Creating the folder is idempotent; an edited case whose folder was deleted gets it
            // recreated.
            if (!projectPath.FolderExists())
                System.IO.Directory.CreateDirectory(projectPath.Path);

            var projectModel = new DentalProjectModel(projectId,
                                                      ProjectDefinitionDialog.Notes,
                                                      projectPath,
                                                      ProjectDefinitionDialog.GetDentalDefinition(),
                                                      (project != null) ? project.Provider : DentalProjectProvider.Proprietary);


            string sensorId = null;
            if (m_scanner != null && m_scanner.GetEEPROMSensorID() != null)
            {
                sensorId = m_scanner.GetEEPROMSensorID().ToString();
            }
            if (project != null)
            {
                // The movement-marker setting is not part of the dialog, so it is copied from the
                // old definition, or it would be lost on edit.
                projectModel.DentalDefinition.MovementMarkerScan = project.DentalDefinition.MovementMarkerScan;
            }
            projectModel.SensorId = sensorId;

            projectModel.Dentist = ProjectDefinitionDialog.DentistName;
            projectModel.Patient = ProjectDefinitionDialog.ProjectName;

            return projectModel;

        }
        private void SuspendDoStatusUpdate()
        {
            // This is a counter, not a flag, so nested suspend and resume calls have to be
            // balanced.
            m_doStatusUpdateIsToBePerformed--;
        }

        private void ResumeDoStatusUpdate()
        {
            m_doStatusUpdateIsToBePerformed++;
        }
        #endregion
        private static void LoadDemoUnitOverlayIntoViewer(AxSO_3DVControl viewer)
        {
            int requiredWidth = 500;
            int requiredHeight = 500;

            if (!System.UriParser.IsKnownScheme("pack"))
            {
                System.Windows.Application app = new System.Windows.Application();
            }
            Uri uri = new Uri("pack://application:,,,/ActivityGUIElements;component/stempel_Demo_Unit.svg");

            var svgFile = System.Windows.Application.GetResourceStream(uri).Stream;

            SvgRenderer svgRenderer = new SvgRenderer();
            var size = new System.Drawing.Size(requiredWidth, requiredHeight);

            svgRenderer.LoadFromStream(svgFile);
            System.Drawing.Image result = svgRenderer.DrawImage(size);

            Color highlightColor = Customization.GetColorOrDefault("/CustomGuiSettings", "HighlightColor3", Color.Red);
            if (OemSettings.IsAG)
            {
                // The AG variant always uses this fixed colour and ignores the customised
                // HighlightColor3.
                highlightColor = Color.FromArgb(0x00, 0x3F, 0x80);
            }
            var colorMatrix = ColorUtils.ImageAttributesForRecoloring(highlightColor);
            // The SVG is first rendered at 500x500 and then redrawn through the recolouring
            // attributes, so the overlay always arrives as 500x500 ARGB with the highlight colour
            // applied.
            Bitmap scaledImage = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            Graphics gfx = Graphics.FromImage(scaledImage);
            gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            gfx.DrawImage(result, new System.Drawing.Rectangle(new Point(0, 0), size), 0, 0, size.Width, size.Height,
                          GraphicsUnit.Pixel, colorMatrix);

            var bmpRead = scaledImage.LockBits(new System.Drawing.Rectangle(0, 0, scaledImage.Width, scaledImage.Height),
                                               ImageLockMode.ReadOnly, scaledImage.PixelFormat);
            // The pointer handed to the viewer is the locked bitmap memory, so AddOverlayData must
            // run before UnlockBits; moving the unlock earlier would pass a pointer to memory that
            // may be moved.
            object tmp = VariantHelper.OcxInteropFromPointerMTSafe(bmpRead.Scan0);
            // IMPORTANT: assuming only "single scan images", the bitmaps used here should have the same origin as the scan image in the
            // 3D viewer, which in turn means the width and height that get passed on to the viewer should be the image size, even though
            // the overlay will actually be stretched and distorted as the viewer only takes paired parameters (one pixel width corresponds
            // to one viewer width unit) and binds the image to regular viewer width and height factors (0-1)
            if (OemSettings.IsAG)
            {
                // The AG variant passes different position, offset and absolute-offset arguments
                // from the default branch below, so the stamp lands elsewhere in the viewer.
                viewer.AddOverlayData(ref tmp, scaledImage.Width, scaledImage.Height, 1.0f, 1.0f, -1.0f, -1.0f, -60.0f, -120.0f);
            }
            else
            {
                viewer.AddOverlayData(ref tmp, scaledImage.Width, scaledImage.Height, 0.0f, 1.0f, 0.0f, -1.0f, 30.0f, -30.0f);
            }
            // Unlocking only after the viewer call keeps Scan0 valid for the whole transfer.
            scaledImage.UnlockBits(bmpRead);
        }

        private static void LoadOverlayIntoViewer(AxSO_3DVControl viewer, FilePath imagePath, Size? overlaySize,
                                                  float relPosX, float relPosY, float relOffsetX, float relOffsetY,
                                                  float absOffsetX, float absOffsetY)
        {
            var renderer = ImageRendererFactory.RendererForFullPath(imagePath);

            // Without an explicit size the renderer picks its own, and the viewer receives that
            // width and height unchanged.
            Image img = overlaySize.HasValue
                ? renderer.DrawImage(overlaySize.Value)
                : renderer.DrawImage();

            // Redrawing into a 32bpp ARGB bitmap gives the viewer a fixed pixel layout whatever
            // format the renderer returned, and Scan0 then points at 4 bytes per pixel.
            var bitmap = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
            Graphics gfx = Graphics.FromImage(bitmap);
            gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            gfx.DrawImage(img, new Rectangle(new Point(0, 0), img.Size), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);

            // Same rule as for the demo overlay: the locked Scan0 must stay valid until
            // AddOverlayData returns, so UnlockBits comes last.
            var bmpRead = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
            object tmp = VariantHelper.OcxInteropFromPointerMTSafe(bmpRead.Scan0);
            viewer.AddOverlayData(ref tmp, img.Width, img.Height, relPosX, relPosY, relOffsetX, relOffsetY, absOffsetX, absOffsetY);
            bitmap.UnlockBits(bmpRead);
        }
        #endregion
        public override Color BackColor => Color.White;



        public static TabListVm TabListVm { get; private set; }

        DebugTools DebugTools { get; set; }

        /// <summary>
        /// The debug tools hold WPF parts. A runtime without WPF (Mono) cannot load them: the program then
        /// goes on without them.
        /// </summary>
        private static DebugTools CreateDebugTools(Scanner scanner)
        {
            try
            {
                return NewDebugTools(scanner);
            }
            catch (TypeLoadException)
            {
                return null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DebugTools NewDebugTools(Scanner scanner) => new DebugTools(scanner);

        // we need this because this process (which is already running) can get some messages to change the project
        // the project changes will be send async, so there are some messages waiting in the windows message queue which arrive a little
        // bit late. At this time SOCARD was ejected, and the program calls a function which tries to access a projecttype, which isn't open
        // on the remote filestorage.
        private bool SkipDoStatusUpdate { get; set; }

        private string TitleSuffix
        {
            set
            {
                // A null suffix is ignored, so the suffix cannot be cleared through this setter.
                if (value == null)
                    return;

                myTitleSuffix = value;
                UpdateTitle();
            }
        }

        private void UpdateTitle()
        {
            string title = myApplicationName;
            if (myTitleSuffix != null)
            {
                title += myTitleSuffix;
            }
            this.Text = title;
        }

        private void UseExeptText()
        {
            serviceTrayNotifyIconContextMenuStripOpen.Text = s_resources.serviceTrayNotifyIconContextMenuStripOpen;
            serviceTrayNotifyIconContextMenuStripExit.Text = s_resources.EXIT;
        }

        private void HideInterface()
        {
            this.TopMost = false;
            this.MonitoredFormWindowState = FormWindowState.Minimized;
            this.ShowInTaskbar = false;
        }

        internal static void InterpretCommandLineArguments(ref bool isToTerminate)
        {
            log.Info("MainWindow::InterpretCommandLineArguments() [{0}] isToTerminate: [{1}]",
                     System.Environment.CommandLine, isToTerminate ? "yes" : "no");

            string[] commandLineArgs = System.Environment.GetCommandLineArgs();
            for (int i = 0; i < commandLineArgs.Length; i++)
            {
                log.Info("Command-line argument #{0}: {1}", i + 1, commandLineArgs[i]);
            }

            // Forwarding only happens when another instance is running. A project command then
            // ends this process after the case is handed over, while Standby only sets the flag
            // and lets startup continue.
            if (IsActivityAlreadyRunning())
            {
                switch (CliCommandDeterminator.recognizeCommandFromCommandLineArguments(commandLineArgs))
                {
                    case CliCommand.ExecuteSelnoTiaProject:
                        SendSelnoTiaProject(commandLineArgs);
                        isToTerminate = true;
                        break;
                    case CliCommand.ExecuteDentalProject:
                        SendDentalProject(commandLineArgs);
                        isToTerminate = true;
                        break;
                    case CliCommand.ExecuteFolderBasedProject:
                        SendProjectFolderProject(commandLineArgs);
                        isToTerminate = true;
                        break;
                    case CliCommand.ExecuteNorviZaProject:
                        SendNorviZaProject(commandLineArgs);
                        isToTerminate = true;
                        break;
                    case CliCommand.PerformStandby:
                        myIsBeginningInStandbyMode = true;
                        break;
                }
            }
        }

        private static bool SendDentalProject(string[] cmdLineArgs)
        {
            // The expected form is exe, file, and optionally a multi-case argument: 2 or 3
            // entries, with anything longer rejected below.
            if (cmdLineArgs.Length < 2)
                return false;

            FilePath projectFile = null;
            try
            {
                // An unparsable path throws inside FilePath, and that is treated the same as
                // having no file.
                projectFile = new FilePath(cmdLineArgs[1]);
            }
            catch (Exception)
            {
            }

            if (projectFile == null)
                return false;

            if (!projectFile.Extension.ToUpperInvariant().Equals(".DENTALPROJECT") || cmdLineArgs.Length > 3)
                return false;

            // The third argument is optional, but when present it must be a valid multi-case
            // argument or the whole command is rejected.
            string multiCaseArgument = cmdLineArgs.Length == 3 ? cmdLineArgs[2] : null;
            if (multiCaseArgument != null && !IsMultiCaseDentalProjectCommandLineArgument(multiCaseArgument))
                return false;

            // The path is inserted into the XML without escaping, so characters such as '&' or '<'
            // in it end up in the message as they are.
            return SendProjectOverStandbyInterfaceIfActivityIsAlreadyRunning(s_resources.DentalProjectType,
                string.Format("<DentalProject><DentalProjectAssignment><PathToProject>{0}</PathToProject><MultiDiePluginName>0</MultiDiePluginName></DentalProjectAssignment></DentalProject>",
                              MacroAssistant.ExpandPathText(projectFile.Path)));
        }

        private static bool SendNorviZaProject(string[] cmdLineArgs)
        {
            var assignment = NorviZaProjectAssignment.FromCommandLineArguments(cmdLineArgs);
            if (assignment == null)
                return false;

            return SendProjectOverStandbyInterfaceIfActivityIsAlreadyRunning(s_resources.NorviZaProjectType,
                string.Format("<NorviZaProject><NorviZaProjectAssignment><PathToProject>{0}</PathToProject><Title>{1}</Title>{2}",
                              MacroAssistant.ExpandPathText(assignment.PathToProject.Path),
                              assignment.Title,
                              string.Format("<PatientName>{0}</PatientName><PatientID>{1}</PatientID></NorviZaProjectAssignment></NorviZaProject>",
                                            assignment.PatientName, assignment.PatientID)));
        }

        private static bool SendSelnoTiaProject(string[] cmdLineArgs)
        {
            // The parsed assignment is also kept in a field, unlike the other Send methods.
            myStartupSelnoTiaProjectAssignment = SelnoTiaProjectAssignment.FromCommandLineArguments(cmdLineArgs);
            if (myStartupSelnoTiaProjectAssignment == null)
                return false;

            return SendProjectOverStandbyInterfaceIfActivityIsAlreadyRunning(s_resources.SelnoTiaProjectType,
                string.Format("<SelnoTiaProject><SelnoTiaProjectAssignment><PathToProject>{0}</PathToProject></SelnoTiaProjectAssignment></SelnoTiaProject>",
                              MacroAssistant.ExpandPathText(myStartupSelnoTiaProjectAssignment.PathToProject.Path)));
        }

        private static bool SendProjectFolderProject(string[] cmdLineArgs)
        {
            var assignment = ProjectFolderProjectAssignment.FromCommandLineArguments(cmdLineArgs);
            if (assignment == null)
                return false;

            return SendProjectOverStandbyInterfaceIfActivityIsAlreadyRunning("ProjectFolderProjectType",
                "<ProjectFolderProject><ProjectFolderProjectAssignment><PathToProject>" + MacroAssistant.ExpandPathText(assignment.PathToProject.Path)
                + "</PathToProject><PatientName>" + MacroAssistant.ExpandPathText(assignment.PatientName)
                + "</PatientName></ProjectFolderProjectAssignment></ProjectFolderProject>");
        }

        private static bool SendProjectOverStandbyInterfaceIfActivityIsAlreadyRunning(string projectType, string projectAssignment)
        {
            // This checks again on its own, because RestoreMaybeRunningOtherActivity calls it
            // directly.
            if (!IsActivityAlreadyRunning())
                return false;

            var sender = new SocketSender(soLogger.Current);
            var endPoint = new IPEndPoint(IPAddress.Parse(StandbyIpAddress), StandbyPort);
            log.Info("{0}{1}",
                     string.Format(SO.Resources.Properties.Texts.SendingProjectAssignmentOverStandbyInterface, projectType, StandbyIpAddress, StandbyPort),
                     projectAssignment);
            // Send returns nothing that is checked here, so true only means a send was attempted.
            sender.Send(endPoint, projectAssignment, new UTF8Encoding());
            return true;
        }

        private List<InitializationReport.OptionalComponentWarning> Connect(IList<string> availableThemes)
        {
            InitializationReport report = new InitializationReport();
            try
            {
                m_scanner = new ActivityControl.Scanner(false);
                report = m_scanner.InitializeAll(availableThemes);

                // A sensor ID that does not match the calibration folder only shows an error;
                // initialisation still continues.
                if (m_scanner != null && m_scanner.GetEEPROMSensorID() != null)
                {
                    SensorID calibrationSensorId = null;
                    if (!EEPROMSensorIdMatchesCalibrationFolder(m_scanner.GetEEPROMSensorID(), Tools.SystemSettings.Instance.CalibrationDirectory, ref calibrationSensorId))
                    {
                        string calibrationSensorIdText = "???";
                        if (calibrationSensorId != null)
                            calibrationSensorIdText = calibrationSensorId.ToString();

                        MessageBox.Show(string.Format(s_resources.SensorIdMismatchEepromCalibrationPath,
                                                      m_scanner.GetEEPROMSensorID().ToString(),
                                                      calibrationSensorIdText,
                                                      Tools.SystemSettings.Instance.CalibrationDirectory),
                                        s_resources.Scanner3D, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }

                // With the virtual scanner, a failed initialisation is tolerated. With real
                // hardware the process exits with code 0 after the message box, so later code can
                // assume the scanner initialised.
                if (report.State != InitializationReport.InitializationState.Success && !m_scanner.VirtualScannerEnabled)
                {
                    string message;
                    switch (report.State)
                    {
                        case InitializationReport.InitializationState.ScannerNotResponding:
                            if (report.InnerException is UsbBusSpeedTooLowException)
                                message = s_resources.UsbBusSpeedToLow;
                            else
                                message = s_resources.ScannerNotSwitchedOn;
                            break;
                        case InitializationReport.InitializationState.CalibrationInvalid:
                            message = s_resources.CheckCalibrationData;
                            break;
                        default:
                            message = s_resources.NoScannerFound;
                            break;
                    }
                    MessageBox.Show(message, s_resources.Scanner3D, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    System.Environment.Exit(0);
                }

                m_scannerUserInterface = new CalviDex.ScannerUserInterface(m_scanner);
                m_scanner.ProgressEvent += OnProgress;
                m_scanner.MeasurementStatusUpdated += ScannerMeasurementStatusUpdate;
                m_scanner.Scanning.OnShowSelectionBox += OnShowSelectionBox;

                if (!m_scanner.VirtualScannerEnabled)
                {
                    m_scanner.ProcessingManager.myChainFinishedEventHandler += (_, e) =>
                    {
                        var progressEvent = (ProcessingProgressEvent)e;
                        if (progressEvent.ChainState == ProcessingState.Finished)
                        {
                            logmat.Debug("ProcessingChain: {0} finished (State::Finished) ({1})", progressEvent.ChainName, progressEvent.ChainProgress);
                        }
                        Tools.Monitoring.add(Tools.Monitoring.ProjectEvent.ProcessingChain, progressEvent.ChainName + " " + progressEvent.ChainState);
                    };
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Exception while connecting to scanner");
                if (m_scanner != null)
                {
                    // On failure, the scanner and UI wrapper are dropped before rethrowing so
                    // later code does not use half-connected objects.
                    m_scannerUserInterface?.Dispose();
                    m_scannerUserInterface = null;
                    m_scanner = null;
                }
                throw;
            }

            if (m_scanner != null)
            {
                this.DebugTools = CreateDebugTools(m_scanner);

                if (m_scanner.Connected)
                {
                    m_scanner.AdjustBrightness(SO.ApplicationSettings.Properties.Settings.Default.PlasterType);
                    m_scanner.ResumeAccessDetermination();
                }

                DeviceInfo.Current.ActivatedFeatures = m_scanner.AvailableSoftwareFeatures;
                DentalScanOptions.InitializeScanOptions(DeviceInfo.Current, DeviceInfo.Current.ActivatedFeatures,
                    SO.ApplicationSettings.Properties.Settings.Default.OEM == SO.ApplicationSettings.Enumerations.OemTypes.TelviRen);

                if (!m_scanner.VirtualScannerEnabled)
                {
                    if ((DeviceInfo.Current.IsSoMini && DeviceInfo.Current.ActivatedFeatures.ComfortModeFeature)
                        || (DeviceInfo.Current.IsCeramillMapFX && DeviceInfo.Current.MapFxProUpgradeAvailable))
                    {
                        string featureName = DeviceInfo.Current.IsSoMini ? "SO mini comfort mode" : new MapFxProUpgrade().Name;
                        log.Info("Updating motor parameters for " + featureName + "!");
                        // The same "SO mini fast" parameter set is loaded for both upgrade paths,
                        // and it has to be loaded before SendMotorParameter sends it.
                        DeviceInfo.Current.UpdateMotorParameterSet(Tools.SystemSettings.Instance.CalibrationDirectory, "SO mini fast");
                        log.Info("SendMotorParameter() - if not okay: maybe the SO folder doesn't match the hardware?");
                        m_scanner.SendMotorParameter();
                        log.Debug("DONE.");
                    }
                }

                ToothNames.SetSystem(Tools.Settings.DentalNotation);
                ScanProcedure.Initialize(this, m_scanner);
                // The scanner shows each scanned point cloud in the window's viewer.
                m_scanner.SetViewer3DControl(Viewer3D);
            }

            try
            {
                // This runs even when m_scanner is null, because it is outside the null check
                // above. A failure here is downgraded to an optional-component warning.
                m_scanner.StartSensorMergeThread();
            }
            catch (Exception ex)
            {
                log.Error(ex, "Exception when initializing dual sensor merger. Data from the secondary camera will not be reduced.");
                report.Warnings.Add(InitializationReport.OptionalComponentWarning.DualSensorMerger);
            }

            return report.Warnings;
        }

        private static bool EEPROMSensorIdMatchesCalibrationFolder(EEPROMSensorID sensorIdFromEEPROM, string calibrationFolder,
                                                                   ref SensorID sensorIdFromCalibration)
        {
            sensorIdFromCalibration = null;

            // The calibration folder's own name must be exactly a sensor ID; a partial regex match
            // stores the ID but still returns false.
            string folderName = Path.GetFileName(FolderPath.RemoveDirectorySeparatorAtEnd(calibrationFolder));
            Match match = SensorID.Regex.Match(folderName);
            if (!match.Success)
                return false;

            sensorIdFromCalibration = new SensorID(match.Value);
            return match.Value.Equals(folderName) && sensorIdFromEEPROM.Equals((IxbeLix.SO_SensorID)sensorIdFromCalibration);
        }

        internal static bool RestoreMaybeRunningOtherActivity()
        {
            if (IsActivityAlreadyRunning())
            {
                // The project type itself is sent as the message, which the running instance
                // receives as a request to restore itself.
                SendProjectOverStandbyInterfaceIfActivityIsAlreadyRunning("DentalProjectType", "DentalProjectType");
                return true;
            }
            return false;
        }

        private void ShutDownActivity()
        {
            try
            {
                myIsClosing = true;
                // Errors while closing the project are swallowed so the process still exits.
                CloseProject(false);
            }
            catch (Exception)
            {
            }

            try
            {
                System.Environment.Exit(0);
            }
            catch (Exception)
            {
                // Exit code 1 is used only if exiting with 0 throws.
                System.Environment.Exit(1);
            }
        }

        public bool ViewIs2d
        {
            get { return m_viewIs2d; }
            set
            {
                m_viewIs2d = value;
                if (!value)
                {
                    // Switching back to 3D only affects active measurements; switching to 2D only
                    // stores the flag.
                    foreach (Measurement measurement in m_tabListVm.Measurements.Where(m => m.Active))
                    {
                        measurement.SwitchTo3dView();
                    }
                }
            }
        }

        public CalviDex.ScannerUserInterface ScannerUserInterface => m_scannerUserInterface;
    }
}
