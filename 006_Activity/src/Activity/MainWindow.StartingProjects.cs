/*
 * Opens, restarts and starts dental scan projects in the main window and wires them into the tab
 * and workflow state. ContinueProject reads a .sop file and checks its version and sensor ID. It
 * then builds a DentalProjectModel, closes the open project, optionally mirrors the new one into a
 * cache, attaches the project log file and rebuilds the tab view models from the saved
 * measurements. RestartDpFileProject and RestartSopFileProject first empty the project folder of
 * generated files and settle the scan mode. They record restart or continuation through
 * ContinueOrStartProjectReport and hand the model to StartProject. ContinueProject and
 * StartProject both run CanCloseProject and CloseProject(false) before they assign m_projectModel,
 * m_dentalArches, myProjectLogFileStream and the workflow state. StartArticulation and
 * RestartArticulation act on the project that is already open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Activity.Dialogs;
using Activity.Project;
using Activity.ViewModels.Osw;
using Activity.Workflow;
using ActivityControl;
using ActivityGUIElements.FlatGUI;
using DentInfoModul;
using FlatGUIFramework;
using MultiViewRegistration;
using Multi3DViewerRegistrationAdapter;
using ScanModeling;
using ScanModeling.Objects;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Oem;
using SO.Licensing;
using SO.Logging;
using SO.Resources;
using SO.ScannerInfo;
using SO.ViewModelUtils;
using TorneLin;
using BelvoVex;
using RaltaTor;
using Tools;
using InfoTextDat = SO.Logging.InfoTextDat;

namespace Activity
{
    internal partial class MainWindow
    {
        /// <summary>
        /// Continue a project by opening a .sop project file.
        /// </summary>
        /// <param name="sopProjectFile"></param>
        private void ContinueProject(SopFilePath sopProjectFile)
        {
            // The label is passed to the version dialog: when opened with Welnodor it is the
            // AbortAndClose text formatted with the application name, otherwise the plain Cancel
            // text.
            var appNameForDialogContext = isOpenedWithWelnodor ? string.Format(s_resources.AbortAndClose, myApplicationName) : s_resources.CancelButton;

            // Load project xml
            var projectXml = new XmlDocument();
            // The XmlDocument loaded here is used twice more, for the SensorId lookup and for
            // MeasurementSerializer.Import further down, so the file is parsed only once.
            using (XmlReader xmlReader = System.Xml.XmlReader.Create((sopProjectFile as FilePath).Path))
            {
                projectXml.Load(xmlReader);
            }

            // When version handling refuses the project, the window closes only if it was opened
            // with Welnodor; otherwise the method returns and the project that was open stays
            // untouched.
            bool okToContinue = VersionHandling.HandleProjectVersion(this, sopProjectFile, projectXml, appNameForDialogContext);
            if (!okToContinue)
            {
                if (MainWindow.isOpenedWithWelnodor)
                    Close();
                return;
            }

            // Backwards compatibility: rename mesh files carrying an outdated suffix
            // at load time to keep these projects loadable.
            ProjectIO.RenameMeshFiles(Path.GetDirectoryName(sopProjectFile.Directory.Path), "-model-internal", "-unregistered", false);

            // Extract sensor ID from project xml.
            string projectSensorId = (new BelvoVex.XmlInterface(projectXml)).get_Value("SensorId", false);
            // The sensor comparison is skipped when there is no scanner, when the scanner reports
            // no EEPROM sensor ID, or when the project XML has an empty or missing SensorId.
            if (m_scanner != null && m_scanner.GetEEPROMSensorID() != null && !string.IsNullOrEmpty(projectSensorId))
            {
                // If different scanners were used (i.e. sensor IDs are different) show warning.
                if (!projectSensorId.Equals(m_scanner.GetEEPROMSensorID().ToString()))
                {
                    // Only ReloadNormally continues loading; any other choice in the dialog
                    // abandons the continuation before anything has been closed.
                    ActivityControl.Actions.ActionType result = LoadingProjectFromDifferentScanner.Show(this, projectSensorId, m_scanner.GetEEPROMSensorID().ToString());
                    //Load project
                    if (result != ActivityControl.Actions.ActionType.ReloadNormally)
                        return;
                }
            }

            //Load dp file
            var projectModel = DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(sopProjectFile);
            // A null model aborts silently; the open project is still intact because CloseProject
            // runs only after all checks and dialogs below.
            if (projectModel == null)
                return;

            // If the open project may not be closed, the new one is not loaded.
            if (!CanCloseProject())
                return;

            // A failed validation closes the whole window, not only this load.
            if (!ProjectHandling.ValidateProject(this, projectModel))
            {
                Close();
                return;
            }

            // Ensure valid dental definition
            if (!DentalExpert.IsDentalDefinitionValid(projectModel.DentalDefinition))
            {
                // An invalid dental definition is repaired in place rather than rejected, so
                // loading goes on with the corrected definition.
                DentalExpert.EnsureValidityOfDefinition(projectModel.DentalDefinition);
            }

            // Start new procedure?
            if (ProjectHandling.ShowProjectDialogForProviderAndOemCombination(
                projectModel.Provider, SO.ApplicationSettings.Properties.Settings.Default.OEM))
            {
                // -> present project definition dialog, pre-define scan mode
                var projectContextType = ProjectHandling.GetProjectContextType(projectModel);
                // The dialog can return null on cancel, which replaces the model and is caught by
                // the null check right after.
                projectModel = ShowProjectDefinitionDialog(projectModel, projectContextType);
            }

            // project definition cancelled by user?
            if (projectModel == null)
                return;

            // The articulator warning needs all three conditions: fixator strategy in an
            // articulator-capable scanner, the AG OEM, and a device that is not a Ceramill Map FX.
            if (DentalExpert.FixatorStrategyWillBeUsedInArticulatorCapableScanner(projectModel.DentalDefinition) 
                && OemSettings.IsAG 
                && !DeviceInfo.Current.IsCeramillMapFX)
            {
                WarningToNotInsertArticulatorOnFixatorStrategy.Show(this);
            }

            // The stored sensor ID is the one read from the project XML, even after a mismatch was
            // accepted; StartProject instead takes the ID of the connected scanner.
            projectModel.SensorId = projectSensorId;
            projectModel.Procedure = DentalProjectModel.ProcedureType.continuation;

            // The open project is closed only now, after every cancel point above has been passed.
            CloseProject(false);

            // Synchronously copy project to cache folder. If the project is large, this might take a few seconds
            if (projectModel.FileCacheEnabled)
            {
                // The GUI is switched into a progress state around the synchronous cache copy, and
                // LoadIntoCache reports its progress through UpdateProgress.
                PrepareGuiForProjectTransactionToOrFromCache(s_resources.MIRROR_PROJECT_TO_CACHE);
                projectModel.LoadIntoCache(progress => UpdateProgress( progress , false, true));
                RestoreGuiAfterProjectTransactionToOrFromCache();
            }
            
            // From here on m_projectModel is the new model; the dental arches and the static
            // Measurement.ProjectName (trimmed) are derived from it before any measurement is
            // imported.
            m_projectModel = projectModel;
            m_dentalArches = DentalArch.CreateDentalArchesFrom(m_projectModel.DentalDefinition);
            Measurement.ProjectName = m_projectModel.ProjectName.Trim();
            Viewer3D.Articulation = m_projectModel.Articulation;

            // Continue Project -> load project data
            string baseFileNameOfCurrentMeasurement;
            // The out parameter receives the base file name of the measurement that was current
            // when the project was saved; it is matched against the imported measurements further
            // down.
            ProjectIO.ParseSelnoTiaProjectFile( m_projectModel, sopProjectFile, out baseFileNameOfCurrentMeasurement );
            // Earlier monitoring entries are imported from the project directory first, so the
            // continuation event is added after the project's existing history.
            Monitoring.importLogEntries(m_projectModel.ProjectDirectory.ToString());
            Monitoring.add(Monitoring.ProjectEvent.PROJECT_CONTINUATION);

            // The log file sits in the project directory, not in OriginalProjectDirectory, which
            // matters when the project runs from the cache.
            var logFilePath = Path.Combine(m_projectModel.ProjectDirectory.Path, InfoTextDat.Filename);

            if (File.Exists(logFilePath))
            {
                // FileMode.Open places the position at the start, so the Seek to the end is what
                // makes new entries append instead of overwriting old ones.
                myProjectLogFileStream = new FileStream(logFilePath, FileMode.Open);
                myProjectLogFileStream.Seek(0, SeekOrigin.End);
            }
            else
            {
                // Without an existing log file a new one is created.
                myProjectLogFileStream = new FileStream(logFilePath, FileMode.Create);
            }

            // The stream stays open in myProjectLogFileStream and is registered as an extra output
            // of InfoTextDat.Current for the life of the project.
            InfoTextDat.Current.AddSupplementalLogStream(myProjectLogFileStream);

            logprj.Info("Project opened in {0} {1}", myApplicationName, SO.Version.VersionProvider.GetCompleteInternalVersionString());
            logprj.Info("The project is called \"{0}\"", Measurement.ProjectName);
            logprj.Info("The project directory is \"{0}\"", m_projectModel.OriginalProjectDirectory.Path);

            // projectModel and m_projectModel are the same object at this point.
            WarnIfNotEnoughFreeDiskSpace(projectModel);

            // Tab access is allowed again, and status updates are suspended until the measurements
            // and tabs are in place; the matching resume is the call after the try block.
            BlockTabChange = false; // access to the tabs is allowed
            SuspendDoStatusUpdate();

            // The measurements are rebuilt from the XML already loaded at the start, not from a
            // second read of the file.
            var listOfMeasurement = MeasurementSerializer.Import(projectXml, m_projectModel);

            // The state is set to Starting before InitializeWorkflow runs inside the try block.
            m_currentWorkflowState = WorkflowState.Starting;

            try
            {
                // The last project path is saved at once, so the setting stays changed even if a
                // later step in this block throws.
                SO.ApplicationSettings.Properties.Settings.Default.LastProjectPath = m_projectModel.ProjectDirectory.ToDirectoryInfo();
                SO.ApplicationSettings.Properties.Settings.Default.Save();

                InitializeWorkflow();

                // The current flag (false after the assignment above) is kept and tab changes are
                // blocked while tabs are added and the current measurement is chosen; the flag is
                // restored afterwards.
                bool blockTabChange = BlockTabChange;
                BlockTabChange = true;
                SuspendDoStatusUpdate();

                // At first create VMs...
                CreateTabVms(WorkflowGuide.Instructions, listOfMeasurement)
                    // ... and forward them to the TablistVM
                    .ForEach(tab => m_tabListVm.AddTabVm(tab));


                // Find yields null when no imported measurement carries the saved base file name.
                Measurement currentMeasurement = listOfMeasurement.Find( m => m.BaseFileName == baseFileNameOfCurrentMeasurement );

                // The fallback is the last visible measurement; Last throws when none is visible,
                // and that exception ends in the catch block below.
                m_tabListVm.CurrentMeasurement = currentMeasurement ??
                    m_tabListVm.Measurements.Last( m => m.Visible );


                // Restores the tab-change flag saved before the tabs were built.
                BlockTabChange = blockTabChange;

                // Ends the inner suspension taken before building the tabs; the outer one is ended
                // after the try block.
                ResumeDoStatusUpdate();

                // For a vestibular master the articulation jaw meshes get generated file names: a
                // VestibularPlanningMaster maps to PlanningUpper/PlanningLower, any other master
                // to ArtExDesignUpperStart/ArtExDesignLowerStart.
                var vestibularMaster = m_tabListVm.Measurements.GetVestibularMaster();
                if (vestibularMaster != null)
                {
                    MeasurementDescription uppMeasurementCategory = vestibularMaster.MeasurementCategory == 
                                                                     MeasurementDescription.MeasurementType.VestibularPlanningMaster
                        ? new MeasurementDescription(MeasurementDescription.MeasurementType.PlanningUpper)
                        : new MeasurementDescription(MeasurementDescription.MeasurementType.ArtExDesignUpperStart);
                    // The upper name is generated from the project model and the chosen category;
                    // the lower name below follows the same rule.
                    m_projectModel.Articulation.UpperJawMeshFileName =
                        Workflow.DentalFileNames.GenerateWelnodorFileName(m_projectModel, uppMeasurementCategory);
                    MeasurementDescription lowMeasurementCategory = vestibularMaster.MeasurementCategory == 
                                                                     MeasurementDescription.MeasurementType.VestibularPlanningMaster
                        ? new MeasurementDescription(MeasurementDescription.MeasurementType.PlanningLower)
                        : new MeasurementDescription(MeasurementDescription.MeasurementType.ArtExDesignLowerStart);
                    m_projectModel.Articulation.LowerJawMeshFileName =
                        Workflow.DentalFileNames.GenerateWelnodorFileName(m_projectModel, lowMeasurementCategory);
                }
                // Runs after the articulation file names have been set.
                UpdateAllPlanTabs10X();

                // This call can already resume a multi-die presentation scan; the returned list is
                // empty for projects other than MultiDies.
                List<MultiCaseMeasurement> listOfUncompleteMultiCaseScans = CheckForUnfinishedMultiDieWorkflow();

                // An articulation that is not finished has its transformation reset, so a partial
                // result is not carried into the continued project.
                if (!m_projectModel.Articulation.IsFinished)
                {
                    m_projectModel.Articulation.ResetTransformation();
                }

                // Unfinished multi-case scans take priority: the last one in slot order becomes
                // the current measurement, replacing the one chosen above.
                if (listOfUncompleteMultiCaseScans.Count > 0)
                {
                    m_tabListVm.CurrentMeasurement = listOfUncompleteMultiCaseScans.Last();
                }

                // The chosen measurement is marked active and mirrored into m_Measurement.
                if(m_tabListVm.CurrentMeasurement != null)
                {
                    m_tabListVm.CurrentMeasurement.Active = true;
                    m_Measurement = m_tabListVm.CurrentMeasurement;
                }
            }
            catch (Exception ex)
            {
                // Any exception during workflow setup is logged, shown to the user with its
                // message, and followed by closing the half-loaded project.
                logprj.Error(ex, "Exception in ContinueProject()");
                System.Windows.Forms.MessageBox.Show(string.Format(s_resources.ProjectLoadingFailedDueToError, ex.Message), s_resources.ProjectLoadingFailedDueToErrorTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                CloseProject(false);
                return;
            }

            // Ends the suspension taken before the measurements were imported.
            ResumeDoStatusUpdate();

            // Continue project without any scansteps done -> start in 2D
            ViewIs2d = Viewer3D.StatusInfo.Objects.Count <= 0;

            // Runs after ViewIs2d is set, so the workflow update sees the 2D or 3D choice.
            UpdateWorkflow();

            // For multi-die projects the slot colours are always regenerated from the slot count,
            // whereas StartProject keeps colours that are already present.
            if (projectModel.DentalDefinition.ProjectType == DentalJobType.MultiDies)
            {
                MultiDieHolder multiDieHolder = m_projectModel.DentalDefinition.Holder;
                multiDieHolder.SlotColors = FlatGUIActivityInterfacer.GenerateMultiDieColors(multiDieHolder.SlotCount);
                CreateMulticaseProjectElement(multiDieHolder);
            }

            // The final status update runs after the multi-die element exists.
            DoStatusUpdate();

            // The viewer buttons are refreshed last, and only when a viewer is present.
            Viewer3D?.UpdateButtons();
        }

        /// <summary>
        /// Collects the multi-case measurements that are not additional in a MultiDies project,
        /// ordered by their trailing number. When there are any, it resumes the multi-die
        /// presentation scan from the first one, and it returns the list so the caller can select
        /// the last entry.
        /// </summary>
        private List<MultiCaseMeasurement> CheckForUnfinishedMultiDieWorkflow()
        {
            List<MultiCaseMeasurement> listOfUncompleteMultiCaseScans = new List<MultiCaseMeasurement>();
            // A null project model or definition also returns the empty list, since null never
            // equals MultiDies.
            if (m_projectModel?.DentalDefinition?.ProjectType != DentalJobType.MultiDies)
            {
                return listOfUncompleteMultiCaseScans;
            }
            foreach (Measurement measurement in m_tabListVm.Measurements.Where(m => m.MeasurementCategory.IsMultiCase && !m.MeasurementCategory.IsAdditional))
            {
                // Only the last character of the base file name is read as the slot number, so a
                // name ending in "3" gives 3, a name ending in "12" gives 2, and a name ending in
                // a letter gives -1.
                if (!int.TryParse(measurement.BaseFileName.Substring(measurement.BaseFileName.Length - 1),
                    out int counter))
                {
                    counter = -1;
                }

                if (counter != -1)
                {
                    // Insert needs counter - 1 to lie between 0 and the current count; for
                    // example, measurements numbered 1, 2, 3 visited in that order go to indices
                    // 0, 1, 2.
                    listOfUncompleteMultiCaseScans.Insert(counter - 1, measurement as MultiCaseMeasurement);
                }
                else // legacy - italic multiDie scan does not have a number appended
                {
                    // Measurements without a trailing number are appended after the numbered ones
                    // that came before them.
                    listOfUncompleteMultiCaseScans.Add(measurement as MultiCaseMeasurement);
                }
            }

            if (listOfUncompleteMultiCaseScans.Count > 0) // continue scan workflow, not conti project
            {
                // The reference measurement is taken from the first list entry; the matching mode
                // is MultiDie when the main measurement is based on MultiDiePlus, otherwise
                // TwoJaw.
                Measurement referenceMeasurement = MeasurementStewart.GetReferenceMeasurement(listOfUncompleteMultiCaseScans[0]);
                MultiDiePresentationController.MultiDieMatchingMode matchingMode =
                    MeasurementStewart.IsMainMeasurementBasedOnMultiDiePlus(referenceMeasurement)
                        ? MultiDiePresentationController.MultiDieMatchingMode.MultiDie
                        : MultiDiePresentationController.MultiDieMatchingMode.TwoJaw;

                // Starts the presentation scan for the whole unfinished list with the chosen mode.
                ContinueMultiDiePresentationScan(referenceMeasurement, listOfUncompleteMultiCaseScans, matchingMode);
            }
            return listOfUncompleteMultiCaseScans;
        }

        /// <summary>
        /// Restart Dp file project - this is the standard way to start the application from welnodor
        /// </summary>
        private void RestartDpFileProject(DentalProjectFilePath pathToDpFile, bool userWasAskedAndWantsToRestartProject = false)
        {
            // The folder is cleaned before the dp file is read, so generated files from an earlier
            // run are gone before the model is built; the dp and report files survive the cleanup.
            logprj.Trace("MainWindow::CreateProjectFromDpFile()");

            // ACHTUNG: Cleanup project folder
            CleanupProjectFolder(pathToDpFile);

            //load the Dp file
            DentalProjectModel projectModel = DentalProjectModel.CreateDentalProjectModelFromWelnodorProjectFormat(pathToDpFile);

            // change ScanMode for ARTICULATED
            if (projectModel.DentalDefinition.WelnodorCategory == WelnodorScanModeCategory.ARTICULATED &&
                projectModel.DentalDefinition.ScanMode == ScanModeTypes.ARTICULATED)
            {
                // Only the combination of ARTICULATED category and ARTICULATED scan mode is
                // converted; both fields become IMPRESSIONS_IN_OCCLUSION, and any other
                // combination is left as read.
                projectModel.DentalDefinition.WelnodorCategory = WelnodorScanModeCategory.IMPRESSIONS_IN_OCCLUSION;
                projectModel.DentalDefinition.ScanMode = ScanModeTypes.IMPRESSIONS_IN_OCCLUSION;
            }

            // The first validation runs before any dialog; failure closes the window.
            if (!ProjectHandling.ValidateProject(this, projectModel))
            {
                Close();
                return;
            }

            // start new procedure?
            if (ProjectHandling.ShowProjectDialogForProviderAndOemCombination(
                projectModel.Provider, SO.ApplicationSettings.Properties.Settings.Default.OEM))
            {
                // -> present project definition dialog, pre-define scan mode
                if (DentalExpert.IsMoreThenOneArtexScanModeAvailable(projectModel.DentalDefinition) 
                    || DentalExpert.IsMoreThenOneTwoJawsInOcclusionScanModeAvailable(projectModel.DentalDefinition))
                {
                    // When several artex or two-jaws-in-occlusion scan modes are available, the
                    // dialog receives the model with ScanMode set to AUTO.
                    projectModel.DentalDefinition.ScanMode = ScanModeTypes.AUTO;
                }
                var projectContextType = ProjectHandling.GetProjectContextType(projectModel);
                // A null result from the dialog skips the start through the null check at the end.
                projectModel = ShowProjectDefinitionDialog(projectModel, projectContextType);
            }
            else
            {
                //sind Zahnnummern unkompatibel zum AllInMode?
                if (DentalExpert.IsAmbiguousAllInOrRegisteredJaws(projectModel.DentalDefinition))
                {
                    // The user resolves the ambiguity in a dialog owned by this window; when both
                    // checks apply, the second resolution overwrites the ScanMode set by the
                    // first.
                    projectModel.DentalDefinition.ScanMode = ProjectHandling.ResolveAmbiguousAllInOrRegisteredJaws(
                        this, projectModel.DentalDefinition.ScanMode);
                }
                if (DentalExpert.IsAmbiguousFullImpressionOrFullImpressionInOcclusion(projectModel.DentalDefinition))
                {
                    projectModel.DentalDefinition.ScanMode =
                        ProjectHandling.ResolveAmbiguousFullImpressionOrFullImpressionInOcclusion(this);
                }
                // In this branch the model is validated again after its scan mode may have
                // changed; failure closes the window.
                if (!ProjectHandling.ValidateProject(this, projectModel))
                {
                    Close();
                    return;
                }
                // Ensure valid dental definition
                if (!DentalExpert.IsDentalDefinitionValid(projectModel.DentalDefinition))
                {
                    // An invalid definition is repaired in place rather than rejected.
                    DentalExpert.EnsureValidityOfDefinition(projectModel.DentalDefinition);
                }
            }

            if (projectModel != null)
            {
                // The procedure type is set before StartProject, which leaves it unchanged.
                ContinueOrStartProjectReport(pathToDpFile, projectModel, userWasAskedAndWantsToRestartProject);
                StartProject(projectModel);
            }
        }

        /// <summary>
        /// Restart Sop file project - this is a native project
        /// </summary>
        private void RestartSopFileProject(SopFilePath sopFile, bool userWasAskedAndWantsToRestartProject = false)
        {
            // Cleanup runs first; since a .sop file is deleted only when a dp file exists, a
            // purely native project keeps its .sop file for the read below.
            CleanupProjectFolder(sopFile);

            // A null model skips validation and the dialog, and the final null check then skips
            // the start as well.
            DentalProjectModel projectModel = DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(sopFile);

            if (projectModel != null)
            {
                // Here validation precedes the definition repair and the dialog, and failure
                // closes the window.
                if (!ProjectHandling.ValidateProject(this, projectModel))
                {
                    Close();
                    return;
                }

                // Ensure valid dental definition
                if (!DentalExpert.IsDentalDefinitionValid(projectModel.DentalDefinition))
                {
                    DentalExpert.EnsureValidityOfDefinition(projectModel.DentalDefinition);
                }

                // start new procedure?
                if (ProjectHandling.ShowProjectDialogForProviderAndOemCombination(
                    projectModel.Provider, SO.ApplicationSettings.Properties.Settings.Default.OEM))
                {
                    // -> present project definition dialog, pre-define scan mode
                    var projectContextType = ProjectHandling.GetProjectContextType(projectModel);
                    // A cancelled dialog yields null, which prevents the start below.
                    projectModel = ShowProjectDefinitionDialog(projectModel, projectContextType);
                }
            }

            if (projectModel != null)
            {
                // Records restart or continuation from the report before the project starts.
                ContinueOrStartProjectReport(sopFile, projectModel, userWasAskedAndWantsToRestartProject);
                StartProject(projectModel);
            }
        }

        /// <summary>
        /// Find project report and evaluate workstep    
        /// </summary>
        /// <param name="pathToProjectFile"></param>
        /// <param name="project"></param>
        /// <param name="userWasAskedAndWantsToRestartProject"></param>
        private static void ContinueOrStartProjectReport(FilePath pathToProjectFile, DentalProjectModel project, bool userWasAskedAndWantsToRestartProject)
        {
            // ProjectReport.xml next to the project file decides the procedure;
            // CleanupProjectFolder never deletes it, so the check still works after a cleanup.
            string projectReportPath = Path.Combine(pathToProjectFile.Directory.Path, "ProjectReport.xml");
            if (File.Exists(projectReportPath))
            {
                // report found, we have a restart
                Monitoring.importLogEntries(Path.GetDirectoryName(pathToProjectFile.ToString()));
                // With a report, the choice depends only on the caller's flag: restart if the user
                // asked for it, continuation otherwise.
                if (userWasAskedAndWantsToRestartProject)
                {
                    project.Procedure = DentalProjectModel.ProcedureType.restart;
                    Monitoring.add(Monitoring.ProjectEvent.PROJECT_RESTART);
                }
                else
                {
                    project.Procedure = DentalProjectModel.ProcedureType.continuation;
                    Monitoring.add(Monitoring.ProjectEvent.PROJECT_CONTINUATION);
                }
            }
            else
            {
                // Without a report the procedure is marked unknown and a CONFUSING_REPORT_MISSING
                // event is logged with the project file path.
                project.Procedure = DentalProjectModel.ProcedureType.UnknownBecauseOfMissingReport;
                Monitoring.add(Monitoring.ProjectEvent.CONFUSING_REPORT_MISSING, pathToProjectFile.Path);
            }
        }

        private static void CleanupProjectFolder(FilePath pathToProjectFile)
        {
            // The STARTEDALLIN marker file in the project directory is removed first.
            string allInStartedFilePath = pathToProjectFile.Directory.Path + "\\" + "STARTEDALLIN";
            // ACHTUNG: Wenn STARTEDALLIN Datei vorhanden ist, die Datei löschen
            if (File.Exists(allInStartedFilePath))
            {
                logprj.Debug("All In STARTED file found");
                logprj.Debug("Deleting All In STARTED file: [{0}]", allInStartedFilePath);
                File.Delete(allInStartedFilePath);
            }

            // Whether a dp file exists is determined before any deletion and decides whether .sop
            // files are removed.
            var hasDpFile = ProjectIO.FindDpFile(pathToProjectFile) != null;

            // Projektdateien löschen (stl, pcm, ply, xml, jpg, ...)
            logprj.Debug("Deleting project files...");

            // Only files directly in the project directory are listed; subdirectories are not
            // touched.
            string[] allFiles = Directory.GetFiles(pathToProjectFile.Directory.Path, "*.*");

            for (int i = 0; i < allFiles.Length; ++i)
            {
                // Names are upper-cased with the invariant culture, so all the suffix and name
                // checks below ignore case.
                var fileNameWithExtension = Path.GetFileName(allFiles[i]).ToUpperInvariant();
                // ProjectReport.xml, names ending in DENTALPROJECT and names ending in PNG are
                // never deleted; without this guard the XML rule below would also remove the
                // report.
                if (!fileNameWithExtension.Equals("PROJECTREPORT.XML")
                    && !fileNameWithExtension.EndsWith("DENTALPROJECT")
                    && !fileNameWithExtension.EndsWith("PNG"))
                {
                    // This is not part of the else chain, so a .sop file is also checked against
                    // the rules below, none of which match it.
                    if (fileNameWithExtension.EndsWith("SOP") && hasDpFile)
                    {
                        File.Delete(allFiles[i]);
                    }

                    // Any STL file except one ending in _CAD.STL is deleted only when a PLY file
                    // with the same base name exists, or one whose base name plus
                    // _custom_transform equals it; for example, JAW_CUSTOM_TRANSFORM.STL is
                    // removed when jaw.ply exists.
                    if (fileNameWithExtension.EndsWith("STL") && !fileNameWithExtension.EndsWith("_CAD.STL"))
                    {
                        // if a corresponding PLY file exists, the STL file must be deleted
                        // so that the PLY file is loaded in the next step
                        string stlFileName = Path.GetFileNameWithoutExtension(fileNameWithExtension);
                        if (allFiles.Where(file => Path.GetExtension(file).Equals(".ply", StringComparison.OrdinalIgnoreCase)).Any(plyFile =>
                        {
                            var plyFileName = Path.GetFileNameWithoutExtension(plyFile);
                            bool isWelnodorExport = plyFileName.Equals(stlFileName, StringComparison.InvariantCultureIgnoreCase);
                            bool isMVR = (plyFileName + "_custom_transform").Equals(stlFileName, StringComparison.InvariantCultureIgnoreCase);
                            return isWelnodorExport || isMVR;
                        }))
                        {
                            File.Delete(allFiles[i]);
                        }
                    }
                    else if (fileNameWithExtension.EndsWith("PCM") || fileNameWithExtension.EndsWith("PLY") || fileNameWithExtension.EndsWith("XML") || fileNameWithExtension.EndsWith("JPG"))
                    {
                        File.Delete(allFiles[i]);
                    }
                    else if (fileNameWithExtension.Equals("INFO.LOG"))
                    {
                        // The INFO.LOG file is deleted as well.
                        File.Delete(allFiles[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new project with empty project data and shows the project definition dialog.
        /// </summary>
        private bool StartEmptyProject()
        {
            // Without a connected scanner no dialog is shown and the method returns false.
            CheckScannerConnection();

            if (m_scanner.Connected)
            {
                // A null model with the New context makes the dialog start a project from scratch;
                // a cancelled dialog returns null and leads to false.
                var projectModel = ShowProjectDefinitionDialog(null, FlatGUIFramework.NewProjectBox.ProjectContextType.New);
                if (projectModel != null)
                {
                    return StartProject(projectModel);
                }
            }
            return false;
        }

        /// <summary>
        /// Starts a new project with the given project model.
        /// </summary>
        /// <param name="project">the project model.</param>
        private bool StartProject(DentalProjectModel project)
        {
            // As in ContinueProject, the open project is closed only after CanCloseProject allows
            // it.
            if (!CanCloseProject())
                return false;

            CloseProject(false);

            // Synchronously copy project to cache folder. If the project is large, this might take a few seconds
            if (project.FileCacheEnabled)
            {
                // The synchronous cache copy is wrapped in the same GUI progress state as in
                // ContinueProject.
                PrepareGuiForProjectTransactionToOrFromCache(s_resources.MIRROR_PROJECT_TO_CACHE);
                project.LoadIntoCache(progress => UpdateProgress(progress, false, true));
                RestoreGuiAfterProjectTransactionToOrFromCache();
            }

            // The articulator warning uses the same three conditions as in ContinueProject.
            if (DentalExpert.FixatorStrategyWillBeUsedInArticulatorCapableScanner(project.DentalDefinition)
                && OemSettings.IsAG
                && !DeviceInfo.Current.IsCeramillMapFX)
            {
                WarningToNotInsertArticulatorOnFixatorStrategy.Show(this);
            }

            // Unlike ContinueProject, the sensor ID comes from the connected scanner; it stays
            // null when there is no scanner or no EEPROM ID.
            m_projectModel = project;

            string projectSensorId = null;
            if (m_scanner != null && m_scanner.GetEEPROMSensorID() != null)
            {
                projectSensorId = m_scanner.GetEEPROMSensorID().ToString();
            }
            m_projectModel.SensorId = projectSensorId;

            // The dental arches and the static project name are derived before the log file is
            // opened and before the project is saved.
            m_dentalArches = DentalArch.CreateDentalArchesFrom(m_projectModel.DentalDefinition);
            Measurement.ProjectName = m_projectModel.ProjectName.Trim();

            // Logfile initialisieren
            myProjectLogFileStream = new FileStream(Path.Combine(m_projectModel.ProjectDirectory.Path, InfoTextDat.Filename), FileMode.Create);
            // The project log was opened with FileMode.Create, so an existing log is truncated
            // here, whereas ContinueProject appends to it.
            InfoTextDat.Current.AddSupplementalLogStream(myProjectLogFileStream);
            logprj.Info("Project started in {0} {1}", myApplicationName, SO.Version.VersionProvider.GetCompleteInternalVersionString());
            logprj.Info("The project is called \"{0}\"", Measurement.ProjectName);
            logprj.Info("The project directory is \"{0}\"", m_projectModel.OriginalProjectDirectory.Path);

            WarnIfNotEnoughFreeDiskSpace(m_projectModel);

            // For multi-die projects the slot colours are generated only when the definition has
            // none, so colours already stored are kept.
            if (m_projectModel.DentalDefinition.ProjectType == DentalJobType.MultiDies)
            {
                MultiDieHolder multiDieHolder = m_projectModel.DentalDefinition.Holder;
                if (multiDieHolder.SlotColors == null)
                {
                    multiDieHolder.SlotColors = FlatGUIActivityInterfacer.GenerateMultiDieColors(multiDieHolder.SlotCount);
                }
                CreateMulticaseProjectElement(multiDieHolder);
            }

            // The new articulation is handed to the viewer before its data is cleared and the
            // status refreshed.
            Viewer3D.Articulation = m_projectModel.Articulation;
            Viewer3D.ClearData();
            DoStatusUpdate();

            // ACHTUNG: Projektdaten werden auf Disk geschrieben
            Save();

            // The workflow state is set to Starting before either workflow path below.
            m_currentWorkflowState = WorkflowState.Starting;

            // A new-scan-workflow project returns true here, skipping InitializeWorkflow, the tab
            // view models, the LastProjectPath setting and the final status update.
            if (project.IsNewScanWorkflow())
            {
                logprj.Info("Project is capable of NewScanWorkflow");
                // m_Measurement gets a DentDefineMeasurement built from the project model and
                // scanner, and status updates are switched off before the new workflow starts.
                m_Measurement = new DentDefineMeasurement("OpenTest", "OpenTest", null, m_projectModel, m_scanner);

                SkipDoStatusUpdate = true;
                FlatGUIActivityInterfacer.UpdateToothBowPanelFromDentalDefinition(ToothbowPanel, m_projectModel.DentalDefinition);
                // The workflow is created with the multi-view control provider and connected to
                // this window before Start is called.
                m_newScanWorkflow = new SO.NewScanWorkflow(project, m_multiViewControlProvider);
                ConnectNewScanWorkflow(m_newScanWorkflow);
                m_newScanWorkflow.Start();
                return true;
            }

            try
            {
                // The last project path is stored and saved before the workflow is set up, so it
                // stays changed if setup throws.
                SO.ApplicationSettings.Properties.Settings.Default.LastProjectPath = m_projectModel.ProjectDirectory.ToDirectoryInfo();
                SO.ApplicationSettings.Properties.Settings.Default.Save();

                InitializeWorkflow();

                // A new project has no imported measurements, so null is passed and the tabs come
                // from the workflow instructions alone.
                CreateTabVms(WorkflowGuide.Instructions, null)
                    // Add the tabs to the TablistVM
                    .ForEach(tab => m_tabListVm.AddTabVm(tab));
                // The first save ran before the workflow existed; saved again, the project opens as one.
                Save();

                // For the AG OEM, or a SoMini without comfort mode, the first tab is selected
                // automatically, with IsFirstInstruction set before the selection.
                if (OemSettings.IsAG || (DeviceInfo.Current.IsSoMini && !DeviceInfo.Current.SoMiniComfortModeAvailable))
                {
                    var firstMeasurement = m_tabListVm.TabViewModels.FirstOrDefault();
                    if (firstMeasurement != null)
                    {
                        WorkflowGuide.IsFirstInstruction = true;
                        firstMeasurement.SetSelected(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Setup failures are logged and shown, the project is closed, and the caller gets
                // false.
                logprj.Error(ex, "Exception in StartProject()");
                System.Windows.Forms.MessageBox.Show(string.Format(s_resources.ProjectLoadingFailedDueToError, ex.Message), s_resources.ProjectLoadingFailedDueToErrorTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                CloseProject(false);
                return false;
            }

            // The status update runs only on the classic workflow path.
            DoStatusUpdate();

            return true;
        }

        /// <summary>
        /// Starts the measurement for the articulation and presents the guide.
        /// </summary>
        /// <param name="autoFinish"></param>
        public void StartArticulation(bool autoFinish)
        {
            // The flag is stored in m_autoProceedArticulationWorkflow, tab changes are blocked,
            // and the manual MVR state is cleared before the viewer switches to measurement mode
            // and MVR is fired.
            m_autoProceedArticulationWorkflow = autoFinish;

            BlockTabChange = true;
            m_MVRInManualArticulationState = false;
            Viewer3D.SetViewerMode(ViewerMode.MeasurementMode);

            FireMVRForArticulation();
        }

        /// <summary>
        /// Restarts the articulation of the current vestibular measurement.
        /// </summary>
        public void RestartArticulation()
        {
            // Acts only when the current measurement is vestibular; other categories leave
            // everything unchanged.
            loga.Trace("In MainWindow.OnRestartArticulationRequested");
            
            if (m_tabListVm.CurrentMeasurement.MeasurementCategory.IsVestibular)
            {
                // Articulation results are deleted but the articulation mode is kept, then the
                // viewer reloads the measurement's status info, messages are cleared and the
                // status is refreshed.
                DeleteArticulationResults(resetArticulationMode: false);
            
                Viewer3D.LoadStatusInfo4Work(m_tabListVm.CurrentMeasurement.StatusInfo);
            
                ClearWorkflowMessages();
                DoStatusUpdate();
            }
        }

    }
}
