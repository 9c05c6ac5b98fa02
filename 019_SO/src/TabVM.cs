/*
 * View model for one workflow tab and the event hub between its view and the workflow operations.
 * It holds the tab's identity and bindable flags. Workflow code calls the internal On…/Fire…
 * methods to raise events the view handles, and the view calls public methods such as StartOver,
 * Pause or PerformRescan to raise events the workflow handles. Geometry objects are mapped to
 * displayable wrappers, so removal can hand the same wrapper to the view and then dispose it.
 * Registered status providers decide whether the tab counts as Meshed, and registered items are
 * restarted together by StartOver. Progress is routed through a composite supplied by the creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using ActivityControl.Actions;
using Action = System.Action;
using DentInfoModul;
using TorneLin;
using SO_Data3D;
using AlneVik;
using MelbeRix;
using MelbeRix.Progress;
using RaltaTor;

namespace SO
{
    public class TabVM
    {
        /// <summary>
        /// The first five members have explicit values; PreScanRescanning follows as 5.
        /// </summary>
        public enum State { Unprocessed = 0, Scanned = 1, Meshed = 2, MeshedWithRescan = 3, Other = 4, PreScanRescanning }

        /// <summary>
        /// Written only through the GeometryState setter, which compares against it to suppress
        /// events for an unchanged state.
        /// </summary>
        private State m_currentState = State.Unprocessed;
        private readonly CompositeProgress m_forwardedProgress;
        private Progress m_currentInputProgress;
        /// <summary>
        /// Keys are the workflow geometries and values the wrappers shown by the view; a removal
        /// hands the view the same wrapper that was added.
        /// </summary>
        private readonly Dictionary<PointcloudMaybeMeshed, DisplayablePointcloud> m_pointcloudDictionary =
            new Dictionary<PointcloudMaybeMeshed, DisplayablePointcloud>();
        private readonly Dictionary<Mesh, DisplayableMesh> m_meshDictionary = new Dictionary<Mesh, DisplayableMesh>();

        /// <summary>
        /// Items restarted together by StartOver after StartOverRequestedByUser has been raised.
        /// </summary>
        private readonly List<DependencyGraphItem> m_workflowItemsToStartOver = new List<DependencyGraphItem>();
        /// <summary>
        /// Items whose completion status UpdateStatus combines into GeometryState.
        /// </summary>
        private readonly List<DependencyGraphItem> m_statusProvider = new List<DependencyGraphItem>();
        
        internal TabVM(
            string name,
            ActionEventArgs abortDialogArguments,
            string startOverDialogMessage,
            MeasurementDescription.MeasurementType measurementType,
            JawType jawType,
            Camera camera,
            CompositeProgress forwardedProgress)
        {
            Name = name;
            MeasurementType = measurementType;
            JawType = jawType;
            Camera = camera;
            m_forwardedProgress = forwardedProgress;

            RescanEnabled = false;
            MatchingEnabled = true;
            CuttingAllowed = true;
            StartOverAllowed = true;

            UseClipPlane = false;

            AbortDialogArguments = abortDialogArguments;
            StartOverDialogMessage = startOverDialogMessage;
            // The field already holds Unprocessed, so this setter call raises no
            // MeasurementStateChanged while nothing is subscribed yet.
            GeometryState = State.Unprocessed;
        }

        #region To bind to

        public string Name { get; }

        public MeasurementDescription.MeasurementType MeasurementType { get; }

        public bool RescanEnabled { get; internal set; }

        public bool MatchingEnabled { get; internal set; }

        public bool CuttingAllowed { get; internal set; }

        public bool StartOverAllowed { get; internal set; }

        public Camera Camera { get; set; }

        public bool UseClipPlane { get; internal set; }

        public SimpleTrafo ViewTrafo { get; set; }

        /// <summary>
        /// Write-only: it sets the composite's target, which receives the combined progress.
        /// </summary>
        public Progress OutputProgress { set => m_forwardedProgress.TargetProgress = value; }

        internal Progress InputProgress
        {
            get => m_currentInputProgress;
            // A non-null value is added as a sub-task with weight 1.0 before the previous one is
            // removed; setting null only removes the current sub-task.
            set
            {
                if (value != null)
                    m_forwardedProgress.addSubTask(value, 1.0f);
                if (m_currentInputProgress != null)
                    m_forwardedProgress.removeSubTask(m_currentInputProgress);

                m_currentInputProgress = value;
            }
        }

        public ActionEventArgs AbortDialogArguments { get; }

        /// <summary>
        /// Write-only; MeasurementStateChanged fires only on an actual change and is invoked
        /// without a null check, so it needs a subscriber by then.
        /// </summary>
        public State GeometryState
        {
            set
            {
                var oldState = m_currentState;
                m_currentState = value;
                if (oldState != value)
                    MeasurementStateChanged.Invoke(value);
            }
        }

        public string StartOverDialogMessage { get; }

        internal void OnScanBecamePossibleToStart(object sender,
            ActionEventArgs actionEventArgs)
        {
            // The dialog handlers of BecamePossibleToStart run on a thread-pool thread through
            // delegate BeginInvoke, and their bool answer reaches the callback below. The event
            // must have a subscriber, because its Invoke method is taken as a method group here.
            new Func<ActionEventArgs, bool>(BecamePossibleToStart.Invoke)
                .BeginInvoke(actionEventArgs, InformAboutInsertDialogResult, null);
        }

        internal void OnScanBecameUnpossibleToStart()
        {
            BecameUnpossibleToStart.Invoke();
        }

        public void InformAboutInsertDialogResult(IAsyncResult result)
        {
            // Casts the AsyncResult's delegate back to the same Func type so EndInvoke returns the
            // answer, or rethrows an exception from the handler, before the answer is forwarded.
            bool startScan = ((Func<ActionEventArgs, bool>)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
            UserAnsweredInsertDialog.Invoke(startScan);
        }

        /// <summary>
        /// Overload for callers that already have the answer and need no asynchronous round trip.
        /// </summary>
        public void InformAboutInsertDialogResult(bool startScan)
        {
            UserAnsweredInsertDialog.Invoke(startScan);
        }

        public void OnTabApproved()
        {
            UserInteractionFinished?.Invoke();
        }

        public void PerformRescan(bool doReferenceMove, float[] spinAngleOffsets)
        {
            PerformRescanRequestedByUser.Invoke(doReferenceMove, spinAngleOffsets);
        }

        public void BeginImportRescan(string filename, int rescanGroup)
        {
            // Runs on a thread-pool thread: every displayed point cloud resets its rescan flags
            // and enters rescan mode before RescanDone asks the workflow to import the file into
            // the given group.
            var importAction = new Action(() =>
            {
                foreach(var item in m_pointcloudDictionary)
                {
                    item.Value.ResetRescanFlags();
                    item.Value.StartRescanMode();
                }

                RescanDone.Invoke(filename, rescanGroup);

            });
            // The action itself is passed as async state, so FireRescanImportCompleted can call
            // EndInvoke on it.
            importAction.BeginInvoke(FireRescanImportCompleted, importAction);
        }

        /// <summary>
        /// Removes the newest rescan group from every point cloud. With rescanning enabled, it then
        /// re-marks the measurements of the group that is now the last one.
        /// </summary>
        public void UndoRescan()
        {
            foreach (var item in m_pointcloudDictionary)
            {
                item.Key.removeLastRescanGroup();

                if (RescanEnabled)
                {
                    int lastRescanGroup = -1;

                    // Walks back from the end and stops at the first non-rescan or at a different
                    // group. Example: [scan, rescan g1, rescan g2, rescan g2] marks indices 3 and
                    // 2, then stops at index 1 because its group is 1.
                    for (int i = item.Key.getMeasurements().Count - 1; i >= 0; i--)
                    {
                        if (!item.Key.getMeasurements()[i].isRescan())
                            break;

                        if (lastRescanGroup == -1)
                            lastRescanGroup = item.Key.getMeasurements()[i].rescanGroup();

                        if (lastRescanGroup != item.Key.getMeasurements()[i].rescanGroup())
                            break;

                        item.Value.DisplayAsRescan(item.Key.getMeasurements()[i]);
                    }
                }
            }
        }

        #endregion

        internal void FireUserInteractionStarted()
        {
            UserInteractionStarted?.Invoke();
        }

        internal void FireUserInteractionAborted()
        {
            UserInteractionAborted?.Invoke();
        }

        #region To handle the Pause/Unpause

        /// <summary>
        /// Adds the item to the status list and re-evaluates the state whenever it finishes or
        /// aborts; adding the same item twice subscribes it twice.
        /// </summary>
        internal void AddStatusProvider(GeometryTaskBase gt)
        {
            m_statusProvider.Add(gt);
            gt.OperationFinished += UpdateStatus;
            gt.OperationAborted += UpdateStatus;
        }

        public JawType JawType { get; }

        public void Pause()
        {
            PauseRequestedByUser?.Invoke();
        }

        public void Unpause()
        {
            UnpauseRequestedByUser?.Invoke();
        }

        #endregion

        #region StartOver

        public event Action StartOverRequestedByUser;

        public void StartOver()
        {
            // Subscribers are told first, and only then are the registered items restarted.
            StartOverRequestedByUser?.Invoke();
            DependencyGraphItem.StartOverMultipleItems(m_workflowItemsToStartOver);
        }

        internal void AddDependencyGraphItemForStartOver(DependencyGraphItem item)
        {
            this.m_workflowItemsToStartOver.Add(item);
        }

        #endregion

        #region ReenterUserInteraction

        public event Action WorkInvalidated;

        /// <summary>
        /// Once a Wait-For-User operations reached the finish state it will trigger the work part 
        /// by again waiting for the user. This method resets the WaitForUser operation so it can be executed again.
        /// </summary>
        public void ReenterUserInteraction()
        {
            UserReenteredInteractionPhase?.Invoke();
        }

        #endregion

        internal void OnPointcloudAdded(PointcloudMaybeMeshed pointcloud)
        {
            if (pointcloud != null)
            {
                var displayPc = new DisplayablePointcloud(pointcloud);
                // Dictionary.Add throws when the same point cloud is added twice; a null point
                // cloud is ignored.
                this.m_pointcloudDictionary.Add(pointcloud, displayPc);

                this.GeometryAdded.Invoke(displayPc);
            }
        }

        internal void OnMeshAdded(Mesh mesh)
        {
            // Empty meshes are neither shown nor tracked, so a later OnMeshRemoved for them does
            // nothing.
            if (mesh != null && !mesh.isEmpty())
            {
                var displayMesh = new DisplayableMesh(mesh);
                this.m_meshDictionary.Add(mesh, displayMesh);

                this.GeometryAdded.Invoke(displayMesh);
            }
        }

        internal void OnPointcloudRemoved(PointcloudMaybeMeshed pointcloud)
        {
            // Unknown or null point clouds are ignored. The entry is removed before the event
            // fires, and the wrapper is disposed only after the handlers return.
            if (pointcloud != null && this.m_pointcloudDictionary.ContainsKey(pointcloud))
            {
                var displayPc = this.m_pointcloudDictionary[pointcloud];
                this.m_pointcloudDictionary.Remove(pointcloud);

                this.GeometryRemoved.Invoke(displayPc);
                displayPc?.Dispose();
            }
        }

        internal void OnMeshRemoved(Mesh mesh)
        {
            // Same order as for point clouds: forget the mesh, notify the view, then dispose the
            // wrapper.
            if (mesh != null && this.m_meshDictionary.ContainsKey(mesh))
            {
                var displayMesh = this.m_meshDictionary[mesh];
                this.m_meshDictionary.Remove(mesh);

                this.GeometryRemoved.Invoke(displayMesh);
                displayMesh?.Dispose();
            }
        }

        //run on UI thread
        public event Action<DisplayableGeometry> GeometryAdded;

        //run on UI thread
        public event Action<DisplayableGeometry> GeometryRemoved;

        public event Func<ActionEventArgs, bool> BecamePossibleToStart;

        public event Action BecameUnpossibleToStart;

        public event Action<bool> UserAnsweredInsertDialog;

        public event Action UserInteractionStarted;

        public event Action UserInteractionAborted;

        public event Action UserInteractionFinished;

        public event Action UserReenteredInteractionPhase;

        public event Action<string, int> RescanDone;

        public event Action<bool, float[]> PerformRescanRequestedByUser;

        public event Action<State> MeasurementStateChanged;

        private void FireWorkInvalidated()
        {
            WorkInvalidated.Invoke();
        }

        internal void FireRescanImportCompleted(IAsyncResult result)
        {
            (result.AsyncState as Action)?.EndInvoke(result);
            RescanImportCompleted.Invoke();
        }

        public event Action RescanImportCompleted;

        public event Action PauseRequestedByUser;

        public event Action UnpauseRequestedByUser;

        internal void UpdateStatus(DependencyGraphItem a)
        {
            // All over an empty list is true, so with no providers the tab counts as Meshed; with
            // two providers and only one done it is Unprocessed.
            var finished = m_statusProvider.All(DependencyGraphItem.IsWorkOfItemDone);
            GeometryState = finished ? State.Meshed : State.Unprocessed;
        }

        public event Action ScannerBecameBusy;

        public event Action ScannerBecameAvailable;

        internal void FireScannerBecameBusy()
        {
            ScannerBecameBusy.Invoke();
        }

        internal void FireScannerBecameAvailable()
        {
            ScannerBecameAvailable.Invoke();
        }
        
        /// <summary>
        /// Add a dependency tab to this tab which triggers that the work is invalidated.
        /// </summary>
        internal void AddTabVMDependency(TabVM tabVm)
        {
            tabVm.UserReenteredInteractionPhase += FireWorkInvalidated;
            tabVm.StartOverRequestedByUser += FireWorkInvalidated;
        }
    }
}
