using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Activity.ViewModels.Osw;
using Activity.Workflow;
using BelvoVex;
using DentInfoModul;
using Tools;
using TorneLin;
using Xunit;
using static TorneLin.MeasurementDescription;

namespace Activity.Tests.Main
{
    public class HybridScanTests
    {
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        private static void StatusUpdate() { }

        /// <summary>
        /// A crown on 14 on a hybrid upper jaw (its model and its impression), through the window's own code
        /// (the tabs made by CreateTabVms from the workflow guide's steps, Continue by ProceedWithWorkflow): the
        /// project has the jaw's tab and the impression's; once the jaw is scanned, Continue goes to the
        /// impression's tab (not yet scanned); the hybrid step waits until the registration has put the
        /// impression's patch beside the jaw's scans, and then the jaw can be meshed with it.
        /// </summary>
        [Fact]
        public void AHybridJawsImpressionIsScannedInItsTabAndItsPatchEndsTheHybridStep()
        {
            Measurement.StatusUpdateRequested += StatusUpdate;
            MainWindow window = ScanTabTests.WindowWithAProject(ScanModeTypes.OneJaw, definition =>
            {
                var tooth = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
                definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
                definition.Jaws.Upper.PresentationMode = PresentationType.HybridScan;
            }, out List<TabVm> tabs);
            var viewer = new ActivityControl.Viewer3DControl();
            viewer.CreateControl();
            Measurement.Viewer3D = viewer;
            typeof(MainWindow).GetProperty("Viewer3D", Members).SetValue(window, viewer);
            var list = (TabListVm)typeof(MainWindow).GetField("m_tabListVm", Members).GetValue(window);
            WorkflowGuide guide = window.WorkflowGuide;
            var pcm = Scanner.ScanWorkflowFactoryTests.WavyScan();

            tabs[0].SetSelected(true);
            Measurement jaw = tabs[0].Measurement;
            var project = jaw.ProjectModel;
            string folder = project.ProjectDirectory.Path;
            pcm.Write(Path.Combine(folder, jaw.BaseFileName + "_#A000000000000_Global_w45h90_0.PCM"));
            jaw.ScanState = ScanState.Finished;
            jaw.RefreshStatusInfoObject(project.ProjectDirectory);
            guide.UpdateNextAction(list.Measurements);
            WorkflowGuide.ContinueActionType afterTheJaw = guide.ActionOnContinue;
            typeof(MainWindow).GetMethod("ProceedWithWorkflow", Members).Invoke(window, null);
            Measurement impression = tabs[1].Measurement;
            pcm.Write(Path.Combine(folder, impression.BaseFileName + "_#A000000000000_HybridScan_w45h90_0.PCM"));
            impression.ScanState = ScanState.Finished;
            impression.RefreshStatusInfoObject(project.ProjectDirectory);
            WorkflowInstruction beforeTheRegistration = guide.GetNextWorkflowInstruction(list.Measurements);
            // the registration's patch, as the hybrid scan names it after the jaw's mesh
            pcm.Write(Path.Combine(folder, Path.GetFileNameWithoutExtension(jaw.MeshFileName) + "-hybrid-patch_#A000000000000_HybridScan_w45h90_0.PCM"));
            impression.RefreshStatusInfoObject(project.ProjectDirectory);
            WorkflowInstruction afterTheRegistration = guide.GetNextWorkflowInstruction(list.Measurements);
            Measurement.StatusUpdateRequested -= StatusUpdate;

            Assert.Equal(new[] { MeasurementType.UpperJaw, MeasurementType.HybridScanUpperJaw }, tabs.Select(tab => tab.AssociatedMeasurementType).ToArray());
            Assert.Equal(WorkflowGuide.ContinueActionType.HybridProcessing, afterTheJaw);
            Assert.NotNull(impression);
            Assert.Equal(MeasurementType.HybridScanUpperJaw, impression.MeasurementCategory.Type);
            Assert.NotEqual(jaw.BaseFileName, impression.BaseFileName);
            Assert.Equal(WorkflowInstruction.InstructionType.Processing, beforeTheRegistration.Type);
            Assert.Equal(WorkflowInstruction.InstructionType.End, afterTheRegistration.Type);
            Assert.True(jaw.CreateMeshPossible);
        }
    }
}
