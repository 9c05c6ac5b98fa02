/*
 * Handles three jobs for the main window: it sets tutor, hint and next-step texts for the current
 * scan tab, it runs a hybrid scan from start to cleanup, and it recomputes button, cursor and
 * scanner-status state in DoStatusUpdate. DoStatusUpdate gets its answers from the condition
 * methods at the end of the file, such as IsProjectFinished, IsMatchingPossible and
 * IsMeshingFinished, and these call one another. A hybrid scan follows a fixed path.
 * startHybridScanProcessing builds the controller, subscribes to its events and locks the UI.
 * Adapter status events are turned into messages, and the end event leads to HybridScanCleanup,
 * which undoes each of those steps. The hybridScan field is non-null only between start and
 * cleanup, and IsToProceedWithHybridScanAlgorithm relies on that.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ActivityControl;
using ActivityGUIElements.FlatGUI;
using Multi3DViewerRegistrationAdapter;
using SO.ApplicationSettings.Oem;
using SO.ScannerInfo;
using TorneLin;
using MelbeRix;
using Tools;
using Articulation = TorneLin.Articulation;


namespace Activity
{
    internal partial class MainWindow : WindowStateHandledForm,
                                        Automation.IAutomationClient,
                                        Automation.IProjectFolderProjectExecutorClient,
                                        Automation.IProjectExecutorClient,
                                        Automation.IDentalProjectExecutorClient,
                                        Automation.INorviZaProjectExecutorClient,
                                        Automation.ISelnoTiaProjectExecutorClient,
                                        SO.SocketCommunication.ISocketCommunicationClient
    {
        // ################################################## IntercuspArticulationFacade EventHandlers ##################################################
        private void HandleScanTabIsVestibular()
        {
            // Only the first matching branch runs. A finished articulation always shows the
            // finished text whatever its mode. An unfinished virtual articulation also sets the
            // finish hint. An unfinished FromScan articulation gets the scan-complete text. Any
            // other mode leaves both texts as they were.
            if(m_projectModel.Articulation.IsFinished)
            {
                ourTextForTaskFinished = s_resources.TutorAdvice_VestMatchFinished;
            }
            else if(m_projectModel.Articulation.Mode == Articulation.ArticulationMode.FromVirtualArticulation)
            {
                ourTextForTaskFinished = s_resources.TutorAdvice_VestMatchFinished;
                // INTERCUSP_FINISH is a format string, and the Vestibular resource text is put
                // into its placeholder.
                ourTextForHints = string.Format(s_resources.INTERCUSP_FINISH, s_resources.Vestibular);
            }
            else if(m_projectModel.Articulation.Mode == Articulation.ArticulationMode.FromScan)
            {
                ourTextForTaskFinished = s_resources.TutorAdvice_3DScanComplete;
            }
        }


        private void HandleScanTabShowsMesh()
        {
            log.Trace("MainWindow::HandleScanTabShowsMesh()");
            // A main measurement based on MultiDiePlus starts with an empty hint. Every other
            // measurement starts with the rescan hint. When OemSettings.IsAG is set, a line break
            // and the holes hint are appended, so for MultiDiePlus the hint then begins with a
            // line break.
            ourTextForHints = Workflow.MeasurementStewart.IsMainMeasurementBasedOnMultiDiePlus(m_tabListVm.CurrentMeasurement)
                ? ""
                : s_resources.TutorAdvice_HintRescans;
            if (OemSettings.IsAG)
            {
                ourTextForHints += Environment.NewLine + s_resources.TutorAdvice_HintHoles;
            }

            // Runs last so that a pending denture combine can replace the next-step text after the
            // hints are set.
            SetNextStepMessageIfCopyDenture();
        }

        private void HandleScanTabShowsMeasurement()
        {
            // Both early returns leave the hint and next-step texts exactly as they were. The
            // copy-denture check at the end is skipped too.
            if (m_multiDiePresentationScan != null)
            {
                return;
            }

            if (Workflow.MeasurementStewart.IsMainMeasurementBasedOnMultiDiePlus(m_tabListVm.CurrentMeasurement))
            {
                return;
            }

            if (m_tabListVm.CurrentMeasurement.MeasurementCategory.IsImpression)
            {
                // The separator is two line breaks when OemSettings.IsAG is set and one otherwise.
                // The format concatenates the rescan hint, the separator and the
                // impression-cutting hint.
                var newLine = OemSettings.IsAG ? "\n\n" : "\n";
                ourTextForHints = string.Format("{0}{1}{2}", s_resources.TutorAdvice_HintRescans, newLine, s_resources.Hint_impression_cutting);
            }
            else if (m_tabListVm.CurrentMeasurement.MeasurementCategory.IsMainJaw && IsMeasurementBasedOnMultiDie(m_tabListVm.CurrentMeasurement))
            {
                // This branch is reached only for main jaws based on multi-die that are not
                // MultiDiePlus main measurements, because those returned above. It uses the same
                // separator rule with the multi-die rescan hint.
                var newLine = OemSettings.IsAG ? "\n\n" : "\n";
                ourTextForHints = string.Format("{0}{1}{2}", s_resources.TutorAdvice_HintRescans, newLine,
                    s_resources.MultiDiePresentation_RescanHintAfterFinish);
            }
            else
            {
                ourTextForHints = s_resources.TutorAdvice_HintRescans;
            }

            SetNextStepMessageIfCopyDenture();
        }

        // ################################################## HybridScan ##################################################


        private void SetNextStepMessageIfCopyDenture()
        {
            // Only assigns the text when a combine is pending. For any other tab, or when nothing
            // is left to combine, ourTextForNextStep keeps whatever value it had before.
            if(m_tabListVm.CurrentMeasurement.MeasurementCategory.IsCopyDentureTopOrBottom)
            {
                // A combine is pending for a jaw when its transferred and scanned dentures are
                // both finished and no combined tab exists yet.
                if(IsToProceedWithCombineUpperJawDentureMeshes() ||
                        IsToProceedWithCombineLowerJawDentureMeshes())
                {
                    ourTextForNextStep = s_resources.NextStep_CombineDenture;
                }
            }
        }

        private void startHybridScanProcessing(Measurement hybridScanMeasurement)
        {
            // Shows the hybrid starting text in the third of the four message arguments and blanks
            // the other three.
            SetAllStatusMessages("", "", s_resources.HYBRID_SCAN_STARTING, "");

            // The jaw's scan (the model the impression patches) of the hybrid tab's jaw; any tab that is not an upper jaw takes the lower jaw.
            Measurement impressionMeasurement = hybridScanMeasurement.MeasurementCategory.IsUpperJaw
                    ? m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw)
                    : m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw);

            // The first argument is the first UpperJaw or LowerJaw measurement that matches the
            // hybrid tab's jaw. The end handler is attached before Start, so the end event can
            // never be raised without a handler.
            hybridScan = new HybridScanAlgorithmController(impressionMeasurement, hybridScanMeasurement, m_multiViewUIAdapter);
            hybridScan.HybridScanAlgorithmEnded += OnHybridScanEnded;
            // Registration events, viewer buttons, UI activation and the adapter's status event
            // are each switched here. HybridScanCleanup reverses every one of them.
            // SkipDoStatusUpdate is cleared so that status updates keep running while the scan is
            // in progress.
            ConnectMultiViewRegistrationEvents(false);
            Viewer3D?.DisableButtons(true);
            ActivateUserInterface(false);
            SkipDoStatusUpdate = false;
            m_multiViewUIAdapter.StatusChanged += OnHybridScanStatusChanged;
            hybridScan.Start();
            // HandleWorkflow runs after hybridScan is assigned, so
            // IsToProceedWithHybridScanAlgorithm already returns true when it runs.
            HandleWorkflow();
        }

        private void OnHybridScanStatusChanged(object sender, MVREventArgs args)
        {
            // When the helper returns true it has taken over the call with the same sender and
            // arguments. This invocation then returns without touching any controls.
            if (EventHandling.InvokeOnlyIfRequired<object, MVREventArgs>(this, OnHybridScanStatusChanged, sender, args))
            {
                return;
            }

            // The message type passes through unchanged; only the tag is translated into display
            // text.
            SetAllStatusMessages(args.MessageType, MapMvrStatusMessagesForHybrid(args.MessageTag));
        }

        private static string MapMvrStatusMessagesForHybrid(string messageTag)
        {
            // Four tags get hybrid-specific texts. For example, "MVR_ICP_IN_PROGRESS" shows the
            // patching text, and "MVR_COMPLETED" yields an empty string, which clears the message.
            // Any other tag falls back to MvrMessageTagMapper.
            switch (messageTag)
            {
                case "MVR_PREPROCESSING":
                    return s_resources.HYBRID_SCAN_STARTING;
                case "MVR_VERIFY_RESULT_V2":
                    return s_resources.HYBRID_SCAN_VERIFY_REGISTRATION;
                case "MVR_ICP_IN_PROGRESS":
                    return s_resources.MVR_PATCHING_MODEL_SCAN;
                case "MVR_COMPLETED":
                    return "";
                default:
                    return MvrMessageTagMapper.GetMessage(messageTag);
            }
        }

        private void OnHybridScanEnded(object sender, EventArgs e)
        {
            // This is the only subscriber to the controller's end event, so all cleanup runs from
            // HybridScanCleanup.
            HybridScanCleanup();
        }

        /// <summary>
        /// Finishes hybrid scan processing: disconnects its events, refreshes the affected measurements
        /// and re-enables the user interface.
        /// </summary>
        private void HybridScanCleanup()
        {
            // Messages and event hookups are torn down first. hybridScan must stay referenced
            // until its measurements have been refreshed and its Cleanup has been queued, which is
            // why it is set to null only further down.
            ClearWorkflowMessages();
            DisconnectMultiViewRegistrationEvents();
            m_multiViewUIAdapter.StatusChanged -= OnHybridScanStatusChanged;
            BlockTabChange = false;
            SkipDoStatusUpdate = false;

            // Refresh scan processing info obeject
            hybridScan.ImpressionMeasurement.RefreshStatusInfoObject(m_projectModel.ProjectDirectory);
            // Both measurements reload their status info from the project directory, so their
            // states reflect the results of processing before the jaw tab is selected.
            hybridScan.JawMeasurement.RefreshStatusInfoObject(m_projectModel.ProjectDirectory);

            // Show the measurement that the software was hybrid scanned
            m_tabListVm.CurrentMeasurement = hybridScan.JawMeasurement;

            // new Action(hybridScan.Cleanup) binds the controller instance when the delegate is
            // created. Setting the field to null on the next line therefore does not affect the
            // queued Cleanup call.
            hybridScan.HybridScanAlgorithmEnded -= OnHybridScanEnded;
            BeginInvoke(new Action(hybridScan.Cleanup));
            hybridScan = null;
            Viewer3D?.DisableButtons(false);
            ActivateUserInterface(true);
            // DoStatusUpdate is queued after Cleanup, and BeginInvoke calls on the same form run
            // in posting order. This means the status refresh sees the state after the controller
            // has been cleaned up.
            BeginInvoke(new Action(DoStatusUpdate));
        }

        /// <summary>
        /// Resets all hybrid scan processing results of the current measurement, if such results exist. The action being performed
        /// depends on
        /// - what type of measurements the result is based on (articulation or not); and on
        /// - whether the current measurement is generated or not
        /// </summary>
        private void ResetHybridScanProcessingOfCurrentTab(object sender, EventArgs e)
        {
            // This handler is attached to ButtonDeleteMesh only for hybrid tabs in PCM state, as
            // set in DoStatusUpdate. The check here also ignores any call made for a non-hybrid
            // tab.
            Measurement currentJawMeasurement = m_tabListVm.CurrentMeasurement;
            if (!currentJawMeasurement.MeasurementCategory.IsHybrid)
            {
               return;
            }
            // Articulation results are deleted only when the tab affects articulation and the
            // result is articulation-based. For example, FromVirtualArticulation with an impacting
            // tab deletes them, while FromScan with a non-vestibular tab keeps them.
            bool hybridResultIsNotBasedOnArticulation = m_projectModel.Articulation.Mode == Articulation.ArticulationMode.FromScan &&
                                                        !currentJawMeasurement.MeasurementCategory.IsVestibular;

            if (currentJawMeasurement.MeasurementCategory.ImpactsArticulation && !hybridResultIsNotBasedOnArticulation)
            {
                DeleteArticulationResults(true);
            }

            // The order matters: patches are deleted first, and then the matching jaw measurement
            // restores its PCMs.
            DeleteHybridScanProcessingResults(currentJawMeasurement);

            // Uses the same jaw lookup as DeleteHybridScanProcessingResults: the first UpperJaw
            // measurement for an upper tab, otherwise the first LowerJaw measurement.
            var impressionMeasurement = currentJawMeasurement.MeasurementCategory.IsUpperJaw
                    ? m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw)
                    : m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw);
            impressionMeasurement.RestorePcms();
        }

        /// <summary>
        /// Deletes the hybrid scan patch files of the impression that belongs to the jaw of <paramref name="measurement"/>,
        /// refreshes the status info of that impression and updates the GUI state.
        /// </summary>
        private void DeleteHybridScanProcessingResults(Measurement measurement)
        {
            // Any tab that is not upper maps to the first LowerJaw measurement. When no such
            // measurement exists, nothing is deleted and no status update runs.
            var impressionMeasurement = measurement.MeasurementCategory.IsUpperJaw
                    ? m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw)
                    : m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw);
            if (impressionMeasurement == null)
            {
                return;
            }
            foreach (string patchFile in impressionMeasurement.FindHybridScanPatches())
            {
                // File.Delete throws if a file is in use or access is denied. Such an exception
                // ends the loop and skips the refresh and status update below.
                File.Delete(patchFile);
            }
            impressionMeasurement.RefreshStatusInfoObject(m_projectModel.ProjectDirectory);
            // DoStatusUpdate is called directly rather than queued, so the buttons reflect the
            // deleted patches before this method returns.
            DoStatusUpdate();
        }

        // ################################################## General ##################################################

        private MainWindow.ScannerStatusType ScannerStatus
        {
            get { return _scannerStatus; }
            set
            {
                // Every assignment requests a measurement status update, even when the value is
                // unchanged.
                _scannerStatus = value;
                Measurement.RequestStatusUpdate();
            }
        }

        internal void DoStatusUpdate()
        {
            // Off the UI thread, the call is re-run synchronously through Invoke, and the original
            // call returns afterwards.
            if(InvokeRequired)
            {
                Invoke(new MethodInvoker(DoStatusUpdate));
                return;
            }
            if(m_scannerCalibrationRunning)
            {
                return;
            }

            // Each guard returns before anything changes. The update runs only when the counter is
            // at least 1, calibration is idle, updates are not skipped, and the tab list, scanner
            // and viewer all exist.
            if(m_doStatusUpdateIsToBePerformed < 1)
            {
                return;
            }

            if(SkipDoStatusUpdate)
            {
                return;
            }

            if(m_tabListVm == null)
            {
                return;
            }

            if(m_scanner == null)
            {
                return;
            }

            if(Viewer3D == null)
            {
                return;
            }

            bool softwareIsWorking = ScannerOrSoftwareIsWorking();
            // Raised on every update, even when nothing changed. Calibration is known to be idle
            // at this point, so the value equals softwareIsWorking.
            SoftwareIsBusy?.Invoke(this, softwareIsWorking || m_scannerCalibrationRunning);

            if(!Measurement.ProjectDefined || m_projectModel == null)
            {
                // Without a defined project, progress is reset to zero.
                OnProgress(new ProgressUpdate(ProgressType.Standard, 0, false));
            }

            // The finish-related buttons treat a project as finished when it is already finished
            // or can be finished automatically.
            bool projectFinished = IsProjectFinished() || IsAutomaticProjectFinishPossible();

            // On a SoMini device, correction scans also need comfort mode. Other devices skip that
            // requirement.
            MenuItemCorrectionScan.Enabled = !softwareIsWorking && IsCorrectionScanPossible() && !ButtonShowResult.Toggled &&
                       (!DeviceInfo.Current.IsSoMini || DeviceInfo.Current.SoMiniComfortModeAvailable);

            if(ButtonAbort != null)
            {
                // True whenever a current measurement exists and PCM operations are allowed. Abort
                // is enabled when the results view is off and either the software is busy or this
                // flag holds.
                bool currentPcmIsMissing = m_tabListVm.CurrentMeasurement != null && AllowPcmBasedOperations();
                ButtonAbort.Enabled = !ButtonShowResult.Toggled && (softwareIsWorking || currentPcmIsMissing);
            }

            // During multi-die the finish button is not touched and keeps its previous state.
            if(!IsMultiDieActive)
            {
                ButtonFinishProject.BehaviorHideOrDisable(!softwareIsWorking && projectFinished);
            }

            if(ButtonFinalizeNew != null)
            {
                // Finalizing waits until the project is finished and no articulation is pending.
                // Continue is forced off when there is no project model.
                EnableSOFinalizeButton(projectFinished && !IsToProceedWithArticulation());
                if(m_projectModel == null)
                {
                    ButtonContinue.Enabled = false;
                }
            }

            ButtonMatching.Enabled = IsMatchingPossible();
            ButtonAbortWithDynamicVisibility.Visible = softwareIsWorking && Measurement.ProjectDefined && m_projectModel != null;

            if(ButtonToggleShowHideScanTabs != null)
            {
                ButtonToggleShowHideScanTabs.Enabled = IsOpenWorkflowPossible();
            }

            if(MenuItemDrawModeTriangles != null)
            {
                MenuItemDrawModeTriangles.Enabled = m_Measurement != null && m_Measurement.IsShowingMeshFile();
            }

            // The wait cursor appears only when work is running and the adapter is either missing
            // or busy. For example, with work running and a null adapter, null == false is false,
            // so the wait cursor is shown.
            this.Cursor = (!softwareIsWorking || m_multiViewUIAdapter?.IsBusy == false) ? Cursors.Arrow : Cursors.WaitCursor;
            ButtonTrashBin.Enabled = m_tabListVm.CurrentMeasurement != null && !softwareIsWorking;

            // UpdateWorkflow runs before the scan-state flags and the scanner status are derived
            // below.
            UpdateWorkflow();

            bool scanningFinished = m_Measurement != null &&
                                    m_Measurement.ScanState == ScanState.Finished &&
                                    Measurement.ProjectDefined &&
                                    m_projectModel != null;

            bool prescanDone = m_Measurement != null && m_Measurement.ScanState == ScanState.PrescanDone && Measurement.ProjectDefined &&
                               m_projectModel != null;

            bool startScanModeIsPossible =
                m_projectModel != null && Measurement.ProjectDefined && !softwareIsWorking && !scanningFinished && m_Measurement != null &&
                !(m_Measurement.ScanState == ScanState.Finished);

            // Counts as multi-scan mode while the workflow guide is unfinished, or when its
            // continue action starts a scan after a 2D scan. Rescan mode is possible only outside
            // this mode.
            bool currentModeIsMultiScanWin = WorkflowGuide != null && (!WorkflowGuide.WorkflowFinished ||
                                                                       WorkflowGuide.ActionOnContinue ==
                                                                       Workflow.WorkflowGuide.ContinueActionType.StartScanAfter2DScan);

            bool rescanModeIsActive = startScanModeIsPossible && !currentModeIsMultiScanWin;

            // The progress value is reset while rescan mode is toggled and the scanner reports
            // "DSP_STATUS_READY".
            if(ButtonRescanMode != null && ButtonRescanMode.Toggled && m_scanner.GetStatus().Equals("DSP_STATUS_READY"))
            {
                m_progressValue = 0;
            }

            // The first matching case sets the scanner status. If matching is enabled but the
            // viewer already shows a mesh, the status is left unchanged. While the software is
            // working and none of the first three cases apply, no status is set.
            if(ButtonMatching.Enabled)
            {
                if(!Viewer3D.IsShowingMeshFile())
                {
                    m_scanner.SetStatus("DSP_STATUS_QSTARTMATCHING", false);
                }
            }
            else if(rescanModeIsActive)
            {
                m_scanner.SetStatus("DSP_STATUS_QSTART3DSCAN", false);
            }
            else if(prescanDone && !softwareIsWorking && !scanningFinished)
            {
                m_scanner.SetStatus("DSP_STATUS_DENTDEFINE", false);
            }
            else if(!softwareIsWorking)
            {
                m_scanner.SetStatus("DSP_STATUS_READY", false);
            }

            var m = m_tabListVm.CurrentMeasurement;
            // The state is re-evaluated only for the tab the viewer currently shows, and only
            // while no measurement is active and no articulation is running.
            if(m != null && m.BaseFileName.Equals(Viewer3D.StatusInfo.Name))
            {
                if(!((m_scanner.MeasurementStatus == ActivityControl.MeasurementStatus.Active) || IsArticulationRunning()))
                {
                    m.ReevaluateState();
                }
            }

            if (ButtonShowResult != null)
            {
                // The result toggle appears only for finished projects that contain a layered
                // measurement or a movement-marker measurement.
                bool isMovementMeasurementsProject = m_tabListVm.Measurements.Any(measurement => measurement.MeasurementCategory.IsLayeredMeasurement(measurement.ScanInfo.ScanLayer) || measurement.MeasurementCategory.IsMovementMarker);
                ButtonShowResult.Visible = IsProjectFinished() & isMovementMeasurementsProject;
            }

            // The add-scan buttons are disabled on a Map FX device without the Pro upgrade, and on
            // a SoMini device without comfort mode.
            bool enableScanButtonsDueToMapLicense = (!DeviceInfo.Current.IsCeramillMapFX || DeviceInfo.Current.MapFxProUpgradeAvailable) &&
                                                    (!DeviceInfo.Current.IsSoMini || DeviceInfo.Current.SoMiniComfortModeAvailable);

            // Add-scan buttons need a current tab, or universal mode with no tab at all. They also
            // need no multi-die, articulation or correction to be pending, and tab changes must
            // not be blocked.
            bool addScanButtonsEnabled = (m != null || NoTabDefinedInUniversalMode()) &&
                                         !IsMultiDieActive &&
                                         !IsToProceedWithArticulation() &&
                                         !IsToProceedWithCorrection() && !BlockTabChange && enableScanButtonsDueToMapLicense;

            bool combineMeshButtonEnabled = projectFinished && CanUseCombineMesh() && !softwareIsWorking;
            // Map FX without the Pro upgrade overrides every other condition and disables
            // combining.
            if (DeviceInfo.Current.IsCeramillMapFX && !DeviceInfo.Current.MapFxProUpgradeAvailable)
            {
                combineMeshButtonEnabled = false;
            }

            ButtonOpenAddScanMenu.Enabled = addScanButtonsEnabled;
            ButtonAddScan.Enabled = addScanButtonsEnabled;
            ButtonAddOcclusionScan.Enabled = addScanButtonsEnabled;
            ButtonAddArticulatorScan.Enabled = addScanButtonsEnabled;
            ButtonAddMultiCaseScan.Enabled = addScanButtonsEnabled;
            ButtonCombineMesh.Enabled = combineMeshButtonEnabled;

            if(ButtonAdditionalScans != null)
            {
                // The additional-scans menu is enabled when either the add-scan group or combine
                // mesh is enabled.
                ButtonAdditionalScans.Enabled = addScanButtonsEnabled || combineMeshButtonEnabled;
            }

            if(ButtonFillHoles != null)
            {
                // Filling holes needs both the measurement and the viewer to show a mesh, no
                // unsaved viewer changes, and a viewer mode other than alignment.
                ButtonFillHoles.Enabled = !softwareIsWorking && m != null && m.IsShowingMeshFile() && Viewer3D.IsShowingMeshFile() &&
                                          !Viewer3D.IsDataChanged() && Viewer3D.GetViewerMode() != ViewerMode.Alignment;
            }

            if(m != null)
            {
                bool noMeshOrPcmIsLoaded = m.IsShowingNothing() && Viewer3D.IsShowingNothing();

                // A Layer_4 scan in an articulation based on a physical articulator blocks
                // rescans.
                bool isCopingImpressionLayerDuringArticulation = m.ScanInfo.ScanLayer == ScanLayerType.Layer_4 &&
                                                                 m_projectModel.Articulation.BasedOnPhysicalArticulator;



                // Rescans are also blocked in alignment and 2D viewer modes, with unsaved viewer
                // data, for finished MultiDiePlus main measurements, and for combined tabs.
                bool rescanButtonEnabled = !softwareIsWorking && !isCopingImpressionLayerDuringArticulation &&
                                           !noMeshOrPcmIsLoaded && AllowPcmBasedOperations() &&
                                           Viewer3D.GetViewerMode() != ViewerMode.Alignment &&
                                           Viewer3D.GetViewerMode() != ViewerMode.TwoD && !Viewer3D.IsDataChanged() &&
                                           !(m.ScanState == ScanState.Finished && Workflow.MeasurementStewart.IsMainMeasurementBasedOnMultiDiePlus(m)) &&
                      !m.MeasurementCategory.IsCombined;



                ButtonRescanMode.Enabled = rescanButtonEnabled;
            }
            else
            {
                // With no current tab, both the rescan mode button and the individual rescan
                // buttons are turned off.
                ButtonRescanMode.Enabled = false;
                EnableRescanButtons(false);
            }

            if(m != null && !ButtonShowResult.Toggled)
            {
                // Remove possible previous event handlers, since the delete button is used for both hybrid and non-hybrid measurements
                ButtonDeleteMesh.Click -= ResetHybridScanProcessingOfCurrentTab;
                // Removing a handler that was never attached does nothing. Removing it and then
                // re-adding it conditionally keeps at most one subscription per update. Hybrid
                // deletion is offered only in PCM state.
                if (m.MeasurementCategory.IsHybrid)
                {
                    ButtonDeleteMesh.Enabled = m.State == State.PCM;
                    // Since the button is enabled at this point, re-enable the click handler
                    if (ButtonDeleteMesh.Enabled)
                    {
                        ButtonDeleteMesh.Click += ResetHybridScanProcessingOfCurrentTab;
                    }

                }
                else
                {
                    bool showsMeshOrPcmFile = m.IsShowingMeshFile() || Viewer3D.IsShowingMeshFile();
                    // A non-hybrid delete needs a mesh shown in the measurement or the viewer, PCM
                    // operations allowed, and at least one related PCM file.
                    ButtonDeleteMesh.Enabled = m_tabListVm.CurrentMeasurement != null && showsMeshOrPcmFile && AllowPcmBasedOperations() &&
                                               m.GetAllRelatedPCMFiles(true).Count > 0;
                }


                // Inverting is offered only for additional scans that show a mesh.
                ButtonInvertMesh.Enabled = m.MeasurementCategory.IsAdditional && m.IsShowingMeshFile();
            }
            else
            {
                ButtonDeleteMesh.Enabled = false;
                ButtonInvertMesh.Enabled = false;
            }

            // Custom GUI updates run last, after all the standard controls have been set.
            UpdateCustomGUI();
        }

        private bool CanUseCombineMesh()
        {
            // Combining is possible only for a transferred-denture tab in PCM state that has at
            // least one destination candidate among the tabs, and only while no articulation is
            // pending.
            if (m_tabListVm.CurrentMeasurement != null)
            {
                if (m_tabListVm.CurrentMeasurement.MeasurementCategory.Type ==
                    MeasurementDescription.MeasurementType.TransferredDenture)
                {
                    if (m_tabListVm.CurrentMeasurement.State == State.PCM)
                    {
                        var destinationCandidates = CombineMeshOperation.GetDestinationCandidates(m_tabListVm.TabViewModels,
                                                                                                  m_tabListVm.CurrentTab);
                        if (destinationCandidates.Count > 0)
                        {
                            return !IsToProceedWithArticulation();
                        }
                    }
                }
            }
            return false;
        }

        private bool ScannerOrSoftwareIsWorking()
        {
            // With no scanner this always returns false. Otherwise the software counts as working
            // while the scanner status is anything but Ready or a measurement is active.
            return (m_scanner != null && (ScannerStatus != ScannerStatusType.Ready || (m_scanner.MeasurementStatus == ActivityControl.MeasurementStatus.Active)));
        }

        // ################################################## Get Conditions ##################################################

        private bool IsToProceedWithIntercuspArticulation()
        {
            // Each IsToProceedWith check below that tests a field reports whether the matching
            // operation object currently exists.
            return m_intercuspWorker != null;
        }

        private bool IsToProceedWithCombineMeshOperation()
        {
            return m_combineMeshOperation != null;
        }

        private bool IsToProceedWithHybridScanAlgorithm()
        {
            return hybridScan != null;
        }

        private bool IsToProceedWithArticulation()
        {
            // A running articulation always counts. An unfinished articulation based on a
            // vestibular scan also counts once scanning is finished, but only when its mode is
            // neither FromScan nor FromVirtualArticulation. This method requires m_projectModel to
            // be non-null.
            if(IsArticulationRunning())
            {
                return true;
            }
            if(m_projectModel.Articulation.BasedOnVestibularScan &&
               m_projectModel.Articulation.Mode != Articulation.ArticulationMode.FromScan &&
               m_projectModel.Articulation.Mode != Articulation.ArticulationMode.FromVirtualArticulation &&
               !m_projectModel.Articulation.IsFinished &&
               IsScanningFinished())
            {
                return true;
            }
            return false;
        }

        private bool IsToProceedWithCombineUpperJawDentureMeshes()
        {
            // Once a combined upper tab exists this returns false, even if both source dentures
            // are finished.
            var trans = m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.TransferredUpperDenture);
            var scanned = m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJawDenture);
            var outcome = m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJawDentureCombined);

            return trans != null && trans.ScanState == ScanState.Finished &&
                   scanned != null && scanned.ScanState == ScanState.Finished &&
                   outcome == null;
        }

        private bool IsToProceedWithCombineLowerJawDentureMeshes()
        {
            // The same rule as for the upper jaw, applied to the lower denture types.
            var trans = m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.TransferredLowerDenture);
            var scanned = m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJawDenture);
            var outcome = m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJawDentureCombined);
            return trans != null && trans.ScanState == ScanState.Finished &&
                   scanned != null && scanned.ScanState == ScanState.Finished &&
                   outcome == null;
        }

        private static bool IsToProceedWithCorrection()
        {
            return m_CorrectionScan != null;
        }

        private bool IsToProceedWithAdditionalScan()
        {
            return myAdditionalScan != null;
        }

        private bool IsToProceedWithScanProcedure()
        {
            // Without a current tab there is no scan procedure to use.
            if (m_tabListVm.CurrentMeasurement == null)
            {
                return false;
            }
            return ScanProcedure.UseScanProcedure(m_tabListVm.CurrentMeasurement);
        }

        private static bool IsToProceedWithMultiDiePresentation()
        {
            return IsMultiDieActive;
        }

        /// <summary>
        /// Returns false for any missing prerequisite, busy state, multi-die, or a current scan
        /// that is not finished. After that, the hybrid check and the vestibular check can return
        /// early.
        /// </summary>
        private bool IsMatchingPossible()
        {
            // No button should be available while busy
            if (ScannerOrSoftwareIsWorking())
            {
                return false;
            }
            if (m_Measurement == null)
            {
                return false;
            }
            if (Viewer3D == null)
            {
                return false;
            }
            if (WorkflowGuide == null)
            {
                return false;
            }
            if (!Measurement.ProjectDefined || m_projectModel == null)
            {
                return false;
            }
            if (IsMultiDieActive)
            {
                return false;
            }
            if (m_Measurement.ScanState != ScanState.Finished)
            {
                return false;
            }

            // An upper or lower jaw scan can change its state to hybrid match, by pressing the "match" button when running the scan wf,
            // and when doing so, the complementary impression scan will be patched. The status of the *current* measurement will be 
            // considered rather than the status of the patch being applied.
            if (m_Measurement.MeasurementCategory.IsHybrid)
            {
                Measurement complementaryMeasurement = null;
                // A hybrid tab that is neither upper nor lower finds no matching jaw measurement
                // and returns false.
                if (m_Measurement.MeasurementCategory.IsUpperJaw)
                {
                    complementaryMeasurement = m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw);
                }
                else if (m_Measurement.MeasurementCategory.IsLowerJaw)
                {
                    complementaryMeasurement = m_tabListVm.Measurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw);
                }
                if (complementaryMeasurement == null)
                {
                    return false;
                }

                // A matching jaw measurement in PCM, MSH or PCM_MESH state makes matching
                // possible. Any other state falls through to the checks below.
                switch (complementaryMeasurement.State)
                {
                    case State.PCM:
                    case State.MSH:
                    case State.PCM_MESH:
                        {
                            return true;
                        }
                    default: break;
                }
            }

            // Vestibular - no matching needed !!!
            if (WorkflowGuide.WorkflowContainsVestibularScan)
            {
                // An unfinished articulation from a vestibular image decides the result here: true
                // only when OemSettings.IsAG is not set and an automatic finish is possible.
                if (m_projectModel.Articulation.Mode == Articulation.ArticulationMode.FromVestibularImage)
                {
                    if (!m_projectModel.Articulation.IsFinished)
                    {
                        return !OemSettings.IsAG && IsAutomaticProjectFinishPossible();
                    }
                }
            }

            int countMatchableLayers = 0;
            // With match-all-layers enabled and the workflow finished, any single measurement that
            // can build a mesh and is not already building one makes matching possible, even if
            // the current tab cannot mesh.
            if ((SO.ApplicationSettings.Properties.Settings.Default.EnableMatchAllLayersAtOnce) && WorkflowGuide.WorkflowFinished)
            {
                SuspendDoStatusUpdate();
                countMatchableLayers =
                    m_tabListVm.Measurements.Count(m => m.CreateMeshPossible && !m.CreateMeshIsRunning);
                ResumeDoStatusUpdate();
            }

            if (countMatchableLayers > 0)
            {
                return true;
            }

            // Otherwise the current measurement alone decides.
            var createMeshPossible = m_Measurement.CreateMeshPossible;

            return createMeshPossible;
        }

        private bool IsOpenWorkflowPossible()
        {
            // The workflow can be opened only when every blocking condition is absent. This
            // includes a 2D results view, as the comment below notes.
            if (ScannerOrSoftwareIsWorking())
            {
                return false;
            }
            if (Viewer3D == null)
            {
                return false;
            }
            if (WorkflowGuide == null)
            {
                return false;
            }
            if (!Measurement.ProjectDefined || m_projectModel == null)
            {
                return false;
            }
            if (IsMultiDieActive)
            {
                return false;
            }
            if (IsToProceedWithArticulation())
            {
                return false;
            }
            if (BlockTabChange)
            {
                return false;
            }
            // Don't let the user open the workflow in setup when 2d results are on view
            if (ViewIs2d)
            {
                return false;
            }
            return true;
        }

        private bool IsProjectFinished()
        {
            // A finished new scan workflow returns true before any other check, even while a
            // correction or combine operation exists.
            if (m_projectModel != null && m_projectModel.IsNewScanWorkflow() && m_newScanWorkflowFinished)
            {
                return true;
            }
            if (m_CorrectionScan != null)
            {
                return false;
            }
            if (m_combineMeshOperation != null)
            {
                return false;
            }
            if (IsMultiDieActive)
            {
                return false;
            }
            if (!Measurement.ProjectDefined || m_projectModel == null)
            {
                return false;
            }
            if (ScannerStatus != ScannerStatusType.Ready)
            {
                return false;
            }
            if (m_tabListVm.CurrentMeasurement == null)
            {
                return false;
            }
            if (WorkflowGuide == null)
            {
                return IsMeshingFinished();
            }
            if (!WorkflowGuide.WorkflowFinished)
            {
                return false;
            }
            if (IsToProceedWithArticulation())
            {
                return false;
            }

            if (!IsMeshingFinished())
            {
                return false;
            }

            if (IsToProceedWithCombineUpperJawDentureMeshes() || IsToProceedWithCombineLowerJawDentureMeshes())
            {
                return false;
            }

            // For example, a FromVestibularImage project whose articulation is unfinished is not
            // finished. A project with mode None is never finished. FromScan and any other mode
            // pass this check.
            switch (m_projectModel.Articulation.Mode)
            {
                case Articulation.ArticulationMode.FromVestibularImage:
                case Articulation.ArticulationMode.FromVirtualArticulation:
                    {
                        if (!m_projectModel.Articulation.IsFinished)
                        {
                            return false;
                        }
                    }
                    break;
                case Articulation.ArticulationMode.None:
                    {
                        return false;
                    }
            }
            return true;
        }

        private bool AllowPcmBasedOperations()
        {
            // PCM operations stay allowed after the project is finished only when the project
            // directory contains a file matching "*.pcm".
            return !IsProjectFinished() || IsProjectWithPcmFiles();
        }

        private bool IsProjectWithPcmFiles()
        {
            return m_projectModel.ProjectDirectory.FindFirst("*.pcm", false) != null;
        }

        private bool IsScanningFinished()
        {
            // Scanning is finished only when the workflow is finished and all measurements are
            // visible.
            if (WorkflowGuide == null)
            {
                return false;
            }
            if (!WorkflowGuide.WorkflowFinished)
            {
                return false;
            }
            if (!Viewer3D.IsAllMeasurementsVisible)
            {
                return false;
            }
            // Each tab needs at least one related PCM file and the Finished state. Combined
            // denture tabs are exempt, and so are vestibular tabs once a virtual articulation has
            // finished.
            foreach (var t in m_tabListVm.Measurements)
            {
                bool temp = t.MeasurementCategory.Type == MeasurementDescription.MeasurementType.UpperJawDentureCombined
                            || t.MeasurementCategory.Type == MeasurementDescription.MeasurementType.LowerJawDentureCombined;
                bool vestibular = t.MeasurementCategory.IsVestibular &&
                                  m_projectModel.Articulation.IsFinished &&
                                  m_projectModel.Articulation.Mode ==
                                  Articulation.ArticulationMode.FromVirtualArticulation;
                bool use = !temp && !vestibular;
                if (!(t.GetAllRelatedPCMFiles(true).Count > 0 &&
                     t.ScanState == ScanState.Finished))
                {
                    if (use)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // This just deals with standard mode, not general use. So multi-die or combines are not meshed.
        private bool IsMeshingFinished()
        {
            if (WorkflowGuide != null)
            {
                if (!WorkflowGuide.WorkflowFinished)
                {
                    return false;
                }
            }
            // Without a workflow guide the loop still runs. Vestibular impressions articulated
            // from a vestibular image are skipped, and so are hybrid tabs.
            for (var i = 0; i < m_tabListVm.Measurements.Count; i++)
            {
                var t = m_tabListVm.Measurements[i];
                if (!(t.MeasurementCategory.Type == MeasurementDescription.MeasurementType.VestibularImpression &&
                      m_projectModel.Articulation.Mode ==
                      Articulation.ArticulationMode.FromVestibularImage))
                {
                    if (!t.MeasurementCategory.IsHybrid)
                    {
                        if (m_projectModel.Articulation.Mode == Articulation.ArticulationMode.FromScan)
                        {
                            // Don't use show mesh in this case - because we also might not have shown the intermediate formats, where normals aren't calculated.
                            // Also note that this doesn't happen in vestibular work mode or if the articulation is based on a scan done by a 3D scanner such as Lava.
                            if (!File.Exists(t.MeshFileName))
                            {
                                return false;
                            }
                        }
                        else if (t.BaseFileName.Equals(Viewer3D.StatusInfo.Name) // else other measurements can already been shown here.
                                 && !Viewer3D.IsShowingMeshFile())
                        {
                            return false;
                        }
                        else if (!t.IsShowingMeshFile())
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
