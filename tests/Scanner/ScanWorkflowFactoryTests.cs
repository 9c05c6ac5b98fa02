/*
 * Drives the new-scan workflow end to end on the virtual scanner, with the test standing in for
 * the main window by handling the events of the workflow's user-interaction tabs. Each test puts a
 * scan file in the virtual scanner's base directory and a custom strategy file in the resources
 * folder. It builds a dental project in a fresh temporary folder, starts the workflow and waits on
 * a reset event or a task completion source that a tab or workflow event sets. The strategy file
 * is process-wide, so each test that writes it deletes it again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelvoVex;
using DentInfoModul;
using PcmStorage;
using SO;
using Tools;
using TorneLin;
using Xunit;

namespace Activity.Tests.Scanner
{
    public class ScanWorkflowFactoryTests
    {
        /// <summary>
        /// A new-scan-workflow project of one impression (upper jaw; the lower one without scan
        /// data) on the virtual scanner: the user starts the scan, approves it and finalizes; the
        /// graph scans, waits for the approval, meshes and saves the jaw's PLY file.
        /// </summary>
        /// <summary>A scan of 20 x 20 points 0.1 mm apart (in micrometres), a surface waving along x.</summary>
        internal static PcmFile WavyScan()
        {
            // A 20 x 20 grid gives 400 points, with index i at column i % 20 and row i / 20; for
            // example i = 21 is column 1, row 1.
            var pcm = new PcmFile(20, 20);
            for (int i = 0; i < 400; i++)
            {
                // The column times 100 micrometres gives x, so neighbours along x lie 0.1 mm
                // apart.
                pcm.Xyz[3 * i] = 100 * (i % 20);
                pcm.Xyz[3 * i + 1] = 100 * (i / 20);
                // Height depends only on the column and stays within plus or minus 100
                // micrometres; every point in one column shares the same z.
                pcm.Xyz[3 * i + 2] = 100 * (float)Math.Sin(0.5 * (i % 20));
                pcm.Confidence[i] = 1;
            }
            return pcm;
        }

        /// <summary>
        /// This test doubles as the main window: it records each step in order and approves as soon
        /// as user interaction starts.
        /// </summary>
        [Fact]
        public void AnImpressionOfOneJawIsScannedThenApprovedThenMeshedThenSaved()
        {
            // Reading the lazy scanner property connects and initializes the shared virtual
            // scanner on first use.
            var scanner = VirtualScanner.Scanner;
            // VirtualScanner.xml is rewritten because other tests replace it with their own.
            VirtualScanner.Enable();
            // Device info is rebuilt from the program's calibration folder, whatever an earlier
            // test loaded.
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            var pcm = WavyScan();
            // The file name holds UpperJaw and ImpressionScan, matching the jaw under test and the
            // strategy written below.
            pcm.Write(Path.Combine(VirtualScanner.BaseDirectory, "2026-01-01-120000_UpperJaw_#A000000000000_ImpressionScan__0.PCM"));
            string strategies = Path.Combine(ResourceDirectories.ResourcesDir.Path, "Strategy_custom.xml");
            // The strategy asks for one visible measurement at spin 0 and wedge 45.
            File.WriteAllText(strategies, "<Strategies><Strategy><Name>ImpressionScan</Name><MeasurementInstructions>[{\"spinAngle\":0,\"visibleToUser\":true,\"wedgeAngle\":45}]</MeasurementInstructions></Strategy></Strategies>");
            string folder = Path.Combine(Path.GetTempPath(), "nsw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The file cache goes inside the project folder, so the run leaves nothing in a shared
            // cache.
            SO.ApplicationSettings.Properties.Settings.Default.FileCachePath = new DirectoryInfo(Path.Combine(folder, "cache"));
            var definition = new DentalDefinition { ScanMode = ScanModeTypes.FullImpression };
            definition.Jaws.Upper.PresentationMode = PresentationType.Impression;
            // With no scan data for the lower jaw, the workflow offers a single tab, so Single
            // below finds exactly one; with two tabs it would throw.
            definition.Jaws.Lower.PresentationMode = PresentationType.NoScanData;
            var project = new DentalProjectModel("Case 9", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);

            var workflow = new NewScanWorkflow(project, null);
            // The test plays the main window's part: it answers the tab's events.
            var steps = new List<string>();
            var view = workflow.UserInteractionUserInterfaces.Single();
            // Returning true answers the offer to start, as the window's insert dialog would.
            view.BecamePossibleToStart += args => { steps.Add("insert dialog"); return true; };
            view.ScannerBecameBusy += () => { };
            view.ScannerBecameAvailable += () => { };
            view.GeometryRemoved += geometry => { };
            // Geometry type names are recorded too, so the step assertion filters out those
            // starting with Displayable.
            view.GeometryAdded += geometry => steps.Add(geometry.GetType().Name);
            view.MeasurementStateChanged += state => steps.Add(state.ToString());
            // Approval comes before finalizing, so the graph can go on from the approval wait to
            // meshing.
            view.UserInteractionStarted += () => { steps.Add("approve"); view.OnTabApproved(); workflow.FinalizeProject(); };
            workflow.FinalizeProjectRequested += () => { };
            var finished = new ManualResetEventSlim();
            workflow.NewScanWorkflowFinished += finished.Set;
            try
            {
                workflow.Start();
                // On timeout, the message lists the steps reached so far, which shows where the
                // workflow stopped.
                Assert.True(finished.Wait(60000), string.Join(", ", steps));
            }
            finally
            {
                // Deleting in finally keeps the custom strategy from reaching later tests even
                // when the wait fails.
                File.Delete(strategies);
            }

            Assert.True(File.Exists(Path.Combine(folder, "Case 9-upperjaw.stl")), string.Join(", ", steps));
            // The expected order is the offer, the scan, the approval, then the mesh; any other
            // recorded step fails the test.
            Assert.Equal(new[] { "insert dialog", "Scanned", "approve", "Meshed" }, steps.Where(step => !step.StartsWith("Displayable")));
            // an STL of the scan's grid triangulated, in millimetres: grid neighbours 100 micrometres apart lie 0.1 mm apart
            var (vertices, indices, _) = new AlneVik.StlMeshFile(new FilePath(Path.Combine(folder, "Case 9-upperjaw.stl"))).getRawData();
            // A 20 x 20 grid has 19 x 19 cells of two triangles each, so 722 triangles are
            // expected.
            Assert.Equal(19 * 19 * 2, indices.Length / 3);
            // The vector runs between the first two vertices of the first triangle.
            var edge = Enumerable.Range(0, 3).Select(axis => vertices[3 * indices[0] + axis] - vertices[3 * indices[1] + axis]);
            // Only an edge along y gives exactly 0.1 mm, because z stays constant there;
            // neighbours along x at columns 0 and 1 differ in z by 100 sin 0.5, about 48
            // micrometres, for a length of about 0.111 mm.
            Assert.Equal(0.1, Math.Sqrt(edge.Sum(e => e * e)), 4);
        }

        /// <summary>
        /// A Full impression project's workflow closed (disposed), then the next project's impression scanned: the
        /// closed project's tabs hear nothing of the scanner (its user input steps stayed on the scanner's events).
        /// </summary>
        [Fact]
        public void AClosedWorkflowsTabsHearNothingOfTheNextWorkflowsScan()
        {
            // The discard still forces the shared scanner to initialize before the workflows are
            // built.
            _ = VirtualScanner.Scanner;
            VirtualScanner.Enable();
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            WavyScan().Write(Path.Combine(VirtualScanner.BaseDirectory, "2026-01-01-120000_UpperJaw_#A000000000000_ImpressionScan__0.PCM"));
            string strategies = Path.Combine(ResourceDirectories.ResourcesDir.Path, "Strategy_custom.xml");
            File.WriteAllText(strategies, "<Strategies><Strategy><Name>ImpressionScan</Name><MeasurementInstructions>[{\"spinAngle\":0,\"visibleToUser\":true,\"wedgeAngle\":45}]</MeasurementInstructions></Strategy></Strategies>");
            // Each call builds a workflow over a new project in its own GUID-named temporary
            // folder; the lower jaw's presentation is chosen by the caller.
            NewScanWorkflow Workflow(string name, PresentationType lower)
            {
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "nsw-" + Guid.NewGuid().ToString("N"))).FullName;
                var definition = new DentalDefinition { ScanMode = ScanModeTypes.FullImpression };
                definition.Jaws.Upper.PresentationMode = PresentationType.Impression;
                definition.Jaws.Lower.PresentationMode = lower;
                return new NewScanWorkflow(new DentalProjectModel(name, "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia), null);
            }
            var heard = new List<string>();
            var closed = Workflow("Case 11", PresentationType.Impression);
            foreach (var view in closed.UserInteractionUserInterfaces)
            {
                // Any busy or available notice reaching the closed project's tabs lands in heard.
                view.ScannerBecameBusy += () => heard.Add(view.Name + " busy");
                view.ScannerBecameAvailable += () => heard.Add(view.Name + " available");
            }
            // The first workflow is disposed before the second one is even built.
            closed.Dispose();

            // A lower jaw without scan data leaves one tab for the Single call below.
            var next = Workflow("Case 12", PresentationType.NoScanData);
            var scanned = new ManualResetEventSlim();
            var tab = next.UserInteractionUserInterfaces.Single();
            // Every tab event gets a handler, as the main window would attach one.
            tab.BecamePossibleToStart += args => true;
            tab.ScannerBecameBusy += () => { };
            tab.ScannerBecameAvailable += () => { };
            tab.GeometryAdded += geometry => { };
            tab.GeometryRemoved += geometry => { };
            tab.UserInteractionStarted += () => { };
            // Only the Scanned state releases the wait; later states are ignored.
            tab.MeasurementStateChanged += state => { if (state.ToString() == "Scanned") scanned.Set(); };
            try
            {
                next.Start();
                Assert.True(scanned.Wait(60000));
            }
            finally
            {
                // The second workflow is disposed even when the wait times out.
                next.Dispose();
                File.Delete(strategies);
            }

            // An empty list means the disposed workflow's tabs heard nothing of the second scan.
            Assert.Empty(heard);
        }

        /// <summary>
        /// A Full impression with the upper jaw presented as an impression and the lower one as a model: the model
        /// jaw's scan, offered when the workflow starts, is shown in the tooth presentation box with the picture of
        /// its target (the box had none for it, and its look-up threw).
        /// </summary>
        [Fact]
        public void TheModelJawOfAFullImpressionIsShownInTheInsertBox()
        {
            _ = VirtualScanner.Scanner;
            VirtualScanner.Enable();
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            // The GUI customization is loaded from the Resources folder beside the test binaries
            // before a tooth presentation box is made.
            ActivityGUIElements.FlatGUI.Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            var definition = new DentalDefinition { ScanMode = ScanModeTypes.FullImpression };
            definition.Jaws.Upper.PresentationMode = PresentationType.Impression;
            // The lower jaw is a complete-jaw model, not an impression.
            definition.Jaws.Lower.PresentationMode = PresentationType.CompleteJaw;
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "nsw-" + Guid.NewGuid().ToString("N"))).FullName;
            var project = new DentalProjectModel("Case 10", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);
            var offered = new System.Threading.Tasks.TaskCompletionSource<ActivityControl.Actions.ActionEventArgs>();

            var workflow = new NewScanWorkflow(project, null);
            foreach (var view in workflow.UserInteractionUserInterfaces)
            {
                // TrySetResult keeps the first offer for the lower jaw and ignores any repeats;
                // returning false declines to start.
                view.BecamePossibleToStart += args => { if (view.JawType == JawType.LowerJaw) offered.TrySetResult(args); return false; };
                view.ScannerBecameBusy += () => { };
                view.ScannerBecameAvailable += () => { };
                view.GeometryAdded += geometry => { };
                view.MeasurementStateChanged += state => { };
            }
            workflow.Start();
            Assert.True(offered.Task.Wait(10000));
            // The box is disposed when the check ends.
            using (var box = FlatGUIFramework.GUIFactory.CreateToothPresentationBox())
            {
                box.SetArgs(offered.Task.Result);

                // The picture box is a non-public property, so it is reached by reflection.
                var picture = (System.Windows.Forms.PictureBox)typeof(FlatGUIFramework.ToothPresentationBox)
                    .GetProperty("ScanTargetPictureBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box, null);
                Assert.NotNull(picture.Image);
            }
        }
    }
}
