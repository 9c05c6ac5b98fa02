/*
 * Carries one auto-registration run's settings and callbacks from the workflow item on the UI
 * thread to its worker thread. The objects are held in three parallel lists: names, ICP search
 * radius factors and bounding boxes. AddObject grows all three together, so one index reads all
 * three. Reset returns every setting to its empty state and clears the callbacks and the cancel
 * signal, so one instance can be refilled for each run. AsyncCancel and WasCanceled share a
 * ManualResetEventSlim through which the UI thread asks the worker to stop.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Threading;
//--------------------------------------------------------------------
using SO.Logging;
using SO_Registration;

namespace MultiViewRegistration
{
	public class AutoRegistrationInfo
	{
		public unsafe AutoRegistrationInfo()
		{
			Reset();
		}

		/// <summary>
		/// A raw pointer into the registration engine's scene; the worker locks SceneLockObject
		/// around the engine call that uses it.
		/// </summary>
		public unsafe IScene* Scene
		{
			get { return m_scene; }
			set { m_scene = value; }
		}

		public Object SceneLockObject
		{
			get { return m_sceneLockObject; }
			set { m_sceneLockObject = value; }
		}

		public MVRRegistrationType RegType
		{
			get { return m_regType; }
			set { m_regType = value; }
		}

		public int MasterIndex
		{
			get { return m_masterIndex; }
			set { m_masterIndex = value; }
		}

		/// <summary>
		/// The index must lie between 0 and NumberOfRegObjects - 1, or the list throws; the same
		/// holds for the search radius factor and the bounding box.
		/// </summary>
		public string get_RegObjectName(int index)
		{
			string retval = m_objects[index];
			GC.KeepAlive(this);
			return retval;
		}

		public float get_RegObjectSearchRadFac(int index)
		{
			float retval = m_searchRadFacs[index];
			GC.KeepAlive(this);
			return retval;
		}

		public float ExtraJawICPSearchRadFac
		{
			get { return m_extraJawICPSearchRadFac; }
			set { m_extraJawICPSearchRadFac = value; }
		}

		/// <summary>
		/// IndexerName gives the indexer the name RegObjectBBox for other .NET languages. Entries
		/// added by AutoRegistrationWorkflowItem.Enter are null.
		/// </summary>
		[IndexerName("RegObjectBBox")]
		public BoundingBox this[int index]
		{
			get
			{
				BoundingBox retval = m_boundingBoxes[index];
				GC.KeepAlive(this);
				return retval;
			}
		}

		public int NumberOfRegObjects
		{
			get
			{
				int retval = m_objects.Count;
				GC.KeepAlive(this);
				return retval;
			}
		}

		public int LJIndex
		{
			get { return m_ljIndex; }
			set { m_ljIndex = value; }
		}

		public int UJIndex
		{
			get { return m_ujIndex; }
			set { m_ujIndex = value; }
		}

		/// <summary>
		/// True only when both jaw indices are set; Reset makes both -1, so an instance is not a
		/// vest scan until both are assigned.
		/// </summary>
		public bool IsVestScan
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_ljIndex > -1 && m_ujIndex > -1; }
		}

		public bool DoUKOKMatching
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_doUKOKMatching; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_doUKOKMatching = value; }
		}

		/// <summary>
		/// A master flag moves MasterIndex to the new object's index, so if several objects are
		/// flagged the last one wins; adding A, B as master, then C gives MasterIndex 1.
		/// </summary>
		public void AddObject(string name, [MarshalAs(UnmanagedType.U1)] bool master, float searchRadFac, BoundingBox bb)
		{
			m_objects.Add(name);
			m_searchRadFacs.Add(searchRadFac);
			m_boundingBoxes.Add(bb);
			if (master) m_masterIndex = m_objects.Count - 1;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Resetting the cancel event matters: a run canceled earlier would otherwise make the next
		/// run stop before its first object.
		/// </summary>
		public unsafe void Reset()
		{
			m_masterIndex = -1;
			m_extraJawICPSearchRadFac = 0.0f;
			m_ljIndex = -1;
			m_ujIndex = -1;
			m_doUKOKMatching = false;

			m_scene = null;
			m_sceneLockObject = null;

			m_regType = MVRRegistrationType.RegType_Undefined;

			m_dispObject = null;
			ThreadSucceeded = null;
			ThreadFailed = null;
			ThreadCanceled = null;
			ObjectRegistered = null;
			ScanICPed = null;
			VestScanICPed = null;

			m_objects.Clear();
			m_searchRadFacs.Clear();
			m_boundingBoxes.Clear();

			m_cancelEvent.Reset();
			GC.KeepAlive(this);
		}

		public bool WasCanceled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Wait(0) reads the signal without blocking; it stays true until Reset.
				bool retval = m_cancelEvent.Wait(0);
				GC.KeepAlive(this);
				return retval;
			}
		}

		/// <summary>
		/// Can be called from any thread; the worker sees it at its next WasCanceled check.
		/// </summary>
		public void AsyncCancel()
		{
			m_cancelEvent.Set();
			GC.KeepAlive(this);
		}

		//--------------------------------------------------------------------

		public Dispatcher DispObject
		{
			get { return m_dispObject; }
			set { m_dispObject = value; }
		}

		public ThreadFinishedDelegate ThreadSucceeded
		{
			get { return m_threadSucceeded; }
			set { m_threadSucceeded = value; }
		}

		public ThreadFinishedDelegate ThreadFailed
		{
			get { return m_threadFailed; }
			set { m_threadFailed = value; }
		}

		public ThreadFinishedDelegate ThreadCanceled
		{
			get { return m_threadCanceled; }
			set { m_threadCanceled = value; }
		}

		/// <summary>
		/// The worker calls this directly on its own thread, passing a percentage.
		/// </summary>
		public Action<int> AsyncUpdateProgress
		{
			get { return m_asyncUpdateProgress; }
			set { m_asyncUpdateProgress = value; }
		}

		public ObjectRegisteredDelegate ObjectRegistered
		{
			get { return m_objectRegistered; }
			set { m_objectRegistered = value; }
		}

		public ScanICPedDelegate ScanICPed
		{
			get { return m_scanICPed; }
			set { m_scanICPed = value; }
		}

		public ScanICPedDelegate VestScanICPed
		{
			get { return m_vestScanICPed; }
			set { m_vestScanICPed = value; }
		}

		private List<string> m_objects = new List<string>();
		private List<float> m_searchRadFacs = new List<float>();
		private List<BoundingBox> m_boundingBoxes = new List<BoundingBox>();
		private ManualResetEventSlim m_cancelEvent = new ManualResetEventSlim(false);

			// ---------------------------------------------------
			// Configuration Data
			// ---------------------------------------------------

		private unsafe IScene* m_scene;
		private Object m_sceneLockObject;
		private MVRRegistrationType m_regType;
		private int m_masterIndex;
		private float m_extraJawICPSearchRadFac;
		private int m_ljIndex, m_ujIndex;
		private bool m_doUKOKMatching;

			// ---------------------------------------------------
			// Callback Data
			// ---------------------------------------------------

		private Dispatcher m_dispObject;
		private ThreadFinishedDelegate m_threadSucceeded = null;
		private ThreadFinishedDelegate m_threadFailed = null;
		private ThreadFinishedDelegate m_threadCanceled = null;
		private Action<int> m_asyncUpdateProgress = null;
		private ObjectRegisteredDelegate m_objectRegistered = null;
		private ScanICPedDelegate m_scanICPed = null;
		private ScanICPedDelegate m_vestScanICPed = null;

		//--------------------------------------------------------------------

		public delegate void ObjectRegisteredDelegate(string objName, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt);
		/// <summary>
		/// Used for both the per-scan and the vest-scan ICP callbacks.
		/// </summary>
		public delegate void ScanICPedDelegate(string objName, int scanIndex, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt);
		public delegate void ThreadFinishedDelegate();
	}
}
