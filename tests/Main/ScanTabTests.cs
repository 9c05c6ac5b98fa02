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
            string folder = Path.Combine(Path.GetTempPath(), "scantab-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = ScanModeTypes.OneJaw };
            var tooth = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
            definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
            var project = new DentalProjectModel("2026-01-01-120000", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);
            Measurement.ProjectName = project.ProjectName;
            // the test plays the main window's part: it takes the measurements' status update requests
            Measurement.StatusUpdateRequested += StatusUpdate;
            var arches = DentalArch.CreateDentalArchesFrom(definition);
            WorkflowInstruction firstTab = new WorkflowGuide(arches, project).Instructions.First(i => i.Type == WorkflowInstruction.InstructionType.Measurement);

            Measurement measurement = MeasurementFactory.CreateMeasurement(project, arches, new List<Measurement>(), firstTab, false);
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
    }
}
