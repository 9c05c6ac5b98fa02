/*
 * Holds the ordered list of workflow instructions for a scan project and decides, from the
 * measurements made so far, which instruction comes next. The constructor picks a universal,
 * multi-case or standard list. While building it, the constructor changes the project's
 * articulation settings and may rewrite tooth types in the dental arches.
 * GetNextWorkflowInstruction walks the list in order and returns the first instruction whose
 * measurement or processing is still missing. UpdateFinishedState and UpdateNextAction turn that
 * result into WorkflowFinished and ActionOnContinue, and callers pass the current measurements on
 * every query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DentInfoModul;
using Tools;
using TorneLin;
using SO;

using static SO.ApplicationSettings.Properties.Settings;
using Articulation = TorneLin.Articulation;

namespace Activity.Workflow
{
    internal sealed class WorkflowGuide
    {
        #region Public Properties

        public enum ContinueActionType
        {
            SelectNextScanTab = 0,
            StartScanAfter2DScan = 1,
            ProceedWithArticulation = 2,
            ProceedWithCorrection = 3,
            HybridProcessing = 4,
            DoNothing = 5
        }

        /// <summary>
        /// Set once by the constructor, and each of the three builders ends the list with an End
        /// instruction.
        /// </summary>
        public List<WorkflowInstruction> Instructions { get; private init; }
        /// <summary>
        /// Recomputed by UpdateFinishedState; UpdateNextAction calls that first, so both keep it
        /// current.
        /// </summary>
        public bool WorkflowFinished { get; set; }
        public bool IsFirstInstruction { get; set; }
        /// <summary>
        /// Set only while building a standard project list, so it stays false for universal and
        /// multi-case workflows. ConfigureArticulationOptions reads it afterwards.
        /// </summary>
        public bool WorkflowContainsVestibularScan { get; private set; }

        /// <summary>
        /// Written by UpdateNextAction. A Processing instruction without the hybrid title and the
        /// End instruction leave the previous value in place.
        /// </summary>
        public ContinueActionType ActionOnContinue { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The universal list is chosen when both jaws in the project's dental definition are empty
        /// and there is no multi-case. A non-empty multi-case takes precedence over any jaw
        /// definition, and both of these cases force NoArticulation. Every other project gets the
        /// standard list.
        /// </summary>
        public WorkflowGuide(DentalArches dentalArches, DentalProjectModel dentalProject)
        {
            // A null multi-case and an empty one are treated alike.
            bool multiCaseIsNullOrEmpty = (null == dentalArches.MultiCase || dentalArches.MultiCase.IsEmpty);
            s_logger.Debug($"multiCaseIsNullOrEmpty: {multiCaseIsNullOrEmpty}");

            if (dentalProject.DentalDefinition.Jaws.Upper.IsEmpty && dentalProject.DentalDefinition.Jaws.Lower.IsEmpty && multiCaseIsNullOrEmpty)
            {
                Instructions = CreateInstructionListForUniversalMode();
                dentalProject.Articulation.Mode = Articulation.ArticulationMode.NoArticulation;
            }
            else if (!multiCaseIsNullOrEmpty)
            {
                Instructions = CreateInstructionListForMultiCase(dentalArches.MultiCase.IsWaxupAccordingToType);
                dentalProject.Articulation.Mode = Articulation.ArticulationMode.NoArticulation;
            }
            else
            {
                Instructions = CreateInstructionListForStandardProject(dentalArches, dentalProject);
            }
        }

        /// <summary>
        /// Instructions are tested in list order, so an earlier unsatisfied step always blocks
        /// later ones. The list's own End instruction matches no case and is skipped, and a new End
        /// instruction is returned once everything before it is satisfied. A Processing step that
        /// is not hybrid never blocks.
        /// </summary>
        public WorkflowInstruction GetNextWorkflowInstruction(IList<Measurement> measurements)
        {
            foreach (WorkflowInstruction instruction in Instructions)
            {
                switch (instruction.Type)
                {
                    case WorkflowInstruction.InstructionType.Universal:
                        // A universal step counts as done as soon as any measurement exists,
                        // whatever its type.
                        if (measurements.Count == 0)
                        {
                            return instruction;
                        }
                        break;
                    case WorkflowInstruction.InstructionType.Measurement:
                        // Multi-case steps also match on scan layer, so the SCANLAYER1 (master) and
                        // SCANLAYER2 (wax-up) layers of a multi-case count separately. Other types are satisfied
                        // by any measurement of the same category.
                        bool measurementHasBeenMade = measurements.Any(
                            measurement =>
                                    measurement.MeasurementCategory == instruction.MeasurementType &&
                                    (instruction.MeasurementType != MeasurementDescription.MeasurementType.MultiScan || instruction.ScanLayer == measurement.ScanInfo.ScanLayer)
                                );

                        if (!measurementHasBeenMade)
                        {
                            return instruction;
                        }
                        break;
                    case WorkflowInstruction.InstructionType.Processing:
                        if(instruction.MeasurementType.IsHybrid)
                        {
                            // A hybrid step is tied to the plain UpperJaw or LowerJaw measurement
                            // on the same side as the hybrid type, and the first such measurement
                            // in the list is used.
                            MeasurementDescription.MeasurementType searchThisMeasurementType = instruction.MeasurementType.IsUpperJaw ? MeasurementDescription.MeasurementType.UpperJaw : MeasurementDescription.MeasurementType.LowerJaw;
                            bool scanStateFinished = measurements.FirstOrDefault(measurement => measurement.MeasurementCategory == searchThisMeasurementType).State == State.MSH;

                            // The hybrid step is pending while the jaw is not meshed and the
                            // hybrid measurement (the impression's scan) is missing or does not yet
                            // show its patches in the jaw (its state is MSH once they are there).
                            if (scanStateFinished == false)
                            {
                                // The first measurement of the hybrid category itself decides
                                // whether the step is still open.
                                Measurement lastScan = measurements.FirstOrDefault(measurement => measurement.MeasurementCategory == instruction.MeasurementType);
                                if (lastScan == null)
                                {
                                    // The instruction is returned so the workflow stays on this
                                    // step rather than moving past it.
                                    s_logger.Error($"Reached processing WorkflowInstruction where the related measurement does not exist! Should never happen.");
                                    return instruction;
                                }
                                if (lastScan.State != State.MSH)
                                {
                                    return instruction;
                                }
                            }
                        }
                        break;
                }
            }

            return new WorkflowInstruction(WorkflowInstruction.InstructionType.End, "", "");
        }

        /// <summary>
        /// Example: if the next step is a measurement, ActionOnContinue becomes SelectNextScanTab.
        /// If the list is exhausted, WorkflowFinished becomes true. A Universal step falls to the
        /// default branch and gives DoNothing.
        /// </summary>
        public void UpdateNextAction(IList<Measurement> measurements)
        {
            UpdateFinishedState(measurements);

            WorkflowInstruction instruction = GetNextWorkflowInstruction(measurements);
            switch (instruction.Type)
            {
                case WorkflowInstruction.InstructionType.Measurement:
                    ActionOnContinue = ContinueActionType.SelectNextScanTab;
                    break;
                case WorkflowInstruction.InstructionType.Processing:
                    // Only hybrid processing steps, which the standard builder creates with this
                    // title, map to HybridProcessing.
                    if (instruction.MeasurementTitle.Equals(c_hybridProcessingMeasurementTitle))
                    {
                        ActionOnContinue = ContinueActionType.HybridProcessing;
                    }
                    break;
                case WorkflowInstruction.InstructionType.End:
                    WorkflowFinished = true;
                    break;
                default:
                    ActionOnContinue = ContinueActionType.DoNothing;
                    break;
            }
        }

        public void UpdateFinishedState(IList<Measurement> measurements)
        {
            WorkflowInstruction instruction = GetNextWorkflowInstruction(measurements);
            WorkflowFinished = (instruction.Type == WorkflowInstruction.InstructionType.End);
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// A single Universal step, done once any measurement exists, followed by End.
        /// </summary>
        private static List<WorkflowInstruction> CreateInstructionListForUniversalMode()
        {
            List<WorkflowInstruction> list = new List<WorkflowInstruction>();

            s_logger.Debug($"WorkflowGuide::CreateInstructionListForUniversalMode()");

            list.Add(new WorkflowInstruction(WorkflowInstruction.InstructionType.Universal, "", ""));
            list.Add(new WorkflowInstruction(WorkflowInstruction.InstructionType.End, "", ""));
            return list;
        }

        /// <summary>
        /// Both multi-case steps share the name MultiCase1 and differ only in scan layer, which is
        /// why the next-step search matches on layer. With EnableScanWaxUpFirst on and two
        /// iterations, the order is the wax-up layer (SCANLAYER2) and then the master (SCANLAYER1).
        /// With the setting off it is the reverse, and with one iteration only the master step is
        /// added.
        /// </summary>
        private static List<WorkflowInstruction> CreateInstructionListForMultiCase(bool withTwoIterations)
        {
            List<WorkflowInstruction> list = new List<WorkflowInstruction>();

            s_logger.Debug($"WorkflowGuide::CreateInstructionListForMultiCase()");

            if (Default.EnableScanWaxUpFirst)
            {
                if (withTwoIterations)
                {
                    list.Add(new WorkflowInstruction(WorkflowInstruction.InstructionType.Measurement, "MULTICASE_WAXUPLAYER", "MultiCase1", MeasurementDescription.MeasurementType.MultiScan, ScanLayerType.SCANLAYER2));
                }
                list.Add(new WorkflowInstruction(WorkflowInstruction.InstructionType.Measurement, "MULTICASE_MASTER", "MultiCase1", MeasurementDescription.MeasurementType.MultiScan, ScanLayerType.SCANLAYER1));
            }
            else
            {
                list.Add(new WorkflowInstruction(WorkflowInstruction.InstructionType.Measurement, "MULTICASE_MASTER", "MultiCase1", MeasurementDescription.MeasurementType.MultiScan, ScanLayerType.SCANLAYER1));
                if (withTwoIterations)
                {
                    list.Add(new WorkflowInstruction(WorkflowInstruction.InstructionType.Measurement, "MULTICASE_WAXUPLAYER", "MultiCase1", MeasurementDescription.MeasurementType.MultiScan, ScanLayerType.SCANLAYER2));
                }
            }

            list.Add(new WorkflowInstruction(WorkflowInstruction.InstructionType.End, "", ""));
            return list;
        }

        /// <summary>
        /// Adjusts the arches and articulation mode, asks ScanOrderFactory for the scan order, and
        /// turns each type into a measurement step, adding hybrid processing steps where they
        /// apply. It may add pure antagonist steps, appends End and then configures articulation,
        /// which needs WorkflowContainsVestibularScan set.
        /// </summary>
        private List<WorkflowInstruction> CreateInstructionListForStandardProject(DentalArches dentalArches, DentalProjectModel projectModel)
        {
            List<WorkflowInstruction> list = new List<WorkflowInstruction>();
            s_logger.Debug($"WorkflowGuide::CreateInstructionListForStandardProject()");

            Jaws jawsToScan = projectModel.DentalDefinition.Jaws;

            // Computed from the upper arch only, but applied to both arches below.
            bool copyDentureOrSituModeActive = dentalArches.Upper.UseFixatorOrArticulator || dentalArches.Upper.RegisterJaws;
            // && binds tighter than ||, so the test is (only antagonist and copy-denture/situ
            // mode) or partial antagonist. Antagonist teeth at indices 0 to 15 then become
            // AESTHETICPLATE before ScanOrderFactory receives the arches.
            if (dentalArches.Upper.IsOnlyAntagonist && copyDentureOrSituModeActive || dentalArches.Upper.IsPartialAntagonist)
            {
                for (int i = 0; i < 16; i++)
                {
                    if (dentalArches.Upper.GetSingleTooth(i).Type == eMType.emt_ANTAGONIST)
                    {
                        dentalArches.Upper.GetSingleTooth(i).Type = eMType.AESTHETICPLATE;
                    }
                }
            }

            if (dentalArches.Lower.IsOnlyAntagonist && copyDentureOrSituModeActive || dentalArches.Lower.IsPartialAntagonist)
            {
                for (int i = 0; i < 16; i++)
                {
                    if (dentalArches.Lower.GetSingleTooth(i).Type == eMType.emt_ANTAGONIST)
                    {
                        dentalArches.Lower.GetSingleTooth(i).Type = eMType.AESTHETICPLATE;
                    }
                }
            }

            // For AG with jaw registration, a Perpendicularity articulation mode is changed to
            // FlatSurface; ConfigureArticulationOptions can still override it with NoArticulation.
            if (SO.ApplicationSettings.Oem.OemSettings.IsAG && dentalArches.Upper.RegisterJaws &&
                projectModel.Articulation.Mode == Articulation.ArticulationMode.Perpendicularity)
            {
                projectModel.Articulation.Mode = Articulation.ArticulationMode.FlatSurface;
            }

            List<MeasurementDescription.MeasurementType> scanOrderList = ScanOrderFactory.CreateScanOrder(dentalArches, projectModel);

            // Computed before the loop, because each step's name depends on it.
            WorkflowContainsVestibularScan = scanOrderList.Contains(MeasurementDescription.MeasurementType.Vestibular)
                                             || scanOrderList.Contains(MeasurementDescription.MeasurementType.CopyDentureVestibular)
                                             || scanOrderList.Contains(MeasurementDescription.MeasurementType.REGISTRATION_SCAN_COPYDENTURE);
            // Starts at the lower jaw and follows the latest upper or lower step; the hybrid
            // checks read its presentation mode.
            Jaw lastProcessedJaw = jawsToScan.Lower;
            foreach (MeasurementDescription.MeasurementType measurementType in scanOrderList)
            {
                var measurement = new MeasurementDescription(measurementType);

                if (measurement.IsUpperJaw)
                {
                    lastProcessedJaw = jawsToScan.Upper;
                }
                else if (measurement.IsLowerJaw)
                {
                    lastProcessedJaw = jawsToScan.Lower;
                }
                else if (measurement.IsVestibular)
                {
                    projectModel.Articulation.BasedOnVestibularScan = true;
                    s_logger.Debug("Vestibular scan detected. Now whats the measurement name following?");
                }

                // With a vestibular scan in the workflow, a main-jaw type whose suffix is
                // "-upperjaw" is named ProjectName + "-upperjaw-unregistered". Without one, it is
                // ProjectName + "-upperjaw".
                string measurementname = Measurement.ProjectName + DentalFileNames.CreateWelnodorNamingSuffix(measurementType);

                if (WorkflowContainsVestibularScan)
                {
                    if (measurement.IsVestibular || measurement.IsMainJaw)
                    {
                        measurementname += DentalFileNames.SuffixUnregistered;
                    }
                }
                s_logger.Debug("Measurement title: [{0}] (type: [{1}])", measurementname, measurementType.ToString());
                // The title is the enum name of the type, and the name built above is the
                // measurement name.
                WorkflowInstruction instruction = new WorkflowInstruction(WorkflowInstruction.InstructionType.Measurement, measurementType.ToString(), measurementname, measurementType);
                list.Add(instruction);

                // The hybrid processing step is inserted right after the UpperJaw step when the
                // integer presentation mode of the tracked jaw equals c_hybridJawPresentationMode.
                // The LowerJaw step below works the same way.
                if (measurementType == MeasurementDescription.MeasurementType.UpperJaw && (int)lastProcessedJaw.PresentationMode == c_hybridJawPresentationMode)
                {
                    var instruction1 = new WorkflowInstruction(WorkflowInstruction.InstructionType.Processing,
                        c_hybridProcessingMeasurementTitle, Measurement.ProjectName + DentalFileNames.CreateWelnodorNamingSuffix(MeasurementDescription.MeasurementType.HybridScanUpperJaw), MeasurementDescription.MeasurementType.HybridScanUpperJaw, ScanLayerType.UNDEFINED);
                    list.Add(instruction1);
                }

                if (measurementType == MeasurementDescription.MeasurementType.LowerJaw && (int)lastProcessedJaw.PresentationMode == c_hybridJawPresentationMode)
                {
                    var instruction2 = new WorkflowInstruction(WorkflowInstruction.InstructionType.Processing,
                        c_hybridProcessingMeasurementTitle, Measurement.ProjectName + DentalFileNames.CreateWelnodorNamingSuffix(MeasurementDescription.MeasurementType.HybridScanLowerJaw), MeasurementDescription.MeasurementType.HybridScanLowerJaw, ScanLayerType.UNDEFINED);
                    list.Add(instruction2);
                }
            }

            // Covers an arch that is only antagonist combined with an empty or only-antagonist
            // opposite arch.
            bool perhapsPureOkOrUkScan = dentalArches.Upper.IsOnlyAntagonist && dentalArches.Lower.IsEmpty
                                         || dentalArches.Upper.IsEmpty && dentalArches.Lower.IsOnlyAntagonist
                                         || dentalArches.Upper.IsOnlyAntagonist && dentalArches.Lower.IsOnlyAntagonist;
            bool atLeastOneHybridJaw = jawsToScan.Upper.PresentationMode == Tools.PresentationType.HybridScan || jawsToScan.Lower.PresentationMode == PresentationType.HybridScan;
            // Any jaw in HybridScan presentation mode suppresses the pure steps. When both pure
            // conditions hold, the PURE_OK step is added before the PURE_UK step.
            if (perhapsPureOkOrUkScan && !atLeastOneHybridJaw)
            {
                if (dentalArches.Upper.IsOnlyAntagonist && !dentalArches.Lower.IsEmpty)
                {
                    string measurementname = Measurement.ProjectName + DentalFileNames.CreateWelnodorNamingSuffix(MeasurementDescription.MeasurementType.PURE_OK);
                    s_logger.Debug("Measurement name: [{0}] (type: [AntagonistOfLowerJaw])", measurementname);
                    WorkflowInstruction instruction = new WorkflowInstruction(WorkflowInstruction.InstructionType.Measurement, "UK_PURE_ANTAGONIST", measurementname, MeasurementDescription.MeasurementType.PURE_OK);
                    list.Add(instruction);
                }

                if (dentalArches.Lower.IsOnlyAntagonist && !dentalArches.Upper.IsEmpty)
                {
                    string measurementname = Measurement.ProjectName + DentalFileNames.CreateWelnodorNamingSuffix(MeasurementDescription.MeasurementType.PURE_UK);
                    s_logger.Debug("Measurement name: [{0}] (type: [AntagonistOfUpperJaw])", measurementname);
                    WorkflowInstruction instruction = new WorkflowInstruction(WorkflowInstruction.InstructionType.Measurement, "OK_PURE_ANTAGONIST", measurementname, MeasurementDescription.MeasurementType.PURE_UK);
                    list.Add(instruction);
                }
            }

            // End goes last. Articulation is configured only after the loop because it reads
            // WorkflowContainsVestibularScan.
            list.Add(new WorkflowInstruction(WorkflowInstruction.InstructionType.End, "", ""));

            ConfigureArticulationOptions(projectModel, dentalArches);

            return list;
        }

        
        /// <summary>
        /// Without a vestibular scan the mode is reset to NoArticulation, which also overrides the
        /// FlatSurface switch made earlier. When both arches are neither empty nor only antagonist
        /// and a vestibular scan exists, jaw registration is turned on, which can then enable the
        /// AG path below.
        /// </summary>
        private void ConfigureArticulationOptions(DentalProjectModel projectModel, DentalArches dentalArches)
        {
            if (!WorkflowContainsVestibularScan)
            {
                // default, if no vestibular scan is part of the workflow
                projectModel.Articulation.Mode = Articulation.ArticulationMode.NoArticulation;
            }



            bool bothJawsScannedWithVestibularScan = !(dentalArches.Upper.IsOnlyAntagonist || dentalArches.Lower.IsOnlyAntagonist || dentalArches.Upper.IsEmpty || dentalArches.Lower.IsEmpty) && WorkflowContainsVestibularScan;

            if (bothJawsScannedWithVestibularScan)
            {
                projectModel.Articulation.BasedOnVestibularScan = true;
                dentalArches.Upper.RegisterJaws = true;
            }

            bool isAg = SO.ApplicationSettings.Oem.OemSettings.IsAG && dentalArches.Upper.RegisterJaws;

            // AG with jaw registration always uses "ArtexCarbon"; otherwise the arch's external
            // articulator name is mapped to the internal one. The name is stored only if the
            // scanner offers that articulator, and in that case the scanner XML show value is also
            // updated.
            if (isAg || !String.IsNullOrEmpty(dentalArches.Upper.ArticulatorName))
            {
                var articulatorTypeName = isAg
                    ? "ArtexCarbon"
                    : ScanModeUtility.InternalArticulatorNameFromExternalName(dentalArches.Upper.ArticulatorName);

                var scannerInfo = SO.ScannerInfo.DeviceInfo.Current;
                if (scannerInfo.IsArticulatorAvailable(articulatorTypeName, true))
                {
                    scannerInfo.modifyFixatorShowValueInScannerXML(articulatorTypeName, true);
                    projectModel.Articulation.ArticulatorName = articulatorTypeName;
                }
                else if (scannerInfo.getCanUseFixatorForArticulation())
                {
                    s_logger.Error(String.Format(s_resources.ArticulatorNotFound, articulatorTypeName));
                }
            }
            else if (WorkflowContainsVestibularScan || dentalArches.Upper.RegisterJaws)
            {
                projectModel.Articulation.ArticulatorName = "NOARTICULATOR";
            }
        }
        #endregion Private Methods

        #region Private Properties

        /// <summary>
        /// Shared by the hybrid processing steps the standard builder creates and by
        /// UpdateNextAction, which matches on it.
        /// </summary>
        private const string c_hybridProcessingMeasurementTitle = "HYBRID";
        /// <summary>
        /// Compared with the integer value of the tracked jaw's PresentationMode when deciding
        /// whether to add a hybrid step.
        /// </summary>
        private const int c_hybridJawPresentationMode = 128;

        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
        private static readonly SO.Logging.Logger s_logger = SO.Logging.Logger.GetLogger("Workflow");

        #endregion Private Properties
    }
}
