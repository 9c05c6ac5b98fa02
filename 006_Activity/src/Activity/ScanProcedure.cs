/*
 * Drives one measurement through its scan sequence according to its ScanState: prescan, global 3D
 * scan, optional presentation scans of tooth groups from the scan plan, then finish. Initialize
 * must run first, because the other methods act through the stored main window and scanner.
 * Continue, Back and Abort move the measurement forward or backward. Update mostly reapplies the
 * continue button and status message for the current state. Presentation scans loop through
 * ShowPresentationScanDialog, which re-enters itself for Back and Skip. FinishScanProcedure ends
 * the sequence by setting Finished and dropping the plan.
 */
using ActivityControl;

using System;
using System.Linq;

using Activity.Workflow;

using SO_ScanPlanning;

using Tools;

using ScanInfo = SO.ScannerInfo.DeviceInfo;
using Res = SO.Resources.ResourceManager;

namespace Activity
{
    internal static class ScanProcedure
    {
        /// <summary>
        /// Both fields are null until Initialize stores them, and every other method reaches the UI
        /// or the scanner through them.
        /// </summary>
        static MainWindow s_mainWindow = null;
        static Scanner s_scanner = null;

        public static void Initialize(MainWindow mainWindow, Scanner scanner)
        {
            s_mainWindow = mainWindow;
            s_scanner = scanner;
        }

        /// <summary>
        /// Calls the next function of the ScanProcedure.
        /// </summary>
        /// <param name="m">The current active measurement, calling the next function.</param>
        public static void Continue(Measurement m)
        {
            // Continue moves forward one step. An empty measurement starts preparation and a
            // finished prescan starts the global scan. After the global scan the choice is
            // object-holder groups, then multi-die modes, then finishing, in that priority order.
            switch (m.ScanState)
            {
                case ScanState.Empty:
                    s_mainWindow.HandlePrepareNewScan();
                    break;
                case ScanState.PrescanDone:
                    s_mainWindow.Start3DScan(m, ScanMethod.Global, ScanState.GlobalScanDone);
                    break;
                case ScanState.GlobalScanDone:
                    // All groups are cleared first, so every group counts as unscanned again, and
                    // any files from an earlier pass are gone before the dialog opens.
                    if (HasAnotherPresentationScan(m))
                    {
                        DeleteAllPresentationGroups(m);
                        ShowPresentationScanDialog(m);
                    }
                    else if (m.ScanInfo.PresentationMode == PresentationType.MultiDie)
                    {
                        // Multi-die modes use the main window's own triggers instead of the group
                        // dialog, because HasAnotherPresentationScan only covers object-holder
                        // modes.
                        s_mainWindow.TriggerMultiDiePresentationScan();
                    }
                    else if (m.ScanInfo.PresentationMode == PresentationType.MultiDiePlus)
                    {
                        s_mainWindow.TriggerMultiDiePlusPresentationScan();
                    }
                    else
                    {
                        FinishScanProcedure(m);
                    }
                    break;
                // After a group scan the dialog repeats for the next group until the plan reports
                // all groups done, and then the procedure finishes.
                case ScanState.PresentationScanDone:
                    if (HasAnotherPresentationScan(m))
                    {
                        ShowPresentationScanDialog(m);
                    }
                    else
                    {
                        FinishScanProcedure(m);
                    }
                    break;

                case ScanState.Finished:
                    break;
            }
        }

        /// <summary>
        /// Calls the previous function of the ScanProcedure.
        /// </summary>
        /// <param name="m">The current active measurement, calling the previous function.</param>
        public static void Back(Measurement m)
        {
            // Back steps to the previous stage. Before the global scan the tab restarts, and a
            // finished measurement restarts with true as the second argument. After the global
            // scan it returns to prescan verification only when 2D scan data exists, otherwise it
            // restarts the tab.
            switch (m.ScanState)
            {
                case ScanState.Empty:
                case ScanState.PrescanDone:
                    s_mainWindow.RestartTab(m, false);
                    break;

                case ScanState.GlobalScanDone:
                    if (m.ScanData2D == null)
                    {
                        s_mainWindow.RestartTab(m, false);
                    }
                    else
                    {
                        s_mainWindow.GoBackToVerifyPrescan(m);
                    }
                    break;

                case ScanState.Finished:
                    s_mainWindow.RestartTab(m, true);
                    break;

                case ScanState.PresentationScanDone:
                    // With a previously scanned group, that group's files are deleted and the
                    // dialog reopens. Without one, the step returns to global scan verification,
                    // which removes all group files.
                    if (m.ScanPlan.LastScannedGroup != null)
                    {
                        BackToPreviousPresentationGroup(m);
                    }
                    else
                    {
                        BackToVerifyGlobalScan(m);
                    }
                    break;
            }
        }

        /// <summary>
        /// Calls the Abort function of the ScanProcedure.
        /// </summary>
        /// <param name="m">The current active measurement, calling the Abort function.</param>
        public static void Abort(Measurement m)
        {
            // Abort cancels the step in progress. During presentation scanning the next unscanned
            // group's files are deleted and the dialog is shown again. A Finished measurement has
            // no step to abort, so that state throws.
            switch (m.ScanState)
            {
                case ScanState.Empty:
                    s_mainWindow.RestartTab(m, false);
                    break;

                case ScanState.PrescanDone:
                    s_mainWindow.GoBackToVerifyPrescan(m);
                    break;

                case ScanState.GlobalScanDone:
                case ScanState.PresentationScanDone:
                    DeletePresentationGroup(m.ScanPlan.NextUnscannedGroup);
                    ShowPresentationScanDialog(m);
                    break;

                case ScanState.Finished:
                    throw new InvalidOperationException("Function ScanProcedure.Abort was called but the passed measurement is in the ScanState.Finished. This situation should never occur.");
            }
        }

        /// <summary>
        /// Calls the Update function of the ScanProcedure.
        /// </summary>
        /// <param name="m">The current active measurement, calling the Update function.</param>
        public static void Update(Measurement m)
        {
            // Update reapplies the UI for the current state without moving it, except that it
            // finishes the procedure when no further scan is pending.
            switch (m.ScanState)
            {
                case ScanState.Empty:
                    s_mainWindow.HandlePrepareNewScan();
                    break;

                case ScanState.PrescanDone:
                    PrescanDone();
                    break;

                case ScanState.GlobalScanDone:
                    if (HasAnotherPresentationOrMultiDieScan(m))
                    {
                        GlobalScanDone();
                    }
                    else
                    {
                        FinishScanProcedure(m);
                    }

                    break;

                case ScanState.PresentationScanDone:
                    // With isolated point cloud display enabled, the presentation verification UI
                    // is shown even when no group remains, instead of finishing right away.
                    if (HasAnotherPresentationScan(m) || SystemSettings.Instance.ShowIsolatedPcmFilesDuringVerificationStep)
                    {
                        PresentationScanDone();
                    }
                    else
                    {
                        FinishScanProcedure(m);
                    }

                    break;

                case ScanState.Finished:
                    break;
            }
        }

        /// <summary>
        /// Calls the 3D scan function of the ScanProcedure.
        /// </summary>
        /// <param name="m">The current active measurement, calling the 3D scan function.</param>
        public static void StartScan(Measurement m)
        {
            // The scan method is chosen in priority order: real articulator, then multi-case
            // category, then a holder-based presentation mode. Only the presentation case is
            // paired with GlobalScanDone, and every other case with Finished.
            if (m.IsScannedWithRealArticulator())
            {
                s_mainWindow.Start3DScan(m, ScanMethod.Articulation, ScanState.Finished);
            }
            else if (m.MeasurementCategory.IsMultiCase)
            {
                s_mainWindow.Start3DScan(m, ScanMethod.MultiDie, ScanState.Finished);
            }
            else if (IsWithPresentationScan(m))
            {
                s_mainWindow.Start3DScan(m, ScanMethod.Global, ScanState.GlobalScanDone);
            }
            else
            {
                s_mainWindow.Start3DScan(m, ScanMethod.Global, ScanState.Finished);
            }
        }

        public static bool UseScanProcedure(Measurement m)
        {
            // Additional, correction and combine-mesh-registration measurements never use this
            // procedure. Any other measurement uses it only until it reaches Finished.
            if (m.MeasurementCategory.IsAdditional ||
                m.MeasurementCategory.IsCorrection ||
                m.MeasurementCategory.IsCombineMeshRegistration)
            {
                return false;
            }

            return m.ScanState != ScanState.Finished;
        }

        public static void SetActive(Measurement m)
        {
            // Activating a measurement restores the verification view for the step it was left in.
            // Empty and Finished need nothing here.
            switch (m.ScanState)
            {
                case ScanState.PrescanDone:
                    s_mainWindow.GoBackToVerifyPrescan(m);
                    break;

                case ScanState.GlobalScanDone:
                    BackToVerifyGlobalScan(m);
                    break;

                case ScanState.PresentationScanDone:
                    ShowPresentationScan(m.ScanPlan.LastScannedGroup);
                    break;
            }
        }

        public static ToothPresentationGroup GetCurrentPresentationGroup(Measurement m)
        {
            // A current group exists only after a presentation scan. In that state it is the last
            // scanned group, or null when there is no scan plan.
            if (m.ScanState != ScanState.PresentationScanDone) { return null; }
            return m.ScanPlan?.LastScannedGroup;
        }

        public static bool UseEnhancedScanStrategy { get; set; }

        public static void ShowPresentationScanDialog(Measurement m)
        {
            // With no unscanned group left, the method returns without showing the dialog or
            // changing any state.
            ToothPresentationGroup currentGroup = m.ScanPlan.NextUnscannedGroup;

            if (currentGroup == null)
            {
                return;
            }

            s_mainWindow.Viewer3D.FinishSave();

            // The dialog receives the next group, the last scanned group and the group count. Its
            // result decides between returning to verification, stepping back, skipping or
            // starting the scan.
            switch (s_mainWindow.ShowToothPresentationDialog(m.ScanInfo, m.DentalArch, currentGroup,
                                                             m.ScanPlan.LastScannedGroup, m.ScanPlan.NumberOfGroups))
            {
                case ActivityControl.Actions.ActionType.Error:
                case ActivityControl.Actions.ActionType.Cancel:
                    // Cancel and Error return to verification of the last scanned group when there
                    // is one. Otherwise they go to global scan verification, which also deletes
                    // all group files.
                    if (m.ScanPlan.LastScannedGroup != null)
                    {
                        ShowPresentationScan(m.ScanPlan.LastScannedGroup);
                    }
                    else
                    {
                        BackToVerifyGlobalScan(m);
                    }

                    break;

                // Back and Skip both end by reopening this dialog, so the method re-enters itself
                // once per step until a scan starts, the user cancels or all groups are done.
                case ActivityControl.Actions.ActionType.Back: // Back
                    BackToPreviousPresentationGroup(m);

                    break;

                case ActivityControl.Actions.ActionType.Skip: // Skip
                    SkipPresentationGroup(m, currentGroup);

                    break;

                default: // Start
                    StartPresentationScan(m, currentGroup);

                    break;
            }
        }

        static void BackToPreviousPresentationGroup(Measurement m)
        {
            // Mark group to be scanned again
            DeletePresentationGroup(m.ScanPlan.LastScannedGroup);

            // Go back to planning dialog
            ShowPresentationScanDialog(m);
        }

        /// <summary>
        /// Shows the verification step for one scanned group. Point cloud files are matched to the
        /// group by substring, so any file name containing the group's Id counts as belonging to
        /// it.
        /// </summary>
        static void ShowPresentationScan(ToothPresentationGroup group)
        {
            // Check if verification after scan isolates/ shows only the newly added/deleted pcm files of a group
            if (ScanInfo.VerificationAfterScan && SystemSettings.Instance.ShowIsolatedPcmFilesDuringVerificationStep)
            {
                // Files outside the group are hidden first and the group's own files are shown
                // second, leaving only that group's files visible.
                s_mainWindow.Viewer3D.SetVisibilityOfPcmFiles((string pcmFileName) => !pcmFileName.Contains(group.Id), false);
                s_mainWindow.Viewer3D.SetVisibilityOfPcmFiles((string pcmFileName) => pcmFileName.Contains(group.Id), true);
            }

            PresentationScanDone();
        }

        /// <summary>
        /// Returns to global scan verification. The state is forced back to GlobalScanDone whatever
        /// presentation state the measurement was in.
        /// </summary>
        static void BackToVerifyGlobalScan(Measurement m)
        {
            // Remove all presentation scans
            DeleteAllPresentationGroups(m);

            // Set back all other measurements to visible
            s_mainWindow.Viewer3D.SetAllMeasurementsVisibility(visible: true);

            m.ScanState = ScanState.GlobalScanDone;

            GlobalScanDone();
        }

        /// <summary>
        /// Clearing ScanningDone marks the group as not scanned for the plan's checks, and its
        /// files are removed by the group's Id.
        /// </summary>
        static void DeletePresentationGroup(ToothPresentationGroup group)
        {
            group.ScanningDone = false;

            s_mainWindow.Viewer3D.DeleteAndRemovePcmFiles(group.Id);
        }

        /// <summary>
        /// Skipping marks the group done without scanning it. The plan can therefore reach
        /// AllScanningDone with skipped groups, which finishes the procedure just as after a real
        /// scan.
        /// </summary>
        static void SkipPresentationGroup(Measurement m, ToothPresentationGroup group)
        {
            group.ScanningDone = true;

            if (m.ScanPlan.AllScanningDone)
            {
                FinishScanProcedure(m);
            }
            else
            {
                ShowPresentationScanDialog(m);
            }
        }

        /// <summary>
        /// Without a scan plan there are no groups to remove. Otherwise every group loses its files
        /// and its done flag.
        /// </summary>
        static void DeleteAllPresentationGroups(Measurement m)
        {
            if (m.ScanPlan == null)
            {
                return;
            }

            foreach (ToothPresentationGroup group in m.ScanPlan.AllGroups)
            {
                s_mainWindow.Viewer3D.DeleteAndRemovePcmFiles(group.Id);

                group.ScanningDone = false;
            }
        }

        /// <summary>
        /// Runs one presentation scan asynchronously. The UI switches to scanning before the
        /// connection check, so with no scanner connected the method returns with the UI prepared,
        /// the state unchanged and no call to On3DScanFinished.
        /// </summary>
        static async void StartPresentationScan(Measurement m, ToothPresentationGroup group)
        {
            // With isolated display enabled, all measurements are hidden during the scan.
            // FinishScanProcedure and BackToVerifyGlobalScan make them visible again.
            if (ScanInfo.VerificationAfterScan && SystemSettings.Instance.ShowIsolatedPcmFilesDuringVerificationStep)
            {
                s_mainWindow.Viewer3D.SetAllMeasurementsVisibility(visible: false);
            }

            s_mainWindow.Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.GlobalMode);

            // Switch UI to PresentationScan
            s_mainWindow.Prepare3DScan(m);

            if (!s_scanner.Connected)
            {
                return;
            }

            // Start blinking indicator
            group.IsScanning = true;

            // Trigger scan
            bool success = await s_scanner.Scanning.TriggerPresentationScan(m.ProjectModel.ProjectDirectory.Path + m.BaseFileName,
                                                                             m.ScanInfo, m.DentalArch, m.ProcessingChain, 
                                                                             group);

            // Update state
            if (success)
            {
                // Only a successful scan advances the state and marks the group done. After a
                // failure the group stays unscanned and the state keeps its previous value.
                m.ScanState = ScanState.PresentationScanDone;
                group.ScanningDone = true;
            }

            // Stop blinking indicator
            group.IsScanning = false;

            // Finish
            s_mainWindow.On3DScanFinished(success);
        }

        /// <summary>
        /// This is true for both object-holder and multi-die-holder modes. StartScan uses it to
        /// decide whether the global scan is paired with GlobalScanDone.
        /// </summary>
        static bool IsWithPresentationScan(Measurement m)
        {
            return m.ScanInfo.PresentationMode.ScannedInObjectHolder()
                  || m.ScanInfo.PresentationMode.ScannedInMultiDieHolder();
        }

        /// <summary>
        /// Only object-holder modes count here, and only while a scan plan exists with groups not
        /// yet done. A null plan means no further scan.
        /// </summary>
        static bool HasAnotherPresentationScan(Measurement m)
        {
            return m.ScanInfo.PresentationMode.ScannedInObjectHolder()
                  && m.ScanPlan != null && !m.ScanPlan.AllScanningDone;
        }

        /// <summary>
        /// Adds the MultiDie and MultiDiePlus modes, which Update treats as pending work after the
        /// global scan even without a plan.
        /// </summary>
        static bool HasAnotherPresentationOrMultiDieScan(Measurement m)
        {
            return HasAnotherPresentationScan(m) || m.ScanInfo.PresentationMode == PresentationType.MultiDie || m.ScanInfo.PresentationMode == PresentationType.MultiDiePlus;
        }

        static void PrescanDone()
        {
            // Sets what the Continue button does next, so Continue after adjusting the 2D prescan
            // starts the 3D scan. Tab changes are blocked and the button is enabled.
            s_mainWindow.WorkflowGuide.ActionOnContinue = WorkflowGuide.ContinueActionType.StartScanAfter2DScan;

            MainWindow.BlockTabChange = true;
            s_mainWindow.EnableContinueButton(true);
            s_mainWindow.ChangeStatusMessage(string.Empty, string.Empty, string.Format(Res.Instance.TutorAdvice_Adjust2D, Res.Instance.ThreeD));
        }

        /// <summary>
        /// GlobalScanDone and PresentationScanDone differ from PrescanDone only in their status
        /// text and in leaving the continue action unchanged.
        /// </summary>
        static void GlobalScanDone()
        {
            MainWindow.BlockTabChange = true;
            s_mainWindow.EnableContinueButton(true);
            s_mainWindow.ChangeStatusMessage(string.Empty, Res.Instance.CheckGlobalScan + System.Environment.NewLine, Res.Instance.GeneralContinueMessage);
        }

        static void PresentationScanDone()
        {
            MainWindow.BlockTabChange = true;
            s_mainWindow.EnableContinueButton(true);
            s_mainWindow.ChangeStatusMessage(null, Res.Instance.CheckPresentationScan + System.Environment.NewLine, Res.Instance.GeneralContinueMessage);
        }

        /// <summary>
        /// Ends the procedure for the measurement. Visibility and view mode are reset, the state
        /// becomes Finished, the clip plane is applied again against all tab measurements, and the
        /// scan plan is dropped.
        /// </summary>
        static void FinishScanProcedure(Measurement m)
        {
            // Set all measurements back visible
            s_mainWindow.Viewer3D.SetAllMeasurementsVisibility(visible: true);

            // Set to GlobalMode
            s_mainWindow.Viewer3D.SetViewMode(ActivityControl.Viewer3DControl.ViewModePreset.GlobalMode);

            // Finish
            m.ScanState = ScanState.Finished;

            // Set the matching clipplane again for this measurement, to have it cut the 3D model with the
            // correct plane.
            m.ActivateClipPlane(MainWindow.TabListVm.Measurements);

            // Dropping the plan makes HasAnotherPresentationScan false and
            // DeleteAllPresentationGroups a no-op for this measurement afterwards.
            m.ScanPlan = null;

            // The status update runs after the state and the plan have been changed.
            s_mainWindow.DoStatusUpdate();
        }
    }
}
