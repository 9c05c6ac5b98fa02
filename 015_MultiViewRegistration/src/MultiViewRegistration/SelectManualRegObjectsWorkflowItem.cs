/*
 * Lets the user pick, by clicking in the primary view, the one registration object that manual
 * registration should work on; the master object cannot be picked. Enter switches the view to
 * mouse-click selection, subscribes to its pick event, resets every object's colour and shows all
 * objects. Leave raises AboutToLeave, unsubscribes and resets colours again. A click maps the
 * picked scan index to an object index, replaces the selection with that single object, raises
 * SelectionChanged, highlights the object and asks the owner to move asynchronously to the manual
 * registration workflow item. Listeners read the result through NumberOfSelectedObjects and the
 * SelectedObjects indexer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using AxSO_3DVCONTROLLib;

namespace MultiViewRegistration
{
    //
    // Workflowitem that shows all objects in unselected state so the user can
    // decide which object should be "fixed"
    //
    public class SelectManualRegObjectsWorkflowItem : RegularWorkflowItem
    {
        /// <summary>
        /// SelectionChanged is raised after m_selected has been replaced; AboutToLeave is raised at
        /// the start of Leave, while the pick handler is still attached.
        /// </summary>
        public delegate void NotifyEvent(SelectManualRegObjectsWorkflowItem sender);
        public event NotifyEvent SelectionChanged;
        public event NotifyEvent AboutToLeave;
        RegistrationTaskDesc	m_desc;
        List<int>               m_selected;
        /// <summary>
        /// Workflow item index passed to AsyncGotoWorkflowItem once a valid object has been picked.
        /// </summary>
        int                     m_manualRegIndex;
        /// <summary>
        /// Starts at -1 from the constructor and is only stored and returned by PreferredDrawMode.
        /// </summary>
        short			        m_preferredDrawMode;
        //
        //
        // event handlers
        //
        //
        private void OnSelectObjCoords( Object sender, AxSO_3DVCONTROLLib._DSO_3DVControlEvents_SelectObjCoordsEvent e )
        {
            // e.idx is a viewer scan index; a click on a scan that belongs to no registration
            // object gives -1 and is ignored, as is a click on the master object.
            int objIndex = ScanIndexToObjectIndex(e.idx);
            if(objIndex > -1 && objIndex != m_desc.GetMasterObjectIndex())
            {
                //
                // select the object
                // 
                m_selected.Clear();
                // Clearing first keeps at most one entry, so after a pick the indexer holds only
                // index 0.
                m_selected.Add(objIndex);
                // Copying the event to a local before the null check means a handler removed
                // between the check and the call cannot cause a null call.
                NotifyEvent selectionChanged = SelectionChanged;
                if(selectionChanged != null) selectionChanged(this);
                //
                // switch colors
                // 
                UnselectAll();
                ViewerObject obj 			= Owner.GetViewerObject(objIndex);
                int selColor				= m_desc.GetRegistrationObject(objIndex).SelectedColor;
                obj.Color 					= selColor;
                Owner.PrimaryViewCtrl.PerformRefresh();
                //
                // ...and goto manual registration step
                // 
                Owner.AsyncGotoWorkflowItem(m_manualRegIndex, RegistrationTask.Reason.TriggeredByWorkflowItem);
            }
            // GC.KeepAlive keeps this instance reachable until the method has finished; the same
            // call appears throughout both classes.
            GC.KeepAlive(this);
        }

        //
        // convert an objects pagodafile scan index to an object index,if found
        //
        private int ScanIndexToObjectIndex(int sidx)
        {
            // Linear search in which the first match wins, e.g. objects with scans {3,4} and {5}
            // map scan 5 to object 1 and scan 7 to -1.
            for (int j = 0; j < m_desc.GetNumberOfRegistrationObjects(); j++)
            {
                if( Owner.GetViewerObject(j).ObjectIndices.Contains(sidx) )
                {
                    return j;
                }
            }
            GC.KeepAlive(this);
            return -1;
        }

        //
        // unselect all 
        //
        private void UnselectAll()
        {
            for (int i = 0; i < m_desc.GetNumberOfRegistrationObjects(); i++)
            {
                ViewerObject obj = Owner.GetViewerObject(i);
                bool regFailed;
                string lockName = "MultiViewRegistration::SelectManualRegObjectsWorkflowItem::UnselectAll";
                // Only the read of HasRegFailed runs under the resource table lock; the lock is
                // released before the colour is sent to the viewer.
                MTMonitor.Enter(PagodaResourceTable.LockObject(), lockName);
                try
                {
                    var info = obj.LookupObjectInfo();
                    System.Diagnostics.Debug.Assert(info != null);
                    regFailed = info.HasRegFailed;
                }
                finally
                {
                    Monitor.Exit(PagodaResourceTable.LockObject());
                }
                // An object whose registration failed gets RegFailedColor instead of NormalColor,
                // so resetting the selection does not hide the failure.
                if (regFailed)
                {
                    obj.Color = m_desc.GetRegistrationObject(i).RegFailedColor;
                }
                else
                {
                    obj.Color = m_desc.GetRegistrationObject(i).NormalColor;
                }
            }
            GC.KeepAlive(this);
        }
        //
        // show all objects
        // 
        private void ShowAllObjects()
        {
            for( int i=0;i<m_desc.GetNumberOfRegistrationObjects();i++)
            {
                ViewerObject obj			= Owner.GetViewerObject(i);
                obj.Visible					= true;
            }
            // One refresh after all visibility changes rather than one per object.
            Owner.PrimaryViewCtrl.PerformRefresh();
            GC.KeepAlive(this);
        }
        
        //
        // force workflow item to update its selection
        //
        protected void FireSelectionChanged()
        {
            NotifyEvent selectionChanged = SelectionChanged;
            if (selectionChanged != null) selectionChanged(this);
        }
        //
        // the workflowitem
        //
        public SelectManualRegObjectsWorkflowItem(int nextIndex,int manualRegIndex,RegistrationTaskDesc desc,RegistrationTask owner):
            base(nextIndex,owner)
        {
            m_desc					= desc;
            m_selected				= new List<int>();
            m_manualRegIndex		= manualRegIndex;
            m_preferredDrawMode		= -1;
        }
        //
        // return selected objects and their refs if any
        // 
        [System.Runtime.CompilerServices.IndexerName("SelectedObjects")]
        public int this[int index]
        {
            get
            {
                // index must lie in 0..NumberOfSelectedObjects-1; otherwise the List indexer
                // throws ArgumentOutOfRangeException, as it does before any pick.
                int ele = m_selected[index];
                GC.KeepAlive(this);
                return ele;
            }
        }
        public int NumberOfSelectedObjects{get{var nn = m_selected.Count;GC.KeepAlive(this);return nn;}}

        //
        // query/set draw mode
        // 
        public override short PreferredDrawMode
        {
            get 
            {
                return m_preferredDrawMode;
            }
            set
            {
                m_preferredDrawMode	= value;
            }
        }
        //
        // WorkflowItem: Enter
        // 
        public override void Enter()
        {
            base.Enter();
            
            //
            // switch into selection pickmode and do not allow editing the window
            // 
            Owner.PrimaryViewCtrl.SetPickMode((short)ePickMode.PICKMODE_SELECT_MOUSECLICK);
            // Subscribed on each Enter and removed in Leave; a new delegate for the same method
            // and target compares equal, so the removal in Leave matches this subscription.
            Owner.PrimaryViewCtrl.SelectObjCoords += new _DSO_3DVControlEvents_SelectObjCoordsEventHandler(this.OnSelectObjCoords );
            UnselectAll();
            ShowAllObjects();
        }
        //
        // WorkflowItem: Leave
        // 
        public override void Leave()
        {
            // Raised before the pick handler is removed and colours are reset, so listeners still
            // see the highlighted selection.
            NotifyEvent aboutToLeave = AboutToLeave;
            if (aboutToLeave != null) aboutToLeave(this);
            Owner.PrimaryViewCtrl.SelectObjCoords -= new _DSO_3DVControlEvents_SelectObjCoordsEventHandler(this.OnSelectObjCoords);
            UnselectAll();
            base.Leave();
        }
        //
        // WorkflowItem: Info
        // 
        public override string Information()
        {
            // Chooses a message key by owner type; the first matching check wins, and any other
            // owner gets MVR_VERIFY_RESULT.
            if (Owner is HybridScanAlgorithmTask)
                return "MVR_VERIFY_RESULT_VESTI";
            else if (Owner is CorrectionScanTask)
                return "MVR_VERIFY_RESULT";
            else if (Owner is VestScanRegistrationTask2V)
                return "MVR_VERIFY_RESULT_VESTI";
            else
                return "MVR_VERIFY_RESULT";
        }
        //
        // WorkflowItem: InformationMssgType
        // 
        public override AbstractUserInterface.MessageType InformationMsgType()
        {
            return AbstractUserInterface.MessageType.NextStep;
        }
        //
        // WorkflowItem: UserCanSkipMe
        // 
        public override bool UserCanSkipMe
        {
            get
            {
                return true;
            }
        }
        //
        // WorkflowItem: BusyStatusHint_read_only
        //
        public override BusyStatusHintEnum BusyStatusHint
        {
            get
            {
                return BusyStatusHintEnum.ReadyForUserInput;
            }
        }
    }
}
