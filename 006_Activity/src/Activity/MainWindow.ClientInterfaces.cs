/*
 * Connects the main window to the new scan workflow and serves as the GUI-side client for project
 * executors, automation and socket communication. When the workflow starts, ConnectNewScanWorkflow
 * wraps each workflow view model in a dialog or tab object and wires the window's button events
 * through shared action dispatchers, so one click reaches every registered action. The client
 * methods marshal themselves onto the UI thread with InvokeOnlyIfRequired before touching
 * controls, status texts or the scanner user-interface state. Tooth presentation requests from the
 * socket side are turned into ActionEventArgs and routed through PresentTooth. Activation code
 * validators update device info and persisted settings.
 */
using ActivityCommon;
using ActivityControl;
using ActivityControl.Actions;
using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;
using Automation;
using DentInfoModul;
using FlatGUIFramework;
using FlexeraFacade;
using MultiViewRegistration;
using ScanDataProcessing;
using SO;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Runtime;
using SO.Licensing;
using SO.ScannerInfo;
using SO.SocketCommunication;
using CalviDex;
using SO_CardControl;
using TorneLin;
using SO.Logging;
using SO_Resources;
using SO_ScanPlanning;
using SO_Text;
using MelbeRix;
using RaltaTor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Timers;
using System.Windows.Forms;

using Tools;
using static FlexeraHelpers;
using Action = ActivityControl.Actions.Action;

namespace Activity
{
    internal partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient, ISocketCommunicationClient
    {
        #region New Scan Workflow

        /// <summary>
        /// Builds the whole scan-workflow GUI from the given workflow's dialog and tab view models
        /// and starts the first tab. Each call creates new dispatchers and adds handlers to the
        /// window's button events.
        /// </summary>
        private void ConnectNewScanWorkflow(SO.NewScanWorkflow newScanWorkflow)
        {
            // When called off the UI thread, the call is re-posted to the UI thread and this
            // invocation ends, so every later line runs on the UI thread.
            if (this.InvokeOnlyIfRequired(ConnectNewScanWorkflow, newScanWorkflow))
                return;

            logwflow.Debug("MainWindow.ConnectNewScanWorkflow()");

            // The GUI state is pushed before the workflow buttons and panels are changed.
            MainWindowManager.pushGUIState();
            ConnectMVRGeneralButtons();

            // Scanner progress no longer reaches OnProgress directly; from here, progress arrives
            // through the dialogs' and tabs' updateProgress events, which are wired to
            // UpdateProgress.
            this.m_scanner.ProgressEvent -= this.OnProgress;
            ButtonShowResult.Visible = false;
            ButtonToggleShowHideScanTabs.Visible = false;
            // Each dispatcher fans one window button event out to every action added to it below,
            // so all dialogs and tabs receive the same click and can decide for themselves whether
            // it applies to them.
            m_continueButtonDispatcher = new SOActionDispatcher();
            m_abortButtonDispatcher = new SOActionDispatcher();
            m_startOverButtonDispatcher = new SOActionDispatcher();
            m_matchingButtonDispatcher = new SOActionDispatcher();
            ContinueButtonClicked += m_continueButtonDispatcher.trigger;
            // Finalize goes to the m_newScanWorkflow field, not to the parameter. When that field
            // raises FinalizeProjectRequested, the request is fed back into the continue
            // dispatcher as if Continue were clicked.
            FinalizeButtonClicked += m_newScanWorkflow.FinalizeProject;
            m_newScanWorkflow.FinalizeProjectRequested += m_continueButtonDispatcher.trigger;
            AbortButtonClicked += m_abortButtonDispatcher.trigger;
            StartOverButtonClicked += m_startOverButtonDispatcher.trigger;
            MatchingButtonClicked += m_matchingButtonDispatcher.trigger;
            // The tab dispatcher receives the continue dispatcher so it can drive continue actions
            // as dialogs and tabs change.
            m_tabDispatcher = new ViewModels.Nsw.TabDispatcher(this, m_continueButtonDispatcher);

            // add and connect dialogs
            var dialogs = newScanWorkflow.DialogUserInterfaces;
            m_mvrDialogs = new List<MVRDialog>();
            // Dialogs contribute only continue and abort actions. Tabs, further below, contribute
            // abort, start-over and matching actions, but no continue action.
            for (int i = 0; i < dialogs.Count; ++i)
            {
                var viewModel = dialogs[i];
                var dialog = new MVRDialog(viewModel);
                m_mvrDialogs.Add(dialog);

                m_continueButtonDispatcher.add(dialog.ContinueAction);
                m_abortButtonDispatcher.add(dialog.AbortAction);

                dialog.updateStatusMessages += SetAllStatusMessages;
                dialog.updateProgress += UpdateProgress;
                // UserInteractionStarted may be raised from a worker thread, so showing the dialog
                // is wrapped in a delegate that marshals it to the UI thread. Approval and
                // cancellation are handed to the tab dispatcher unwrapped.
                viewModel.UserInteractionStarted += EventHandling.CreateInvokeIfRequiredDelegate(this, () => m_tabDispatcher.ShowDialog(dialog));
                viewModel.UserInteractionFinished += m_tabDispatcher.OnDialogApproved;
                viewModel.UserInteractionAborted += m_tabDispatcher.OnDialogCanceled;
            }

            // Add and connect tabs
            m_newScanWorkflowFinished = false;
            // The flag is reset before the finished handler is attached, so a workflow that ends
            // later sets it to true from a known false state.
            newScanWorkflow.NewScanWorkflowFinished += OnNewScanWorkflowFinished;
            var tabs = newScanWorkflow.UserInteractionUserInterfaces;
            for (int i = 0; i < tabs.Count; ++i)
            {
                var viewModel = tabs[i];
                var tab = new ViewModels.Nsw.Tab(viewModel, m_tabDispatcher);

                // Every tab also listens to the rescan, undo and cutting events of the 3D viewer,
                // so these events reach all tabs.
                m_abortButtonDispatcher.add(tab.AbortAction);
                m_startOverButtonDispatcher.add(tab.StartOverAction);
                m_matchingButtonDispatcher.add(tab.MatchAction);
                this.PeformRescanClicked += tab.PerformRescanAction.trigger;
                Viewer3D.rescanComplete += tab.RescanAction.trigger;
                Viewer3D.rescanStarted += tab.StartRescanAction.trigger;
                Viewer3D.undoRescan += tab.UndoRescanAction.trigger;
                Viewer3D.UndoRescanConnected = true;
                Viewer3D.cuttingStarted += tab.CuttingStartedAction.trigger;
                Viewer3D.SaveCuttingRequested += tab.SaveCuttingRequestedAction.trigger;

                var button = new Views.TabButton(tab, viewModel.Name);
                // Customization is applied with the template key and the button's current text and
                // tooltip before the icon and handlers are set.
                Customization.Apply("ScanTabButtonTemplate", button, button.Text, button.ToolTipText);

                // Set Tab Icon
                var tabIcon = ActivityGUIElements.IconProvider.TabIconFromMeasurementType((MeasurementDescription.MeasurementType)viewModel.MeasurementType, GetCurrentProjectJobType() == DentalJobType.PlasticJig || GetCurrentProjectJobType() == DentalJobType.IndirectJaw);
                if (tabIcon.HasValue)
                {
                    var pathToIcon = Tools.ResourceDirectories.GetPath(tabIcon.Value);
                    // The icon is assigned only if the resolved resource file exists; otherwise
                    // the button keeps its default look.
                    if (pathToIcon.FileExists())
                        button.PathToIcon = pathToIcon;
                }

                // Selecting a tab copies its button text into the scan panel header. Deselection
                // leaves the header unchanged.
                button.SelectedChanged += delegate (bool selected)
                {
                    if (selected)
                        ScanPanelHeaderLabel.Text = button.ButtonText;
                };
                button.Enabled = true;
                viewModel.MeasurementStateChanged += button.HandleMeasurementStateChange;
                // When a tab's work is invalidated, the tab loses its approved state, so it must
                // be approved again.
                viewModel.WorkInvalidated += () => m_tabDispatcher.UnApproveTab(tab);
                tab.updateStatusMessages += SetAllStatusMessages;
                tab.updateProgress += UpdateProgress;
                // This runs for each tab, and EnableTabControl may keep the panel disabled on some
                // devices.
                EnableTabControl(true);
                NewScanTabPanel.AddTabButton(button);
                // The tab is registered with the dispatcher only after its button has been added
                // to the panel, because the dispatcher pairs each tab with its button.
                m_tabDispatcher.AddTab(tab, button);
            }
            // Activate tab that is currently waiting for its start signal
            m_tabDispatcher.DispatchFirst();
        }

        /// <summary>
        /// Maps a single typed message onto the four status slots. The other slots are set to empty
        /// strings, so each message replaces all status text. Example: Hint "Insert model" gives
        /// wait "", hint "Insert model", next step "", finished "". Message types not listed in the
        /// switch are ignored.
        /// </summary>
        private void SetAllStatusMessages(AbstractUserInterface.MessageType msgType, string message)
        {
            switch (msgType)
            {
                case AbstractUserInterface.MessageType.Wait: SetAllStatusMessages(message, ""); break;
                case AbstractUserInterface.MessageType.Hint: SetAllStatusMessages("", message); break;
                case AbstractUserInterface.MessageType.NextStep: SetAllStatusMessages("", "", message); break;
                case AbstractUserInterface.MessageType.TaskFinished: SetAllStatusMessages("", "", "", message); break;
            }
        }
        #endregion

        #region IAutomationClient implementation

        /// <summary>
        /// Overwrites all four status texts at once; a null argument becomes an empty string. The
        /// info buttons are then rebuilt from the stored texts.
        /// </summary>
        public void SetAllStatusMessages(string waitStatusMessage = "", string hintStatusMessage = "", string nextStepStatusMessage = "", string taskFinishedStatus = "")
        {
            if (this.InvokeOnlyIfRequired(SetAllStatusMessages, waitStatusMessage, hintStatusMessage, nextStepStatusMessage, taskFinishedStatus))
                return;

            ourTextForWait = waitStatusMessage ?? "";
            ourTextForHints = hintStatusMessage ?? "";
            ourTextForNextStep = nextStepStatusMessage ?? "";
            ourTextForTaskFinished = taskFinishedStatus ?? "";

            UpdateInfoButtons();
        }

        /// <summary>
        /// Unlike SetAllStatusMessages, a null argument leaves that slot as it was, and only an
        /// empty string clears it. Example: ChangeStatusMessage(hintStatusMessage: "") clears only
        /// the hint and keeps the other three texts.
        /// </summary>
        public void ChangeStatusMessage(string waitStatusMessage = null, string hintStatusMessage = null, string nextStepStatusMessage = null, string taskFinishedStatus = null)
        {
            if (this.InvokeOnlyIfRequired(ChangeStatusMessage, waitStatusMessage, hintStatusMessage, nextStepStatusMessage, taskFinishedStatus))
                return;

            if (waitStatusMessage != null)
                ourTextForWait = waitStatusMessage;
            if (hintStatusMessage != null)
                ourTextForHints = hintStatusMessage;
            if (nextStepStatusMessage != null)
                ourTextForNextStep = nextStepStatusMessage;
            if (taskFinishedStatus != null)
                ourTextForTaskFinished = taskFinishedStatus;

            UpdateInfoButtons();
        }

        /// <summary>
        /// Keeps the scanner user-interface state in line with long-running work and forwards the
        /// progress value to the 3D viewer and the progress bar.
        /// </summary>
        public void UpdateProgress(int progress, bool withLongRunningProcessing, bool doFinalApplicationDoEvents)
        {
            if (this.InvokeOnlyIfRequired(UpdateProgress, progress, withLongRunningProcessing, doFinalApplicationDoEvents))
                return;

            // A value of 100 or more counts as completion and is reset to 0. Example: 100 becomes
            // 0, so the branch below can return the scanner user interface to Standby.
            if (progress >= 100)
                progress = 0;

            if (progress > 0 && withLongRunningProcessing)
            {
                // The long-running state is entered only from Standby. The error-ignoring variant
                // is preferred when the interface supports it.
                if (m_scannerUserInterface.CurrentState == CalviDex.ScannerUserInterface.State.Standby)
                {
                    if (m_scannerUserInterface.SupportsState(CalviDex.ScannerUserInterface.State.IgnoreErrorsWhileLongRunningProcessing))
                        m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.IgnoreErrorsWhileLongRunningProcessing, null);
                    else
                        m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.LongRunningProcessing, null);
                }
            }
            else if (progress == 0)
            {
                // Only the error-ignoring state is reset to Standby here; a plain
                // LongRunningProcessing state is left as it is.
                if (m_scannerUserInterface.CurrentState == CalviDex.ScannerUserInterface.State.IgnoreErrorsWhileLongRunningProcessing)
                    m_scannerUserInterface.EnterState(CalviDex.ScannerUserInterface.State.Standby, null);
            }

            // Update status information
            Viewer3D.OnProgress(progress);
            UpdateProgressBar();

            // Application.DoEvents pumps the message loop so the new progress is painted while the
            // caller keeps the UI thread busy.
            if (doFinalApplicationDoEvents)
                Application.DoEvents();
        }

        #endregion

        #region IProjectFolderProjectExecutorClient members
        /// <summary>
        /// Sets up the tooth presentation dialog and returns the action type the user selected,
        /// which the preparation writes back into actionEventArgs.
        /// </summary>
        public ActionType PresentTooth(ActionEventArgs actionEventArgs)
        {
            // The tuple's first item tells whether the call was marshaled to the UI thread. In
            // that case, its second item holds the result of the marshaled call.
            var result = this.InvokeOnlyIfRequired(PresentTooth, actionEventArgs);
            if (result.Item1)
                return result.Item2;

            // Status updates are held back while the dialog is prepared, so they don't run against
            // half-configured state.
            SuspendDoStatusUpdate();

            // Scanner user-interface handlers are detached before the dialog takes over the
            // scanner user interface.
            DisconnectScannerUserInterfaceEventHandlers();

            // The two callbacks are handed to the dialog preparation: one for GUI refreshes during
            // preparation and one that shows the dialog once preparation is finished.
            ConfigureToothPresentation.PrepareDialog(
                ToothPresentationDialog,
                m_projectModel,
                m_scanner,
                m_scannerUserInterface,
                actionEventArgs,
                m_tabListVm.CurrentMeasurement,
                m_tabListVm.Measurements,
                myAdditionalScan,
                m_actionQueue,
                this,
                OnToothPreparationGuiUpdate,
                OnToothPreparationFinished);

            ResumeDoStatusUpdate();

            // When a multi-die presentation scan is active, the status update is left to the later
            // DoStatusUpdate call. Invoke runs it synchronously on the UI thread.
            if (m_multiDiePresentationScan == null)
            {
                // to avoid double call of DoStatusUpdate(), the same status update is done with the subsequent DoStatusUpdate() call.
                this.Invoke(new MethodInvoker(DoStatusUpdate));
            }

            return actionEventArgs.SelectedActionType;
        }

        /// <summary>
        /// Shows the tooth presentation dialog modally. Without the IsAG setting, all four status
        /// texts are cleared first. With it, info-button visibility is saved, all info buttons are
        /// hidden, and the saved visibility is restored once the modal dialog closes.
        /// </summary>
        private void OnToothPreparationFinished()
        {
            if (!OemSettings.IsAG)
            {
                log.Debug("{0} - Clear status bar", MethodBase.GetCurrentMethod().Name);
                ourTextForHints = "";
                ourTextForNextStep = "";
                ourTextForTaskFinished = "";
                ourTextForWait = "";
                UpdateCustomGUI();
            }

            if (OemSettings.IsAG)
            {
                PushInfoButtonVisibilty();
                HideAllInfoButtons();
            }
            ToothPresentationDialog.ShowModal(this);

            if (OemSettings.IsAG)
                PopInfoButtonVisibility();
        }

        private void OnToothPreparationGuiUpdate()
        {
            // Drawing of the continue button is resumed so the scan panel refresh repaints it. The
            // button is then suspended again only if it was suspended before, so its drawing state
            // is left as it was found.
            if (OemSettings.IsAG)
            {
                // Force GUI elements that can be changed/hidden to redraw
                bool resumed = ButtonContinue.IsDrawingSuspended();
                if (ScanPanel != null)
                {
                    ButtonContinue.ResumeDrawing();
                    ScanPanel.Refresh();
                    if (resumed)
                        ButtonContinue.SuspendDrawing();
                }

                // Only works to force an update of the "Abort" button, not that it is
                // currently working in ActivityAG.
                ButtonTrashBin?.Refresh();
            }
        }

        public bool IsContinueButtonEnabled()
        {
            return ButtonContinue.Enabled;
        }
        /// <summary>
        /// After the continue button changes, HideAbortIfContinueVisibleAG adjusts the abort
        /// button.
        /// </summary>
        public void EnableContinueButton(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableContinueButton, enable))
                return;
            else
                ButtonContinue.Enabled = enable;

            HideAbortIfContinueVisibleAG();
        }

        public void EnableFinalizeButton(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableFinalizeButton, enable))
                return;

            // The main finish button hides or disables itself depending on its own behavior. The
            // second finalize button is updated only when it exists.
            ButtonFinishProject.BehaviorHideOrDisable(enable);
            // Finalize button in NSW scan page
            if (ButtonFinalizeNew != null)
                EnableSOFinalizeButton(enable);
        }

        /// <summary>
        /// The dynamic abort button is shown or hidden, while the plain abort button, if present,
        /// is enabled or disabled.
        /// </summary>
        public void EnableAbortButton(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableAbortButton, enable))
                return;
            else
            {
                ButtonAbortWithDynamicVisibility.Visible = enable;
                if (ButtonAbort != null) ButtonAbort.Enabled = enable;
                HideAbortIfContinueVisibleAG();
            }

        }
        public void EnableMatchingButton(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableMatchingButton, enable))
                return;
            else
                ButtonMatching.Enabled = enable;
        }

        public void EnableRescanModeButton(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableRescanModeButton, enable))
                return;
            else
                ButtonRescanMode.Enabled = enable;
        }

        public bool RescanModeButtonEnabled()
        {
            return ButtonRescanMode.Enabled;
        }

        public void EnableDeleteMeshButton(bool enable)
        {
            // The viewer's delete-mesh button is updated on every UI-thread call, after the main
            // button, despite the indentation.
            if (this.InvokeOnlyIfRequired(EnableDeleteMeshButton, enable))
                return;
            else
                ButtonDeleteMesh.Enabled = enable;
                Viewer3D.SetDeleteMeshButtonEnabled(enable);
        }

        public void EnableFillHolesButton(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableFillHolesButton, enable))
                return;
            else
                ButtonFillHoles.Enabled = enable;
        }

        /// <summary>
        /// With the IsAG setting the trash bin is a real button. Otherwise, the requested state is
        /// stored in m_trashBinVirtuallyEnabled and the abort button takes its place.
        /// </summary>
        public void EnableTrashBin(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableTrashBin, enable))
                return;
            else
            {
                if (OemSettings.IsAG)
                {
                    if (ButtonTrashBin != null)
                        ButtonTrashBin.Enabled = enable;
                }
                else
                {
                    m_trashBinVirtuallyEnabled = enable;
                    EnableAbortButton(enable);
                }
            }
        }

        public void EnableSideBarPanel(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableSideBarPanel, enable))
                return;
            else
            {
                if (SideBarPanel != null)
                {
                    SideBarPanel.Enabled = enable;
                }
            }
        }

        public void EnableActionsPanel(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableActionsPanel, enable))
                return;
            else
            {
                if (ActionsPanel != null)
                {
                    ActionsPanel.Enabled = enable;
                }
            }
        }

        /// <summary>
        /// Enabling or disabling project options also covers the small side-bar buttons, the
        /// application options button and the settings menu item, so they all change together.
        /// </summary>
        public void EnableProjectOptions(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableProjectOptions, enable))
                return;

            if (SideBarSmallButtonsPanel != null)
                SideBarSmallButtonsPanel.Enabled = enable;
            ButtonProjectOptions.Enabled = enable;
            ButtonApplicationOptions.Enabled = enable;
            MenuItemSettings.Enabled = enable;
        }

        public void EnableMoveToServicePosition(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableMoveToServicePosition, enable))
                return;

            this.MenuItemMoveToService.Enabled = enable;
        }

        public void SetCursorArrow()
        {
            if (this.InvokeOnlyIfRequired(SetCursorArrow))
                return;

            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        public void SetCursorWait()
        {
            if (this.InvokeOnlyIfRequired(SetCursorWait))
                return;

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        }
        #endregion

        #region INorviZaProjectExecutorClient members

        /// <summary>
        /// Runs when the workflow reports it has finished. If CanCloseProject refuses, nothing
        /// changes and the finished flag stays false.
        /// </summary>
        public void OnNewScanWorkflowFinished()
        {
            if (this.InvokeOnlyIfRequired(OnNewScanWorkflowFinished))
                return;

            if (!CanCloseProject())
                return;

            m_newScanWorkflowFinished = true;
            // The software closes itself only when closing after the finishing action is
            // configured and standby is disabled. Otherwise, only the project is closed.
            if (SystemSettings.Instance.CloseSoftwareAfterFinishingAction && !SO.ApplicationSettings.Properties.Settings.Default.EnableStandby)
            {
                // User confirmation is turned off and the closing flag is set before
                // CloseProject(false) and Close, so the window closes without asking the user.
                ourIsUserToConfirmClosing = false;
                myIsClosing = SystemSettings.Instance.CloseSoftwareAfterFinishingAction;
                CloseProject(false);
                Close();
            }
            else
                CloseProject();
        }

        #endregion

        #region ISelnoTiaProjectExecutorClient members
        /// <summary>
        /// A SoMini device without comfort mode keeps the tab panel disabled while the project is
        /// unfinished, whatever value is passed. Otherwise, tabs are enabled only if enable is true
        /// and tab changes are not blocked. Example: enable true with m_BlockTabChange true still
        /// gives a disabled panel.
        /// </summary>
        public void EnableTabControl(bool enable)
        {
            if (this.InvokeOnlyIfRequired(EnableTabControl, enable))
                return;

            // Disable tab control if SO_Mini does not support Comfort mode
            if (!IsProjectFinished() && SO.ScannerInfo.DeviceInfo.Current.IsSoMini
                && !SO.ScannerInfo.DeviceInfo.Current.SoMiniComfortModeAvailable)
                NewScanTabPanel.Enabled = false;
            else
                NewScanTabPanel.Enabled = enable && !m_BlockTabChange;
        }

        #endregion
        #region License

        /// <summary>
        /// Chooses the validator by licensing mode and, on success, tells the user to restart for
        /// access to the new feature. The dialog's result is cast from DialogResult.OK to
        /// ActionType for the comparison.
        /// </summary>
        public void ShowActivationCodeDialog()
        {
            var dialog = RuntimeSettings.Instance.UseFlexeraLicensing ?
                new ActivationCodeDialog(FlexeraDemoActivationIdValidator) :
                new ActivationCodeDialog(SOActivationCodeValidator);

            if ((ActionType)DialogResult.OK == dialog.Show(ourInstance))
            {
                string message = string.Format(s_resources.ActivationCodeAddedSuccessfully, dialog.Text) +
                    "\n\n" + s_resources.PleaseRestartActivityForAccess;
                GUIFactory.ShowMessageBox(this, s_resources.AddActivationCodeTitle, message, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Checks if the given activation code is valid and updates the DeviceInfo and Settings
        /// accordingly if it is
        /// </summary>
        /// <param name="activationCode"></param>
        /// <returns>Error status as string or null if no error occured</returns>
        private string SOActivationCodeValidator(string activationCode)
        {
            // The code is sanitized and upper-cased before validation, so letter case in the input
            // doesn't matter.
            activationCode = TextUtilities.sanitizeText(activationCode).ToUpperInvariant();
            try
            {
                // Dashes are ignored in the length check. Example: "abcd-efgh" becomes
                // "ABCD-EFGH", with a dash-free length of 8, which must equal
                // ActivationCode.Length.
                if (ActivationCode.Length != activationCode.Replace("-", "").Length)
                {
                    throw new ArgumentException(s_resources.ActivationCodeWrongLength);
                }

                // A null feature means the code was not accepted. Both failure paths throw an
                // ArgumentException whose message becomes the returned error text.
                Feature newFeature = AccessSentinel.ValidateActivationCode(activationCode);
                if (newFeature == null)
                {
                    throw new ArgumentException(s_resources.ActivationCodeInvalid);
                }

                // The code is added to the in-memory device info and to the scanner XML document,
                // which is loaded, changed and saved.
                DeviceInfo.Current.addActivationCode(activationCode);

                var xml = DeviceInfo.Current.ScannerXml;
                xml.load();

                DeviceInfo.addActivationCodeToDocument(xml, activationCode);
                xml.save();

                var needsSettingsSave = false;

                if (newFeature is ComfortModeFeature)
                {
                    SO.ApplicationSettings.Properties.Settings.Default.EnableClipPlane = true;
                    SO.ApplicationSettings.Properties.Settings.Default.EnableVerificationAfterScan = true;
                    needsSettingsSave = true;
                }

                // The feature checks are not exclusive. A MapFxProUpgrade matches this block and
                // the next one, so it sets the impression defaults plus clip plane, multi-die
                // cut-out and matching during scanning.
                if (newFeature is MapFxImpressionUpgrade || newFeature is MapFxProUpgrade)
                {
                    SO.ApplicationSettings.Properties.Settings.Default.DefaultFullImpressionScanType = SO.ApplicationSettings.Enumerations.DefaultFullImpressionScanTypes.FullImpressionInOcclusion;
                    SO.ApplicationSettings.Properties.Settings.Default.DefaultPresentationType = SO.ApplicationSettings.Enumerations.DefaultPresentationTypes.EveryTooth;
                    needsSettingsSave = true;
                }

                if (newFeature is MapFxProUpgrade)
                {
                    SO.ApplicationSettings.Properties.Settings.Default.EnableClipPlane = true;
                    SO.ApplicationSettings.Properties.Settings.Default.EnableCutOutMultiDieAdapter = true;
                    SO.ApplicationSettings.Properties.Settings.Default.EnableMatchingDuringScanning = true;
                    needsSettingsSave = true;
                }

                if (newFeature is MultiCaseFeature || newFeature is MultiDiePresentationFeature)
                {
                    SO.ApplicationSettings.Properties.Settings.Default.EnableCutOutMultiDieAdapter = true;
                    needsSettingsSave = true;
                }

                // Settings are saved only if some feature block changed them, so codes for other
                // features leave the settings file untouched.
                if (needsSettingsSave)
                {
                    SO.ApplicationSettings.Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the checks or from the XML and settings I/O, is returned as
                // its message instead of being thrown.
                return ex.Message;
            }

            return null;
        }

        /// <summary>
        /// Checks if the given activation id is valid and updates the DeviceInfo and Settings
        /// accordingly if it is
        /// </summary>
        /// <param name="activationId"></param>
        /// <returns>Error status as string or null if no error occured</returns>
        private string FlexeraDemoActivationIdValidator(string activationId)
        {
            // Only surrounding whitespace is removed; case is kept.
            activationId = activationId.Trim();
            try
            {
                // The activation id is checked against the sensor ID read from the scanner EEPROM,
                // as a DemoMapFX id.
                var checkStatus = ActivityControl.Scanner.CheckAndSaveSingleFlexeraActivationId(
                    m_scanner.GetEEPROMSensorID().ToString(),
                    FlexeraActivationIdType.DemoMapFX,
                    new LicensingMode[1],
                    activationId);

                // Only an Expired status is turned into an error message; every other status goes
                // on to store the id.
                if (checkStatus.Item1 == FeatureStatus.Expired)
                    return s_resources.DemoActivationIdHasExpired;

                // Update scanner info
                DeviceInfo.Current.FlexeraActivationIds[TranslationKey(FlexeraActivationIdType.DemoMapFX)] = activationId;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return null;
        }

        #endregion

        #region ProjectReport and ProjectIO

        /// <summary>
        /// The project report is created before the project is saved, and it uses the same model,
        /// workflow guide and measurements.
        /// </summary>
        private void Save()
        {
            ProjectReport.CreateProjectReport(m_projectModel, WorkflowGuide, m_newScanWorkflow,
                                               m_tabListVm.Measurements, m_scanner, this.IsProjectFinished());

            ProjectIO.SaveProject(m_projectModel, m_tabListVm, WorkflowGuide);
        }

        #endregion


        #region ISocketCommunicationClient members

        /// <summary>
        /// Turns a socket request to present a group of teeth into ActionEventArgs, shows the
        /// presentation dialog through PresentTooth, and returns the action the user chose.
        /// </summary>
        public ActionType ShowToothPresentationDialog(ScanInfo scanInfo, DentalArch dentalArch,
                   ToothPresentationGroup currentGroup, ToothPresentationGroup previousGroup, int totalNumberOfToothForPresentation)
        {
            // The legacy hardware button is enabled only while the dialog is active and is
            // disabled again after PresentTooth returns.
            m_scanner.EnableLegacyHardwareButton(true);
            var actionEventArgs = new ActionEventArgs()
            {
                Title = s_resources.Scanner3D,
                Message = GetPresentationInstructions(scanInfo.ScanLayer,
                        ConstructToothNameList(dentalArch, currentGroup), currentGroup.getNumberOfTeeth() > 1),
                ActionContext = Context.Teeth,
                Actions = new List<Action>(2)
                    {
                        new Action(
                            isLayoutAG ? s_resources.Continue : s_resources.Scan,
                            ActionType.Ok, true, false),
                        new Action(
                            s_resources.PresentationMode_SkipPresentation,
                            ActionType.Skip, false, false)
                    },
            };
            // Repeat and rescan actions for the previous group are offered only when a previous
            // group exists and the IsAG setting is on. The action list then holds five entries:
            // scan or continue, skip, repeat, rescan mode, cancel; otherwise it holds three.
            if (previousGroup != null)
            {
                var previousText = ConstructToothNameList(dentalArch, previousGroup);
                var abortText = s_resources.ABORT_DURING_3DSCAN__ACTION_REPEAT_STUMP_SHORT;
                var fallbackText = s_resources.SwitchToRescanModeAfterToothPresentation;
                // The action message always uses the verbose text naming the previous teeth, while
                // the button label uses it only when ShowVerboseSecondDieText is set.
                string secondActionMessage = string.Format(s_resources.ABORT_DURING_3DSCAN__ACTION_REPEAT_STUMP, previousText);
                string fallbackMessage = string.Format(s_resources.SwitchToRescanModeAfterToothPresentation_ForTooth, previousText);
                // ABORT_DURING_3DSCAN__ACTION_REPEAT_STUMP_SHORT is shown usually
                // except for the case ActivitySO 
                // or (using activity GUI) setting Tools.SystemSettings.Instance.ShowVerboseSecondDieText is set explicitely.
                if (Tools.SystemSettings.Instance.ShowVerboseSecondDieText)
                {
                    abortText = string.Format(s_resources.ABORT_DURING_3DSCAN__ACTION_REPEAT_STUMP, previousText);
                    fallbackText = string.Format(s_resources.SwitchToRescanModeAfterToothPresentation_ForTooth, previousText);
                }
                if (OemSettings.IsAG)
                {
                    actionEventArgs.Actions.Add(new Action(
                    abortText,
                    secondActionMessage,
                    ActionType.Repeat,
                    false,
                    false));
                    actionEventArgs.Actions.Add(new Action(
                        fallbackText,
                        fallbackMessage,
                        ActionType.RescanMode,
                        false,
                        false));
                }
            }
            // Cancel is always added last, after any optional actions.
            actionEventArgs.Actions.Add(new Action(s_resources.CancelButton, ActionType.Cancel, false, true));
            // Any jaw type other than UpperJaw targets the lower jaw.
            actionEventArgs.ScanTarget = (dentalArch.JawType == JawType.UpperJaw) ? Target.UpperJaw : Target.LowerJaw;
            actionEventArgs.ScanZPosition = scanInfo.ScanZPosition;
            // Presentation mode selection is hidden, and texture mode and Z position are fixed to
            // the values carried by scanInfo, so the user can't change them in this dialog.
            actionEventArgs.ShowPresentationModeSelection = false;
            actionEventArgs.ShowTextureScanMode = false;
            actionEventArgs.FixedTextureScanMode = true;
            actionEventArgs.FixedScanZPosition = true;
            actionEventArgs.SelectedBinningMode = scanInfo.BinningMode;
            actionEventArgs.CameraMode = scanInfo.CameraMode;
            actionEventArgs.SelectedTextureScanMode = scanInfo.TextureMode;
            if (OemSettings.IsAG)
                actionEventArgs.ShowHDModeSelection = false;
            actionEventArgs.Teeth.AddRange(currentGroup.getTeethIndices());
            // Keep and remove positions are computed only when the arch has 3D positions from a
            // circular 2D scan.
            if (dentalArch.Scan2DPositionInfo != null && dentalArch.Scan2DPositionInfo.Origin == View2DInfo.Position3DOrigin.CircularScan2D
                && dentalArch.Scan2DPositionInfo.Positions3D != null)
            {
                var trafo = ActivityControl.Scanner.GetAxesMovementCorrectedToMountingPlateRelativeCoordinates(SO.ScannerInfo.DeviceInfo.Current);

                // Teeth to remove are the arch's removable teeth minus the current group. Example:
                // removable {11, 12, 21} with current group {12} keeps tooth 12 and removes 11 and
                // 21.
                var dieToBeRemovedIndices = new HashSet<int>(dentalArch.RemovableTeeth());
                dieToBeRemovedIndices.ExceptWith(currentGroup.getTeethIndices());

                foreach (var toothIndex in currentGroup.getTeethIndices())
                {
                    // Positions3D and Positions2D are indexed by tooth index. Each 3D position is
                    // moved into mounting-plate-relative coordinates and stored together with the
                    // tooth's illumination radius.
                    var viewPosition = dentalArch.Scan2DPositionInfo.Positions3D[toothIndex];
                    var illuminationRadius = dentalArch.Scan2DPositionInfo.Positions2D[toothIndex].IlluminationRadius_mm;
                    actionEventArgs.KeepAt.Add(new Tuple<int, Vector3D, float>(
                        toothIndex, trafo.getTransformedVector(new Vector3D(viewPosition.X, viewPosition.Y, viewPosition.Z)),
                        (float) illuminationRadius));
                }

                foreach (var toothIndex in dieToBeRemovedIndices)
                {
                    var viewPosition = dentalArch.Scan2DPositionInfo.Positions3D[toothIndex];
                    var illuminationRadius = dentalArch.Scan2DPositionInfo.Positions2D[toothIndex].IlluminationRadius_mm;
                    actionEventArgs.RemoveAt.Add(new Tuple<int, Vector3D, float>(
                        toothIndex, trafo.getTransformedVector(new Vector3D(viewPosition.X, viewPosition.Y, viewPosition.Z)),
                        (float)illuminationRadius));
                }
            }
            // PresentTooth handles marshaling to the UI thread and stores the user's choice in
            // actionEventArgs.SelectedActionType, which is returned below.
            PresentTooth(actionEventArgs);
            m_scanner.EnableLegacyHardwareButton(false);
            m_scanner.SetStatus("DSP_STATUS_3DSCANN", true);
            return actionEventArgs.SelectedActionType;
        }

        #endregion
    }
}
