/*
 * Drives one scanner run and turns its measurements into one point cloud per bounding volume. A
 * nested state machine orders the steps. NewScan offers the start dialog and moves to
 * ScanSuspended while the scanner is busy. Once the user confirms, the task goes through Waiting
 * and Scanning, with Paused in between, and ends in Scanned or Aborted. ScannerControl fills a
 * BlockingCollection that a BackgroundWorker drains, cutting each measurement by the live bounding
 * volumes. The scanner's finish report completes the queue. Worker completion then purges the
 * expected empty clouds and calls EndScanning, which chooses the final state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ActivityControl;
using ActivityControl.Actions;
using SO_Data3D;
using AlneVik;
using BelvoVex;
using MelbeRix;
using MelbeRix.Progress;
using RaltaTor;
using Tools;
using SO.ScannerInfo;
using BoundingVolume = RaltaTor.BoundingVolume;
using SColor = System.Drawing.Color;

namespace SO
{
    public class Scan : GeometryTask<List<PointcloudMaybeMeshed>>
    {
        public event EventHandler<ActionEventArgs> BecamePossibleToStart;

        public event System.Action BecameUnpossibleToStart;


        /// <summary>
        /// This holds the current state object. Only ChangeTo and Initialize replace it, and each
        /// public trigger is forwarded to it.
        /// </summary>
        private ScanState m_scanState;

        private readonly string m_scanStrategyName;

        private readonly FolderPath m_directory;
        /// <summary>
        /// PrepareStart builds this value. OnUserDecision and TryStartScan read it later, so a
        /// start needs PrepareStart to have run first.
        /// </summary>
        private ActionEventArgs m_actionEventArgs;
        private readonly string m_title;

        private readonly string m_message;
        /// <summary>
        /// A new queue is made on each start attempt. It is set to null again after the worker has
        /// drained it.
        /// </summary>
        private BlockingCollection<Measurement> m_measurementQueue;

        private readonly BackgroundWorker m_backgroundWorker;

        /// <summary>
        /// Indexes match Result. An entry becomes null once its volume is invalidated, and from
        /// then on measurements skip it.
        /// </summary>
        private readonly List<BoundingVolume> m_boundingVolumes;

        /// <summary>
        /// This is the number of smallest clouds that PurgeSmallestGeometries removes after a scan
        /// finishes normally.
        /// </summary>
        private readonly int m_numberOfVolumesExpectedToBeEmpty;

        private readonly string m_waitMessage;

        private readonly Target m_scanTarget;

        private readonly Func<ScanQuality> m_getScanQuality;

        private readonly Optional<float> m_scanZPosition;

        private readonly bool m_scanZPositionFixed;

        private readonly SharedScanSettings m_sharedScanSettings;

        private readonly CameraScanMode m_cameraMode;

        public Scan(ViewUI viewUi, string scanStrategyName, FolderPath directory, 
            string name, string shortName,
            string title, string message, string waitMessage, Target scanTarget,
            Optional<float> scanZPosition, bool scanZPositionFixed, SharedScanSettings sharedScanSettings, CameraScanMode cameraMode,
            Func<ScanQuality> scanQualityGetter, bool isImpression,
            List<BoundingVolume> boundingVolumes,
            int numberOfVolumesExpectedToBeEmpty = 0) : base(name, shortName, viewUi, 1f)
        {
            m_scanStrategyName = scanStrategyName;

            m_directory = directory;

            m_title = title;
            m_message = message;
            m_waitMessage = waitMessage;
            m_scanTarget = scanTarget;
            m_scanZPosition = scanZPosition;
            m_scanZPositionFixed = scanZPositionFixed;
            m_sharedScanSettings = sharedScanSettings;
            m_cameraMode = cameraMode;
            m_getScanQuality = scanQualityGetter;

            m_backgroundWorker = new BackgroundWorker();

            m_boundingVolumes = boundingVolumes;
            m_numberOfVolumesExpectedToBeEmpty = numberOfVolumesExpectedToBeEmpty;
            m_logger.Trace("SO.Scan.Scan()");

            m_backgroundWorker.DoWork += ConsumeJobQueue;
            m_backgroundWorker.RunWorkerCompleted += JobQueueCompleted;

            BecamePossibleToStart += viewUi.OnScanBecamePossibleToStart;
            BecameUnpossibleToStart += viewUi.OnScanBecameUnpossibleToStart;

            viewUi.UserAnsweredInsertDialog += OnUserDecision;

            abortRequested += OnGeometryTaskAborted;
            Ui.PauseRequestedByUser += OnPauseRequested;
            Ui.UnpauseRequestedByUser += OnUnpause;

            // Result gets one cloud per bounding volume, in the same order, so volume i always
            // fills Result[i].
            Result = new List<PointcloudMaybeMeshed>();
            foreach (BoundingVolume bv in boundingVolumes)
            {
                Result.Add(new PointcloudMaybeMeshed(isImpression));
            }

            Progress.WaitMessage = "";
        }

        private bool m_disposed = false;
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            // Pause handlers are removed here because Ui outlives this task.
            if (disposing)
            {
                // Dispose managed ressources
                DeleteResult();

                Ui.PauseRequestedByUser -= OnPauseRequested;
                Ui.UnpauseRequestedByUser -= OnUnpause;

            }
            m_disposed = true;
            // Hand off to the base class
            base.Dispose(disposing);
        }

        protected override void TriggerWork()
        {
            foreach (PointcloudMaybeMeshed pointcloud in Result)
            {
                FireGeometryAdded(pointcloud);
            }

            // Entering NewScan calls PrepareStart, which offers the start dialog through
            // BecamePossibleToStart.
            GenericState<Scan, ScanState>.Initialize<NewScan>(ref m_scanState, new NewScan(this));
        }

        protected override void RevertWork()
        {
            base.RevertWork();
            // Settings that this scan fixed are released so that other scans can choose them
            // again.
            m_sharedScanSettings.ResetFixBy(this);
            foreach (PointcloudMaybeMeshed pointcloud in Result)
            {
                pointcloud.removeAllMeasurements();
                FireGeometryRemoved(pointcloud);
            }
        }

        public void OnUserDecision(bool startScan)
        {
            // Answers are ignored unless the task is still in NewScan. A decision that arrives
            // after the scanner turned busy therefore starts nothing.
            if (startScan && m_scanState is NewScan)
            {
                ScannerControl.ScanZPosition = OptionalExtensions.FromNullable(m_actionEventArgs.ScanZPosition);
                m_sharedScanSettings.FixOrSuggest(this, 
                    m_actionEventArgs.SelectedTextureScanMode, m_actionEventArgs.SelectedBinningMode);
                // The abort flag is reset before scanning starts, so an earlier abort does not
                // make the consumer discard the new measurements.
                Progress.resetAbortRequested();
                m_scanState.StartScanning();
            }
        }

        private void PrepareStart()
        {
            m_actionEventArgs = new ActionEventArgs { Title = m_title,
                Message = m_message,
                ActionContext = Context.None,
                Actions = new List<ActivityControl.Actions.Action>
                        {
                            new ActivityControl.Actions.Action(s_resources.Dialog_Action_Start, ActionType.Ok, true, false),
                            new ActivityControl.Actions.Action(s_resources.CancelButton, ActionType.Cancel, false, true)
                        },
                ScanTarget = m_scanTarget,
                ScanZPosition = m_scanZPosition.HasValue ? m_scanZPosition.Value : (float?)null,
                FixedScanZPosition = m_scanZPositionFixed,
                ShowTextureScanMode = true,
                CameraMode = m_cameraMode
            };

            SharedFixableScanSetting<TextureScanMode> textureScanModeSetting = m_sharedScanSettings.SharedTextureScanMode;
            // A preselected shared value is copied into the dialog. It is locked only when fixing
            // is enabled for that setting and the setting is fixed.
            if (textureScanModeSetting.GetPreselected().HasValue)
            {
                m_actionEventArgs.SelectedTextureScanMode = textureScanModeSetting.GetPreselected().Value;
                if (m_sharedScanSettings.UseTextureScanModeFixing && textureScanModeSetting.IsFixed())
                {
                    m_actionEventArgs.FixedTextureScanMode = true;
                }
            }

            SharedFixableScanSetting<CameraBinning> cameraBinningSetting = m_sharedScanSettings.SharedHDScanMode;
            if (cameraBinningSetting.GetPreselected().HasValue)
            {
                m_actionEventArgs.SelectedBinningMode = cameraBinningSetting.GetPreselected().Value;
                if (m_sharedScanSettings.UseHDScanModeFixing && cameraBinningSetting.IsFixed())
                {
                    m_actionEventArgs.FixedHDModeSelection = true;
                }
            }

            BecamePossibleToStart(this, m_actionEventArgs);
        }

        public void RaiseWithdrawRequestToStartEvent()
        {
            BecameUnpossibleToStart();
        }

        public void OnScanPaused()
        {
            m_scanState.Pause();
        }

        public void OnScanFinished()
        {
            Ui.GeometryState = ViewUI.State.Scanned;
            FinishedWork();
        }

        public void OnGeometryTaskAborted()
        {
            Progress.WaitMessage = "";
            m_scanState.Abort();
        }

        public void TerminateGeometryTask()
        {
            FinishedWork();
        }

        public bool TryStartScan()
        {
            // The queue is created before StartScan receives it, so measurements go into this
            // attempt's queue.
            m_measurementQueue = new BlockingCollection<Measurement>();

            if (ScannerControl.StartScan(m_scanStrategyName, Name, m_directory,
                                               Progress,
                                               m_getScanQuality(),
                                               m_actionEventArgs.SelectedTextureScanMode,
                                               m_actionEventArgs.SelectedBinningMode,
                                               m_actionEventArgs.CameraMode,
                                               m_measurementQueue))
            {
                // The consumer only starts when the scanner accepts. If StartScan returns false,
                // the state stays Waiting and tries again on the next finish report.
                m_backgroundWorker.RunWorkerAsync();
                return true;
            }
            return false;
        }

        public Measurement GetNextMeasurement()
        {
            try
            {
                // Take blocks until an item arrives. Once CompleteAdding has been called and the
                // queue is empty, Take throws InvalidOperationException, and a null return then
                // ends the consumer loop.
                return m_measurementQueue.Take();
            }
            catch (InvalidOperationException)
            {
                m_logger.Debug("measurement queue stopped.");
                return null;
            }
        }

        public void ConsumeJobQueue(Object sender, DoWorkEventArgs args)
        {
            List<IAsyncResult> addingResults = new List<IAsyncResult>();

            Measurement measurement;
            while ((measurement = GetNextMeasurement()) != null)
            {
                // Once an abort is requested, measurements are still taken off the queue but
                // thrown away, so the loop still reaches the end that CompleteAdding signals.
                if (!getAbortRequested())
                {
                    AddToResultByBoundingVolumes(measurement);
                }
                else
                {
                    m_logger.Info("Abort requested, not adding new measurement");
                }
            }

            m_logger.Debug("consumeJobQueue() all measurements consumed. Waiting for adding to finish...");
            foreach (IAsyncResult addingResult in addingResults)
            {
                System.Runtime.Remoting.Messaging.AsyncResult asyncResult = (System.Runtime.Remoting.Messaging.AsyncResult)addingResult;
                try
                {
                    ((Action<Measurement>)asyncResult.AsyncDelegate).EndInvoke(addingResult);
                }
                catch (Exception ex)
                {
                    m_logger.Error(ex, "Exception occurred during measurementAdded()");
                }
            }
            m_logger.Debug("consumeJobQueue() done");
        }

        public void JobQueueCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            // When the worker failed, the exception is thrown again and EndScanning is not
            // reached, so the state machine stays in Scanning.
            if (e.Error != null)
            {
                m_logger.Error(e.Error, "exception thrown by NSW background worker");
                throw e.Error;
            }
            else
            {
                m_measurementQueue = null;
                m_measurementQueue = null;
                // Purging runs only after a normal completion, when every measurement has been
                // added.
                PurgeSmallestGeometries(m_numberOfVolumesExpectedToBeEmpty);
            }
            m_scanState.EndScanning();
        }


        public void StartRescan(bool doReference, float[] spinAngleOffsets)
        {
            // Rescan files go to the subfolder of the scan directory named after this task.
            ScannerControl.StartRescan(Path.Combine(m_directory.Path, Name), doReference, spinAngleOffsets);
        }

        public void FinishScanning()
        {
            m_logger.Debug("finishScanning() stopping the measurement queue.");

            // Completing the queue lets the consumer drain the remaining items and then stop, and
            // that in turn fires JobQueueCompleted.
            m_measurementQueue.CompleteAdding();
        }

        public void ConsumeRescan(string filename, int rescanGroup)
        {
            // The strongest thinning maps to the middle one for rescans, every other to the low one.
            eSKIPVALUE skipvalue = ActivityControl.Scanner.SkipValueFromScanQuality((SO.ApplicationSettings.Enumerations.ScanQualityTypes)m_getScanQuality().Index) == eSKIPVALUE.STRONG ? eSKIPVALUE.MIDDLE : eSKIPVALUE.LOW;

            // Rescans are loaded from a file on the caller's thread and added straight to Result,
            // without passing through the queue.
            Measurement measurement = ScannerControl.CreateMeasurementFromFilename(filename, skipvalue, true, rescanGroup);
            ScannerControl.TransformMeasurementIntoMountingPlatelRelativeCoordSystem(measurement);
            // The transform into mounting-plate coordinates is saved back into the same pcm file
            // before the measurement is tagged with its rescan group.
            measurement.saveTrafoToExistingPcmFile(new PcmFilePath(filename));
            measurement.setAsRescan(rescanGroup);

            AddToResultByBoundingVolumes(measurement);
        }

        private void OnPauseRequested()
        {
            // The handler is attached before the pause is requested, so the scanner's pause report
            // is not missed.
            ScannerControl.ScanPaused += OnScanPaused;
            ScannerControl.RequestPause();
        }

        private void OnUnpause()
        {
            // The pause handler is detached first, so a late pause report cannot send the state
            // back to Paused.
            ScannerControl.ScanPaused -= OnScanPaused;
            m_scanState.Unpause();
            ScannerControl.Unpause();
        }

        private void InvalidateBoundingVolume(int i)
        {
            Result[i].removeAllMeasurements();
            FireGeometryRemoved(Result[i]);
            // The cloud stays in Result with its index unchanged. Only the volume is set to null,
            // so later cuts skip it.
            m_boundingVolumes[i] = null;
        }

        private void PurgeSmallestGeometries(int numberOfGeometriesToPurge)
        {
            if (numberOfGeometriesToPurge <= 0)
            {
                return;
            }

            // Sizes are computed in parallel, one task per cloud, and the code waits for all of
            // them before selecting.
            List<Task<int>> sizeCalculationTasks = new List<Task<int>>();
            foreach (PointcloudMaybeMeshed pcm in Result)
            {
                Task<int> task = Task.Factory.StartNew(pcm.calcSize);
                sizeCalculationTasks.Add(task);
            }
            Task.WaitAll(sizeCalculationTasks.ToArray());

            List<int> sizes = new List<int>();
            foreach (Task<int> task in sizeCalculationTasks)
            {
                sizes.Add(task.Result);
            }

            // Each round takes the first index of the current minimum and then raises its size to
            // int.MaxValue so that it is not picked again. With sizes [500, 20, 300] and a purge
            // count of 2, index 1 goes first and index 2 second.
            for (int j = 0; j < numberOfGeometriesToPurge; j++)
            {
                int minSize = sizes.Min();
                int index = sizes.IndexOf(minSize);

                InvalidateBoundingVolume(index);
                sizes[index] = int.MaxValue;
            }
        }

        private void AddToResultByBoundingVolumes(Measurement measurement)
        {
            List<Task<Tuple<int, Measurement>>> measurementCutTasks = new List<Task<Tuple<int, Measurement>>>(m_boundingVolumes.Count);
            // inPlace is true only when exactly one volume is still live, that is, when a single
            // cut task uses this measurement.
            bool inPlace = m_boundingVolumes.Count(e => e != null) == 1;
            for (int i = 0; i < m_boundingVolumes.Count; i++)
            {
                if (m_boundingVolumes[i] != null)
                {
                    // idx copies i, so each lambda captures its own index rather than the changing
                    // loop variable. For volumes [A, null, C], two tasks are started, for indexes
                    // 0 and 2.
                    int idx = i;
                    measurementCutTasks.Add(Task.Factory.StartNew(() => new Tuple<int, Measurement>(idx, CutMeasurements.CutOneMeasurement(measurement, m_boundingVolumes[idx], inPlace))));
                }
            }
            // Task.Result waits for each cut in list order. Each piece is added to the cloud at
            // its volume's index on this thread.
            foreach (Task<Tuple<int, Measurement>> task in measurementCutTasks)
            {
                int index = task.Result.Item1;
                Measurement cutMeasurement = task.Result.Item2;
                Result[index].addMeasurement(cutMeasurement);
            }
        }

        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        #region State pattern

        internal class ScanState : GenericState<Scan, ScanState>
        {
            public ScanState(Scan machine) : base(machine)
            {
            }

            /// <summary>
            /// The default triggers do nothing, so a trigger that comes in the wrong state is
            /// ignored.
            /// </summary>
            public virtual void StartScanning()
            {
            }

            public virtual void EndScanning()
            {
            }

            public virtual void Abort()
            {
                // The default abort ends the task at once. Scanning and Paused override it because
                // a scanner run is already in progress.
                ChangeTo<Aborted>(ref m_machine.m_scanState, new Aborted(m_machine));
            }

            public virtual void Pause()
            {
            }

            public virtual void Unpause()
            {
            }
        }

        internal class NewScan : ScanState
        {
            public NewScan(Scan machine) : base(machine)
            {
            }

            protected override void Enter()
            {
                // While the start is on offer, a busy scanner suspends this scan. Leave detaches
                // that handler again.
                ScannerControl.ScannerBecameBusy += Suspend;
                m_machine.PrepareStart();
            }

            protected override void Leave()
            {
                ScannerControl.ScannerBecameBusy -= Suspend;
            }

            public override void StartScanning()
            {
                ChangeTo<Waiting>(ref m_machine.m_scanState, new Waiting(m_machine));
            }

            public void Suspend()
            {
                ChangeTo<ScanSuspended>(ref m_machine.m_scanState, new ScanSuspended(m_machine));
            }
        }

        internal class ScanSuspended : ScanState
        {
            private Action<bool> m_scanFinishedHandler;

            public ScanSuspended(Scan machine) : base(machine)
            {
                // The handler is kept in a field so that Leave removes the same delegate it added.
                m_scanFinishedHandler = _ => { Resume(); };
            }

            protected override void Enter()
            {
                ScannerControl.ScanFinished += m_scanFinishedHandler;
                // The start offer is withdrawn while the scanner is busy. When the scanner reports
                // a finish, Resume goes back to NewScan, which offers the start again.
                m_machine.RaiseWithdrawRequestToStartEvent();
            }

            protected override void Leave()
            {
                ScannerControl.ScanFinished -= m_scanFinishedHandler;
            }

            public void Resume()
            {
                ChangeTo<NewScan>(ref m_machine.m_scanState, new NewScan(m_machine));
            }
        }

        internal class Waiting : ScanState
        {
            private Action<bool> m_scanFinishedHandler;

            public Waiting(Scan machine) : base(machine)
            {
                m_scanFinishedHandler = _ => { OnScanFinished(); };
            }

            protected override void Enter()
            {
                // The finish handler is attached before the start attempt. If the scanner refuses,
                // the next finish report re-enters this state and tries again.
                ScannerControl.ScanFinished += m_scanFinishedHandler;
                if (m_machine.TryStartScan())
                {
                    ChangeTo<Scanning>(ref m_machine.m_scanState, new Scanning(m_machine));
                }
            }

            protected override void Leave()
            {
                ScannerControl.ScanFinished -= m_scanFinishedHandler;
            }

            public void OnScanFinished()
            {
                ReEnter();
            }
        }

        internal class Scanning : ScanState
        {
            bool m_lastScanWasAborted;

            public Scanning(Scan machine) : base(machine)
            {
            }

            /// <summary>
            /// This stores whether the scanner aborted and closes the queue. The state is not
            /// changed here but in EndScanning, after the worker has drained all measurements.
            /// </summary>
            public void OnScanFinished(bool lastScanWasAborted)
            {
                m_lastScanWasAborted = lastScanWasAborted;
                m_logger.Debug($"Scan.FinishScanning: Scan was {(m_lastScanWasAborted ? "aborted" : "finished")}");
                m_machine.FinishScanning();
            }

            public override void EndScanning()
            {
                if (m_lastScanWasAborted)
                {
                    ChangeTo<Aborted>(ref m_machine.m_scanState, new Aborted(m_machine));
                }
                else
                {
                    ChangeTo<Scanned>(ref m_machine.m_scanState, new Scanned(m_machine));
                }
            }

            protected override void Enter()
            {
                ScannerControl.ScanFinished += OnScanFinished;
                m_machine.Progress.WaitMessage = m_machine.m_waitMessage;
            }

            protected override void Leave()
            {
                ScannerControl.ScanFinished -= OnScanFinished;
            }

            /// <summary>
            /// Only the scanner is told to abort. Its finish report, with lastScanWasAborted true,
            /// then drains the queue and moves to Aborted through EndScanning.
            /// </summary>
            public override void Abort()
            {
                ScannerControl.AbortScan();
            }

            public override void Pause()
            {
                ChangeTo<Paused>(ref m_machine.m_scanState, new Paused(m_machine));
            }
        }

        internal class Paused : ScanState
        {
            public Paused(Scan machine) : base(machine)
            {
            }

            protected override void Enter()
            {
            }

            protected override void Leave()
            {
                // Any way out of Paused resumes the scanner, including Unpause and Abort.
                ScannerControl.Unpause();
            }

            public override void Unpause()
            {
                ChangeTo<Scanning>(ref m_machine.m_scanState, new Scanning(m_machine));
            }

            public override void Abort()
            {
                // Returns to Scanning so the scanner's abort report ends the scan and drains the
                // queue.
                ChangeTo<Scanning>(ref m_machine.m_scanState, new Scanning(m_machine));
                ScannerControl.AbortScan();
            }
        }

        internal class Scanned : ScanState
        {
            public Scanned(Scan machine) : base(machine)
            {
            }

            protected override void Enter()
            {
                // Reaching Scanned marks the view as scanned and finishes the geometry task.
                m_machine.OnScanFinished();
            }
        }

        internal class Aborted : ScanState
        {
            public Aborted(Scan machine) : base(machine)
            {
            }

            protected override void Enter()
            {
                // Reaching Aborted finishes the geometry task without marking the view as scanned.
                m_machine.TerminateGeometryTask();
            }
        }

        #endregion
    }
}
