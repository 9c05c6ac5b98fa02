/*
 * Drives one scan step as a state machine. It offers a start dialog, starts the scanner once the
 * user agrees, and fills its result geometries from measurements that the scanner pushes into a
 * blocking queue. A background worker drains that queue and passes each measurement through the
 * optional post-processing steps, which map it to result indices. It then adds the outputs to the
 * matching geometries. Scanner and user events move the state between new, suspended, waiting,
 * scanning, paused, scanned and aborted, and the last two end the task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.Concurrent;
using System.IO;
using ActivityControl;
using ActivityControl.Actions;
using SO.ApplicationSettings.Enumerations;
using SO_Data3D;
using AlneVik;
using SO.Resources;
using SO.ScannerInfo;
using MelbeRix.Progress;
using BelvoVex;
using Trace = System.Diagnostics.Trace;

namespace SO.ScanWorkflow.ScanProcedure.DependencyGraph.Operations.Scan
{
    internal sealed class Scan : GeometryTask<List<PointcloudMaybeMeshed>>
    {
        #region Miscellaneous

        private static readonly ResourceManager s_resources = ResourceManager.Instance;
        /// <summary>
        /// Base for the states. Operations that a state does not override do nothing, except Abort,
        /// which by default goes straight to Aborted without telling the scanner.
        /// </summary>
        internal class ScanState : GenericState<Scan, ScanState>
        {
            public ScanState(Scan machine) : base(machine){}
            public virtual void StartScanning(){}
            public virtual void EndScanning(){}
            public virtual void Abort(){ChangeTo<Aborted>(ref StateMachine.m_scanState, new Aborted(StateMachine));}
            public virtual void Pause(){}
            public virtual void Unpause(){}
        }

        internal sealed class NewScan : ScanState
        {
            public NewScan(Scan machine) : base(machine) { }

            /// <summary>
            /// Each entry offers the start dialog again, including after a suspension resumes.
            /// While in this state, a scanner that becomes busy suspends the offer.
            /// </summary>
            protected override void Enter() 
            { 
                ScannerControl.ScannerBecameBusy += Suspend;
                StateMachine.PrepareStart();
            }

            protected override void Leave() 
            { 
                ScannerControl.ScannerBecameBusy -= Suspend;
            }
            
            public override void StartScanning()
            {
                ChangeTo<Waiting>(ref StateMachine.m_scanState, new Waiting(StateMachine));
            }
        
            public void Suspend()
            {
                ChangeTo<ScanSuspended>(ref StateMachine.m_scanState, new ScanSuspended(StateMachine));
            }
        }

        /// <summary>
        /// Entered when the scanner becomes busy before the user has started. The start offer is
        /// withdrawn, and once the scanner reports a finished scan the machine returns to NewScan
        /// to offer it again.
        /// </summary>
        internal sealed class ScanSuspended : ScanState
        {
            /// <summary>
            /// Kept in a field so that Leave removes the same delegate instance that Enter added; a
            /// new lambda would not match and would stay subscribed.
            /// </summary>
            private readonly Action<bool> m_scanFinishedHandler;

            public ScanSuspended(Scan machine) : base(machine)
            {
                m_scanFinishedHandler = _ => Resume();
            }

            protected override void Enter() 
            {
                ScannerControl.ScanFinished += m_scanFinishedHandler;
                StateMachine.RaiseWithdrawRequestToStartEvent();
            }
            protected override void Leave() 
            {
                ScannerControl.ScanFinished -= m_scanFinishedHandler;
            }

            public void Resume()
            {
                ChangeTo<NewScan>(ref StateMachine.m_scanState, new NewScan(StateMachine));    
            }
        }
        
        /// <summary>
        /// Tries to start the scanner on entry and moves to Scanning when that succeeds. Otherwise
        /// it stays in this state and calls ReEnter whenever the scanner reports a finished scan.
        /// </summary>
        internal sealed class Waiting : ScanState
        {
            private readonly Action<bool> m_scanFinishedHandler;

            public Waiting(Scan machine) : base(machine)
            {
                m_scanFinishedHandler = _ => OnScanFinished();
            }

            protected override void Enter()
            {
                ScannerControl.ScanFinished += m_scanFinishedHandler;
                if (StateMachine.TryStartScan())
                {
                    ChangeTo<Scanning>(ref StateMachine.m_scanState, new Scanning(StateMachine));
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
        
        /// <summary>
        /// Active while the scanner produces measurements. Finishing happens in two phases: the
        /// scanner's finished event only completes the queue, and EndScanning is called later,
        /// after the worker has drained it, to choose Scanned or Aborted.
        /// </summary>
        internal sealed class Scanning : ScanState
        {
            /// <summary>
            /// Set by the scanner's finished event and read by EndScanning. A new Scanning instance
            /// created after a pause starts with false.
            /// </summary>
            private bool m_lastScanWasAborted;

            public Scanning(Scan machine) : base(machine){}
            
            public void OnScanFinished(bool lastScanWasAborted)
            {
                m_lastScanWasAborted = lastScanWasAborted;
                m_logger.Debug("Scan.FinishScanning: Scan was " + (m_lastScanWasAborted ? "aborted" : "finished"));
                StateMachine.FinishScanning();
            }

            public override void EndScanning()
            {
                if (m_lastScanWasAborted)
                {
                    ChangeTo<Aborted>(ref StateMachine.m_scanState, new Aborted(StateMachine));
                }
                else
                {
                    ChangeTo<Scanned>(ref StateMachine.m_scanState, new Scanned(StateMachine));
                }
            }

            protected override void Enter() 
            { 
                // The method group is added and removed directly, so Leave removes the same
                // handler without a stored delegate.
                ScannerControl.ScanFinished += OnScanFinished;
                // The wait message appears only once the scan is running; OnGeometryTaskAborted
                // clears it again.
                StateMachine.Progress.WaitMessage = StateMachine.m_waitMessage;
            }
            
            protected override void Leave() 
            { 
                ScannerControl.ScanFinished -= OnScanFinished;
            }
            
            /// <summary>
            /// Stays in Scanning. The scanner's finished event, carrying the aborted flag, then
            /// leads through the queue drain to Aborted.
            /// </summary>
            public override void Abort()
            {
                ScannerControl.AbortScan();
            }

            /// <summary>
            /// Only Scanning and its Pause override react to the scanner's paused event; every
            /// other state ignores it.
            /// </summary>
            public override void Pause()
            {
                ChangeTo<Paused>(ref StateMachine.m_scanState, new Paused(StateMachine));
            }
        }

        /// <summary>
        /// Leaving this state always unpauses the scanner, including when an abort moves it back
        /// to Scanning to stop the scan, so a paused scanner is not left hanging.
        /// </summary>
        internal sealed class Paused : ScanState
        {
            public Paused(Scan machine) : base(machine)
            {
            }

            protected override void Enter()
            {
            }

            protected override void Leave()
            {
                ScannerControl.Unpause();
            }

            public override void Unpause()
            {
                ChangeTo<Scanning>(ref StateMachine.m_scanState, new Scanning(StateMachine));
            }

            /// <summary>
            /// Returns to Scanning first, so its finished handler is subscribed when Scanning.Abort
            /// tells the scanner to abort.
            /// </summary>
            public override void Abort()
            {
                ChangeTo<Scanning>(ref StateMachine.m_scanState, new Scanning(StateMachine));
                StateMachine.m_scanState.Abort();
            }
        }
        
        internal sealed class Scanned : ScanState
        {
            public Scanned(Scan machine) : base(machine){}
            
            protected override void Enter() 
            { 
                StateMachine.OnScanFinished();
            }
        }
        
        internal sealed class Aborted : ScanState
        {
            public Aborted(Scan machine) : base(machine){}
            
            protected override void Enter() 
            { 
                 // Ends the task without setting the scanned geometry state or completing
                 // progress.
                 StateMachine.TerminateGeometryTask();
            }
        }
        #endregion
        
        /// <summary>
        /// Stores the current state
        /// </summary>
        private ScanState m_scanState;
        private readonly List<string> m_scanStrategyNames;
        private readonly FolderPath m_directory;

        /// <summary>
        /// Dialog arguments built by PrepareStart. The user's choices in them are read back when
        /// the user agrees and when the scanner is started.
        /// </summary>
        private ActionEventArgs m_actionEventArgs;
        private readonly string m_title;
        private readonly string m_message;

        /// <summary>
        /// Collection of the measurements coming from the different scanners
        /// </summary>
        private BlockingCollection<(Measurement, string)> m_measurementQueue;
        /// <summary>
        /// Parse the measurement queue
        /// </summary>
        private readonly BackgroundWorker m_backgroundWorker;
        private readonly List<IScanPostProcessingStep> m_postProcessing;
        private readonly string m_waitMessage;
        private readonly Target m_scanTarget;
        private readonly Func<ScanQualityTypes> m_getScanQuality;
        private readonly bool m_forcePrimaryCameraOnly;
        private readonly float? m_scanZPosition;
        private readonly bool m_scanZPositionFixed;
        private readonly SharedScanSettings m_sharedScanSettings;
        private readonly Tools.CameraScanMode m_cameraMode;
        private bool m_disposed;

        internal Scan(
            TabVM tabVm,
            List<string> scanStrategyNames,
            FolderPath directory,
            string name,
            string shortName,
            string title, 
            string message, 
            string waitMessage, 
            Target scanTarget,
            float? scanZPosition,
            bool scanZPositionFixed,
            SharedScanSettings sharedScanSettings,
            Tools.CameraScanMode cameraMode,
            Func<ScanQualityTypes> scanQualityGetter,
            bool isImpression,
            bool forcePrimaryCameraOnly,
            List<IScanPostProcessingStep> postProcessing,
            float progressWeight = 7f) : base(name, shortName, tabVm, progressWeight)
        {
            m_scanStrategyNames = scanStrategyNames;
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
            m_forcePrimaryCameraOnly = forcePrimaryCameraOnly;

            m_backgroundWorker = new BackgroundWorker();
            
            m_postProcessing = postProcessing;

            m_logger.Trace("SO.Scan.Scan()");

            #region Set up background worker (Producer/Consumer queue)
            m_backgroundWorker.DoWork += ConsumeJobQueue;
            m_backgroundWorker.RunWorkerCompleted += JobQueueCompleted;
            #endregion

            #region Register UI events
            BecamePossibleToStart += tabVm.OnScanBecamePossibleToStart;
            BecameUnpossibleToStart += tabVm.OnScanBecameUnpossibleToStart;
            tabVm.UserAnsweredInsertDialog += OnUserDecision;
            abortRequested += OnGeometryTaskAborted;
            ViewModel.PauseRequestedByUser += OnPauseRequested;
            ViewModel.UnpauseRequestedByUser += OnUnpause;
            #endregion

            // Initialize Result and WaitMessage because unfortunately ViewModel
            // accesses Scan.Result if scan status is Succeeded
            Result = new List<PointcloudMaybeMeshed>();
            // Creates one geometry per result index of the last post-processing step, or one
            // geometry when there is no step. For example, a last step cutting into three bounding
            // volumes yields three entries.
            for (var i = 0; i < (m_postProcessing?.LastOrDefault()?.ResultCount ?? 1); i++)
            {
                Result.Add(new PointcloudMaybeMeshed(isImpression));   
            }
            
            Progress.WaitMessage = "";
        }
        
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return early, so the result is deleted and the handlers are removed
            // once.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                DeleteResult();
                ViewModel.PauseRequestedByUser -= OnPauseRequested;
                ViewModel.UnpauseRequestedByUser -= OnUnpause;
            }

            m_disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Announces every result geometry before the state machine starts, because entering
        /// NewScan raises the start offer at once.
        /// </summary>
        protected override void TriggerWork()
        {
            foreach (var result in Result)
            {
                FireGeometryAdded(result);    
            }

            GenericState<Scan, ScanState>.Initialize(ref m_scanState, new NewScan(this));
        }
        

        /// <summary>
        /// Undoes a scan. Each post-processing step is reset (a bounding-volume cut makes all its
        /// volumes active again), this task's fixing of the shared scan settings is released, and
        /// each geometry is emptied and announced as removed.
        /// </summary>
        protected override void RevertWork()
        {
            base.RevertWork();
            m_postProcessing?.ForEach(a => a.Reset());
            m_sharedScanSettings.ResetFixBy(this);
            foreach (var result in Result)
            {
                result.removeAllMeasurements(); 
                FireGeometryRemoved(result);
            }
        }
        


        /// <summary>
        /// Ignored unless the user chose to start while the machine is still in NewScan. The abort
        /// flag is cleared before starting so that ConsumeJobQueue keeps the new measurements.
        /// </summary>
        private void OnUserDecision(bool startScan)
        {
            if (startScan && m_scanState is NewScan)
            {
                ScannerControl.ScanZPosition = m_actionEventArgs.ScanZPosition;
                m_sharedScanSettings.FixOrSuggest(this, m_actionEventArgs.SelectedTextureScanMode, m_actionEventArgs.SelectedBinningMode);
                Progress.resetAbortRequested();
                m_scanState.StartScanning();
            }
        }

        /// <summary>
        /// Texture and binning modes start from the shared preselection and are locked in the
        /// dialog only when fixing is enabled and the setting is already fixed. Forcing the primary
        /// camera overrides the camera mode and hides its selection.
        /// </summary>
        private void PrepareStart()
        {
            m_actionEventArgs = new ActionEventArgs
            {
                Title = m_title,
                Message = m_message,
                ActionContext = Context.BackgroundScan,
                Actions = new List<ActivityControl.Actions.Action>(2){
                    new ActivityControl.Actions.Action(s_resources.Scan, ActionType.DentalscanOnMount, true, false),
                    new ActivityControl.Actions.Action(s_resources.CancelButton, ActionType.Cancel, false, true)
                },
                ScanTarget = m_scanTarget,
                ScanZPosition = m_scanZPosition,
                FixedScanZPosition = m_scanZPositionFixed,
                ShowTextureScanMode = true,
                CameraMode = m_cameraMode,
            };

            SharedFixableScanSetting<TextureScanMode> textureScanMode = m_sharedScanSettings.SharedTextureScanMode;
            m_actionEventArgs.SelectedTextureScanMode = textureScanMode.GetPreselected();
            if (m_sharedScanSettings.UseTextureScanModeFixing && textureScanMode.IsFixed())
            {
                m_actionEventArgs.FixedTextureScanMode = true;
            }

            SharedFixableScanSetting<CameraBinningTypes> binningMode = m_sharedScanSettings.SharedHDScanMode;
            m_actionEventArgs.SelectedBinningMode = binningMode.GetPreselected();
            if (m_sharedScanSettings.UseHDScanModeFixing && binningMode.IsFixed())
            {
                m_actionEventArgs.FixedHDModeSelection = true;
            }

            if (m_forcePrimaryCameraOnly)
            {
                m_actionEventArgs.CameraMode = Tools.CameraScanMode.PrimaryCamera;
                m_actionEventArgs.ShowCameraScanModeSelection = false;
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
            ViewModel.GeometryState = TabVM.State.Scanned;
            Progress.completeProgress();
            FinishedWork();
        }

        /// <summary>
        /// Clears the wait message and forwards the abort to the current state; what happens next
        /// differs per state.
        /// </summary>
        public void OnGeometryTaskAborted()
        {
            Progress.WaitMessage = "";
            m_scanState.Abort();
        }

        public void TerminateGeometryTask()
        {
            FinishedWork();
        }

        #region Event declaration

        /// <summary>
        /// Event is raised when the scan is ready to be started by the user
        /// </summary>
        public event EventHandler<ActionEventArgs> BecamePossibleToStart;

        /// <summary>
        /// Event is raised when a scan was pending but is not possible to start unexpectedly
        /// </summary>
        public event System.Action BecameUnpossibleToStart;

        #endregion

        #region Advanced functionality

        /// <summary>
        /// Each attempt gets a new queue for the scanner to fill. Scanner progress is capped at 99,
        /// so 100 is reached only through completeProgress after a successful finish. The consumer
        /// worker starts only if the scanner accepted the start.
        /// </summary>
        public bool TryStartScan()
        {
            m_measurementQueue = new BlockingCollection<(Measurement, string)>();
            var scannerProgress = new Progress();
            scannerProgress.progressChanged +=  p => Progress.Value = System.Math.Min(99f, p.Value);

            if (ScannerControl.StartScan(
                m_scanStrategyNames,
                Name,
                m_directory,
                scannerProgress, 
                m_getScanQuality(), 
                m_actionEventArgs.SelectedTextureScanMode,
                m_actionEventArgs.SelectedBinningMode,
                m_actionEventArgs.CameraMode,
                m_measurementQueue))
            {
                m_backgroundWorker.RunWorkerAsync();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used to specify what should happen if the user requests a pause
        /// </summary>
        private void OnPauseRequested()
        {
            // Subscribed per request and removed again in OnUnpause, so the scanner's paused event
            // reaches the state machine only after a user has asked for a pause.
            ScannerControl.ScanPaused += OnScanPaused;
            ScannerControl.RequestPause();
        }
        
        /// <summary>
        /// Used to specify what should happen upon an unpause request from user
        /// </summary>
        private void OnUnpause()
        {
            ScannerControl.ScanPaused -= OnScanPaused;
            m_scanState.Unpause();
            ScannerControl.Unpause();
        }

        /// <summary>
        /// Waits for the queue to get new measurement until it finishes
        /// </summary>
        public (Measurement, string)? GetNextMeasurement()
        {
            try
            {
                // Take blocks until an item arrives. Items queued before CompleteAdding are still
                // delivered. Once the queue is completed and empty, Take throws
                // InvalidOperationException, which ends the consumer loop through a null return.
                return m_measurementQueue.Take();
            }
            catch (InvalidOperationException)
            {
                m_logger.Debug("measurement queue stopped.");
                return null;
            }
        }

        public void ConsumeJobQueue(object sender, DoWorkEventArgs args)
        {
            (Measurement measurement, string strategyName)? measurementAndStrategy;
            while ((measurementAndStrategy = GetNextMeasurement()) != null)
            {
                if (!getAbortRequested()) // don't add a measurement taken during an abort request
                {
                    AddMeasurementWithPostProcessing(measurementAndStrategy.Value.measurement, measurementAndStrategy.Value.strategyName);
                }
                else
                {
                    m_logger.Info($"Abort requested, not adding new measurement");
                }
            }
            m_logger.Debug("consumeJobQueue() done");
            // Waits for the scanner's asynchronous threads before the worker reports completion,
            // so JobQueueCompleted runs only after them.
            ScannerControl.WaitForAsyncThreads();
            m_logger.Debug("ScannerControl async threads finished");
        }

        /// <summary>
        /// Runs once the queue is drained. A worker error is rethrown; otherwise each
        /// post-processing step gets a final pass over the results, such as purging geometries
        /// expected to be empty, before EndScanning chooses Scanned or Aborted.
        /// </summary>
        public void JobQueueCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                m_logger.Error(e.Error, "exception thrown by NSW background worker");
                throw e.Error;
            }

            m_measurementQueue = null;
            
            if (m_postProcessing != null)
            {
                foreach (var postProcessing in m_postProcessing)
                {
                    postProcessing.ScanCompleted(Result, FireGeometryRemoved);
                }
            }

            m_scanState.EndScanning();
        }

        public void StartRescan(bool doReference, float[] spinAngleOffsets)
        {
            // The rescan data lies under this task's name inside the scan directory.
            ScannerControl.StartRescan(Path.Combine(m_directory.Path, Name), doReference, spinAngleOffsets);
        }

        /// <summary>
        /// Lets the consumer drain whatever is already queued and then stop. Scanning calls it when
        /// the scanner reports the scan as finished.
        /// </summary>
        public void FinishScanning()
        {
            m_logger.Debug("finishScanning() stopping the measurement queue.");
            // stop taking measurements from the queue
            m_measurementQueue.CompleteAdding();
        }

        public void ConsumeRescan(string filename, int rescanGroup)
        {
            // A quality that maps to STRONG (every fourth pixel) uses MIDDLE for the rescan; any
            // other quality uses LOW (every second pixel).
            eSKIPVALUE skipValue = Scanner.SkipValueFromScanQuality(m_getScanQuality()) == eSKIPVALUE.STRONG
                ? eSKIPVALUE.MIDDLE
                : eSKIPVALUE.LOW;
            Measurement measurement = ScannerControl.CreateMeasurementFromFilename(filename, skipValue,
                processMountingPlateCoordSys: true, rescanGroup);
            // The transform into the mounting plate system is saved back into the file before the
            // measurement is tagged with its rescan group.
            ScannerControl.TransformMeasurementIntoMountingPlatelRelativeCoordSystem(measurement);
            measurement.saveTrafoToExistingPcmFile(new PcmFilePath(filename));
            measurement.setAsRescan(rescanGroup);
            // Rescans go through the same post-processing as live measurements; Single requires
            // exactly one scan strategy name and throws otherwise.
            AddMeasurementWithPostProcessing(measurement, m_scanStrategyNames.Single());
        }
        
        /// <summary>
        /// Each step maps every (index, measurement) pair to a list of tasks, and their results
        /// feed the next step; .Result blocks until each task has finished. Example with one step
        /// cutting to three active volumes: (-1, m) becomes (0, m0), (1, m1), (2, m2), and each is
        /// added to Result at its index.
        /// </summary>
        private void AddMeasurementWithPostProcessing(Measurement measurement, string strategyName)
        {
            if (m_postProcessing == null)
            {
                // Without post-processing, every measurement goes into the single geometry that
                // the constructor created.
                Result[0].addMeasurement(measurement);
                return;
            }
            
            var nextResults = new List<(int index, Measurement measurement)>{(-1, measurement)};
            foreach (var postProcessing in m_postProcessing)
            {
                var currentResults = new List<(int index, Measurement measurement)>();
                foreach (var (currentResultIndex, currentResult) in nextResults)
                {
                    var tasks = postProcessing.ProcessMeasurement(currentResult, strategyName, currentResultIndex);
                    currentResults.AddRange(tasks.Select(a => a.Result));
                }
                nextResults = currentResults;
            }
            
            foreach (var (index, result) in nextResults)
            {
                // Every final index must point into Result, which the constructor sized from the
                // last step's ResultCount.
                System.Diagnostics.Trace.Assert(index >= 0 && index < Result.Count);
                Result[index].addMeasurement(result);
            }
        }

        #endregion
    }
}
