using ActivityControl;
using ActivityControl.Actions;
using ActivityControlNative;
using FlatGUIFramework;
using SO.Logging;
using SO.Resources;
using AlneVik;
using MelbeRix;
using MelbeRix.Progress;
using RaltaTor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SO;


namespace Activity.ViewModels.Nsw
{
	/// <summary>
	/// Class for scan tabs.
	/// </summary>
	internal sealed class Tab : StateMachine, ITabVm
	{
		#region Constructor
		/// <summary>
		/// Constructor for scan tabs.
		/// </summary>
		/// <param name="userInteractionUI">Object that carries all necessary information.</param>
		/// <param name="tabDispatcher">Dispatcher that sends the tab to the foreground.</param>
		public Tab(ViewUI userInteractionUI, TabDispatcher tabDispatcher)
		{
			m_userInteractionVm = userInteractionUI;

			// Properties
			m_tabDispatcher = tabDispatcher;

			#region Wiring

			MatchAction.triggered += fireApproved; // This is necessary because Approve directly from another thread leads to strange errors.
			RescanAction.triggered += onRescanCaptured;
			StartRescanAction.triggered += onRescanStarted;
			PerformRescanAction.triggered += onPerformRescan;
			FillHolesAction.triggered += onFillHolesRequested;
			UndoRescanAction.triggered += onUndoRescanRequested;
			CuttingStartedAction.triggered += onCuttingStarted;
			SaveCuttingRequestedAction.triggered += OnSaveCuttingRequested;

            // The tab starts disabled and is switched to busy below once the view model events are
            // wired. It stays busy until progress and the interaction allow interacting.
            Initialize(new TabStateDisabled(this));

			userInteractionUI.BecamePossibleToStart += OnBecamePossibleToStart;
			userInteractionUI.BecameUnpossibleToStart += onWithdrawRequestToStart;
			userInteractionUI.ScannerBecameBusy += onScannerBusy;
			userInteractionUI.ScannerBecameAvailable += onScannerAvailable;
			userInteractionUI.GeometryAdded += onGeometryAdded;
			userInteractionUI.GeometryRemoved += onGeometryRemoved;
			userInteractionUI.UserInteractionStarted += onInteractionStarted;
			userInteractionUI.UserInteractionAborted += onInteractionAborted;
			userInteractionUI.RescanImportCompleted += onRescanCompleted;

			// Move to state "busy" until a reload is triggered
			// The Tab should not allow any interaction until the scan is loaded
			ChangeTo(new TabStateBusy(this));

            // Action wiring
            AbortAction.triggered += onAbort;
			StartOverAction.triggered += onStartOver;

		    // The view model reports into this tab's progress object. The handlers below turn its
		    // changes into tab states and status texts.
		    m_userInteractionVm.OutputProgress = m_progress;

		    m_progress.progressChanged += onProgressChanged;
		    m_progress.messagesChanged += onMessagesChanged;

            #endregion

            log.Debug("Tab::Tab() {0}", m_userInteractionVm.Name);
		}

        #endregion

        #region Properties

        #region Interface ITabVm
        public event System.Action tabSelected;
        public event System.Action<string, string, string, string> updateStatusMessages;
        public event System.Action<int, bool, bool> updateProgress;

        #region ISelectableVm
        /// <summary>
        /// Gets the name of this tab.
        /// </summary>
        public string SelectableName()
        {
            // A missing view model yields an empty name instead of null.
            return this.m_userInteractionVm?.Name ?? "";
        }
        /// <summary>
        /// Select the interaction that inspects the computed scan.
        /// </summary>
        public void SelectNamedSelectable()
        {
            // No preselection implemented at the moment.
	    }
        #endregion

        /// <summary>
        /// Sends the tab to the foreground.
        /// </summary>
        /// <param name="selected">True if the tab should be brought to the foreground.</param>
        public void SetSelected(bool selected)
        {
            m_selected = selected;
            // Deselecting only clears the flag. Sending another tab to the front is up to the
            // dispatcher.
            if (selected)
            {
            	m_tabDispatcher.ChangeTo(this);
	            if (tabSelected != null)
                    tabSelected();
            }
        }
	    #endregion

        #region Other

	    public MelbeRix.SOAction AbortAction { get; } = new MelbeRix.SOAction();
	    public MelbeRix.SOAction StartOverAction { get; } = new MelbeRix.SOAction();
	    public MelbeRix.SOAction MatchAction { get; } = new MelbeRix.SOAction();
	    public MelbeRix.SOAction StartRescanAction { get; } = new MelbeRix.SOAction();
		public MelbeRix.SOGenericAction<string, int> RescanAction { get; } = new MelbeRix.SOGenericAction<string, int>();
		public MelbeRix.SOGenericAction<bool, float[]> PerformRescanAction { get; } = new MelbeRix.SOGenericAction<bool, float[]>();
		public MelbeRix.SOAction UndoRescanAction { get; } = new MelbeRix.SOAction();
		public MelbeRix.SOGenericAction<float> FillHolesAction { get; } = new MelbeRix.SOGenericAction<float>();
		public MelbeRix.SOAction CuttingStartedAction { get; } = new MelbeRix.SOAction();
		public MelbeRix.SOGenericAction<object, ViewerCutMask[]> SaveCuttingRequestedAction { get; } = new MelbeRix.SOGenericAction<object, ViewerCutMask[]>();

        #endregion

        #endregion

        #region Methods

        #region ()getMainWindow

        /// <summary>
        /// Gets the main window of the application.
        /// </summary>
        public static MainWindow getMainWindow()
        {
            return MainWindow.get();
        }

        #endregion

        #region ()ReloadGeometriesInto3DViewer

        public void ReloadGeometriesInto3DViewer()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), ReloadGeometriesInto3DViewer))
                return;

            foreach (var g in m_geometries)
                g.Show();
            get3DViewer().CenterView();
        }

        #endregion

        public void disableGUICompletely()
        {
            // This disables both the viewer and the tab control. The caller must restore them,
            // which save3DViewerDataIntoGeometries does by re-entering the current state.
            get3DViewer().disableAll();
            getMainWindow().EnableTabControl(false);
        }

        #region ()save3DViewerDataIntoGeometries

        /// <summary>
        /// Stored the current 3D View data.
        /// </summary>
        public void save3DViewerDataIntoGeometries()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(save3DViewerDataIntoGeometries)))
                return;

            // A clip plane is only taken when the view model uses one. Cutting is applied only if
            // there is a plane or at least one mask, so a tab with nothing cut skips the GUI lock
            // and the state re-entry.
            ClipPlaneDef planes = m_userInteractionVm.UseClipPlane ? get3DViewer().getClipPlane() : null;
            ViewerCutMask[] masks = get3DViewer().GetCutMasks();
            if (planes != null || masks.Length != 0)
            {
                // The GUI is locked before the cutting work, and ReenterCurrentState afterwards
                // restores whatever the current state enables. Without that re-entry the tab
                // control and the viewer would stay disabled.
                disableGUICompletely();

                ApplyAndClearViewerCutting(planes, masks, false);

                ReenterCurrentState();
            }
        }
        #endregion

        #region ()HideGeometriesIn3DViewer

		public void HideGeometriesIn3DViewer()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(HideGeometriesIn3DViewer)))
                return;

			foreach (DisplayableGeometry displayableGeometry in m_geometries)
            {
                displayableGeometry.Hide(true);
            }
        }
        #endregion

        #region ()get3DViewer

        /// <summary>
        /// Gets the 3D view object that belongs to this tab.
        /// </summary>
        /// <returns>The 3D view object that belongs to this tab.</returns>
		public Viewer3DControl get3DViewer()
        {
            return MainWindow.get().Viewer3D;
        }

        #endregion

        #region ()IsSelected()

        // For overlays
        public bool IsSelected()
        {
            return m_selected;
        }

        #endregion

        #region ()onRescanStarted

        public void onRescanStarted()
        {
	        // The busy state is entered on the viewer's thread. The rest of this method runs on
	        // the calling thread.
	        MelbeRix.EventHandling.InvokeIfRequired<TabStateBusy>(get3DViewer(), ChangeTo, new TabStateBusy(this));

	        log.Debug("Tab::onRescanStarted() {0}", m_userInteractionVm.Name);

            m_userInteractionVm.ReenterUserInteraction();
            m_userInteractionVm.GeometryState = ViewUI.State.PreScanRescanning;

            m_progress.resetProgress();
            // Scanning needs a lot of time
            m_progress.WaitMessage = string.Format(s_resources.STATUS_3DSCANN, s_resources.ThreeD);
            m_progress.FinishedMessage = "";
            // We simulate the duration of the import to make this operation look natural
            m_progress.Value = 11f;
        }

        #endregion

        #region ()onPerformRescan

        public void onPerformRescan(bool doReferenceMove, float[] spinAngleOffsets)
        {
            m_userInteractionVm.PerformRescan(doReferenceMove, spinAngleOffsets);
        }

        #endregion

        #region ()onRescanCaptured

        public void onRescanCaptured(string filename, int rescanGroup)
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), onRescanCaptured, filename, rescanGroup))
                return;

	        log.Debug("Tab::onRescanCaptured() {0}", m_userInteractionVm.Name);

            m_progress.Value = 44f;
            m_userInteractionVm.BeginImportRescan(filename, rescanGroup);
        }
        #endregion

        #region ()onRescanCompleted

        public void onRescanCompleted()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), onRescanCompleted))
                return;

	        log.Debug("Tab::onRescanCompleted() {0}", m_userInteractionVm.Name);

            m_progress.completeProgress();
            get3DViewer().SetRescanModeAndToggleButtonIfNecessary(true);
        }
        #endregion

        #region ()onFillHolesRequested

        public void onFillHolesRequested(float holeFillingSize)
        {
            // Requesting the geometries directly from the 3D viewer makes sure that
            // we are dealing with the very most up to date state of the geometries.
            save3DViewerDataIntoGeometries();
	        log.Debug("Tab::onFillHolesRequested() {0}", m_userInteractionVm.Name);
            m_maximumHolefillingSize = holeFillingSize;

            // Each fill job is a sub task of equal weight 1. With three geometries, every finished
            // job adds about a third to m_progress.
            var compositeProgress = new CompositeProgress(m_progress);
	        var pcmInfos = new List<Tuple<DisplayablePointcloud, Progress>>();
	        var meshInfos = new List<Tuple<DisplayableMesh, Progress>>();
	        // Geometries that are neither point clouds nor meshes get no sub task and are not
	        // hole-filled.
	        foreach (var geom in m_geometries)
	        {
		        var pointcloud = geom as DisplayablePointcloud;
		        if (pointcloud != null)
		        {
			        var holeFillingProgress = new Progress(s_resources.ButtonFillHoles);
			        pcmInfos.Add(Tuple.Create(pointcloud, holeFillingProgress));
			        compositeProgress.addSubTask(holeFillingProgress, 1f);
		        }
		        else
		        {
			        var mesh = geom as DisplayableMesh;
			        if (mesh != null)
			        {
				        var holeFillingProgress = new Progress(s_resources.ButtonFillHoles);
				        meshInfos.Add(Tuple.Create(mesh, holeFillingProgress));
				        compositeProgress.addSubTask(holeFillingProgress, 1f);
			        }
		        }
	        }

			compositeProgress.NextStepMessage = s_resources.PressFinishProject;

			foreach (var pcmInfo in pcmInfos)
			{
				var progress = pcmInfo.Item2;
				// The fill jobs run asynchronously through delegate BeginInvoke and are never
				// awaited. This method returns at once, and only the composite progress reports
				// when they finish. All jobs read m_maximumHolefillingSize when they run, not when
				// they were queued.
				new MethodInvoker(() =>
				{
					pcmInfo.Item1.FillHoles(m_maximumHolefillingSize, progress);
				}).BeginInvoke(null, null);
			}

			foreach (var meshInfo in meshInfos)
			{
				var progress = meshInfo.Item2;
				new MethodInvoker(() =>
				{
					meshInfo.Item1.FillHoles(m_maximumHolefillingSize, progress);
				}).BeginInvoke(null, null);
			}
        }
        #endregion

        #region ()onUndoRescanRequested

        public void onUndoRescanRequested()
        {
            // Undoing might be empty-handed, depending on the time we have granted the user to let the GUI call this method.
            // We do not know in advance which geometries we are going to modify, so we cannot treat that on a per-geometry basis.
            // We could of course have a queue for mesh-related undo requests, which simply empties itself in each 3D view pulse.
            // The user is ok with this behavior, though.

            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), onUndoRescanRequested))
                return;

	        log.Debug("Tab::onUndoRescanRequested() {0}", m_userInteractionVm.Name);

            // The tab is disabled while undoing, so progress events arriving meanwhile cannot
            // switch the state, because onProgressChanged ignores a disabled tab.
            ChangeTo(new TabStateDisabled(this));

	        m_userInteractionVm.UndoRescan();
			State state;
            // The state after the undo is picked from the geometries as they are after UndoRescan.
            // A tab with no geometries ends in the mesh interaction.
            if (!meshingPossible())
            {
            	state = new TabStateMeshInteraction(this);
            }
            else
            {
				state = new TabStatePcmInteraction(this);
            }
            ChangeTo(state);

            get3DViewer().SetRescanModeAndToggleButtonIfNecessary(true);
        }
        #endregion

        #region ()activate
        /// <summary>
        /// Activates the view of this tab.
        /// </summary>
        public void activate()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(activate)))
                return;

            // Enable actions
            AbortAction.enable();
            StartOverAction.enable();
            MatchAction.enable();
			RescanAction.enable();
	        StartRescanAction.enable();
	        PerformRescanAction.enable();
	        FillHolesAction.enable();
	        UndoRescanAction.enable();
			CuttingStartedAction.enable();
	        SaveCuttingRequestedAction.enable();

            m_activated = true;
            // The camera saved in deactivate is restored before the geometries are shown again.
            get3DViewer().SetViewParams(m_userInteractionVm.Camera.Right, m_userInteractionVm.Camera.Up, m_userInteractionVm.Camera.ViewPoint, m_userInteractionVm.Camera.Zoom, false);
            getMainWindow().SetScanPanel(m_userInteractionVm.JawType);
            ReloadGeometriesInto3DViewer();

			/* Reload stored tab data */
            ReenterCurrentState();

			// Progress and messages are pushed once by hand, because both handlers only report
			// while the tab is activated, and this tab may have missed updates while it was in the
			// background.
			onProgressChanged(m_progress);
	        onMessagesChanged(m_progress);

            log.Debug("Tab::activate() {0}", m_userInteractionVm.Name);

			// Check if there evolved an occlusal information modality while the user interacted with the other tab
			if (m_actionEventArgs != null)
			{
				if (getMainWindow().PresentTooth(m_actionEventArgs) == ActionType.Ok)
				{
					m_actionEventArgs = null;
					m_userInteractionVm.InformAboutInsertDialogResult(true);
				}
				else
				{
					getMainWindow().BeginInvoke((MethodInvoker)(() => m_tabDispatcher.Undispatch()));
				}
			}
        }
        #endregion

        #region ()deactivate
        /// <summary>
        /// Deactivates the view of this tab.
        /// </summary>
        public void deactivate()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(deactivate)))
                return;

            // Disable actions
            AbortAction.disable();
            StartOverAction.disable();
            MatchAction.disable();
			RescanAction.disable();
	        StartRescanAction.disable();
	        PerformRescanAction.disable();
	        FillHolesAction.disable();
	        UndoRescanAction.disable();
			CuttingStartedAction.disable();
	        SaveCuttingRequestedAction.disable();
			// Cuts are saved before the camera is read and the geometries are hidden, so nothing
			// drawn in the viewer is lost when another tab takes it over.
			save3DViewerDataIntoGeometries();
            float rightX, rightY, rightZ, upX, upY, upZ, viewPointX, viewPointY, viewPointZ, zoom;
            get3DViewer().GetViewParams(out rightX, out rightY, out rightZ, out upX, out upY, out upZ, out viewPointX,
                out viewPointY, out viewPointZ, out zoom);
            m_userInteractionVm.Camera.Right    = new Vector3D(rightX, rightY, rightZ);
            m_userInteractionVm.Camera.Up       = new Vector3D(upX, upY, upZ);
            m_userInteractionVm.Camera.ViewPoint = new Vector3D(viewPointX, viewPointY, viewPointZ);
            m_userInteractionVm.Camera.Zoom     = zoom;

            HideGeometriesIn3DViewer();

            // The flag is cleared only after hiding, so geometry events arriving during the switch
            // still update the viewer.
            m_activated = false;
            log.Debug("Tab::deactivate() {0}", m_userInteractionVm.Name);
        }
        #endregion

        #region ()setApproveFinalizesProject / getApproveFinalizesProject
        public void setApproveFinalizesProject(bool finalizes)
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), setApproveFinalizesProject, finalizes))
                return;

            m_approveFinalizesProject = finalizes;
            // This refreshes the approve message immediately. That message shows the
            // finish-project text only when this flag is set and a next step exists.
            onMessagesChanged(m_progress);
            if (m_activated)
            {
                ReenterCurrentState();
            }
        }

	    public bool getApproveFinalizesProject()
	    {
		    return m_approveFinalizesProject;
	    }

	    #endregion

        public ViewUI getVM()
        {
            return m_userInteractionVm;
        }

        public void onCuttingStarted()
        {
            m_userInteractionVm.ReenterUserInteraction();
        }

        public void OnSaveCuttingRequested(object sender, ViewerCutMask[] cutMasks)
        {
            // The masks come from the viewer event here rather than from GetCutMasks. The clip
            // plane is still read from the viewer.
            var planes = m_userInteractionVm.UseClipPlane ? get3DViewer().getClipPlane() : null;
            ApplyAndClearViewerCutting(planes, cutMasks, false);
            ReenterCurrentState();
        }

        public void setHasDialog(bool hasDialog)
        {
            m_hasDialog = hasDialog;
        }

        public void fireApproved()
        {
            // This must run before ResetRescanFlags and OnTabApproved, so the approved data
            // includes any pending cuts.
            save3DViewerDataIntoGeometries(); // attaches ViewerCutMasks to geometries and also ApplyAndClearViewerCutting

	        foreach (var point in m_geometries.OfType<DisplayablePointcloud>())
			{
	            point.ResetRescanFlags();
		    }
            m_userInteractionVm.OnTabApproved();
        }

        /// <returns>true if the tab has been fully loaded.</returns>
        public bool isCurrentlyApprovable()
        {
            // A tab counts as loaded only when both the progress is complete and the interaction
            // has started.
            return m_progress.isProgressComplete() && m_interactionStarted;
        }

	    public bool isRescanAvailable()
	    {
		    return m_rescanAvailable;
	    }

        /// <summary>
        /// Checks whether any point cloud of this tab has not been meshed yet.
        /// </summary>
        /// <returns>true if at least one point cloud can still be meshed.</returns>
        public bool meshingPossible()
        {
            foreach (var geom in m_geometries)
            {
                var pointcloud = geom as DisplayablePointcloud;
                if (pointcloud != null && !pointcloud.IsMeshed())
                    return true;
            }
            return false;
        }

	    private bool m_rescanAvailable = true;
        private readonly List<DisplayableGeometry> m_geometries = new List<DisplayableGeometry>();

        #endregion

        #region Event handler methods

        #region ()onBecamePossibleToStart

        /// <summary>
        /// Method that handles the event that a new tab became available.
        /// </summary>
        /// <param name="args">The tooth we start our interaction with.</param>
        private bool OnBecamePossibleToStart(ActionEventArgs args)
        {
            // Item1 tells whether the call was forwarded to the GUI thread. In that case Item2
            // carries that call's result.
            var beganInvoke = EventHandling.InvokeOnlyIfRequired(getMainWindow(), OnBecamePossibleToStart, args);
            if (beganInvoke.Item1)
		    {
			    return beganInvoke.Item2;
		    }

			setHasDialog(true);
            log.Debug("Tab::onRequestToStart() {0}", m_userInteractionVm.Name);

			// The return value tells the caller whether the start was accepted. It is true only
			// when the visible tab's prompt returns the start action (Ok). Otherwise the arguments are kept, so
			// activate can present them again later.
			if (m_activated)
			{
				if (getMainWindow().PresentTooth(args) == ActionType.Ok)
				{
					return true;
				}
				else
				{
					// Save the flags, because the switch will reset them
					m_actionEventArgs = args;
					
					m_tabDispatcher.Undispatch();
					return false;
				}
			}
			else
			{
				m_actionEventArgs = args;

				return false;
			}                
        }
        #endregion

		#region ()onWithdrawRequestToStart
        /// <summary>
        /// Method that is invoked when a request to start this interaction is retreated.
        /// </summary>
	    private void onWithdrawRequestToStart()
	    {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(onWithdrawRequestToStart)))
                return;
		    // A start request that is withdrawn is dropped, so activate no longer presents it.
		    m_actionEventArgs = null;
	    }
	    #endregion

        #region ()onGeometryAdded

        /// <summary>
        /// Method that is invoked when a geometry was added.
        /// </summary>
        /// <param name="geometry">The DisplayableGeometry that was added.</param>
        private void onGeometryAdded(DisplayableGeometry geometry)
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), onGeometryAdded, geometry))
                return;

            // Duplicate adds are ignored with a warning, so a geometry is never listed twice. That
            // keeps Show, Hide and the cutting from running twice for one geometry.
            if (!m_geometries.Contains(geometry))
            {
                geometry.SetViewer3DControl(get3DViewer());
                m_geometries.Add(geometry);
                // A geometry added while the tab is hidden is only recorded.
                // ReloadGeometriesInto3DViewer shows it on the next activate.
                if(m_activated)
                    geometry.Show();
                log.Debug("Geometry added to tab: {0}", m_userInteractionVm.Name);
            }
            else
                log.Warn("Warning: an already added geometry was added to the viewer.");
        }
        #endregion

        #region ()onGeometryRemoved

        /// <summary>
        /// Method that is invoked when a geometry was removed.
        /// </summary>
        /// <param name="geometry">The DisplayableGeometry that was removed.</param>
        private void onGeometryRemoved(DisplayableGeometry geometry)
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), onGeometryRemoved, geometry))
                return;

            // Removing an unknown geometry only logs a warning. Hiding happens only while the tab
            // is shown, because a hidden tab's geometries are already hidden.
            if (m_geometries.Contains(geometry))
            {
                m_geometries.Remove(geometry);
                if (m_activated)
                    geometry.Hide(true);
                log.Debug("Geometry removed from tab: {0}", m_userInteractionVm.Name);
            }
            else
                log.Warn("Warning: an already removed geometry was tried to remove again.");
        }
        #endregion

        #region ()onInteractionStarted

        /// <summary>
        /// Method that is invoked when the interaction was opened and started.
        /// </summary>
        private void onInteractionStarted()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(onInteractionStarted)))
                return;

			m_interactionStarted = true;
            log.Debug("Tab::onInteractionStarted() {0}", m_userInteractionVm.Name);

            // While the workflow is finalizing, the tab is brought to the front as soon as its
            // interaction starts.
            if (getMainWindow().getNewScanWorkflow().Finalizing)
                m_tabDispatcher.Dispatch();


			m_progress.completeProgress();
        }
        #endregion

        #region ()onInteractionAborted

        /// <summary>
        /// Method that is invoked when the interaction was closed and stopped.
        /// </summary>
        private void onInteractionAborted()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(onInteractionAborted)))
                return;

			// Clearing this flag makes the tab busy again on the next progress change and changes
			// which start-over prompt is shown.
			m_interactionStarted = false;
            log.Debug("Tab::onInteractionAborted() {0}", m_userInteractionVm.Name);

            m_progress.resetProgress();
            m_progress.WaitMessage = "";
            m_progress.FinishedMessage = "";
        }
        #endregion

        #region ()onAbort
        /// <summary>
        /// Method that is invoked when the action to abort this session was triggered.
        /// </summary>
        private void onAbort()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(onAbort)))
                return;

            log.Debug("Tab::onAbort() {0}", m_userInteractionVm.Name);

            // The interaction is paused while the modal prompt is open and resumed whatever the
            // answer was.
            m_userInteractionVm.Pause();
            var discardResult = askUserToStartOver();
            m_userInteractionVm.Unpause();

            if (discardResult)
				performStartOver();
        }
        #endregion

        #region ()onStartOver

        /// <summary>
        /// Method that is invoked when the action to start over with this tab was triggered.
        /// </summary>
        private void onStartOver()
        {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(onStartOver)))
                return;

            log.Debug("Tab::onStartOver() {0}", m_userInteractionVm.Name);

            if (askUserToStartOver())
            {
	            m_progress.resetProgress();
	            performStartOver();
            }
        }

	    private void performStartOver()
	    {
		    // With a pending dialog, only the view model starts over. Without one, the tab is
		    // first made busy and undispatched. Both paths run asynchronously and return before
		    // the start-over is done.
		    if (m_hasDialog)
		    {
			    setHasDialog(false);
                new MethodInvoker(m_userInteractionVm.StartOver ).BeginInvoke(null, null);
		    }
		    else
		    {
			    new MethodInvoker(undispatchAndStartOverTarget).BeginInvoke(null, null);
		    }
	    }

	    private void undispatchAndStartOverTarget()
	    {
	        // This uses the silent state change, which differs from ChangeTo in onRescanStarted.
	        MelbeRix.EventHandling.InvokeIfRequired<TabStateBusy>(get3DViewer(), ChangeToSilently, new TabStateBusy(this));
	        m_tabDispatcher.Undispatch();
	        m_userInteractionVm.StartOver();
	    }

	    private bool askUserToStartOver()
        {
            var actionList = new List<ActivityControl.Actions.Action>();
            string title, message;
            ActionType yes;

            // check if the user is aware of a performed interaction before presenting the message box
            if (m_interactionStarted)
            {
                // add answer actions
                actionList.Add(new ActivityControl.Actions.Action(s_resources.Yes, ActionType.Ok, true, false));
                actionList.Add(new ActivityControl.Actions.Action(s_resources.NoButton, ActionType.Cancel, false, true));

                title = s_resources.StartOver;
				message = m_userInteractionVm.StartOverDialogMessage;

                yes = ActionType.Ok;
            }
            else
            {
                var args = m_userInteractionVm.AbortDialogArguments;
                if (args == null)
                    return true;
                actionList = args.Actions;
                title = args.Title;
                message = args.Message;
                yes = args.PositiveAnswer;
            }

            // present a warning
            SelectActionBox sb = GUIFactory.CreateSelectionBox(title, message, actionList);
            sb.ShowModal(getMainWindow());

            // Only the positive answer counts, so closing the box or picking any other action
            // means no start-over.
            return sb.SelectedAction == (int)yes;
        }
        #endregion

		#region ()onProgressChanged
        private void onProgressChanged(Progress progress)
        {
            if (EventHandling.InvokeOnlyIfRequired(getMainWindow(), onProgressChanged, progress))
                return;

            if (m_activated)
                updateProgress?.Invoke((int) Math.Floor(progress.Value), progress.WithLongRunningProcessing, false);

	        // Geometry max states
	        if (State.IsNotEqual(new TabStateDisabled(this)))
	        {
	            // The tab becomes interactive only when progress is complete and the interaction
	            // has started. Either one alone keeps it busy, which matches
	            // isCurrentlyApprovable.
	            if (!progress.isProgressComplete() || !m_interactionStarted)
	            {
	                // The second argument is true while the tab is not shown, so a background tab
	                // still follows its progress without touching the viewer as the visible tab
	                // would.
	                ChangeToIfNewState(new TabStateBusy(this), !m_activated);
	            }
	            else
	            {
	                // When no point cloud is left unmeshed, the mesh interaction is chosen. When
	                // at least one point cloud can still be meshed, the point cloud interaction is
	                // chosen.
	                if (!meshingPossible())
	                {
	                    ChangeToIfNewState(new TabStateMeshInteraction(this), !m_activated);
	                }
	                else
	                {
	                    ChangeToIfNewState(new TabStatePcmInteraction(this), !m_activated);
	                }
	            }
	        }
        }

	    private void onMessagesChanged(Progress progress)
	    {
            if (m_activated)
            {
	            // When approving finalizes the project and a next-step message exists, that
	            // message is replaced by the finish-project text. An empty next-step message stays
	            // empty.
	            var approveMessage = m_approveFinalizesProject && progress.NextStepMessage != "" ? s_resources.PressFinishProject : progress.NextStepMessage;
// ReSharper disable PossibleNullReferenceException
	            updateStatusMessages?.Invoke(progress.WaitMessage, progress.HintMessage, approveMessage, progress.FinishedMessage);
// ReSharper restore PossibleNullReferenceException
	        }
	    }
        #endregion

        #region ()onScannerBusy

	    private void onScannerBusy()
	    {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(onScannerBusy)))
                return;

            // This only records availability. Re-entering the state lets the visible tab update
            // its rescan controls at once, and a hidden tab picks the change up on activate.
            m_rescanAvailable = false;
			if (m_activated)
			{
				ReenterCurrentState();
			}
	    }
	    #endregion

        #region ()onScannerAvailable

	    private void onScannerAvailable()
	    {
            // Go into the GUI thread if required
            if (MelbeRix.EventHandling.InvokeOnlyIfRequired(getMainWindow(), new System.Action(onScannerAvailable)))
                return;

            m_rescanAvailable = true;
			if (m_activated)
			{
				ReenterCurrentState();
			}
	    }
	    #endregion

	    #region ApplyAndClearViewerCutting

        /// <summary>
        /// Each geometry needs to take over the data cut with the viewer.
        /// Then we need to clear the viewer draw lists.
        /// </summary>
        private void ApplyAndClearViewerCutting(ClipPlaneDef clipPlane, ViewerCutMask[] cutMasks, bool reloadIntoViewer)
        {
            // Every geometry applies the viewer cutting on its own task, and WaitAll blocks the
            // caller until all of them finish. Only after that are the viewer's undo stack, change
            // markers and cut masks cleared, so no geometry reads masks that were already removed.
            // An exception in any task surfaces from WaitAll as an AggregateException, and the
            // viewer is then not cleared.
            var threadList = m_geometries.Select(geom => Task.Factory.StartNew(() => geom.ApplyVisualCuttingToData(cutMasks, clipPlane, reloadIntoViewer))).ToArray();
            Task.WaitAll(threadList);

            get3DViewer().ClearCutUndoStack();
            get3DViewer().ResetHasUnsavedChangesMarkers();
            get3DViewer().ClearCutMasks();
        }
        #endregion

	    #endregion

	    #region Data members

        private readonly ViewUI m_userInteractionVm;
	    private ActionEventArgs m_actionEventArgs;
	    private readonly TabDispatcher m_tabDispatcher;

	    private bool m_selected;

	    private bool m_activated;
	    private bool m_approveFinalizesProject;
	    private bool m_interactionStarted;
		private bool m_hasDialog;

		private readonly Progress m_progress = new Progress();
		private float m_maximumHolefillingSize = 20;

	    private static readonly Logger log = SO.Logging.Logger.GetLogger("Logic");
	    private static readonly ResourceManager s_resources = ResourceManager.Instance;

	    #endregion
	}
}
