/*
 * Sets up the task that registers an upper-jaw and a lower-jaw object onto a vest scan shown in
 * one 3D view. InitializePrimaryView fills the view control and the three viewer objects, which
 * the constructor leaves null, so GetViewerObject and the result handlers need it to have run
 * first. CreateWorkflow builds the chain of workflow items, with or without an automatic
 * registration step as StartWorkflowWithAutoReg decides. It also wires the items' events to the
 * virtual handlers here, which move and show the viewer objects as results arrive. Subclasses
 * supply object selection, manual registration and the multi-view registration item.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
//--------------------------------------------------------------------
using AxSO_3DVCONTROLLib;
using SO.Logging;
using SO_Registration;

namespace MultiViewRegistration
{
	public abstract class AbstractVestScanRegistrationTask : RegistrationTask
	{
		/// <summary>
		/// The order matches GetViewerObject(int) and the object order of
		/// VestScanRegistrationTaskDesc: 0 vest scan, 1 upper jaw, 2 lower jaw.
		/// </summary>
		public enum ViewerObjectIndex
		{
			VestScan,
			UJ,
			LJ
		}
		public abstract void SelectObject(ViewerObjectIndex index);
		public abstract void BeginManualRegistration();
		/// <summary>
		/// nextIndex is the position in the workflow list that the created item goes on to;
		/// CreateWorkflow passes the position of the selection item.
		/// </summary>
		protected abstract MultiViewRegistrationWorkflowItem CreateMultiViewRegWorkflowItem(int nextIndex,
			VestScanRegistrationTaskDesc desc);
		/// <summary>
		/// Its result chooses which of the two workflow layouts CreateWorkflow builds.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected abstract bool StartWorkflowWithAutoReg(VestScanRegistrationTaskDesc desc);

		public AbstractVestScanRegistrationTask(AbstractUserInterface ui, VestScanRegistrationTaskDesc desc)
			: base(ui, desc)
		{
			m_VestView = null;
			m_VestView_LJObject = null;
			m_VestView_UJObject = null;
			m_VestView_VestObject = null;
		}

		public ViewerObject VestView_LJObject
		{
			get { return m_VestView_LJObject; }
		}

		public ViewerObject VestView_UJObject
		{
			get { return m_VestView_UJObject; }
		}

		public ViewerObject VestView_VestObject
		{
			get { return m_VestView_VestObject; }
		}

		/// <summary>
		/// Compares with the vest scan, upper-jaw and lower-jaw names in that order, so if two
		/// names are equal the earlier object wins; an unknown name gives null.
		/// </summary>
		public override ViewerObject GetViewerObject(string name)
		{
			if (name == m_VestView_VestObject.ObjectName)
			{
				GC.KeepAlive(this);
				return m_VestView_VestObject;
			}
			if (name == m_VestView_UJObject.ObjectName)
			{
				GC.KeepAlive(this);
				return m_VestView_UJObject;
			}
			if (name == m_VestView_LJObject.ObjectName)
			{
				GC.KeepAlive(this);
				return m_VestView_LJObject;
			}

			return null;
		}

		/// <summary>
		/// Any index other than 0, 1 or 2 gives null.
		/// </summary>
		public override ViewerObject GetViewerObject(int index)
		{
			switch(index)
			{
				case 0: return m_VestView_VestObject;
				case 1: return m_VestView_UJObject;
				case 2: return m_VestView_LJObject;

				default:
				break;
			}

			return null;
		}

		public override AxSO_3DVControl PrimaryViewCtrl
		{
			get { return m_VestView; }
		}

		/// <summary>
		/// The int arguments are positions in dest, so they must follow the Add order. With auto
		/// registration, 0 preprocessing goes to 1 auto registration, which goes to 2 selection,
		/// which leads to 3 multi-view registration, whose next and cancel positions both return to
		/// 2. Without it, 0 preprocessing goes to 1 selection, which leads to 2 multi-view
		/// registration, which returns to 1.
		/// </summary>
		protected override unsafe void CreateWorkflow(List<WorkflowItem> dest)
		{
			var taskDesc = (VestScanRegistrationTaskDesc)Description;
			PreprocessingWorkflowItem pppItem = new PreprocessingWorkflowItem(1, this, m_PreprocessingIds);
			pppItem.OnFinishedPreprocessing += OnPreprocessingFinished;
			dest.Add(pppItem);

			if (StartWorkflowWithAutoReg(taskDesc))
			{
				VestScanAutoRegWorkflowItem autoRegItem = new VestScanAutoRegWorkflowItem(2, Scene, taskDesc, this);
				autoRegItem.ObjectRegistered += OnObjectRegistered;
				autoRegItem.ScanICPed += OnScanICPed;
				autoRegItem.VestScanICPed += OnVestScanICPed;
				autoRegItem.AutoRegistrationCompleted += OnAutoRegistrationCompleted;
				dest.Add(autoRegItem);

				MVRCompositeProgress compositeProgress;
				WorkflowItem selManWFItem;
				MultiViewRegistrationWorkflowItem mvrWFItem;
				int lastProgress;
				// startFrac is the share of the progress bar still empty: with KeepCurrentProgress
				// and the bar at 40, lastProgress becomes 40 and startFrac becomes 0.6.
				float startFrac = 1.0f;

				lastProgress = 0;
				if (taskDesc.KeepCurrentProgress)
				{
					lastProgress = UserInterface.Progress;
					startFrac = (float)(1.0 - (float)UserInterface.Progress / 100.0);
					pppItem.ResetProgressbar = false;
				}
				// The auto-registration item never resets the bar; the preprocessing item leaves
				// it alone only when KeepCurrentProgress is set.
				autoRegItem.ResetProgressbar = false;

				// The composite takes the progress of the preprocessing and auto-registration
				// items, starting from startFrac and lastProgress, and reports it through
				// AsyncSetProgress.
				compositeProgress = new MVRCompositeProgress(startFrac, lastProgress,
					new AutoProceedWorkflowItem[] { pppItem, autoRegItem });
				m_compositeProgress = compositeProgress;
				compositeProgress.ProgressChanged += this.AsyncSetProgress;

				selManWFItem = new SelectManualRegObjectsWorkflowItem(CompletedStateIndex, 3,
					taskDesc, this);
				((SelectManualRegObjectsWorkflowItem)selManWFItem).AboutToLeave += OnLeavingSelectionWorkflowItem;
				((SelectManualRegObjectsWorkflowItem)selManWFItem).SelectionChanged += OnSelectionChanged;
				dest.Add(selManWFItem);

				mvrWFItem = CreateMultiViewRegWorkflowItem(2, taskDesc);
				mvrWFItem.CancelIndex = 2; // selManItem
				dest.Add(mvrWFItem);
			}
			else
			{
				SelectManualRegObjectsWorkflowItem selManWFItem;
				WorkflowItem mvrWFItem;

				selManWFItem = new SelectManualRegObjectsWorkflowItem(CompletedStateIndex, 2,
					taskDesc, this);
				selManWFItem.AboutToLeave += OnLeavingSelectionWorkflowItem;
				selManWFItem.SelectionChanged += OnSelectionChanged;
				dest.Add(selManWFItem);

				mvrWFItem = CreateMultiViewRegWorkflowItem(1, taskDesc);
				mvrWFItem.CancelIndex = 1; // selManWFItem
				dest.Add(mvrWFItem);
			}

			GC.KeepAlive(this);
		}

		protected virtual void OnPreprocessingFinished(PreprocessingWorkflowItem sender)
		{
		}

		protected virtual void OnLeavingSelectionWorkflowItem(SelectManualRegObjectsWorkflowItem sender)
		{
		}

		protected virtual void OnAutoRegistrationCompleted(AutoRegistrationWorkflowItem sender)
		{
			ManagedGlobals.logger.Info("VestScanAutoReg completed.");
			GC.KeepAlive(this);
		}

		/// <summary>
		/// On success the object's scan trafos are reset and the whole object is then moved by rbt.
		/// Whether or not it succeeded, the object is made visible and its view refreshed, which is
		/// where the jaws hidden by InitializePrimaryView first appear.
		/// </summary>
		protected virtual void OnObjectRegistered(AutoRegistrationWorkflowItem sender,
			string objName, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt)
		{
			var viewerObj = GetViewerObject(objName);
			if (succeeded)
			{
				viewerObj.ResetScanTrafos();
				viewerObj.Transform(rbt);
			}

			viewerObj.Visible = true;
			viewerObj.Owner.PerformRefresh();

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Moves only the scan at scanIndex, and only on success; a failed ICP leaves that scan
		/// where it was.
		/// </summary>
		protected virtual void OnScanICPed(AutoRegistrationWorkflowItem sender,
			string objName, int scanIndex, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt)
		{
			var viewerObj = GetViewerObject(objName);
			if (succeeded)
			{
				viewerObj.TransformScan(scanIndex, rbt);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Works like OnScanICPed, for the results of the vest-scan event.
		/// </summary>
		protected virtual void OnVestScanICPed(AutoRegistrationWorkflowItem sender,
			string objName, int scanIndex, [MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt)
		{
			var viewerObj = GetViewerObject(objName);
			if (succeeded)
			{
				viewerObj.TransformScan(scanIndex, rbt);
			}

			GC.KeepAlive(this);
		}

		protected virtual void OnSelectionChanged(SelectManualRegObjectsWorkflowItem sender)
		{
		}

		/// <summary>
		/// All three objects go into view control 0, using the pick radius of the vest scan. Only
		/// the vest scan starts visible; both jaws stay hidden until OnObjectRegistered shows them,
		/// and colour blending is turned off for them.
		/// </summary>
		protected void InitializePrimaryView()
		{
			var desc = (VestScanRegistrationTaskDesc)Description;
			RegistrationObjectDesc UJ_Desc = desc.UpperJaw;
			RegistrationObjectDesc LJ_Desc = desc.LowerJaw;
			RegistrationObjectDesc VS_Desc = desc.VestScan;

			m_VestView = ViewControls.AcquireViewControl(0);
			m_VestView.SetPickRadius(VS_Desc.PickPointSphereRadius());

				// ------------------------------------------
				// 3DView
				// ------------------------------------------

			m_VestView_VestObject = VS_Desc.AddObjectToViewCtrl(m_VestView);
			m_VestView_VestObject.Color = VS_Desc.NormalColor;

			m_VestView_UJObject = UJ_Desc.AddObjectToViewCtrl(m_VestView);
			m_VestView_UJObject.Visible = false;
			m_VestView_UJObject.Color = UJ_Desc.NormalColor;
			m_VestView_UJObject.EnableColorBlending = false;

			m_VestView_LJObject = LJ_Desc.AddObjectToViewCtrl(m_VestView);
			m_VestView_LJObject.Visible = false;
			m_VestView_LJObject.Color = LJ_Desc.NormalColor;
			m_VestView_LJObject.EnableColorBlending = false;

			m_VestView_VestObject.ShowFrontViewInViewer(false);

			m_VestView.CenterView();

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Acquired in InitializePrimaryView and also returned by PrimaryViewCtrl.
		/// </summary>
		private AxSO_3DVControl m_VestView;
		private ViewerObject m_VestView_LJObject;
		private ViewerObject m_VestView_UJObject;
		private ViewerObject m_VestView_VestObject;
	}
}
