using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Activity.ViewModels.Osw;
using Activity.Workflow;

using ActivityControl;

using ActivityGUIElements.FlatGUI;

using DentInfoModul;

using Multi3DViewerRegistrationAdapter;

using MultiViewRegistration;

using ScanDataProcessing;

using ScanModeling;
using ScanModeling.Objects;

using TorneLin;

using AlneVik;

using BelvoVex;

using MelbeRix;

using RaltaTor;



using ActivityControl.Actions;

using System.Threading;
using System.Windows.Threading;

using SO.Logging;

using System.Windows.Forms;
using Action = System.Action;

namespace Activity
{
    /// <summary>
    /// Encapsulated the <see cref="CombiningTeethViewModel"/> logic that does the actual merging of meshes.
    /// </summary>
    internal sealed class CombineMeshOperation : IDisposable
    {
        /// <summary>
        /// Declaration order matters: Abort compares states with &lt;=, so only states up to
        /// EndRegistration can be aborted.
        /// </summary>
        public enum CombineMeshState
        {
            Initialized,
            StartDataLoading,
            StartRegistration,
            RunningRegistration,
            EndRegistration,
            CombinationFinished,
            Finalize,
            EndFinalize,
            Aborted
        }

        public event Action<TabVm> ChangeTabRequested;
        public event Action<TabVm, bool>  RemoveTabRequested;
        public event Action InputTabsCanBeRemoved;
        public event Action CombineFinished;
        
        private readonly IFlatProgressBar m_Progressbar;
        private readonly Multi3DViewerUIAdapter m_MultiViewerUiAdapter;
        private readonly Viewer3DControl m_3dViewer;

        private readonly FolderPath m_finalFolder;
        private MultiDieRegistrationTask m_registrationTask;
        private SimpleTrafo m_calculatedTrafo;

        private readonly TabVm m_movableObjectTab;
        private readonly TabVm m_fixedObjectTab;
        private readonly TabVm m_resultTab;
        private readonly TabVm m_combineTab;

        // These fields clean up the temporary tempMeshFiles (esp. for cancellation)
        private string m_tempMovableMeshFilePath;
        private string m_tempFixedMeshFilePath;
        private string m_tempResultMeshFilePath;

        private CombineMeshState m_currentState;
        /// <summary>
        /// Continue always runs m_nextState, so event handlers and Abort steer the machine by
        /// setting this field.
        /// </summary>
        private CombineMeshState m_nextState;

        private bool m_useColor;

        private readonly bool m_deleteInputData;

        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        public CombineMeshOperation(TabVm movableObjectTab, TabVm fixedObjectTab, TabVm resultTab, Viewer3DControl viewer, Multi3DViewerUIAdapter multiViewerUIAdapter, IFlatProgressBar flatProgress, DentalProjectModel projectModel, bool deleteInputData)
        {
            m_movableObjectTab = movableObjectTab;
            m_fixedObjectTab = fixedObjectTab;
            m_resultTab = resultTab;

            m_3dViewer = viewer;
            m_MultiViewerUiAdapter = multiViewerUIAdapter;
            m_Progressbar = flatProgress;
            m_finalFolder = projectModel.ProjectDirectory;
            m_deleteInputData = deleteInputData;

            m_combineTab = new TabVm(new Measurement("Combine", s_resources.Combination, null, projectModel, Scanner.Instance)
                                   {DentalArch = new DentalArch(JawType.Both), MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.CombineMeshRegistration)});
        }

        /// <summary>
        /// Offers only accepted, combinable scans other than the current tab, and leaves out
        /// vestibular, additional vestibular and multi-die scans.
        /// </summary>
        public static List<TabVm> GetDestinationCandidates(List<TabVm> tabs, TabVm currentTab)
        {
            return tabs.Where(tab => tab.Measurement != null && tab != currentTab && !tab.Measurement.MeasurementCategory.IsVestibular && !tab.Measurement.MeasurementCategory.IsAdditionalVestibular && !tab.Measurement.MeasurementCategory.IsMultiCase && tab.Measurement.MeasurementCategory.IsCombinable && tab.Measurement.ScanState == ScanState.Finished).ToList();
        }

        /// <summary>
        /// Finalize already counts as finished, even before the CombineFinished event has run.
        /// </summary>
        public bool IsFinished()
        {
            return m_currentState == CombineMeshState.Aborted ||
                   m_currentState == CombineMeshState.Finalize ||
                   m_currentState == CombineMeshState.EndFinalize;
        }

        /// <summary>
        /// Continue a file loading operation, optionally with an optional <see cref="FolderPath"/> for
        /// additional files needed when saving
        /// </summary>
        /// <param name="directory"></param>
        public void Continue(FolderPath directory)
        {
            // One call can run several states in a row; the loop stops at RunningRegistration and
            // waits until RegistrationCompleted sets EndRegistration and calls Continue again.
            do
            {
                m_currentState = m_nextState;
                switch (m_currentState)
                {
                    // Get the meshes from the CleanUp tabs and display them
                    case CombineMeshState.Initialized:
                        m_nextState = CombineMeshState.StartDataLoading;
                        break;

                    case CombineMeshState.StartDataLoading:

                        LoadDataInViewer();
                        m_nextState = CombineMeshState.StartRegistration;
                        break;

                    // start manual registration
                    case CombineMeshState.StartRegistration:
                        StartRegistration();
                        m_nextState = CombineMeshState.RunningRegistration;
                        break;

                    // wait for aborted or completed registration (these events change the state)
                    case CombineMeshState.EndRegistration:

                        // abort() and exceptions need to go trough a different state transition mechanism
                        // so other code can still call Continue() w/out headaches

                        m_nextState = CombineMeshState.CombinationFinished;
                        // m_nextState is set before combining, so the state is already advanced if
                        // PerformCombining returns early after an abort.
                        PerformCombining();
                        if (m_nextState != CombineMeshState.Aborted && !File.Exists(m_tempResultMeshFilePath))
                        {
                            m_currentState = CombineMeshState.Aborted;
                            m_nextState = CombineMeshState.Aborted;
                            CleanUp();
                            CombineFinished?.Invoke();
                        }

                        break;

                        // Save merged mesh data with pub, ini, sta and be-files.
                        // Load new mesh in viewer
                        // Delete input scans after saving
                    case CombineMeshState.CombinationFinished:
                        m_nextState = CombineMeshState.Finalize;
                        // The result must be moved into place before CleanUp, which deletes any
                        // leftover temp file it still finds.
                        FinishCombining(directory);
                        CleanUp();
                        break;

                    case CombineMeshState.Finalize:
                        m_nextState = CombineMeshState.EndFinalize;
                        CombineFinished?.Invoke();

                        break;

                    // nothing to do anymore
                    case CombineMeshState.EndFinalize:
                        break;
                }

                // loop this method as long as the next state is one that can be continued automatically
            } while (IsAutoContinuableState(m_nextState));
        }

        /// <summary>
        /// After registration has ended, the finishing steps have run or are running, so the call
        /// does nothing.
        /// </summary>
        public void Abort()
        {
            if (m_currentState <= CombineMeshState.EndRegistration)
            {
                m_currentState = CombineMeshState.Aborted;
                m_nextState = CombineMeshState.Aborted;
                CleanUp();
            }
        }

        /// <summary>
        /// RunningRegistration, EndRegistration, EndFinalize and Aborted are missing here, so the
        /// loop stops before them.
        /// </summary>
        private static bool IsAutoContinuableState(CombineMeshState state)
        {   
            // states waiting for user input or background events
            return state == CombineMeshState.Initialized ||
                state == CombineMeshState.StartDataLoading ||
                state == CombineMeshState.StartRegistration ||
                state == CombineMeshState.CombinationFinished ||
                state == CombineMeshState.Finalize;
        }
        
        /// <summary>
        /// Start the ICP registration for the mesh parts.
        /// </summary>
        private void StartRegistration()
        {
            // Resets the shared resource pool before a new registration task uses it.
            ResourcePool.Instance().Reset();

            MultiDieRegistrationTaskDesc taskDesc = new MultiDieRegistrationTaskDesc
                                                    {
                                                        EnableAutoRegistration = false,
                                                        Jaw = CreateRegistrationTaskDesc(m_fixedObjectTab.Measurement.MeshFileName)
                                                    };
            
            taskDesc.AddTooth(CreateRegistrationTaskDesc(m_movableObjectTab.Measurement.MeshFileName));

            taskDesc.Jaw.NormalColor = RegistrationObjectDesc.MakeColor(SO.ApplicationSettings.Properties.Settings.Default.ViewerObjectColor);
            // Colours the movable tooth in a flat segmentation colour, without its vertex colours,
            // so it stands out from the fixed jaw.
            taskDesc[0].IgnoreVertexColors = true;
            taskDesc[0].NormalColor = RegistrationObjectDesc.MakeColor(SO.ApplicationSettings.Properties.Settings.Default.ViewerSegmentationColor);

            m_3dViewer.HideViewer();

            m_registrationTask = new MultiDieRegistrationTask(m_MultiViewerUiAdapter, taskDesc);
            m_registrationTask.TaskCompleted += RegistrationCompleted;

            //start manual registration
            m_registrationTask.Start();
            // The movable mesh is selected by its file name, the same name used as its
            // registration object name.
            m_registrationTask.SelectObject(m_movableObjectTab.Measurement.MeshFileName);
            m_registrationTask.BeginManualRegistration();
        }

        /// <summary>
        /// Shared by Abort and the normal finishing path, and safe to call twice: each temp path is
        /// cleared once its file is deleted.
        /// </summary>
        private void CleanUp()
        {
            CleanupRegistrationTask();
            m_Progressbar.UpdateProgress(0);

            RemoveTabRequested?.Invoke(m_combineTab, false);

            // Cleaning up potential leftover tempMeshFiles.
            if (m_tempMovableMeshFilePath != null && File.Exists(m_tempMovableMeshFilePath))
            {
                File.Delete(m_tempMovableMeshFilePath);
                m_tempMovableMeshFilePath = null;
            }
            if (m_tempFixedMeshFilePath != null && File.Exists(m_tempFixedMeshFilePath))
            {
                File.Delete(m_tempFixedMeshFilePath);
                m_tempFixedMeshFilePath = null;
            }
            if (m_tempResultMeshFilePath != null && File.Exists(m_tempResultMeshFilePath))
            {
                File.Delete(m_tempResultMeshFilePath);
                m_tempResultMeshFilePath = null;
            }

            // Clip planes stay off on the result tab whether the combining finished or was
            // aborted.
            m_resultTab.Measurement.ClipPlaneUsageSuspended = true;

            if (ChangeTabRequested != null)
            {
                m_resultTab.Measurement.Active = true;
                ChangeTabRequested(m_resultTab);
            }
        }

        /// <summary>
        /// Clean up the registration task and set its reference to null.
        /// </summary>
        private void CleanupRegistrationTask()
        {
            if (m_registrationTask != null)
            {
                m_registrationTask.TaskCompleted -= RegistrationCompleted;
                m_registrationTask.Cleanup(false);
                m_registrationTask = null;
            }
        }

        /// <summary>
        /// Create a registration task description with the given name.
        /// </summary>
        /// <param name="name">Full name of the file</param>
        /// <returns>Description instance</returns>
        private static PLYRegistrationObjectDesc CreateRegistrationTaskDesc(string name)
        {
            return new PLYRegistrationObjectDesc(name)
                   {
                       FileName = name
                   };
        }

        /// <summary>
        /// Registration complete event handler, continues merging process
        /// after obtaining the transformation matrix.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="summary">Registration task summary</param>
        private void RegistrationCompleted(RegistrationTask sender, RegistrationSummary summary)
        {
            // Index 1 is the movable tooth, because the fixed jaw was added to the task before it.
            m_calculatedTrafo = Matrix4f.toSimpleTrafo(summary[1].get_TotalScanTrafo(0));
            m_nextState = CombineMeshState.EndRegistration;

            //This function is located as delegate at the end of the function!!
            Action<FolderPath> continueAction = Continue;
            // Continue is posted to the dispatcher instead of being called directly, so the
            // registration task's completion handler can return first.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, continueAction, m_finalFolder);
        }

        /// <summary>
        /// Load the data in the 3D viewer
        /// </summary>
        private void LoadDataInViewer()
        {
            ChangeTabRequested?.Invoke(m_combineTab);
        }

        /// <summary>
        /// Method subdivides some meshes for ReMeshing (which is the last step of combining).
        /// </summary>
        /// <param name="mesh">Mesh to sudbivide.</param>
        /// <param name="meshSearchRadFactor">Mesh search radius factor.</param>
        private static void SubdivideMeshForReMesh(MeshCli mesh, float meshSearchRadFactor)
        {
            // Example: with a mean edge length of 0.3 and a factor of 10, the mesh is subdivided
            // to edges of about 1.0.
            float edgeLength = mesh.CalcMeanEdgeLength();
            mesh.Subdivide(edgeLength * meshSearchRadFactor / 3);
        }

        /// <summary>
        /// Transforms and subdivides both meshes, stores them as temporary files
        /// and remeshes them into a temporary result file.
        /// </summary>
        private void PerformCombining()
        {
            // Load mesh m_movableMeshFileName
            PlyMeshFile movablePlyMeshFile = new PlyMeshFile(new FilePath(m_movableObjectTab.Measurement.MeshFileName));
            PlyMeshFile fixedPlyMeshFile = new PlyMeshFile(new FilePath(m_fixedObjectTab.Measurement.MeshFileName));

            // Color is kept if either input mesh has color.
            m_useColor = !movablePlyMeshFile.IsMonochrome || !fixedPlyMeshFile.IsMonochrome;

            // Only the movable mesh is moved; the fixed mesh keeps its coordinates and defines the
            // result frame.
            movablePlyMeshFile.transform(m_calculatedTrafo);

            SubdivideMeshForReMesh(movablePlyMeshFile.getMesh(), 10);
            // Random temp names keep repeated runs from colliding; the input extension is kept so
            // the file is saved in the same format.
            m_tempMovableMeshFilePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Path.GetExtension(m_movableObjectTab.Measurement.MeshFileName));

            movablePlyMeshFile.save(new FilePath(m_tempMovableMeshFilePath));

            // Load mesh m_fixedMeshFileName
            SubdivideMeshForReMesh(fixedPlyMeshFile.getMesh(), 10);
            m_tempFixedMeshFilePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Path.GetExtension(m_fixedObjectTab.Measurement.MeshFileName));

            fixedPlyMeshFile.save(new FilePath(m_tempFixedMeshFilePath));

            m_tempResultMeshFilePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Path.GetExtension(m_fixedObjectTab.Measurement.MeshFileName));
            
            ReMeshResults(10, m_tempMovableMeshFilePath, m_tempFixedMeshFilePath, m_tempResultMeshFilePath);
        }

        private void FinishCombining(FolderPath directory)
        {
            if (m_resultTab == m_movableObjectTab || m_resultTab == m_fixedObjectTab)
            {
                // File.Move fails when the target already exists, so the old input mesh is removed
                // first when its tab receives the result.
                File.Delete(m_resultTab.Measurement.MeshFileName);
            }   
            
            File.Move(m_tempResultMeshFilePath, m_resultTab.Measurement.MeshFileName);    

            // Input data is kept when that tab is also the result tab, since the result file is
            // written into it.
            if (m_deleteInputData && m_movableObjectTab != m_resultTab)
            {
                m_movableObjectTab.Measurement.DeleteAllData();    
            }
            
            if (m_deleteInputData && m_fixedObjectTab != m_resultTab)
            {
                m_fixedObjectTab.Measurement.DeleteAllData();
            }

            m_tempResultMeshFilePath = null;

            // This saves all the settings also for the sensor orientation
            m_resultTab.Measurement.RefreshStatusInfoObject(directory);

            m_resultTab.Measurement.ReevaluateState();

            CleanupRegistrationTask();

            ChangeTabRequested?.Invoke(m_resultTab);
            InputTabsCanBeRemoved?.Invoke();
        }

        /// <summary>
        /// Performs the final step of combining process - remeshing the merged mesh.
        /// It applies ReMesh and HoleFilling processing jobs.
        /// </summary>
        /// <param name="meshSearchRadFactor">Mesh search radius factor.</param>
        /// <param name="tmpMovableMeshFilePath">Temporary movable mesh file path.</param>
        /// <param name="tmpFixedMeshFilePath">temporary fixed mesh file path</param>
        /// <param name="tmpResultMeshFilePath">Temporary result mesh file path.</param>
        private void ReMeshResults(float meshSearchRadFactor, string tmpMovableMeshFilePath, string tmpFixedMeshFilePath, string tmpResultMeshFilePath)
        {
            ProcessingChain pChain = new ProcessingChain(m_movableObjectTab.Measurement.BaseFileName, ImportMethod.NoAdjustment);

            // add pagoda references
            pChain.add3DData(new FilePath(tmpFixedMeshFilePath), true, 1, SO_3DData.Classification.Initial, null, m_useColor);
            pChain.add3DData(new FilePath(tmpMovableMeshFilePath), false, 1, SO_3DData.Classification.Initial, null, m_useColor);

            // add pagoda match job
            double searchRadmovable = ProcessingParameterProvider.GetReferenceBasedMatchingSearchRadius(m_movableObjectTab.Measurement.MeasurementCategory);
            double searchRadFixed = ProcessingParameterProvider.GetReferenceBasedMatchingSearchRadius(m_fixedObjectTab.Measurement.MeasurementCategory);
            // The larger of the two radii is used so the search covers the category that needs the
            // wider range.
            var radius = Math.Max(searchRadmovable, searchRadFixed);
            pChain.addProcessingJob(new ProcessingJob_PagodaPureMatching((float)radius, false));

            // add pagoda remesh job
            float searchRadius = ProcessingParameterProvider.GetCombineMeshMeshingRadius(m_fixedObjectTab.Measurement.MeasurementCategory, m_fixedObjectTab.Measurement.ScanInfo, m_fixedObjectTab.Measurement.DentalArch.ClassifiesAsAntagonistJaw());
            pChain.addProcessingJob(new ProcessingJob_PagodaPureMeshing(searchRadius, meshSearchRadFactor, false, 1000, 0, true));

            // add pagoda hole filling job
            float holeFillingRadius = Math.Max(ProcessingParameterProvider.GetHoleFillingValue(m_movableObjectTab.Measurement.MeasurementCategory, m_movableObjectTab.Measurement.DentalArch.ClassifiesAsAntagonistJaw()),
                ProcessingParameterProvider.GetHoleFillingValue(m_fixedObjectTab.Measurement.MeasurementCategory, m_fixedObjectTab.Measurement.DentalArch.ClassifiesAsAntagonistJaw()));
            pChain.addProcessingJob(new ProcessingJob_PagodaHoleFilling(holeFillingRadius, -1));

            // add pagoda remove artifacts job
            pChain.addProcessingJob(new ProcessingJob_PagodaStrongArtefactFiltering(65, 2, 1f));

            // add exporting job
            pChain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(tmpResultMeshFilePath)));

            // start and wait for the chain to finish
            Scanner.Instance.ProcessingManager.startProcessingChain(pChain);
            // The chain runs in the background; the wait below blocks here until it ends, is
            // aborted, or this operation is aborted.
            pChain.startProcessingJobs();

            // Do the waiting and add events for abort and unsuccessful termination.
            WaitForProcessingChain(pChain);

            // Jobs are cleared even after an abort, so the chain keeps none of them.
            pChain.clearJobs();
        }

        private void WaitForProcessingChain(ProcessingChain processingChain)
        {
            // Runs on the UI thread; DoEvents keeps the progress bar updating and lets an abort
            // get through while waiting.
            while (Scanner.Instance.ProcessingManager.isChainAlive(processingChain))
            {
                // Do the waiting and add events for abort and unsuccessful termination.
                if (Scanner.Instance.IsAborted() || m_currentState == CombineMeshState.Aborted || m_nextState == CombineMeshState.Aborted)
                {
                    Scanner.Instance.ProcessingManager.abortProcessingChain(processingChain);
                    return;
                }

                m_Progressbar.UpdateProgress(Scanner.Instance.ProcessingManager.getOverallProgress());

                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
        }
    }
}
