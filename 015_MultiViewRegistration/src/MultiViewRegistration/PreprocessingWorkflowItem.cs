/*
 * Runs a workflow step that tracks background preprocessing commands, reports their completion as
 * progress, and then moves on to the next item. On Enter it subscribes to the thread control's
 * command-executed notices, but only if preprocessing ids were given, and it queues a command that
 * switches the owner task to the next workflow item. Each notice is re-posted to the UI thread,
 * where a matching id becomes a percentage raised as progress. Leave removes the subscription.
 * After a normal transition it dumps the resource table's keys under its lock and raises
 * OnFinishedPreprocessing; after a cancel or cleanup it resets the resource pool instead.
 */
using System;
using System.Collections.Generic;
using SO.Logging;

namespace MultiViewRegistration
{
    /// <summary>
    /// Simplified version of Preprocessing command from PAGODA
    /// </summary>
    public class PreprocessingWorkflowItem : AutoProceedWorkflowItem
    {
        public delegate void NotifyEvent(PreprocessingWorkflowItem sender);
        public event NotifyEvent OnFinishedPreprocessing;

        /// <summary>
        /// A null id list is replaced by an empty one, so Enter and OnCommandExecuted need no null
        /// checks; with no ids, Enter skips subscribing.
        /// </summary>
        public PreprocessingWorkflowItem(int nextIndex, RegistrationTask owner, IList<int> preprocessingIds)
            : base(nextIndex, owner)
        {
            this.m_PreprocessingIds = preprocessingIds;
            this.m_doUnsubscribe = false;

            if (null == this.m_PreprocessingIds)
                this.m_PreprocessingIds = new List<int>();
        }
        public override void Enter()
        {
            base.Enter();

            if (this.m_PreprocessingIds.Count > 0)
            {
                ResourcePool.ThreadControl.SubscribeCommandExecuted(this.OnAsyncCommandExecuted);
                this.m_doUnsubscribe = true;
            }

            // The switch to NextIndex is queued as a thread-control command instead of being done
            // directly inside Enter.
            BackgroundThreadControl.GotoWorkflowItem workflowChange1 = new BackgroundThreadControl.GotoWorkflowItem();
            workflowChange1.NextItem = this.NextIndex;

            workflowChange1.Task = this.Owner;

            ResourcePool.ThreadControl.AddCommand(workflowChange1);
            System.GC.KeepAlive(this);
        }
        public override void Leave()
        {
            if (this.m_doUnsubscribe)
            {
                ResourcePool.ThreadControl.UnsubscribeCommandExecuted(this.OnAsyncCommandExecuted);
                m_doUnsubscribe = false;
            }

            // Finishing work runs only for a normal transition; a user cancel or cleanup resets
            // the resource pool instead and raises no finished event.
            if (RegistrationTask.Reason.CancelClickedByUser != Owner.ReasonForTransition &&
                RegistrationTask.Reason.CleaningUp != Owner.ReasonForTransition)
            {
                MTMonitor.Enter(PagodaResourceTable.LockObject(),
                    "MultiViewRegistration::PreprocessingWorkflowItem::Leave");
                try
                {
                    PagodaResourceTable.Instance().DumpKeys();
                }
                finally
                {
                    System.Threading.Monitor.Exit(PagodaResourceTable.LockObject());
                }

                // Raise event
                if (null != OnFinishedPreprocessing)
                    OnFinishedPreprocessing(this);
            }
            else
            {
                ResourcePool.Instance().Reset();
                ManagedGlobals.logger.Info("Preprocessing canceled.");
            }

            base.Leave();
        }
        public override String Information()
        {
            // skip message for Correction scans
            if (this.Owner.Description is 
                    MultiViewRegistration.CorrectionScanTaskDesc)
            {
                System.GC.KeepAlive(this);
                return "";
            }

            // default implementation 
            return "MVR_PREPROCESSING";
        }
        public override AbstractUserInterface.MessageType InformationMsgType()
        {
            return AbstractUserInterface.MessageType.Wait;
        }
        public override WorkflowItem.BusyStatusHintEnum BusyStatusHint
        {
            get { return BusyStatusHintEnum.IsBusy; }
        }
        /// <summary>
        /// Maps a finished command id to its first position in the list: with four ids, finishing
        /// the third gives (2+1)*100/4 = 75. Ids not in the list raise nothing.
        /// </summary>
        private void OnCommandExecuted(int finished)
        {
            foreach (int current in this.m_PreprocessingIds)
            {
                if (current == finished)
                {
                    // note: compute the percentage in floating point, then truncate
                    double val = (float)(m_PreprocessingIds.IndexOf(finished) + 1) * 100;
                    int progress = (int)(val / (float)m_PreprocessingIds.Count);
                    base.raise_ProgressChanged(this, progress);
                    break;
                }
            }
            GC.KeepAlive(this);
        }
        private void OnAsyncCommandExecuted(int finished)
        {
            // BeginInvoke queues OnCommandExecuted on the UI dispatcher and returns at once, so
            // progress is raised on the UI thread.
            this.Owner.UserInterface.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action<int>(this.OnCommandExecuted), finished);
            GC.KeepAlive(this);
        }
        private IList<int> m_PreprocessingIds;

        /// <summary>
        /// Set in Enter only when a subscription was made and cleared in Leave, so Leave never
        /// removes a handler that was not added.
        /// </summary>
        private bool m_doUnsubscribe; // flag indicating whether subscribing 
                                    // for thread control was successful
    }
}
