/*
 * Runs a loop of holder presentations over a parent jaw measurement as a state machine held in
 * ScanState. PresentHolder asks the UI through AwaitUserInputEvent, creates a MultiCaseMeasurement
 * and triggers its scan. When the measurement reaches a PCM state the controller waits for the
 * Continue command, which starts registration. StartRegistration cuts the scan into per-slot
 * files, fills the shared ResourcePool and starts a MultiDieRegistrationTask. That task's
 * completion records the measurement and loops back to PresentHolder, and Finish ends the loop
 * only once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using ActivityControl;
using ActivityControl.Actions;
using BelvoVex;
using Multi3DViewerRegistrationAdapter;
using MultiViewRegistration;
using ScanModeling.Objects;
using SO.Resources;
using TorneLin;

namespace Activity
{
    /// <summary>
    /// Runs a multi-die presentation on a jaw measurement: the user places dies in the holder, the
    /// holder is scanned into a multi-case measurement, its slots are cut out of the scan and
    /// registered against the jaw, and the next holder follows until the user declines.
    /// </summary>
    internal sealed class MultiDiePresentationController : IDisposable
    {
        public enum MultiDieMatchingMode
        {
            Default,
            Subtraction,
            MultiDie,
            TwoJaw
        }

        /// <summary>
        /// Raised once through FinishedEvent; a user abort counts as TargetReached when at least
        /// one holder was registered, else as PresentationScanCanceled.
        /// </summary>
        public enum FinishState
        {
            TargetReached,
            PresentationScanCanceled,
            ForcedAbort
        }

        /// <summary>
        /// One holder passes these states in order, then returns to AwaitUserPresentation for the
        /// next holder; Finished is terminal and turns later Finish calls into no-ops.
        /// </summary>
        public enum MultiDieScanState
        {
            AwaitUserPresentation,
            Scanning,
            AwaitUserVerifyScan,
            Registering,
            PrepareRegistrationAndAwaitUserVerification,
            Finished
        }

        public event Action<Measurement> SwitchMeasurementEvent;
        /// <summary>
        /// PresentHolder reads the args' SelectedActionType straight after raising this, so a
        /// handler must set it before returning.
        /// </summary>
        public event EventHandler<ActionEventArgs> AwaitUserInputEvent;
        public event EventHandler<EventArgs> TriggerScanEvent;
        public event EventHandler<EventArgs> ScanFinishedEvent;
        public event EventHandler<EventArgs> StartRegistrationEvent;
        public event EventHandler<EventArgs> AutoRegistrationFinishedEvent;
        public event EventHandler<EventArgs> RegistrationFinishedEvent;
        public event Action<Measurement> MultiDieWorkflowFinished;
        public event EventHandler<FinishState> FinishedEvent;
        public event EventHandler<int> ProgressEvent;
        public event EventHandler<EventArgs> ClearMessagesEvent;
        public event EventHandler<string> WaitMessageEvent;
        public event EventHandler<string> HintMessageEvent;
        public event EventHandler<string> NextStepMessageEvent;
        public event EventHandler<string> TaskFinishedMessageEvent;

        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        private readonly Scanner m_scanner;
        private readonly Multi3DViewerUIAdapter m_multiViewUIAdapter;
        /// <summary>
        /// Holders whose registration completed; the count names the next measurement file and
        /// decides how an abort is reported.
        /// </summary>
        private readonly List<MultiCaseMeasurement> m_finishedMeasurements = new List<MultiCaseMeasurement>();
        private MultiCaseMeasurement m_currentMeasurement;
        /// <summary>
        /// Set only between StartRegistration and CleanupRegistrationTask; Proceed uses it in
        /// PrepareRegistrationAndAwaitUserVerification, which only a running task's
        /// AutoRegistrationFinished can reach.
        /// </summary>
        private MultiDieRegistrationTask m_registrationTask;

        public MultiDiePresentationController(Scanner scanner, DentDefineMeasurement parentMeasurement, Multi3DViewerUIAdapter multiViewUIAdapter, MultiDieMatchingMode matchingMode)
        {
            m_scanner = scanner;
            ParentMeasurement = parentMeasurement;
            m_multiViewUIAdapter = multiViewUIAdapter;
            MatchingMode = matchingMode;
            // The command keeps a reference to this controller and asks it for CanExecute and
            // Execute.
            Continue = new ContinueCommand(this);
        }

        public MultiDieMatchingMode MatchingMode { get; }

        public DentDefineMeasurement ParentMeasurement { get; }

        public MultiDieScanState ScanState { get; private set; } = MultiDieScanState.AwaitUserPresentation;

        /// <summary>True while the user can confirm a scan or a registration.</summary>
        public bool ContinuePossible =>
            ScanState == MultiDieScanState.AwaitUserVerifyScan || ScanState == MultiDieScanState.PrepareRegistrationAndAwaitUserVerification;

        /// <summary>Confirms the scan (then it is registered) or the registration (then the next holder follows).</summary>
        public ICommand Continue { get; }

        public bool IsAlive()
        {
            return ScanState != MultiDieScanState.Finished;
        }

        public void Start()
        {
            PresentHolder();
        }

        /// <summary>
        /// Takes up a presentation of a loaded project: its unfinished holders are registered
        /// first, then new holders follow.
        /// </summary>
        public void ContinueFromLoadedProject(DentalProjectModel project, List<MultiCaseMeasurement> multiCaseMeasurements)
        {
            // Only the first loaded measurement is taken up; an empty list starts a fresh
            // presentation instead.
            m_currentMeasurement = multiCaseMeasurements.FirstOrDefault();
            if (m_currentMeasurement == null)
            {
                PresentHolder();
                return;
            }
            // No StateChanged handler is attached here, since the scan already exists; the state
            // jumps straight to AwaitUserVerifyScan, so Continue starts registration.
            SwitchMeasurementEvent?.Invoke(m_currentMeasurement);
            ScanState = MultiDieScanState.AwaitUserVerifyScan;
        }

        /// <summary>The user aborts the presentation.</summary>
        public void Cancel()
        {
            // Repeated aborts are harmless because Finish returns at once when the state is
            // already Finished.
            Finish(m_finishedMeasurements.Count > 0 ? FinishState.TargetReached : FinishState.PresentationScanCanceled);
        }

        /// <summary>The user confirmed the abort dialog.</summary>
        public void ConfirmedCancel()
        {
            Cancel();
        }

        /// <summary>The program closes while the presentation runs.</summary>
        public void ForceAbort()
        {
            Finish(FinishState.ForcedAbort);
        }

        public void Dispose()
        {
            if (m_currentMeasurement != null)
            {
                // The handler stays attached only while a scan is awaited, because
                // OnCurrentMeasurementStateChanged removes it after its first accepted state.
                m_currentMeasurement.StateChanged -= OnCurrentMeasurementStateChanged;
            }
            CleanupRegistrationTask();
        }

        private void PresentHolder()
        {
            ScanState = MultiDieScanState.AwaitUserPresentation;
            ClearMessagesEvent?.Invoke(this, EventArgs.Empty);
            var holder = new MultiDieHolder();
            // Indices of the arch's teeth to present; a measurement without a dental arch gives an
            // empty list.
            var teeth = ParentMeasurement.DentalArch?.GetTeethForPresentation().Select(tooth => tooth.Index).ToList() ?? new List<int>();
            var args = new MultiDiePresentationDialogArgs(s_resources.MultiDie, s_resources.MultiDie_Preparation, teeth, holder, ParentMeasurement, null);
            AwaitUserInputEvent?.Invoke(this, args);
            // Any choice but Scan3D ends the whole presentation; it is TargetReached if earlier
            // holders were finished.
            if (args.SelectedActionType != ActionType.Scan3D)
            {
                Finish(m_finishedMeasurements.Count > 0 ? FinishState.TargetReached : FinishState.PresentationScanCanceled);
                return;
            }

            // With BaseFileName "case" and two finished holders the name is "case-multidie3".
            string name = string.Format("{0}-multidie{1}", ParentMeasurement.BaseFileName, m_finishedMeasurements.Count + 1);
            m_currentMeasurement = new MultiCaseMeasurement(name, s_resources.MultiDie, holder, ParentMeasurement.ProjectModel, m_scanner, ParentMeasurement.ScanInfo.ScanLayer, ParentMeasurement)
            {
                MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.MultiCase)
            };
            // The handler is attached and ScanState set to Scanning before the scan is triggered,
            // because the handler ignores every change that arrives outside Scanning.
            m_currentMeasurement.StateChanged += OnCurrentMeasurementStateChanged;
            SwitchMeasurementEvent?.Invoke(m_currentMeasurement);
            ScanState = MultiDieScanState.Scanning;
            TriggerScanEvent?.Invoke(this, EventArgs.Empty);
        }

        private void OnCurrentMeasurementStateChanged(State state)
        {
            // Only PCM or PCM_MESH during Scanning counts as a finished scan; the handler then
            // detaches, so later state changes can't move ScanState again.
            if (ScanState != MultiDieScanState.Scanning || (state != State.PCM && state != State.PCM_MESH))
            {
                return;
            }
            m_currentMeasurement.StateChanged -= OnCurrentMeasurementStateChanged;
            ScanState = MultiDieScanState.AwaitUserVerifyScan;
            ScanFinishedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void Proceed()
        {
            // Proceed does nothing in other states, which matches ContinueCommand.CanExecute
            // returning false there.
            if (ScanState == MultiDieScanState.AwaitUserVerifyScan)
            {
                StartRegistration();
            }
            else if (ScanState == MultiDieScanState.PrepareRegistrationAndAwaitUserVerification)
            {
                m_registrationTask.AsyncGotoNextWorkflowItem();
            }
        }

        /// <summary>Cuts the slots out of the holder scan and registers them against the jaw.</summary>
        private void StartRegistration()
        {
            ScanState = MultiDieScanState.Registering;
            StartRegistrationEvent?.Invoke(this, EventArgs.Empty);
            WaitMessageEvent?.Invoke(this, s_resources.AutoRegInProgress);

            // Earlier slot files of this measurement are removed before its files are gathered and
            // cut again.
            deleteSlotPCMFiles(m_currentMeasurement);
            var slotFiles = extractMultiDieSlotsFromRawPCMs(m_currentMeasurement.GetAllRelatedPCMFiles(false), m_currentMeasurement);

            // The shared pool is reset before the jaw and the slot objects of this holder are
            // added to it.
            ResourcePool.Instance().Reset();
            var desc = new MultiDieRegistrationTaskDesc { Jaw = MainWindow.CreateROD(ParentMeasurement, 6) };
            ResourcePool.Instance().AddPagodaObject((PCMRegistrationObjectDesc)desc.Jaw);
            for (int i = 0; i < slotFiles.Count; i++)
            {
                // Slots with no cut-out get no registration object, so the task only receives
                // slots found in the scan.
                if (slotFiles[i].Count == 0)
                {
                    continue;
                }
                // GetSlot(i) is indexed like slotFiles, whose lists follow Holder.MultiDieSlots
                // order.
                var slotDesc = new PCMRegistrationObjectDesc(m_currentMeasurement.Holder.GetSlot(i).Identifier);
                slotDesc.AddPCMFiles(slotFiles[i]);
                ResourcePool.Instance().AddPagodaObject(slotDesc);
                desc.AddObject(slotDesc);
            }
            // Blocks until the pool's background commands are done, before the task is built on
            // these objects.
            ResourcePool.Instance().WaitForBackgroundCommands();

            m_registrationTask = new MultiDieRegistrationTask(m_multiViewUIAdapter, desc);
            m_registrationTask.AutoRegistrationFinished += OnAutoRegistrationFinished;
            m_registrationTask.TaskCompleted += OnRegistrationCompleted;
            // A canceled registration aborts the whole presentation through Cancel.
            m_registrationTask.TaskCanceled += sender => Cancel();
            m_registrationTask.Start();
        }

        private void OnAutoRegistrationFinished(RegistrationTask sender)
        {
            // Auto-registration is done; Continue now moves the task to its next workflow item
            // instead of starting a registration.
            ScanState = MultiDieScanState.PrepareRegistrationAndAwaitUserVerification;
            AutoRegistrationFinishedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void OnRegistrationCompleted(RegistrationTask sender, RegistrationSummary summary)
        {
            // The task is detached and cleared first, so PresentHolder or a following Finish never
            // sees the completed task.
            CleanupRegistrationTask();
            RegistrationFinishedEvent?.Invoke(this, EventArgs.Empty);
            // Recorded before PresentHolder, so the next name counts it and a later decline is
            // reported as TargetReached.
            m_finishedMeasurements.Add(m_currentMeasurement);
            MultiDieWorkflowFinished?.Invoke(m_currentMeasurement);
            TaskFinishedMessageEvent?.Invoke(this, s_resources.MultiDiePresentation_RescanHintAfterFinish);
            PresentHolder();
        }

        private void Finish(FinishState finishState)
        {
            // Guards against a second FinishedEvent, for example a TaskCanceled that arrives after
            // the user has already aborted.
            if (ScanState == MultiDieScanState.Finished)
            {
                return;
            }
            CleanupRegistrationTask();
            ScanState = MultiDieScanState.Finished;
            FinishedEvent?.Invoke(this, finishState);
        }

        private void CleanupRegistrationTask()
        {
            if (m_registrationTask == null)
            {
                return;
            }
            m_registrationTask.AutoRegistrationFinished -= OnAutoRegistrationFinished;
            m_registrationTask.TaskCompleted -= OnRegistrationCompleted;
            // The handlers are removed before Cleanup, so the task's own events can no longer
            // reach this controller.
            m_registrationTask.Cleanup(false);
            m_registrationTask = null;
        }

        /// <summary>Deletes the slot files cut out of the measurement's holder scans before.</summary>
        public static void deleteSlotPCMFiles(MultiCaseMeasurement measurement)
        {
            string directory = Path.GetDirectoryName(measurement.MeshFileName);
            // For BaseFileName "case-multidie1" the pattern is "*case-multidie1*" + IdentifierStem
            // + "*.pcm"; ToArray lists the files before any is deleted.
            foreach (string file in new FolderPath(directory).FindAll("*" + measurement.BaseFileName + "*" + MultiDieSlot.IdentifierStem + "*.pcm").ToArray())
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Cuts the slots out of the raw holder scans into files named after the measurement and
        /// the slot nearest to each cut-out (its centre against the slot's place in the holder);
        /// returns the files of each slot of the holder, in slot order.
        /// </summary>
        public static IList<IList<string>> extractMultiDieSlotsFromRawPCMs(IList<string> rawMultiCaseMeasurementFiles, MultiCaseMeasurement measurement)
        {
            string directory = Path.GetDirectoryName(measurement.MeshFileName);
            // A temporary folder "<BaseFileName>-slots" next to the mesh file receives the
            // cut-outs and is removed with its contents at the end.
            string extractionFolder = Path.Combine(directory, measurement.BaseFileName + "-slots");
            var holderDesc = new PCMRegistrationObjectDesc(measurement.BaseFileName);
            holderDesc.AddPCMFiles(rawMultiCaseMeasurementFiles);
            holderDesc.LoadFilesIntoCache();
            var parameters = new PCMRegistrationObjectDesc.ExtractMultiDieSlotParameters();
            holderDesc.ExtractMultiDieSlots(extractionFolder, parameters);

            var slots = measurement.Holder.MultiDieSlots;
            var slotFiles = slots.Select(slot => (IList<string>)new List<string>()).ToList();
            // The cut-out centres are read from the parameters after extraction; a null table
            // means no cut-outs, and every slot's list stays empty.
            var locations = parameters.SlotLocationTable ?? new List<Tuple<float, float, float>>();
            for (int cutOut = 0; cutOut < locations.Count; cutOut++)
            {
                var centre = locations[cutOut];
                // Picks the slot with the smallest squared X/Y distance, ignoring Z; for centre
                // (10, 0) and slots at (0, 0) and (12, 0) the distances are 100 and 4, so slot 1
                // wins. On ties the lower index wins, because OrderBy is stable.
                int nearest = Enumerable.Range(0, slots.Count)
                    .OrderBy(i => Math.Pow(slots[i].Location.X - centre.Item1, 2) + Math.Pow(slots[i].Location.Y - centre.Item2, 2))
                    .First();
                // Cut-out k (1-based) owns "<stem>k.pcm" and "<stem>k_*.pcm"; the underscore keeps
                // cut-out 1 from taking cut-out 10's files.
                foreach (string file in Directory.GetFiles(extractionFolder, string.Format("{0}{1}.pcm", MultiDieSlot.IdentifierStem, cutOut + 1))
                    .Concat(Directory.GetFiles(extractionFolder, string.Format("{0}{1}_*.pcm", MultiDieSlot.IdentifierStem, cutOut + 1))))
                {
                    // For base "case-multidie1", slot identifier S and file F.pcm the copy is
                    // "case-multidie1_S_F.pcm". Several cut-outs that are nearest to one slot all
                    // add their files to that slot's list.
                    string target = Path.Combine(directory, string.Format("{0}_{1}_{2}", measurement.BaseFileName, slots[nearest].Identifier, Path.GetFileName(file)));
                    File.Copy(file, target, true);
                    slotFiles[nearest].Add(target);
                }
            }
            Directory.Delete(extractionFolder, true);
            return slotFiles;
        }

        private sealed class ContinueCommand : ICommand
        {
            private readonly MultiDiePresentationController m_controller;

            public ContinueCommand(MultiDiePresentationController controller)
            {
                m_controller = controller;
            }

            /// <summary>
            /// CanExecuteChanged is never raised, so a bound control learns of a changed
            /// ContinuePossible only when it queries CanExecute itself.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return m_controller.ContinuePossible;
            }

            public void Execute(object parameter)
            {
                m_controller.Proceed();
            }
        }
    }
}
