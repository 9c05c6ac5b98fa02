using System;
using System.Collections.Generic;
using System.Linq;
using ActivityControl.Actions;
using Action = System.Action;
using DentInfoModul;
using MelbeRix.Progress;

namespace SO
{
	/// <summary>
	/// Class representing a UI tab for visualization of data in a SpecificViewWorkflow.
	/// </summary>
	public class ViewUI
	{
		/// <summary>
		/// Constructor. Initializes various events for progress and state handling of the UI.
		/// </summary>
		/// <param name="name">Name of the UI tab.</param>
		/// <param name="shortName">Short name of the UI tab.</param>
		/// <param name="abortDialogArguments">Abort dialog arguments to use.</param>
		/// <param name="startOverDialogMessage">Message to display in a start-over dialog box. Null to avoid the dialog.</param>
		/// <param name="measurementType">Measurement type of the view.</param>
		/// <param name="jawType">Jaw type information for the case.</param>
		/// <param name="camera">Reference to the camera instance.</param>
		/// <param name="forwardedProgress">Incoming status forwarding progress. If in doubt, use GlobalSettings.ForwardedProgress.</param>
		public ViewUI(string name, string shortName, ActionEventArgs abortDialogArguments, string startOverDialogMessage, MeasurementType measurementType, JawType jawType, Camera camera, CompositeProgress forwardedProgress)
		{
			Name = name;
			ShortName = shortName;
			MeasurementType = measurementType;
			JawType = jawType;
			Camera = camera;
			m_forwardedProgress = forwardedProgress;

			// These are the defaults for a new view. The workflow adjusts them through the
			// internal setters.
			RescanEnabled = false;
			MatchingEnabled = true;
			CuttingAllowed = true;
			StartOverAllowed = true;
			UseClipPlane = false;

			AbortDialogArguments = abortDialogArguments;
			StartOverDialogMessage = startOverDialogMessage;

			// The state is set through the property, so it goes through the same change check as
			// every later update.
			GeometryState = State.Unprocessed;
		}

		/// <summary>
		/// State of the geometry in the UI, relative to the advancement of
		/// work done in the workflow. Normally, this state will exactly
		/// match the most advanced leaf work element group responsible
		/// on the UI.
		/// </summary>
		public enum State
		{
			/// <summary>
			/// No pointclouds yet in UI
			/// </summary>
			Unprocessed,

			/// <summary>
			/// At least one measurement identified
			/// </summary>
			Scanned,

			/// <summary>
			/// Penultimate movements up the workflow have all been executed, i.e.
			/// the reconstruction is available
			/// </summary>
			Meshed,

			/// <summary>
			/// A rescan measurement has appeared
			/// </summary>
			MeshedWithRescan,

			/// <summary>
			/// Something else happened
			/// </summary>
			Other,

			/// <summary>
			/// A rescan has started and its measurement has not appeared yet
			/// </summary>
			PreScanRescanning
		}

		/// <summary>
		/// The view transform the 3D viewer takes for this tab's measurement (bite scans keep it).
		/// </summary>
		public RaltaTor.SimpleTrafo ViewTrafo { get; set; }

		/// <summary>
		/// Event fired when geometry is being added to this tab.
		/// </summary>
		public event Action<DisplayableGeometry> GeometryAdded;

		/// <summary>
		/// Event fired when geometry is being removed from this tab.
		/// </summary>
		public event Action<DisplayableGeometry> GeometryRemoved;

		/// <summary>
		/// Event fired when a scan can start.
		/// </summary>
		public event Func<ActionEventArgs, bool> BecamePossibleToStart;

		/// <summary>
		/// Event fired when a scan can not be started anymore.
		/// </summary>
		public event Action BecameUnpossibleToStart;

		/// <summary>
		/// Event fired when the user has answered the insert dialog.
		/// </summary>
		public event Action<bool> UserAnsweredInsertDialog;

		/// <summary>
		/// Event fired when the user interaction phase is reached.
		/// </summary>
		public event Action UserInteractionStarted;

		/// <summary>
		/// Event fired when the user has aborted the scan.
		/// </summary>
		public event Action UserInteractionAborted;

		/// <summary>
		/// Event fired when the user has pressed finish.
		/// </summary>
		public event Action UserInteractionFinished;

		/// <summary>
		/// Event fired when the user has edited something that triggered tasks upwards the workflow.
		/// </summary>
		public event Action UserReenteredInteractionPhase;

		/// <summary>
		/// Event fired when a rescan was done.
		/// </summary>
		public event Action<string, int> RescanDone;

		/// <summary>
		/// Event signaling the start of a rescan.
		/// </summary>
		public event Action<bool, float[]> PerformRescanRequestedByUser;

		/// <summary>
		/// Event fired when the measurement state has changed in the UI, e.g. was something erased.
		/// </summary>
		public event Action<State> MeasurementStateChanged;

		/// <summary>
		/// Event signaling that the user has chosen to start over in this view.
		/// </summary>
		public event Action StartOverRequestedByUser;

		/// <summary>
		/// Event signaling that work was invalidated in this view.
		/// </summary>
		public event Action WorkInvalidated;

		/// <summary>
		/// Event fired after the import of an existing rescan mesh file has been completed.
		/// </summary>
		public event Action RescanImportCompleted;

		/// <summary>
		/// Event fired when the scanner becomes busy.
		/// </summary>
		public event Action ScannerBecameBusy;

		/// <summary>
		/// Event fired when the scanner becomes available again.
		/// </summary>
		public event Action ScannerBecameAvailable;

		/// <summary>
		/// Event signaling that the user has chosen to pause the scanning in this view.
		/// </summary>
		public event Action PauseRequestedByUser;

		/// <summary>
		/// Event signaling that the user has chosen to resume the scanning in this view.
		/// </summary>
		public event Action UnpauseRequestedByUser;

		#region PublicMembers
		/// <summary>
		/// Should the continue to next scan automatically?
		/// </summary>
		public bool ApprovesAutomatically
		{
			get { return m_autoApprove;  }
			internal set
			{
				// Besides the flag, this hides general messages on the forwarded progress.
				m_autoApprove = true;
				m_forwardedProgress.GeneralMessageMode = GeneralMessageMode.OnlyMessagesOfThisProgress;
			}
		}

		/// <summary>
		/// Should the scanner start more or less automatically without asking the user
		/// about the insert dialog if a scan was possible?
		/// </summary>
		public bool DoesNotWaitForUserToStartScan { get; internal set; }

		/// <summary>
		/// Name of this view.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Short name of this view
		/// </summary>
		public string ShortName { get; }

		/// <summary>
		/// Measurement type of this view.
		/// </summary>
		public MeasurementType MeasurementType { get; }

		/// <summary>
		/// Is a rescan allowed?
		/// </summary>
		public bool RescanEnabled { get; internal set; }

		/// <summary>
		/// Is a rescan be done automatically?
		/// </summary>
		public bool MatchingEnabled { get; internal set; }

		/// <summary>
		/// Is it allowed to cut this view?
		/// </summary>
		public bool CuttingAllowed { get; internal set; }

		/// <summary>
		/// Is it allowed to start over in this view?
		/// </summary>
		public bool StartOverAllowed { get; internal set; }

		/// <summary>
		/// Jaw type of the case.
		/// </summary>
		public JawType JawType { get; }

		/// <summary>
		/// Should a clip plane be shown?
		/// </summary>
		public bool UseClipPlane { get; internal set; }

		/// <summary>
		/// Reference to the global camera instance.
		///
		/// Must be set.
		/// </summary>
		public Camera Camera { get; set; }

		/// <summary>
		/// Progress used to report progress to the GUI. Usually, the forwarded progress of the GlobalSettings class.
		/// </summary>
		public Progress OutputProgress
		{
			// GUI progress is not kept in this class. It becomes the target of the forwarded
			// progress, which this view feeds.
			set { m_forwardedProgress.TargetProgress = value; }
		}

		/// <summary>
		/// Input progress for visualization of remaining parallel task time.
		/// May be null during workflow runs.
		/// </summary>
		internal Progress InputProgress {
			get { return m_currentInputProgress; }
			set
			{ 
				// The new progress is added before the old one is removed. A weight of 1 makes it
				// run in parallel with the forwarded progress. Null only detaches the current
				// input.
				if (value != null)
					m_forwardedProgress.addSubTask(value, 1);  // Size 1 means: expected to run in parallel with us

				if (m_currentInputProgress != null)
					m_forwardedProgress.removeSubTask(m_currentInputProgress);

				m_currentInputProgress = value;
			}
		}

		/// <summary>
		/// Dialog arguments of the scan to display in the insert dialog if
		/// a scan is possible.
		/// </summary>
		public ActionEventArgs AbortDialogArguments { get; }

		/// <summary>
		/// Measurement state relative to the workflow advancement.
		///
		/// Fires <code>MeasurementStateChanged</code>.
		/// </summary>
		public State GeometryState {
			set
			{
				// The event fires only on a real change, so setting the same state twice notifies
				// subscribers once.
				var oldState = m_currentState;
				m_currentState = value;
				if (oldState != value)
				{
					MeasurementStateChanged(value);
				}
			}
		}

		/// <summary>
		/// Message to display in a start-over dialog box. Null to avoid the dialog.
		/// </summary>
		public string StartOverDialogMessage { get; }
		#endregion

		#region MessageHandlingToUI
		/// <summary>
		/// Informs this view that a scan became possible.
		/// </summary>
		/// <param name="sender">The scanner sending the information.</param>
		/// <param name="actionEventArgs">Event arguments containing the relevant data.</param>
		internal void OnScanBecamePossibleToStart(object sender, ActionEventArgs actionEventArgs)
		{
			// BeginInvoke runs the handler on a thread-pool thread, so the caller does not wait
			// for the user to answer the insert dialog. A delegate's BeginInvoke needs exactly one
			// subscriber on BecamePossibleToStart. The handler's bool return value is the user's
			// decision, and it is collected in InformAboutInsertDialogResult.
			new Func<ActionEventArgs, bool>(BecamePossibleToStart).BeginInvoke(actionEventArgs,
				new AsyncCallback(InformAboutInsertDialogResult),
				null); //use process to prevent blocking of BrainCommPosixInterface
		}

		/// <summary>
		/// Informs this view that a started scan was aborted or finished.
		/// </summary>
		internal void OnScanBecameUnpossibleToStart()
		{
			BecameUnpossibleToStart();
		}

		/// <summary>
		/// Fired when the user has responded to the question if a scan should be started.
		/// </summary>
		/// <param name="result">The async result pointing to the user's decision.</param>
		public void InformAboutInsertDialogResult(IAsyncResult result)
		{
			// The AsyncResult gives back the delegate that BeginInvoke started, so EndInvoke can
			// fetch its return value. Any exception from the handler is rethrown here, on the
			// callback thread, and then UserAnsweredInsertDialog is not raised.
			bool startScan =
				((Func<ActionEventArgs, bool>) ((System.Runtime.Remoting.Messaging.AsyncResult) result).AsyncDelegate).EndInvoke(result);
			UserAnsweredInsertDialog(startScan);
		}

		/// <summary>
		/// Fired when the user has responded to the question if a scan should be started.
		/// </summary>
		/// <param name="startScan">The user's decision on starting a scan or not.</param>
		public void InformAboutInsertDialogResult(bool startScan)
		{
			UserAnsweredInsertDialog(startScan);
		}
		#endregion

		#region MessagesToWorkflowItems
		/// <summary>
		/// Informs this tab that the user has approved it, which finishes
		/// its interaction phase.
		/// </summary>
		public void OnTabApproved()
		{
			UserInteractionFinished?.Invoke();
		}

		/// <summary>
		/// Ordering a rescan in this tab.
		/// </summary>
		/// <param name="doReferenceMove">Is it a rescan with reference movement?</param>
		/// <param name="spinAngleOffsets">Expected spin angle offsets for all cameras in this tab.</param>
		public void PerformRescan(bool doReferenceMove, float[] spinAngleOffsets)
		{
			PerformRescanRequestedByUser(doReferenceMove, spinAngleOffsets);
		}

		/// <summary>
		/// Handles the import of a meshed rescan file from the external DotBrowserAndViewer.
		/// </summary>
		/// <param name="filename">Filename of file chosen by the user.</param>
		/// <param name="rescanGroup">Rescan group to attribute the import to and rescan flag to set.</param>
		public void BeginImportRescan(string filename, int rescanGroup)
		{
			// The work runs on a thread-pool thread. FireRescanImportCompleted is called only
			// after the whole lambda has finished, so RescanImportCompleted always comes after
			// RescanDone.
			new Action(() =>
			{
				foreach (var entry in m_pointcloudDictionary)
				{
					// Flags are reset and rescan mode is started on every displayed pointcloud
					// before RescanDone fires, so the imported rescan is shown against a clean
					// state.
					entry.Value.ResetRescanFlags();
					entry.Value.StartRescanMode();
				}
				RescanDone(filename, rescanGroup);
			}).BeginInvoke(FireRescanImportCompleted, null);
		}

		/// <summary>
		/// Removes the last rescan of this tab.
		/// </summary>
		public void UndoRescan()
		{
			foreach (var entry in m_pointcloudDictionary)
			{
				// This is called once per displayed pointcloud, so every pointcloud loses its own
				// last rescan group.
				entry.Key.removeLastRescanGroup();
				// Rescan material is recoloured only when rescan is enabled. Otherwise the last
				// rescan group is still removed, but nothing is redrawn.
				if (RescanEnabled) // We only show rescan material in another color if the rescan was enabled.
				{
					// -1 means no rescan group has been seen yet.
					int group = -1;
					var measurements = entry.Key.getMeasurements();
					// This walks back from the newest measurement and colours only the trailing
					// run of rescans that share one group. For example, with groups [normal,
					// rescan 1, rescan 2, rescan 2], only the last two are drawn as rescan. The
					// walk stops at the first non-rescan or at a different group.
					for (int i = measurements.Count - 1; i >= 0; i--)
					{
						if (!measurements[i].isRescan())
							break;
						if(group == -1)
							group = measurements[i].rescanGroup();
						if (group != measurements[i].rescanGroup())
							break;
						entry.Value.DisplayAsRescan(measurements[i]);
					}
				}

				//we assume that rescan was not disturbed, i.e. rescanRequested will be reset in main loop
			}
		}
		#endregion

		#region HandleWaitingForUser
		/// <summary>
		/// Tells this object the user has entered the interaction phase.
		/// </summary>
		internal void FireUserInteractionStarted()
		{
			UserInteractionStarted?.Invoke();
		}

		/// <summary>
		/// Tells this object the user has finished the interaction phase.
		/// </summary>
		internal void FireUserInteractionFinished()
		{
			UserInteractionFinished?.Invoke();
		}

		/// <summary>
		/// Tells this object the user has aborted the interaction phase
		/// (e.g. by changing the anatomy).
		/// </summary>
		internal void FireUserInteractionAborted()
		{
			UserInteractionAborted?.Invoke();
		}
		#endregion

		#region UiButtonActions
		/// <summary>
		/// Function to be called by GUI if pause was clicked.
		/// </summary>
		public void Pause()
		{
			PauseRequestedByUser?.Invoke();
		}

		/// <summary>
		/// Function to be called by GUI if unpause was clicked.
		/// </summary>
		public void Unpause()
		{
			UnpauseRequestedByUser?.Invoke();
		}

		/// <summary>
		/// Function to be called by GUI in case the user has clicked the start-over button.
		/// </summary>
		public void StartOver()
		{
			// Subscribers are told about the start-over before the registered workflow items are
			// started over.
			StartOverRequestedByUser?.Invoke();
			// This acts only on the items registered through AddDependencyGraphItemForStartOver.
			// If none are registered, only the event above has an effect.
			DependencyGraphItem.StartOverMultipleItems(m_workflowItemsToStartOver);
		}

		/// <summary>
		/// Function to be called by GUI in case the user edited data changing the current
		/// top status of this scan.
		/// </summary>
		public void ReenterUserInteraction()
		{
			UserReenteredInteractionPhase?.Invoke();
		}

		/// <summary>
		/// Tells the UI object that the scanner has become busy. The parameter is passed
		/// by the ScanInfo object instead of directly addressing the scanner instance
		/// because it is available.
		/// </summary>
		internal void FireScannerBecameBusy()
		{
			ScannerBecameBusy();
		}

		/// <summary>
		/// Tells this object that no scanner is depending on it anymore. The parameter is passed
		/// by the ScanInfo object instead of directly addressing the scanner instance
		/// because it is available.
		/// </summary>
		internal void FireScannerBecameAvailable()
		{
			ScannerBecameAvailable();
		}

		/// <summary>
		/// Makes another WorkflowWorkItem depend on this tab, e.g. for state handling of WorkflowWorkItems
		/// that exist independently from tabs, e.g. an item representing selection and completion of a job
		/// could look at the state of many tabs to determine if a case has already been finished scanning,
		/// in which case some work items are possible to start.
		/// </summary>
		/// <param name="gt">Parameter detailing which the Geometry state of the defining GeometryTask is.</param>
		internal void AddStatusProvider(GeometryTaskBase gt)
		{
			m_statusProvider.Add(gt);
			// Both finishing and aborting a provider cause the state to be recomputed from all
			// providers, so an aborted one pulls the view back to Unprocessed.
			gt.OperationFinished += UpdateStatus;
			gt.OperationAborted += UpdateStatus;
		}
		#endregion

		#region HelperFunctionsForGuiToWorkflowContact
		/// <summary>
		/// Adds a new pointcloud to this view by creating a drawable object.
		/// </summary>
		/// <param name="pointcloud">The pointcloud to add.</param>
		internal void OnPointcloudAdded(SO_Data3D.PointcloudMaybeMeshed pointcloud)
		{
			if (pointcloud != null)
			{
				var entry = new DisplayablePointcloud(pointcloud);
				// Dictionary.Add throws if the same pointcloud instance is added twice. A null
				// pointcloud is ignored.
				m_pointcloudDictionary.Add(pointcloud, entry);
				GeometryAdded(entry);
			}
		}

		/// <summary>
		/// Adds a new mesh to this view by creating a drawable object.
		/// </summary>
		/// <param name="mesh">The mesh to add.</param>
		internal void OnMeshAdded(SO_Data3D.Mesh mesh)
		{
			// Null meshes and empty meshes get no displayable entry, so they are never raised
			// through GeometryAdded.
			if (mesh != null && !mesh.isEmpty())
			{
				var entry = new DisplayableMesh(mesh);
				// Add throws if the same mesh instance is added twice.
				m_meshDictionary.Add(mesh, entry);
				GeometryAdded(entry);
			}
		}

		/// <summary>
		/// Removes a pointcloud instance and its displayable object from this view.
		/// </summary>
		/// <param name="pointcloud">The pointcloud to remove.</param>
		internal void OnPointcloudRemoved(SO_Data3D.PointcloudMaybeMeshed pointcloud)
		{
			// Unknown or null pointclouds are ignored, so removing one twice does nothing.
			if (pointcloud != null && m_pointcloudDictionary.ContainsKey(pointcloud))
			{
				var entry = m_pointcloudDictionary[pointcloud];
				m_pointcloudDictionary.Remove(pointcloud);
				// Subscribers are told before Dispose, so they can still use the entry while they
				// detach it from the display.
				GeometryRemoved(entry);
				entry?.Dispose();
			}
		}

		/// <summary>
		/// Removes a mesh instance and its displayable object from this view.
		/// </summary>
		/// <param name="mesh">The mesh to remove.</param>
		internal void OnMeshRemoved(SO_Data3D.Mesh mesh)
		{
			// Unknown or null meshes are ignored, so removing one twice does nothing.
			if (mesh != null && m_meshDictionary.ContainsKey(mesh))
			{
				var entry = m_meshDictionary[mesh];
				m_meshDictionary.Remove(mesh);
				GeometryRemoved(entry);
				entry?.Dispose();
			}
		}

		private void FireWorkInvalidated()
		{
			WorkInvalidated();
		}

		/// <summary>
		/// Fires the event to inform about the availability of an imported rescan mesh.
		/// </summary>
		/// <param name="result">The async result from the asynchronous import call.</param>
		internal void FireRescanImportCompleted(IAsyncResult result)
		{
			((Action)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
			RescanImportCompleted();
		}

		/// <summary>
		/// Updates the status of UI elements. If all work elements are done, all will have displayable elements
		/// at least and therefore the tab will be shown with all of the displayable elements.
		/// </summary>
		/// <param name="e">Parameter required to have the same signature as the delegated method</param>
		internal void UpdateStatus(DependencyGraphItem e)
		{
			// All() on an empty list is true, so a view without status providers counts as Meshed.
			// Any provider that is not done drops the state back to Unprocessed.
			if (m_statusProvider.All(DependencyGraphItem.IsWorkOfItemDone))
				GeometryState = State.Meshed;
			else
				GeometryState = State.Unprocessed;
		}
		#endregion

		#region HandleDependenciesOnThisView
		/// <summary>
		/// Adds an item to a list of work items which will be cancelled in this view.
		/// </summary>
		/// <param name="item">The item to add.</param>
		internal void AddDependencyGraphItemForStartOver(DependencyGraphItem item)
		{
			m_workflowItemsToStartOver.Add(item);
		}

		/// <summary>
		/// Links another view to this one by invalidation of the framework.
		/// </summary>
		/// <param name="viewUi">The viewUi to depend on this one.</param>
		internal void AddViewUiDependency(ViewUI viewUi)
		{
			// The direction is reversed here: edits or a start-over in the given view raise
			// WorkInvalidated on this view, not the other way round.
			viewUi.UserReenteredInteractionPhase += FireWorkInvalidated;
			viewUi.StartOverRequestedByUser += FireWorkInvalidated;
		}
		#endregion

		private readonly CompositeProgress m_forwardedProgress;
		private Progress m_currentInputProgress;

		private bool m_autoApprove;

		#region MasterVariablesForContent
		private State m_currentState;

		private readonly Dictionary<SO_Data3D.PointcloudMaybeMeshed, DisplayablePointcloud> m_pointcloudDictionary =
			new Dictionary<SO_Data3D.PointcloudMaybeMeshed, DisplayablePointcloud>();

		private readonly Dictionary<SO_Data3D.Mesh, DisplayableMesh> m_meshDictionary =
			new Dictionary<SO_Data3D.Mesh, DisplayableMesh>();
		#endregion

		#region DependenciesOnMe
		private readonly List<DependencyGraphItem> m_workflowItemsToStartOver = new List<DependencyGraphItem>();

		private readonly List<DependencyGraphItem> m_statusProvider = new List<DependencyGraphItem>();
		#endregion
	}
}
