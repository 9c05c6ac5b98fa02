using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AxSO_3DVCONTROLLib;

namespace MultiViewRegistration
{
	/// <summary>
	/// Task that registers any number of objects to one master object. The primary view shows
	/// all objects, the secondary view the one selected for manual registration. Workflow:
	/// preprocessing, auto registration (when enabled), selection of an object, manual
	/// registration of the selected object (back to the selection).
	/// </summary>
	public class MultiObjectRegistrationTask : RegistrationTask
	{
		private AxSO_3DVControl m_primaryView;
		private AxSO_3DVControl m_secondaryView;
		private readonly List<ViewerObject> m_primaryObjects = new List<ViewerObject>();
		private readonly List<ViewerObject> m_secondaryObjects = new List<ViewerObject>();
		private SelectManualRegObjectsWorkflowItem m_selectItem;
		private ManualRegistrationWorkflowItem m_manualRegItem;

		public MultiObjectRegistrationTask(AbstractUserInterface ui, MultiObjectRegistrationTaskDesc desc)
			: base(ui, desc)
		{
			// Index 0 is the primary view, index 1 the view of the object to register by hand.
			ViewControls.PrepareViewControls(2);
		}

		/// <summary>
		/// Whether collisions between the registered objects are checked.
		/// </summary>
		public bool EnableCollisionDetection
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
			[param: MarshalAs(UnmanagedType.U1)]
			set;
		}

		public override AxSO_3DVControl PrimaryViewCtrl
		{
			get { return m_primaryView; }
		}

		public override ViewerObject GetViewerObject(string name)
		{
			return m_primaryObjects.Find(o => o.ObjectName == name);
		}

		public override ViewerObject GetViewerObject(int index)
		{
			return index >= 0 && index < m_primaryObjects.Count ? m_primaryObjects[index] : null;
		}

		/// <summary>
		/// Prepares the objects, puts them into the views and starts the workflow.
		/// </summary>
		public override void Start()
		{
			var desc = (MultiObjectRegistrationTaskDesc)Description;
			m_PreprocessingIds.AddRange(PreprocessAllRequiredObjects(desc.EnableAutoRegistration, true, false));

			m_primaryView = ViewControls.AcquireViewControl(0);
			m_secondaryView = ViewControls.AcquireViewControl(1);
			ViewControls.ShowPrimaryViewOnly = true;
			m_primaryView.SetPickRadius(desc.MasterObject.PickPointSphereRadius());
			m_secondaryView.SetPickRadius(desc.MasterObject.PickPointSphereRadius());
			for (int i = 0; i < desc.GetNumberOfRegistrationObjects(); i++)
			{
				RegistrationObjectDesc objDesc = desc.GetRegistrationObject(i);
				ViewerObject primary = objDesc.AddObjectToViewCtrl(m_primaryView);
				primary.Color = objDesc.NormalColor;
				m_primaryObjects.Add(primary);
				ViewerObject secondary = objDesc.AddObjectToViewCtrl(m_secondaryView);
				secondary.Color = objDesc.NormalColor;
				secondary.Visible = false;
				m_secondaryObjects.Add(secondary);
			}
			m_primaryView.CenterView();
			base.Start();
		}

		public override void Cleanup([MarshalAs(UnmanagedType.U1)] bool exceptResourcePool)
		{
			base.Cleanup(exceptResourcePool);
			for (int i = 0; i <= 1; ++i)
				ViewControls.ReleaseViewControl(i);
			m_primaryObjects.Clear();
			m_secondaryObjects.Clear();
		}

		/// <summary>
		/// Selects the object to register by hand: only it is shown in the secondary view.
		/// </summary>
		public void SelectObject(int index)
		{
			m_manualRegItem.ObjectIndex = index;
			for (int i = 0; i < m_secondaryObjects.Count; i++)
				m_secondaryObjects[i].Visible = i == index;
			m_secondaryView.CenterView();
		}

		public void SelectObject(string name)
		{
			SelectObject(Description.IndexOfObject(name));
		}

		/// <summary>
		/// Goes to the manual registration of the selected object once the jobs queued before
		/// have run.
		/// </summary>
		public void BeginManualRegistration()
		{
			var gotoManualReg = new BackgroundThreadControl.GotoWorkflowItem();
			gotoManualReg.NextItem = IndexOfWorkflowItem(m_manualRegItem);
			gotoManualReg.Task = this;
			ResourcePool.ThreadControl.AddCommand(gotoManualReg);
		}

		protected SelectManualRegObjectsWorkflowItem GetSelectObjectWorkflowItem()
		{
			return m_selectItem;
		}

		protected override unsafe void CreateWorkflow(List<WorkflowItem> dest)
		{
			var desc = (MultiObjectRegistrationTaskDesc)Description;
			dest.Add(new PreprocessingWorkflowItem(1, this, m_PreprocessingIds));
			if (desc.EnableAutoRegistration)
			{
				var autoRegItem = new MultiTeethAutoRegWorkflowItem(2, Scene, desc, this);
				autoRegItem.ObjectRegistered += OnObjectRegistered;
				dest.Add(autoRegItem);
			}
			int selectIndex = dest.Count;
			m_selectItem = new SelectManualRegObjectsWorkflowItem(CompletedStateIndex, selectIndex + 1, desc, this);
			m_selectItem.SelectionChanged += OnSelectionChanged;
			dest.Add(m_selectItem);
			m_manualRegItem = new ManualRegistrationWorkflowItem(selectIndex, desc, this);
			m_manualRegItem.CancelIndex = selectIndex;
			dest.Add(m_manualRegItem);
		}

		private void OnSelectionChanged(SelectManualRegObjectsWorkflowItem sender)
		{
			if (sender.NumberOfSelectedObjects == 1)
				SelectObject(sender[0]);
		}

		private void OnObjectRegistered(AutoRegistrationWorkflowItem sender, string objName,
			[MarshalAs(UnmanagedType.U1)] bool succeeded, Matrix4f rbt)
		{
			int index = Description.IndexOfObject(objName);
			// Only the primary view shows the object registered: the manual registration reads its
			// picks in the secondary view in the object's own place.
			if (succeeded)
			{
				m_primaryObjects[index].ResetScanTrafos();
				m_primaryObjects[index].Transform(rbt);
			}
			RegistrationObjectDesc objDesc = Description.GetRegistrationObject(index);
			m_primaryObjects[index].Color = succeeded ? objDesc.NormalColor : objDesc.RegFailedColor;
			m_primaryView.PerformRefresh();
		}

		/// <summary>
		/// Manual registration of the selected object to the master by picked points (or the
		/// views) and ICP, done when the user proceeds.
		/// </summary>
		private class ManualRegistrationWorkflowItem : MultiViewRegistrationWorkflowItem
		{
			public int ObjectIndex = -1;

			public ManualRegistrationWorkflowItem(int nextIndex, RegistrationTaskDesc desc, RegistrationTask owner)
				: base(nextIndex, desc, owner, true)
			{
			}

			public override void Enter()
			{
				base.Enter();
				ShowObjectInPrimaryView(ObjectIndex);
			}

			public override void Leave()
			{
				if (Owner.ReasonForTransition == RegistrationTask.Reason.NextClickedByUser && ObjectIndex > 0)
					DoAlignment(ObjectIndex);
				base.Leave();
			}

			public override string Information()
			{
				return "MVR_SELECT_POINTS";
			}

			public override AbstractUserInterface.MessageType InformationMsgType()
			{
				return AbstractUserInterface.MessageType.NextStep;
			}
		}
	}
}
