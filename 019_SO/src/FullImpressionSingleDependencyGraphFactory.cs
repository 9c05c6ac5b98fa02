/*
 * Builds the dependency graph for an impression scan of one jaw, choosing that jaw from the upper
 * jaw's presentation type. It creates one view and one Scan that always uses the "ImpressionScan"
 * method. An interaction operation wraps the Scan, and a mesh operation expects a single point
 * cloud from it. That mesh and its file path feed a FinalizeOperation, which roots the graph. File
 * names here never carry an "-unregistered" suffix, and the returned view list holds exactly one
 * view.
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
    public class FullImpressionSingleDependencyGraphFactory {
        /// <summary>
        /// Shared resource manager instance that supplies all names, messages and tutor texts used
        /// below.
        /// </summary>
        private static readonly Resources.ResourceManager s_resources = Resources.ResourceManager.Instance;

        /// <summary>
        /// Create a DependencyGraph for a new impression scan of a single jaw.
        /// </summary>
        public static Tuple<DependencyGraph, List<ViewUI>, List<MVRViewUI>> Create(DentalProjectModel dentalProjectModel, NewScanWorkflow newScanWorkflow) {
            // The jaw is chosen only from the upper jaw's presentation type. Whenever the upper
            // jaw is not presented as an impression, the lower jaw is scanned, whatever the lower jaw's
            // own setting.
            bool upperJaw = dentalProjectModel.DentalDefinition.Jaws.Upper.PresentationMode == PresentationType.Impression;

            var jawName = upperJaw ? s_resources.UpperJaw : s_resources.LowerJaw;
            var shortName = upperJaw ? s_resources.UpperJawShort : s_resources.LowerJawShort;

            // Whichever jaw is chosen, the measurement is an impression type. The lower branch
            // uses ImpressionLower even when the lower jaw itself is not presented as an
            // impression.
            MeasurementType measurement;

            if (upperJaw)
                measurement = MeasurementType.ImpressionUpper;
            else
                measurement = MeasurementType.ImpressionLower;

            // The next-step text is empty here, unlike NextStep_Generic in the two-jaw factory.
            var nextStep = "";
            var jawType = upperJaw ? JawType.UpperJaw : JawType.LowerJaw;

            var view = new ViewUI(
                jawName,
                shortName,
                Scanner.CreateInterrupt3DScanDialogArgs(),
                string.Format(s_resources.StartOverQuestion, jawName),
                measurement,
                jawType,
                new Camera(),
                new CompositeProgress(new Progress(), "",
                    WaitMessageMode.OnlyWaitMessageOfThisProgress,
                    s_resources.TutorAdvice_3DScanComplete,
                    nextStep,
                    s_resources.TutorAdvice_HintRescans));

            // AG resellers get the jaw-specific insert message, and all others get the
            // universal-plate message.
            var message = Settings.isResellerAG ? (upperJaw ? s_resources.INSERT_IMPRESSION_UPPER_MESSAGE : s_resources.INSERT_IMPRESSION_LOWER_MESSAGE ) : s_resources.ATTACH_IMPRESSION_TO_UNIVERSALPLATE_MESSAGE;
            var tutorAdviceTarget = upperJaw ? s_resources.UpperJaw : s_resources.LowerJaw;
            var tutorAdvice_3DScan = s_resources.TutorAdvice_3DScan;

            // The default target is the parking tray, and AG resellers override it. For example,
            // the upper jaw on a non-AG reseller gives ParkingModelTrayUpperJaw, and on an AG
            // reseller ImpressionUpperJaw.
            var target = upperJaw ? Target.ParkingModelTrayUpperJaw : Target.ParkingModelTrayLowerJaw;

            if (Settings.isResellerAG) {
                target = upperJaw ? Target.ImpressionUpperJaw : Target.ImpressionLowerJaw;
            }

            // Elevation follows the same rule as in the two-jaw factory: None unless the device
            // has a motorized elevator.
            var maybeElevation = Optional<float>.None;
            var device = DeviceInfo.Current;
            if (device.hasMotorizedElevator())
                maybeElevation = Optional<float>.Some((float)ActivityRegKey.dTripleTrayZ);

            // No clip plane is set on this view. In the slot where the two-jaw factory passes the
            // ActivityRegKey invert flags, a literal true is passed here.
            var scan = new Scan(
                view, "ImpressionScan", 
                dentalProjectModel.ProjectDirectory,
                upperJaw ? "UpperJaw" : "LowerJaw", "Impr. Scan",
                tutorAdviceTarget, message, tutorAdvice_3DScan,
                target, 
                maybeElevation,
                false,
                new SharedScanSettings(dentalProjectModel.DentalDefinition.TextureMode, dentalProjectModel.DentalDefinition.CameraBinningMode),
                dentalProjectModel.DentalDefinition.CameraMode,
                Settings.getImpressionScanQuality,
                true,
                ListUtils.createList<BoundingVolume>(new OmegaBoundingVolume())
            );


            // The Scan is registered with the view for start over, and rescans are enabled.
            var scanUserInteractionOperation = new ScanUserInteractionOperation("Impr. User Input", view, scan);
            view.AddDependencyGraphItemForStartOver(scan);
            view.RescanEnabled = true;

            // The mesh operation consumes exactly one point cloud from the interaction operation
            // and reports as the view's status provider.
            var scanMeshOperation = new MeshOperation(view, OperationFactory.ExpectSingleResult<PointcloudMaybeMeshed>(scanUserInteractionOperation));
            view.AddStatusProvider(scanMeshOperation);

            // For example, project "P" scanning the lower jaw gives "P-lowerjaw" plus the mesh
            // extension, stored in the project directory.
            var filename = dentalProjectModel.ProjectName + (upperJaw ? "-upperjaw" : "-lowerjaw") + Settings.InternalMeshFormat.getExtension();
            var filePath = new FilePath(string.Format(@"{0}\{1}", dentalProjectModel.ProjectDirectory, filename));

            var finalizeOperation = new FinalizeOperation(
                ListUtils.createList<GeometryTask<Mesh>>(scanMeshOperation), 
                ListUtils.createList(filePath),
                newScanWorkflow,
                "Finalize Impression Scan", "Finalize");

            // The finalize operation roots the graph, and the single scan is the only item passed
            // as its second argument.
            var depGraph = new DependencyGraph(finalizeOperation, ListUtils.createList<DependencyGraphItem>(scan));

            // The result holds the one view and an empty MVR view list.
            return Tuple.Create(depGraph, ListUtils.createList(view), ListUtils.createList<MVRViewUI>());

        }
    }
}
