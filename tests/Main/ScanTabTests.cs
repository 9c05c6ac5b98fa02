using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
