/*
 * Builds the scan-and-registration workflow for one project as a dependency graph. It returns the
 * graph, the three view UIs and one MVR view. A vestibular scan and a universal-plate scan each
 * get a user-input step. The vestibular result and the per-segment, cloned plate results feed an
 * AllInRegistration, whose per-segment transforms are applied, matched and meshed. The meshes are
 * then split by isUpsideDown into two groups, merged, cleared of jaw collisions and passed through
 * a registration user-input step. The two resulting meshes end in a FinalizeOperation, which is
 * handed to the DependencyGraph together with the two Scan items.
 */
using System;
using System.Collections.Generic;
using Tools;
using SO.ScannerInfo;
using Logger = SO.Logging.Logger;
using DentalProjectModel = TorneLin.DentalProjectModel;
using VectorMath = RaltaTor;
using Vector3D = RaltaTor.Vector3D;
using Serialization = BelvoVex;
using Mesh = SO_Data3D.Mesh;
using PointcloudMaybeMeshed = SO_Data3D.PointcloudMaybeMeshed;
using System.Windows.Threading;
using MelbeRix;
using MelbeRix.Progress;
using MultiViewRegistration;
using DentalArchPair = DentInfoModul.DentalArches;
using HardwareDb = SO.HardwareDb;


namespace SO
{
    /// <summary>
    /// Holds no per-call state; only the shared resource manager and logger are fields, and all
    /// construction happens inside the static Create.
    /// </summary>
    public class AllInDependencyGraphFactory
    {
        /// <summary>
        /// Returns the views in the order vestibular, plate, registration, and a one-element MVR
        /// view list; the plate accessory is read from the hardware database on every call.
        /// </summary>
        public static Tuple<DependencyGraph,
                                List<ViewUI>,
                                List<MVRViewUI>> Create(
            DentalProjectModel dentalProjectModel,
            NewScanWorkflow newScanWorkflow,
            ViewControlProvider mvrViewControlProvider)
        {
            // INITIALIZE ALL IN VARIABLES
            HardwareDb.Accessories accessories = HardwareDb.Reader.ReadAccessories();
            // Used only to count the teeth to be presented in each arch when computing how many
            // plate slots should stay empty.
            DentalArchPair testei = DentInfoModul.DentalArch.CreateDentalArchesFrom(dentalProjectModel.DentalDefinition);

            // This accessory contains Bounding Volumes that are decisive for which slots of the used universal plate will be scanned in the process.
            HardwareDb.AllInUniversalPlate multiScan = accessories.AllInUniversalPlates["All-In Universal Plate"];

            // USER INTERFACE--------------------------------------------------------------------------------------------------

            var listUI = new List<ViewUI>();

            // Defines the camera position during the active view of the user interface
            var cam = new Camera
            {
                Right = Settings.isResellerAG ? new Vector3D(0, -1, 0) : new Vector3D(1, 0, 0),
                Up = new Vector3D(0, 0, 1),
                ViewPoint = new Vector3D(-200000, 0, 0),
                Zoom = 1.0f,
            };

            // User Interface Vestibular Scan
            var uiVesti = new ViewUI(s_resources.Vestibular,
                s_resources.VESTIBULAR_SHORT,
                ActivityControl.Scanner.CreateInterrupt3DScanDialogArgs(),
                string.Format(s_resources.StartOverQuestion, s_resources.ALLIN_INSERT_VESTIBULAR_TITLE),
                MeasurementType.AllInVestibular,
                DentInfoModul.JawType.Both,
                cam,
                new CompositeProgress(
                    new Progress(),
                    "",
                    WaitMessageMode.OnlyWaitMessageOfSubProgress,
                    s_resources.TutorAdvice_3DScanComplete,
                    s_resources.ALLIN_NEXTSTEP_VESTIBULAR,
                    ""));
            // The order of the listUI.Add calls sets the order of the returned UI list.
            listUI.Add(uiVesti);

            // Scan Vestibular jaw
            var motorFocusZvestiOpt = Optional<float>.None;
            // Stays false and the focus stays None on devices without a motorized elevator; it
            // becomes true only when the elevator is motorized and Settings.isResellerAG is set.
            var userFeedback = false; // Depending on whether the elevator of the current device has a motor or not
            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                motorFocusZvestiOpt = Optional<Single>.Some((float)ActivityRegKey.dAllInVestZ); // Use the motors prepositions for the focus
                userFeedback = Settings.isResellerAG; // Default False, skip post second scan dialog
            }

            // Only the vestibular scan receives this instance; the plate scan gets a separate
            // SharedScanSettings built from the same two modes, so the fixing below is set on this
            // instance alone.
            var sharedSettings = new SharedScanSettings(
                dentalProjectModel.DentalDefinition.TextureMode,
                dentalProjectModel.DentalDefinition.CameraBinningMode);
            
            // Pins the texture and HD scan modes to the project's own TextureMode and
            // CameraBinningMode, with both fixing flags switched on before each value is fixed.
            if(Settings.isResellerAG)
            {
                sharedSettings.UseTextureScanModeFixing = true;
                sharedSettings.SharedTextureScanMode.FixToValue(dentalProjectModel.DentalDefinition.TextureMode, null);
                sharedSettings.UseHDScanModeFixing = true;
                sharedSettings.SharedHDScanMode.FixToValue(dentalProjectModel.DentalDefinition.CameraBinningMode, null);
            }
           
            // The bounding-volume list holds only the plate's vestibular volume and the last
            // argument is 0, whereas the plate scan passes the whole slot list and the computed
            // count of empty slots.
            var scanVesti = new Scan(
                uiVesti,
                Settings.isResellerAG ? "AllInVestibular" : "TwinTrayVestibular",
                dentalProjectModel.ProjectDirectory,
                "Vesti. Scan",
                s_resources.Vestibular,
                s_resources.ALLIN_INSERT_VESTIBULAR_TITLE,
                s_resources.ALLIN_INSERT_VESTIBULAR_MESSAGE,
                s_resources.ALLIN_SCANNING_VESTIBULAR,
                Settings.isResellerAG ? ActivityControl.Actions.Target.AllInVestibular : ActivityControl.Actions.Target.TwinTrayVestibular,
                motorFocusZvestiOpt,
                userFeedback,
                sharedSettings,
                dentalProjectModel.DentalDefinition.CameraMode,
                Settings.getStandardScanQuality,
                false,
                ListUtils.createList<VectorMath.BoundingVolume>(multiScan.VestibularBoundingVolume), 0);

            // User Input Vestibular Scan
            var userInputVesti = new ScanUserInteractionOperation(
                "Vesti. User Input",
                uiVesti,
                scanVesti);
            // Registers the scan so that starting this view over restarts the vestibular scan.
            uiVesti.AddDependencyGraphItemForStartOver(scanVesti);

            // Forbidden Features in Vestibular Scan
            uiVesti.CuttingAllowed = false;
            uiVesti.MatchingEnabled = false;
            uiVesti.RescanEnabled = false;

            // Unlike the vestibular view, this view uses a default Camera; its progress adds a
            // rescan hint, matching RescanEnabled being true below.
            var uiUniversalPlate = new ViewUI(s_resources.ALLIN_SCAN_UNIVERSALPLATE,
                s_resources.ALLIN_SCAN_UNIVERSALPLATE_SHORT,
                ActivityControl.Scanner.CreateInterrupt3DScanDialogArgs(),
                string.Format(s_resources.StartOverQuestion, s_resources.ALLIN_INSERT_UNIVERSALPLATE_TITLE),
                MeasurementType.AllInUniversal,
                DentInfoModul.JawType.Both,
                new Camera(),
                new CompositeProgress(
                     new Progress(),
                     "",
                     WaitMessageMode.OnlyWaitMessageOfSubProgress,
                     s_resources.TutorAdvice_3DScanComplete,
                     s_resources.ALLIN_NEXTSTEP_UNIVERSALPLATE,
                     s_resources.TutorAdvice_HintRescans));
            listUI.Add(uiUniversalPlate);

            // Scan Universal Plate jaw
            var motorFocusZplateOpt = Optional<float>.None;
            // Follows the same rule as the vestibular scan: focus and user feedback are set only
            // for a motorized elevator.
            var userFeedback2 = false; // Depending on whether the elevator of the current device has a motor or not
            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                motorFocusZplateOpt = Optional<Single>.Some((float)ActivityRegKey.dAllInZ);      // Use the motors prepositions for the focus
                userFeedback2 = Settings.isResellerAG;
            }

            // Total slots minus 2 minus the teeth to be presented in both arches; e.g. 16 bounding
            // volumes with 5 upper and 4 lower teeth gives 16 − 2 − 5 − 4 = 5 empty slots.
            int numberOfEmptySlots = multiScan.AllInBoundingVolumesList.Count - 2 - testei.Upper.CountTeethToBePresentedForAllIn() - testei.Lower.CountTeethToBePresentedForAllIn();
            // A negative count means the arches ask for more teeth than the plate has slots, so
            // creation stops here, before the plate Scan is built.
            if(numberOfEmptySlots < 0)
            {
                throw new Exception("Error in All-In project: number of slots in universal plate that are expected to be empty is negative.");
            }

            var scanUniversalPlate = new Scan(
                uiUniversalPlate,
                Settings.isResellerAG ? "AllInUniversalPlate" : "TwinTrayUniversalPlate",
                dentalProjectModel.ProjectDirectory,
                "Plate Scan",
                s_resources.ALLIN_SCAN_UNIVERSALPLATE,
                s_resources.ALLIN_INSERT_UNIVERSALPLATE_TITLE,
                s_resources.ALLIN_INSERT_UNIVERSALPLATE_MESSAGE,
                s_resources.ALLIN_SCANNING_UNIVERSALPLATE,
                ActivityControl.Actions.Target.UniversalPlate,
                motorFocusZplateOpt,
                userFeedback2,
                new SharedScanSettings(
                    dentalProjectModel.DentalDefinition.TextureMode,
                    dentalProjectModel.DentalDefinition.CameraBinningMode),
                dentalProjectModel.DentalDefinition.CameraMode,
                Settings.getStandardScanQuality,
                false,
                multiScan.AllInBoundingVolumesList,
                numberOfEmptySlots);
            // Logged after the Scan is constructed, so the value reaching the scan can be checked
            // in the workflow log.
            logger.Debug("number of All-In universal plate slots expected to be empty = " + numberOfEmptySlots);

            // User Input Plate Scan
            var userInputPlateScan = new ScanUserInteractionOperation(
                "Plate User Input",
                uiUniversalPlate,
                scanUniversalPlate);
            // Starting the plate view over restarts the plate scan.
            uiUniversalPlate.AddDependencyGraphItemForStartOver(scanUniversalPlate);

            // Only Rescans shall be available in Universal Plate Scan
            uiUniversalPlate.MatchingEnabled = false;
            // Of the three features, only rescans stay enabled here.
            uiUniversalPlate.RescanEnabled = true;
            uiUniversalPlate.CuttingAllowed = false;


            // User Interface Registration


            ViewUI uiRegistration = new ViewUI(
                s_resources.Registration,
                s_resources.Registration,
                null,
                string.Format(s_resources.StartOverQuestion, s_resources.ALLIN_INSERT_REGISTRATION_TITLE),
                MeasurementType.AllInRegistr,
                DentInfoModul.JawType.Both,
                new Camera
                {
                    Right = new Vector3D(1, -1, 0),
                    Up = new Vector3D(1, 1, 1),
                    ViewPoint = new Vector3D(0, 0, 0),
                    Zoom = 1.0f
                },
                new CompositeProgress(
                    new Progress(),
                    "",
                    WaitMessageMode.OnlyWaitMessageOfSubProgress,
                    "",
                    s_resources.PressFinishProject,
                    s_resources.ALLIN_REGISTRATION_FINISHED,
                    true));
            // This view passes null for the interrupt dialog arguments, unlike the two scan views.
            listUI.Add(uiRegistration);

            // Makes the registration view depend on both scan views, plate first, then vestibular.
            uiRegistration.AddViewUiDependency(uiUniversalPlate);
            uiRegistration.AddViewUiDependency(uiVesti);
            // Wraps the vestibular user input as a single-result task owned by the registration
            // view.
            var vestibularMeshingTask =
                OperationFactory.ExpectSingleResult<PointcloudMaybeMeshed>(
                    userInputVesti,
                    uiRegistration);

            // Use no visualization due to performance
            vestibularMeshingTask.DoNotShowGeometries();
            // The task reports its status on the vestibular view but restarts with the
            // registration view's start-over.
            uiVesti.AddStatusProvider(vestibularMeshingTask);
            uiRegistration.AddDependencyGraphItemForStartOver(vestibularMeshingTask);
            // Splits the plate user input into one item per segment name of the plate; each such
            // item is restarted with registration.
            var dependencyGraphItemsAllInPlate =
                OperationFactory.CreateMultipleMultiplexListOperations<PointcloudMaybeMeshed>(
                    uiRegistration,
                    userInputPlateScan,
                    multiScan.SegmentNames);
            foreach (var item in dependencyGraphItemsAllInPlate)
            {
                uiRegistration.AddDependencyGraphItemForStartOver(item);
            }

            // The clones, not the split items, feed both the registration and the per-segment loop
            // below.
            var clonedplatemeshes = OperationFactory.CreateCloneOperations("Clone", uiRegistration, dependencyGraphItemsAllInPlate);

            // CurrentDispatcher returns, or creates, the dispatcher of the calling thread, so
            // Create must run on the UI thread for the MVR view to be bound to it.
            var UiDispatcher = Dispatcher.CurrentDispatcher;
            // Shares the same Camera instance as the vestibular view.
            var mvrView =
                new MVRViewUI(mvrViewControlProvider,
                    UiDispatcher,
                    cam);

            // Receives the vestibular task, the cloned plate segments, and the segment names and
            // flip flags, and shows its work in the MVR view.
            var allInRegistration = new AllInRegistration<PointcloudMaybeMeshed, PointcloudMaybeMeshed>(
                    uiRegistration,
                    vestibularMeshingTask,
                    clonedplatemeshes,
                    multiScan.SegmentNames,
                    multiScan.SegmentFlipFlags,
                    mvrView
                );

            // One transform-list item per segment name; the loop below indexes it with the same i
            // as clonedplatemeshes, so it needs at least as many entries.
            var allInRegistrationOutput = OperationFactory.CreateMultipleMultiplexListOperations<List<VectorMath.SimpleTrafo>>(
                    uiRegistration,
                    allInRegistration,
                    multiScan.SegmentNames);

            var listPlateMeshes = new List<GeometryTask<Mesh>>();
            // Builds, per segment, the chain apply transform, then matching, then meshing; each
            // mesh also reports status on the plate view.
            for (int i = 0; i < clonedplatemeshes.Count; i++)
            {
                var applyTrafo = new ApplyTrafo(
                    uiRegistration,
                    clonedplatemeshes[i],
                    allInRegistrationOutput[i]);

                var matching = new MatchingOperation(
                    uiRegistration,
                    "Matching",
                    applyTrafo);

                var plateMesh = new MeshOperation(
                    uiRegistration,
                    matching);
                listPlateMeshes.Add(plateMesh);
                uiUniversalPlate.AddStatusProvider(plateMesh);
            }

            // Upper path first, then lower; e.g. a project named P yields P-upperjaw and
            // P-lowerjaw, each followed by the internal mesh format's extension, in the project
            // directory.
            var paths = new List<Serialization.FilePath>{
                    new Serialization.FilePath(dentalProjectModel.ProjectDirectory, dentalProjectModel.ProjectName + "-upperjaw" + Settings.InternalMeshFormat.getExtension()),
                    new Serialization.FilePath(dentalProjectModel.ProjectDirectory, dentalProjectModel.ProjectName + "-lowerjaw" + Settings.InternalMeshFormat.getExtension())};

            // Create two different paths for the meshes to be joined
            Func<Mesh, bool> lambda1 = (Mesh e) => e.isUpsideDown();
            // Derived from lambda1 through EventHandling.InvertedBoolFunc and used only by the
            // second filter.
            var lambda2 = EventHandling.InvertedBoolFunc(lambda1);

            // Create the Filter Operations according to the respective function results
            var filter1 = new FilterOperation<Mesh>(uiRegistration, listPlateMeshes, lambda1);            // Filter out the upper jaw
            var filter2 = new FilterOperation<Mesh>(uiRegistration, listPlateMeshes, lambda2);            // Filter out the lower jaw

            // Create the Merge Operations taking the outcome of the Filter Operations as its inputs
            var merge1 = new MergeOperation<Mesh>(uiRegistration, filter1);
            var merge2 = new MergeOperation<Mesh>(uiRegistration, filter2);

            // Takes both merged meshes and yields a tuple, whose first and second items are split
            // off next.
            var removeJawCollisionOperation = new RemoveJawCollisionOperation(
                uiRegistration,
                merge1,
                merge2);

            var result1 =
                OperationFactory.CreateMultiplexTupleOperationForFirstItem<Mesh, Mesh>(
                    uiRegistration,
                    removeJawCollisionOperation);

            var result2 =
                OperationFactory.CreateMultiplexTupleOperationForSecondItem<Mesh, Mesh>(
                    uiRegistration,
                    removeJawCollisionOperation);

            // Passes null as the second argument and the two collision-free meshes as its inputs.
            var registrationUserInputOperation =
                new UserInteractionOperation(
                    uiRegistration,
                    null,
                    ListUtils.createList(result1, result2),
                    "RegistrationUserInteraction",
                    "Reg. User Input");

            // Keeps only the second tuple item, the list of meshes, of the registration user
            // input.
            var listOfMeshes =
                OperationFactory.CreateMultiplexTupleOperationForSecondItem<List<PointcloudMaybeMeshed>, List<Mesh>>(
                    uiRegistration,
                    registrationUserInputOperation);

            // The mesh list is split into one Mesh item per name, in this order, and those items
            // go to FinalizeOperation together with the two paths.
            var outputUpperLower = new List<string>() { "lower", "upper" };
            
            var list =
                OperationFactory.CreateMultipleMultiplexListOperations<Mesh>(
                    uiRegistration,
                    listOfMeshes,
                    outputUpperLower
                );

            // The last operation of the chain; everything built above is reached from it.
            var finalizeOperation = new FinalizeOperation(list, paths, newScanWorkflow, "AllIn Finalization", "Finalize");

            // Plate scan first, then vestibular.
            List<DependencyGraphItem> plateScans = new List<DependencyGraphItem>()
            {
                scanUniversalPlate,
                scanVesti,
            };

            return Tuple.Create(
                    new DependencyGraph(finalizeOperation, plateScans),
                    listUI,
                    ListUtils.createList(mvrView)
                );
        }
        /// <summary>
        /// Provides the localized texts for view titles, dialogs and tutor advice.
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
        /// <summary>
        /// Shares the logger name "Workflow" with DependencyGraphFactory.
        /// </summary>
        private static readonly Logger logger = Logger.GetLogger("Workflow");
    }

}
