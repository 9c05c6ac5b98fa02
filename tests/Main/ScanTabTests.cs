using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Activity.ViewModels.Osw;
using Activity.Workflow;
using BelvoVex;
using DentInfoModul;
using PcmStorage;
using Tools;
using TorneLin;
using Xunit;

namespace Activity.Tests.Main
{
    public class ScanTabTests
    {
        private static void StatusUpdate() { }

        /// <summary>
        /// The measurement of the first scan tab of a patient project with a crown on tooth 14, in a folder of its own,
        /// made as the tab's creator makes it (workflow guide, measurement factory).
        /// </summary>
        private static Measurement FirstTabOfACrownProject()
        {
            string folder = Path.Combine(Path.GetTempPath(), "scantab-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = ScanModeTypes.OneJaw };
            var tooth = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
            definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
            var project = new DentalProjectModel("2026-01-01-120000", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);
            Measurement.ProjectName = project.ProjectName;
            var arches = DentalArch.CreateDentalArchesFrom(definition);
            WorkflowInstruction firstTab = new WorkflowGuide(arches, project).Instructions.First(i => i.Type == WorkflowInstruction.InstructionType.Measurement);
            return MeasurementFactory.CreateMeasurement(project, arches, new List<Measurement>(), firstTab, false);
        }

        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// The window with a project of crowns on 14 and 36 scanned as two stone models in occlusion, its
        /// tabs (upper jaw, lower jaw, vestibular) made by the window's own code, in a folder of its own.
        /// </summary>
        private static MainWindow WindowWithAnOcclusionProject(out List<TabVm> tabs)
        {
            return WindowWithAProject(ScanModeTypes.TwoJawsInOcclusion, definition =>
            {
                var upper = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
                definition.Jaws.Upper.Teeth[upper.Index] = upper;
                var lower = new ToothInfo { IsoNumber = 36, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
                definition.Jaws.Lower.Teeth[lower.Index] = lower;
            }, out tabs);
        }

        /// <summary>
        /// The window (its own steps only: the constructor connects the scanner and runs the licence check; or the
        /// window given) with a patient project of the scan mode, defined by define, its tabs made by the window's
        /// own code, in a folder of its own.
        /// </summary>
        internal static MainWindow WindowWithAProject(ScanModeTypes scanMode, Action<DentalDefinition> define, out List<TabVm> tabs, MainWindow window = null)
        {
            var scanner = VirtualScanner.Scanner;
            if (window == null)
            {
                window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
                GC.SuppressFinalize(window);
            }
            string folder = Path.Combine(Path.GetTempPath(), "scantab-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = scanMode };
            define(definition);
            var project = new DentalProjectModel("2026-01-01-120000", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);
            Measurement.ProjectName = project.ProjectName;
            var list = (TabListVm)typeof(MainWindow).GetField("m_tabListVm", Members).GetValue(window) ?? new TabListVm();
            void Set(string name, object value) => typeof(MainWindow).GetField(name, Members).SetValue(window, value);
            Set("m_projectModel", project);
            Set("m_dentalArches", DentalArch.CreateDentalArchesFrom(definition));
            Set("m_tabListVm", list);
            Set("m_scanner", scanner);
            Set("m_ArticulationState", TorneLin.Articulation.ArticulationState.NotStarted);
            typeof(MainWindow).GetProperty("TabListVm").SetValue(null, list);
            window.WorkflowGuide = new WorkflowGuide(DentalArch.CreateDentalArchesFrom(definition), project);
            tabs = (List<TabVm>)typeof(MainWindow).GetMethod("CreateTabVms", Members).Invoke(window, new object[] { window.WorkflowGuide.Instructions, null });
            tabs.ForEach(list.AddTabVm);
            return window;
        }

        /// <summary>
        /// Two stone models in occlusion: the lower jaw's tab gets the jaw's insert box (its text and target),
        /// not the blank one of a type without a case.
        /// </summary>
        [Fact]
        public void AJawsTabGetsTheJawsInsertBox()
        {
            Measurement.StatusUpdateRequested += StatusUpdate;
            MainWindow window = WindowWithAnOcclusionProject(out List<TabVm> tabs);
            tabs[1].SetSelected(true);
            var box = new ActivityControl.Actions.ActionEventArgs();
            typeof(MainWindow).GetMethod("ConfigureActionsArgsByMeasurementType", Members).Invoke(window, new object[] { box });
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.Equal(ActivityControl.Actions.Target.LowerJaw, box.ScanTarget);
            Assert.False(string.IsNullOrEmpty(box.Message));
        }

        /// <summary>
        /// Two stone models in occlusion: the vestibular tab's insert box is the vestibular scan's, whose
        /// scan is the bite scan; once the bite is scanned (which chooses the automatic articulation), the
        /// window offers Continue, and Continue proceeds with the articulation.
        /// </summary>
        [Fact]
        public void TheVestibularTabsBiteScanLeadsContinueToTheArticulation()
        {
            Measurement.StatusUpdateRequested += StatusUpdate;
            MainWindow window = WindowWithAnOcclusionProject(out List<TabVm> tabs);
            TabVm vestibular = tabs.Last();
            vestibular.SetSelected(true);
            var box = new ActivityControl.Actions.ActionEventArgs();
            typeof(MainWindow).GetMethod("ConfigureActionsArgsByMeasurementType", Members).Invoke(window, new object[] { box });
            // the bite scan chooses the automatic articulation (HandlePrepareNewScan)
            window.WorkflowGuide.ActionOnContinue = WorkflowGuide.ContinueActionType.SelectNextScanTab;
            var projectModel = (DentalProjectModel)typeof(MainWindow).GetField("m_projectModel", Members).GetValue(window);
            projectModel.Articulation.Mode = TorneLin.Articulation.ArticulationMode.Automatic;
            var continueButton = new ActivityGUIElements.FlatGUI.FlatImageButton { Enabled = false };
            typeof(MainWindow).GetField("ButtonContinue", Members).SetValue(window, continueButton);
            typeof(MainWindow).GetMethod("HandleArticulationMode", Members).Invoke(window, null);
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.True(vestibular.Measurement.MeasurementCategory.IsVestibular);
            Assert.Equal(ActivityControl.Actions.ActionType.ScanBite, box.Actions?.FirstOrDefault()?.Type);
            Assert.Equal(WorkflowGuide.ContinueActionType.ProceedWithArticulation, window.WorkflowGuide.ActionOnContinue);
            Assert.True(continueButton.Enabled);
        }

        /// <summary>
        /// A new-workflow step that asks the user in the window (the All-In registration): when it lets the
        /// user go on, the window's Continue button, the one the user presses, is enabled.
        /// </summary>
        [Fact]
        public void TheRegistrationOfANewWorkflowProjectEnablesTheWindowsContinue()
        {
            var window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            var continueButton = new ActivityGUIElements.FlatGUI.FlatImageButton { Enabled = false };
            typeof(MainWindow).GetField("ButtonContinue", Members).SetValue(window, continueButton);
            FieldInfo instance = typeof(MainWindow).GetField("ourInstance", Members);
            object before = instance.GetValue(null);
            instance.SetValue(null, window);
            var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            var registration = new SO.MVRViewUI(null, dispatcher, new SO.Camera());
            new MVRDialog(registration);

            registration.NextBtnEnabled = true;
            // the window runs the dispatcher's queue
            var frame = new System.Windows.Threading.DispatcherFrame();
            dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => frame.Continue = false));
            System.Windows.Threading.Dispatcher.PushFrame(frame);
            instance.SetValue(null, before);

            Assert.True(continueButton.Enabled);
        }

        /// <summary>
        /// The registration step's views, as the window joins them (its view provider puts them into the window's 3D
        /// view), take the pointer while the tab's state has the 3D view as every state's exit and a busy tab leave it.
        /// </summary>
        [Fact]
        public void TheRegistrationsViewsTakeThePointerWhileTheTabIsBusy()
        {
            var viewer3D = new ActivityControl.Viewer3DControl();
            var views = new Multi3DViewerRegistrationAdapter.Multi3DViewerControlProvider(viewer3D);
            viewer3D.disableAll();
            viewer3D.enable3DView(true);
            views.PrepareViewControls(2);

            Assert.True(views.AcquireViewControl(0).Enabled);
        }

        /// <summary>
        /// Two stone models in occlusion: the lower jaw's tab is chosen while the window still holds the upper
        /// jaw's measurement (it hears of the new one only after the tab's box has started the scan); the scan,
        /// started by the window for the lower jaw's measurement, leaves its point clouds under that
        /// measurement's name.
        /// </summary>
        [Fact]
        public void ATabsScanIsNamedAfterItsOwnMeasurement()
        {
            Measurement.StatusUpdateRequested += StatusUpdate;
            MainWindow window = WindowWithAnOcclusionProject(out List<TabVm> tabs);
            var scanner = VirtualScanner.Scanner;
            void Set(string name, object value)
            {
                FieldInfo field = typeof(MainWindow).GetField(name, Members);
                if (field != null) field.SetValue(window, value);
                else typeof(MainWindow).GetProperty(name, Members).SetValue(window, value);
            }
            var viewer = new ActivityControl.Viewer3DControl();
            viewer.CreateControl();
            scanner.SetViewer3DControl(viewer);
            Measurement.Viewer3D = viewer;
            Set("Viewer3D", viewer);
            Set("ourInstance", window);
            Set("m_scannerUserInterface", new CalviDex.ScannerUserInterface(scanner));
            Set("ButtonAbortWithDynamicVisibility", new ActivityGUIElements.FlatGUI.FlatImageButton());
            ScanProcedure.Initialize(window, scanner);
            tabs[0].SetSelected(true);
            typeof(MainWindow).GetMethod("OnCurrentMeasurementChanged", Members).Invoke(window, new object[] { tabs[0].Measurement });
            tabs[1].SetSelected(true);
            Measurement lower = tabs[1].Measurement;
            var pcm = Scanner.ScanWorkflowFactoryTests.WavyScan();
            foreach (Measurement m in new[] { tabs[0].Measurement, lower })
                foreach (string view in new[] { "Global_w45h210_0", "Global_w45h90_0", "Global_w45h330_0", "Global__0" })
                    pcm.Write(Path.Combine(VirtualScanner.BaseDirectory, m.BaseFileName.Substring(m.BaseFileName.IndexOf('-', 11) + 1) + "_" + view + ".PCM"));

            typeof(MainWindow).GetMethod("Start3DScan", Members).Invoke(window, new object[] { lower, ScanMethod.Global, ScanState.Finished });
            var until = DateTime.Now.AddMinutes(2);
            while (lower.ScanState != ScanState.Finished && DateTime.Now < until)
                System.Windows.Forms.Application.DoEvents();
            Measurement.StatusUpdateRequested -= StatusUpdate;

            string folder = lower.ProjectModel.ProjectDirectory.Path;
            Assert.NotEmpty(Directory.GetFiles(folder, lower.BaseFileName + "_#A*.PCM"));
            Assert.Empty(Directory.GetFiles(folder, tabs[0].Measurement.BaseFileName + "_#A*.PCM"));
        }

        /// <summary>
        /// A patient project with a crown on tooth 14: its first scan tab makes its measurement as the
        /// tab's creator does (workflow guide, measurement factory), and the measurement's global scan,
        /// as the main window starts it, leaves its point clouds in the project folder. (The window
        /// itself can't be built in a test: it connects the scanner and runs the licence check.)
        /// </summary>
        [Fact]
        public void FirstScanTabOfACrownProjectScansIntoTheProjectFolder()
        {
            var scanner = VirtualScanner.Scanner;
            VirtualScanner.Enable();
            // the settings keys as the start leaves them (other tests load the settings file again)
            ActivityRegKey.InitClass(false, false);
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            // as the main window hands the scanner its 3D view
            var viewer = new ActivityControl.Viewer3DControl();
            viewer.CreateControl();
            scanner.SetViewer3DControl(viewer);
            var pcm = new PcmFile(20, 20);
            for (int i = 0; i < 400; i++)
            {
                pcm.Xyz[3 * i] = i % 20;
                pcm.Xyz[3 * i + 1] = i / 20;
                pcm.Confidence[i] = 1;
            }
            pcm.Write(Path.Combine(VirtualScanner.BaseDirectory, "2026-01-01-120000-upperjaw_#A000000000000_Global__0.PCM"));
            // the test plays the main window's part: it takes the measurements' status update requests
            Measurement.StatusUpdateRequested += StatusUpdate;

            Measurement measurement = FirstTabOfACrownProject();
            DentalProjectModel project = measurement.ProjectModel;
            var scan = scanner.Scanning.TriggerGlobalScan(project.ProjectDirectory.Path + measurement.BaseFileName, measurement.ScanInfo,
                measurement.DentalArch, measurement.ProcessingChain, false);
            // the window's thread goes on (the scan shows its files in the view through it)
            while (!scan.Wait(100))
                System.Windows.Forms.Application.DoEvents();
            bool scanned = scan.Result;

            Measurement.StatusUpdateRequested -= StatusUpdate;
            Assert.True(scanned);
            Assert.NotEmpty(Directory.GetFiles(project.ProjectDirectory.Path, measurement.BaseFileName + "_#A*.PCM"));
        }

        /// <summary>
        /// The window's bow shows the crown on 14 in its preparation's colour after OK (the project's definition) and,
        /// once its tab is scanned, the tab's arch (its teeth on the tab's layer, as the scan sets them) in the same
        /// colour, not the white of a tooth without one.
        /// </summary>
        [Fact]
        public void AScannedCrownKeepsItsColourInTheBow()
        {
            ActivityGUIElements.FlatGUI.Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            Measurement.StatusUpdateRequested += StatusUpdate;
            Measurement measurement = FirstTabOfACrownProject();
            Measurement.StatusUpdateRequested -= StatusUpdate;
            using (var bow = new FlatGUIFramework.ToothBowPanel("ScanPanelToothBowPanel", null))
            {
                FlatGUIActivityInterfacer.UpdateToothBowPanelFromDentalDefinition(bow, measurement.ProjectModel.DentalDefinition);
                var afterOk = bow.UpperJawTeeth[4].BackColorNormal;
                measurement.DentalArch.GetSingleTooth(4).ScanLayer = measurement.ScanInfo.ScanLayer;
                FlatGUIActivityInterfacer.UpdateToothBowPanel(bow, measurement.DentalArch);

                Assert.NotEqual(ActivityGUIElements.ToothColorProvider.FallBackColor, afterOk);
                Assert.Equal(afterOk, bow.UpperJawTeeth[4].BackColorNormal);
            }
        }

        /// <summary>
        /// The tabs of a crown on 14 with the tooth pop-up's situ, gingiva and wax-up scans, an implant on 15 and an
        /// antagonist on 36, made and titled as the window makes them (its workflow, its tab view models, its tab
        /// buttons), each show a title: the layers' tabs had none (the titles knew them under other versions' names).
        /// </summary>
        [Fact]
        public void EveryTabOfALayeredProjectShowsItsTitle()
        {
            const BindingFlags members = BindingFlags.NonPublic | BindingFlags.Instance;
            ActivityGUIElements.FlatGUI.Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = ScanModeTypes.OneJaw };
            foreach (var tooth in new[] {
                new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown, Situ = true, Gingiva = true, Waxup = true },
                new ToothInfo { IsoNumber = 15, Preparation = PreparationType.Implant, Reconstruction = ReconstructionType.AnatomicCrown },
                new ToothInfo { IsoNumber = 36, Preparation = PreparationType.Antagonist } })
                (tooth.IsoNumber < 30 ? definition.Jaws.Upper : definition.Jaws.Lower).Teeth[tooth.Index] = tooth;
            var project = new DentalProjectModel("2026-01-01-120000", "", new FolderPath(Path.GetTempPath()), definition, DentalProjectProvider.SelnoTia);
            // Only the window's fields its tab code reads: the rest of the constructor connects the scanner.
            var window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            typeof(MainWindow).GetField("m_projectModel", members).SetValue(window, project);
            typeof(MainWindow).GetField("m_dentalArches", members).SetValue(window, DentalArch.CreateDentalArchesFrom(definition));
            typeof(MainWindow).GetMethod("InitializeWorkflow", members).Invoke(window, null);
            var tabs = (IEnumerable<ViewModels.Osw.TabVm>)typeof(MainWindow).GetMethod("CreateTabVms", members).Invoke(window, new object[] { window.WorkflowGuide.Instructions, null });
            var titles = tabs.ToDictionary(tab => tab.AssociatedMeasurementType,
                tab => ((Views.TabButton)typeof(MainWindow).GetMethod("CreateWorkflowButton", members).Invoke(window, new object[] { tab })).ButtonText);

            var resources = SO.Resources.ResourceManager.Instance;
            Assert.Equal(resources.MeasurementTitleGingivaOfUpperJaw, titles[MeasurementDescription.MeasurementType.GingivaOfUpperJaw]);
            Assert.Equal(resources.MeasurementTitleWaxupOfUpperJaw, titles[MeasurementDescription.MeasurementType.WaxupOfUpperJaw]);
            Assert.Equal(resources.MeasurementTitleAbutmentOfUpperJaw, titles[MeasurementDescription.MeasurementType.AbutmentOfUpperJaw]);
            Assert.All(titles, title => Assert.False(string.IsNullOrEmpty(title.Value), title.Key.ToString()));
        }

        /// <summary>
        /// A model surface in micrometres, 10 mm square, points 50 um apart; with the bump a gingiva mask stands 0.8 mm
        /// high on its middle.
        /// </summary>
        private static double ModelSurface(double x, double y, bool bump)
        {
            double r2 = ((x - 5000) * (x - 5000) + (y - 5000) * (y - 5000)) / (4000.0 * 4000.0);
            return 400 * Math.Sin(x / 700.0) * Math.Cos(y / 900.0) + (bump && r2 < 1 ? 800 * (1 - r2) * (1 - r2) : 0);
        }

        // The gingiva's points lie between the jaw's, as two scans' points do, within the jaw's area.
        private static PcmFile ModelScan(bool bump)
        {
            int n = bump ? 198 : 200, start = bump ? 50 : 0;
            var pcm = new PcmFile(n, n);
            for (int i = 0; i < n * n; i++)
            {
                pcm.Xyz[3 * i] = start + 50 * (i % n);
                pcm.Xyz[3 * i + 1] = start + 50 * (i / n);
                pcm.Xyz[3 * i + 2] = (float)ModelSurface(pcm.Xyz[3 * i], pcm.Xyz[3 * i + 1], bump);
                pcm.Confidence[i] = 1;
            }
            return pcm;
        }

        /// <summary>
        /// Finish's meshing of the tabs of a crown on 14 with the pop-up's gingiva scan, in the order of the tabs (the
        /// gingiva is scanned before its jaw), meshes the gingiva too: its reference is the upper jaw, and it waits for
        /// the jaw's mesh. The gingiva's mesh is in millimetres, on its scan's points, where they stand off the jaw: the jaw
        /// is subtracted, though no point of the gingiva's scan is one of the jaw's.
        /// </summary>
        [Fact]
        public void TheGingivaScannedBeforeItsJawIsMeshedOnItsPoints()
        {
            _ = VirtualScanner.Scanner;
            VirtualScanner.Enable();
            ActivityRegKey.InitClass(false, false);
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            var viewer = new ActivityControl.Viewer3DControl();
            viewer.CreateControl();
            Measurement.Viewer3D = viewer;
            Measurement.StatusUpdateRequested += StatusUpdate;
            string folder = Path.Combine(Path.GetTempPath(), "scantab-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = ScanModeTypes.OneJaw };
            var crown = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown, Gingiva = true };
            definition.Jaws.Upper.Teeth[crown.Index] = crown;
            var project = new DentalProjectModel("2026-01-01-120000", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);
            Measurement.ProjectName = project.ProjectName;
            var arches = DentalArch.CreateDentalArchesFrom(definition);
            // the window's tabs, made as its tab creator makes their measurements
            var tabs = new ViewModels.Osw.TabListVm();
            typeof(MainWindow).GetProperty("TabListVm").SetValue(null, tabs);
            var measurements = new List<Measurement>();
            foreach (var instruction in new WorkflowGuide(arches, project).Instructions.Where(i => i.Type == WorkflowInstruction.InstructionType.Measurement))
            {
                measurements.Add(MeasurementFactory.CreateMeasurement(project, arches, measurements, instruction, false));
                tabs.AddTabVm(new ViewModels.Osw.TabVm(measurements.Last()));
            }
            Measurement gingiva = measurements.First(), jaw = measurements.Single(m => m.MeasurementCategory.Type == MeasurementDescription.MeasurementType.UpperJaw);
            ModelScan(true).Write(Path.Combine(folder, gingiva.BaseFileName + "_#A000000000000_Gingiva_w45h90_0.PCM"));
            ModelScan(false).Write(Path.Combine(folder, jaw.BaseFileName + "_#A000000000000_Global_w45h90_0.PCM"));
            measurements.ForEach(m => m.RefreshStatusInfoObject(project.ProjectDirectory));

            var meshing = MeasurementProcessor.CreateMesh(tabs.Measurements);
            while (!meshing.Wait(100))
                System.Windows.Forms.Application.DoEvents();
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.True(gingiva.MeasurementCategory.IsGingiva);
            var (vertices, triangles, _) = new AlneVik.StlMeshFile(new FilePath(gingiva.MeshFileName)).getRawData();
            Assert.NotEmpty(triangles);
            for (int v = 0; v < vertices.Length; v += 3)
                Assert.InRange(vertices[v + 2] - ModelSurface(1000 * vertices[v], 1000 * vertices[v + 1], true) / 1000, -0.01, 0.01);
            Assert.Contains(Enumerable.Range(0, vertices.Length / 3), v => vertices[3 * v + 2] - ModelSurface(1000 * vertices[3 * v], 1000 * vertices[3 * v + 1], false) / 1000 > 0.4);
            for (int t = 0; t < triangles.Length; t += 3)
                Assert.Contains(new ArraySegment<int>(triangles, t, 3), v => vertices[3 * v + 2] - ModelSurface(1000 * vertices[3 * v], 1000 * vertices[3 * v + 1], false) / 1000 > 0.01);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The current tab's measurement removed while the project's other tab is hidden, so it was the only tab
        /// shown: no tab is current any more. Before, the next one was looked for past the only shown tab, and the
        /// removal threw.
        /// </summary>
        [Fact]
        public void RemovingTheOnlyShownTabLeavesNoneCurrent()
        {
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            Measurement.StatusUpdateRequested += StatusUpdate;
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = ScanModeTypes.OneJaw };
            var crown = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown, Gingiva = true };
            definition.Jaws.Upper.Teeth[crown.Index] = crown;
            var project = new DentalProjectModel("2026-01-01-120000", "", new FolderPath(Path.GetTempPath()), definition, DentalProjectProvider.SelnoTia);
            Measurement.ProjectName = project.ProjectName;
            var arches = DentalArch.CreateDentalArchesFrom(definition);
            var tabs = new TabListVm();
            var measurements = new List<Measurement>();
            foreach (var instruction in new WorkflowGuide(arches, project).Instructions.Where(i => i.Type == WorkflowInstruction.InstructionType.Measurement))
            {
                measurements.Add(MeasurementFactory.CreateMeasurement(project, arches, measurements, instruction, false));
                tabs.AddTabVm(new TabVm(measurements.Last()));
            }
            Measurement.StatusUpdateRequested -= StatusUpdate;
            tabs.HideTab(tabs.TabViewModels.Last());
            tabs.CurrentMeasurement = measurements.First();

            tabs.RemoveMeasurement(measurements.First());

            Assert.Equal(2, measurements.Count);
            Assert.Null(tabs.CurrentMeasurement);
        }

        /// <summary>
        /// An additional scan, as the window makes its measurement, is one the additional-scan checks
        /// hold: the scan procedure leaves it to the additional-scan handler (it is scanned once).
        /// </summary>
        [Fact]
        public void AnAdditionalScanIsAnAdditionalMeasurement()
        {
            Measurement.StatusUpdateRequested += StatusUpdate;
            var additional = new AdditionalScan(ScanModeTypes.AdditionalScan) { DisplayName = "Extra1" };
            var project = new DentalProjectModel("2026-01-01-120000", "", new FolderPath(Path.GetTempPath()), new DentalDefinition(), DentalProjectProvider.SelnoTia);

            Measurement measurement = additional.createAdditionalMeasurement(additional.MeasurementType, "2026-01-01-120000_Extra1", additional.DetermineScanStrategy(), project);
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.True(measurement.MeasurementCategory.IsAdditional);
            Assert.False(ScanProcedure.UseScanProcedure(measurement));
        }

        /// <summary>
        /// A multi-object additional scan (the Additional scans menu's Add multi-object scan) is presented in the
        /// tooth presentation box on its holder, whose slots the user picks, with its title and text; before, its
        /// target was one the box has no picture for, and the box threw.
        /// </summary>
        [Fact]
        public void AMultiObjectScanIsPresentedOnItsHolder()
        {
            const System.Reflection.BindingFlags members = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            ActivityGUIElements.FlatGUI.Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            var additional = new AdditionalScan(ScanModeTypes.MultiCaseCrossSection) { DisplayName = "Multi 1" };
            var args = new ActivityControl.Actions.ActionEventArgs { ScanTarget = additional.ScanTarget, Title = additional.DisplayName, Message = additional.DialogMessage };

            using (var box = FlatGUIFramework.GUIFactory.CreateToothPresentationBox())
            {
                box.SetArgs(args);

                Type type = typeof(FlatGUIFramework.ToothPresentationBox);
                Assert.Same(type.GetProperty("MultiDieControl", members).GetValue(box, null), type.GetProperty("ActiveContextControl", members).GetValue(box, null));
            }
        }

        /// <summary>
        /// The correction scan's measurement, as the window's correction scan makes it for the jaw's tab, is
        /// the correction the correction mode scans: the scan procedure leaves it alone (before, it took the
        /// tab too and started a second scan beside the correction's).
        /// </summary>
        [Fact]
        public void ACorrectionScanIsScannedByTheCorrectionModeOnly()
        {
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            Measurement.StatusUpdateRequested += StatusUpdate;
            Measurement jaw = FirstTabOfACrownProject();
            var tabs = new ViewModels.Osw.TabListVm { CurrentMeasurement = jaw };
            var correctionScan = new CorrectionScan(tabs, null, null, null, jaw.ProjectModel.ProjectDirectory);

            Measurement correction = correctionScan.createCorrectionMeasurement(jaw.ProjectModel);
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.True(correction.MeasurementCategory.IsCorrection);
            Assert.False(ScanProcedure.UseScanProcedure(correction));
        }

        /// <summary>
        /// The first scan tab's measurement of a crown project (as the tab's creator makes it), shown in
        /// the view as the window shows it, with a point cloud of its scan in the project folder.
        /// </summary>
        private static Measurement ScannedMeasurement(ActivityControl.Viewer3DControl viewer)
        {
            VirtualScanner.Enable();
            ActivityRegKey.InitClass(false, false);
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            Measurement.Viewer3D = viewer;
            // the window's tab list, which the measurement's state reads
            typeof(MainWindow).GetProperty("TabListVm").SetValue(null, new ViewModels.Osw.TabListVm());
            Measurement measurement = FirstTabOfACrownProject();
            Scanner.ScanWorkflowFactoryTests.WavyScan().Write(Path.Combine(measurement.ProjectModel.ProjectDirectory.Path, measurement.BaseFileName + "_#A000000000000_Tooth_w45h90_0.PCM"));
            // the view's status is the measurement's, as the window shares it
            measurement.StatusInfo = viewer.StatusInfo;
            viewer.StatusInfo.Name = measurement.BaseFileName;
            return measurement;
        }

        /// <summary>
        /// A measurement whose mesh the meshing has written under its mesh file name is meshed.
        /// </summary>
        [Fact]
        public void AMeasurementWithItsMeshWrittenIsMeshed()
        {
            var viewer = new ActivityControl.Viewer3DControl();
            Measurement.StatusUpdateRequested += StatusUpdate;
            Measurement measurement = ScannedMeasurement(viewer);
            File.WriteAllText(measurement.MeshFileName, "solid mesh\nendsolid mesh\n");

            measurement.RefreshStatusInfoObject(measurement.ProjectModel.ProjectDirectory);
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.Equal(State.MSH, measurement.State);
        }

        /// <summary>
        /// A measurement meshed after its scan, whose point clouds were only read since, is not offered meshing
        /// again: the mesh is newer than the scan's files (their last writes), whatever was read last.
        /// </summary>
        [Fact]
        public void AMeshedMeasurementWhosePointCloudsWereReadIsNotMeshedAgain()
        {
            var viewer = new ActivityControl.Viewer3DControl();
            Measurement.StatusUpdateRequested += StatusUpdate;
            Measurement measurement = ScannedMeasurement(viewer);
            string pcm = Directory.GetFiles(measurement.ProjectModel.ProjectDirectory.Path, "*.PCM").Single();
            File.WriteAllText(measurement.MeshFileName, "solid mesh\nendsolid mesh\n");
            File.SetLastWriteTimeUtc(pcm, File.GetLastWriteTimeUtc(measurement.MeshFileName).AddMinutes(-1));
            measurement.RefreshStatusInfoObject(measurement.ProjectModel.ProjectDirectory);
            // its scan shown with the mesh, and read after the meshing
            viewer.CreateControl();
            viewer.ImportScan(pcm, 0, false);
            File.SetLastAccessTimeUtc(pcm, File.GetLastAccessTimeUtc(measurement.MeshFileName).AddMinutes(1));

            bool meshingOffered = measurement.CreateMeshPossible;
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.False(meshingOffered);
        }

        /// <summary>
        /// A scan started without the antagonist alignment, which the user checks during the scan, keeps the
        /// jaw's tooth types when it ends (none were saved at its start to be put back).
        /// </summary>
        [Fact]
        public void AlignmentCheckedDuringTheScanKeepsTheToothTypes()
        {
            var viewer = new ActivityControl.Viewer3DControl();
            Measurement.StatusUpdateRequested += StatusUpdate;
            var measurement = (DentDefineMeasurement)ScannedMeasurement(viewer);
            var types = Enumerable.Range(0, 16).Select(i => measurement.DentalArch.GetSingleTooth(i).Type).ToList();

            measurement.IsMeasuring = true;
            measurement.AntagonistAlignmentChecked = true;
            measurement.IsMeasuring = false;
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.Equal(types, Enumerable.Range(0, 16).Select(i => measurement.DentalArch.GetSingleTooth(i).Type));
        }

        /// <summary>
        /// A jaw's tab takes no tooth positions from a finished situ scan of the same jaw: situ scans are not the
        /// normal case (before, the check asked the jaw itself whether it is a situ).
        /// </summary>
        [Fact]
        public void AJawTakesNoToothPositionsFromASituOfTheSameJaw()
        {
            var viewer = new ActivityControl.Viewer3DControl();
            Measurement.StatusUpdateRequested += StatusUpdate;
            Measurement jaw = ScannedMeasurement(viewer);
            var situ = new DentDefineMeasurement(Measurement.ProjectName + "-situ", "Situ", null, (DentalProjectModel)jaw.ProjectModel, VirtualScanner.Scanner, jaw.DentalArch.Clone())
            {
                MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.SituOfUpperJaw),
                ScanState = ScanState.Finished
            };
            situ.DentalArch.Scan2DPositionInfo = new View2DInfo(View2DInfo.Position3DOrigin.FROM_2D_BIT)
            {
                Positions3D = Enumerable.Range(0, 16).ToDictionary(i => i, i => new RaltaTor.Vector3D(i, 0, 0))
            };

            bool taken = jaw.TryToGetToothPositionsFromOtherMeasurements(new List<Measurement> { jaw, situ });
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.False(taken);
        }

        /// <summary>
        /// Deleting a measurement's mesh shows its scan's point clouds in the view again.
        /// </summary>
        [Fact]
        public void DeletingTheMeshShowsTheScansPointCloudsAgain()
        {
            var viewer = new ActivityControl.Viewer3DControl();
            viewer.CreateControl();
            Measurement.StatusUpdateRequested += StatusUpdate;
            Measurement measurement = ScannedMeasurement(viewer);
            File.WriteAllText(measurement.MeshFileName, "solid mesh\nendsolid mesh\n");
            measurement.RefreshStatusInfoObject(measurement.ProjectModel.ProjectDirectory);

            MeasurementStewart.DeleteMeshAndRestorePcms(viewer, measurement);
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.False(File.Exists(measurement.MeshFileName));
            Assert.Single(viewer.StatusInfo.GetPCMs());
        }

        /// <summary>
        /// A tab left for another keeps the point clouds its scan showed in the view: the view, cleared
        /// for the next tab, does not clear them, and the status update the next tab asks for before it
        /// loads the view (which reads whether each tab can be meshed) does not hand the left tab the
        /// cleared view's list (else the meshing of all tabs finds nothing to mesh for it, or the next
        /// tab's files).
        /// </summary>
        [Fact]
        public void ATabLeftKeepsItsScansPointClouds()
        {
            _ = VirtualScanner.Scanner; // the scanner the start makes (a tab left takes back its chain)
            var viewer = new ActivityControl.Viewer3DControl();
            viewer.CreateControl();
            Measurement.StatusUpdateRequested += StatusUpdate;
            Measurement measurement = ScannedMeasurement(viewer);
            // the window's status update reads whether each tab can be meshed
            Action statusUpdate = () => _ = measurement.CreateMeshPossible;
            Measurement.StatusUpdateRequested += statusUpdate;
            string pcm = Directory.GetFiles(measurement.ProjectModel.ProjectDirectory.Path, "*.PCM").Single();
            viewer.ImportScan(pcm, 0, false);

            // the window leaves the tab: it is made inactive, and the next one's Active asks for the status update
            measurement.Active = false;
            Measurement.RequestStatusUpdate();
            Measurement.StatusUpdateRequested -= statusUpdate;
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.Empty(viewer.StatusInfo.Objects);
            Assert.Equal(pcm, measurement.StatusInfo.GetPCMs().Single().Path);
        }
    }
}
