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
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            var window = (MainWindow)FormatterServices.GetUninitializedObject(typeof(MainWindow));
            GC.SuppressFinalize(window);
            string folder = Path.Combine(Path.GetTempPath(), "hybrid-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = ScanModeTypes.OneJaw };
            var tooth = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
            definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
            definition.Jaws.Upper.PresentationMode = PresentationType.HybridScan;
            var project = new DentalProjectModel("2026-01-01-120000", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);
            Measurement.ProjectName = project.ProjectName;
            var viewer = new ActivityControl.Viewer3DControl();
            viewer.CreateControl();
            Measurement.Viewer3D = viewer;
            var list = new TabListVm();
            void Set(string name, object value)
            {
                FieldInfo field = typeof(MainWindow).GetField(name, Members);
                if (field != null) field.SetValue(window, value);
                else typeof(MainWindow).GetProperty(name, Members).SetValue(window, value);
            }
            Set("m_projectModel", project);
            Set("m_dentalArches", DentalArch.CreateDentalArchesFrom(definition));
            Set("m_tabListVm", list);
            Set("Viewer3D", viewer);
            typeof(MainWindow).GetProperty("TabListVm").SetValue(null, list);
            WorkflowGuide guide = window.WorkflowGuide = new WorkflowGuide(DentalArch.CreateDentalArchesFrom(definition), project);
            var tabs = (List<TabVm>)typeof(MainWindow).GetMethod("CreateTabVms", Members).Invoke(window, new object[] { guide.Instructions, null });
            tabs.ForEach(list.AddTabVm);
            var pcm = Scanner.ScanWorkflowFactoryTests.WavyScan();

            tabs[0].SetSelected(true);
            Measurement jaw = tabs[0].Measurement;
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
