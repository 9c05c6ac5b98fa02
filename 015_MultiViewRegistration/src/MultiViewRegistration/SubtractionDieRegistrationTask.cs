using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

using SO.Logging;

namespace MultiViewRegistration
{
    /// <summary>
    /// This task is a best to treat cases where the upper die is said to be massive (v. Draenert et al., “3D-Planung in der zahnärztlichen Implantologie,” p. S.56, in: Quintessenz, 2006, 57.)
    /// Ergo: Restore basic knowledge by subtracting the lower die from the upper die.
    /// </summary>
    [System.Reflection.DefaultMember("Item")] // To get rid of a warning caused by a Microsoft bug (see WarningSuppression.cs)
    public class SubtractionDieRegistrationTask : MultiDieRegistrationTask
    {
        /// <param name="ui">The user interface to be registered with, may be null</param>
        /// <param name="desc">The object specifying the time registration information; ownership is not taken</param>
        public SubtractionDieRegistrationTask(AbstractUserInterface ui, SubtractionDieRegistrationTaskDesc desc)
            : base(ui, desc) { }

        /// <summary>
        /// Add the steps for this task to dest.
        /// </summary>
        /// <param name="dest">The list to add the TaskStep's to; may be empty</param>
        protected override void CreateWorkflow(List<WorkflowItem> dest)
        {
            base.CreateWorkflow(dest);
            var item = new SubtractionWorkflowItem(CompletedStateIndex, this);
            dest.Add(item);
            // Route the select-object step to the subtraction item just appended; its index is
            // dest.Count - 1. The subtraction item itself moves on to CompletedStateIndex.
            GetSelectObjectWorkflowItem().NextIndex = dest.Count - 1;
        }
    }


    public class SubtractionWorkflowItem : AutoProceedWorkflowItem
    {
        // Handling the SubtractionWorkflowItem's events, asynchronously
        // (v. On the Nature of Events, 3-0)

        public delegate void NotifyEvent(SubtractionWorkflowItem sender);

        /// <param name="nextIndex">The index of this item's successor within the task's workflow</param>
        /// <param name="owner">The object this item belongs to</param>
        public SubtractionWorkflowItem(int nextIndex, RegistrationTask owner) : base(nextIndex, owner) { }

        /// <summary>
        /// Performs the "real" initialization which does not earlier due to a bug,
        /// v. <see cref="RegistrationWorkflowItem.NotifyEventEnter"/>.
        /// </summary>
        public override void Enter()
        {
            base.Enter();

            // Start at zero because the subtraction command reports from 0.
            Owner.UserInterface.Progress = 0;
            Owner.UserInterface.ShowProgressBar = true;

            int startReduceProgress;
            int startSubtractProgress;

            var mtRegTaskDesc = Owner.Description as SubtractionDieRegistrationTaskDesc;
            Debug.Assert(mtRegTaskDesc.Jaw is PCMRegistrationObjectDesc);

            PCMRegistrationObjectDesc upperDieDesc = mtRegTaskDesc.Jaw as PCMRegistrationObjectDesc;
            List<PCMRegistrationObjectDesc> lowerDiePcmsDesc = new List<PCMRegistrationObjectDesc>();
            List<PCMRegistrationObjectDesc> touchedPcmsDesc = new List<PCMRegistrationObjectDesc>();
            touchedPcmsDesc.Add(upperDieDesc);

            // The last registration object is not treated as a lower die. With only one
            // registration object, no lower dies are collected and the subtraction gets an empty
            // list.
            for (int i = 0; i < mtRegTaskDesc.GetNumberOfRegistrationObjects() - 1; i++)
            {
                PCMRegistrationObjectDesc lowerDieDesc = mtRegTaskDesc[i] as PCMRegistrationObjectDesc;
                Debug.Assert(lowerDieDesc is PCMRegistrationObjectDesc);

                touchedPcmsDesc.Add(lowerDieDesc);
                lowerDiePcmsDesc.Add(lowerDieDesc);
            }

            // This is a somewhat heavyweight way to do it, but safe.
            MTMonitor.Enter(PagodaResourceTable.LockObject(), "MultiViewRegistration::SubtractionWorkflowItem::Enter");
            try
            {
                foreach (PCMRegistrationObjectDesc pcmDesc in touchedPcmsDesc)
                {
                    var resourceTable = PagodaResourceTable.Instance();
                    var name = pcmDesc.ObjectName;
                    PagodaResourceTable.ObjectInfo info = resourceTable.NeedObjectInfo(name);

                    Debug.Assert(info is PagodaResourceTable.ObjectInfo);
                    for (int index = 0; index < info.Count; index++)
                    {
                        // Table motion and initial registration are baked in here, but scan motion
                        // is not. Leave() later applies the full transformation including scan
                        // motion.
                        info.SaveTransformation(index, info.CalcTransformation(
                            index, true /* Include table motion */, false /* Don't include scan motion */, true,
                            true /* Include initial registration*/, false));
                    }
                }
            }
            finally
            {
                // Runs even if computing or saving a transformation throws.
                Monitor.Exit(PagodaResourceTable.LockObject());
            }

            // This runs only after the transformations above have been saved. The loaded objects
            // are dropped, and the commands below reload the point clouds; the infos keep the
            // registration for the summary.
            ResourcePool.Instance().ClearPagodaObjects();
            ResourcePool.Instance().ClearScene();

            // Setting the tasks for the background thread:
            startReduceProgress = (mtRegTaskDesc.performInitialIcp == true) ? 10 : 60;
            
            // 1. Read the point clouds from their cache files:
            var readTask1 = new ReloadPCMsCommand(touchedPcmsDesc, false, false, false);
            // Commands are queued in this order and each reload comes right before the command
            // that uses its data. Reordering would run a step on clouds that are stale or not yet
            // loaded.
            ResourcePool.ThreadControl.AddCommand(readTask1);

            // 2. Subtract
            var subtrTask = new SubtractPCMsCommand(upperDieDesc, lowerDiePcmsDesc, mtRegTaskDesc.SubtractionRadius, SubtractPCMsCommand.Mode.ByDistance, mtRegTaskDesc.SubtractionPcmSuffix, 0, startReduceProgress, handleAsyncSubtractionProgress, null);
            ResourcePool.ThreadControl.AddCommand(subtrTask);

            // 3. (optional) ICP with the point clouds only, but not the CTs
            if (mtRegTaskDesc.performInitialIcp == true)
            {
                // 3.1 read the modified upper die point cloud from the cache file
                var readTask2 = new ReloadPCMsCommand(touchedPcmsDesc, false, true, true);
                ResourcePool.ThreadControl.AddCommand(readTask2);

                // 3.2 perform the icp
                var icpTask1 = new MatchPCMsCommand(touchedPcmsDesc, false, startReduceProgress, 60, true, 3);
                icpTask1.progressEvent += handleAsyncProgressEvent;
                ResourcePool.ThreadControl.AddCommand(icpTask1);
            }

            // 4. Re-read the lower die for the reduction task:
            var readTask3 = new ReloadPCMsCommand(touchedPcmsDesc, false, false, false);
            ResourcePool.ThreadControl.AddCommand(readTask3);

            // 5. Reduce
            startSubtractProgress = (mtRegTaskDesc.performFinalIcp == true) ? 70 : 100;
            var reduceTask = new ReduceConfsCommand(upperDieDesc, lowerDiePcmsDesc, mtRegTaskDesc.ReduceUpdateRadius, mtRegTaskDesc.ReduceSigma, mtRegTaskDesc.SubtractionPcmSuffix, 60, startSubtractProgress, handleAsyncSubtractionProgress, null);
            ResourcePool.ThreadControl.AddCommand(reduceTask);

            // 6. (optional) ICP with the point clouds only, but not the CTs
            if (mtRegTaskDesc.performFinalIcp == true)
            {
                // 6.1 read the modified upper die point cloud from the cache file
                var readTask4 = new ReloadPCMsCommand(touchedPcmsDesc, false, true, true);
                ResourcePool.ThreadControl.AddCommand(readTask4);

                // 6.2 perform the icp
                var icpTask2 = new MatchPCMsCommand(touchedPcmsDesc, false, startSubtractProgress, 100, true, 3);
                icpTask2.progressEvent += handleAsyncProgressEvent;
                ResourcePool.ThreadControl.AddCommand(icpTask2);
            }

            // 7. Tell the foreground thread to continue after all threads have been processed:
            var gotoNextWorkflowItemTask = new BackgroundThreadControl.GotoWorkflowItem();
            // Queued last, so the workflow advances only after every preceding command has been
            // processed.
            gotoNextWorkflowItemTask.NextItem = NextIndex;
            gotoNextWorkflowItemTask.Task = Owner;
            ResourcePool.ThreadControl.AddCommand(gotoNextWorkflowItemTask);
        }

        public override void Leave()
        {
            // The viewer receives the full per-scan transformations only when the user moves
            // forward. Any other transition leaves the viewer's transformations untouched.
            if (Owner.ReasonForTransition == RegistrationTask.Reason.NextClickedByUser)
            {
                MultiDieRegistrationTaskDesc mtRegTaskDesc = Owner.Description as MultiDieRegistrationTaskDesc;

                // Unlike Enter(), this covers every registration object, including the last one.
                for (int jawIndex = 0; jawIndex < mtRegTaskDesc.GetNumberOfRegistrationObjects(); jawIndex++)
                {
                    PCMRegistrationObjectDesc jawDesc = mtRegTaskDesc.GetRegistrationObject(jawIndex) as PCMRegistrationObjectDesc;
                    ViewerObject jawViewerObj = Owner.GetViewerObject(jawDesc.ObjectName);
                    PagodaResourceTable resourceTable = PagodaResourceTable.Instance();
                    PagodaResourceTable.ObjectInfo jawInfo = resourceTable.NeedObjectInfo(jawDesc.ObjectName);

                    Debug.Assert(jawViewerObj is ViewerObject);
                    Debug.Assert(jawInfo is PagodaResourceTable.ObjectInfo);
                    for (int index = 0; index < jawInfo.Count; index++)
                    {
                        jawViewerObj.SetScanTrafo(index,
                            jawInfo.CalcTransformation(
                                index, true /* Include table motion */, true /* Include scan motion */, true,
                                true /* Include initial registration*/, false));
                    }
                }

            }
            
            // Hidden for every transition reason, not only forward navigation.
            Owner.UserInterface.ShowProgressBar = false;
            
            base.Leave();
        }

        public override string Information()
        {
            return "MVR_POSTPROCESSING";
        }

        public override AbstractUserInterface.MessageType InformationMsgType()
        {
            return AbstractUserInterface.MessageType.Wait;
        }

        public override BusyStatusHintEnum BusyStatusHint
        {
            get { return BusyStatusHintEnum.IsBusy; }
        }


        /// <param name="progress">The current progress</param>
        /// <param name="userParams">The value of the context parameters specified in StartTask</param>
        private void handleAsyncSubtractionProgress(int progress, object userParams)
        {
            // Called from the worker. BeginInvoke queues setProgress on the UI thread without
            // waiting, so the background command is never blocked by the UI.
            Owner.UserInterface.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action<int>(setProgress), progress);

            GC.KeepAlive(this);
        }


        /// <param name="sender">The worker command issuing the ProgressEvent</param>
        /// <param name="progress">The current progress</param>
        private void handleAsyncProgressEvent(BackgroundThreadControl.RegularCommand sender, int progress)
        {
            // Same marshalling as the subtraction callback. The ICP commands report through an
            // event rather than a callback, which is why this has a different signature.
            Owner.UserInterface.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action<int>(setProgress), progress);

            GC.KeepAlive(this);
        }


        private void setProgress(int progress)
        {
            // Only ever runs on the UI thread, through the dispatcher.
            Owner.UserInterface.Progress = progress;

            GC.KeepAlive(this);
        }
    }
}
