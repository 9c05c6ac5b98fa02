/*
 * Runs the meshing stage of bite registration for the main window and rolls it back when needed.
 * FireMeshingForArticulation sets the articulation state and scanner UI, then computes per-jaw
 * thinning values. It then calls ArticulatedMeshing, which loads articulator settings from the
 * device interface, has the scanner mesh both jaws, and saves copies of the meshes moved back by
 * the inverted articulator transforms. On success the jaw measurements are pointed at the new
 * meshes, meshes are created and the project is saved. On failure or cancel,
 * DeleteArticulationResults removes meshes and resets the transformation.
 * LoadArticulatorParameters stores the axis point strings in SystemSettings, and
 * CalcTransformationIntoVirtualArticulatorSystem later reads and overwrites them.
 */
using ActivityControl;
using ActivityGUIElements.FlatGUI;
using Activity.ViewModels.Osw;
using AxesModul;
using DentInfoModul;
using FlatGUIFramework;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Runtime;
using MelbeRix;
using SO.SocketCommunication;
using SO.Logging;
using SO.Resources;
using CalviDex;
using TorneLin;
using TorneLin.Articulation;
using DalroTec;
using AlneVik;
using BelvoVex;
using RaltaTor;
using Automation;
using Tools;
using Activity.Workflow;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using StlOutputFormat = Tools.StlOutputFormat;
using TConvert = Tools.TConvert;

namespace Activity
{
    partial class MainWindow : WindowStateHandledForm, IAutomationClient
    {
        #region Methods ===========================================================================

        /// <summary>
        /// Only the final CreateMesh call is awaited, so everything before it runs on the caller's
        /// thread, including the blocking ArticulatedMeshing call. A failed or cancelled meshing
        /// returns early without saving. A successful one updates measurements, saves and may
        /// finalize the project automatically.
        /// </summary>
        public async Task FireMeshingForArticulation(IList<String> listOfLowerJawScanFiles, IList<String> listOfUpperJawScanFiles,
            IList<SimpleTrafo> trafoContainerFromOriginalPosToArticulatedFineMatchedPos, IEnumerable<Measurement> existingMeasurements)
        {
            // While the state is Meshing, IsArticulationRunning reports true. The success path
            // below sets it to Reset.
            m_ArticulationState = ArticulationState.Meshing;

            ScannerStatus = ScannerStatusType.Matching;
            HandleWorkflow();

            //Set ProcessingChain, if needed
            if (m_scanner.ProcessingManager != null && m_scanner.ProcessingChain == null)
            {
                // A processing chain is created only when a processing manager exists and no chain
                // is set yet. It is named after the first vestibular measurement, or "VEST" when
                // there is none.
                Measurement firstMeasurement = existingMeasurements.GetFirstOfType(MeasurementDescription.MeasurementType.Vestibular);
                m_scanner.ProcessingChain = (firstMeasurement != null)
                    ? new ProcessingChain(firstMeasurement.BaseFileName, ImportMethod.LoadFromPcmFiles)
                    : new ProcessingChain("VEST", ImportMethod.LoadFromPcmFiles);
            }

            // The Processing3d animation is used only when the setting is on and the UI supports
            // that state; otherwise the plain Matching state is shown.
            if (SO.ApplicationSettings.Properties.Settings.Default.EnableMeshingAnimation
                && m_scannerUserInterface.SupportsState(ScannerUserInterface.State.Processing3d))
            {
                m_scannerUserInterface.EnterState(ScannerUserInterface.State.Processing3d);
            }
            else
            {
                m_scannerUserInterface.EnterState(ScannerUserInterface.State.Matching);
            }

            // This must run before ArticulatedMeshing, because it writes skip, merge-radius and
            // hole-filling values into m_projectModel.Articulation, the object later handed to the
            // scanner.
            CalculateThinningSettingsForArticulation();

            // ArticulatedMeshing returns a TaskStatus rather than a Task. Only RanToCompletion
            // continues; Canceled and Faulted both take the abort branch.
            var artMeshTask = ArticulatedMeshing(listOfLowerJawScanFiles, listOfUpperJawScanFiles, trafoContainerFromOriginalPosToArticulatedFineMatchedPos);
            if (artMeshTask != TaskStatus.RanToCompletion)
            {
                //abort
                m_scannerUserInterface.EnterState(ScannerUserInterface.State.Ready);
                // A message box appears only for Faulted, so a cancel from the abort buttons
                // returns to Ready silently. Passing false keeps the articulation mode so the user
                // can retry in the same mode.
                if (artMeshTask == TaskStatus.Faulted) GUIFactory.ShowMessageBox(this, s_resources.INFORMATION, SO.Resources.Properties.Texts.MatchingFailed, MessageBoxButtons.OK);
                DeleteArticulationResults(false);
                ScannerStatus = ScannerStatusType.Ready;
                BlockTabChange = false;
                Viewer3D.SetViewerMode(ViewerMode.DraggingUp);
                Viewer3D.DisableButtons(false);
                DoStatusUpdate();
                return;
            }

            // Each jaw measurement found by name gets exactly one object: project directory,
            // backslash, measurement name and internal mesh extension. That is the name under
            // which ArticulatedMeshing saves the back-transformed mesh. ReevaluateState then reads
            // the new list.
            var measurmentUpperJaw = MeasurementStewart.GetMeasurementByBaseFileName(m_tabListVm.Measurements, m_projectModel.Articulation.UpperJawMeasurementName);
            if (measurmentUpperJaw != null)
            {
                measurmentUpperJaw.StatusInfo.Objects.Clear();
                string measurmentUpperJawMeshPath = m_projectModel.ProjectDirectory.Path + "\\" + m_projectModel.Articulation.UpperJawMeasurementName + RuntimeSettings.Instance.InternalMeshFormat.getExtension();
                measurmentUpperJaw.StatusInfo.AddToObjectList(measurmentUpperJawMeshPath);
                measurmentUpperJaw.ReevaluateState();
            }

            var measurmentLowerJaw = MeasurementStewart.GetMeasurementByBaseFileName(m_tabListVm.Measurements, m_projectModel.Articulation.LowerJawMeasurementName);
            if (measurmentLowerJaw != null)
            {
                measurmentLowerJaw.StatusInfo.Objects.Clear();
                string measurmentLowerJawMeshPath = m_projectModel.ProjectDirectory.Path + "\\" + m_projectModel.Articulation.LowerJawMeasurementName +
                                                    RuntimeSettings.Instance.InternalMeshFormat.getExtension();
                measurmentLowerJaw.StatusInfo.AddToObjectList(measurmentLowerJawMeshPath);
                measurmentLowerJaw.ReevaluateState();
            }

            // The current measurement is re-evaluated too, since it may be neither jaw
            // measurement.
            m_Measurement?.ReevaluateState();

            // Meshes for all measurements are created after the jaw objects are set, so the
            // measurements already list the new jaw mesh files.
            await MeasurementProcessor.CreateMesh(m_tabListVm.Measurements);

            // Additional scan layers are moved by the articulation transform before Save, so the
            // saved project holds them in articulated position.
            ApplyArticulationTrafoToAdditionalScanLayerMeshes();

            Save();

            m_scannerUserInterface.EnterState(ScannerUserInterface.State.Ready);
            // A current measurement without StatusInfo adopts the viewer's StatusInfo, renamed to
            // the measurement's base file name.
            if (m_tabListVm.CurrentMeasurement.StatusInfo == null)
            {
                Viewer3D.StatusInfo.Name = m_tabListVm.CurrentMeasurement.BaseFileName;
                m_tabListVm.CurrentMeasurement.StatusInfo = Viewer3D.StatusInfo;    
            }

            ScannerStatus = ScannerStatusType.Ready;
            m_ArticulationState = ArticulationState.Reset;
            BlockTabChange = false;
            Viewer3D.SetViewerMode(ViewerMode.DraggingUp);
            Viewer3D.DisableButtons(false);
            DoStatusUpdate();
            
            // Both jaw timestamps are overwritten with the newest timestamp of the current
            // measurement's PCM files, replacing the separate values ArticulatedMeshing took from
            // the two input lists.
            var referenceTimestamp = Files.GetLatestTimestampOfScanfiles(m_tabListVm.CurrentMeasurement.GetAllRelatedPCMFiles(false));
            m_projectModel.Articulation.UpperJawTimestamp = referenceTimestamp;
            m_projectModel.Articulation.LowerJawTimeStamp = referenceTimestamp;

            // Integration/Finalization of bite should start automatically.
            if (m_autoProceedArticulationWorkflow)
            {
                // m_autoProceedArticulationWorkflow is cleared by DeleteArticulationResults, so it
                // applies only when no rollback ran since it was set.
                FinalizeProjectAutomatically();
            }
        }
        /// <summary>
        /// Only main-jaw measurements with a dental arch are used. Values computed from the
        /// upper-jaw master go into the ...ForLowerJawMeshing fields. Values from a LowerJaw or
        /// ImpressionLower measurement go into the ...ForUpperJawMeshing fields. If several
        /// measurements match a branch, the last one wins. A null measurement list leaves all
        /// fields unchanged.
        /// </summary>
        public void CalculateThinningSettingsForArticulation()
        {
            if(m_tabListVm.Measurements == null)
                return;
            foreach (var meas in m_tabListVm.Measurements)
            {
                if(!meas.MeasurementCategory.IsMainJaw)
                    continue;
                if(meas.DentalArch == null)
                    continue;
                if (meas.MeasurementCategory.IsUpperJawMaster)
                {
                    m_projectModel.Articulation.SkipValueForLowerJawMeshing = ProcessingParameterProvider.GetImportSkipValue(meas.MeasurementCategory, meas.DentalArch.ClassifiesAsAntagonistJaw());
                    m_projectModel.Articulation.MergeRadiusForLowerJawMeshing = ProcessingParameterProvider.GetMeshingRadius(meas.MeasurementCategory, meas.ScanInfo, meas.DentalArch.ClassifiesAsAntagonistJaw());
                    m_projectModel.Articulation.HoleFillingRadiusForLowerJawMeshing = ProcessingParameterProvider.GetHoleFillingValue(meas.MeasurementCategory, meas.DentalArch.ClassifiesAsAntagonistJaw());
                }
                else if (meas.MeasurementCategory.Type == MeasurementDescription.MeasurementType.LowerJaw || meas.MeasurementCategory.Type == MeasurementDescription.MeasurementType.ImpressionLower)
                {
                    m_projectModel.Articulation.SkipValueForUpperJawMeshing = ProcessingParameterProvider.GetImportSkipValue(meas.MeasurementCategory, meas.DentalArch.ClassifiesAsAntagonistJaw());
                    m_projectModel.Articulation.MergeRadiusForUpperJawMeshing = ProcessingParameterProvider.GetMeshingRadius(meas.MeasurementCategory, meas.ScanInfo, meas.DentalArch.ClassifiesAsAntagonistJaw());
                    m_projectModel.Articulation.HoleFillingRadiusForUpperJawMeshing = ProcessingParameterProvider.GetHoleFillingValue(meas.MeasurementCategory, meas.DentalArch.ClassifiesAsAntagonistJaw());
                }
            }
        }

        /// <summary>
        /// Only NotStarted and Reset count as idle; Meshing and every other state count as running.
        /// </summary>
        public bool IsArticulationRunning()
        {
            switch (m_ArticulationState)
            {
                case ArticulationState.NotStarted:
                case ArticulationState.Reset:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Uses the default resetArticulationMode of true, so the mode falls back to Normal or
        /// DoNotArticulate. The viewer reloads the current measurement's status info, or its own
        /// when that is null.
        /// </summary>
        private void AbortArticulationMVR()
        {
            CleanupArticulationMVR();
            DeleteArticulationResults();
            Viewer3D.SetViewerMode(ViewerMode.DraggingUp);
            Viewer3D.LoadStatusInfo4Work(m_Measurement.StatusInfo ?? Viewer3D.StatusInfo);
            ScannerStatus = ScannerStatusType.Ready;
            BlockTabChange = false;
            DoStatusUpdate();
        }

        /// <summary>
        /// Resets the articulation and deletes the meshes calculated for it.
        /// To be called after a bite registration was aborted.
        /// </summary>
        private void DeleteArticulationResults(bool resetArticulationMode = true)
        {
            // This early return also leaves m_ArticulationState and
            // m_autoProceedArticulationWorkflow untouched.
            if (m_projectModel.Articulation.Mode == ArticulationMode.DoNotArticulate)
            {
                // nothing to be done here
                return;
            }

            // The articulated master jaw meshes go first, using the file names stored in the
            // articulation model.
            DeleteArticulatedMasterLayerMeshFiles();

            // Remove previously caclulated meshes that have nothing to do with the
            // master layers
            foreach (var meas in m_tabListVm.Measurements)
            {
                // Both jaw masters and copy-denture top or bottom measurements keep their meshes;
                // every other measurement loses all its mesh files.
                var isMaster = meas == m_tabListVm.Measurements.GetUpperJawMaster() || meas == m_tabListVm.Measurements.GetLowerJawMaster();
                if(isMaster)
                    continue;

                if(meas.MeasurementCategory.IsCopyDentureTopOrBottom)
                    continue;

                meas.DeleteAllMeshFiles();
            }

            var vestibularMaster = m_tabListVm.Measurements.GetVestibularMaster();
            // In OneBalanced mode the vestibular master is removed from the tab list, and only
            // when it is not the current measurement. Its status info is refreshed first. In other
            // modes only its mesh file and the same path with the STL extension are deleted.
            if (m_projectModel.Articulation.Mode == ArticulationMode.OneBalanced)
            {
                if(vestibularMaster != null && m_tabListVm.CurrentMeasurement != null && m_tabListVm.CurrentMeasurement != vestibularMaster)
                {
                    vestibularMaster.RefreshStatusInfoObject(m_projectModel.ProjectDirectory);
                    m_tabListVm.RemoveMeasurement(vestibularMaster, true, false);
                }
            }
            else if (vestibularMaster != null)
            {
                // Deleting the meshes is the fastest and safest way here.
                string filePath = vestibularMaster.MeshFileName;
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                var binaryStlFilePath = new FilePath(filePath) { Extension = new StlOutputFormat().getExtension() };
                if (File.Exists(binaryStlFilePath.Path))
                {
                    File.Delete(binaryStlFilePath.Path);
                }
            }

            // Clear transformation.
            m_projectModel.Articulation.ResetTransformation();

            if (resetArticulationMode)
            {
                // && binds tighter than ||, so this reads as (IsAG and amalgam mode) or PDI mode.
                // PDI mode therefore switches to DoNotArticulate for every OEM, while amalgam mode
                // does so only when IsAG is set.
                if (OemSettings.IsAG && m_projectModel.DentalDefinition.ScanMode == ScanModeTypes.SModelAmalgamInterceptalMode ||
                    m_projectModel.DentalDefinition.ScanMode == ScanModeTypes.SModelPdiIndexImpressionAndInterDigitalMode)
                {
                    m_projectModel.Articulation.Mode = ArticulationMode.DoNotArticulate;
                }
                else
                {
                    m_projectModel.Articulation.Mode = ArticulationMode.Normal;
                }
            }

            // Every measurement refreshes its status info from the project directory so the
            // deleted mesh files no longer show up.
            foreach (var measurement in m_tabListVm.Measurements)
            {
                measurement.RefreshStatusInfoObject(m_projectModel.ProjectDirectory);
            }

            // The return to NotStarted makes IsArticulationRunning false, and clearing the
            // auto-proceed flag stops a later meshing from finalizing on its own.
            m_ArticulationState = ArticulationState.NotStarted;
            m_autoProceedArticulationWorkflow = false;
        }

        /// <summary>
        /// Deletes the meshes of the upper and lower jaw of a possible previous selected artiulation mode,
        /// before a new one is processed.
        /// </summary>
        private void DeleteArticulatedMasterLayerMeshFiles()
        {
            // delete upper jaw local .stl and .m file
            if (!String.IsNullOrEmpty(m_projectModel.Articulation.UpperJawMeshFileName))
            {
                // An empty name skips the jaw. Otherwise the stored mesh file and its sibling with
                // the STL output extension are each deleted only if present.
                if (File.Exists(m_projectModel.Articulation.UpperJawMeshFileName))
                {
                    File.Delete(m_projectModel.Articulation.UpperJawMeshFileName);
                }
                var binaryStlFilePath = new FilePath(m_projectModel.Articulation.UpperJawMeshFileName) { Extension = new StlOutputFormat().getExtension() };
                if (File.Exists(binaryStlFilePath.Path))
                {
                    File.Delete(binaryStlFilePath.Path);
                }
            }

            // delete lower jaw local .stl and .m file
            if (!String.IsNullOrEmpty(m_projectModel.Articulation.LowerJawMeshFileName))
            {
                // Same as for the upper jaw, using LowerJawMeshFileName.
                if (File.Exists(m_projectModel.Articulation.LowerJawMeshFileName))
                {
                    File.Delete(m_projectModel.Articulation.LowerJawMeshFileName);
                }
                var binaryStlFilePath = new FilePath(m_projectModel.Articulation.LowerJawMeshFileName) { Extension = new StlOutputFormat().getExtension() };
                if (File.Exists(binaryStlFilePath.Path))
                {
                    File.Delete(binaryStlFilePath.Path);
                }
            }
        }
        /// <summary>
        /// Validates and stores the articulator strings without parsing axis points.
        /// ArticulatedMeshing uses it as a plain success check.
        /// </summary>
        private bool LoadArticulatorParameters()
        {
            return LoadArticulatorParameters(null, null);
        }

        /// <summary>
        /// The three strings are written into SystemSettings before they are validated, so a false
        /// return can still leave new values there. Each axis point must have exactly three items.
        /// The trafo may have 16 items, or none when the fixator is uncalibrated. Non-null arrays
        /// need at least three slots. For example, "10;20;30" fills them with 10, 20 and 30. Any
        /// exception yields false.
        /// </summary>
        private bool LoadArticulatorParameters(double[] RelativeAxisPoint1, double[] RelativeAxisPoint2)
        {
            try
            {
                if (string.IsNullOrEmpty(m_projectModel.Articulation.ArticulatorName))
                {
                    return false;
                }

                XmlInterface deviceInterface = SystemSettings.Instance.DeviceInterface;
                if (deviceInterface == null)
                {
                    return false;
                }
                string fixator = m_projectModel.Articulation.ArticulatorName;
                SystemSettings.Instance.AntagonistArticulatorAxisPoint1 = deviceInterface.get_Value("Activity102/Articulator/" + fixator + "/RelativeAxisPoint1");
                SystemSettings.Instance.AntagonistArticulatorAxisPoint2 = deviceInterface.get_Value("Activity102/Articulator/" + fixator + "/RelativeAxisPoint2");
                SystemSettings.Instance.AntagonistArticulatorTrafo = deviceInterface.get_Value("Activity102/Articulator/" + fixator + "/Trafo");


                if (MelbeRix.TConvert.GetSplitItemCount(SystemSettings.Instance.AntagonistArticulatorAxisPoint1) != 3)
                {
                    return false;
                }
                if (MelbeRix.TConvert.GetSplitItemCount(SystemSettings.Instance.AntagonistArticulatorAxisPoint2) != 3)
                {
                    return false;
                }

                int nTCount = MelbeRix.TConvert.GetSplitItemCount(SystemSettings.Instance.AntagonistArticulatorTrafo);
                if ((nTCount != 16) && (nTCount != 0))
                {
                    return false;
                }


                if (RelativeAxisPoint1 != null)
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        RelativeAxisPoint1[i] = MelbeRix.TConvert.ToDoubleSafe(MelbeRix.TConvert.GetSplitStringItem(';', SystemSettings.Instance.AntagonistArticulatorAxisPoint1, i));
                    }
                }

                if (RelativeAxisPoint2 != null)
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        RelativeAxisPoint2[i] = MelbeRix.TConvert.ToDoubleSafe(MelbeRix.TConvert.GetSplitStringItem(';', SystemSettings.Instance.AntagonistArticulatorAxisPoint2, i));
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        private TaskStatus ArticulatedMeshing(IList<String> listLowerJawFiles, IList<String> listUpperJawFiles,
                                     IList<SimpleTrafo> trafoContainerFromOriginalPosToArticulatedFineMatchedPos)
        {
            // The precise transforms are calculated first because the articulator branch and the
            // back-transformation below read them.
            m_projectModel.Articulation.CalculatePreciseArticulatorTransformation();

            // Each jaw timestamp comes from the newest of its own scan files.
            // FireMeshingForArticulation later replaces both on success.
            m_projectModel.Articulation.LowerJawTimeStamp = Files.GetLatestTimestampOfScanfiles(listLowerJawFiles);
            m_projectModel.Articulation.UpperJawTimestamp = Files.GetLatestTimestampOfScanfiles(listUpperJawFiles);

            // The articulator branch runs only for a non-empty name other than "NOARTICULATOR",
            // compared case-insensitively.
            if (m_projectModel.Articulation.ArticulatorName != null &&
            m_projectModel.Articulation.ArticulatorName.Length > 0 && !m_projectModel.Articulation.ArticulatorName.ToUpperInvariant().Equals("NOARTICULATOR"))
            {
                float[] lowerJawTrafoToArticulator = m_projectModel.Articulation.LowerJawPreciseTrafoToArticulator;
                float[] upperJawTrafoToArticulator = m_projectModel.Articulation.UpperJawPreciseTrafoToArticulator;

                // If the parameters fail to load or the fixator has no stored trafo, the
                // articulator trafo is updated from each jaw's precise transform. This happens
                // only for a non-null transform, with parameters reloaded before each update.
                if (!LoadArticulatorParameters() || !IsSelectedFixatorCalibrated())
                {
                    if (lowerJawTrafoToArticulator != null && LoadArticulatorParameters())
                    {
                        UpdateArticulatorTrafo(m_projectModel.Articulation.ArticulatorName, lowerJawTrafoToArticulator, true);
                    }
                    if (upperJawTrafoToArticulator != null && LoadArticulatorParameters())
                    {
                        UpdateArticulatorTrafo(m_projectModel.Articulation.ArticulatorName, upperJawTrafoToArticulator, false);
                    }
                }

                double[] T = new double[16];
                for (int r = 0; r < 16; ++r)
                {
                    T[r] = upperJawTrafoToArticulator[r];
                }

                // Both precise transforms are passed as double arrays. This line dereferences both
                // transforms directly.
                CalcJawAlignmentParameters(upperJawTrafoToArticulator.AsDouble(), lowerJawTrafoToArticulator.AsDouble());
            }

            // Recalculate Dental Arch to get correct internal crop position
            var curDentalArch = m_scanner.GetDentalArch();
            // The scanner's dental arch is swapped for a temporary articulated lower-jaw arch
            // while meshing. It is restored after both the success and the failure branch.
            var tmpDentalArch = new DentalArch(JawType.LowerJaw) { ScanType = DentalArchScanType.Articulated };
            m_scanner.SetDentalArch(tmpDentalArch);

            Viewer3D.DisableButtons(true);

            // Progress is routed to OnProgress. Either abort button cancels the token, and the
            // handlers are attached only around the blocking scanner call. ButtonAbort may be
            // null, but the dynamic-visibility button is used unchecked.
            var progress = new Progress<int>(OnProgress);
            var cancelTokenSource = new CancellationTokenSource();
            EventHandler cancelMeshing = (o, s) => cancelTokenSource.Cancel();
            if (ButtonAbort != null)
            {
                ButtonAbort.Click += cancelMeshing;
            }
            ButtonAbortWithDynamicVisibility.Click += cancelMeshing;
            m_scanner.StartMeshingAfterArticulation(m_projectModel.Articulation,
                    listLowerJawFiles, listUpperJawFiles, trafoContainerFromOriginalPosToArticulatedFineMatchedPos,
                    progress,
                    cancelTokenSource.Token);
            if (ButtonAbort != null)
            {
                ButtonAbort.Click -= cancelMeshing;
            }
            ButtonAbortWithDynamicVisibility.Click -= cancelMeshing;

            // The status starts as Faulted and becomes RanToCompletion only when both articulated
            // mesh files exist afterwards. The meshing call itself returns no result.
            var ts = TaskStatus.Faulted;
            if (File.Exists(m_projectModel.Articulation.UpperJawMeshFileName) &&
                   File.Exists(m_projectModel.Articulation.LowerJawMeshFileName))
            {
                // Remove any already loaded measurements
                Viewer3D.RemoveAllMeasurements();
                // The viewer is cleared and progress restarts at 4 before the jaw meshes are
                // written and imported.
                Viewer3D.OnProgress(4);

                if (!string.IsNullOrEmpty(m_projectModel.Articulation.UpperJawMeasurementName))
                {
                    try
                    {
                        // Without TrafoToVirtualArticulator, the back-transform is the inverse of
                        // the precise upper transform. Otherwise the inverse of the virtual
                        // articulator transform is combined, through getTransformed, with the
                        // inverse of the precise transform.
                        SimpleTrafo upperTofinalTrafoRaw;
                        var upperTofinalTrafo = new SimpleTrafo(m_projectModel.Articulation.UpperJawPreciseTrafoToArticulator);
                        if (m_projectModel.Articulation.TrafoToVirtualArticulator == null)
                        {
                            upperTofinalTrafoRaw = upperTofinalTrafo.getInversed();
                        }
                        else
                        {
                            upperTofinalTrafoRaw = new SimpleTrafo(m_projectModel.Articulation.TrafoToVirtualArticulator).getInversed();
                            upperTofinalTrafoRaw = upperTofinalTrafoRaw.getTransformed(upperTofinalTrafo.getInversed());

                            log.Debug("Upper trafo from articulated to original via Method2: \n{0}", upperTofinalTrafoRaw.ToString());

                        }
                        // The back-transformed copy is saved beside the articulated mesh, named
                        // after the measurement plus the internal mesh extension. Any exception is
                        // only logged and does not change the returned status.
                        var meshUpperJaw = MeshFileFactory.createFromFile(new FilePath(m_projectModel.Articulation.UpperJawMeshFileName));
                        meshUpperJaw.transform(upperTofinalTrafoRaw);
                        var outFile = Path.GetDirectoryName(m_projectModel.Articulation.UpperJawMeshFileName) +
                            "\\" + m_projectModel.Articulation.UpperJawMeasurementName + RuntimeSettings.Instance.InternalMeshFormat.getExtension();
                        meshUpperJaw.save(new FilePath(outFile));
                    }
                    catch (Exception e)
                    {
                        log.Error(e, "Exception in AntagonistUkOkVestMeshing");

                    }
                }

                if (!string.IsNullOrEmpty(m_projectModel.Articulation.LowerJawMeasurementName))
                {
                    try
                    {
                        // Same as for the upper jaw, using the lower jaw's precise transform and
                        // file names.
                        SimpleTrafo lowerTofinalTrafoRaw;
                        var lowerTofinalTrafo = new SimpleTrafo(m_projectModel.Articulation.LowerJawPreciseTrafoToArticulator);
                        if (m_projectModel.Articulation.TrafoToVirtualArticulator == null)
                        {
                            lowerTofinalTrafoRaw = lowerTofinalTrafo.getInversed();
                        }
                        else
                        {
                            lowerTofinalTrafoRaw = new SimpleTrafo(m_projectModel.Articulation.TrafoToVirtualArticulator).getInversed();
                            lowerTofinalTrafoRaw = lowerTofinalTrafoRaw.getTransformed(lowerTofinalTrafo.getInversed());
                        }
                        var meshLowerJaw = MeshFileFactory.createFromFile(new FilePath(m_projectModel.Articulation.LowerJawMeshFileName));
                        meshLowerJaw.transform(lowerTofinalTrafoRaw);
                        var outFile = Path.GetDirectoryName(m_projectModel.Articulation.LowerJawMeshFileName) +
                            "\\" + m_projectModel.Articulation.LowerJawMeasurementName + RuntimeSettings.Instance.InternalMeshFormat.getExtension();
                        meshLowerJaw.save(new FilePath(outFile));
                    }
                    catch (Exception e)
                    {
                        log.Error(e, "Exception in AntagonistUkOkVestMeshing");
                    }
                }

                // The viewer imports the articulated mesh files themselves, not the
                // back-transformed copies just saved.
                Viewer3D.ImportJawsUsingCustomColors(m_projectModel.Articulation.UpperJawMeshFileName, m_projectModel.Articulation.LowerJawMeshFileName);
                
                // Progress jumps to 100 and then resets to 0 so the bar clears.
                Viewer3D.OnProgress(100);
                Viewer3D.OnProgress(0);

                ts = TaskStatus.RanToCompletion;
            }
            else
            {
                log.Error("Error occurred in the course of meshing the articulated upper and lower jaw meshes");
                Viewer3D.OnProgress(0);
                // A missing mesh counts as Canceled only when an abort button requested
                // cancellation; otherwise it is Faulted.
                ts = cancelTokenSource.IsCancellationRequested ? TaskStatus.Canceled : TaskStatus.Faulted;
            }

            // Reset dental arch
            m_scanner.SetDentalArch(curDentalArch);
            return ts;
        }

        /// <summary>
        /// A fixator counts as calibrated when its device trafo string parses into a non-null
        /// transform. An empty name, "NOARTICULATOR", a missing device interface or any exception
        /// gives false.
        /// </summary>
        private bool IsSelectedFixatorCalibrated()
        {
            try
            {
                if (string.IsNullOrEmpty(m_projectModel.Articulation.ArticulatorName) ||
                    m_projectModel.Articulation.ArticulatorName.ToUpperInvariant().Equals("NOARTICULATOR"))
                {
                    return false;
                }

                XmlInterface deviceInterface = SystemSettings.Instance.DeviceInterface;
                if (deviceInterface == null)
                {
                    return false;
                }

                string fixator = m_projectModel.Articulation.ArticulatorName;
                return TConvert.GetTrafoFromString(deviceInterface.get_Value("Activity102/Articulator/" + fixator + "/Trafo")) != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Needs the axis point strings from LoadArticulatorParameters and returns at once when
        /// either is empty. The nine axis values become the rows of a rotation, with the
        /// translation in entries 3, 7 and 11. The axis points are rewritten in SystemSettings, so
        /// calling this twice without reloading transforms them twice.
        /// </summary>
        public void CalcTransformationIntoVirtualArticulatorSystem(double dMidArticulatorX, double dMidArticulatorY, double dMidArticulatorZ,
                                          double ax1, double ax2, double ax3,
                                          double ay1, double ay2, double ay3,
                                          double az1, double az2, double az3)
        {
            if (SystemSettings.Instance.AntagonistArticulatorAxisPoint1.Equals("") ||
                SystemSettings.Instance.AntagonistArticulatorAxisPoint2.Equals(""))
            {
                return;
            }

            log.Debug("Calculation of transformation into the virtual articulator system...");
            double[] T = new double[16]
            {
                ax1, ax2, ax3, 0,
                ay1, ay2, ay3, 0,
                az1, az2, az3, 0,
                0, 0, 0, 1 
            };

            double pDrillPointX = dMidArticulatorX;
            double pDrillPointY = dMidArticulatorY;
            double pDrillPointZ = dMidArticulatorZ;

            // The articulator center is rotated alone first, so the translation can be set to its
            // negation.
            AxesFuncs.TransformPoint(T, ref pDrillPointX, ref pDrillPointY, ref pDrillPointZ);

            //i have to subtract the translation part to calculate the transformation between two different koos systems
            T[3] = -pDrillPointX * 1000;
            T[7] = -pDrillPointY * 1000;
            T[11] = -pDrillPointZ * 1000;

            // calculate the position of the RelativeAxisPoint-Values in the virtual koo system
            double[] v1 = new double[3];
            double[] v2 = new double[3];
            for (int i = 0; i < 3; ++i)
            {
                // The axis points are parsed from their ';'-separated strings and then moved with
                // the center through the full transform.
                v1[i] = MelbeRix.TConvert.ToDoubleSafe(MelbeRix.TConvert.GetSplitStringItem(';', SystemSettings.Instance.AntagonistArticulatorAxisPoint1, i));
                v2[i] = MelbeRix.TConvert.ToDoubleSafe(MelbeRix.TConvert.GetSplitStringItem(';', SystemSettings.Instance.AntagonistArticulatorAxisPoint2, i));
            }

            AxesFuncs.TransformPoint(T, ref dMidArticulatorX, ref dMidArticulatorY, ref dMidArticulatorZ);
            AxesFuncs.TransformPoint(T, ref v1[0], ref v1[1], ref v1[2]);
            AxesFuncs.TransformPoint(T, ref v2[0], ref v2[1], ref v2[2]);

            log.Debug("new articulator center:  x:{0};  y:{1};  z:{2}", new object[] { dMidArticulatorX, dMidArticulatorY, dMidArticulatorZ });
            log.Debug("recalculated condyle 1:  x:{0};  y:{1};  z:{2}", new object[] { v1[0], v1[1], v1[2] });
            log.Debug("recalculated condyle 2:  x:{0};  y:{1};  z:{2}", new object[] { v2[0], v2[1], v2[2] });

            //Apply additional offsets to move the jaws into the welnodor default articulator position.

            if (m_projectModel.Articulation.MoveJawsIntoExocadsVirtualArticulatorSpace)
            {
                // Base offsets after the adjustments are x 30.24, y -27.79 (-30.54 + 2.75) and z
                // 24.0 (23.3 + 0.7). With "TYPEP", compared case-insensitively, y becomes -14.99
                // and z becomes 27.5.
                double offset_in_mm_x = 30.24;
                double offset_in_mm_y = -30.54;
                double offset_in_mm_z = 23.3;

                offset_in_mm_y = offset_in_mm_y + 2.75;
                offset_in_mm_z = offset_in_mm_z + 0.7;

                string fixatorName = m_projectModel.Articulation.ArticulatorName;
                if (!string.IsNullOrEmpty(fixatorName) && fixatorName.ToUpperInvariant().Equals("TYPEP"))
                {
                    log.Debug("Applied TypeP Shift");
                    offset_in_mm_x = offset_in_mm_x + 0;
                    offset_in_mm_y = offset_in_mm_y + 12.8;
                    offset_in_mm_z = offset_in_mm_z + 3.5;
                }

                // The offsets enter T scaled by 1000, but are added to the axis points unscaled.
                T[3] += offset_in_mm_x * 1000;
                T[7] += offset_in_mm_y * 1000;
                T[11] += offset_in_mm_z * 1000;

                log.Debug("ex-offset applied");
                v1[0] += offset_in_mm_x; v1[1] += offset_in_mm_y; v1[2] += offset_in_mm_z;
                v2[0] += offset_in_mm_x; v2[1] += offset_in_mm_y; v2[2] += offset_in_mm_z;

            }

            //overwrite system settings with preceding calculations
            SystemSettings.Instance.AntagonistArticulatorAxisPoint1 = String.Format("{0};{1};{2}", v1[0], v1[1], v1[2]);
            // The moved axis points replace the settings strings as "x;y;z" with default number
            // formatting.
            SystemSettings.Instance.AntagonistArticulatorAxisPoint2 = String.Format("{0};{1};{2}", v2[0], v2[1], v2[2]);

            //set the relative transformation
            m_projectModel.Articulation.TrafoToVirtualArticulator = new SimpleTrafo(T).ToFloatArray();
        }

        /// <summary>
        /// Clamps the input to [-1, 1] before Math.Acos, which returns NaN outside that range. A
        /// rounded 1.0000001 therefore gives 0 instead of NaN.
        /// </summary>
        private static double ArcCos(double x)
        {
            if (x > 1.0)
            {
                x = 1.0;
            }
            if (x < -1.0)
            {
                x = -1.0;
            }
            return Math.Acos(x);
        }

        /// <summary>
        /// Joins the first 16 entries with ';' using Convert.ToString, for example "1;0;0;...". A
        /// null array gives null, and the array must hold at least 16 values.
        /// </summary>
        private static string GetTrafoString(double[] T)
        {
            if (T == null)
            {
                return null;
            }

            string trafo = Convert.ToString(T[0]);
            for (int i = 1; i < 16; ++i)
            {
                trafo = String.Format("{0};{1}", trafo, Convert.ToString(T[i]));
            }
            return trafo;
        }

        #endregion
    }
}
