/*
 * Tears down the open project in the main window and, through the dialog method, routes an
 * existing workflow project to continue, restart or standby. CloseProject disposes the new scan
 * workflow, stops correction and articulation work, drops unsaved tabs, saves, clears the viewer
 * and model references, mirrors a cached project back, notifies the project communicator and may
 * enter standby. Status updates are suspended at the start and resumed at each exit, so one
 * DoStatusUpdate at the end refreshes the GUI against the emptied state. Working-set figures in
 * megabytes are logged before and after the close. The two cache helpers bracket the blocking
 * cache transfer by locking the GUI and then restoring it.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Activity.Dialogs;
using ActivityControl;
using ActivityControl.Actions;
using DentInfoModul;
using FlatGUIFramework;
using MultiViewRegistration;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Runtime;
using SO.ApplicationSettings.Properties;
using SO.Licensing;
using SO.Logging;
using SO.SocketCommunication;
using SO.Version;
using CalviDex;
using BelvoVex;
using Settings = SO.ApplicationSettings.Properties.Settings;
using ScanModeling.Objects;
using TorneLin;
using System.Collections.Concurrent;
using MelbeRix;
using SO.SensorInfo;
using ActivityGUIElements.FlatGUI;

namespace Activity
{
    internal partial class MainWindow : Automation.IAutomationClient
    {
        /// <summary>
        /// isToAllowStandby only permits standby: settings, a project communicator, a finished load
        /// event and a window that is not closing must also agree. The suspend at the start is
        /// matched by exactly one ResumeDoStatusUpdate on each exit, the early return and the
        /// normal end.
        /// </summary>
        private void CloseProject(bool isToAllowStandby = false)
        {
            SuspendDoStatusUpdate();
            logprj.Trace("MainWindow::CloseProject()");

            // Integer division truncates, e.g. 1,610,612,735 bytes / 1024 / 1024 = 1535 MB; the
            // differences logged later subtract these truncated values and come out negative when
            // memory was released.
            long workingSetMbInitial = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024 / 1024;

            logprj.Debug("WorkingSet64: " + workingSetMbInitial + " MB");

            // Need to Dispose new ScanWorkflow, before projectModel is set to null

            if (null != m_projectModel && m_projectModel.IsNewScanWorkflow())
            {
                // The workflow is disconnected while m_projectModel is still set, because
                // IsNewScanWorkflow is asked on the model; SkipDoStatusUpdate is reset only on
                // this path.
                DisconnectNewScanWorkflow();
                SkipDoStatusUpdate = false;
            }

            if (null != m_newScanWorkflow)
            {
                logprj.Trace("m_newScanWorkflow->Dispose();");

                // Disposing and nulling together mean a second CloseProject skips this block;
                // restoreGUIState runs only when a workflow existed.
                m_newScanWorkflow.Dispose();
                m_newScanWorkflow = null;

                logprj.Trace("DONE.");

                long workingSetMbAfterScanWorkflowDisposed = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024 / 1024;

                logprj.Debug("WorkingSet64: " + workingSetMbAfterScanWorkflowDisposed + " MB");
                logprj.Debug("Scan workflow freed " + (workingSetMbAfterScanWorkflowDisposed - workingSetMbInitial) + " MB");

                MainWindowManager.restoreGUIState();
            }

            if (null != ButtonShowResult)
            {
                ButtonShowResult.Toggled = false;
                // It is only toggled back and needs to be Enabled along with BlockTabChange
                BlockTabChange = false;
            }

            if (m_CorrectionScan != null)
            {
                // The correction scan is stopped before the project check, so it also ends when no
                // project is defined.
                StopCorrectionScan();
            }

            // With no defined project or no model there is nothing to save: in GUI mode the window
            // resets and returns here. Without a GUI this branch falls through and the rest of the
            // teardown runs with a null model.
            if (!Measurement.ProjectDefined || (null == m_projectModel))
            {
                if (RuntimeSettings.Instance.IsGuiEnabled)
                {
                    if (!m_bWindowsShutdownRequested)
                    {
                        // cleanup UI
                        ResetWorkflowState();
                    }
                    else
                    {
                        // exit for shutdown immediately
                        logprj.Info("Killing activity.");
                        // During a Windows shutdown the process is ended instead of resetting the
                        // UI.
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }

                    ResumeDoStatusUpdate();
                    return;
                }
            }
            BlockTabChange = false;

            if (Measurement.ProjectDefined && m_projectModel != null)
            {
                Tools.Monitoring.add(Tools.Monitoring.ProjectEvent.close);
                // 0. abort any running combineMeshOperation
                if (m_combineMeshOperation != null)
                {
                    // A running combine-mesh operation is aborted and the GUI restored before any
                    // tab is deleted or saved.
                    m_combineMeshOperation.Abort();
                    RestoreAfterCombineMeshOperation();
                }
                // 1. delete in reverse before unsaved tab measurements.
                for (int i = m_tabListVm.Measurements.Count - 1; 0 <= i; i--)
                {
                    Measurement measurement = m_tabListVm.Measurements[i];
                    if ((measurement.ScanState == ScanState.Aborted) || (measurement.ScanState == ScanState.PrescanDone))
                    {
                        // Only Aborted and PrescanDone tabs go; plan mode is cleared before
                        // removal, and the data is deleted once the tab has left the list.
                        measurement.IsPlanModeTab = false;
                        m_tabListVm.RemoveMeasurement(measurement, false, false);
                        measurement.DeleteAllData();
                    }
                }
                // 2. save project or tab properties
                Save();
                if ((m_Measurement != null) && m_Measurement.Active)
                {
                    if (!m_Measurement.Finished)
                    {
                        // An unfinished active measurement writes its 2D info into the project
                        // directory before it is deactivated, while the model is still set.
                        m_Measurement.Save2DInfo(m_projectModel.ProjectDirectory.Path);
                    }

                    m_Measurement.Active = false;
                }
                m_Measurement = null;
                CheckScanFiles(); // only for safety. Should not be necessary.
            }
            // From here the teardown is shared by the project case and the no-GUI case without a
            // project; the model is kept in tempProjectModel because m_projectModel is cleared
            // below but the cache retrieval still needs it.
            m_scannerUserInterface.EnterState(ScannerUserInterface.State.Down);
            DentalProjectModel tempProjectModel = m_projectModel;

            // Catches an active measurement on the path that skipped the block above; the
            // m_projectModel check keeps Save2DInfo from running without a model.
            if ((m_Measurement != null) && m_Measurement.Active)
            {
                if (!m_Measurement.Finished && (m_projectModel != null))
                {
                    m_Measurement.Save2DInfo(m_projectModel.ProjectDirectory.Path);
                }

                m_Measurement.Active = false;
            }

            if (m_ArticulationRegistrationTask != null)
            {
                // The state goes back to NotStarted whether or not a task existed.
                m_ArticulationRegistrationTask.Cleanup(false);
                m_ArticulationRegistrationTask = null;
            }
            m_ArticulationState = TorneLin.Articulation.ArticulationState.NotStarted;

            m_Measurement = null;
            // The freeze flag is true only while the tab list is cleaned up.
            ourGuiIsToBeFrozen = true;
            m_tabListVm.CleanUp();
            ourGuiIsToBeFrozen = false;
            // A fresh upper-jaw DentalArch replaces the previous one, so no arch data carries
            // over.
            myJaw = new DentalArch(JawType.UpperJaw);

            // From here the viewer is emptied and re-enabled, and the project name, model, arches
            // and workflow guide are dropped; after these lines m_projectModel is null.
            Viewer3D.ClearData();
            Viewer3D.Enable();
            Measurement.ProjectName = null;
            m_projectModel = null;
            m_dentalArches = null;
            WorkflowGuide = null;
            ViewIs2d = false;

            StopScanPlanMode();
            ClearWorkflowMessages();
            m_scanner.ProcessingManager.abortAllChains();
            Tools.Monitoring.clearLog();

            DisconnectMultiViewRegistrationEvents();

            Viewer3D.ShowViewer();

            // The closing message reaches the project log only while its stream is attached; the
            // stream is then removed from InfoTextDat and the reference dropped.
            if (myProjectLogFileStream != null)
            {
                logprj.Info("Project closed in Activity {0}", VersionProvider.GetCompleteInternalVersionString());
            }
            InfoTextDat.Current.RemoveSupplementalLogStream(myProjectLogFileStream);
            myProjectLogFileStream = null;
            // Only a cached project that can be retrieved is mirrored back; the GUI stays locked
            // during the transfer and progress goes through UpdateProgress.
            if (tempProjectModel != null && tempProjectModel.FileCacheEnabled && tempProjectModel.RetrieveFromCachePossible)
            {
                PrepareGuiForProjectTransactionToOrFromCache(s_resources.MIRROR_PROJECT_FROM_CACHE);
                tempProjectModel.RetrieveFromCache(progress =>
                    this.UpdateProgress(progress, false, true));
                RestoreGuiAfterProjectTransactionToOrFromCache();
            }

            if (null != myProjectCommunicator)
            {
                logprj.Debug("Project communicator found -> OnProjectCompleted()");
                // Every close that reaches here reports success to the communicator, whose
                // presence is also a standby condition below.
                myProjectCommunicator.OnProjectCompleted(wasSuccessful: true);
            }
            else
            {
                logprj.Debug("No project communicator -> no OnProjectCompleted() -> no restart");
            }

            // All five conditions must hold; e.g. a close with isToAllowStandby false never enters
            // standby, even with a communicator.
            if (Settings.Default.EnableStandby &&
                (null != myProjectCommunicator) && myLoadEventHasFinished
                && isToAllowStandby && ( !myIsClosing) )
            {
                logprj.Info("standBy()");
                StandBy(true);
            }

            long workingSetMbFinal = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024 / 1024;

            logprj.Debug("WorkingSet64: " + workingSetMbFinal + " MB");
            logprj.Debug("CloseProject() freed " + (workingSetMbFinal - workingSetMbInitial) + " MB");

            // The workflow state is reset after the final memory log, then status updates resume
            // and a single DoStatusUpdate runs.
            ResetWorkflowState();

            ResumeDoStatusUpdate();
            DoStatusUpdate();
        }

        private void PrepareGuiForProjectTransactionToOrFromCache(string waitStatusMessage)
        {
            // Application.DoEvents lets the window repaint the disabled options, wait cursor and
            // status text before the blocking cache transfer starts.
            EnableProjectOptions(false);
            EnableAbortButton(false);
            Cursor = Cursors.WaitCursor;
            ChangeStatusMessage(waitStatusMessage);
            UpdateInfoButtons(true, true);
            Application.DoEvents();
        }

        private void RestoreGuiAfterProjectTransactionToOrFromCache()
        {
            // Reverses PrepareGuiForProjectTransactionToOrFromCache except for the abort button,
            // which this method leaves as it is; all status messages are cleared and the progress
            // goes back to 0.
            EnableProjectOptions(true);
            Cursor = Cursors.Default;
            SetAllStatusMessages("");
            UpdateInfoButtons(true, true);
            UpdateProgress(0, false, true);
        }

        /// <summary>
        /// Cancel (Escape) may enter standby only while no project is loaded. Continue (ReloadNormally)
        /// continues the project. Start over (ReloadNewScanWorkflow) asks for confirmation, and
        /// declining reopens this dialog, one recursion per decline.
        /// Other results do nothing.
        /// </summary>
        private void ContinueOrStartOverProjectDialog(SopFilePath sopProjectFile)
        {
            // The conflict result is passed to the dialog together with the project's file name
            // without extension.
            bool projectSettingsConflict = ProjectHandling.CheckForConflictingProjectDefinitions(sopProjectFile);
            
            switch (Dialogs.ProjectContinueOrStartOver.Show(this, projectSettingsConflict, sopProjectFile.FilenameWithoutExtension))
            {
                case ActionType.Escape:
                    if (Settings.Default.EnableStandby &&
                       (myProjectCommunicator != null) && myLoadEventHasFinished
                        && (m_projectModel == null))
                    {
                        StandBy(true);
                    }
                    break;
                case ActionType.ReloadNormally:
                    ContinueProject(sopProjectFile);
                    break;
                case ActionType.ReloadNewScanWorkflow: // reset
                    if (Dialogs.ProjectReallyStartOverQuestion.Show(this, OemSettings.IsAG))
                    {
                        // A start-over uses the dp file when FindDpFile returns one and otherwise
                        // restarts from the sop file; both calls record that the user already
                        // confirmed.
                        DentalProjectFilePath dpFile = ProjectIO.FindDpFile(sopProjectFile);

                        if (dpFile != null)
                        {
                            RestartDpFileProject(dpFile, userWasAskedAndWantsToRestartProject: true);
                        }
                        else
                        {
                            RestartSopFileProject(sopProjectFile, userWasAskedAndWantsToRestartProject: true);
                        }
                    }
                    else
                    {
                        ContinueOrStartOverProjectDialog(sopProjectFile);
                    }
                    break;
            }
        }
    }
}
