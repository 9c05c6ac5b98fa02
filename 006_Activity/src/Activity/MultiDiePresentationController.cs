using System;
using System.Collections.Generic;
using System.Windows.Input;
using ActivityControl;
using Multi3DViewerRegistrationAdapter;
using TorneLin;

namespace Activity
{
    /// <summary>
    /// Runs a multi-die presentation: the user places the dies in the holder, they are scanned and
    /// registered against the parent measurement one holder at a time, until the user ends it.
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

        public enum FinishState
        {
            TargetReached,
            PresentationScanCanceled,
            ForcedAbort
        }

        public enum MultiDieScanState
        {
            Idle,
            AwaitUserPresentation,
            Scanning,
            AwaitUserVerifyScan,
            PrepareRegistrationAndAwaitUserVerification,
            Registering,
            Finished
        }

        public event Action<Measurement> SwitchMeasurementEvent;
        public event EventHandler<ActivityControl.Actions.ActionEventArgs> AwaitUserInputEvent;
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

        public MultiDiePresentationController(Scanner scanner, DentDefineMeasurement parentMeasurement, Multi3DViewerUIAdapter multiViewUIAdapter, MultiDieMatchingMode matchingMode)
        {
            ParentMeasurement = parentMeasurement;
            MatchingMode = matchingMode;
        }

        public MultiDieMatchingMode MatchingMode { get; }

        public DentDefineMeasurement ParentMeasurement { get; }

        public MultiDieScanState ScanState { get; private set; }

        public bool ContinuePossible { get; private set; }

        public ICommand Continue { get; private set; }

        public bool IsAlive() { return ScanState != MultiDieScanState.Finished; }

        public void Start() { }

        public void ContinueFromLoadedProject(DentalProjectModel project, List<MultiCaseMeasurement> multiCaseMeasurements) { }

        public void Cancel() { }

        public void ConfirmedCancel() { }

        public void ForceAbort() { }

        public void Dispose() { }

        public static void deleteSlotPCMFiles(MultiCaseMeasurement measurement) { }

        public static IList<IList<string>> extractMultiDieSlotsFromRawPCMs(IList<string> rawMultiCaseMeasurementFiles, MultiCaseMeasurement measurement) { return null; }
    }
}
