using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using AxSO_3DVCONTROLLib;
using SO_Registration;

namespace MultiViewRegistration
{
	/// <summary>
	/// Abstract base class for registration tasks.
	/// </summary>
	public abstract partial class RegistrationTask
	{
		#region Delegate-Types

		/// <summary>
		/// Handler type for workflow item specific events
		/// </summary>
		public delegate void WorkflowItemEventHandler(RegistrationTask sender, WorkflowItem item);

		/// <summary>
		/// Handler type for the "TaskCompleted" event. The summary give information about this registration run (which objects were registered, do the objects need to be flipped, etc.)
		/// </summary>
		public delegate void CompletedEvent(RegistrationTask sender, RegistrationSummary summary);

		/// <summary>
		/// Delegate type for the "ErrorOccured" event. The ErrorState.Description give information about the error which happened.
		/// </summary>
		public delegate void NotifyErrorEvent(RegistrationTask sender, ErrorState.Description errorDesc);

		/// <summary>
		/// Generic delegate type for simple notifying events without any additional information.
		/// </summary>
		public delegate void NotifyEvent(RegistrationTask sender);

		#endregion

		#region Enumerations

		/// <exclude/>
		public enum Reason
		{
			Unknown = 0,
			NextClickedByUser,
			CancelClickedByUser,
			Starting,
			CleaningUp,
			TriggeredByWorkflowItem
		};

		#endregion

		#region Events
		/// <summary>
		/// Is fired when entering a new workflow item.
		/// </summary>
		public event WorkflowItemEventHandler EnterWorkflowItem;

		/// <summary>
		/// Is fired when leaving a workflow item.
		/// </summary>
		public event WorkflowItemEventHandler LeaveWorkflowItem;

		/// <summary>
		/// Is fired when the task is completed.
		/// </summary>
		public event CompletedEvent TaskCompleted;

		/// <summary>
		/// Is fired when an error occurred while doing the registration.
		/// </summary>
		public event NotifyErrorEvent ErrorOccured;
	
		/// <summary>
		/// Is fired when the registration task has been canceled by the user.
		/// </summary>
		public event NotifyEvent TaskCanceled;

		/// <summary>
		/// Is fired when the automatic registration process has finished. This does not mean the
		/// registration is finished. The user must review the registration.
		/// </summary>
		public event NotifyEvent AutoRegistrationFinished;
		#endregion

		#region EventMethods
		/// <exclude />
		protected void raise_EnterWorkflowItem(RegistrationTask value0, WorkflowItem value1) /* generated from event 'EnterWorkflowItem' */
		{
			var combined = EnterWorkflowItem;
			if (combined != null)
			{
				combined(value0, value1);
			}
		}

		/// <exclude />
		protected void raise_LeaveWorkflowItem(RegistrationTask value0, WorkflowItem value1) /* generated from event 'LeaveWorkflowItem' */
		{
			var combined = LeaveWorkflowItem;
			if (combined != null)
			{
				combined(value0, value1);
			}
		}

		/// <exclude />
		protected void raise_TaskCompleted(RegistrationTask value0, RegistrationSummary value1) /* generated from event 'TaskCompleted' */
		{
			var combined = TaskCompleted;
			if (combined != null)
			{
				combined(value0, value1);
			}
		}

		/// <exclude />
		protected void raise_ErrorOccured(RegistrationTask value0, ErrorState.Description value1) /* generated from event 'ErrorOccured' */
		{
			var combined = ErrorOccured;
			if (combined != null)
			{
				combined(value0, value1);
			}
		}

		/// <exclude />
		protected void raise_TaskCanceled(RegistrationTask value0) /* generated from event 'TaskCanceled' */
		{
			var combined = TaskCanceled;
			if (combined != null)
			{
				combined(value0);
			}
		}

		/// <exclude />
		protected void raise_AutoRegistrationFinished(RegistrationTask value0) /* generated from event 'AutoRegistrationFinished' */
		{
			var combined = AutoRegistrationFinished;
			if (combined != null)
			{
				combined(value0);
			}
		}
		#endregion

		/// <summary>
		/// Returns a ViewerObject instance specified by it's name.
		/// </summary>
		/// <param name="name">Name of the viewer object. Matches PagodaResourceTable.ObjectInfo.Name</param>
		/// <returns>ViewerObject instance. Null upon failure.</returns>
		public abstract ViewerObject GetViewerObject(string name);

		/// <summary>
		/// Returns a ViewerObject instance specified by it's index starting with 0.
		/// </summary>
		/// <param name="index">Zero-based index</param>
		/// <returns>ViewerObject instance. Null upon failure.</returns>
		public abstract ViewerObject GetViewerObject(int index);
		/// <summary>
		/// Primary view control
		/// </summary>
		public abstract AxSO_3DVControl PrimaryViewCtrl
		{
			get;
		}

#region IMPLEMENTATION = PUBLIC
	
		/// <summary>
		/// <para>Initializes various kinds of things.
		/// It should be called only from the derived classes.
		/// </para>
		/// <para>
		/// After having called it the actual Registration-Task can be started
		/// via <tt>SetWorkflowItemIndex(0, RegistrationTask.Reason.Starting)</tt>.
		/// </para>
		/// </summary>
		public virtual void Start()
		{
			// Start() is only valid from the null state, meaning after construction or after
			// Cleanup().
			System.Diagnostics.Debug.Assert(m_currentItemIndex == RegistrationTask.NullStateIndex);

			m_ui.NextClicked += NextClicked;
			m_ui.RestartClicked += RestartClicked;
			m_ui.CancelClicked += CancelClicked;

			// The items are built into the list that Cleanup() empties, so a restart creates a
			// fresh workflow.
			CreateWorkflow(m_workflowItems);
			SetWorkflowItemIndex(0, RegistrationTask.Reason.Starting);
		}

		/// <summary>
		/// Property to a collection of view controls
		/// </summary>
		public ViewControlProvider ViewControls
		{
			get
			{
				var value = m_ui.ViewControls;
				GC.KeepAlive(this);
				return value;
			}
		}

		/// <summary>
		/// Property to get the UserInterface interface.
		/// </summary>
		public AbstractUserInterface UserInterface
		{
			get
			{
				return m_ui;
			}
		}

		/// <summary>
		/// Gets the UserInputDescription. The UserInputDescription gives a lot information about what objects to register and how to register them.
		/// </summary>
		public RegistrationTaskDesc Description
		{
			get
			{
				return m_desc;
			}
		}

		/// <summary>
		/// Number of all WorkflowItems including the two internal states "<em>Completed</em>" and "<em>Canceled</em>".
		/// </summary>
		public int NumberOfWorkflowItems
		{
			get
			{
				var value = m_workflowItems.Count;
				GC.KeepAlive(this);
				return value;
			}
		}
		/// <summary>
		/// Gets the current workflow item index. 
		/// </summary>
		/// <remarks>
		/// Get the current workflow item's index.
		/// It can be RegistrationTask.CancelStateIndex or RegistrationTask.CompletedStateIndex.
		///	</remarks> 
		public int CurrentItemIndex
		{
			get
			{
				return m_currentItemIndex;
			}
		}

		/// <summary>
		/// Returns the reason for the most recent transition.
		/// </summary>
		public Reason ReasonForTransition
		{
			get
			{
				return m_reason;
			}
		}

		#region Constants
        /// <exclude />
        public static int NullStateIndex
		{
			get
			{
				return -1;
			}
		}

        /// <exclude />
        public static int CompletedStateIndex
		{
			get
			{
				return -2;
			}
		}

        /// <exclude />
        public static int CancelStateIndex
		{
			get
			{
				return -3;
			}
		}

        /// <exclude />
        public static int ErrorStateIndex
		{
			get
			{
				return -4;
			}
		}

        /// <exclude />
        public static int LowestValidStateIndex
		{
			get
			{
				return -4;
			}
		}
		#endregion

		/// <summary>
		/// Gets the WorkflowItem at the specified index.
		/// </summary>
		/// <seealso cref="RegistrationTask.NullStateIndex"></seealso>
		/// <seealso cref="RegistrationTask.CompletedStateIndex"></seealso>
		/// <seealso cref="RegistrationTask.CancelStateIndex"></seealso>
		/// <seealso cref="RegistrationTask.ErrorStateIndex"></seealso>
		/// <seealso cref="RegistrationTask.LowestValidStateIndex"></seealso>
		/// <seealso cref="WorkflowItem"></seealso>
		/// <param name="index">The index can be: RegistrationTask.NullStateIndex, RegistrationTask.CompletedStateIndex, RegistrationTask.CancelStateIndex, RegistrationTask.ErrorStateIndex or a positive number.</param>
		/// <returns>Returns a WorkflowItem instance at the specified index.</returns>
		public WorkflowItem this[int index]
		{
			get
			{
				return GetWorkflowItemByIndex(index);
			}
		}

		/// <summary>
		/// Returns the current WorkflowItem or null.
		/// </summary>
		/// <seealso cref="WorkflowItem"></seealso>
		public WorkflowItem CurrentItem
		{
			get
			{
				var index = m_currentItemIndex;
				return GetWorkflowItemByIndex(index);
			}
		}

		/// <summary>
		/// <para>Removes event-handlers, resets resource-pool and other workflow related internal things.
		/// It should be called when the registration is finished (independent if the registration has been done successfully or not).
		/// Call Start() to restart the workflow.
		/// </para>
		/// </summary>
		/// <param name="exceptResourcePool">
		/// Keep the resource pool.
		/// </param>
		public virtual void Cleanup(bool exceptResourcePool)
		{
			if (exceptResourcePool)
			{
				// When the pool is kept, CleaningUp still lets this transition pass even from the
				// cancel state.
				SetWorkflowItemIndex(RegistrationTask.NullStateIndex, Reason.CleaningUp);
			}
			else
			{
				// CleaningUp lets this transition pass even from the cancel state.
				SetWorkflowItemIndex(RegistrationTask.NullStateIndex, Reason.CleaningUp);
				ResourcePool.Instance().Reset();
			}
			// Handlers are removed in reverse order of Start() so that a later Start() does not
			// subscribe them twice.
			m_ui.CancelClicked -= CancelClicked;
			m_ui.RestartClicked -= RestartClicked;
			m_ui.NextClicked -= NextClicked;
			m_workflowItems.Clear();
			m_PreprocessingIds.Clear();
			// Dispose of this after everything else has completed successfully...
			if (m_compositeProgress != null)
			{
				m_compositeProgress.Dispose();
			}
			m_compositeProgress = null;
		}

#endregion


#region IMPLEMENTATION = PROTECTED
		protected abstract void CreateWorkflow(List<WorkflowItem> dest);
#endregion

#region DATA = PUBLIC
		/// <summary>
		/// Fires this event to indicate the completion of the 
		/// background-jobs pre-processing the model data.
		/// </summary>
		public void AsyncGotoNextWorkflowItem()
		{
			// All Async* methods marshal onto the UI dispatcher, so background jobs may call them
			// from any thread. The transition runs later on the UI thread.
			m_ui.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(GotoNextWorkflowItem));
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Fires this event to indicate the completion of the 
		/// background-jobs pre-processing the model data.
		/// </summary>
		public void AsyncGotoNextWorkflowItem(Reason r)
		{
			// BeginInvoke takes the arguments matching the delegate's parameters, here one Reason
			// (in the priority-first form, the one Mono's dispatcher implements).
			m_ui.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<Reason>(GotoNextWorkflowItem), r);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fires this event after the completion of all background-jobs.
		/// </summary>
		public void AsyncGotoWorkflowItem(int index)
		{
			m_ui.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<int>(SetWorkflowItemIndex), index);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fires this event after the completion of all background-jobs.
		/// </summary>
		public void AsyncGotoWorkflowItem(int index, Reason r)
		{
			m_ui.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<int, Reason>(SetWorkflowItemIndex), index, r);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Goto to the error state with the specified error description.
		/// </summary>
		/// <param name="errorDesc">Error description</param>
		public void AsyncGotoErrorState(ErrorState.Description errorDesc)
		{
			m_ui.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<ErrorState.Description>(GotoErrorState), errorDesc);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Go to the completed state.
		/// </summary>
		public void AsyncGotoCompletedState()
		{
			m_ui.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(GotoCompletedState));
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Show/hide progress bar.
		/// Since this is not supported by COM-Interop while having registered
		/// an IMessageFilter (like we do), a workaround for having it
		/// work as it's supposed to via Visual Studio Designer is needed.
		/// </summary>
		/// <param name="show">Set to true to show progress bar. Otherwise false hides it.</param>
		public void AsyncShowProgressBar(bool show)
		{
			m_ui.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<bool>(SetShowProgressBarWrapper), show);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Set progress. See description of AsyncShowProgressBar(bool).
		/// </summary>
		/// <param name="p">Progress in % [0-100]</param>
		public void AsyncSetProgress(int p)
		{
			// Render priority lets progress updates be drawn ahead of normal-priority queued work.
			m_ui.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action<int>(SetProgressWrapper), p);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Gives access to the SO_Registration scene. It needs to be locked via SceneLockObject before using.
		/// </summary>
		public static unsafe IScene* Scene
		{
			get
			{
				return s_scene;
			}
		}

		/// <summary>
		/// Use this lock object to lock the scene.
		/// </summary>
		public static object SceneLockObject
		{
			get
			{
				return s_sceneLockObject;
			}
		}
#endregion

#region IMPLEMENTATION = PUBLIC
		/// <summary>
		/// Retrieves the current object positions and orientations adds them
		/// to a RegistrationSummary object, which is returned back to the caller.
		/// 
		/// Additionally the current registration data are also added to this
		/// RegistrationSummary object.
		/// </summary>
		/// <returns>
		/// A RegistrationSummary instance.
		/// </returns>
		public RegistrationSummary BuildSummary()
		{
			RegistrationSummary result = new RegistrationSummary(m_desc.GetRegistrationType());

			// The resource table lock is held while every object's transformations are read. It is
			// released with Monitor.Exit in the finally block, even if a read throws.
			MTMonitor.Enter(PagodaResourceTable.LockObject(), "MultiViewRegistration::RegistrationTask::BuildSummary");
			try
			{
				for (int index = 0; index < m_desc.GetNumberOfRegistrationObjects(); ++index)
				{
					RegistrationObjectDesc desc = m_desc.GetRegistrationObject(index);
					String strName = desc.ObjectName;
					PagodaResourceTable.ObjectInfo objInfo = PagodaResourceTable.Instance().NeedObjectInfo(strName);

					float[] position = { desc.CenterX, desc.CenterY, desc.CenterZ };
					var summary = new RegistrationSummary.ObjectSummary(
						index == m_desc.GetMasterObjectIndex(), 
						desc.IsUpsideDown, 
						position);
					summary.ObjectName = strName;
					// An object counts as registered only if both its rough and fine
					// transformations are valid. Vest-scan tasks also require the extra jaw
					// transformation.
					summary.HasRegSucceeded = objInfo.IsRoughTrafoValid && objInfo.IsFineTrafoValid;
					if (m_desc is VestScanRegistrationTaskDesc)
					{
						summary.HasRegSucceeded = summary.HasRegSucceeded && objInfo.IsExtraJawTrafoValid;
					}

					List<string> fileNames = new List<string>();
					desc.AddFileNamesToList(fileNames);
					summary.RoughTrafo = (Matrix4f)objInfo.RoughTrafo.Clone();
					// Each scan index is also used for fileNames, so the description must list at
					// least objInfo.Count file names in scan order.
					for (int scanIndex=0; scanIndex<objInfo.Count; ++scanIndex)
					{
						summary.AddFileName(fileNames[scanIndex]);
						summary.AddPCMScanTrafo((Matrix4f)objInfo.get_StoredTrafo(scanIndex).Clone());
						// The two transformation calls differ only in the first flag, which the
						// summary stores as the total scan transformation versus the total
						// registration transformation.
						summary.AddTotalScanTrafo(objInfo.CalcTransformation(scanIndex, true , true, true, true, true));
						summary.AddTotalRegTrafo (objInfo.CalcTransformation(scanIndex, false, true, true, true, true));
					}
					Debug.Assert(summary.IsValid);
					result.AddSummary(summary);
				}
			}
			finally
			{
				Monitor.Exit(PagodaResourceTable.LockObject());
			}
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Inserts a RegistrationObject instance into the resource-pool and creates
		/// also a new element in the PagodaResourceTable.
		/// The pre-processing might commence as a background job and can take a
		/// while to complete. 
		/// 
		/// Pre-processing might include:
		///   - Loading of either a point cloud or a mesh model
		///   - Creation of a triangle mesh (only for point clouds)
		///   - Creation of low-resolution models
		///   - Computation of bounding boxes
		/// </summary>
		/// <param name="wait">
		/// The parameter "wait" specifies whether the callee waits until all jobs are completed.
		/// If this flag is not set then the caller will be notified about their
		/// completion via a FireXXXXCompleted method call.
		/// </param>
		/// <returns>
		/// This method returns a list of directly related task-ids (pre-processing).
		/// If the flag wait is true then an empty list is returned.
		/// </returns>
		protected IList<int> PreprocessAllRequiredObjects(bool addToSOReg, bool addToPagoda, bool wait)
		{
			List <int> taskIds = new List <int>();

			for (int index=0; index<m_desc.GetNumberOfRegistrationObjects(); ++index)
			{
				// Each object may add up to two task ids, one for the Pagoda table and one for the
				// scene, plus one more when low-resolution clouds are requested.
				if (addToPagoda) // not SO_Reg-specific
				{
					taskIds.Add(ResourcePool.Instance().AddPagodaObject(m_desc.GetRegistrationObject(index)));
				}
				if (addToSOReg)
				{
					taskIds.Add(ResourcePool.Instance().AddToScene(m_desc.GetRegistrationObject(index), m_desc.GetRegistrationType()));
				}
			}

			if ( m_desc.CreateLowResPointClouds )
			{
				for(int index=0; index<m_desc.GetNumberOfRegistrationObjects(); ++index)
				{
					BackgroundThreadControl.Command cmd = new CreateLowResPointCloudCommand(m_desc.GetRegistrationObject(index));
					taskIds.Add(ResourcePool.ThreadControl.AddCommand(cmd));
				}
			}


			// Remove invalid task ids from list
			var t = new List<int>();
			// A result of -1 marks a command that started no task. Except also removes duplicate
			// ids.
			t.Add(-1);
			taskIds = new List<int>(taskIds.Except(t));

			if (wait)
			{
				m_ui.ShowStatus(AbstractUserInterface.MessageType.Wait, "MVR_PREPROCESSING");
				// Waiting blocks the calling thread until all background commands in the pool
				// finish, not only the ones started here.
				ResourcePool.Instance().WaitForBackgroundCommands();
				GC.KeepAlive(this);
				return new List<int>();
			}
			else
			{
				return taskIds;
			}
		}

		/// <summary>
		/// Handles the firing and event-management of the AutoRegistrationFinished event.
		/// Call it when pushing a button for executing the registration automatically.
		/// </summary>
		protected void FireAutoRegistrationFinished()
		{
			var combined = AutoRegistrationFinished;
			if (combined != null)
			{
				combined(this);
			}
		}

		/// <summary>
		/// Gives the index of the specified WorkflowItem.
		/// </summary>
		/// <param name="item">WorkflowItem you want to know its index.</param>
		/// <returns>the index of the WorkflowItem instance.</returns>
		protected int IndexOfWorkflowItem(WorkflowItem item)
		{
			var value = m_workflowItems.IndexOf(item);
			GC.KeepAlive(this);
			return value;
		}

		#region Handlers for BNext(), BCancel()(See generated methods of AbstractUserInterface)
		private void NextClicked(AbstractUserInterface sender)
		{
			GotoNextWorkflowItem(Reason.NextClickedByUser);
		}

		private void RestartClicked(AbstractUserInterface sender)
		{
			// A restart always discards the resource pool and then runs the full start sequence
			// again.
			Cleanup(false);
			Start();
		}

		private void CancelClicked(AbstractUserInterface sender)
		{
			// Background commands are aborted before the transition, so that no queued job can
			// advance the workflow afterwards.
			ResourcePool.ThreadControl.Abort();
			var index = m_currentItemIndex;
			// In the null and terminal states Cancel does nothing, because only regular items
			// define a CancelIndex.
			if (index >= 0)
			{
				var index_ = index;
				var currentItem_ = this.GetWorkflowItemByIndex(index_);
				SetWorkflowItemIndex(currentItem_.CancelIndex, Reason.CancelClickedByUser);
			}
			GC.KeepAlive(this);
		}
		#endregion
#endregion

#region IMPLEMENTATION = PRIVATE
		/// <summary>
		/// The user interface the task is working with.
		/// </summary>
		private AbstractUserInterface m_ui;

		/// <summary>
		/// The description of this registration task.
		/// </summary>
		private RegistrationTaskDesc m_desc;

		/// <summary>
		/// The list containing all workflow items. The active one is one of
		/// this list, else null.
		/// </summary>
		List<WorkflowItem> m_workflowItems;

		/// <summary>
		/// A list storing of the previous draw mode.
		/// </summary>
		Dictionary<WeakReference<AxSO_3DVControl>, short> m_previousDrawModes;

		/// <summary>
		/// IDs of pre-processing jobs performed in the background.
		/// </summary>
		protected List<int> m_PreprocessingIds;
		/// <summary>Stores the index of the current workflow item.</summary>
		private int m_currentItemIndex;

		private CompletedState m_completedState;
		private CancelState m_cancelState;
		private ErrorState m_errorState;
		protected MVRCompositeProgress m_compositeProgress;
		
		/// <summary>Stores the reason for the current workflow item.</summary>
		Reason m_reason;
		
		WorkflowItem GetWorkflowItemByIndex(int index)
		{
			// Callers must keep the index in range. A negative value below -1 returns a
			// terminal-state object, and -1 returns null.
			System.Diagnostics.Debug.Assert(index >= -4 && index < m_workflowItems.Count);

			if ( index >=0 )
			{
				var value = m_workflowItems[index];
				GC.KeepAlive(this);
				return value;
			}

			if ( index == RegistrationTask.CompletedStateIndex )
			{ 
				GC.KeepAlive(this);
				return m_completedState;
			}
			if ( index == RegistrationTask.CancelStateIndex )
			{
				GC.KeepAlive(this);
				return m_cancelState;
			}
			if ( index == RegistrationTask.ErrorStateIndex )
			{
				GC.KeepAlive(this);
				return m_errorState;
			}
			return null;
		}
		#region Cascades a 'EnterWorkflowItem' & 'LeaveWorkflowItem' event
		private void FireEnterWorkflowItem(WorkflowItem item)
		{
			var combined = EnterWorkflowItem;
			if (combined != null)
			{
				combined(this, item);
			}
		}

		private void FireLeaveWorkflowItem(WorkflowItem item)
		{
			var combined = LeaveWorkflowItem;
			if (combined != null)
			{
				combined(this, item);
			}
		}
		#endregion


		#region Cascades a 'TaskCompleted' event
		private void FireTaskCompleted()
		{
			var summary = BuildSummary();
			var combined = TaskCompleted;
			if (combined != null)
			{
				combined(this, summary);
			}
		}
		#endregion


		#region Cascades a 'ErrorOccured' event
		private void FireErrorOccured()
		{
			var desc = m_errorState.CurrentDescription;
			var combined = ErrorOccured;
			if (combined != null)
			{
				combined(this, desc);
			}
			GC.KeepAlive(this);
		}
		#endregion


		#region Cascades a 'TaskCanceled' event
		private void FireTaskCanceled()
		{
			var combined = TaskCanceled;
			if (combined != null)
			{
				combined(this);
			}
		}
		#endregion

		void GotoNextWorkflowItem(Reason r)
		{
			int index = m_currentItemIndex;
			// Next is ignored outside regular items, for example after completion or cancel.
			if (index >= 0)
			{
				{
					int index_ = index;
					WorkflowItem currentItem_ = GetWorkflowItemByIndex(index_);
					SetWorkflowItemIndex(currentItem_.NextIndex, r);
				}
			}
			GC.KeepAlive(this);
		}

		void GotoNextWorkflowItem()
		{
			GotoNextWorkflowItem(Reason.Unknown);
		}
		/// <summary>
		/// Sets the current WorkflowItem to the state "Error". Call this to indicate, an error occurred while doing this workflow item.
		/// </summary>
		/// <param name="errorDesc"></param>
		void GotoErrorState(ErrorState.Description errorDesc)
		{
			m_errorState.CurrentDescription = errorDesc;
			SetWorkflowItemIndex(RegistrationTask.ErrorStateIndex, Reason.Unknown);
			GC.KeepAlive(this);
		}

		void GotoCompletedState()
		{
			SetWorkflowItemIndex(RegistrationTask.CompletedStateIndex, Reason.Unknown);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Go to the specified WorkflowItem index either Completed/Cancel or a regular workflow index.
		/// </summary>
		/// <param name="index">destination index. see: GetWorkflowItemByIndex(int)</param>
		/// <param name="r">transistion reason</param>
		void SetWorkflowItemIndex(int index, Reason r)
		{
			// The target must lie in [LowestValidStateIndex, Count): -4 is the error state, -3
			// cancel, -2 completed, -1 null, and 0 or more a regular item. Setting the index that
			// is already current changes nothing except clearing the reason and refreshing the
			// buttons below.
			Debug.Assert(index >= -4 && index < m_workflowItems.Count);

			int oldIndex = m_currentItemIndex;

			if (index != oldIndex)
			{
				m_reason = r;

				// Once the workflow is in the cancel state, every transition is dropped unless it
				// comes from Start() or from a cleanup. This keeps queued asynchronous transitions
				// from background jobs from reviving a canceled run.
				if ((oldIndex == RegistrationTask.CancelStateIndex) && (r != Reason.Starting) && (r != Reason.CleaningUp))
				{
					ManagedGlobals.logger.Debug("SetWorkflowItemIndex() ignored because the workflow has been canceled. Call Start() to restart the workflow.");
				}
				else
				{
					#region Leave current work-flow item
					// The null state has no item, so nothing is left when leaving it. For the
					// completed, cancel and error states Leave() is still called, but the
					// LeaveWorkflowItem event is raised only for regular items.
					if (GetWorkflowItemByIndex(oldIndex) != null)
					{
						oldIndex = m_currentItemIndex;
						if ( oldIndex >= 0 )
						{

							int oldIndex_ = oldIndex;
							WorkflowItem oldItem_ = GetWorkflowItemByIndex(oldIndex_);
							LeaveWorkflowItem?.Invoke(this, oldItem_);
						}
						int  oldIndex__ = m_currentItemIndex;
						GetWorkflowItemByIndex(oldIndex__).Leave();
					}
					#endregion

					#region Enter new work-flow item, handle values from last item
					// The new index is stored before the draw modes are restored and before
					// Enter() runs, so handlers and CurrentItem already see the new item.
					m_currentItemIndex = index;

					// The draw modes saved by the previous item are restored before the new item
					// may change them again. Otherwise the saved values would be the previous
					// item's preferred mode rather than the user's own.
					if (m_previousDrawModes != null)
					{
						RestoreDrawModes();
						m_previousDrawModes = null;
					}

					ResetPickMode();


					// The target is null only for the null state. In that case the status is
					// cleared and busy is reset rather than entering an item.
					if (GetWorkflowItemByIndex(m_currentItemIndex) != null)
					{
						m_ui.ShowStatus(GetWorkflowItemByIndex(m_currentItemIndex).InformationMsgType(), GetWorkflowItemByIndex(m_currentItemIndex).Information());
						var item = GetWorkflowItemByIndex(m_currentItemIndex) as AutoProceedWorkflowItem;
						// The progress bar is hidden on every transition unless the target is an
						// AutoProceedWorkflowItem that asks to keep it.
						if(item == null || item.ResetProgressbar)
						{
							m_ui.ShowProgressBar = false;
							
						}
						GetWorkflowItemByIndex(m_currentItemIndex).Enter();

						// A negative PreferredDrawMode means the item leaves the view draw modes
						// untouched.
						if (GetWorkflowItemByIndex(m_currentItemIndex).PreferredDrawMode >= 0)
							m_previousDrawModes = ChangeDrawModes(GetWorkflowItemByIndex(m_currentItemIndex).PreferredDrawMode);

						
						// EnterWorkflowItem is raised only for regular items. The terminal states
						// raise their own events instead: TaskCompleted, TaskCanceled or
						// ErrorOccured.
						if (m_currentItemIndex >= 0)
						{
							int m_currentItemIndex_ = m_currentItemIndex;
							var currentItem_ = GetWorkflowItemByIndex(m_currentItemIndex_);
							EnterWorkflowItem?.Invoke(this, currentItem_);
						}
					#endregion

						// These events are raised after Enter(), so handlers see the terminal
						// state already entered. TaskCompleted first builds a summary under the
						// resource table lock.
						if (m_currentItemIndex == RegistrationTask.CompletedStateIndex)
						{
							FireTaskCompleted();
						}
						else if (m_currentItemIndex == RegistrationTask.CancelStateIndex)
						{
							TaskCanceled?.Invoke(this);
						}
						else if (m_currentItemIndex == RegistrationTask.ErrorStateIndex)
						{
							FireErrorOccured();
						}

						if (GetWorkflowItemByIndex(m_currentItemIndex).BusyStatusHint != WorkflowItem.BusyStatusHintEnum.Unknown)
						{
							m_ui.IsBusy = GetWorkflowItemByIndex(m_currentItemIndex).BusyStatusHint == WorkflowItem.BusyStatusHintEnum.IsBusy;
						}
					}else{
						m_ui.ShowStatus(AbstractUserInterface.MessageType.Hint, "");
						m_ui.IsBusy = false;
					}
				}
			}
			// The reason is reset even when the transition was ignored or made no change.
			// ReasonForTransition is therefore Unknown outside a transition.
			m_reason = Reason.Unknown;
			// The buttons are refreshed on every call, including ignored transitions.
			UpdateButtonState();
		}

		/// <summary>
		/// Go to the specified workflow index (either Completed/Cancel or a normal workflow item).
		/// </summary>
		/// <param name="index">destination index</param>
		void SetWorkflowItemIndex(int index)
		{
			SetWorkflowItemIndex(index, Reason.Unknown);
		}
		/// <summary>
		/// Disable the NextBtn, when the state is Completed/Error/Cancel.
		/// Enable the CancelBtn all states except for the Null-state.
		/// </summary>
		void UpdateButtonState()
		{
			int index = m_currentItemIndex;
			if (index == RegistrationTask.NullStateIndex)
			{
				#region State = Null, All Btns disabled

				m_ui.NextBtnEnabled = false;
				m_ui.CancelBtnEnabled = false;
				#endregion
			}
			else
			{
				#region State = Not Null, NextBtn depends, CancelBtn always enabled
				{
					int index_ = index;
					// In the completed, cancel and error states, Next is enabled only if that
					// state object allows skipping.
					m_ui.NextBtnEnabled = GetWorkflowItemByIndex(index_).UserCanSkipMe;
			  	}
				m_ui.CancelBtnEnabled = true;
				#endregion
			}
			GC.KeepAlive(this);
		}

		void ResetPickMode()
		{
			int i = 0;
			if ((i) < (m_ui.ViewControls.Count))
			{
				do{
					// Slots in the view control collection may be null, and these are skipped.
					if ((m_ui.ViewControls[i]) != null)
					{
						m_ui.ViewControls[i].SetPickMode((short)((SO_3DVCONTROLLib.enumPickModes.fePick3D)));
					}

					i = i + 1;
				}
				
				while ((i) < (m_ui.ViewControls.Count));
			}

			GC.KeepAlive(this);
		}
		
		void InitializeUserInterface()
		{
			if (!m_desc.KeepCurrentProgress)
			{
				m_ui.ShowProgressBar = false;
				m_ui.Progress = 0;
			}
			m_ui.IsBusy = false;
			GC.KeepAlive(this);
		}

		void SetShowProgressBarWrapper(bool b)
		{
			m_ui.ShowProgressBar = b;
			GC.KeepAlive(this);
		}

		void SetProgressWrapper(int p)
		{
			m_ui.Progress = p;
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Change the 3DV draw mode. The display boolean will not be affected.
		/// </summary>
		/// <param name="drawMode">new draw mode</param>
		/// <returns>previous draw mode</returns>
		Dictionary<WeakReference<AxSO_3DVControl>, short> ChangeDrawModes(short drawMode)
		{
			// A fresh dictionary is built on every call. The caller stores it and it is cleared
			// after restoring.
			Dictionary<WeakReference<AxSO_3DVControl>, short> previousDrawModes = new Dictionary<WeakReference<AxSO_3DVControl>, short>();

			for (int viewIndex = 0; viewIndex < ViewControls.Count; ++viewIndex)
			{
				AxSO_3DVControl view = ViewControls[viewIndex];
				if (view != null)
				{
					// Weak references keep the saved modes from holding disposed view controls
					// alive. A view that has since been collected is skipped on restore.
					previousDrawModes[new WeakReference<AxSO_3DVControl>(view)] = view.DrawMode;
					view.DrawMode = drawMode;
				}
			}
			GC.KeepAlive(this);
			return previousDrawModes;
		}

		void RestoreDrawModes()
		{
			var dictionary = m_previousDrawModes;
			AxSO_3DVControl view = null;
			if (dictionary != null)
			{
				foreach (var pair in dictionary)
				{
					view = null;
					if (!pair.Key.TryGetTarget(out view))
						continue;
					var drawMode = pair.Value;
					view.DrawMode = drawMode;
				}
				GC.KeepAlive(this);
			}
		}
		#endregion

		/// <summary>
		/// Holds the pointer to the SO_Registration scene.
		/// </summary>
		static unsafe IScene* s_scene = null;

		/// <summary>
		/// Use this lock-object to lock the scene while modifying it.
		/// </summary>
		static object s_sceneLockObject = null;
	};
}
