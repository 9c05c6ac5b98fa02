using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Xunit;
using UserSettings = SO.ApplicationSettings.Properties.Settings;

namespace Activity.Tests.Main
{
    public class StartTests
    {
        /// <summary>
        /// The start lets only one copy run: while one holds the single-instance lock, a second
        /// start does not get it (and hands its command line over instead).
        /// </summary>
        [Fact]
        public void SecondStartDoesNotGetTheSingleInstanceLock()
        {
            Assert.True(SingleInstance.tryAcquire());
            try
            {
                bool secondStartAcquired = true;
                var secondStart = new Thread(() => secondStartAcquired = SingleInstance.tryAcquire());
                secondStart.Start();
                secondStart.Join();
                Assert.False(secondStartAcquired);
            }
            finally
            {
                SingleInstance.m_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The first copy (holding the single-instance lock) keeps a dental project on its command line for its
        /// own window to open, instead of handing it over.
        /// </summary>
        [Fact]
        public void FirstCopyKeepsTheDentalProjectOnItsCommandLine()
        {
            Assert.True(SingleInstance.tryAcquire());
            try
            {
                string project = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Case9.dentalproject");
                bool isToTerminate = false;
                MainWindow.InterpretCommandLineArguments(new[] { "Activity.exe", project }, ref isToTerminate);

                var kept = (BelvoVex.FilePath)typeof(MainWindow).GetField("myStartupDentalProjectFile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Equal(project, kept.Path);
            }
            finally
            {
                SingleInstance.m_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Under Mono the window's Load comes again each time its handle is made anew (as standby's
        /// ShowInTaskbar does); its work runs once: the standby socket is not opened a second time.
        /// </summary>
        [Fact]
        public void WindowLoadWorkRunsOnceWhenLoadComesAgain()
        {
            int port = Automation.AutomationTests.FreeLoopbackPort();
            // A start without arguments, with standby on.
            const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(MainWindow).GetField("myStartupDentalProjectFile", Static).SetValue(null, null);
            typeof(MainWindow).GetField("myStartupSelnoTiaProjectAssignment", Static).SetValue(null, null);
            typeof(MainWindow).GetField("myIsBeginningInStandbyMode", Static).SetValue(null, false);
            bool wasStandbyEnabled = UserSettings.Default.EnableStandby;
            uint previousPort = Tools.Settings.StandbyPort;
            UserSettings.Default.EnableStandby = true;
            Tools.Settings.StandbyIP_Address = "127.0.0.1";
            Tools.Settings.StandbyPort = (uint)port;

            // The window's own steps are not needed for its Load work (the constructor connects the scanner).
            var window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            var onLoad = typeof(MainWindow).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null);
            var communicator = typeof(MainWindow).GetField("myProjectCommunicator", BindingFlags.NonPublic | BindingFlags.Instance);
            object first = null;
            try
            {
                onLoad.Invoke(window, new object[] { window, EventArgs.Empty });
                first = communicator.GetValue(window);
                onLoad.Invoke(window, new object[] { window, EventArgs.Empty });

                Assert.NotNull(first);
                Assert.Same(first, communicator.GetValue(window));
            }
            finally
            {
                (communicator.GetValue(window) as IDisposable)?.Dispose();
                if (first != communicator.GetValue(window))
                    (first as IDisposable)?.Dispose();
                UserSettings.Default.EnableStandby = wasStandbyEnabled;
                Tools.Settings.StandbyPort = previousPort;
            }
        }

        /// <summary>
        /// The window, built by its constructor's steps (the scanner it connects is the test's: the licence check
        /// refuses a real start here), and loaded without a project, leaves the buttons that need one disabled.
        /// </summary>
        [Fact]
        public void WindowStartedWithoutAProjectDisablesTheProjectButtons()
        {
            const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            object previousInstance = typeof(MainWindow).GetField("ourInstance", Members).GetValue(null);
            MainWindow window = WindowByItsConstructorSteps();
            object Member(string name) => (object)typeof(MainWindow).GetField(name, Members)?.GetValue(window) ?? typeof(MainWindow).GetProperty(name, Members).GetValue(window);
            try
            {
                // lays out and shows the window, which loads it
                window.ApplyCustomGUI(SO.ScannerInfo.DeviceInfo.Current);

                foreach (var button in new[] { "ButtonRescanMode", "ButtonPerformRescanSequence", "ButtonPerform360DegreeRescan", "ButtonInvertMesh", "ButtonAdditionalScans", "ButtonAddScan" })
                {
                    Assert.False(((System.Windows.Forms.Control)Member(button)).Enabled, button);
                }
            }
            finally
            {
                Measurement.StatusUpdateRequested -= (Action)Delegate.CreateDelegate(typeof(Action), window, "DoStatusUpdate");
                window.Dispose();
                typeof(MainWindow).GetField("ourInstance", Members).SetValue(null, previousInstance);
            }
        }

        /// <summary>
        /// Started with -beginstandby, the window goes into standby on its own thread's idle only: under Mono, Idle
        /// comes from every thread's loop (the splash screen's too), and InvokeRequired is false until the handle is made.
        /// </summary>
        [Fact]
        public void BeginStandbyGoesIntoStandbyOnTheWindowsOwnThreadOnly()
        {
            const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            int port = Automation.AutomationTests.FreeLoopbackPort();
            bool wasStandbyEnabled = UserSettings.Default.EnableStandby;
            uint previousPort = Tools.Settings.StandbyPort;
            object previousInstance = typeof(MainWindow).GetField("ourInstance", Members).GetValue(null);
            UserSettings.Default.EnableStandby = true;
            Tools.Settings.StandbyIP_Address = "127.0.0.1";
            Tools.Settings.StandbyPort = (uint)port;
            typeof(MainWindow).GetField("myIsBeginningInStandbyMode", Members).SetValue(null, true);
            MainWindow window = WindowByItsConstructorSteps();
            var idle = typeof(MainWindow).GetMethod("StandByOnceIdle", Members);
            try
            {
                // the window's Load, before its handle is made; then the splash screen's loop idles, then the window's
                typeof(MainWindow).GetMethod("OnLoad", Members, null, new[] { typeof(object), typeof(EventArgs) }, null).Invoke(window, new object[] { window, EventArgs.Empty });
                var splashScreen = new Thread(() => idle.Invoke(window, new object[] { null, EventArgs.Empty }));
                splashScreen.Start();
                splashScreen.Join();
                bool shownAfterTheSplashScreensIdle = window.ShowInTaskbar;
                idle.Invoke(window, new object[] { null, EventArgs.Empty });

                Assert.True(shownAfterTheSplashScreensIdle);
                Assert.False(window.ShowInTaskbar);
            }
            finally
            {
                typeof(MainWindow).GetField("myIsBeginningInStandbyMode", Members).SetValue(null, false);
                (typeof(MainWindow).GetField("myProjectCommunicator", Members).GetValue(window) as IDisposable)?.Dispose();
                Measurement.StatusUpdateRequested -= (Action)Delegate.CreateDelegate(typeof(Action), window, "DoStatusUpdate");
                window.Dispose();
                typeof(MainWindow).GetField("ourInstance", Members).SetValue(null, previousInstance);
                UserSettings.Default.EnableStandby = wasStandbyEnabled;
                Tools.Settings.StandbyPort = previousPort;
            }
        }

        /// <summary>
        /// An All-In project finished with the program left open (standby on): the window shows no project and its
        /// Finish button is disabled (before, the closed project's patient and Finish stayed, and Finish threw).
        /// </summary>
        [Fact]
        public void FinishWithTheProgramLeftOpenLeavesNoProjectShown()
        {
            const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            object previousInstance = typeof(MainWindow).GetField("ourInstance", Members).GetValue(null);
            bool wasStandbyEnabled = UserSettings.Default.EnableStandby;
            MainWindow window = WindowByItsConstructorSteps();
            object Member(string name) => (object)typeof(MainWindow).GetField(name, Members)?.GetValue(window) ?? typeof(MainWindow).GetProperty(name, Members).GetValue(window);
            try
            {
                window.ApplyCustomGUI(SO.ScannerInfo.DeviceInfo.Current);
                ScanTabTests.WindowWithAProject(Tools.ScanModeTypes.AllIn, definition => { }, out _, window);
                ((TorneLin.DentalProjectModel)Member("m_projectModel")).Patient = "allin8";
                window.DoStatusUpdate();
                window.EnableSOFinalizeButton(true);
                UserSettings.Default.EnableStandby = true;

                window.OnNewScanWorkflowFinished();

                Assert.Equal("", ((System.Windows.Forms.Control)Member("PatientNameLabel")).Text);
                Assert.False(((System.Windows.Forms.Control)Member("ButtonFinalizeNew")).Enabled);
            }
            finally
            {
                UserSettings.Default.EnableStandby = wasStandbyEnabled;
                Measurement.StatusUpdateRequested -= (Action)Delegate.CreateDelegate(typeof(Action), window, "DoStatusUpdate");
                window.Dispose();
                typeof(MainWindow).GetField("ourInstance", Members).SetValue(null, previousInstance);
            }
        }

        /// <summary>
        /// An All-In project (the new workflow) made and closed by the window, then a One stone model project made:
        /// its tab panel takes the pointer (before, it stayed disabled from the All-In's close on).
        /// </summary>
        [Fact]
        public void AOneStoneModelProjectAfterAClosedAllInProjectHasItsTabsEnabled()
        {
            const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            object previousInstance = typeof(MainWindow).GetField("ourInstance", Members).GetValue(null);
            MainWindow window = WindowByItsConstructorSteps();
            object Call(string name, params object[] args) => typeof(MainWindow).GetMethod(name, Members).Invoke(window, args);
            TorneLin.DentalProjectModel Project(Tools.ScanModeTypes scanMode, params int[] stumps)
            {
                string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "i68-" + Guid.NewGuid().ToString("N"));
                System.IO.Directory.CreateDirectory(folder);
                var definition = new DentInfoModul.DentalDefinition { ProjectType = DentInfoModul.DentalJobType.Patient, ScanMode = scanMode };
                foreach (int iso in stumps)
                {
                    var tooth = new DentInfoModul.ToothInfo { IsoNumber = iso, Preparation = DentInfoModul.PreparationType.Stump, Reconstruction = DentInfoModul.ReconstructionType.AnatomicCrown };
                    (iso < 30 ? definition.Jaws.Upper : definition.Jaws.Lower).Teeth[tooth.Index] = tooth;
                }
                return new TorneLin.DentalProjectModel("2026-01-01-120000", "", new BelvoVex.FolderPath(folder), definition, TorneLin.DentalProjectProvider.SelnoTia);
            }
            // the All-In's scans, offered and never started, stay on the process-wide scanner's events after the close
            var scannerEvents = new[] { "ScannerBecameBusy", "ScanFinished" }.Select(name => typeof(SO.ScannerControl).GetField(name, Members)).ToArray();
            object[] scannerEventsBefore = scannerEvents.Select(field => field.GetValue(null)).ToArray();
            try
            {
                window.ApplyCustomGUI(SO.ScannerInfo.DeviceInfo.Current);
                Assert.True((bool)Call("StartProject", Project(Tools.ScanModeTypes.AllIn, 14, 44)));
                Call("CloseProject", false);
                Assert.True((bool)Call("StartProject", Project(Tools.ScanModeTypes.OneJaw, 14)));

                Assert.True(((System.Windows.Forms.Control)typeof(MainWindow).GetField("NewScanTabPanel", Members).GetValue(window)).Enabled);
            }
            finally
            {
                Call("CloseProject", false);
                Measurement.StatusUpdateRequested -= (Action)Delegate.CreateDelegate(typeof(Action), window, "DoStatusUpdate");
                // the new workflow's close hands the scanner's progress back to the window
                VirtualScanner.Scanner.ProgressEvent -= (Action<ActivityControl.ProgressUpdate>)Delegate.CreateDelegate(typeof(Action<ActivityControl.ProgressUpdate>), window, "OnProgress");
                for (int i = 0; i < scannerEvents.Length; i++)
                    scannerEvents[i].SetValue(null, scannerEventsBefore[i]);
                window.Dispose();
                typeof(MainWindow).GetField("ourInstance", Members).SetValue(null, previousInstance);
            }
        }

        /// <summary>
        /// The window built by its constructor's steps, without a project (the scanner it connects is the test's: the
        /// licence check refuses a real start here); it is the window's instance.
        /// </summary>
        internal static MainWindow WindowByItsConstructorSteps()
        {
            const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            var scanner = VirtualScanner.Scanner;
            ActivityGUIElements.FlatGUI.Customization.LoadCustomGuiSettings(new BelvoVex.FolderPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            typeof(MainWindow).GetField("myStartupDentalProjectFile", Members).SetValue(null, null);
            typeof(MainWindow).GetField("myStartupSelnoTiaProjectAssignment", Members).SetValue(null, null);
            var window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            object Member(string name, object value = null)
            {
                var field = typeof(MainWindow).GetField(name, Members);
                var property = typeof(MainWindow).GetProperty(name, Members);
                if (value != null)
                {
                    if (field != null) field.SetValue(window, value); else property.SetValue(window, value);
                }
                return field != null ? field.GetValue(window) : property.GetValue(window);
            }

            // the constructor's steps in its order: the field initializers it relies on, the form's constructor, its body
            Member("m_doStatusUpdateIsToBePerformed", 1);
            Member("ScanTabsContainer", new ActivityGUIElements.FlatGUI.FlatPanel());
            Member("ScanTabsContainerTitleLabel", new ActivityGUIElements.FlatGUI.FlatLabel());
            Member("ButtonScanTabsOptions", new ActivityGUIElements.FlatGUI.FlatImageButton());
            Member("ButtonOpenAddScanMenu", new FlatGUIFramework.FlatImageButtonLinked());
            typeof(System.Windows.Forms.Form).GetConstructor(Type.EmptyTypes).Invoke(window, null);
            Member("ourInstance", window);
            window.Load += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), window, "OnLoad");
            Member("m_actionQueue", new ActionQueue());
            Member("TabListVm", Member("m_tabListVm", new ViewModels.Osw.TabListVm()));
            Member("m_mvrDialogs", new System.Collections.Generic.List<MVRDialog>());
            Measurement.Viewer3D = (ActivityControl.Viewer3DControl)Member("Viewer3D", new ActivityControl.Viewer3DControl());
            Member("m_view2D", new DentInfoModul.View2D());
            foreach (var step in new[] { "customizeMainForm", "customize3DViewer", "customizeDialogBoxes", "customize2DPanel", "customizeProjectPanel",
                                         "customizeScanPanel", "customizeActionsPanel", "customizeViewerToolbar", "customizeWizardPanel" })
            {
                typeof(MainWindow).GetMethod(step, Members).Invoke(window, null);
            }
            Member("NewScanTabPanel", typeof(MainWindow).GetMethod("CreateWorkflowTabPanel", Members).Invoke(window, null));
            Member("InfoPanel", typeof(MainWindow).GetMethod("CreateInfoPanel", Members).Invoke(window, null));
            foreach (var step in new[] { "customizeSideBar", "customizeSideBarMenus", "customizeSideBarViewAndRotationButtons", "customizeInfoButtons", "customizeStatusLED",
                                         "layoutProjectPanel", "layoutScanPanel", "layoutSideBar", "layoutSideBarMenus", "layoutSideBarViewAndRotationButtons",
                                         "layoutActionsPanel", "layoutWizardPanel", "registerEvents" })
            {
                typeof(MainWindow).GetMethod(step, Members).Invoke(window, null);
            }
            var viewers = new Multi3DViewerRegistrationAdapter.Multi3DViewerControlProvider((ActivityControl.Viewer3DControl)Member("Viewer3D"));
            Member("m_multiViewControlProvider", viewers);
            Member("m_multiViewUIAdapter", new Multi3DViewerRegistrationAdapter.Multi3DViewerUIAdapter(viewers, (ActivityGUIElements.FlatGUI.IFlatProgressBar)Member("FlatProgress"),
                System.Windows.Threading.Dispatcher.CurrentDispatcher, false, false,
                (Multi3DViewerRegistrationAdapter.Multi3DViewerUIAdapter.ModifyUserHintHandler)Delegate.CreateDelegate(typeof(Multi3DViewerRegistrationAdapter.Multi3DViewerUIAdapter.ModifyUserHintHandler), window, "ModifyUserHintForMultiDiePlus")));
            Member("m_scanner", scanner);
            Member("m_scannerUserInterface", new CalviDex.ScannerUserInterface(scanner));
            return window;
        }

        /// <summary>
        /// At start the scanner's EEPROM sensor ID is checked against the calibration folder's name:
        /// the same ID matches, another one does not.
        /// </summary>
        [Fact]
        public void EepromSensorIdIsCheckedAgainstTheCalibrationFolder()
        {
            var check = typeof(MainWindow).GetMethod("EEPROMSensorIdMatchesCalibrationFolder", BindingFlags.NonPublic | BindingFlags.Static);
            var eepromId = new ActivityControl.EEPROMSensorID(new IxbeLix.SO_SensorID(2023302100451ul));
            object[] args = { eepromId, "/calibration/SO-2023302100451/", null };
            Assert.True((bool)check.Invoke(null, args));
            args = new object[] { eepromId, "/calibration/SO-2023302100452/", null };
            Assert.False((bool)check.Invoke(null, args));
        }
    }
}
