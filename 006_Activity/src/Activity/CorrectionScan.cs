/*
 * Runs a correction scan that replaces part of a reference measurement's mesh with a newly scanned
 * correction mesh. The reference measurement and two temporary mesh paths in the given folder are
 * fixed at construction. createCorrectionMeasurement creates the correction measurement. A manual
 * registration task then aligns it to the reference, and RegistrationCompleted transforms and
 * saves the correction mesh. doCorrectionSubtraction then writes a subtracted mesh, and
 * doCorrectionMerging merges that with the correction mesh back into the reference mesh file, so
 * creation must precede registration and subtraction must precede merging. setNextCorrectionStep
 * keeps NextCorrectionStep and the workflow-guide texts in step for the GUI, and finalize or
 * Dispose end the registration task.
 */
using System;
using System.ComponentModel;
using System.IO;
using MultiViewRegistration;
using AlneVik;
using BelvoVex;
using RaltaTor;
using TorneLin;
using TorneLin.Articulation;
using ActivityControl;
using ActivityGUIElements.FlatGUI;
using Multi3DViewerRegistrationAdapter;
using Activity.ViewModels.Osw;

namespace Activity
{
    internal sealed class CorrectionScan : IDisposable
    {
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        /// <summary>
        /// Steps of the correction; NextCorrectionStep starts at Undefined and both state
        /// properties return to Undefined in finalize.
        /// </summary>
        public enum CorrectionState
        {
            Undefined = 0,
            Cutting,
            Measurement,
            Registration
        }

        #region Members and Properties

        private AdditionalScan                                          m_AdditionalScan;
        /// <summary>
        /// Set in initialize to a file in the given folder; this class only deletes it, in
        /// removeTemporaryCorrectionFiles.
        /// </summary>
        private string                                                  pathToMatchedCorrectionMesh = null;
        /// <summary>
        /// Export target of the subtraction chain; doCorrectionMerging treats the existence of this
        /// file as proof that subtraction succeeded.
        /// </summary>
        private string                                                  pathToSubtractedMesh        = null;
        private readonly ActivityControl.Viewer3DControl                m_3dViewer;
        private MultiViewRegistration.CorrectionScanTask                m_registrationTask;
        /// <summary>
        /// Kept in a field so that the same delegate instance that was subscribed can be
        /// unsubscribed in finalize and redoMultiViewRegistration.
        /// </summary>
        private MultiViewRegistration.RegistrationTask.CompletedEvent   m_onRegistrationCompletedHandler;
        private readonly Multi3DViewerRegistrationAdapter.Multi3DViewerUIAdapter m_MultiViewerUiAdapter;
        private readonly Activity.ViewModels.Osw.TabListVm              m_MeasurementController;
        private readonly ActivityGUIElements.FlatGUI.IFlatProgressBar   m_Progressbar;



        /// <summary>
        /// Public event to signalize the GUI that the registration has completed.
        /// </summary>
        public EventHandler RegistrationCompletedEvent { get; set; }

        /// <summary>
        /// In this class only initialize (Cutting) and finalize (Undefined) assign it;
        /// NextCorrectionStep is normally moved through setNextCorrectionStep so the guide texts
        /// follow.
        /// </summary>
        public CorrectionState ActiveCorrectionState { get; set; }
        public CorrectionState NextCorrectionStep { get; set; }

        /// <summary>
        /// Read once from the controller's current measurement at construction; doCorrectionMerging
        /// overwrites its mesh file.
        /// </summary>
        public Measurement          ReferenceMeasurement  { get; private set; }
        public DentDefineMeasurement    CorrectionMeasurement { get; private set; }

        public Activity.Workflow.WorkflowGuide.ContinueActionType
                PreviousWorkflowGuideAction { get; set; }
        public string                   WorkflowGuideWaitText   { get; set; }
        public string                   NextWorkflowGuideAdvice { get; set; }
        public string                   WorkflowGuideHint       { get; set; }

        public string                   TaskFinishedText { get; set; }
        #endregion



        #region Constructor & destructor

        // <summary>
        // Constructor
        // </summary>
        public CorrectionScan(
            Activity.ViewModels.Osw.TabListVm           measurementController,
            ActivityControl.Viewer3DControl             viewer,
            Multi3DViewerRegistrationAdapter.Multi3DViewerUIAdapter multiViewerUIAdapter,  
            ActivityGUIElements.FlatGUI.IFlatProgressBar flatProgress,   
            FolderPath directory)
        {
            this.m_MeasurementController = measurementController;
            this.m_3dViewer              = viewer;
            this.m_MultiViewerUiAdapter  = multiViewerUIAdapter;
            this.m_Progressbar           = flatProgress;

            initialize(directory);
        }
        #endregion



        #region public functions

        /// <summary>
        /// Example: a reference with BaseFileName "Jaw01" yields a correction named
        /// "Correction_Jaw01", also set as the AdditionalScan display name.
        /// </summary>
        public DentDefineMeasurement createCorrectionMeasurement(DentalProjectModel projectModel)
        {
            var correctionPrefix = "Correction_";

            string correctionName = correctionPrefix + ReferenceMeasurement.BaseFileName;

            m_AdditionalScan.DisplayName = correctionName;
            CorrectionMeasurement = m_AdditionalScan.createAdditionalMeasurement(
                MeasurementDescription.MeasurementType.Correction,
                correctionName, "CorrectionScan", projectModel);
            // The correction inherits the reference's scan Z position.
            CorrectionMeasurement.ScanInfo.ScanZPosition = ReferenceMeasurement.ScanInfo.ScanZPosition;

            setNextCorrectionStep(CorrectionState.Registration);

            return CorrectionMeasurement;
        }


        public void doCorrectionCutting()
        {
            setNextCorrectionStep(CorrectionState.Measurement);
        }


        /// <summary>
        /// If the correction mesh file does not exist yet, no registration is started; the step is
        /// reset to Registration, which only refreshes the guide advice.
        /// </summary>
        public void doCorrectionRegistration()
        {
            if (!File.Exists(CorrectionMeasurement.MeshFileName))
            {
                setNextCorrectionStep(CorrectionState.Registration);
                return;
            }

            m_3dViewer.HideViewer();
            this.doMultiViewRegistration();
        }


        /// <summary>
        /// Resets the shared resource pool, builds a task with the reference as master and the
        /// correction as the moved object, and starts manual registration; completion is handled by
        /// RegistrationCompleted.
        /// </summary>
        public void doMultiViewRegistration()
        {
            ResourcePool.Instance().Reset();

            CorrectionScanTaskDesc desc = createCorrectionRegistrationTaskDesc();
            m_registrationTask = new CorrectionScanTask(m_MultiViewerUiAdapter, desc);
            // The handler is attached before Start.
            m_registrationTask.TaskCompleted += m_onRegistrationCompletedHandler;
            m_registrationTask.Start();
            // Automatic registration is disabled in the descriptor, so the user aligns the
            // selected correction mesh by hand.
            m_registrationTask.SelectObject(CorrectionMeasurement.MeshFileName);
            m_registrationTask.BeginManualRegistration();

            NextWorkflowGuideAdvice = "";
        }


        /// <summary>
        /// Subtracts the segmented region from the reference mesh.
        /// </summary>
        /// <returns></returns>
        public void doCorrectionSubtraction()
        {
            //////////////////////////////////////////////////////////////////
            // (1) Subtract the matched correction mesh from the reference mesh
            //     creating the new reference mesh
            ProcessingChain subtractionChain = new ProcessingChain(
                ReferenceMeasurement.BaseFileName,
                ImportMethod.OriginalJawImport
            );
            // First job runs the subtraction on the reference and correction meshes with fixed
            // parameters; the export job added after it writes the result to pathToSubtractedMesh.
            subtractionChain.addProcessingJob(
                               new ProcessingJob_PagodaSubtraction(
                                    new FilePath(ReferenceMeasurement.MeshFileName),
                                    new FilePath(CorrectionMeasurement.MeshFileName),
                                    0.15f, 45f, 1000)
                                            );
            // export the correction, such that it can be merged later
            subtractionChain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(pathToSubtractedMesh)));

            // The chain is registered with the processing manager before its jobs start;
            // waitForProcessingChain then blocks until the manager no longer reports it alive, and
            // only then are the jobs cleared.
            Scanner.Instance.ProcessingManager.startProcessingChain(subtractionChain);
            subtractionChain.startProcessingJobs();

            waitForProcessingChain(subtractionChain);

            subtractionChain.clearJobs();
        }


        /// <summary>
        /// Merges the previously subtracted mesh with the correction mesh.
        /// </summary>
        /// <returns></returns>
        public void doCorrectionMerging(Articulation articulation)
        {
            // (1) Merge the subtracted mesh with the matched correction mesh
            bool correctionSuccess = File.Exists(pathToSubtractedMesh);
            // Without a subtracted mesh (subtraction not run or aborted before export) the method
            // returns and the reference mesh file is left unchanged.
            if (!correctionSuccess)
            {
                return;
            }

            PlyMeshFile subtractedMesh = new PlyMeshFile(new FilePath(pathToSubtractedMesh));
            PlyMeshFile correctionMesh = new PlyMeshFile(new FilePath(CorrectionMeasurement.MeshFileName));

            // The merged result is saved over the reference mesh file, so the reference
            // measurement now carries the corrected geometry.
            subtractedMesh.merge(correctionMesh);
            subtractedMesh.save(new FilePath(ReferenceMeasurement.MeshFileName));

            // Update 3dViewer
            Viewer3DControl.PostProcessingMakeCopyForArticulation(articulation, ReferenceMeasurement.MeshFileName);
            // The articulation copy is made from the new reference mesh first, then the viewer
            // drops everything and reloads only that mesh.
            m_3dViewer.RemoveAllMeasurements();
            m_3dViewer.LoadMeshFile(ReferenceMeasurement.MeshFileName);
            m_3dViewer.StatusInfo.Name = ReferenceMeasurement.BaseFileName;
        }


        /// <summary>
        /// Unhooks and cleans up the registration task, deletes correction data and temporary
        /// files, removes the correction measurement from the controller and resets both states;
        /// with m_AdditionalScan null afterwards, createCorrectionMeasurement cannot be called on
        /// this instance again.
        /// </summary>
        public void finalize()
        {
            if (m_registrationTask != null)
            {
                m_registrationTask.TaskCompleted   -= m_onRegistrationCompletedHandler;
                m_registrationTask.Cleanup(false);
            }
            removeTemporaryCorrectionFiles();

            m_MeasurementController.RemoveMeasurement(CorrectionMeasurement, false, true);
            NextCorrectionStep   = CorrectionState.Undefined;
            ActiveCorrectionState= CorrectionState.Undefined;
            m_AdditionalScan     = null;
        }


        /// <summary>
        /// This method is called whenever the user quits the manual correction scan.
        /// => remove all temporary stuff
        /// </summary>
        public void correctionScanAborted()
        {
            // Removes and deletes only the correction measurement; the registration task is left
            // as is, and the step goes back to Measurement so a new correction scan can be taken.
            m_MeasurementController.RemoveMeasurement(
                CorrectionMeasurement, false, true);

            CorrectionMeasurement.DeleteAllData();

            // reset the correction scan to the state of Measurement
            setNextCorrectionStep(CorrectionState.Measurement);
        }


        /// <summary>
        /// Tears down the current task without creating a new one; the next
        /// doCorrectionRegistration builds a fresh task.
        /// </summary>
        public void redoMultiViewRegistration()
        {
            if (m_registrationTask != null)
            {
                m_registrationTask.TaskCompleted -= m_onRegistrationCompletedHandler;
                m_registrationTask.Cleanup(false);
            }

            setNextCorrectionStep(CorrectionState.Registration);
        }
        #endregion


        #region private functions

        private void initialize(FolderPath directory)
        {
            ReferenceMeasurement = m_MeasurementController.CurrentMeasurement;
            m_AdditionalScan     = new AdditionalScan(Tools.ScanModeTypes.Correction_Single);

            // The next step stays Undefined until createCorrectionMeasurement or
            // doCorrectionCutting sets one.
            NextCorrectionStep   = CorrectionState.Undefined;
            ActiveCorrectionState= CorrectionState.Cutting;

            NextWorkflowGuideAdvice = "";
            WorkflowGuideHint       = "";
            TaskFinishedText        = "";

            // Each name gets the extension of the configured internal mesh format, e.g. with
            // ".ply" the subtraction target is "SubtractedOriginal.ply" in the given folder.
            pathToMatchedCorrectionMesh = Path.Combine(
                directory.Path,
                "MatchedCorrection" + SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.InternalMeshFormat.getExtension());
            pathToSubtractedMesh = Path.Combine(
                directory.Path,
                "SubtractedOriginal" + SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.InternalMeshFormat.getExtension());

            m_onRegistrationCompletedHandler = RegistrationCompleted;
        }


        private void removeTemporaryCorrectionFiles()
        {
            // Null-conditional because finalize may run before any correction measurement was
            // created.
            CorrectionMeasurement?.DeleteAllData();
            
            if (File.Exists(pathToMatchedCorrectionMesh))
            {
                File.Delete(pathToMatchedCorrectionMesh);
            }
            if (File.Exists(pathToSubtractedMesh))
            {
                File.Delete(pathToSubtractedMesh);
            }
        }


        /// <summary>
        /// The reference mesh is the master object and the correction mesh is the only added
        /// object, which is why get_Object(0) below addresses the correction.
        /// </summary>
        private CorrectionScanTaskDesc createCorrectionRegistrationTaskDesc()
        {
            //left to the existing scan & frontend data
            PLYRegistrationObjectDesc leftObjDsc = new PLYRegistrationObjectDesc(ReferenceMeasurement.MeshFileName);
            leftObjDsc.FileName = ReferenceMeasurement.MeshFileName;
            float leftCenterX = 0, leftCenterY = 0, leftCenterZ = 0;
            leftObjDsc.CalcCenter(ref leftCenterX, ref leftCenterY, ref leftCenterZ);

            PLYRegistrationObjectDesc rightObjDsc = new PLYRegistrationObjectDesc(CorrectionMeasurement.MeshFileName );
            rightObjDsc.FileName = CorrectionMeasurement.MeshFileName;
            float rightCenterX = 0, rightCenterY = 0, rightCenterZ = 0;
            rightObjDsc.CalcCenter(ref rightCenterX, ref rightCenterY, ref rightCenterZ);


            // The correction object's center is set to the component-wise sum of the two computed
            // centers.
            rightObjDsc.CenterX = leftCenterX + rightCenterX;
            rightObjDsc.CenterY = leftCenterY + rightCenterY;
            rightObjDsc.CenterZ = leftCenterZ + rightCenterZ;

            CorrectionScanTaskDesc regDesc = new CorrectionScanTaskDesc
            {
                MasterObject = leftObjDsc,
                EnableAutoRegistration = false
            };

            regDesc.AddObject(rightObjDsc);

            var colorSettings = SO.ApplicationSettings.Properties.Settings.Default;
            regDesc.MasterObject.NormalColor        = RegistrationObjectDesc.MakeColor(colorSettings.ViewerObjectColor);
            regDesc.get_Object(0).IgnoreVertexColors = true;
            regDesc.get_Object(0).NormalColor        = RegistrationObjectDesc.MakeColor(colorSettings.ViewerSegmentationColor);
            // The correction object is shown in pure red when registration fails.
            regDesc.get_Object(0).RegFailedColor     = RegistrationObjectDesc.MakeColor(255,0,0);

            return regDesc;
        }


        /// <summary>
        /// Uses the first total transform of summary entry 1, copies its 16 floats, multiplies the
        /// entries at indices 3, 7 and 11 by 1000 (e.g. 0.002 becomes 2.0), applies it to the
        /// correction mesh and saves it in place before raising RegistrationCompletedEvent.
        /// </summary>
        private void RegistrationCompleted(RegistrationTask sender, RegistrationSummary summary)
        {
            // (1) Get the transformation between the subtracted region and the matched
            //     correction meshes.
            float[] data = new float[16];
            Array.Copy(summary[1].get_TotalScanTrafo(0).Data(), data, 16);
            data[3]    *= 1000.0f;
            data[7]    *= 1000.0f;
            data[11]   *= 1000.0f;

            SimpleTrafo fineTrafo = new SimpleTrafo(data);

            PlyMeshFile correctionMesh = new PlyMeshFile(new FilePath(CorrectionMeasurement.MeshFileName));
            correctionMesh.transform(fineTrafo);

            correctionMesh.save(new FilePath(CorrectionMeasurement.MeshFileName));
            // The correction measurement is removed from the controller, while its mesh file stays
            // for subtraction and merging.
            m_MeasurementController.RemoveMeasurement(CorrectionMeasurement, false, true);
            this.RegistrationCompletedEvent(this, null); // raise event...
        }


        /// <summary>
        /// Polls every 100 ms on the calling thread; DoEvents keeps the Windows Forms UI and
        /// progress bar updating. On a user abort, abortProcessingChain is requested on each pass
        /// until the manager reports the chain dead.
        /// </summary>
        private void waitForProcessingChain(ProcessingChain processingChain)
        {
            while (Scanner.Instance.ProcessingManager.isChainAlive(processingChain))
            {
                // Abort processing if requested by user
                if (Scanner.Instance.IsAborted())
                {
                    Scanner.Instance.ProcessingManager.abortProcessingChain(processingChain);
                }

                m_Progressbar.UpdateProgress(Scanner.Instance.ProcessingManager.getOverallProgress());
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
        }


        /// <summary>
        /// Only Measurement and Registration set guide texts; Cutting or Undefined change
        /// NextCorrectionStep alone and leave the previous texts in place.
        /// </summary>
        private void setNextCorrectionStep(CorrectionState nextStep)
        {
            NextCorrectionStep              = nextStep;
            switch (NextCorrectionStep)
            {
                case CorrectionState.Measurement:
                    TaskFinishedText        = "";
                    NextWorkflowGuideAdvice = s_resources.CorrectionScan_Cutting;
                    WorkflowGuideHint       = "";
                    break;

                case CorrectionState.Registration:       
                    TaskFinishedText        = "";
                    NextWorkflowGuideAdvice = s_resources.TutorAdvice_CorrectionAlignment;
                    WorkflowGuideHint       = "";
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Only cleans up the registration task; handlers, files and the correction measurement are
        /// handled by finalize.
        /// </summary>
        public void Dispose()
        {
            m_registrationTask?.Cleanup(false);
        }
    }
}
