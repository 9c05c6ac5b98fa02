/*
 * Runs automatic registration of a task's objects to its master object on a background thread
 * while the workflow item is active. Enter fills an AutoRegistrationInfo from the task description
 * and lets PrepareRegistrationInfo adjust it. It then attaches private callbacks and starts
 * RunAutoRegistration, which talks back only through BeginInvoke on the UI dispatcher. Those
 * callbacks re-raise the results as this item's events and, when the run finishes, move the
 * workflow on. Leave stops the worker by setting m_aboutToCancel, signalling cancel and joining
 * the thread, after which any callbacks still queued do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Threading;
//--------------------------------------------------------------------
using SO.Logging;
using SO_Registration;

namespace MultiViewRegistration
{
	public abstract class AutoRegistrationWorkflowItem : AutoProceedWorkflowItem
	{
		/// <summary>
		/// The scene pointer is kept and handed to each run; desc supplies the objects and the
		/// master index.
		/// </summary>
		public unsafe AutoRegistrationWorkflowItem(int nextIndex, IScene* scene,
			RegistrationTaskDesc desc, RegistrationTask owner)
			: base(nextIndex, owner)
		{
			m_scene = scene;
			m_regInfo = new AutoRegistrationInfo();
			m_autoRegThread = null;
			m_aboutToCancel = false;
			m_hasCompleted = false;
			m_taskDesc = desc;
		}

		/// <summary>
		/// Hands the objects of the task to a worker thread that registers each of them to the
		/// master object; the results come back as events on the UI thread.
		/// </summary>
		public override unsafe void Enter()
		{
			base.Enter();
			// Both flags are cleared so that a re-entered item handles the callbacks of the new
			// run again.
			m_aboutToCancel = false;
			m_hasCompleted = false;
			// Reset comes first so that no data or callbacks from a previous run remain.
			m_regInfo.Reset();
			m_regInfo.Scene = m_scene;
			m_regInfo.SceneLockObject = RegistrationTask.SceneLockObject;
			m_regInfo.RegType = m_taskDesc.GetRegistrationType();
			m_regInfo.DispObject = UserInterface.UiThreadDispatcher;
			for (int i = 0; i < m_taskDesc.GetNumberOfRegistrationObjects(); i++)
			{
				RegistrationObjectDesc desc = m_taskDesc.GetRegistrationObject(i);
				// The bounding box is left null; the object whose index equals the description's
				// master index becomes master.
				m_regInfo.AddObject(desc.ObjectName, i == m_taskDesc.GetMasterObjectIndex(), desc.AutoRegICPSearchRadFac, null);
			}
			// Runs after the objects are added and before the callbacks are attached, so a
			// subclass can replace MasterIndex and the other settings made above.
			PrepareRegistrationInfo(m_regInfo);
			m_regInfo.ThreadSucceeded = OnThreadSucceeded;
			m_regInfo.ThreadFailed = OnThreadFailed;
			m_regInfo.ThreadCanceled = OnThreadCanceled;
			m_regInfo.ObjectRegistered = OnObjectRegistered;
			m_regInfo.ScanICPed = OnScanICPed;
			m_regInfo.VestScanICPed = OnVestScanICPed;
			m_regInfo.AsyncUpdateProgress = OnAsyncProgressChanged;
			UserInterface.ShowProgressBar = true;
			// A background thread does not keep the process alive when it exits.
			m_autoRegThread = new Thread(RunAutoRegistration) { IsBackground = true, Name = "MVR auto registration" };
			m_autoRegThread.Start(m_regInfo);
		}

		/// <summary>
		/// The worker: registers every object to the master in the registration engine's scene
		/// and moves it there in the PagodaResourceTable.
		/// </summary>
		private static unsafe void RunAutoRegistration(object param)
		{
			AutoRegistrationInfo info = (AutoRegistrationInfo)param;
			Dispatcher ui = info.DispObject;
			try
			{
				// n is read once. A cancel is only noticed between objects, so the object being
				// registered is finished first.
				int n = info.NumberOfRegObjects;
				for (int i = 0; i < n; i++)
				{
					if (info.WasCanceled)
					{
						ui.BeginInvoke(DispatcherPriority.Normal, info.ThreadCanceled);
						return;
					}
					string name = info.get_RegObjectName(i);
					Matrix4f rbt = new Matrix4f();
					rbt.SetIdentity();
					// The master keeps the identity and succeeded stays true. It is neither passed
					// to the engine nor reported through ObjectRegistered, though its
					// PagodaResourceTable entry is still updated.
					bool succeeded = true;
					if (i != info.MasterIndex)
					{
						float[] trafo = new float[16];
						// The scene holds the objects in the order they were added (the workflow adds
						// them in parallel), so each is found there by its name.
						List<RegistrationObjectDesc> inScene = ResourcePool.Instance().m_sceneObjects;
						string masterName = info.get_RegObjectName(info.MasterIndex);
						lock (info.SceneLockObject)
							succeeded = Engine.SO_Reg_AutoRegister(info.Scene, inScene.FindIndex(o => o.ObjectName == masterName), inScene.FindIndex(o => o.ObjectName == name), info.get_RegObjectSearchRadFac(i), trafo) >= 0;
						rbt = new Matrix4f(trafo);
					}
					MTMonitor.Enter(PagodaResourceTable.LockObject(), "MultiViewRegistration::AutoRegistrationWorkflowItem::RunAutoRegistration");
					try
					{
						PagodaResourceTable.ObjectInfo objInfo = PagodaResourceTable.Instance().NeedObjectInfo(name);
						// the scene holds the objects where they were measured, the engine and the
						// views hold them moved by their centre trafos: the motion between the two,
						// centred
						PagodaResourceTable.ObjectInfo masterInfo = PagodaResourceTable.Instance().NeedObjectInfo(info.get_RegObjectName(info.MasterIndex));
						// For the master itself, objInfo and masterInfo are the same entry, so rbt
						// becomes CenterTrafo times identity times the inverse of CenterTrafo,
						// which is the identity.
						rbt = Matrix4f.Multiply(Matrix4f.Multiply(masterInfo.CenterTrafo, rbt), objInfo.CenterTrafo.Inverse());
						// A failed object is not moved but is flagged: HasRegFailed is set and
						// every trafo validity flag is cleared. The extra-jaw trafo counts as
						// valid only for a vest scan.
						if (succeeded)
							objInfo.TransformObject(rbt);
						objInfo.HasRegFailed = !succeeded;
						objInfo.IsRoughTrafoValid = succeeded;
						objInfo.IsFineTrafoValid = succeeded;
						objInfo.IsExtraJawTrafoValid = succeeded && info.IsVestScan;
					}
					finally
					{
						Monitor.Exit(PagodaResourceTable.LockObject());
					}
					if (i != info.MasterIndex)
						ui.BeginInvoke(DispatcherPriority.Normal, info.ObjectRegistered, name, succeeded, rbt);
					// Reports whole percentages after each object, using integer division; for n =
					// 3 this gives 33, 66 and 100.
					info.AsyncUpdateProgress((i + 1) * 100 / n);
				}
				// Also reached when n is 0, so an empty run succeeds at once.
				ui.BeginInvoke(DispatcherPriority.Normal, info.ThreadSucceeded);
			}
			catch (Exception e)
			{
				// Any exception, whether from the engine, an index out of range or the table, ends
				// the run with ThreadFailed after it is logged.
				ManagedGlobals.logger.Error("Auto registration failed: {0}", e);
				ui.BeginInvoke(DispatcherPriority.Normal, info.ThreadFailed);
			}
		}

		public RegistrationTaskDesc TaskDesc
		{
			get { return m_taskDesc; }
			set { m_taskDesc = value; }
		}

		public bool HasCompleted
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_hasCompleted; }
		}

		/// <summary>
		/// m_aboutToCancel is set before the join so that callbacks already queued on the
		/// dispatcher are dropped when they run. The join blocks the caller until the worker
		/// returns; the worker posts to the UI thread only with BeginInvoke, which does not wait
		/// for it.
		/// </summary>
		public override void Leave()
		{
			UserInterface.ShowProgressBar = false;
			m_aboutToCancel = true;
			if (m_autoRegThread.IsAlive) {
				m_regInfo.AsyncCancel();
				m_autoRegThread.Join();
			}
			base.Leave();
		}

		public delegate void NotifyEvent(AutoRegistrationWorkflowItem sender);

		/// <summary>
		/// The add and remove accessors swap the delegate under lock(this); the other three events
		/// use the same pattern.
		/// </summary>
		public event NotifyEvent AutoRegistrationCompleted
		{
			add
			{
				lock (this)
				{
					m_autoRegistrationCompleted = (NotifyEvent)Delegate.Combine(m_autoRegistrationCompleted, value);
				}
				GC.KeepAlive(this);
			}
			remove
			{
				lock (this)
				{
					m_autoRegistrationCompleted = (NotifyEvent)Delegate.Remove(m_autoRegistrationCompleted, value);
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The field is copied into a local first, so a handler removed on another thread between
		/// the null test and the call cannot leave a null to be called.
		/// </summary>
		protected void raise_AutoRegistrationCompleted(AutoRegistrationWorkflowItem value0)
		{
			NotifyEvent ev = m_autoRegistrationCompleted;
			if (ev != null)
			{
				ev(value0);
			}
		}

		public delegate void ObjectRegisteredEvent(AutoRegistrationWorkflowItem sender, 
			string objName, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt);

		public event ObjectRegisteredEvent ObjectRegistered
		{
			add
			{
				lock (this)
				{
					m_objectRegistered = (ObjectRegisteredEvent)Delegate.Combine(m_objectRegistered, value);
				}
				GC.KeepAlive(this);
			}
			remove
			{
				lock (this)
				{
					m_objectRegistered = (ObjectRegisteredEvent)Delegate.Remove(m_objectRegistered, value);
				}
				GC.KeepAlive(this);
			}
		}

		protected void raise_ObjectRegistered(AutoRegistrationWorkflowItem value0, 
			string value1, [MarshalAs(UnmanagedType.U1)] bool value2, Matrix4f value3)
		{
			ObjectRegisteredEvent ev = m_objectRegistered;
			if (ev != null)
			{
				ev(value0, value1, value2, value3);
			}
		}

		public delegate void ScanICPedEvent(AutoRegistrationWorkflowItem sender,
			string objName, int scanIndex, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt);

		public event ScanICPedEvent ScanICPed
		{
			add
			{
				lock (this)
				{
					m_scanICPed = (ScanICPedEvent)Delegate.Combine(m_scanICPed, value);
				}
				GC.KeepAlive(this);
			}
			remove
			{
				lock (this)
				{
					m_scanICPed = (ScanICPedEvent)Delegate.Remove(m_scanICPed, value);
				}
				GC.KeepAlive(this);
			}
		}

		protected void raise_ScanICPed(AutoRegistrationWorkflowItem value0,
			string value1, int value2, [MarshalAs(UnmanagedType.U1)] bool value3, Matrix4f value4)
		{
			ScanICPedEvent ev = m_scanICPed;
			if (ev != null)
			{
				ev(value0, value1, value2, value3, value4);
			}
		}

		public event ScanICPedEvent VestScanICPed
		{
			add
			{
				lock (this)
				{
					m_vestScanICPed = (ScanICPedEvent)Delegate.Combine(m_vestScanICPed, value);
				}
				GC.KeepAlive(this);
			}
			remove
			{
				lock (this)
				{
					m_vestScanICPed = (ScanICPedEvent)Delegate.Remove(m_vestScanICPed, value);
				}
				GC.KeepAlive(this);
			}
		}

		protected void raise_VestScanICPed(AutoRegistrationWorkflowItem value0,
			string value1, int value2, [MarshalAs(UnmanagedType.U1)] bool value3, Matrix4f value4)
		{
			ScanICPedEvent ev = m_vestScanICPed;
			if (ev != null)
			{
				ev(value0, value1, value2, value3, value4);
			}
		}

		/// <summary>
		/// VestScanAutoRegWorkflowItem overrides this to report ReadyForUserInput instead.
		/// </summary>
		public override WorkflowItem.BusyStatusHintEnum BusyStatusHint
		{
			get
			{
				return WorkflowItem.BusyStatusHintEnum.IsBusy;
			}
		}

		/// <summary>
		/// Enter calls this after the objects are added and before the callbacks are attached; the
		/// default changes nothing.
		/// </summary>
		protected virtual void PrepareRegistrationInfo(AutoRegistrationInfo regInfo)
		{
		}

		/// <summary>
		/// Runs on the UI thread through the dispatcher and is ignored once Leave has started.
		/// Otherwise it requests the move to NextIndex, marks the item completed and raises
		/// AutoRegistrationCompleted.
		/// </summary>
		private void OnThreadSucceeded()
		{
			if (!m_aboutToCancel)
			{
				Owner.AsyncGotoWorkflowItem(NextIndex, RegistrationTask.Reason.TriggeredByWorkflowItem);
				m_hasCompleted = true;

				NotifyEvent ev = m_autoRegistrationCompleted;
				if (ev != null)
				{
					ev(this);
				}
			}
		}

		/// <summary>
		/// A failed run is handled exactly like a successful one, so the workflow still moves on.
		/// </summary>
		private void OnThreadFailed()
		{
			OnThreadSucceeded();
		}

		/// <summary>
		/// Nothing is done here: a cancel is started by Leave, which also hides the progress bar.
		/// </summary>
		private void OnThreadCanceled()
		{
		}

		/// <summary>
		/// Forwards to the ObjectRegistered event unless Leave has started; the scan and vest-scan
		/// forwarders below work the same way.
		/// </summary>
		private void OnObjectRegistered(string objName, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt)
		{
			if (!m_aboutToCancel)
			{
				ObjectRegisteredEvent ev = m_objectRegistered;
				if (ev != null)
				{
					ev(this, objName, succeeded, rbt);
				}
			}
		}

		private void OnScanICPed(string objName, int scanIndex, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt)
		{
			if (!m_aboutToCancel)
			{
				ScanICPedEvent ev = m_scanICPed;
				if (ev != null)
				{
					ev(this, objName, scanIndex, succeeded, rbt);
				}
			}
		}

		private void OnVestScanICPed(string objName, int scanIndex, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt)
		{
			if (!m_aboutToCancel)
			{
				ScanICPedEvent ev = m_vestScanICPed;
				if (ev != null)
				{
					ev(this, objName, scanIndex, succeeded, rbt);
				}
			}
		}

		/// <summary>
		/// Called on the worker thread; the value is passed to the UI thread, where
		/// OnProgressChanged hands it to raise_ProgressChanged.
		/// </summary>
		private void OnAsyncProgressChanged(int p)
		{
			Owner.UserInterface.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<int>(OnProgressChanged), p);
			GC.KeepAlive(this);
		}

		private void OnProgressChanged(int p)
		{
			raise_ProgressChanged(this, p);
		}

		private unsafe IScene* m_scene;
		private AutoRegistrationInfo m_regInfo;
		/// <summary>
		/// Started by Enter and joined by Leave.
		/// </summary>
		private Thread m_autoRegThread;
		/// <summary>
		/// Set by Leave so that callbacks already queued by the worker are ignored.
		/// </summary>
		private bool m_aboutToCancel;
		private bool m_hasCompleted;

		private RegistrationTaskDesc m_taskDesc;
		private NotifyEvent m_autoRegistrationCompleted;
		private ObjectRegisteredEvent m_objectRegistered;
		private ScanICPedEvent m_scanICPed;
		private ScanICPedEvent m_vestScanICPed;
	}
}
