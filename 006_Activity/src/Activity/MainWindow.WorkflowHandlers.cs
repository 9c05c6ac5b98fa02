/*
 * Holds the workflow step handlers of the main window. Each one reads the current scan tab and the
 * project, sets the guide texts, the Continue button and `WorkflowGuide.ActionOnContinue`, and
 * starts the next step. `HandlePrepareNewScan` builds a scan dialog that
 * `ConfigureActionsArgsByMeasurementType` tailors to the measurement type. It shows the dialog
 * through `PresentTooth` and then sends the user's choice to a 2D scan, a `ScanProcedure` 3D scan,
 * a bite scan with automatic articulation, or removal of the tab. The correction and
 * additional-scan handlers consume a one-shot state (reset to `Undefined` before acting) and
 * create and select a new measurement before starting its scan. `HandleAbort` routes the abort
 * button to the first operation it finds active, checked in a fixed priority order.
 */
using Activity.ViewModels.Osw;
using Activity.Workflow;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using Automation;
using DentInfoModul;
using SO.SensorInfo;
using SO.SocketCommunication;
using TorneLin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Tools;
using ArticulationMode = TorneLin.Articulation.ArticulationMode;
using ArticulationState = TorneLin.Articulation.ArticulationState;
using Settings = SO.ApplicationSettings.Properties.Settings;

namespace Activity
{
    internal partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient, ISocketCommunicationClient
    {
        /// <summary>
        /// Shows the scan dialog for the current measurement and acts on the user's choice.
        /// Precondition: `m_tabListVm.CurrentMeasurement` is not null, since it is dereferenced
        /// without a check. Returns at once while a 3D measurement runs or while this method is
        /// already inside its own dialog. `m_skipHandlePrepareNewScan` is set before the dialog, so
        /// calls caused by UI updates during the dialog do nothing.
        /// </summary>
        internal void HandlePrepareNewScan()
        {
            if (my3DMeasurementIsRunning || m_skipHandlePrepareNewScan)
            {
                return;
            }
            // A new scan is being prepared, so the guide must no longer treat the workflow as
            // finished.
            WorkflowGuide.WorkflowFinished = false;

            // Ask the user if he wants to scan the tooth
            ActionEventArgs actionArgs = new ActionEventArgs() { Title = "Info" };
            Measurement currentMeasurement = m_tabListVm.CurrentMeasurement;
            // Null when the current measurement is not a `DentDefineMeasurement`; then
            // `dentalArch` is also null, and both the tooth loop and the antagonist alignment step
            // are skipped.
            DentDefineMeasurement dentDefineMeasurement = currentMeasurement as DentDefineMeasurement;

            // The defaults come from the project's dental definition. The per-type configuration
            // runs after them, so the helpers it calls see these values and may still change them.
            actionArgs.ShowEnhancedGlobalScanStrategyToggle = false;
            actionArgs.SelectedTextureScanMode = m_projectModel.DentalDefinition.TextureMode;
            actionArgs.SelectedBinningMode = m_projectModel.DentalDefinition.CameraBinningMode;
            actionArgs.CameraMode = m_projectModel.DentalDefinition.CameraMode;

            actionArgs.ActionContext = ActivityControl.Actions.Context.Measurement;

            // Scan is always the first action; the second is either free mode or Cancel, chosen
            // below.
            actionArgs.Actions = new List<ActivityControl.Actions.Action>
            {
                new ActivityControl.Actions.Action(s_resources.Scan, ActionType.Scan3D, true)
            };          
            // For the AG OEM, the very first instruction offers free mode instead of Cancel. The
            // flag is cleared so every later call shows Cancel: the first call gives Scan + Start
            // free mode, the second gives Scan + Cancel.
            if (SO.ApplicationSettings.Oem.OemSettings.IsAG && WorkflowGuide.IsFirstInstruction)
            {
                actionArgs.Actions.Add(new ActivityControl.Actions.Action(s_resources.StartFreeMode, ActionType.StartFreeMode, false, true));
                WorkflowGuide.IsFirstInstruction = false;
            }
            else
            {
                actionArgs.Actions.Add(new ActivityControl.Actions.Action(s_resources.CancelButton, ActionType.Cancel, false, true));
            }
            ConfigureActionsArgsByMeasurementType(actionArgs);

            DentalArch dentalArch = dentDefineMeasurement?.DentalArch;

            // The legacy hardware button is enabled only while the dialog is up and is disabled
            // again right after it closes.
            m_scanner.EnableLegacyHardwareButton(true);

            // Walks all 16 tooth positions of the arch, except for MultiScan tabs. Each tooth gets
            // the measurement's presentation mode and scan layer. Only teeth whose type is above
            // `emt_EMPTY` are offered in the dialog: if only positions 3 and 4 hold a tooth,
            // `actionArgs.Teeth` becomes {3, 4}.
            if (currentMeasurement.MeasurementCategory.Type != MeasurementDescription.MeasurementType.MultiScan && dentalArch != null)
            {
                int i = 0;
                for (i = 0; i < 16; ++i)
                {
                    dentalArch.GetSingleTooth(i).PresentationMode = currentMeasurement.ScanInfo.PresentationMode;
                    dentalArch.GetSingleTooth(i).ScanLayer = currentMeasurement.ScanInfo.ScanLayer;
                    if (dentalArch.GetSingleTooth(i).Type > eMType.emt_EMPTY)
                    {
                        actionArgs.Teeth.Add(i);
                    }
                }
            }

            // Set before `UpdateCustomGUI` and the dialog so that any re-entry during them is
            // ignored by the guard at the top.
            m_skipHandlePrepareNewScan = true;
            UpdateCustomGUI();
            // Returns with the user's choice in `actionArgs.SelectedActionType`, which every
            // following branch reads.
            PresentTooth(actionArgs);

            // A 3D scan that needs 2D tooth positions first tries to take them from the other
            // measurements of the tab list. If none can supply them, the choice is turned into a
            // 2D scan, which is then handled by the 2D branch below.
            if (actionArgs.SelectedActionType == ActivityControl.Actions.ActionType.Scan3D && currentMeasurement.Requires2DPositions)
            {
                if (!currentMeasurement.TryToGetToothPositionsFromOtherMeasurements(m_tabListVm.Measurements))
                {
                    actionArgs.SelectedActionType = ActivityControl.Actions.ActionType.Scan2D;
                }
            }
            // Repaints the form before the long-running scan work starts.
            Update();
            m_scanner.EnableLegacyHardwareButton(false);
            m_skipHandlePrepareNewScan = false;

            // With matching during scanning, meshes of the measurements eligible for background
            // matching are built and loaded into the viewer. The async lambdas are not awaited by
            // this method, so the meshes build while the chosen scan starts. Cancel and bite scans
            // skip this.
            if (SO.ScannerInfo.DeviceInfo.MatchingDuringScanning &&
                actionArgs.SelectedActionType != ActivityControl.Actions.ActionType.Cancel &&
                actionArgs.SelectedActionType != ActivityControl.Actions.ActionType.ScanBite)
            {
                MeasurementStewart.GetMeasurementsAvailableForBackgroundMatching(m_projectModel, m_tabListVm.Measurements).ForEach(async m => await m.CreateMeshAndLoadIntoViewer());
            }

            // The enhanced-strategy choice is copied only for 2D and 3D scans; other actions leave
            // `ScanProcedure` unchanged.
            if (ActionType.Scan3D == actionArgs.SelectedActionType || ActionType.Scan2D == actionArgs.SelectedActionType)
            {
                ScanProcedure.UseEnhancedScanStrategy = actionArgs.UseEnhancedScanStrategy;
            }

            // 2D branch. Continue is mapped so that pressing it after the 2D scan starts the 3D
            // scan. The 2D view is hidden on its own UI thread and unsubscribed from
            // tooth-position changes before the new 2D scan begins.
            if (actionArgs.SelectedActionType == ActivityControl.Actions.ActionType.Scan2D)
            {
                WorkflowGuide.ActionOnContinue = WorkflowGuide.ContinueActionType.StartScanAfter2DScan;

                m_view2D.Invoke((System.Action)(() =>
                {
                    m_view2D.Hide();
                    m_view2D.TeethPositionChanged -= UpdateProjectedToothPositions;
                }), new object[] { });
                // May be null, in which case the 2D scan gets no fixed Z position from this
                // measurement.
                float? standardZ2DScanPosition = currentMeasurement.ScanInfo.ScanZPosition;
                // An image is taken along with the 2D scan only if one of the two illumination
                // settings is on, an interior 3D sensor exists and a projector is available.
                bool with2DImage =
                    (Settings.Default.EnableIlluminateTeethToKeep || Settings.Default.EnableIlluminateTeethToRemove) &&
                    m_scanner.Interior3DSensor != null &&
                    m_scannerUserInterface.IsProjectorAvailable;
                Start2DScan(m_projectModel.ProjectDirectory, standardZ2DScanPosition, with2DImage);
            }
            else if (actionArgs.SelectedActionType == ActivityControl.Actions.ActionType.Scan3D ||
                actionArgs.SelectedActionType == ActivityControl.Actions.ActionType.StartFreeMode)
            {
                // A hidden 2D scan is started first only when its file does not exist yet, so an
                // existing 2D result is reused.
                if (currentMeasurement.IsWithHidden2DScan() && !File.Exists(currentMeasurement.Scan2DFilename))
                {
                    StartHidden2DScan(currentMeasurement);
                }
                
                currentMeasurement.RestartTabOnFailed3DScan = true;
                // For partial and DD measurements with a dental arch, antagonist alignment is both
                // enabled and checked. Status updates are suspended while the two properties are
                // set.
                if (dentDefineMeasurement != null && dentalArch != null)
                {
                    MeasurementDescription.MeasurementType measurementType = currentMeasurement.MeasurementCategory.Type;
                    if ((measurementType == MeasurementDescription.MeasurementType.Partial_Measurement) ||
                        (measurementType == MeasurementDescription.MeasurementType.DD_Measurement))
                    {
                        SuspendDoStatusUpdate();
                        dentDefineMeasurement.AntagonistAlignmentEnabled = true;
                        dentDefineMeasurement.AntagonistAlignmentChecked = true;
                        ResumeDoStatusUpdate();
                    }
                }

                ScanProcedure.StartScan(currentMeasurement);
            }
            else if (actionArgs.SelectedActionType == ActivityControl.Actions.ActionType.ScanBite)
            {
                // The bite (vestibular) scan: its jaws are articulated automatically once it is
                // scanned, started from the workflow (Continue: ProceedWithArticulation, or Finish).
                m_projectModel.Articulation.Mode = ArticulationMode.Automatic;
                ScanProcedure.StartScan(currentMeasurement);
            }
            else
            {
                // Every other choice, including Cancel, drops the tab. Scans made in a real
                // articulator on a device without a detachable spin axis first prompt the user to
                // remove the articulator.
                if (currentMeasurement.IsScannedWithRealArticulator() && !SO.ScannerInfo.DeviceInfo.Current.HasDetachableSpinAxis)
                {
                    SuspendDoStatusUpdate();
                    OnShowSelectionBox(ActivityControl.Scanner.CreateRemoveArticulatorDialogArgs());
                    ResumeDoStatusUpdate();
                }
                BlockTabChange = false;
                // Tab changes are unblocked first so the current tab can be removed.
                // `DoStatusUpdate` is queued with `BeginInvoke`, so it runs after this handler
                // returns.
                m_tabListVm.RemoveMeasurement(m_tabListVm.CurrentMeasurement, true);

                this.BeginInvoke(new MethodInvoker(DoStatusUpdate));
                UpdateWorkflow();
                m_skipHandlePrepareNewScan = false;
                return;
            }
            // Reached by every branch except tab removal, which returns early after its own
            // workflow update.
            UpdateCustomGUI();
        }

        /// <summary>
        /// Sends each measurement type to the `ActionEventArgsHelper` method for its group; upper-
        /// and lower-jaw variants share their base type's helper. Types without a case, such as
        /// `FreeScan`, fall to `default` and leave `actionArgs` as `HandlePrepareNewScan` set it.
        /// </summary>
        private void ConfigureActionsArgsByMeasurementType(ActionEventArgs actionArgs)
        {
            var measurement = m_tabListVm.CurrentMeasurement;
            switch (measurement.MeasurementCategory.Type)
            {
                case MeasurementDescription.MeasurementType.Antagonist:
                case MeasurementDescription.MeasurementType.Antagonist_MultiDieHolder:
                case MeasurementDescription.MeasurementType.AntagonistOfUpperJaw:
                case MeasurementDescription.MeasurementType.AntagonistOfLowerJaw:
                    ActionEventArgsHelper.ConfigureArgsForAntagonistScan(measurement, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.Gingiva:
                case MeasurementDescription.MeasurementType.GingivaWithCheck:
                case MeasurementDescription.MeasurementType.GingivaOfUpperJaw:
                case MeasurementDescription.MeasurementType.GingivaOfLowerJaw:
                    ActionEventArgsHelper.ConfigureArgsForGingivaScan(measurement, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.UpperJaw:
                case MeasurementDescription.MeasurementType.LowerJaw:
                case MeasurementDescription.MeasurementType.Impression_Master:
                case MeasurementDescription.MeasurementType.Impression_Master_MultiDieHolder:
                    ActionEventArgsHelper.ConfigureArgsForMaster(measurement, m_projectModel.DentalDefinition, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.Impression:
                case MeasurementDescription.MeasurementType.Impression_MultiDieHolder:
                    ActionEventArgsHelper.ConfigureArgsForImpressionScan(measurement, m_projectModel, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.Impression_Vestibular:
                    // The vestibular helpers get the whole tab list and project instead of the
                    // single measurement, together with the scanner's auto-articulation feature.
                    ActionEventArgsHelper.ConfigureArgsForVestibularImpressionScan(m_tabListVm, m_projectModel, actionArgs,
                        this.m_scanner.AvailableSoftwareFeatures.AutoArticulationFeature);
                    break;
                case MeasurementDescription.MeasurementType.Partial_Measurement:
                // `Partial_Measurement` shares the vestibular configuration and also passes
                // whether the upper arch uses a fixator or articulator.
                case MeasurementDescription.MeasurementType.Vestibular:
                    ActionEventArgsHelper.ConfigureArgsForVestibularScan(m_tabListVm, m_projectModel, actionArgs,
                        m_dentalArches.Value.Upper.UseFixatorOrArticulator, this.m_scanner.AvailableSoftwareFeatures.AutoArticulationFeature);
                    break;
                case MeasurementDescription.MeasurementType.DD_Measurement:
                    ActionEventArgsHelper.ConfigureArgsForAestheticPlateScan(m_tabListVm, m_projectModel, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.UpperOnly_Measurement:
                case MeasurementDescription.MeasurementType.LowerOnly_Measurement:
                case MeasurementDescription.MeasurementType.AestheticPlateUpperJaw:
                case MeasurementDescription.MeasurementType.AestheticPlateLowerJaw:
                    ActionEventArgsHelper.ConfigureArgsForSingleJawAestheticPlateScan(measurement, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.WaxUpScan:
                case MeasurementDescription.MeasurementType.WaxUpRimScan:
                case MeasurementDescription.MeasurementType.WaxupOfUpperJaw:
                case MeasurementDescription.MeasurementType.WaxupOfLowerJaw:
                    ActionEventArgsHelper.ConfigureArgsForWaxUp(measurement, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.Abutment:
                case MeasurementDescription.MeasurementType.Abutment_MultiDieHolder:
                case MeasurementDescription.MeasurementType.AbutmentOfUpperJaw:
                case MeasurementDescription.MeasurementType.AbutmentOfLowerJaw:
                    ActionEventArgsHelper.ConfigureArgsForAbutment(measurement, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.SiTu_StumpImpression:
                case MeasurementDescription.MeasurementType.SiTu_StumpImpression_MultiDieHolder:
                case MeasurementDescription.MeasurementType.SituOfUpperJaw:
                case MeasurementDescription.MeasurementType.SituOfLowerJaw:
                    ActionEventArgsHelper.ConfigureArgsForSitu(measurement, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.MovementMarkerScan:
                    ActionEventArgsHelper.ConfigureArgsForMovementMarker(actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.MultiScan:
                    ActionEventArgsHelper.ConfigureArgsForMultiScan(measurement, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.Correction:
                    ActionEventArgsHelper.ConfigureArgsForCorrectionScan(measurement, actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.Additional:
                    // Additional scans are configured with the current project's job type as well.
                    ActionEventArgsHelper.ConfigureArgsForAdditionalScan(measurement, GetCurrentProjectJobType(), actionArgs);
                    break;
                case MeasurementDescription.MeasurementType.HybridScanUpperJaw:
                case MeasurementDescription.MeasurementType.HybridScanLowerJaw:
                    ActionEventArgsHelper.ConfigureArgsForHybridScan(measurement, actionArgs);
                    break;
                // The five copy-denture types share one helper, so the type itself is passed to
                // tell them apart.
                case MeasurementDescription.MeasurementType.Copy_Direct:
                case MeasurementDescription.MeasurementType.Copy_Indirect:
                case MeasurementDescription.MeasurementType.Copy_Vestibular:
                case MeasurementDescription.MeasurementType.Copy_Impression:
                case MeasurementDescription.MeasurementType.Copy_Antagonist:
                    ActionEventArgsHelper.ConfigureArgsForCopyDenture(actionArgs, measurement.MeasurementCategory.Type);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Used when no scan tab is selected. It recomputes the guide's next action from all
        /// measurements and enables Continue. A SoMini without comfort mode is told to use Continue
        /// for the first scan; every other device is told to select a tab or use Continue.
        /// </summary>
        internal void HandleNoScanTabSelected()
        {
            WorkflowGuide.UpdateNextAction(m_tabListVm.Measurements);
            ButtonContinue.Enabled = true;
            if (SO.ScannerInfo.DeviceInfo.Current.IsSoMini && 
                !SO.ScannerInfo.DeviceInfo.Current.SoMiniComfortModeAvailable)
            {
                ourTextForNextStep = s_resources.TutorAdvice_UseContinueToStartFirstScan;
            }
            else
            {
                ourTextForNextStep = s_resources.TutorAdvice_SelectTabOrUseContinue;
            }
            EnableScannerUiTabSelectionButtons();
        }

        /// <summary>
        /// Acts only once the current measurement's scan has finished. It then recomputes the next
        /// action, and unless that completes the workflow, enables Continue and shows the next
        /// instruction's briefing. Precondition: a current measurement exists.
        /// </summary>
        private void HandleNextScanAcquisition()
        {
            if (m_tabListVm.CurrentMeasurement.ScanState == ScanState.Finished)
            {
                WorkflowGuide.UpdateNextAction(m_tabListVm.Measurements);
                if (!WorkflowGuide.WorkflowFinished)
                {
                    ButtonContinue.Enabled = true;
                    ourTextForNextStep = WorkflowGuide.GetNextWorkflowInstruction(m_tabListVm.Measurements).Briefing;
                    EnableScannerUiTabSelectionButtons();
                }
            }
        }

        /// <summary>
        /// Used for universal licenses with no scan tab defined. Continue is disabled and mapped to
        /// do nothing, so the user can only go on by creating a tab from the additional-scans menu.
        /// That menu is opened here when both its menu and button exist.
        /// </summary>
        private void HandleUniversalNoTabDefined()
        {
            WorkflowGuide.ActionOnContinue = WorkflowGuide.ContinueActionType.DoNothing;

            // Universal Licenses -> Force User to open Menu
            ButtonContinue.Enabled = false;
            ourTextForNextStep = string.Format(s_resources.TutorAdvice_UniversalCreateTab, s_resources.AdditionalScansMenu);

            if (FlatToolMenuAdditionalScans != null && ButtonAdditionalScans != null)
            {
                defaultShowHide(FlatToolMenuAdditionalScans, ButtonAdditionalScans);
            }
            UpdateInfoButtons(false, false);
        }

        /// <summary>
        /// Adds the intercusp finish hint only when articulation runs in automatic mode; the
        /// next-step text always comes from `AllScansFinishedNextStepText`.
        /// </summary>
        private void HandleProjectFinished()
        {
            if (m_projectModel.Articulation.Mode == ArticulationMode.Automatic)
            {
                ourTextForHints = string.Format(s_resources.INTERCUSP_FINISH, s_resources.Vestibular);
            }
            ourTextForNextStep = AllScansFinishedNextStepText();
        }

        /// <summary>
        /// For `SelveLin_Universal` projects, the create-tab advice is put on its own line before
        /// the finish-project text. A null project, or any other project type, gets only the
        /// finish-project text.
        /// </summary>
        private string AllScansFinishedNextStepText()
        {
            if (m_projectModel != null && m_projectModel.DentalDefinition.ProjectType == DentalJobType.SelveLin_Universal)
            {
                return
                    string.Format(s_resources.TutorAdvice_UniversalCreateTab, s_resources.AdditionalScansMenu) +
                    Environment.NewLine +
                    s_resources.PressFinishProject;
            }
            return
                s_resources.PressFinishProject;
        }

        /// <summary>
        /// Runs one step of the correction scan, chosen by `ActiveCorrectionState`. Each case
        /// resets the state to `Undefined` before acting, so a later call does not repeat the step.
        /// Continue is mapped to the next correction step in every case.
        /// </summary>
        private async Task HandleCorrectionMode()
        {
            WorkflowGuide.ActionOnContinue = WorkflowGuide.ContinueActionType.ProceedWithCorrection;
            switch (m_CorrectionScan.ActiveCorrectionState)
            {
                // Cutting: the user must confirm the info box before the cut runs, and the status
                // is refreshed afterwards.
                case CorrectionScan.CorrectionState.Cutting:
                    m_CorrectionScan.ActiveCorrectionState = CorrectionScan.CorrectionState.Undefined;

                    FlatGUIFramework.GUIFactory.ShowMessageBox(this,
                        s_resources.CorrectionScan_Cutting_Title, 
                        s_resources.CorrectionScan_Cutting,
                        MessageBoxButtons.OK);
                    m_CorrectionScan.doCorrectionCutting();
                    DoStatusUpdate();
                    break;
                // Measurement: the dialog fixes the texture mode to the reference measurement's.
                // It sets a Z position only when the scanner has a motorized elevator, using the
                // standard Z from the system settings.
                case CorrectionScan.CorrectionState.Measurement:
                    m_CorrectionScan.ActiveCorrectionState = CorrectionScan.CorrectionState.Undefined;

                    ActionEventArgs actionArgs = new ActionEventArgs()
                    {
                        Title = s_resources.CorrectionScan,
                        Message = s_resources.CorrectionScan_InsertCorrectedModel,
                        ActionContext = ActivityControl.Actions.Context.Measurement,
                        IgnoreCurrentScanTab = true, 
                        ShowTextureScanMode = true, 
                        FixedTextureScanMode = true,
                        SelectedTextureScanMode = m_CorrectionScan.ReferenceMeasurement.ScanInfo.TextureMode,
                        CameraMode = m_projectModel.DentalDefinition.CameraMode
                    };
                    actionArgs.ScanZPosition = !SO.ScannerInfo.DeviceInfo.Current.hasMotorizedElevator()
                        ? null
                        : new float?((float)SystemSettings.Instance.StandardZ);
                    actionArgs.ShowEnhancedGlobalScanStrategyToggle = false;
                    actionArgs.ShowPresentationModeSelection = false;
                    actionArgs.Actions = new List<ActivityControl.Actions.Action>
                    {
                        new ActivityControl.Actions.Action(s_resources.Scan, ActionType.Scan3D, true),
                        new ActivityControl.Actions.Action(s_resources.CancelButton, ActionType.Cancel, false, true)
                    };
                    PresentTooth(actionArgs);
                    // On cancel, stopping is queued with `BeginInvoke` and the method returns
                    // early, skipping the button and guide-text updates at its end.
                    if (ActionType.Cancel == actionArgs.SelectedActionType)
                    {
                        this.BeginInvoke(new System.Action(StopCorrectionScan));
                        return;
                    }
                    else
                    {
                        DentDefineMeasurement measurement = m_CorrectionScan.createCorrectionMeasurement(m_projectModel);
                        measurement.ScanInfo.ScanZPosition = actionArgs.ScanZPosition;
                        // The reference must be taken before `CurrentMeasurement` is switched to
                        // the new correction measurement two lines below; reversed, the
                        // measurement would reference itself.
                        measurement.ReferenceMeasurement = m_tabListVm.CurrentMeasurement;
                        m_tabListVm.AddTabVm(new TabVm(measurement));
                        m_tabListVm.CurrentMeasurement = measurement;

                        ScanProcedure.StartScan(measurement);
                    }
                    break;
                // Registration: the correction measurement is selected, and its mesh is built if
                // its file is missing. The file is checked again afterwards. If it is still
                // absent, `NextCorrectionStep` stays at `Registration` so the step can be retried.
                case CorrectionScan.CorrectionState.Registration:
                    m_CorrectionScan.ActiveCorrectionState = CorrectionScan.CorrectionState.Undefined;

                    m_tabListVm.CurrentMeasurement = m_CorrectionScan.CorrectionMeasurement;
                    if (!File.Exists(m_CorrectionScan.CorrectionMeasurement.MeshFileName))
                    {
                        await MeasurementProcessor.CreateMesh(new List<Measurement> { m_CorrectionScan.CorrectionMeasurement });
                    }
                    if (File.Exists(m_CorrectionScan.CorrectionMeasurement.MeshFileName))
                    {
                        ButtonModifyMesh.Enabled = false;
                        ConnectMultiViewRegistrationEvents(true);
                        m_CorrectionScan.doCorrectionRegistration();
                    }
                    else
                    {
                        m_CorrectionScan.NextCorrectionStep = CorrectionScan.CorrectionState.Registration;
                    }
                    break;
            }
            // While the next step is a correction measurement, the rescan, fill-holes and
            // delete-mesh buttons are disabled.
            if(m_CorrectionScan != null && 
                m_CorrectionScan.NextCorrectionStep == CorrectionScan.CorrectionState.Measurement)
            {
                ButtonRescanMode.Enabled = false;
                ButtonFillHoles.Enabled = false;
                ButtonDeleteMesh.Enabled = false;
            }
            // The guide texts come from the correction scan and Continue is enabled, except while
            // multi-view registration events are connected.
            if (!m_MVRConnected && m_CorrectionScan != null)
            {
                ourTextForWait = m_CorrectionScan.WorkflowGuideWaitText;
                ourTextForTaskFinished = m_CorrectionScan.TaskFinishedText;
                ourTextForHints = m_CorrectionScan.WorkflowGuideHint;
                ourTextForNextStep = m_CorrectionScan.NextWorkflowGuideAdvice;
                UpdateInfoButtons(false, false);
                ButtonContinue.Enabled = true;
            }
        }

        /// <summary>
        /// Acts only when the additional scan is `Active`. The state is reset to `Undefined` first,
        /// so repeated calls do not reopen the dialog. Precondition: `myAdditionalScan` is not
        /// null, since it is read before any check.
        /// </summary>
        private void HandleAdditionalScan()
        {
            if (myAdditionalScan.ScanState == AdditionalScan.AdditionalScanState.Active)
            {
                myAdditionalScan.ScanState = AdditionalScan.AdditionalScanState.Undefined;

                ActionType actionType = ActionType.Scan3D;
                // Both free-scan types start free mode instead of a 3D scan.
                if (myAdditionalScan.MeasurementType == MeasurementDescription.MeasurementType.FreeScan ||
                    myAdditionalScan.MeasurementType == MeasurementDescription.MeasurementType.FreeScan_MultiDieHolder)
                {
                    actionType = ActionType.StartFreeMode;
                }

                // AG uses a generic title while others show the scan's display name. HD selection
                // is shown only when the sensor supports binning.
                ActionEventArgs actionArgs = new ActionEventArgs()
                {
                    ActionContext = ActivityControl.Actions.Context.Measurement,
                    ScanTarget = myAdditionalScan.ScanTarget,
                    ShowEnhancedGlobalScanStrategyToggle = false,
                    Title = SO.ApplicationSettings.Oem.OemSettings.IsAG ? s_resources.MeasurementTitleAdditional : 
                        myAdditionalScan.DisplayName,
                    Message = myAdditionalScan.DialogMessage,
                    IgnoreCurrentScanTab = true,
                    ShowScanModeSelection = false,
                    PreselectedScanMode = myAdditionalScan.ScanMode,
                    ShowPresentationModeSelection = false,
                    ShowTextureScanMode = true,
                    FixedTextureScanMode = false,
                    SelectedTextureScanMode = m_projectModel.DentalDefinition.TextureMode,
                    ShowHDModeSelection = SensorProperties.Current.isBinningAvailable(),
                    SelectedBinningMode = m_projectModel.DentalDefinition.CameraBinningMode,
                    CameraMode = m_projectModel.DentalDefinition.CameraMode
                };
                // Without a motorized elevator no Z position is set; otherwise it is derived from
                // the scan mode.
                actionArgs.ScanZPosition = !SO.ScannerInfo.DeviceInfo.Current.hasMotorizedElevator()
                    ? null
                    : AdditionalScan.DetermineAdditionalScanZHeight(myAdditionalScan.ScanMode);
                // In an articulator scan the Z height cannot be changed.
                actionArgs.FixedScanZPosition = (myAdditionalScan.ScanMode == ScanModeTypes.AdditionalPreAntiArticulatorScan);
                actionArgs.Actions = new List<ActivityControl.Actions.Action>
                {
                    new ActivityControl.Actions.Action(s_resources.Scan, actionType, true),
                    new ActivityControl.Actions.Action(s_resources.CancelButton, ActionType.Cancel, false, true)
                };

                if (myAdditionalScan.MultiCaseHolder != null)
                {
                    actionArgs.MultiDieHolder = myAdditionalScan.MultiCaseHolder;
                }
                
                PresentTooth(actionArgs);

                // On cancel, pre-anti-articulator scans on devices without a detachable spin axis
                // first prompt to remove the articulator. The associated measurement is removed
                // only if it is the current tab, and then the additional scan is stopped.
                if (ActionType.Cancel == actionArgs.SelectedActionType)
                {
                    if (myAdditionalScan.ScanMode == ScanModeTypes.AdditionalPreAntiArticulatorScan && 
                        ! SO.ScannerInfo.DeviceInfo.Current.HasDetachableSpinAxis)
                    {
                        OnShowSelectionBox(ActivityControl.Scanner.CreateRemoveArticulatorDialogArgs());
                    }

                    if (m_tabListVm.CurrentMeasurement != null && myAdditionalScan.AssociatedMeasurement != null &&
                        m_tabListVm.CurrentMeasurement == myAdditionalScan.AssociatedMeasurement)
                    {
                        m_tabListVm.RemoveMeasurement(m_tabListVm.CurrentMeasurement, false);
                    }
                    StopAdditionalScan();
                }
                else
                {
                    // AG counts the existing Additional measurements: with 2 present, the name is
                    // the project name plus "_AdditionalScan_3". Other OEMs append "_" and the
                    // display name instead.
                    string name = null;
                    if (SO.ApplicationSettings.Oem.OemSettings.IsAG)
                    {
                        int num = GetNumberOfMeasurements(MeasurementDescription.MeasurementType.Additional) + 1;
                        name = Measurement.ProjectName +
                            "_AdditionalScan_" +
                            num.ToString();

                    }
                    else
                    {
                        name = Measurement.ProjectName +
                        "_" +
                        myAdditionalScan.DisplayName;
                    }

                    Measurement measurement = null;
                    // Multi-case cross sections are built from the holder of the tooth
                    // presentation dialog; every other mode goes through the regular factory with
                    // a computed scan strategy.
                    if (myAdditionalScan.ScanMode == ScanModeTypes.MultiCaseCrossSection)
                    {
                        measurement = myAdditionalScan.createAdditionalMulticaseMeasurement(name, ToothPresentationDialog.Holder, m_projectModel);
                    }
                    else
                    {
                        MeasurementDescription.MeasurementType measurementType = myAdditionalScan.MeasurementType;
                        string scanStrategy = myAdditionalScan.DetermineScanStrategy();
                        measurement = myAdditionalScan.createAdditionalMeasurement(measurementType, name, scanStrategy, m_projectModel);
                        if (myAdditionalScan.ScanMode == ScanModeTypes.AdditionalPreAntiArticulatorScan)
                        {
                            // Articulator scans use layer 07 and mark articulation as based on a
                            // physical articulator.
                            measurement.ScanInfo.ScanLayer = ScanLayerType.ScanLayer07;
                            m_projectModel.Articulation.BasedOnPhysicalArticulator = true;
                        }
                    }

                    // The dialog's Z, texture, binning and camera choices are copied into the new
                    // measurement's `ScanInfo` before it is added, selected and scanned.
                    measurement.RestartTabOnFailed3DScan = true;
                    measurement.ScanInfo.ScanZPosition = actionArgs.ScanZPosition;
                    measurement.ScanInfo.TextureMode = actionArgs.SelectedTextureScanMode;
                    measurement.ScanInfo.BinningMode = actionArgs.SelectedBinningMode;
                    measurement.ScanInfo.CameraMode = actionArgs.CameraMode;
                    m_tabListVm.AddTabVm(new TabVm(measurement));
                    m_tabListVm.CurrentMeasurement = measurement;
                    // Same background mesh loading as in `HandlePrepareNewScan`, started without
                    // waiting for it.
                    if (SO.ScannerInfo.DeviceInfo.MatchingDuringScanning)
                    {
                        MeasurementStewart.GetMeasurementsAvailableForBackgroundMatching(m_projectModel, m_tabListVm.Measurements).ForEach(async m => await m.CreateMeshAndLoadIntoViewer());
                    }

                    // Unlike `HandlePrepareNewScan`, the hidden 2D scan starts here without
                    // checking for an existing 2D file, since the measurement was just created.
                    if (measurement.IsWithHidden2DScan())
                    {
                        StartHidden2DScan(measurement);
                    }

                    ScanProcedure.StartScan(measurement);

                    // Cleared only after a scan was started; on cancel, the field is left to
                    // `StopAdditionalScan`.
                    myAdditionalScan = null;
                }
                
            }
        }

        /// <summary>
        /// First raises `StartOverButtonClicked` if there is no trash-bin button but it is
        /// virtually enabled, and `AbortButtonClicked` otherwise. It then aborts only the first
        /// active operation, in this order: correction scan, hybrid scan, mesh combining, intercusp
        /// worker, multi-die presentation, running scanner or software, articulation, and finally
        /// the current tab.
        /// </summary>
        private void HandleAbort()
        {
            if (null == ButtonTrashBin && m_trashBinVirtuallyEnabled)
            {
                this.StartOverButtonClicked?.Invoke();
            }
            else
            {
                this.AbortButtonClicked?.Invoke();
            }
            
            // In a correction scan, running work is aborted at the scanner. Otherwise a connected
            // multi-view registration is redone and disconnected, and if none is connected the
            // user is asked to confirm the abort.
            if (m_CorrectionScan != null)
            {
                if (ScannerOrSoftwareIsWorking())
                {
                    m_scanner.SetAbort();
                }
                else
                {
                    if (m_MVRConnected)
                    {
                        m_CorrectionScan.redoMultiViewRegistration();
                        DisconnectMultiViewRegistrationEvents();
                        this.BeginInvoke(new MethodInvoker(DoStatusUpdate));
                    }
                    else
                    {
                        List<ActivityControl.Actions.Action> actions = new List<ActivityControl.Actions.Action>
                        {
                            new ActivityControl.Actions.Action(s_resources.Yes, ActionType.ScanStop, true),
                            new ActivityControl.Actions.Action(s_resources.NoButton, ActionType.Cancel, false, true)
                        };
                        FlatGUIFramework.SelectActionBox selectionBox = FlatGUIFramework.GUIFactory.CreateSelectionBox(
                            s_resources.CorrectionScan_Abort_Title,
                            s_resources.CorrectionScan_Abort,
                            actions
                            );
                        selectionBox.ShowModal(this);
                        // The box reports the chosen action as an int, so the enum is cast for the
                        // comparison; "Yes" maps to `ScanStop`.
                        if (((int)ActionType.ScanStop) == selectionBox.SelectedAction)
                        {
                            // If the current tab is the correction measurement, only that scan is
                            // abandoned and the correction continues via a queued call; otherwise
                            // the whole correction scan is stopped.
                            if (m_tabListVm.CurrentMeasurement.MeasurementCategory.IsCorrection)
                            {
                                m_CorrectionScan.correctionScanAborted();
                                this.BeginInvoke(new MethodInvoker(ProceedWithCorrection));
                            }
                            else
                            {
                                StopCorrectionScan();
                            }
                        }
                    }
                }
            }
            else if (hybridScan != null)
            {
                // A running hybrid scan is ended through its own end handler, with no sender.
                OnHybridScanEnded(null, EventArgs.Empty);
            }
            else if (m_combineMeshOperation != null)
            {
                // The mesh combine is aborted and the window state it changed is restored.
                m_combineMeshOperation.Abort();
                RestoreAfterCombineMeshOperation();
            }
            else if (m_intercuspWorker != null)
            {

                m_intercuspWorker.CancelAsync();
            }
            else if (IsToProceedWithMultiDiePresentation())
            {
                // Rescan mode is switched off before the multi-die presentation is cancelled and
                // the scanner aborted.
                Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);

                m_multiDiePresentationScan.Cancel();
                m_scanner.SetAbort();
            }
            else if (ScannerOrSoftwareIsWorking())
            {
                m_scanner.SetAbort();
            }
            else
            {
                // During articulation the scanner is aborted, unless multi-view registration is
                // connected, in which case the abort is ignored.
                if (IsArticulationRunning())
                {
                    if (m_MVRConnected)
                    {
                        // Do not abort articulating...
                    }
                    else
                    {
                        m_scanner.SetAbort();
                    }
                }
                else
                {
                    // When nothing is running, a tab handled by `ScanProcedure` steps back one
                    // stage. Other tabs are restarted, except for the AG OEM, where nothing
                    // happens. Without a current tab there is nothing to do.
                    if (m_tabListVm.CurrentMeasurement != null)
                    {
                        if (ScanProcedure.UseScanProcedure(m_tabListVm.CurrentMeasurement))
                        {
                            ScanProcedure.Back(m_tabListVm.CurrentMeasurement);
                        }
                        else
                        {
                            if (!SO.ApplicationSettings.Oem.OemSettings.IsAG)
                            {
                                RestartTab(m_tabListVm.CurrentMeasurement, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In intercusp mode, Continue proceeds with articulation. While a matching runs, tab
        /// changes stay blocked; at the actual-measurement state, tabs are unblocked and Continue
        /// is enabled. Other states change nothing. In any other articulation mode, only a fixed
        /// text is shown.
        /// </summary>
        private void HandleArticulationMode()
        {
            log.Trace("MainWindow::HandleArticulationMode()");
            if (m_projectModel.Articulation.Mode == ArticulationMode.Intercusp)
            {
                WorkflowGuide.ActionOnContinue = WorkflowGuide.ContinueActionType.ProceedWithArticulation;
                switch (m_ArticulationState)
                {                
                    case ArticulationState.ActualMeasurement:
                        BlockTabChange = false;
                        ButtonContinue.Enabled = true;
                        ourTextForNextStep = s_resources.TutorAdvice_HintVestM103;
                        break;
                    case ArticulationState.Running:
                        BlockTabChange = true;
                        ourTextForNextStep = s_resources.TutorAdvice_MatchingProcess;
                        break;
                }
            }
            else
            {
                ourTextForNextStep = "?The articulation will now be based on stl models.";
            }
        }

        /// <summary>
        /// Applies only to plan-mode tabs whose category is defined, and to hybrid tabs only when
        /// no hybrid scan is running. Vestibular tabs are handled first, then tabs showing a mesh,
        /// then finished scans; an unfinished tab without a mesh view gets no handler.
        /// </summary>
        private void HandleScanTab()
        {
            // If it is a 'general' scan tab (i.e. not 2D or something else)
            Measurement measurement = m_tabListVm.CurrentMeasurement;
            if (measurement != null && measurement.IsPlanModeTab && !measurement.MeasurementCategory.IsUndefined && 
                (!measurement.MeasurementCategory.IsHybrid || hybridScan == null))
            {
                // If the viewer currently shows this measurement (matched by name), the viewer's
                // own display state decides; otherwise the measurement's recorded display state is
                // used. Showing a mesh counts only when something is actually displayed.
                bool isPmView = measurement.BaseFileName == Viewer3D.StatusInfo.Name ? 
                    Viewer3D.IsShowingMeshFile() && !Viewer3D.IsShowingNothing() : 
                    measurement.IsShowingMeshFile() && !measurement.IsShowingNothing();
                // A finished scan whose mesh is on screen is treated as a mesh view, not as a
                // finished measurement.
                bool isFinished = measurement.ScanState == ScanState.Finished && !isPmView;
                if (measurement.MeasurementCategory.IsVestibular)
                {
                    HandleScanTabIsVestibular();
                }
                else if(isPmView)
                {
                    HandleScanTabShowsMesh();
                }
                else if(isFinished)
                {
                    HandleScanTabShowsMeasurement();
                }
            }
        }
    }
}
