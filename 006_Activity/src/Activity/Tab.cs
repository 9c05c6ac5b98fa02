/*
 * Binds one ViewUI scan interaction to a tab of the main window and keeps the tab's state machine
 * in step with it. The constructor wires ten SOAction fields and the ViewUI events to handlers,
 * and gives the UI the Progress object whose changes move the tab between disabled, busy,
 * point-cloud and mesh interaction states. activate and deactivate bracket the time the tab is
 * shown: activate enables the actions, restores the saved camera, shows the geometries and
 * re-enters the current state, while deactivate disables the actions, writes pending viewer cuts
 * into the geometries, stores the camera and hides the geometries. Most handlers first pass
 * themselves and their arguments to EventHandling.invokeOnlyIfRequired with the main window and
 * skip their body when it returns true, so the work runs in the call it makes. Results leave the
 * class through the approved, unApproved, tabSelected, updateStatusMessages and updateProgress
 * events.
 */
using ActivityControl;
using ActivityControl.Actions;
using ActivityControlNative;
using FlatGUIFramework;
using SO;
using SO.Resources;
using MelbeRix;
using MelbeRix.Progress;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tools;
using static SO.Resources.ResourceManager;
using Action = System.Action;

namespace Activity
{
    public class Tab : TabStateMachine, ActivityGUIElements.FlatGUI.INamedSelectable
    {
        #region Events

        /// <summary>
        /// Raised by fireApproved after the viewer cuts are saved and the rescan flags are reset;
        /// it is invoked without a null check, so a subscriber must be attached before the match
        /// action fires.
        /// </summary>
        public event Action approved;
        /// <summary>
        /// Raised when a rescan starts and when cutting starts, both of which change data that may
        /// already have been approved; also invoked without a null check.
        /// </summary>
        public event Action unApproved;
        public event Action tabSelected;
        /// <summary>
        /// Carries the wait, hint, next-step and finished messages in that order; onMessagesChanged
        /// raises it only while the tab is activated.
        /// </summary>
        public event Action<string, string, string, string> updateStatusMessages;
        /// <summary>
        /// Carries the progress value floored to an int and the long-running-processing flag;
        /// raised from onProgressChanged only while the tab is activated.
        /// </summary>
        public event Action<int, bool> updateProgress;

        #endregion

        #region INamedSelectable members

        /// <summary>
        /// Returns an empty string instead of failing when no ViewUI is attached.
        /// </summary>
        public virtual string SelectableName()
        {
            if (m_userInteractionUI == null) return "";
            return m_userInteractionUI.Name;
        }

        public virtual void SelectNamedSelectable()
        {
        }

        /// <summary>
        /// Only a true argument switches the dispatcher to this tab and raises tabSelected; false
        /// just clears the stored flag.
        /// </summary>
        public virtual void SetSelected(bool selected)
        {
            m_selected = selected;
            if (selected)
            {
                m_tabDispatcher.changeTo(this);
                tabSelected?.Invoke();
            }
        }

        #endregion

        #region public interfaces

        public MainWindow getMainWindow()
        {
            return MainWindow.get();
        }
        
        /// <summary>
        /// Shows every geometry of this tab in the shared viewer and recenters it; activate calls
        /// it after restoring the camera.
        /// </summary>
        public void ReloadGeometriesInto3DViewer()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)ReloadGeometriesInto3DViewer))
            {
                return;
            }

            foreach (DisplayableGeometry g in m_geometries)
            {
                g.Show();
            }

            get3DViewer().CenterView();
        }

        /// <summary>
        /// Disables the viewer and the tab control while geometry data is being rewritten;
        /// save3DViewerDataIntoGeometries follows it with reenterCurrentState.
        /// </summary>
        public void disableGUICompletely()
        {
            get3DViewer().disableAll();
            getMainWindow().enableTabControl(false);
        }

        /// <summary>
        /// Writes the viewer's pending cuts into the geometries, but only when a clip plane is in
        /// use or at least one cut mask exists; with UseClipPlane false and zero masks it does
        /// nothing and leaves the GUI as it is.
        /// </summary>
        public void save3DViewerDataIntoGeometries()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)save3DViewerDataIntoGeometries))
            {
                return;
            }

            // The viewer's clip plane is read only when the UI enables clip planes, so a plane
            // left in the viewer is otherwise ignored.
            ClipPlaneDef clipPlane = m_userInteractionUI.UseClipPlane ? get3DViewer().getClipPlane() : null;
            ViewerCutMask[] cutMasks = get3DViewer().GetCutMasks();

            if (clipPlane != null || cutMasks.Length > 0)
            {
                disableGUICompletely();
                ApplyAndClearViewerCutting(clipPlane, cutMasks);
                reenterCurrentState();
            }
        }

        public void HideGeometriesIn3DViewer()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)HideGeometriesIn3DViewer))
            {
                return;
            }

            foreach (DisplayableGeometry g in m_geometries)
            {
                g.Hide();
            }
        }

        public Viewer3DControl get3DViewer()
        {
            return MainWindow.get().Viewer3D;
        }

        public virtual bool IsSelected()
        {
            return m_selected;
        }

        #endregion

        #region Action handling

        public void onRescanStarted()
        {
            // The busy state is set through the viewer's invoke helper, since this handler has no
            // invokeOnlyIfRequired guard of its own.
            EventHandling.invokeIfRequired(get3DViewer(), (Action<State>)changeTo, new TabStateBusy(this));

            log.Debug("Tab::onRescanStarted() {0}", m_userInteractionUI.Name);

            // Any earlier approval is withdrawn because the rescan will change the data.
            unApproved();

            m_userInteractionUI.GeometryState = ViewUI.State.PRERESCAN;

             // Progress-Bar Windows: Rescanning started
            m_progress.resetProgress();
            m_progress.WaitMessage = string.Format(s_resources.STATUS_3DSCANN, s_resources.ThreeD);
            m_progress.FinishedMessage = "";
            // The rescan steps the progress to 11 here, to 44 in onRescanCaptured and to complete
            // in onRescanCompleted.
            m_progress.Value = 11;
        }
        
        public void onPerformRescan(bool doReferenceMove, float[] spinAngleOffsets)
        {
            m_userInteractionUI.PerformRescan(doReferenceMove, spinAngleOffsets);
        }

        public void onRescanCaptured(string filename, int rescanGroup)
        {
            // The rescan action delivers the captured file name and group, which are passed on
            // through the invoke so the handler runs with the same values.
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action<string, int>)onRescanCaptured, filename, rescanGroup))
            {
                return;
            }

            log.Debug("Tab::onRescanCaptured() {0}", m_userInteractionUI.Name);
            
            // Progress-Bar: 3D-Scanning finished
            m_progress.Value = 44;

            // Don't set the 3DViewer again on visible, as it leads to re-expand it.
            m_userInteractionUI.BeginImportRescan(filename, rescanGroup);
        }

        /// <summary>
        /// Finishes the progress and switches the viewer back to rescan mode; the tab state itself
        /// is left to the progress handling.
        /// </summary>
        public void onRescanCompleted()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onRescanCompleted))
            {
                return;
            }

            log.Debug("Tab::onRescanCompleted() {0}", m_userInteractionUI.Name);

            // Progress-Bar: Rescanning Completed
            m_progress.completeProgress();

            // change to the PCMINteraction.StateSUMICutting mode
            get3DViewer().SetRescanModeAndToggleButtonIfNecessary(true);

            // don't change to scanning UI here, as the new PCM state is still set at this point.
            // but this indicates the present state would go ok  for deletion already
        }
        
        /// <summary>
        /// Writes pending cuts first, so hole filling works on the cut data, then starts one
        /// asynchronous FillHoles per point cloud and per mesh, each reporting to its own Progress
        /// subtask of a CompositeProgress over m_progress; geometries of other types are skipped.
        /// </summary>
        public void onFillHolesRequested(float holeFillingSize)
        {
            save3DViewerDataIntoGeometries();

            log.Debug("Tab::onFillHolesRequested() {0}", m_userInteractionUI.Name);

            // Stored in a field that the lambdas read when they run, not when they are created.
            m_maximumHolefillingSize = holeFillingSize;
            CompositeProgress progress = new CompositeProgress(m_progress);
            // Subtasks are gathered and registered with the composite before any filling starts,
            // so every subtask is known to it before the first one reports.
            List<Tuple<DisplayablePointcloud, Progress>> pointcloudSubtasks = new List<Tuple<DisplayablePointcloud, Progress>>();
            List<Tuple<DisplayableMesh, Progress>> meshSubtasks = new List<Tuple<DisplayableMesh, Progress>>();

            foreach (var g in m_geometries)
            {
                if (g is DisplayablePointcloud pc)
                {
                    var subTask = new Progress(ResourceManager.Instance.ButtonFillHoles);
                    pointcloudSubtasks.Add(Tuple.Create(pc, subTask));
                    progress.addSubTask(subTask);
                }
                else if (g is DisplayableMesh m)
                {
                    var subTask = new Progress(ResourceManager.Instance.ButtonFillHoles);
                    meshSubtasks.Add(Tuple.Create(m, subTask));
                    progress.addSubTask(subTask);
                }
            }
            progress.NextStepMessage = s_resources.PressFinishProject;
            
            //parallel filling of the holes
            foreach (var task in pointcloudSubtasks)
            {
                var subProgress = task.Item2;
                // BeginInvoke with no callback runs FillHoles asynchronously and nothing waits for
                // it; completion is reported only through the subtask progress.
                new MethodInvoker(() => task.Item1.FillHoles(m_maximumHolefillingSize, subProgress)).BeginInvoke(null, null);
            }
            foreach (var task in meshSubtasks)
            {
                var subProgress = task.Item2;
                new MethodInvoker(() => task.Item1.FillHoles(m_maximumHolefillingSize, subProgress)).BeginInvoke(null, null);
            }
        }
        
        public void onUndoRescanRequested()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onUndoRescanRequested))
            {
                return;
            }
            log.Debug("Tab::onUndoRescanRequested() {0}", m_userInteractionUI.Name);

            // The tab is disabled while the UI undoes the rescan, so progress changes raised in
            // between do not move the state, since onProgressChanged leaves a disabled tab alone.
            changeTo(new TabStateDisabled(this));
            m_userInteractionUI.UndoRescan();
            // Returns to point-cloud interaction if any point cloud is still unmeshed, otherwise
            // to mesh interaction.
            TabStateUserInteraction nextState =
                meshingPossible() ? (TabStateUserInteraction)new TabStatePCMInteraction(this) : new TabStateMeshInteraction(this);
            changeTo(nextState);
            // change to the PCMINteraction.StateSUMICutting mode
            get3DViewer().SetRescanModeAndToggleButtonIfNecessary(true);
        }

        #endregion

        #region activation/deactivation

        /// <summary>
        /// Actions are enabled and m_activated set before anything is shown, because
        /// onGeometryAdded, onProgressChanged and onMessagesChanged only affect the viewer or raise
        /// events while m_activated is true.
        /// </summary>
        public void activate()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)activate))
            {
                return;
            }

            // enable actions
            m_abortAction.enable();
            m_startOverAction.enable();
            m_matchAction.enable();
            m_rescanAction.enable();
            m_startRescanAction.enable();
            m_performRescanAction.enable();
            m_fillHolesAction.enable();
            m_undoRescanAction.enable();
            m_cuttingStartedAction.enable();
            m_saveCuttingRequestedAction.enable();

            m_activated = true;

            // Restores the camera stored by the last deactivate.
            get3DViewer().SetViewParams(
                m_userInteractionUI.Camera.Right,
                m_userInteractionUI.Camera.Up,
                m_userInteractionUI.Camera.ViewPoint,
                m_userInteractionUI.Camera.Zoom,
                false);

            getMainWindow().SetScanPanel(m_userInteractionUI.JawType);

            ReloadGeometriesInto3DViewer();
            
            //HACK: force last state, otherwise bugs occur happen when the other upper jaw scanning appears
            reenterCurrentState();
            
            // Pushes the current progress and messages to the freshly shown tab, since updates
            // while inactive were not sent.
            onProgressChanged(m_progress);
            onMessagesChanged(m_progress);

            log.Debug("Tab::activate() {0}", m_userInteractionUI.Name);

            // A start request stored by OnBecamePossibleToStart while the tab was inactive is
            // handled now: if the UI does not wait for the user or the user picks STARTSCAN, the
            // request is consumed and the UI told to go on; otherwise the request is kept and the
            // tab undispatched.
            if (m_actionEventArgs != null)
            {
                if (m_userInteractionUI.DoesNotWaitForUserToStartScan 
                    || getMainWindow().presentTooth(m_actionEventArgs) == ActionType.STARTSCAN)
                {
                    m_actionEventArgs = null;
                    m_userInteractionUI.InformAboutInsertDialogResult(true);
                }
                else
                {
                    //BeginInvoke is to avoids re-entrant call to PresentTooth() through onRequestToStart
                    getMainWindow().BeginInvoke((Delegate)new MethodInvoker(()=> {m_tabDispatcher.undispatch(); }));
                }
            }
        }

        /// <summary>
        /// Cuts are written into the geometries before the camera is read and the geometries
        /// hidden, so no viewer edits are lost when another tab takes the shared viewer.
        /// </summary>
        public void deactivate()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)deactivate))
            {
                return;
            }

            // disable actions
            m_abortAction.disable();
            m_startOverAction.disable();
            m_matchAction.disable();
            m_rescanAction.disable();
            m_startRescanAction.disable();
            m_performRescanAction.disable();
            m_fillHolesAction.disable();
            m_undoRescanAction.disable();
            m_cuttingStartedAction.disable();
            m_saveCuttingRequestedAction.disable();

            // store the current geometry data
            save3DViewerDataIntoGeometries();

            // store the current camera position
            float right_X, right_Y, right_Z, up_X, up_Y, up_Z, view_X, view_Y, view_Z, zoom;
            // The ten floats are the right, up and view-point vectors plus zoom, stored back into
            // the UI's camera so activate can restore them.
            get3DViewer().GetViewParams(
                out right_X,
                out right_Y,
                out right_Z,
                out up_X,
                out up_Y,
                out up_Z,
                out view_X,
                out view_Y,
                out view_Z,
                out zoom);

            m_userInteractionUI.Camera.Right = new RaltaTor.Vector3D(right_X, right_Y, right_Z);
            m_userInteractionUI.Camera.Up = new RaltaTor.Vector3D(up_X, up_Y, up_Z);
            m_userInteractionUI.Camera.ViewPoint = new RaltaTor.Vector3D(view_X, view_Y, view_Z);
            m_userInteractionUI.Camera.Zoom = zoom;

            // remove the data from the viewer
            HideGeometriesIn3DViewer();

            // Cleared last, after hiding, so later geometry additions are kept but not shown until
            // the next activate.
            m_activated = false;

            log.Debug("Tab::deactivate() {0}", m_userInteractionUI.Name);
        }

        #endregion

        #region approve

        /// <summary>
        /// Changes whether approving finishes the project; the status message is refreshed and, for
        /// the visible tab, the current state is re-entered so its GUI reflects the new setting.
        /// </summary>
        public void setApproveFinalizesProject(bool finalizes)
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action<bool>)setApproveFinalizesProject, finalizes))
            {
                return;
            }

            m_approveFinalizesProject = finalizes;
            onMessagesChanged(m_progress); // update status message
            if (m_activated)
            {
                //re-evaluate the current-state GUI for new "approveFinalizesProject" state:
                reenterCurrentState();
            }
        }

        public bool getApproveFinalizesProject()
        {
            return m_approveFinalizesProject;
        }

        #endregion

        public ViewUI getUI()
        {
            return m_userInteractionUI;
        }

        public void onCuttingStarted()
        {
            unApproved();
        }

        /// <summary>
        /// Unlike save3DViewerDataIntoGeometries, applies the masks handed in by the sender even
        /// when there are none and does not disable the GUI first.
        /// </summary>
        public void OnSaveCuttingRequested(object sender, ViewerCutMask[] cutMasks)
        {
            ClipPlaneDef clipPlane = m_userInteractionUI.UseClipPlane ? get3DViewer().getClipPlane() : null;
            ApplyAndClearViewerCutting(clipPlane, cutMasks);

            reenterCurrentState();
        }

        public void setHasDialog(bool hasDialog)
        {
            m_hasDialog = hasDialog;
        }

        #region Public action handling

        /// <summary>
        /// Order matters: cuts are written into the data and rescan flags cleared before listeners
        /// learn of the approval.
        /// </summary>
        public void fireApproved()
        {
            save3DViewerDataIntoGeometries();
            resetRescanFlags();
            approved();
        }

        public void resetRescanFlags()
        {
            foreach (DisplayablePointcloud geometry in m_geometries.OfType<DisplayablePointcloud>())
            {
                geometry.ResetRescanFlags();
            }
        }

        /// <summary>
        /// Example: with ApprovesAutomatically false and a complete progress, the tab is approvable
        /// only after user interaction has started; auto-approving UIs are always approvable.
        /// </summary>
        public bool isCurrentlyApprovable()
        {
            return getUI().ApprovesAutomatically
                || (m_progress.isProgressComplete() && m_interactionStarted);
        }

        public bool isRescanAvailable()
        {
            return m_rescanAvailable;
        }

        /// <summary>
        /// Returns true at the first point cloud that is not meshed; meshes, other geometries and
        /// an empty list give false.
        /// </summary>
        public bool meshingPossible()
        {
            // Meshing is necessary if at least one pointcloud is unmeshed
            foreach (DisplayableGeometry geometry in m_geometries)
            {
                DisplayablePointcloud pc = geometry as DisplayablePointcloud;
                if (pc != null)
                {
                    if (!pc.IsMeshed()) return true;
                }
            }

            return false;
        }
        #endregion

        #region Internal action handling

        /// <summary>
        /// Returns whether the scan may start right away. When the tab is visible, presentTooth
        /// decides; any other answer stores the request and undispatches the tab. When hidden, the
        /// request is stored for activate. Here invokeOnlyIfRequired returns a pair: whether it
        /// handled the call, and its result.
        /// </summary>
        bool OnBecamePossibleToStart(ActionEventArgs args)
        {
            var result = EventHandling.invokeOnlyIfRequired(getMainWindow(), OnBecamePossibleToStart, args);
            if (result.Item1) return result.Item2;

            // A dialog is expected whenever the UI waits for the user to start the scan;
            // performStartOver uses this to choose how to start over.
            setHasDialog(!m_userInteractionUI.DoesNotWaitForUserToStartScan);

            log.Debug("Tab::onRequestToStart() {0}", m_userInteractionUI.Name);
            if (m_activated)
            {
                if (getMainWindow().presentTooth(args) == ActionType.STARTSCAN)
                {
                    return true; // MainWindow.presentTooth handles automatic scan starts.
                }

                m_actionEventArgs = args;
                m_tabDispatcher.undispatch();
                return false;
            }

            m_actionEventArgs = args;
            return false;
        }

        /// <summary>
        /// Drops a stored start request so activate will not present it.
        /// </summary>
        void onWithdrawRequestToStart()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onWithdrawRequestToStart))
            {
                return;
            }
            m_actionEventArgs = null;
        }

        /// <summary>
        /// A geometry already in the list is logged and ignored; new ones are bound to the shared
        /// viewer, added, and shown only while the tab is activated, otherwise they appear at the
        /// next activate.
        /// </summary>
        void onGeometryAdded(DisplayableGeometry geometry)
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action<DisplayableGeometry>)onGeometryAdded, geometry))
            {
                return;
            }

            if (!m_geometries.Contains(geometry))
            {
                geometry.SetViewer3DControl(get3DViewer());
                m_geometries.Add(geometry);
                if (m_activated)
                {
                    geometry.Show();
                }

                log.Debug("Geometry added to tab: {0}", m_userInteractionUI.Name);
            }
            else
            {
                log.Warn("Warning: an already added geometry was added to the viewer.");
            }
        }

        /// <summary>
        /// Removing an unknown geometry only logs a warning; a removed geometry is hidden only if
        /// the tab is showing it.
        /// </summary>
        void onGeometryRemoved(DisplayableGeometry geometry)
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action<DisplayableGeometry>)onGeometryRemoved, geometry))
            {
                return;
            }

            if (m_geometries.Contains(geometry))
            {
                m_geometries.Remove(geometry);
                if (m_activated)
                {
                    geometry.Hide();
                }
                log.Debug("Geometry removed from tab: {0}", m_userInteractionUI.Name);
            }
            else
            {
                log.Warn("Warning: an already removed geometry was tried to remove again.");
            }
        }

        #endregion

        #region Scan handling

        /// <summary>
        /// The flag is set before completeProgress, so if that raises progressChanged,
        /// onProgressChanged sees a started interaction and chooses an interaction state rather
        /// than busy.
        /// </summary>
        void onInteractionStarted()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onInteractionStarted))
            {
                return;
            }
            m_interactionStarted = true;

            log.Debug("Tab::onInteractionStarted() {0}", m_userInteractionUI.Name);
            // Auto-approving UIs and a finalizing workflow dispatch the tab without waiting for
            // user approval.
            if (m_userInteractionUI.ApprovesAutomatically || getMainWindow().getNewScanWorkflow().Finalizing)
            {
                m_tabDispatcher.dispatch();
            }

            m_progress.completeProgress();
        }

        void onInteractionAborted()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onInteractionAborted))
            {
                return;
            }
            // Cleared before the progress reset, so isCurrentlyApprovable and onProgressChanged
            // treat the tab as not started.
            m_interactionStarted = false;

            log.Debug("Tab::onInteractionAborted() {0}", m_userInteractionUI.Name);
            m_progress.resetProgress();
            m_progress.WaitMessage = "";
            m_progress.FinishedMessage = "";
        }

        #endregion

        #region Abort/StartOver handling

        /// <summary>
        /// The scanner is paused only while the question is shown and unpaused whatever the answer,
        /// before any start-over runs.
        /// </summary>
        void onAbort()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onAbort))
            {
                return;
            }

            log.Debug("Tab::onAbort() {0}", m_userInteractionUI.Name);
            // pause the running scanner while the abort dialog shows
            m_userInteractionUI.Pause();

            bool yes = askUserToStartOver();

            m_userInteractionUI.Unpause();

            if (yes)
            {
                performStartOver()                
                ;
            }
        }

        /// <summary>
        /// Unlike onAbort, this neither pauses the scanner nor skips the progress reset: confirmed
        /// start-overs clear the progress first.
        /// </summary>
        void onStartOver()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onStartOver))
            {
                return;
            }
            log.Debug("Tab::onStartOver() {0}", m_userInteractionUI.Name);

            if (askUserToStartOver())
            {
                m_progress.resetProgress();
                performStartOver();
            }
        }

        /// <summary>
        /// Both branches run asynchronously through BeginInvoke, so the calling handler returns
        /// before start-over begins; with a dialog the flag is cleared and only the UI starts over,
        /// otherwise the tab is first made busy and undispatched.
        /// </summary>
        private void performStartOver()
        {
            //NOTE: avoid cross calling of the scan classes starting over 
            //  this leads to problems because of the interconnection of the classes
            //  for previous no tooth / single tooth / multiple tooth decision calls
            if (m_hasDialog)
            {
                //set notdialoged
                setHasDialog(false);

                new MethodInvoker(() => m_userInteractionUI.StartOver()).BeginInvoke(null, null);
            }
            else
            {
                // simply undispatch if we hit this on a tooth with initial orientation
                // NOTE: do not call the start over in the orientation, as the phase otherwise might get confused
                new MethodInvoker(() => undispatchAndStartOverTarget()).BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// Runs asynchronously, so the busy state is set through the viewer's invoke helper;
        /// changeToSilently is used, and the tab is undispatched before the UI starts over.
        /// </summary>
        void undispatchAndStartOverTarget()
        {
            EventHandling.invokeIfRequired(get3DViewer(), (Action<State>)changeToSilently, new TabStateBusy(this));
            m_tabDispatcher.undispatch();
            m_userInteractionUI.StartOver();
        }

        /// <summary>
        /// Uses a fixed Yes/No dialog once interaction has started, else the UI's abort dialog
        /// arguments; with no such arguments it returns true without asking. Example: after
        /// interaction started, choosing Yes yields STARTOVER, which equals the positive answer, so
        /// true.
        /// </summary>
        bool askUserToStartOver()
        {
            List<ActivityControl.Actions.Action> actions = new List<ActivityControl.Actions.Action>();
            string dialogTitle;
            string dialogMessage;
            ActionType dialogPositiveAnswer = ActionType.INVALID;

            if (m_interactionStarted)
            {
                actions.Add(new ActivityControl.Actions.Action(s_resources.Yes, ActionType.STARTOVER, true, false));
                actions.Add(new ActivityControl.Actions.Action(s_resources.NoButton, ActionType.CANCEL, false, true));
                dialogTitle = s_resources.StartOver;
                dialogMessage = m_userInteractionUI.StartOverDialogMessage;
                dialogPositiveAnswer = ActionType.STARTOVER;
            }
            else
            {
                ActionEventArgs args = m_userInteractionUI.AbortDialogArguments;
                if (args == null)
                {
                    return true;
                }
                actions = args.Actions;
                dialogTitle = args.Title;
                dialogMessage = args.Message;
                dialogPositiveAnswer = args.PositiveAnswer;
            }
            SelectActionBox dlg = FlatGUIFramework.GUIFactory.CreateSelectionBox(dialogTitle, dialogMessage, actions);

            dlg.ShowModal(getMainWindow());

            // SelectedAction is an int, so the expected answer is cast before comparing; with
            // INVALID as the positive answer no choice could match.
            return dlg.SelectedAction == (int)dialogPositiveAnswer;
        }

        #endregion


        #region Progress Handling        

        /// <summary>
        /// Forwards progress to listeners while visible and then, unless the tab is disabled, picks
        /// the state: an interaction state once progress is complete and interaction started,
        /// otherwise busy. The second argument to changeToIfNewState is true exactly when the tab
        /// is not activated.
        /// </summary>
        void onProgressChanged(Progress progress)
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action<Progress>)onProgressChanged, progress))
            {
                return;
            }

            if (m_activated)
            {
                // Example: a value of 43.7 is reported as 43.
                updateProgress?.Invoke((int)Math.Floor(progress.Value), progress.WithLongRunningProcessing);
            }

            if (getState().isNotEqual(new TabStateDisabled(this)))
            {
                if (progress.isProgressComplete() && m_interactionStarted)
                {
                    TabStateUserInteraction state = meshingPossible() ? (TabStateUserInteraction)new TabStatePCMInteraction(this) : new TabStateMeshInteraction(this);
                    changeToIfNewState(state, !m_activated);
                }
                else
                {
                    changeToIfNewState(new TabStateBusy(this), !m_activated);
                }
            }            
        }

        void onMessagesChanged(Progress progress)
        {
            if (m_activated)
            {
                
                // Example: with approving set to finish the project and a next-step message of
                // "Scan", PressFinishProject is shown instead; an empty next-step message stays
                // empty.
                string nextStepMsg = m_approveFinalizesProject && progress.NextStepMessage != "" ? s_resources.PressFinishProject : progress.NextStepMessage;

                updateStatusMessages?.Invoke(progress.WaitMessage, progress.HintMessage, nextStepMsg, progress.FinishedMessage);
            }
        }

        #endregion

        #region Rescan handling

        /// <summary>
        /// Rescans are blocked while the scanner is busy; the visible tab re-enters its state so
        /// its GUI follows the flag.
        /// </summary>
        void onScannerBusy()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onScannerBusy))
            {
                return;
            }
            m_rescanAvailable = false;
            if (m_activated)
            {
                reenterCurrentState();
            }
        }

        void onScannerAvailable()
        {
            if (EventHandling.invokeOnlyIfRequired(getMainWindow(), (Action)onScannerAvailable))
            {
                return;
            }
            m_rescanAvailable = true;
            if (m_activated)
            {
                reenterCurrentState();
            }
        }
        #endregion

        /// <summary>
        /// Each geometry applies the masks and plane to its data and reloads into the viewer; the
        /// viewer's cut undo stack, unsaved markers and masks are then cleared so the viewer holds
        /// no cut that is already in the data.
        /// </summary>
        private void ApplyAndClearViewerCutting(ClipPlaneDef clipPlane, ViewerCutMask[] cutMasks)
        {
            foreach (var g in m_geometries)
            {
                g.ApplyVisualCuttingToData(cutMasks, clipPlane, reloadIntoViewer: true);
            }

            get3DViewer().ClearCutUndoStack();
            get3DViewer().ResetHasUnsavedChangesMarkers();
            get3DViewer().ClearCutMasks();
        }

        #region actions
        /// <summary>
        /// Created and partly wired in the constructor, enabled by activate and disabled by
        /// deactivate.
        /// </summary>
        public SOAction m_abortAction;
        public SOAction m_startOverAction;
        public SOAction m_matchAction;
        public SOGenericAction<string, int> m_rescanAction;
        public SOAction m_startRescanAction;
        public SOGenericAction<bool, float[] > m_performRescanAction;
        public SOAction m_undoRescanAction;
        public SOGenericAction<float> m_fillHolesAction;
        public SOAction m_cuttingStartedAction;
        public SOGenericAction<object, ViewerCutMask[]> m_saveCuttingRequestedAction;
        #endregion // actions

        #region private

        // Variables
        bool m_rescanAvailable = true;
        ViewUI m_userInteractionUI;
        TabDispatcher m_tabDispatcher;
        /// <summary>
        /// Start request stored while waiting for the user or for activation; null when none is
        /// pending.
        /// </summary>
        ActionEventArgs m_actionEventArgs;

        private bool m_selected;
        private bool m_activated;
        private bool m_approveFinalizesProject;

        /// <summary>
        /// Geometries owned by this tab; onGeometryAdded keeps it free of duplicates.
        /// </summary>
        private List<DisplayableGeometry> m_geometries;
        Progress m_progress;
        private bool m_interactionStarted;
        /// <summary>
        /// Starts at 20 in the constructor and is replaced by each hole filling request.
        /// </summary>
        private float m_maximumHolefillingSize;
        private bool m_hasDialog;

        static Logger log = Logger.GetLogger("Logic");

        #region resources

        static readonly ResourceManager s_resources = ResourceManager.Instance;
        #endregion // resources

        #endregion // private  

        #region Internal methods

        /// <summary>
        /// Actions are created and wired first, the state machine starts disabled, UI events are
        /// subscribed and the tab made busy; abort and start-over handlers and the progress hooks
        /// come last, after the UI has been given m_progress.
        /// </summary>
        public Tab(ViewUI userInteractionUI, TabDispatcher tabDispatcher)
        {
            // Initialize variables
            m_userInteractionUI = userInteractionUI;
            m_tabDispatcher = tabDispatcher;
            m_geometries = new List<DisplayableGeometry>();
            m_selected = false;
            m_activated = false;
            m_approveFinalizesProject = false;
            m_progress = new Progress();
            m_maximumHolefillingSize = 20;
            m_interactionStarted = false;
            m_hasDialog = false;

            // Initialize internal actions
            m_rescanAvailable = true;
            m_abortAction = new SOAction();
            m_startOverAction = new SOAction();
            m_matchAction = new SOAction();
            m_rescanAction = new SOGenericAction<string, int>();
            m_startRescanAction = new SOAction();
            m_performRescanAction = new SOGenericAction<bool, float[]>();
            m_undoRescanAction = new SOAction();
            m_fillHolesAction = new SOGenericAction<float>();
            m_cuttingStartedAction = new SOAction();
            m_saveCuttingRequestedAction = new SOGenericAction<object, ActivityControlNative.ViewerCutMask[]>();
            m_matchAction.triggered += fireApproved;
            m_rescanAction.triggered += onRescanCaptured;
            m_startRescanAction.triggered += onRescanStarted;
            m_performRescanAction.triggered += onPerformRescan;
            m_fillHolesAction.triggered += onFillHolesRequested;
            m_undoRescanAction.triggered += onUndoRescanRequested;
            m_cuttingStartedAction.triggered += onCuttingStarted;
            m_saveCuttingRequestedAction.triggered += OnSaveCuttingRequested;

            // initialize the state to disabled
            initialize(new TabStateDisabled(this));

            // Register callbacks
            userInteractionUI.BecamePossibleToStart += OnBecamePossibleToStart;
            userInteractionUI.BecameUnpossibleToStart += onWithdrawRequestToStart;
            userInteractionUI.ScannerBecameBusy += onScannerBusy;
            userInteractionUI.ScannerBecameAvailable += onScannerAvailable;
            userInteractionUI.GeometryAdded += onGeometryAdded;
            userInteractionUI.GeometryRemoved += onGeometryRemoved;
            userInteractionUI.UserInteractionStarted += onInteractionStarted;
            userInteractionUI.UserInteractionAborted += onInteractionAborted;
            userInteractionUI.RescanImportCompleted += onRescanCompleted;

            // Set the UI busy until we get a rescan or other possible interaction.
            changeTo(new TabStateBusy(this));

            m_abortAction.triggered += onAbort;
            m_startOverAction.triggered += onStartOver;
           

            // Add Output Progress to ui
            userInteractionUI.OutputProgress = m_progress;
            // These subscriptions make every progress or message change run the state selection
            // and status updates above.
            m_progress.progressChanged += onProgressChanged;
            m_progress.messagesChanged += onMessagesChanged;

            log.Debug("Tab::Tab() {0}", m_userInteractionUI.Name);
        }
        #endregion // methods
    }
}
