/*
 * Drives the main window's scan workflow. HandleWorkflow asks EvaluateNextWorkflowState for the
 * first matching state in a fixed priority list. Unless that state keeps its own UI, it resets
 * buttons and messages first. It then dispatches to a per-state handler and finally sets the
 * scanner's user interface state. UpdateWorkflow routes by ScannerStatus and reaches
 * HandleWorkflow only when the scanner is Ready, while ProceedWithWorkflow acts on the current
 * state or on WorkflowGuide.ActionOnContinue. Restarting tabs and starting or stopping additional
 * and correction scans change measurements and the shared fields myAdditionalScan and
 * m_CorrectionScan, then call HandleWorkflow or DoStatusUpdate so the buttons match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ActivityControl;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using Activity.ViewModels.Osw;
using Activity.Workflow;
using FlatGUIFramework;
using ScanModeling.Objects;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Oem;
using SO.SocketCommunication;
using SO_Text;
using MultiViewRegistration;
using SharpGL;
using UnitsNet;
using UnitsNet.Units;
using Point = System.Drawing.Point;
using Action = ActivityControl.Actions.Action;
using System.Threading.Tasks;
using Tools;
using SO.Utils;
using Timer = System.Timers.Timer;
using Automation;
using System.Windows;
using TorneLin;
using System.IO.Compression;

namespace Activity
{
    internal partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient, ISocketCommunicationClient
    {

        /// <summary>Restarts the specified tab.</summary>
        /// <param name="m">The measurement connected to the tab.</param>
        /// <param name="bShowTheReallyStartOverQuestion">
        ///   <c>true</c> to show restart confirmation dialog; otherwise, <c>false</c>.
        /// </param>
        public void RestartTab(Measurement m, bool bShowTheReallyStartOverQuestion)
        {
            // The question is skipped when the flag is false. When it is asked and answered with
            // anything but Yes, nothing is changed: the scanner UI, the viewer and the measurement
            // data stay as they were.
            if (bShowTheReallyStartOverQuestion && !AskToRestartTab(m))
            {
                // User clicked "No" except when it was initiated by a tab change event
                // nothing to do for the app, continue with current tab
                return;
            }

            m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Scanning);

            Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);

            //Rescan more than prescanned data not possible
            m.CanScan2D = true;

            StopProjectionForToothPositions();

            // Intercusp articulation counts as present only for a non-vestibular tab. When it is
            // present, the articulation results are kept even if this category impacts
            // articulation.
            bool wasArticulationPresent = m_projectModel.Articulation.Mode ==
                                       TorneLin.Articulation.ArticulationMode.IntercuspArticulation &&
                                       !m.MeasurementCategory.IsVestibular;

            if (m.MeasurementCategory.ImpactsArticulation && !wasArticulationPresent)
            {
                // The argument is false only for VarioSimAdditional tabs, so only those delete the
                // articulation results with that flag cleared.
                DeleteArticulationResults(m.MeasurementCategory.Type != MeasurementDescription.MeasurementType.VarioSimAdditional);
            }

            // Data is deleted first and then the state is re-evaluated, so the measurement's state
            // is derived from the now empty data.
            m.DeleteAllData();
            m.ReevaluateState();

            m.CanEdit = true;
			
            // Clears both the viewer data and its system transformation, so neither geometry nor
            // transform from the old scan remains.
            Viewer3D.ClearData();
            Viewer3D.setSystemTrafo(null);

            Viewer3D.StatusInfo.Name = m.StatusInfo.Name;

            // Multi-case measurements skip re-enabling. For the others, the cast yields null for
            // anything but a DentDefineMeasurement, and any exception from SetEnabled is swallowed
            // so the restart continues.
            if (!m.MeasurementCategory.IsMultiCase)
            {
                try { (m as DentDefineMeasurement)?.SetEnabled(true); }
                catch { }
            }

            if (m.MeasurementCategory.IsAdditional)
            {
                // Additional tabs are not kept. 2D scanning is switched off again here, overriding
                // the true set above. The tab is then removed and replaced by a new active
                // AdditionalScan in myAdditionalScan, with the same title and a mode derived from
                // the category.
                m.CanScan2D = false;

                ScanModeTypes modeType = AdditionalScan.DetermineAdditionalScanModeType(m.MeasurementCategory);

                MultiDieHolder tempHolder = null;
                if (m.MeasurementCategory.IsMultiCase)
                {
                    // A multi-case category is expected to be a MultiCaseMeasurement here; the
                    // direct cast throws otherwise. Its die holder is carried over into the new
                    // additional scan.
                    tempHolder = ((MultiCaseMeasurement) m).Holder;
                }

                m_tabListVm.RemoveMeasurement(m, false, true);
                myAdditionalScan = new AdditionalScan(modeType, tempHolder) { DisplayName = m.Title, ScanState = AdditionalScan.AdditionalScanState.Active };
            }

            if (m.MeasurementCategory.IsCorrection)
            {
                // Correction tabs are removed and the running correction scan is stopped.
                // StopCorrectionScan reads m_CorrectionScan without a null check, so a correction
                // scan must exist here.
                m_tabListVm.RemoveMeasurement(m, false, true);
                StopCorrectionScan();
            }

            if (m.MeasurementCategory.IsHybrid)
            {
                DeleteHybridScanProcessingResults(m);
            }

            if (m.MeasurementCategory.IsCopyDentureResult)
            {
                // Restarting a copy-denture result shows the draft and preparation tabs of the
                // same jaw again before the result tab itself is removed. Any type other than
                // CopyDentureUpperJaw takes the lower-jaw branch.
                if (m.MeasurementCategory.Type == MeasurementDescription.MeasurementType.CopyDentureUpperJaw)
                {
                    m_tabListVm.ShowTab(m_tabListVm.TabViewModels.GetFirstOfType(MeasurementDescription.MeasurementType.CopyDentureDraftUpperJaw));
                    m_tabListVm.ShowTab(m_tabListVm.TabViewModels.GetFirstOfType(MeasurementDescription.MeasurementType.CopyDenturePreparationUpperJaw));
                }
                else
                {
                    m_tabListVm.ShowTab(m_tabListVm.TabViewModels.GetFirstOfType(MeasurementDescription.MeasurementType.CopyDentureDraftLowerJaw));
                    m_tabListVm.ShowTab(m_tabListVm.TabViewModels.GetFirstOfType(MeasurementDescription.MeasurementType.CopyDenturePreparationLowerJaw));
                }
                
                m_tabListVm.RemoveMeasurement(m, false, true);
            }

			// Status info is refreshed against the project directory only after all tab removals,
			// then the UI status is updated.
			m.RefreshStatusInfoObject(m_projectModel.ProjectDirectory);
            DoStatusUpdate();
        }

        /// <summary>
        /// go back (before completed 2D scan) and verify the 2D scan:
        /// </summary>
        public void GoBackToVerifyPrescan(Measurement m)
        {
            // Without a new scan workflow, the PCM files and all viewer measurements are removed;
            // with one, they are left in place.
            if (m_newScanWorkflow == null)
            {
                m.DeleteAllPCMFiles();
                Viewer3D.RemoveAllMeasurements();
            }
            // Switches to the 2D view and drops the arch's 3D positions, if the measurement has an
            // arch, so the PrescanDone state matches the data that remains.
            ViewIs2d = true;
            m.DentalArch?.Discard3DPositions();
            m.ScanState = ScanState.PrescanDone;
            DoStatusUpdate();
        }

        private string AskUserForANameForAdditionalScan(ScanModeTypes mode)
        {
            // Maps the mode to a measurement type, whose count sets the suggested number. For
            // example, with two existing tabs of that type, the default text is the title followed
            // by 3.
            MeasurementDescription.MeasurementType type = AdditionalScan.DetermineAdditionalScanMeasurementType(mode);
            int nnew = GetNumberOfMeasurements(type);

            string title;

            // Any type not listed falls back to the generic additional title.
            switch (type)
            {
                case MeasurementDescription.MeasurementType.Additional: title = s_resources.MeasurementTitleAdditional;
                    break;
                case MeasurementDescription.MeasurementType.AdditionalOcclusion: title = s_resources.Occlusion;
                    break;
                case MeasurementDescription.MeasurementType.AdditionalArticulator: title = s_resources.Articulator;
                    break;
                case MeasurementDescription.MeasurementType.AdditionalMultiCase: title = s_resources.MeasurementTitleAdditionalMultiCase;
                    break;
                default: title = s_resources.MeasurementTitleAdditional;
                    break;
            }
            string startValue = string.Format("{0} {1}", title, (nnew + 1));

            string strRes;
            using (InputTextDialog dlg = GUIFactory.CreateInputTextDialog(s_resources.A_Q_TabName_Head, s_resources.A_Q_TabName, startValue, (string name) =>
            {
                // The validator returns null to accept. It rejects an empty name and any name
                // whose sanitized project-prefixed form equals an existing base file name, both
                // upper-cased.
                bool nameExists = m_tabListVm.Measurements.Any(m => m.BaseFileName.ToUpperInvariant().Equals(TextUtilities.sanitizeText(Measurement.ProjectName + "_" + name).ToUpperInvariant()));
                return String.IsNullOrEmpty(name) || nameExists ? s_resources.A_Q_TabName_Invalid : null;
            }))
            {
                dlg.ShowModal(this);
                // Cancelling returns null, which callers treat as no scan being started. The
                // dialog's confirming action is Continue (SO) or Ok (AG), so only Cancel drops the name.
                if (dlg.SelectedAction == (int)ActionType.Cancel)
                {
                    return null;
                }
                // Any result other than Cancel takes the typed text.
                strRes = dlg.InputFieldText;
            }
            // The returned name is sanitized the same way as in the duplicate check, but without
            // the project prefix.
            return TextUtilities.sanitizeText(strRes);
        }

        /// <summary>
        /// Create and prepare the additional scan
        /// </summary>
        /// <param name="type">The mode type of the scan.</param>
        private void StartAdditionalScan(ScanModeTypes type)
        {
            string dname;
            // AG skips the dialog and always counts Additional tabs, whatever the mode.
            // With one such tab, the name is "AddScan 2".
            if (OemSettings.IsAG)
            {
                int nnew = GetNumberOfMeasurements(MeasurementDescription.MeasurementType.Additional) + 1;
                dname = "AddScan " + nnew;
            }
            else
            {
                dname = AskUserForANameForAdditionalScan(type);
            }

            // dname is null if the dialog was cancelled
            if ( dname != null )
            {
                // Cancelling leaves myAdditionalScan unchanged, but HandleWorkflow still runs so
                // the buttons are re-evaluated.
                myAdditionalScan = new AdditionalScan(type) { DisplayName = dname, ScanState = AdditionalScan.AdditionalScanState.Active };
            }
            HandleWorkflow();
        }

        private void StopAdditionalScan()
        {
            // The XML file named after the display name in the project folder is deleted first.
            // myAdditionalScan must be set, since its name is read before any check.
            string folder = m_projectModel.ProjectDirectory.Path;
            string fname = myAdditionalScan.DisplayName + ".xml";
            string xpath = Path.Combine(folder, fname);
            if (File.Exists(xpath))
            {
                File.Delete(xpath);
            }

            // The scan's other files are removed before the field is cleared. The workflow is then
            // re-evaluated without an additional scan.
            myAdditionalScan.removeAssociatedFiles();

            myAdditionalScan = null;

            HandleWorkflow();
        }

        private async Task StartCorrectionScan()
        {
            // Make sure the model state reflects the prescan before we create a new measurement
            Measurement tabForExistingPrescan = m_tabListVm.CurrentMeasurement;
            if (!File.Exists(tabForExistingPrescan.MeshFileName))
            {
                // A mesh is created for the current tab only if its mesh file is missing, and it
                // is awaited before any correction scan is created.
                await MeasurementProcessor.CreateMesh(new List<Measurement>{ m_tabListVm.CurrentMeasurement });
            }

            // Stop previous correction scan
            if (m_CorrectionScan != null)
            {
                // The previous scan is finalized, and its reference measurement becomes current
                // again before the new scan is created.
                m_CorrectionScan.finalize();
                ScannerStatus = ScannerStatusType.Ready;
                m_tabListVm.CurrentMeasurement = m_CorrectionScan.ReferenceMeasurement;
                m_CorrectionScan = null;
            }

            // Start new correction scan:
            m_CorrectionScan = new CorrectionScan(m_tabListVm, Viewer3D, m_multiViewUIAdapter, FlatProgress, m_projectModel.ProjectDirectory) { PreviousWorkflowGuideAction = WorkflowGuide.ActionOnContinue };
            WorkflowGuide.ActionOnContinue = WorkflowGuide.ContinueActionType.ProceedWithCorrection;

            // The handler is kept in a field so that the same delegate instance can be removed
            // again in StopCorrectionScan.
            m_CorrectionRegistrationCompletedUpdate = OnCorrectionRegistrationCompletedUpdate;
            m_CorrectionScan.RegistrationCompletedEvent += m_CorrectionRegistrationCompletedUpdate;
            HandleWorkflow();
        }

        private void StopCorrectionScan()
        {
            // Reverses StartCorrectionScan in order: restore the Continue action, unhook the
            // handler, finalize, and return to the reference tab. It then clears the field,
            // re-enables mesh editing, saves and updates the status. m_CorrectionScan must be
            // non-null.
            WorkflowGuide.ActionOnContinue = m_CorrectionScan.PreviousWorkflowGuideAction;
            m_CorrectionScan.RegistrationCompletedEvent -= m_CorrectionRegistrationCompletedUpdate;
            m_CorrectionScan.finalize();
            ScannerStatus = ScannerStatusType.Ready;
            m_tabListVm.CurrentMeasurement = m_CorrectionScan.ReferenceMeasurement;
            m_CorrectionScan = null;
            ButtonModifyMesh.Enabled = true;
            Save();
            DoStatusUpdate();
        }

        public bool AskToRestartTab(Measurement m)
        {
            // When called off the UI thread, the method re-runs itself on the UI thread through
            // Invoke and returns that result, because WinForms dialogs belong on the UI thread.
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<bool>(() => { return AskToRestartTab(m); }));
            }

            string res;

            // Picks the tab name used in the question. Preparation and denture-draft types share
            // the jaw names, both mushbite types share one name, and any other type uses the
            // measurement title.
            switch (m.MeasurementCategory.Type)
            {
                case MeasurementDescription.MeasurementType.PreparationUpperJaw: res = s_resources.UpperJaw;
                    break;
                case MeasurementDescription.MeasurementType.PreparationLowerJaw: res = s_resources.LowerJaw;
                    break;
                case MeasurementDescription.MeasurementType.PreparationVestibular: res = s_resources.VestibularTab;
                    break;
                case MeasurementDescription.MeasurementType.MushbiteUpper:
                case MeasurementDescription.MeasurementType.MushbiteLower: res = s_resources.Mushbite;
                    break;
                case MeasurementDescription.MeasurementType.DentureDraftLowerJaw: res = s_resources.LowerJaw;
                    break;
                case MeasurementDescription.MeasurementType.DentureDraftUpperJaw: res = s_resources.UpperJaw;
                    break;
                case MeasurementDescription.MeasurementType.OrthodonticInsertVestibular: res = s_resources.ALLIN_INSERT_VESTIBULAR_TITLE;
                    break;
                case MeasurementDescription.MeasurementType.OrthodonticInsertUniversalPlate: res =s_resources.ALLIN_INSERT_UNIVERSALPLATE_TITLE;
                    break;
                default: res = m.Title;
                    break;
            }

            // Only Yes maps to Ok, so No or any other way of closing the box returns false.
            var list = new List<Action>() {
                new Action( s_resources.Yes, ActionType.Ok, true ),
                new Action( s_resources.NoButton, ActionType.Cancel, false, true ),
            };
            var box = GUIFactory.CreateSelectionBox(s_resources.StartOver, String.Format(s_resources.StartOverQuestion, res), list);
            box.ShowModal(this);
            return (int)ActionType.Ok == box.SelectedAction;
        }

        private async Task FinalizeProject(bool bCloseApplication)
        {
            // An already finished project goes straight to OnProjectFinished without asking
            // anything.
            if (IsProjectFinished())
            {
                OnProjectFinished(bCloseApplication);
                return;
            }

            // When automatic finishing is not possible either, nothing happens.
            if (IsAutomaticProjectFinishPossible())
            {
                // No aborts. Retry still meshes but stops before finishing. Any other answer
                // finishes once the project counts as finished.
                DialogResult result = AskHowToAutoFinish();
                if (result == DialogResult.No)
                {
                    return;
                }
                // With articulation pending, the answer and the close flag go to
                // ProceedWithArticulation. It stores them in m_closeApplication and
                // m_finsihProjectResult, which FinalizeProjectAutomatically reads. Meshing is
                // skipped on this path.
                if (IsToProceedWithArticulation())
                {
                    ProceedWithArticulation(true, bCloseApplication, result);
                    return;
                }
                if (!IsMeshingFinished())
                {
                    // Meshes are created only when meshing is not already finished, and the status
                    // is refreshed before the finished check below.
                    await MeasurementProcessor.CreateMesh(m_tabListVm.Measurements);
                    DoStatusUpdate();
                }

                if (result == DialogResult.Retry)
                {
                    return;
                }

                if (!IsProjectFinished())
                {
                    return;
                }

                OnProjectFinished(bCloseApplication);
            }
        }

        /// <summary>
        /// Creates the meshes and output files, then closes the project or the application.
        /// </summary>
        private async Task FinalizeProjectAutomatically()
        {
            // Meshes every measurement in the tab list before any output file is written.
            await MeasurementProcessor.CreateMesh(m_tabListVm.Measurements);

            Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);

            // Generate STL files for each measurement with a mesh:
            if (SO.ApplicationSettings.Properties.Settings.Default.OutputFormatType == OutputFormatTypes.STL)
            {
                CreateStlFiles();
            }

            // re-save ply and stl output with mesh transformation applied
            if (!SO.ApplicationSettings.Properties.Settings.Default.MeshTransformation.IsDefault)
            {
                ResavePlyWithCustomTransformation();
            }

            // Uses the dialog answer stored by ProceedWithArticulation: with Retry, the output
            // files are written but the project stays open.
            if (m_finsihProjectResult == DialogResult.Retry)
            {
                return;
            }

            if (!CanCloseProject())
            {
                return;
            }

            // The application closes only when that was requested and standby is off. In that case
            // the closing confirmation is suppressed and the closing flag is set before Close.
            // Otherwise only the project is closed, with CloseProject(true).
            if (m_closeApplication && !SO.ApplicationSettings.Properties.Settings.Default.EnableStandby)
            {
                ourIsUserToConfirmClosing = false;
                myIsClosing = m_closeApplication;
                CloseProject(false);
                Close();
            }
            else
            {
                CloseProject(true);
            }
        }

        /// <summary>Clears the work flow messages.</summary>
        private static void ClearWorkflowMessages()
        {
            log.Trace("clearWorkflowMessages()");
            // The texts are static, so clearing them empties the shared task-finished, hint,
            // next-step and wait messages.
            ourTextForTaskFinished = string.Empty;
            ourTextForHints = string.Empty;
            ourTextForNextStep = string.Empty;
            ourTextForWait = string.Empty;
        }

        /// <summary>
        /// Forwards to proper method to handle the workflow
        /// </summary>
        private void HandleWorkflow()
        {
            log.Trace("MainWindow::handleWorkflow()");

            // The guide's finished state is updated from the measurements before the next state is
            // evaluated, when a guide exists.
            WorkflowGuide?.UpdateFinishedState(m_tabListVm.Measurements);

            // Drawing of Continue is suspended while its state may be changed several times, and
            // resumed after the per-state switch.
            ButtonContinue.SuspendDrawing();

            WorkflowState newState = EvaluateNextWorkflowState();
            // stateChanged only feeds the log line below; m_currentWorkflowState itself is updated
            // at the end.
            bool stateChanged = m_currentWorkflowState != newState;

            var enumValueNames = EnumUtils.PrefixedEnumValueNamesDict<WorkflowState>("");
            log.Debug("handleWorkflow() state [{0}] [{1}] ", stateChanged ? "changed" : "same", enumValueNames[newState]);

            // These four states keep their current messages and buttons. Every other state starts
            // from ResetWorkflow, which disables Continue and sets the Continue action to
            // DoNothing.
            switch (newState)
            {
                case WorkflowState.Articulation:
                case WorkflowState.CombineMesh:
                case WorkflowState.HybridScanAlgorithm:
                case WorkflowState.ScanProcedure:
                    break;
                default:
                    ResetWorkflow();
                    break;
            }

            // HandleScanTab runs for every state, between the reset and the per-state handling.
            HandleScanTab();

            // handle the new state, initialise depending GUI elements
            switch (newState)
            {
                // IntercuspArticulation has no case below, so it only gets the reset and
                // HandleScanTab. For Articulation, Continue and Abort follow the multi-view
                // adapter only once the articulation task has started.
                case WorkflowState.Articulation:
                    HandleArticulationMode();
                    if (m_articulationTaskStarted)
                    {
                        ButtonContinue.Enabled = m_multiViewUIAdapter.NextBtnEnabled && !m_multiViewUIAdapter.IsBusy;
                        ButtonAbortWithDynamicVisibility.Visible = m_multiViewUIAdapter.CancelBtnEnabled;
                        HideAbortIfContinueVisibleAG();
                    }
                    break;
                case WorkflowState.Correction:
                    HandleCorrectionMode();
                    ButtonContinue.Enabled = true;
                    break;
                case WorkflowState.Additional:
                    HandleAdditionalScan();
                    break;
                case WorkflowState.CombineMesh:
                    HandleCombineMeshOperation();
                    break;
                case WorkflowState.HybridScanAlgorithm:
                    ButtonContinue.Enabled = m_multiViewUIAdapter.NextBtnEnabled && !m_multiViewUIAdapter.IsBusy;
                    ButtonAbortWithDynamicVisibility.Visible = m_multiViewUIAdapter.CancelBtnEnabled;
                    break;
                case WorkflowState.MultiDie:
                    log.Trace("handleWorkflow() WorkFlowState::MultiDie");
                    ButtonContinue.Enabled = m_multiDiePresentationScan.ContinuePossible && !m_multiViewUIAdapter.IsBusy;
                    HideAbortIfContinueVisibleAG();
                    break;
                case WorkflowState.ProjectFinished:
                    HandleProjectFinished();
                    if (CalviDex.ScannerUserInterface.State.Idle != m_scannerUserInterface.CurrentState)
                    {
                        // The scanner UI is set to Idle only when it is not already Idle.
                        m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Idle);
                    }
                    break;
                case WorkflowState.UniversalNoTabDefined:
                    HandleUniversalNoTabDefined();
                    break;
                case WorkflowState.AutomaticFinishPossible:
                    HandleAutomaticProjectFinishPossible();
                    break;
                case WorkflowState.ScanningFinished:
                    HandleAllScanningFinished();
                    break;
                case WorkflowState.NoScanTabSelected:
                    HandleNoScanTabSelected();
                    break;
                case WorkflowState.ScanProcedure:
                    ScanProcedure.Update(m_tabListVm.CurrentMeasurement);
                    break;
                case WorkflowState.PrepareNextScan:
                    HandleNextScanAcquisition();
                    break;
                case WorkflowState.CombineCopyDentureMeshes:
                    ButtonContinue.Enabled = true;
                    break;
            }

            ButtonContinue.ResumeDrawing();

            // Update the User Interface state, but only when it's not more important
            // to let the user decide scans before rematching etc.
            if (!m_MVRConnected && !ScannerOrSoftwareIsWorking() &&
                m_scannerUserInterface.CurrentState != CalviDex.ScannerUserInterface.State.PausedBetweenScans &&
                m_scannerUserInterface.CurrentState != CalviDex.ScannerUserInterface.State.FinishingInsertScanWorkflow)
            {
                // Matching is offered when the Matching button is enabled and either a finalize
                // button or a visible finish button is enabled. Otherwise the Continue button's
                // state decides between a generic continue button and Idle.
                if (ButtonMatching.Enabled &&
                    ((ButtonFinalizeNew?.Enabled ?? false) ||
                     (ButtonFinishProject.Visible && ButtonFinishProject.Enabled)))
                {
                    EnableScannerUiMatchingButton();
                }
                else if (ButtonContinue.Enabled)
                {
                    EnableScannerUiGenericContinueButton();
                }
                else
                {
                    m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Idle);
                }
            }

            // The state is stored only at the end, so the handlers above still see the previous
            // value; ResetWorkflow checks it for MultiDie.
            m_currentWorkflowState = newState;
        }

        private void UpdateWorkflow()
        {
            // Without a guide, or while scanner calibration runs, nothing is done, not even
            // UpdateCustomGUI.
            if (WorkflowGuide == null)
            {
                return;
            }

            if (m_scannerCalibrationRunning)
            {
                return;
            }

            // Only Ready re-evaluates the workflow, and the busy statuses get their own handlers.
            // Any other status only updates the custom GUI.
            switch (ScannerStatus)
            {
                case ScannerStatusType.Scanning2D:
                    HandleScannerIsScanning2D();
                    break;
                case ScannerStatusType.Scanning3D:
                    HandleScannerIsScanning3D();
                    break;
                case ScannerStatusType.Matching:
                    HandleScannerIsMatching();
                    break;
                case ScannerStatusType.Calculating:
                    HandleScannerIsCalculating();
                    break;
                case ScannerStatusType.Ready:
                    HandleWorkflow();
                    break;
            }

            UpdateCustomGUI();
        }

        /// <summary>Resets the work flow.</summary>
        private void ResetWorkflow()
        {
            log.Trace("MainWindow::resetWorkflow()");

            // Messages are kept while MVR is connected or a multi-die presentation scan exists.
            if (m_MVRConnected || m_multiDiePresentationScan != null)
            {
                log.Debug("Skipping clearWorkflowMessages()");
            }
            else
            {
                ClearWorkflowMessages();
            }

            if (WorkflowGuide != null) WorkflowGuide.ActionOnContinue = WorkflowGuide.ContinueActionType.DoNothing;
            // When the previous state was MultiDie, BlockTabChange is left unchanged. Otherwise
            // tab changes are blocked during a correction scan with MVR connected, or while the
            // show-result button is toggled; a missing button counts as not toggled.
            if (m_currentWorkflowState != WorkflowState.MultiDie)
            {
                if (m_CorrectionScan != null && m_MVRConnected)
                {
                    BlockTabChange = true;
                }
                else
                {
                    BlockTabChange = ButtonShowResult?.Toggled ?? false;
                }
            }
            ButtonContinue.Enabled = false;
        }

        /// <summary>Evaluates the next work flow state.</summary>
        private WorkflowState EvaluateNextWorkflowState()
        {
            // The checks run in a fixed priority and the first match wins. For example, when both
            // the multi-die and the scan-procedure checks hold, MultiDie is returned. With nothing
            // matching and no current tab the result is NoScanTabSelected, otherwise
            // PrepareNextScan.
            if (IsToProceedWithMultiDiePresentation())
            {
                return WorkflowState.MultiDie;
            }

            if (IsToProceedWithScanProcedure())
            {
                return WorkflowState.ScanProcedure;
            }

            if (IsToProceedWithIntercuspArticulation())
            {
                return WorkflowState.IntercuspArticulation;
            }

            if (IsToProceedWithCombineMeshOperation())
            {
                return WorkflowState.CombineMesh;
            }

            if (IsToProceedWithHybridScanAlgorithm())
            {
                return WorkflowState.HybridScanAlgorithm;
            }

            if (IsToProceedWithArticulation())
            {
                return WorkflowState.Articulation;
            }

            if (IsToProceedWithCorrection())
            {
                return WorkflowState.Correction;
            }

            if (IsToProceedWithAdditionalScan())
            {
                return WorkflowState.Additional;
            }

            if (IsProjectFinished())
            {
                return WorkflowState.ProjectFinished;
            }

            if (NoTabDefinedInUniversalMode())
            {
                return WorkflowState.UniversalNoTabDefined;
            }

            if (IsToProceedWithCombineUpperJawDentureMeshes() || IsToProceedWithCombineLowerJawDentureMeshes())
            {
                return WorkflowState.CombineCopyDentureMeshes;
            }

            if (IsAutomaticProjectFinishPossible())
            {
                return WorkflowState.AutomaticFinishPossible;
            }

            if (IsScanningFinished())
            {
                return WorkflowState.ScanningFinished;
            }

            if (m_tabListVm.CurrentMeasurement == null)
            {
                return WorkflowState.NoScanTabSelected;
            }

            return WorkflowState.PrepareNextScan;
        }

        /// <summary>
        /// Forwards to proper method to proceed with the workflow
        /// </summary>
        private void ProceedWithWorkflow()
        {
            // Continue is ignored while the 3D viewer does not have control.
            if (!Viewer3D.HasControl)
            {
                return;
            }

            if (m_currentWorkflowState == WorkflowState.CombineMesh && m_combineMeshOperation != null)
            {
                // A running combine-mesh operation is advanced one step in the project directory,
                // and its UI is refreshed.
                m_combineMeshOperation.Continue(m_projectModel.ProjectDirectory);
                HandleCombineMeshOperation();
            }
            else if (IsToProceedWithCombineUpperJawDentureMeshes())
            {
                // Builds a finished, unregistered upper-jaw copy-denture result tab and combines
                // the jaw's preparation and draft tabs into it. The lower-jaw branch below does
                // the same for the lower jaw.
                TabVm outpMeasurementTab = new TabVm(new DentDefineMeasurement(Measurement.ProjectName + "-upperjaw-denturescan-unregistered", s_resources.UpperJaw, null, m_projectModel, Scanner.Instance, m_dentalArches.Value.Upper) { MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.CopyDentureUpperJaw), ScanState = ScanState.Finished });
                HandleCombineMeshOperation(((TabVm)m_tabListVm.TabViewModels.GetFirstOfType(MeasurementDescription.MeasurementType.CopyDenturePreparationUpperJaw), (TabVm)m_tabListVm.TabViewModels.GetFirstOfType(MeasurementDescription.MeasurementType.CopyDentureDraftUpperJaw), outpMeasurementTab));
            }
            else if (IsToProceedWithCombineLowerJawDentureMeshes())
            {
                TabVm outpMeasurementTab = new TabVm(new DentDefineMeasurement(Measurement.ProjectName + "-lowerjaw-denturescan-unregistered", s_resources.LowerJaw, null, m_projectModel, Scanner.Instance, m_dentalArches.Value.Lower) { MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.CopyDentureLowerJaw), ScanState = ScanState.Finished });
                HandleCombineMeshOperation(((TabVm)m_tabListVm.TabViewModels.GetFirstOfType(MeasurementDescription.MeasurementType.CopyDenturePreparationLowerJaw), (TabVm)m_tabListVm.TabViewModels.GetFirstOfType(MeasurementDescription.MeasurementType.CopyDentureDraftLowerJaw), outpMeasurementTab));
            }
            else if ((m_currentWorkflowState == WorkflowState.HybridScanAlgorithm) && (hybridScan != null))
            {
                // do nothing here, click on the RegistrationUI buttons will do something here
            }
            else if (m_currentWorkflowState == WorkflowState.ScanProcedure && m_tabListVm.CurrentMeasurement != null)
            {
                ScanProcedure.Continue(m_tabListVm.CurrentMeasurement);
            }
            else if (WorkflowGuide != null)
            {
                switch (WorkflowGuide.ActionOnContinue)
                {
                    // not handled here but somewhere else, so do nothing
                    case WorkflowGuide.ContinueActionType.StartScanAfter2DScan:
                    case WorkflowGuide.ContinueActionType.DoNothing:
                        break;
                    case WorkflowGuide.ContinueActionType.SelectNextScanTab:
                        CreateNextScanTab();
                        break;
                    case WorkflowGuide.ContinueActionType.ProceedWithArticulation:
                        ProceedWithArticulation();
                        break;
                    case WorkflowGuide.ContinueActionType.ProceedWithCorrection:
                        ProceedWithCorrection();
                        break;
                    case WorkflowGuide.ContinueActionType.HybridProcessing:
                        // Processing starts only when no hybrid scan exists yet. The impression is
                        // the first measurement of the type named by the guide's next instruction.
                        if (hybridScan == null)
                        {
                            WorkflowInstruction wfi = WorkflowGuide.GetNextWorkflowInstruction(m_tabListVm.Measurements);
                            Measurement impression = m_tabListVm.Measurements.GetFirstOfType(wfi.MeasurementType.Type);
                            // Before the impression's scan, Continue goes on to its tab.
                            if (impression == null || impression.ScanState != ScanState.Finished)
                            {
                                CreateNextScanTab();
                                break;
                            }
                            // The impression tab becomes current before hybrid processing starts
                            // on it.
                            m_tabListVm.CurrentMeasurement = impression;
                            startHybridScanProcessing(m_tabListVm.CurrentMeasurement);
                        }
                        break;
                }
            }
        }

        private void ProceedWithArticulation()
        {
            // Manual continue: no automatic proceeding, no application close and no dialog answer.
            ProceedWithArticulation(false, false, DialogResult.None);
        }

        private void ProceedWithArticulation(bool autoProceedWorkflow, bool closeApplication, DialogResult finishProjectResult)
        {
            // The three fields are set before any branch, so they are updated even when
            // articulation is already running.
            m_autoProceedArticulationWorkflow = autoProceedWorkflow;
            m_closeApplication = closeApplication;
            m_finsihProjectResult = finishProjectResult;
            if (IsArticulationRunning())
            {
                // With a running task, automatic proceeding turns on auto-finalize and moves the
                // task to its next item; a manual continue does nothing there.
                if (autoProceedWorkflow)
                {
                    m_ArticulationRegistrationTask.Description.AutoFinalize = true;
                    m_ArticulationRegistrationTask.AsyncGotoNextWorkflowItem();
                }
                return;
            }

            // switch to next tab:
            if (!m_tabListVm.CurrentMeasurement.MeasurementCategory.IsVestibular)
            {
                // From a non-vestibular tab, the first PreparationVestibular tab, if any, becomes
                // current; otherwise the current tab stays.
                for (int i = 0; i < m_tabListVm.Measurements.Count; i++)
                {
                    Measurement meas = m_tabListVm.Measurements[i];
                    if (MeasurementDescription.MeasurementType.PreparationVestibular == meas.MeasurementCategory.Type)
                    {
                        m_tabListVm.CurrentMeasurement = meas;
                        break;
                    }
                }
            }

            if (m_projectModel.Articulation.Mode == TorneLin.Articulation.ArticulationMode.SimultaneousArticulation)
            {
                // Simultaneous articulation is started only while no articulation state exists
                // yet, with the scanner UI set to Scanning first.
                if (m_ArticulationState == TorneLin.Articulation.ArticulationState.None)
                {
                    m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Scanning);
                    StartArticulation(autoProceedWorkflow);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("?Sorry, but articulation based upon stl files is not implemented yet", "?STL based articulation not possible", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>Proceeds the scan with correction mode. </summary>
        private void ProceedWithCorrection()
        {
            // A pending next step becomes the active state once, and the pending slot is reset to
            // Undefined, so a later call without a new pending step leaves the active state
            // unchanged. m_CorrectionScan must be non-null.
            if (CorrectionScan.CorrectionState.Undefined != m_CorrectionScan.NextCorrectionStep)
            {
                m_CorrectionScan.ActiveCorrectionState = m_CorrectionScan.NextCorrectionStep;
                m_CorrectionScan.NextCorrectionStep = CorrectionScan.CorrectionState.Undefined;
            }
            HandleWorkflow();
        }

        /// <summary>
        /// Determines whether a multi die presentation scan is active.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if a multi die presentation scan is active; otherwise, <c>false</c> .
        /// </returns>
        public static bool IsMultiDieActive => m_multiDiePresentationScan != null && m_multiDiePresentationScan.IsAlive();
    }
}
