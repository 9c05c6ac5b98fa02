/*
 * Builds the main window's layout and wires its events, then handles opening projects and the
 * measurement-processing lifecycle. The layout methods place the same buttons into different
 * panels depending on isLayoutAG. registerEvents connects measurement and tab-list events in both
 * layouts and the tool menus only in the non-AG one, and defaultShowHide keeps at most one context
 * menu open. OnMeasurementProcessingStarting and OnMeasurementProcessingFinished form a pair that
 * suspends, then restores, status updates, tab changes and the progress subscription. OpenProject
 * chooses between restarting, continuing or asking, and CanCloseProject checks a cached project
 * for locked files.
 */
using CommonWin32;
using DentInfoModul;
using FlatGUIFramework;
using MultiViewRegistration;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Runtime;
using SO.Licensing;
using SO.Logging;
using SO.SensorInfo;
using SO.SocketCommunication;
using SO.StereoSensorFacade;
using SO.Version;
using CalviDex;
using TorneLin;
using AlneVik;
using BelvoVex;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Automation;
using AxSO_3DVCONTROLLib;
using MelbeRix;
using RaltaTor;
using SO_Text;
using UnitsNet;
using ScanModeling.Objects;
using Activity.Dialogs;
using ScanModeling;
using System.Runtime.CompilerServices;
using ActivityControl.Actions;
using Activity.ViewModels;
using ActivityGUIElements.FlatGUI;

namespace Activity
{
    partial class MainWindow : IAutomationClient,
                           Automation.IProjectFolderProjectExecutorClient,
                           Automation.IProjectExecutorClient,
                           Automation.IDentalProjectExecutorClient,
                           Automation.INorviZaProjectExecutorClient,
                           Automation.ISelnoTiaProjectExecutorClient,
                           ISocketCommunicationClient
    {
        /// <summary>
        /// The non-AG layout puts view, draw-mode and rotation buttons into the perspectives tool
        /// menu; the AG layout puts rotation and view buttons plus the view cube directly on the
        /// side bar and leaves the draw-mode items out. Controls.Add takes a control away from any
        /// earlier parent, so each button ends up in one panel.
        /// </summary>
        private void layoutSideBarViewAndRotationButtons()
        {
            if (!isLayoutAG)
            {
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonViewFront);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonViewBack);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonViewLeft);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonViewRight);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonViewTop);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonViewBottom);
                this.FlatToolMenuPerspectives.Controls.Add(this.MenuItemDrawModePoints);
                this.FlatToolMenuPerspectives.Controls.Add(this.MenuItemDrawModeTriangles);
                this.FlatToolMenuPerspectives.Controls.Add(this.MenuItemDrawModeGouraudShaded);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonRotateAroundXAxis);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonRotateAroundYAxis);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonRotateAroundZAxis);
                this.FlatToolMenuPerspectives.Controls.Add(this.ButtonRotateAroundAllAxis);
            }
            else {
                this.SideBarPanel.Controls.Add(this.ButtonRotateAroundXAxis);
                this.SideBarPanel.Controls.Add(this.ButtonRotateAroundYAxis);
                this.SideBarPanel.Controls.Add(this.ButtonRotateAroundZAxis);
                this.SideBarPanel.Controls.Add(this.ButtonRotateAroundAllAxis);

                this.SideBarPanel.Controls.Add(this.ButtonViewCube);
                this.SideBarPanel.Controls.Add(this.ButtonViewFront);
                this.SideBarPanel.Controls.Add(this.ButtonViewBack);
                this.SideBarPanel.Controls.Add(this.ButtonViewLeft);
                this.SideBarPanel.Controls.Add(this.ButtonViewRight);
                this.SideBarPanel.Controls.Add(this.ButtonViewTop);
                this.SideBarPanel.Controls.Add(this.ButtonViewBottom);
            }
        }

        /// <summary>
        /// In the AG layout both checks fill ActionsPanel, so the editing buttons follow rescan,
        /// measurement and undo; the non-AG layout instead places the info panel and the new-scan
        /// tab panel in the wizard area.
        /// </summary>
        private void layoutActionsPanel()
        {
            if (isLayoutAG)
            {
                ActionsPanel.Controls.Add(this.ButtonRescanMode);
                ActionsPanel.Controls.Add(this.ButtonMeasurement);
                ActionsPanel.Controls.Add(this.ButtonUndo);
            }
            else
            {
                SelnoTiaWizardAreaPanel.Controls.Add(this.InfoPanel);
                var panel = NewScanTabPanel as Control;
                SelnoTiaWizardAreaPanel.Controls.Add(panel);
            }

            if (isLayoutAG)
            {
                ActionsPanel.Controls.Add(this.ButtonCutInner);
                ActionsPanel.Controls.Add(this.ButtonCutOuter);
                ActionsPanel.Controls.Add(this.ButtonFillHoles);
                ActionsPanel.Controls.Add(this.ButtonCombineMesh);
                ActionsPanel.Controls.Add(this.ButtonInvertMesh);
                ActionsPanel.Controls.Add(this.ButtonSave);
            }
        }

        /// <summary>
        /// The AG layout returns after its five buttons and never adds WizardPanel to the wizard
        /// area; the non-AG layout fills WizardPanel and then places it and a filler into
        /// SelnoTiaWizardAreaPanel.
        /// </summary>
        private void layoutWizardPanel()
        {
            if (isLayoutAG)
            {
                this.WizardPanel.Controls.Add(this.FlatProgress);
                this.WizardPanel.Controls.Add(this.ButtonMatching);
                this.WizardPanel.Controls.Add(this.ButtonAbortWithDynamicVisibility);
                this.WizardPanel.Controls.Add(this.ButtonContinue);
                this.WizardPanel.Controls.Add(this.ButtonFinishProject);
                return;
            }

            this.WizardPanel.Controls.Add(this.ButtonShowResult);
            this.WizardPanel.Controls.Add(this.ButtonShowResultBorderedDummy);
            this.WizardPanel.Controls.Add(this.ButtonMatching);
            this.WizardPanel.Controls.Add(this.ButtonAbort);
            this.WizardPanel.Controls.Add(this.ButtonFinalizeNew);
            this.WizardPanel.Controls.Add(this.ButtonContinue);
            this.SelnoTiaWizardAreaPanel.Controls.Add(this.WizardPanel);
            this.SelnoTiaWizardAreaPanel.Controls.Add(this.WizardDummyFiller);
        }

        /// <summary>
        /// Only the non-AG layout wires the menus and buttons. Every handler is added with +=, so this must run
        /// once per window, or each click acts twice.
        /// </summary>
        private void registerEvents()
        {
            // Measurements and the scanner status ask for the window's status update.
            Measurement.StatusUpdateRequested += DoStatusUpdate;
            // A tab added to the list gets its button; the chosen tab's measurement becomes the window's.
            m_tabListVm.TabVmAdded += (tabVm, index) => NewScanTabPanel.AddTabButton(CreateWorkflowButton(tabVm), index);
            m_tabListVm.CurrentMeasurementChanged += OnCurrentMeasurementChanged;
            if (isLayoutAG)
            {
                return;
            }
            // Each tool menu gets the button that opens it as SelectorToReset, and the menu's
            // availability drives that button's Enabled state.
            FlatToolMenuModifyMesh.SelectorToReset = ButtonModifyMesh;
            FlatToolMenuPerspectives.SelectorToReset = ButtonPerspectives;
            FlatToolMenuAdditionalScans.SelectorToReset = ButtonAdditionalScans;

            FlatToolMenuModifyMesh.MenuAvailableChanged += (s, available) =>
                ButtonModifyMesh.Enabled = available;

            FlatToolMenuPerspectives.MenuAvailableChanged += (s, available) =>
                ButtonPerspectives.Enabled = available;

            FlatToolMenuAdditionalScans.MenuAvailableChanged += (s, available) =>
                ButtonAdditionalScans.Enabled = available;

            ButtonPerspectives.Click += onMouseDownButtonPerspectives;
            ButtonModifyMesh.Click += onMouseDownButtonModifyMesh;
            ButtonAdditionalScans.Click += onClickButtonAdditionalScans;
            // Runs once now to put the window buttons on top, and again on every slide-panel
            // button click through the handler registered next.
            ForceToolButtonsForeground(null, null);
            RegisterForceForegroundHandler();
        }
        /// <summary>
        /// The previous measurement hands the viewer back, the new one takes it and shows its data. The tab list
        /// already holds the new one: the status update of the previous one's deactivation would run the new
        /// tab's workflow (its insert box and scan, which hands the scanner the new tab's chain) before the
        /// previous one takes back the scanner's chain; the new one's activation runs it.
        /// </summary>
        private void OnCurrentMeasurementChanged(Measurement measurement)
        {
            if (m_Measurement != null && m_Measurement != measurement)
            {
                SuspendDoStatusUpdate();
                m_Measurement.Active = false;
                ResumeDoStatusUpdate();
            }
            // The new measurement is stored before it is activated; a null measurement leaves
            // m_Measurement null and activates nothing.
            m_Measurement = measurement;
            if (measurement != null)
            {
                measurement.Active = true;
            }
        }

        private void RegisterForceForegroundHandler()
        {
            ToothBowButtonSlidePanelButton.Click += ForceToolButtonsForeground;
        }

        /// <summary>
        /// Toggles: the target visibility is the opposite of the current one, e.g. a hidden menu is
        /// shown at its button.
        /// </summary>
        public void defaultShowHide(FlatToolMenu menu, FlatImageButton button)
        {
            defaultShowHide(menu, button, !menu.Visible);
            return;
        }
        public void defaultShowHide(FlatToolMenu menu, FlatImageButton button, bool show)
        {
            // Null arguments return before any other menu is hidden.
            if (menu == null || button == null)
                return;

            // Every other used context menu is hidden first, so at most one of them stays open
            // afterwards.
            var menus = usedContextMenus();
            for (int i = 0; i < menus.Count; ++i)
            {
                if (menus[i] != menu)
                    menus[i].Hide();
            }

            // SelectorToReset is set on every call, even when visibility already matches show and
            // nothing else changes.
            menu.SelectorToReset = button;
            if (show && !menu.Visible)
                menu.ShowHere(button);
            else if (!show && menu.Visible)
                menu.Hide();
        }

        /// <summary>
        /// Hides every menu from usedContextMenus, whatever its state.
        /// </summary>
        public void HideAllContextMenus()
        {
            var menus = usedContextMenus();
            for (int i=0;i<menus.Count;++i)
            {
                menus[i].Hide();
            }
        }

        public void CreateMulticaseProjectElement(MultiDieHolder holder)
        {
            MulticaseProjectControl = MultiCaseMeasurement.CreateGUIElement(holder, true);
        }

        public void RemoveMulticaseFromScanPanel()
        {
            // Clearing the field and hiding the panel make a second call find null and do nothing.
            if (null != m_multiCaseContainer)
            {
                MultiCaseContainerPanel.Controls.Remove(m_multiCaseContainer);
                m_multiCaseContainer = null;
                MultiCaseContainerPanel.Visible = false;
            }
        }

        public void SetMulticaseInScanPanel(Control newMultiCaseContainer)
        {
            // Setting the same container again does nothing; otherwise the old one is removed
            // first, and null leaves the panel empty and hidden.
            if (m_multiCaseContainer == newMultiCaseContainer)
            {
                return;
            }

            RemoveMulticaseFromScanPanel();

            if (null != newMultiCaseContainer)
            {
                m_multiCaseContainer = newMultiCaseContainer;
                MultiCaseContainerPanel.Controls.Add(m_multiCaseContainer);
                MultiCaseContainerPanel.Visible = true;
            }
        }

        private void onMouseDownButtonPerspectives(object sender, EventArgs args)
        {
            defaultShowHide(FlatToolMenuPerspectives, ButtonPerspectives);
        }

        private void onMouseDownButtonModifyMesh(object sender, EventArgs args)
        {
            defaultShowHide(FlatToolMenuModifyMesh, ButtonModifyMesh);
        }

        private void onClickButtonAdditionalScans(object sender, EventArgs args)
        {
            defaultShowHide(FlatToolMenuAdditionalScans, ButtonAdditionalScans);
        }
        /// <summary>
        /// Only the non-AG layout brings the minimize, maximize and close buttons in front; the
        /// unused parameters let the method also serve as a Click handler.
        /// </summary>
        private void ForceToolButtonsForeground(object UnnamedParameter, System.EventArgs UnnamedParameter2)
        {
            if (isLayoutAG)
                return;
            
            ButtonMinimizeApp.BringToFront();
            ButtonMaximizeApp.BringToFront();
            ButtonCloseApp.BringToFront();
        }
        
        /// <summary>
        /// Keeps a fixed gap above whichever panel is at the bottom: the actions panel when
        /// visible, otherwise its trigger panel. E.g. an anchor at Y=700, a gap of 10 and a height
        /// of 200 put the top at 490; X is unchanged.
        /// </summary>
        private void UpdateScanPanelContainerPosition(object sender, EventArgs args)
        {
            var newLocation = ScanPanelContainer.Location;

            if (ActionsPanel.Visible)
            {
                newLocation.Y = ActionsPanel.Location.Y
                                - m_scanPanel_distanceFromBottom
                                - ScanPanelContainer.Height;
            }
            else
            {
                newLocation.Y = ShowActionsTriggerPanel.Location.Y
                                 - m_scanPanel_distanceFromBottom
                                 - ScanPanelContainer.Height;
            }

            ScanPanelContainer.Location = newLocation;
        }

        private static void ShowToolTip(Control parent, string toolTipText)
        {
            // Centers the tooltip under the control: half the text width in the small caption font
            // is subtracted from the horizontal middle, e.g. Left 100, Right 300 and width 80 give
            // X = 200 - 40 = 160 at parent.Bottom, in the coordinates of parent.Parent, where it
            // shows for 3000 ms.
            int edge = TextRenderer.MeasureText(toolTipText,
                                                SystemFonts.SmallCaptionFont).Width/2;
            Point tooltipPoint = new Point((parent.Left + parent.Right)/2 - edge, parent.Bottom);
            var contextToolTip = new FlatTooltip();
            contextToolTip.Show(toolTipText, parent.Parent, tooltipPoint, 3000);
        }

        private void OnMeasurementProcessingStarting()
        {
            Viewer3D.DisableButtons(true);
            // Mesh clean-up is entered only when the animation setting is on and the interface
            // supports that state; otherwise the interface shows matching.
            m_scannerUserInterface.EnterState(
                Settings.Default.EnableMeshingAnimation &&
                m_scannerUserInterface.SupportsState(ScannerUserInterface.State.MeshCleanUp) ?
                    ScannerUserInterface.State.MeshCleanUp :
                    ScannerUserInterface.State.Matching
               );
            Save(); // save current tab to dynamic project file before entering processing mode, which renames dynamic project file let dynamic project file name references get dangling!
            // Each start must be followed by one OnMeasurementProcessingFinished, which removes
            // this handler and resumes the status updates suspended below.
            m_scanner.ProcessingManager.myProgressEventHandler += OnMeasurementProcessingProgress;
            ScannerStatus = ScannerStatusType.Matching;

            Viewer3D.SaveVisualChangesToFiles();

            SuspendDoStatusUpdate();
            BlockTabChange = true; // should not be necessary, but is a clean solution
        }

        private void OnMeasurementProcessingFinished()
        {
            // Restores what the start changed: status updates resume, tabs unblock and the scanner
            // reports ready before a Finished progress and the articulation transform on
            // additional scan layer meshes.
            ResumeDoStatusUpdate();
            BlockTabChange = false;
            ScannerStatus = ScannerStatusType.Ready;
            OnProgress(new ActivityControl.ProgressUpdate(ActivityControl.ProgressType.Finished, 0, false));
            ApplyArticulationTrafoToAdditionalScanLayerMeshes();
            m_scannerUserInterface.EnterState(ScannerUserInterface.State.Down);
            Viewer3D.DisableButtons(false);
            m_scanner.ProcessingManager.myProgressEventHandler -= OnMeasurementProcessingProgress;
            // The abort request of this run is cleared, and the closing DoStatusUpdate runs with
            // status updates already resumed.
            m_scanner.ClearAbort();
            DoStatusUpdate();
        }

        private void OnMeasurementProcessingProgress(object s, EventArgs e)
        {
            // Other event types are ignored; a processing event passes its chain progress to the
            // scanner and redraws the progress bar.
            ProcessingProgressEvent pe = e as ProcessingProgressEvent;
            if (pe != null)
            {
                m_scanner.OnViewerProgress(pe.ChainProgress);
                UpdateProgressBar();
            }
        }

        private void OpenProject(FilePath pathToProjectFile)
        {
            logprj.Trace("MainWindow::OpenProject()");

            // A missing file throws before anything else runs.
            if (!pathToProjectFile.FileExists())
                throw new FileNotFoundException("The given project file does not exist");
            try
            {
                // A new-scan-workflow project that already has scanned files needs consent to
                // restart in GUI mode; declining may enter standby and returns without loading,
                // and without a GUI no question is asked.
                if (ProjectHandling.TryingToLoadNSWProject(pathToProjectFile) &&
                    ProjectIO.ContainsScannedFiles(pathToProjectFile.Directory))
                {
                    if (RuntimeSettings.Instance.IsGuiEnabled && !AskUserToCompletelyRestartNSWProject.Show(this))
                    {
                        if (Settings.Default.EnableStandby &&
                            (null != myProjectCommunicator) && myLoadEventHasFinished)
                        {
                            StandBy(true);
                        }
                        return;
                    }

                    // After consent, a .dentalProject file, compared ignoring case, has
                    // DeleteSOPFile called for it before loading continues.
                    if (pathToProjectFile.Extension.Equals(".dentalProject", StringComparison.OrdinalIgnoreCase))
                    {
                        ProjectIO.DeleteSOPFile(pathToProjectFile);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from these checks or the deletion is logged and reported as a
                // broken project file, and nothing is loaded.
                log.Error(ex, "While loading {0}", pathToProjectFile.Path);
                GUIFactory.ShowMessageBox(this,
                    s_resources.BROKEN_PROJECT_FILE_TITLE, s_resources.BROKEN_PROJECT_FILE, MessageBoxButtons.OK);
                return; // do not load model
            }

            // An empty project directory restarts without asking, with the dp file taking
            // precedence over the sop file; if neither is found nothing opens. A non-empty
            // workflow project asks to continue or start over, any other one continues directly.
            if(ProjectIO.IsProjectEmpty(pathToProjectFile.Directory))
            {
                var dpFile = ProjectIO.FindDpFile(pathToProjectFile);
                var sopFile = ProjectIO.FindSopFile(pathToProjectFile);

                if (dpFile != null)
                {
                    RestartDpFileProject(dpFile, userWasAskedAndWantsToRestartProject: false);
                }
                else if (sopFile != null)
                {
                    RestartSopFileProject(sopFile, userWasAskedAndWantsToRestartProject: false);
                }
            }
            else
            {
                if (ProjectIO.IsWorkflowProject(pathToProjectFile))
                {
                    ContinueOrStartOverProjectDialog(ProjectIO.FindSopFile(pathToProjectFile));
                }
                else
                {
                    ContinueProject(ProjectIO.FindSopFile(pathToProjectFile));
                }
            }
        }

        private bool CanCloseProject()
        {
            // Only a cached project is checked, and the first locked file under the original
            // project directory lets the user decide: Abort gives false, Ignore gives true, and
            // Retry repeats the whole check, recursing once per retry. Any other dialog result
            // falls through to true.
            if ((null != m_projectModel) && m_projectModel.FileCacheEnabled)
            {
                //did any operation of the cached project fail in the past?
                FileInfo failedFileInfo = Files.GetFirstLockedFileRecursive(
                    new DirectoryInfo(m_projectModel.OriginalProjectDirectory.Path));

                if (failedFileInfo != null)
                {
                    var dlgResult = GUIFactory.ShowMessageBox(this,
                        s_resources.ProjectSaveErrorTitle, 
                        String.Format(s_resources.RetrieveFromProjectCacheFailed,
                        failedFileInfo.FullName,
                        m_projectModel.ProjectDirectory),
                        MessageBoxButtons.AbortRetryIgnore);

                    switch (dlgResult)
                    {
                        case DialogResult.Abort:
                            return false;
                        case DialogResult.Retry:
                            return CanCloseProject();
                        case DialogResult.Ignore:
                            return true;
                    }
                }
            }

            return true;
        }
    }
}
