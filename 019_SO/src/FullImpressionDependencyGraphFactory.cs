/*
 * Builds the dependency graph for an impression scan of both jaws, with a third vestibular scan
 * when withVestTab is set. Each scan gets the same chain: a view, a Scan configured from the
 * project's dental definition, the reseller setting and the device's elevator, a user-interaction
 * operation wrapping that Scan, and a mesh operation that expects a single point cloud from it.
 * The mesh operations, output file paths, scans and views are then collected in lists built in the
 * same order: upper, lower, vestibular. One FinalizeOperation receives the meshes and paths and
 * becomes the root of the DependencyGraph. The graph's second argument is the list of scans, and
 * the views are returned beside the graph together with an empty MVR view list.
 */
using ActivityControl;
using ActivityControl.Actions;
using DentInfoModul;
using SO_Data3D;
using TorneLin;
using BelvoVex;
using MelbeRix;
using MelbeRix.Progress;
using RaltaTor;
using Tools;
using SO.ScannerInfo;
using Resources = SO.Resources.ResourceManager;
using System;
using System.Collections.Generic;

namespace SO {
    public class FullImpressionDependencyGraphFactory {
        /// <summary>
        /// A single resource manager instance, shared by every call, supplies all display names,
        /// messages and tutor advice texts used below.
        /// </summary>
        private static readonly Resources.ResourceManager s_resources = Resources.ResourceManager.Instance;

        /// <summary>
        /// Create a DependencyGraph for a new impression scan of both jaws and, optionally, the vestibular measurement.
        /// </summary>
        public static Tuple<DependencyGraph, List<ViewUI>, List<MVRViewUI>> Create(DentalProjectModel dentalProjectModel, NewScanWorkflow newScanWorkflow, bool withVestTab) {
            //
            // ------------ upper jaw scan ------------
            //

            var upperJawName = s_resources.UpperJaw;
            // These names serve as view titles and are also formatted into each view's start-over
            // question, so one change renames both.
            var lowerJawName = s_resources.LowerJaw;
            var vestibularName = s_resources.Vestibular;

            // True only when the upper jaw is presented as an impression. This one flag
            // picks the measurement type, the scan method, the target and whether a clip plane is
            // used.
            var upperJawPresentationMode = dentalProjectModel.DentalDefinition.Jaws.Upper.PresentationMode == PresentationType.Impression;

            var upperJawShortName = s_resources.UpperJawShort;
            var upperJawMeasurement = upperJawPresentationMode ? MeasurementType.ImpressionUpper : MeasurementType.ImpressionUpper;
            var upperJawNextStep = s_resources.NextStep_Generic;
            // The view owns the camera and progress object for this scan. The start-over question
            // gets the jaw name through string.Format, so StartOverQuestion is expected to contain
            // a {0} placeholder.
            var upperJawView = new ViewUI(
                upperJawName, 
                upperJawShortName, 
                Scanner.CreateInterrupt3DScanDialogArgs(), 
                string.Format(s_resources.StartOverQuestion, upperJawName),
                upperJawMeasurement, 
                JawType.UpperJaw,
                new Camera(),
                new CompositeProgress(new Progress(), "",
                    WaitMessageMode.OnlyWaitMessageOfThisProgress,
                    s_resources.TutorAdvice_3DScanComplete,
                    upperJawNextStep,
                    s_resources.TutorAdvice_HintRescans));

            // The clip plane is switched on only when the upper jaw is not presented as an impression.
            if (!upperJawPresentationMode)
                upperJawView.UseClipPlane = true;

            // Elevation stays None unless the device reports a motorized elevator. In that case
            // dTripleTrayZ is read once, cast to float, and this same value is passed to every
            // scan in the graph.
            var maybeElevation = Optional<float>.None;
            var device = DeviceInfo.Current;
            if (device.hasMotorizedElevator())
                maybeElevation = Optional<float>.Some((float)ActivityRegKey.dTripleTrayZ);

            // The scan method string follows the presentation type: "ImpressionScan" for an
            // impression, "ModelScan" otherwise.
            var method = upperJawPresentationMode ? "ImpressionScan" : "ModelScan";
            // AG resellers get the upper-jaw insert message. Everyone else gets the
            // universal-plate message, which the lower jaw uses as well.
            var impressionMessage = Settings.isResellerAG ? s_resources.INSERT_IMPRESSION_UPPER_MESSAGE : s_resources.ATTACH_IMPRESSION_TO_UNIVERSALPLATE_MESSAGE;
            var upperJawTutorAdviceTarget = s_resources.UpperJaw;
            var tutorAdvice_3DScan = s_resources.TutorAdvice_3DScan;
            var bInvertImpression = ActivityRegKey.bInvertImpressionUpperJaw;
            // Both branches below assign the target. For example, impression presentation on a
            // non-AG reseller gives ParkingModelTrayUpperJaw, while model presentation gives
            // ImpressionUpperJaw whatever the reseller.
            Target target;

            // The parking tray target is used only for an impression presentation on non-AG resellers. AG
            // resellers always scan at the palatal position.
            if (upperJawPresentationMode && !Settings.isResellerAG)
                target = Target.ParkingModelTrayUpperJaw;
            else
                target = Target.ImpressionUpperJaw;

            // Each Scan gets its own SharedScanSettings instance built from the project's texture
            // and binning modes, and a single OmegaBoundingVolume.
            var upperJawScan = new Scan(
                upperJawView, method, dentalProjectModel.ProjectDirectory,
                "UpperJaw", "UJ Scan",
                upperJawTutorAdviceTarget, impressionMessage, tutorAdvice_3DScan, 
                target,
                maybeElevation,
                false,
            new SharedScanSettings(dentalProjectModel.DentalDefinition.TextureMode, dentalProjectModel.DentalDefinition.CameraBinningMode),
                dentalProjectModel.DentalDefinition.CameraMode,
                Settings.getImpressionScanQuality,
                bInvertImpression,
                ListUtils.createList<BoundingVolume>(new OmegaBoundingVolume())
            );

            // The interaction operation is the step that hands out the scan's results. The Scan
            // itself is registered with the view for start over, and rescans are enabled on the
            // view.
            var upperJawScanUserInteractionOperation = new ScanUserInteractionOperation("UJ User Input", upperJawView, upperJawScan);
            upperJawView.AddDependencyGraphItemForStartOver(upperJawScan);
            upperJawView.RescanEnabled = true;

            // ExpectSingleResult narrows the interaction operation's output to one
            // PointcloudMaybeMeshed for meshing. The mesh operation is also registered as a status
            // provider of the view.
            var upperScanMeshOperation = new MeshOperation(upperJawView, OperationFactory.ExpectSingleResult<PointcloudMaybeMeshed>(upperJawScanUserInteractionOperation));
            upperJawView.AddStatusProvider(upperScanMeshOperation);


            //
            // ------------ lower jaw scan ------------
            //

            var lowerJawPresentationMode = dentalProjectModel.DentalDefinition.Jaws.Lower.PresentationMode == PresentationType.Impression;

            var lowerJawShortName = s_resources.LowerJawShort;
            // Unlike the upper jaw, a lower jaw that is not presented as an impression gets
            // MeasurementType.LowerJaw.
            var lowerJawMeasurement = lowerJawPresentationMode ? MeasurementType.ImpressionLower : MeasurementType.LowerJaw;
            var lowerJawNextStep = s_resources.NextStep_Generic;
            var lowerJawView = new ViewUI(
                lowerJawName,
                lowerJawShortName,
                Scanner.CreateInterrupt3DScanDialogArgs(),
                string.Format(s_resources.StartOverQuestion, lowerJawName),
                lowerJawMeasurement,
                JawType.LowerJaw,
                new Camera(),
                new CompositeProgress(new Progress(), "",
                    WaitMessageMode.OnlyWaitMessageOfThisProgress,
                    s_resources.TutorAdvice_3DScanComplete,
                    lowerJawNextStep,
                    s_resources.TutorAdvice_HintRescans));

            // Same rule as the upper jaw: the clip plane is switched on only for a non-impression
            // presentation.
            if (!lowerJawPresentationMode)
                lowerJawView.UseClipPlane = true;

            var lowerMethod = lowerJawPresentationMode ? "ImpressionScan" : "ModelScan";
            // As for the upper jaw, only AG resellers get a jaw-specific insert message.
            var lowerImpressionMessage = Settings.isResellerAG ? s_resources.INSERT_IMPRESSION_LOWER_MESSAGE : s_resources.ATTACH_IMPRESSION_TO_UNIVERSALPLATE_MESSAGE;
            var lowerJawTutorAdviceTarget = s_resources.LowerJaw;
            var lowerInvertImpression = ActivityRegKey.bInvertImpressionLowerJaw;
            Target lowertarget;

            // Same target rule as the upper jaw: parking tray only for an impression presentation on
            // non-AG resellers.
            if (lowerJawPresentationMode && !Settings.isResellerAG)
                lowertarget = Target.ParkingModelTrayLowerJaw;
            else
                lowertarget = Target.ImpressionLowerJaw;

            // This reuses maybeElevation and tutorAdvice_3DScan from the upper-jaw section, so the
            // two sections must keep their current order.
            var lowerJawScan = new Scan(
                lowerJawView, lowerMethod, dentalProjectModel.ProjectDirectory,
                "LowerJaw", "LJ Scan",
                lowerJawTutorAdviceTarget, lowerImpressionMessage, tutorAdvice_3DScan,
                lowertarget,
                maybeElevation,
                false,
                new SharedScanSettings(dentalProjectModel.DentalDefinition.TextureMode, dentalProjectModel.DentalDefinition.CameraBinningMode),
                dentalProjectModel.DentalDefinition.CameraMode,
                Settings.getImpressionScanQuality,
                lowerInvertImpression,
                ListUtils.createList<BoundingVolume>(new OmegaBoundingVolume())
            );

            var lowerJawScanUserInteractionOperation = new ScanUserInteractionOperation("LJ User Input", lowerJawView, lowerJawScan);
            lowerJawView.AddDependencyGraphItemForStartOver(lowerJawScan);
            lowerJawView.RescanEnabled = true;

            var lowerScanMeshOperation = new MeshOperation(lowerJawView, OperationFactory.ExpectSingleResult<PointcloudMaybeMeshed>(lowerJawScanUserInteractionOperation));
            lowerJawView.AddStatusProvider(lowerScanMeshOperation);


            //
            // ------------ vest scan ------------
            //

            GeometryTask<Mesh> vestScanMeshOperation = null;
            // These stay null when withVestTab is false. They are read only inside the second
            // withVestTab block further down, so both conditions must stay in step.
            Scan biteRegisterScan = null;
            ViewUI biteRegisterView = null;

            if (withVestTab) {
                var vestShortName = s_resources.VESTIBULAR_SHORT;
                // The vestibular view covers both jaws and uses the BalticDentureRegistration
                // measurement type.
                var vestMeasurement = MeasurementType.BalticDentureRegistration;
                var vestNextStep = s_resources.NextStep_Generic;

                biteRegisterView = new ViewUI(
                    vestibularName,
                    vestShortName,
                    Scanner.CreateInterrupt3DScanDialogArgs(),
                    string.Format(s_resources.StartOverQuestion, vestibularName),
                    vestMeasurement,
                    JawType.Both,
                    new Camera(),
                    new CompositeProgress(new Progress(), "",
                        WaitMessageMode.OnlyWaitMessageOfThisProgress,
                        s_resources.TutorAdvice_3DScanComplete,
                        vestNextStep,
                        s_resources.TutorAdvice_HintRescans));

                var vestMethod = "ImpressionVest";
                var vestMessage = s_resources.INSERT_MESSAGE_GENERIC;
                var vestTutorAdviceTarget = s_resources.Vestibular;
                var tutorAdvice_vest = s_resources.TutorAdvice_3DScan;
                bool vestPresentationModel = false;
                // The vestibular target is fixed and, unlike the jaw targets, does not depend on
                // the reseller or the presentation type.
                Target vestTarget = Target.ImpressionVestibular;
                var invertImpression = ActivityRegKey.bInvertImpressionVestibular;

                // The "ImpressionVest" method is used, and the named false flag takes the slot
                // where the jaw scans pass a literal false.
                biteRegisterScan = new Scan(
                    biteRegisterView, vestMethod, dentalProjectModel.ProjectDirectory,
                    "Vestibular Impression Scan", "Vest",
                    vestTutorAdviceTarget, vestMessage, tutorAdvice_vest,
                    vestTarget,
                    maybeElevation,
                    vestPresentationModel,
                    new SharedScanSettings(dentalProjectModel.DentalDefinition.TextureMode, dentalProjectModel.DentalDefinition.CameraBinningMode),
                    dentalProjectModel.DentalDefinition.CameraMode,
                    Settings.getImpressionScanQuality,
                    invertImpression,
                    ListUtils.createList<BoundingVolume>(new OmegaBoundingVolume())
                );

                var vestScanUserInteractionOperation = new ScanUserInteractionOperation("Vest User Input", biteRegisterView, biteRegisterScan);
                biteRegisterView.AddDependencyGraphItemForStartOver(biteRegisterScan);
                biteRegisterView.RescanEnabled = true;

                vestScanMeshOperation = new MeshOperation(biteRegisterView, OperationFactory.ExpectSingleResult<PointcloudMaybeMeshed>(vestScanUserInteractionOperation));
                biteRegisterView.AddStatusProvider(vestScanMeshOperation);
            }

            //
            // ------------ combine the pieces ------------
            //

            var isUnregistered = withVestTab ? "-unregistered" : "";

            // File names are the project name, a jaw suffix, the suffix chosen above and the mesh
            // extension. For example, project "P" with the vestibular tab gives
            // "P-upperjaw-unregistered" plus the extension, and without it "P-upperjaw" plus the
            // extension. The path joins directory and file name with a backslash.
            var upperJawFilename = dentalProjectModel.ProjectName + "-upperjaw" + isUnregistered + Settings.InternalMeshFormat.getExtension();
            var lowerJawFilename = dentalProjectModel.ProjectName + "-lowerjaw" + isUnregistered + Settings.InternalMeshFormat.getExtension();
            var upperFilePath = new FilePath(string.Format(@"{0}\{1}", dentalProjectModel.ProjectDirectory, upperJawFilename));
            var lowerFilePath = new FilePath(string.Format(@"{0}\{1}", dentalProjectModel.ProjectDirectory, lowerJawFilename));

            // filePaths, measureMeshProducers, the scan list and views are built in matching
            // order, so position i in each list refers to the same scan.
            List<FilePath> filePaths = ListUtils.createList(upperFilePath, lowerFilePath);
            List<GeometryTask<Mesh>> measureMeshProducers = ListUtils.createList<GeometryTask<Mesh>>(upperScanMeshOperation, lowerScanMeshOperation);

            List<DependencyGraphItem> measureGraphItemsToTerminateAllCamerasOnStartOver = ListUtils.createList<DependencyGraphItem>(upperJawScan, lowerJawScan);
            List<ViewUI> views = ListUtils.createList(upperJawView, lowerJawView);


            // Appending the vestibular entries to all four lists together keeps their positions
            // aligned.
            if (withVestTab) {
                var vestFilename = dentalProjectModel.ProjectName + "-biteregister" + isUnregistered + Settings.InternalMeshFormat.getExtension();
                var vestFilePath = new FilePath(string.Format(@"{0}\{1}", dentalProjectModel.ProjectDirectory, vestFilename));
                filePaths.Add(vestFilePath);
                measureMeshProducers.Add(vestScanMeshOperation);
                measureGraphItemsToTerminateAllCamerasOnStartOver.Add(biteRegisterScan);
                views.Add(biteRegisterView);

            }

            // The finalize operation receives every mesh producer together with its output path
            // and the workflow.
            var finalizeOperation = new FinalizeOperation(
                measureMeshProducers, filePaths,
                newScanWorkflow,
                "Finalize Impression Scan", "Finalize"
            );

            // The finalize operation is the graph's root, and the scan list is passed as the
            // graph's second argument.
            var depGraph = new DependencyGraph(finalizeOperation, measureGraphItemsToTerminateAllCamerasOnStartOver);

            // The MVR view list is always empty for this workflow.
            return Tuple.Create(depGraph, views, ListUtils.createList<MVRViewUI>());
        }
    }
}
