using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Activity.ViewModels.Osw;
using DentInfoModul;
using Tools;
using TorneLin;
using Xunit;

namespace Activity.Tests.Main
{
    public class CombineMeshTests
    {
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// A crown on 14 on one stone model, the jaw scanned, and a transferred denture handed over with its point clouds
        /// (a project file's measurement of that type): on the denture's tab, Combine mesh with OK in its selection box
        /// (the jaw chosen) meshes the denture and starts the operation's registration of the denture onto the jaw.
        /// Before, OK only built the operation, and its registration looked for the denture's mesh, never made.
        /// </summary>
        [Fact]
        public void CombineMeshsOkOnATransferredDentureStartsItsRegistration()
        {
            var scanner = VirtualScanner.Scanner;
            VirtualScanner.Enable();
            ActivityRegKey.InitClass(false, false);
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            // as the program's start does
            if (MultiViewRegistration.RegistrationTask.SceneLockObject == null)
                MultiViewRegistration.Library.InitializeLibrary();
            object previousInstance = typeof(MainWindow).GetField("ourInstance", Members).GetValue(null);
            MainWindow window = StartTests.WindowByItsConstructorSteps();
            object Field(string name) => typeof(MainWindow).GetField(name, Members).GetValue(window);
            MultiViewRegistration.RegistrationTask registration = null;
            bool waitsForPoints = false;
            string dentureMesh = null;
            var pressOk = new System.Windows.Forms.Timer { Interval = 200 };
            try
            {
                // the project as it is opened: its status shown once its tabs are there
                typeof(MainWindow).GetMethod("SuspendDoStatusUpdate", Members).Invoke(window, null);
                ScanTabTests.WindowWithAProject(ScanModeTypes.OneJaw, definition =>
                {
                    var tooth = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
                    definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
                }, out List<TabVm> tabs, window);
                var list = (TabListVm)Field("m_tabListVm");
                var project = (DentalProjectModel)Field("m_projectModel");
                string Scan(string name)
                {
                    string file = Path.Combine(project.ProjectDirectory.Path, Measurement.ProjectName + name + "_#A000000000000_Global_w45h90_0.PCM");
                    Scanner.ScanWorkflowFactoryTests.WavyScan().Write(file);
                    return file;
                }
                // the jaw scanned (its scan in the view, as the scan leaves it) and meshed (Finish > Matching)
                tabs[0].SetSelected(true);
                Measurement jaw = tabs[0].Measurement;
                Measurement.Viewer3D.ImportScan(Scan("-upperjaw"), 0, false);
                jaw.ScanState = ScanState.Finished;
                var meshing = MeasurementProcessor.CreateMesh(new List<Measurement> { jaw });
                while (!meshing.Wait(100))
                    System.Windows.Forms.Application.DoEvents();
                // the denture as a project file's measurement of that type is loaded
                var denture = new DentDefineMeasurement(Measurement.ProjectName + "-transferreddenture", "Transferred denture", null, project, scanner)
                {
                    MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.TransferredDenture),
                    ScanState = ScanState.Finished
                };
                Scan("-transferreddenture");
                denture.RefreshStatusInfoObject(project.ProjectDirectory);
                dentureMesh = denture.MeshFileName;
                var dentureTab = new TabVm(denture);
                list.AddTabVm(dentureTab);
                dentureTab.SetSelected(true);
                typeof(MainWindow).GetMethod("ResumeDoStatusUpdate", Members).Invoke(window, null);
                pressOk.Tick += (s, e) => System.Windows.Forms.Application.OpenForms.OfType<FlatGUIFramework.CombineMeshSelectActionBox>().FirstOrDefault()?.CloseWithSelectedAction(ActivityControl.Actions.ActionType.Ok);
                pressOk.Start();

                typeof(MainWindow).GetMethod("OnCombineMeshClicked", Members).Invoke(window, new object[] { null, EventArgs.Empty });
                // the window's thread goes on, and runs the dispatcher's queue on which the registration calls back
                var until = DateTime.Now.AddMinutes(1);
                while (!waitsForPoints && DateTime.Now < until)
                {
                    System.Windows.Forms.Application.DoEvents();
                    var frame = new System.Windows.Threading.DispatcherFrame();
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => frame.Continue = false));
                    System.Windows.Threading.Dispatcher.PushFrame(frame);
                    object operation = Field("m_combineMeshOperation");
                    registration = (MultiViewRegistration.RegistrationTask)operation?.GetType().GetField("m_registrationTask", Members).GetValue(operation);
                    waitsForPoints = registration != null && registration.CurrentItemIndex == registration.NumberOfWorkflowItems - 1;
                }
            }
            finally
            {
                pressOk.Dispose();
                (Field("m_combineMeshOperation") as CombineMeshOperation)?.Abort();
                Measurement.StatusUpdateRequested -= (Action)Delegate.CreateDelegate(typeof(Action), window, "DoStatusUpdate");
                window.Dispose();
                typeof(MainWindow).GetField("ourInstance", Members).SetValue(null, previousInstance);
            }

            // the registration waits in its manual step (points picked on the jaw and on the denture)
            Assert.IsType<MultiViewRegistration.MultiDieRegistrationTask>(registration);
            Assert.True(waitsForPoints);
            Assert.True(File.Exists(dentureMesh));
        }
    }
}
