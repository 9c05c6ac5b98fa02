using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using AxSO_3DVCONTROLLib;

namespace MultiViewRegistration {
	/// <summary>
	/// Registration of ortho data with two jaws and two views.
	/// </summary>
	public class VestScanRegistrationTask2V : AbstractVestScanRegistrationTask {
		private AxSO_3DVControl m_SecondaryView;
		private ViewerObject m_SecView_LJObject, m_SecView_UJObject;
		private bool m_doesAutoRoughAlignment;
		private VestDblViewRegistrationWorkflowItem m_viewBasedRegItem;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ui">
		/// User interface object that reflects the progress
		/// of the registration task. The task will keep a reference to that object.
		/// </param>
		/// <param name="desc">
		/// Object that descries the registration task, please note that the constructor
		/// will keep a reference to this object.
		/// </param>
		public VestScanRegistrationTask2V(AbstractUserInterface ui, VestScanRegistrationTaskDesc2V desc)
			: base(ui, desc)
		{
			m_SecondaryView = null;
			m_SecView_LJObject = null;
			m_SecView_UJObject = null;
			m_viewBasedRegItem = null;
			// sanity check
			Debug.Assert((desc.LJRoughAlignment == null && desc.UJRoughAlignment == null) ||
				(desc.LJRoughAlignment != null && desc.UJRoughAlignment != null));
			// Auto rough alignment runs only when it is enabled and no rough alignment was
			// supplied; the assert above expects both alignments to be set or both to be null.
			m_doesAutoRoughAlignment = desc.EnableAutoRegistration &&
				desc.LJRoughAlignment == null && desc.UJRoughAlignment == null;
			// Two view controls are prepared: index 0 is the primary view and index 1 the
			// secondary view acquired in Start.
			ViewControls.PrepareViewControls(2);

			// do not remove
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Viewer object on the secondary viewer control that corresponds to the lower jaw.
		/// May be null if this registration task is finished.
		/// </summary>
		public ViewerObject SecView_LJObject
		{
			get { return m_SecView_LJObject; }
		}

		/// <summary>
		/// Viewer object on the secondary viewer control that corresponds to the upper jaw.
		/// May be null if this registration task is finished.
		/// </summary>
		public ViewerObject SecView_UJObject
		{
			get { return m_SecView_UJObject; }
		}

		/// <summary>
		/// Does some auto rough alignment (i.e., we paste together the scan).
		/// </summary>
		public bool DoesAutoRoughAlignment
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_doesAutoRoughAlignment; }
		}

		/// <summary>
		/// Prepare a registration: acquires viewer controls, creates viewer objects, initializes progress bar,
		/// builds workflow list.
		/// </summary>
		public override void Start()
		{
			VestScanRegistrationTaskDesc2V desc = (VestScanRegistrationTaskDesc2V)Description;
			// Preprocessing is queued first so its ids are tracked before any viewer objects
			// exist; StartWorkflowWithAutoReg returns the flag computed in the constructor.
			m_PreprocessingIds.AddRange(PreprocessAllRequiredObjects(StartWorkflowWithAutoReg(desc), true, false));

			// get the HalfVisible scans
			RegistrationObjectDesc ljDesc = desc.LowerJaw;
			RegistrationObjectDesc ujDesc = desc.UpperJaw;
			RegistrationObjectDesc vestScanDesc = desc.VestScan;
			Debug.Assert(ljDesc != null);
			Debug.Assert(ujDesc != null);
			Debug.Assert(vestScanDesc != null);

			// initiate view control for the main viewer
			InitializePrimaryView();

			// initiate view control for the secondary viewer
			ViewControlProvider vcp = ViewControls;

			// The secondary view is acquired but hidden at first; SelectObject later shows one jaw
			// in it.
			m_SecondaryView = vcp.AcquireViewControl(1);
			ViewControls.ShowPrimaryViewOnly = true;

			m_SecView_UJObject = ujDesc.AddObjectToViewCtrl(m_SecondaryView);
			m_SecView_LJObject = ljDesc.AddObjectToViewCtrl(m_SecondaryView);
			m_SecView_UJObject.Color = ujDesc.NormalColor;
			m_SecView_LJObject.Color = ljDesc.NormalColor;
			// One pick radius is used for both jaws, taken from the upper jaw, so the two must
			// agree, as the assert below checks.
			m_SecondaryView.SetPickRadius(ujDesc.PickPointSphereRadius());
			Debug.Assert(ujDesc.PickPointSphereRadius() == ljDesc.PickPointSphereRadius());
			m_SecondaryView.CenterView();

			if (desc.KeepCurrentProgress) {
				// Skips part of the progress bar when the caller asks to keep the current
				// progress.
				UserInterface.Progress += 5;
			}

			// start workflow
			base.Start();
		}

		/// <summary>
		/// Cleans up this registration task: releases viewer controls, etc.
		/// </summary>
		/// <param name="exceptResourcePool">
		/// If the cleanup should be done except the resource pool content or not.
		/// </param>
		public override void Cleanup(
			[MarshalAs(UnmanagedType.U1)] bool exceptResourcePool)
		{
			base.Cleanup(exceptResourcePool);
			// Releases both view controls, index 0 and 1, matching the two prepared in the
			// constructor.
			for (int i = 0; i <= 1; ++i)
				ViewControls.ReleaseViewControl(i);

			// do not remove
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Selects one jaw object - the other will be invisible.
		/// </summary>
		/// <param name="index">
		/// The index of the viewer object that shall be selected.
		/// </param>
		public override void SelectObject(ViewerObjectIndex index)
		{
			// m_viewBasedRegItem is set by CreateMultiViewRegWorkflowItem, so this must not be
			// called before the workflow list has been built.
			m_viewBasedRegItem.AboutToRegister =
				index == ViewerObjectIndex.UJ ? VestDblViewRegistrationWorkflowItem.JawIndex.Upper :
				VestDblViewRegistrationWorkflowItem.JawIndex.Lower;
			// Exactly one jaw stays visible in the secondary view; any index other than UJ selects
			// the lower jaw.
			m_SecView_UJObject.Visible = index == ViewerObjectIndex.UJ;
			m_SecView_LJObject.Visible = index == ViewerObjectIndex.LJ;
			// show the selected object in front
			if (m_SecView_UJObject.Visible) {
				m_SecView_UJObject.ShowFrontViewInViewer(true);
			} else {
				m_SecView_LJObject.ShowFrontViewInViewer(false);
			}
			m_SecondaryView.CenterView();

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Begins manual registration, only for the test interface.
		/// </summary>
		public override void BeginManualRegistration()
		{
			Debug.Assert(m_viewBasedRegItem.AboutToRegister != VestDblViewRegistrationWorkflowItem.JawIndex.Invalid);
			BackgroundThreadControl.GotoWorkflowItem goToManSel =
				new BackgroundThreadControl.GotoWorkflowItem();
			// Switching to the registration item is queued as a command for the background thread
			// instead of being done here directly.
			goToManSel.NextItem = IndexOfWorkflowItem(m_viewBasedRegItem);
			goToManSel.Task = this;
			ResourcePool.ThreadControl.AddCommand(goToManSel);

			// do not remove
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Do something after preprocessing, i.e. apply the rough alignments.
		/// </summary>
		protected override void OnPreprocessingFinished(PreprocessingWorkflowItem sender)
		{
			// manually pasted together scans?
			VestScanRegistrationTaskDesc2V desc = (VestScanRegistrationTaskDesc2V)Description;
			// Rough alignments are applied only when both are given; otherwise the auto rough
			// alignment path handles positioning.
			if (desc.LJRoughAlignment != null && desc.UJRoughAlignment != null) {
				PagodaResourceTable.ObjectInfo ljInfo, ujInfo;

				// The resource table is shared across threads, so the rough transforms are reset
				// and applied while holding its lock.
				MTMonitor.Enter(PagodaResourceTable.LockObject(), "MultiViewRegistration::VestScanRegistrationTask2V::OnPreprocessingFinished");
				try {
					PagodaResourceTable resTable = PagodaResourceTable.Instance();

					ljInfo = resTable.NeedObjectInfo(desc.LowerJaw.ObjectName);
					// The stored rough transform is reset before the alignment is applied, so an
					// earlier alignment is not applied twice.
					ljInfo.RoughTrafo.SetIdentity();
					ljInfo.TransformObject(desc.LJRoughAlignment);

					VestView_LJObject.Transform(desc.LJRoughAlignment);

					ujInfo = resTable.NeedObjectInfo(desc.UpperJaw.ObjectName);
					ujInfo.RoughTrafo.SetIdentity();
					ujInfo.TransformObject(desc.UJRoughAlignment);

					VestView_UJObject.Transform(desc.UJRoughAlignment);
				} finally {
					Monitor.Exit(PagodaResourceTable.LockObject());
				}

				// if we start workflow with ICP on, then do it now
				if (desc.StartWithICP) {
					if (desc.LJRoughAlignment != null) {
						m_viewBasedRegItem.DoICP(desc.VestScan, desc.LowerJaw, GetViewerObject((int)ViewerObjectIndex.VestScan), GetViewerObject((int)ViewerObjectIndex.LJ));
					}

					if (desc.UJRoughAlignment != null) {
						m_viewBasedRegItem.DoICP(desc.VestScan, desc.UpperJaw, GetViewerObject((int)ViewerObjectIndex.VestScan), GetViewerObject((int)ViewerObjectIndex.UJ));
					}

					// Extra jaw ICP runs here only in modes other than Disable and WhenFinished;
					// WhenFinished runs it when the selection item is left.
					if (desc.ExtraJawICPMode != VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.Disable
						&& desc.ExtraJawICPMode != VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.WhenFinished) {
						m_viewBasedRegItem.DoExtraJawICP();
					}
				}
			}

			// do not remove
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Do something after leaving the manual registration selection workflow item.
		/// </summary>
		/// <param name="sender">
		/// The workflow item.
		/// </param>
		protected override void OnLeavingSelectionWorkflowItem(SelectManualRegObjectsWorkflowItem sender)
		{
			VestScanRegistrationTaskDesc2V desc = (VestScanRegistrationTaskDesc2V)Description;
			// Runs only when the user clicked Next, not on other transitions such as going back.
			if (ReasonForTransition == Reason.NextClickedByUser &&
				desc.ExtraJawICPMode == VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.WhenFinished) {
				m_viewBasedRegItem.DoExtraJawICP();
				PrimaryViewCtrl.PerformInvalidate();
			}

			// do not remove
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Do something after the selection changed.
		/// </summary>
		/// <param name="sender">
		/// The workflow item.
		/// </param>
		protected override void OnSelectionChanged(SelectManualRegObjectsWorkflowItem sender)
		{
			if (sender.NumberOfSelectedObjects == 1) {
				// Selection slot 1 is the upper jaw; any other value is treated as the lower jaw.
				ViewerObjectIndex voi = sender[0] == 1 ? ViewerObjectIndex.UJ : ViewerObjectIndex.LJ;
				SelectObject(voi);
			}

			// do not remove
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Creates a multi view workflow item.
		/// </summary>
		/// <param name="nextIndex"> The index of the next workflow item </param>
		/// <param name="desc"> The registration description. </param>
		/// <returns></returns>
		protected override MultiViewRegistrationWorkflowItem CreateMultiViewRegWorkflowItem(int nextIndex, VestScanRegistrationTaskDesc desc) {
			VestDblViewRegistrationWorkflowItem result = new VestDblViewRegistrationWorkflowItem(nextIndex, desc, this);
			// Kept so SelectObject, BeginManualRegistration and the ICP steps can reach this item
			// later.
			m_viewBasedRegItem = result;
			return result;
		}

		/// <summary>
		/// If autoregistration is enabled.
		/// </summary>
		/// <param name="desc">
		/// The task description.
		/// </param>
		/// <returns>
		/// If autoregistration is enabled.
		/// </returns>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool StartWorkflowWithAutoReg(VestScanRegistrationTaskDesc desc) {
			return m_doesAutoRoughAlignment;
		}
	}
}
