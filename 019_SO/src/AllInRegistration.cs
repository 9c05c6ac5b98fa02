/*
 * Runs an interactive multi-view registration as a geometry task whose result is a list of
 * transforms, one per scan, for each object other than the master. The constructor wraps the
 * vestibular geometry and each segment in an add-to-registration step and makes each step a
 * dependency. TriggerWork copies those steps' results into the shared task description and starts
 * an AllInRegistrationTask with a completed handler and a canceled handler. Each handler unhooks
 * both handlers and queues CleanUpMVR on the current dispatcher. CleanUpMVR releases the view
 * controls and queues FinishClosing, which uses m_mvrCanceled to choose between aborting and
 * stopping the UI interaction and then calls FinishedWork.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BelvoVex;
using AlneVik;
using RaltaTor;
using ScanModeling;
using SO.Resources;
using Tools;
using SO.Resources.DummyTranslations;
using SO_Data3D;
using MultiViewRegistration;

namespace SO
{
    public class AllInRegistration<VestType, SegmentType> : GeometryTask<List<List<SimpleTrafo>>>
    where VestType : PointcloudMaybeMeshed
    where SegmentType : PointcloudMaybeMeshed
    {

        private readonly AddGeometryToMVRegistration<VestType> m_vestibular;
        private readonly List<AddGeometryToMVRegistration<SegmentType>> m_segments;
        private readonly AllInRegistrationTaskDesc m_regTaskDesc;
        private AllInRegistrationTask m_regTask;
        private readonly RegistrationTask.CompletedEvent m_taskCompletedHandler;
        private readonly RegistrationTask.NotifyEvent m_taskCanceledHandler;
        private readonly MVRViewUI m_multiViewRegistrationUI;
        /// <summary>
        /// Set by the two registration handlers and read later by FinishClosing, after two
        /// dispatcher hops, to choose between abort and stop.
        /// </summary>
        private bool m_mvrCanceled;

        public AllInRegistration(ViewUI viewUi, GeometryTask<VestType> vestibular, List<GeometryTask<SegmentType>> segments, List<string> segmentNames, List<bool> flipFlags, MVRViewUI multiViewRegistrationUI) : base("AllInRegistration", "Registration", viewUi, 10)
        {
            m_regTaskDesc = new AllInRegistrationTaskDesc();
            // The handlers are kept in fields so that TriggerWork subscribes the same delegate
            // instances that the handlers later remove.
            m_taskCompletedHandler = OnRegistrationFinished;
            m_taskCanceledHandler = OnRegistrationCanceled;
            m_multiViewRegistrationUI = multiViewRegistrationUI;

            m_vestibular = new AddGeometryToMVRegistration<VestType>(viewUi, vestibular, "Vestibular", m_regTaskDesc.GetRegistrationType(),Settings.ViewerObjectColor, true, false);
            AddDependency(m_vestibular);
            m_segments = new List<AddGeometryToMVRegistration<SegmentType>>();
            for (int j = 0; j < segments.Count; j++)
            {
                // segmentNames and flipFlags are indexed by segment position, so each must hold at
                // least segments.Count entries or this line throws.
                AddGeometryToMVRegistration<SegmentType> step = new AddGeometryToMVRegistration<SegmentType>(viewUi, segments[j], segmentNames[j], m_regTaskDesc.GetRegistrationType(), Settings.ViewerSegmentationColor2, true, flipFlags[j]);
                AddDependency(step);
                m_segments.Add(step);
            }

            abortRequested += OnAbortRequested;
            // Starts empty because OnRegistrationFinished only appends to it.
            Result = new List<List<SimpleTrafo>>();
        }

        public void OnRegistrationFinished(RegistrationTask task, RegistrationSummary summary)
        {
            m_mvrCanceled = false;

            for (int i = 0; i < summary.NumberOfObjects; i++)
            {
                RegistrationSummary.ObjectSummary objectSummary = summary[i];

                // The master object gets no entry, so with 4 objects and master index 0, Result
                // holds the lists for objects 1, 2 and 3, in that order.
                if (i == task.Description.GetMasterObjectIndex())
                    continue;

                List<SimpleTrafo> result = new List<SimpleTrafo>();
                for (int j = 0; j < objectSummary.NumberOfScans; ++j)
                {
                    Matrix4f trafo = objectSummary[j];
                    result.Add(Matrix4f.toSimpleTrafo(trafo));
                }
                Result.Add(result);
            }

            // Unhooking here stops a later event from this task reaching the handlers a second
            // time.
            task.TaskCompleted -= m_taskCompletedHandler;
            task.TaskCanceled -= m_taskCanceledHandler;

            // Cleanup is queued instead of called directly, so it runs after this event callback
            // has returned.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<RegistrationTask>(CleanUpMVR), task);
        }

        public void OnRegistrationCanceled(RegistrationTask task)
        {
            m_logger.Trace("SO.AllInRegistration.OnRegistrationCanceled()");

            m_mvrCanceled = true;
            task.TaskCompleted -= m_taskCompletedHandler;
            task.TaskCanceled -= m_taskCanceledHandler;

            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<RegistrationTask>(CleanUpMVR), task);
        }

        protected override void TriggerWork()
        {
            m_multiViewRegistrationUI.StartInteraction();

            // Segments are added in constructor order, so the object order in the description
            // follows m_segments.
            m_regTaskDesc.Jaw = m_vestibular.Result;

            foreach (AddGeometryToMVRegistration<SegmentType> addGeometryToMVRegistration in m_segments)
            {
                m_regTaskDesc.AddObject(addGeometryToMVRegistration.Result);
            }

            m_regTask = new AllInRegistrationTask(m_multiViewRegistrationUI, m_regTaskDesc);
            // Both handlers are attached before Start so that an event raised during Start still
            // reaches them.
            m_regTask.TaskCompleted += m_taskCompletedHandler;
            m_regTask.TaskCanceled += m_taskCanceledHandler;
            m_regTask.Start();
        }

        protected override void RevertWork()
        {
            base.RevertWork();

            // AddObject appends, so the objects must be cleared here or a second TriggerWork would
            // register every segment twice.
            m_regTaskDesc.Jaw = null;
            m_regTaskDesc.ClearObjects();

            m_regTask = null;
            m_regTask = null;
            Result = null;

            // A fresh empty list is needed because the completion handler adds to Result without
            // creating it.
            Result = new List<List<SimpleTrafo>>();
        }



        private void CleanUpMVR(RegistrationTask task)
        {
            m_logger.Trace("AllInRegistration.CleanUpMVR()");

            task.Cleanup(true);

            // Releases view controls 0 and 1 after the task cleanup.
            task.ViewControls.ReleaseViewControl(0);
            task.ViewControls.ReleaseViewControl(1);

            // give it a bit time to actually clean up, call FinishClosing
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(FinishClosing));
        }

        private void FinishClosing()
        {
            m_logger.Trace("SO.AllInRegistration.FinishClosing(), MVR canceled: {0}", m_mvrCanceled.ToString());

            // On cancel, the task is flagged as aborted before the UI interaction is aborted; on
            // completion, the interaction is only stopped. FinishedWork runs in both cases.
            if (m_mvrCanceled)
            {
                setAbortRequested();
                m_multiViewRegistrationUI.AbortInteraction();
            }
            else
            {
                m_multiViewRegistrationUI.StopInteraction();
            }

            FinishedWork();
        }

        private void OnAbortRequested()
        {
            // Only a started task is canceled; the cancel click is posted to the UI thread's
            // dispatcher instead of being run on the caller's thread.
            if (m_regTask != null)
            {
                m_multiViewRegistrationUI.UiThreadDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(m_multiViewRegistrationUI.OnCancelClicked));
            }
        }

    }
}
