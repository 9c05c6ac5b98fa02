/*
 * Translates high-level user-interface states into settings for the scanner's touchscreen, status
 * LED, axes, interior 3D sensor and interior projector. EnterState fills in per-state defaults on
 * a copy of the caller's config and starts a background task that sets up cabin monitoring,
 * projected buttons and projection. While that task runs, it moves the axes and configures the
 * touchscreen and LED, then waits for the task before starting the monitors and raising
 * ChangedState. A dedicated rendering thread redraws the projector whenever
 * m_projectorRedrawRequired is signalled. It reads projected elements that configuration code and
 * button handlers change under m_projectionDataMutex, with the tab buttons guarded separately by
 * m_projectedSelectionButtonsLock. Clicks and detections from the touchscreen, projected buttons
 * and cabin monitor are re-raised as this class's own events.
 */
using CalviDex.ProjectedElements;
using SO.ApplicationSettings.Enumerations;
using SO.Logging;
using SO.ScannerInfo;
using CalviDex.OpenGLScene;
using CalviDex.ProjectedElements.Renderables;
using CalviDex.RegionMonitoring;
using RaltaTor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnitsNet;
using ActivityControl;
using ActivityControl.UserInterfaceDevices;
using ActivityControl.UserInterfaceDevices.ComplexTouchscreen;
using Tools;
using static CalviDex.ProjectedElements.ProjectedProgressBar;
using static CalviDex.ProjectedElements.ProjectedSelectionButtons;
using static CalviDex.ScannerUserInterface;
using static ActivityControl.UserInterfaceDevices.ComplexTouchscreen.ComplexTouchscreenPollingThread;
using BelvoVex;
using SharpGL;
using SO_ProjectorApiFacade;
using static ActivityGUIElements.FlatGUI.ImageRendering.ImageRendererFactory;

namespace CalviDex
{
    /// <summary>
    /// A facade that provides handling of all user interface elements such as
    /// touchscreen, progress projector, status update LEDs,...
    /// </summary>
    public sealed partial class ScannerUserInterface : IDisposable
    {
        #region Public Interfaces

        #region -- Types --

        /// <summary>
        /// User interface states that can be entered using
        /// <see cref="EnterState(State, ScannerUiStateConfig)"/>.
        /// </summary>
        public enum State
        {
            /// <summary>
            /// Only the first eleven values, Idle through Busy, have a case in
            /// ApplyImplicitStateDefaults. SupportsState applies a hardware check to seven of them
            /// and reports true for every other value, including all values listed after Busy.
            /// </summary>
            Idle,
            CompanyLogo,
            SelectScanTab,
            DetectObject,
            ManualHeightSelection,
            AutoHeightCentering,
            Start,
            PickTooth2DPositions,
            ProgressBar,
            ProjectBusyAnimation,
            Busy,
            CAPTURE_ACTIVE,
            CAPTURE_NOT_ACTIVE,
            NONE,
            TS_MEAS_REG_L,
            TS_MEAS_START,
            TS_MEAS_START_IN_OCC,
            TS_MOVE,
            TS_VDH_START,
            // The main program's own steps; the interface shows them with the caller's config.
            Ready,
            NotScanning,
            Scanning,
            PausedBetweenScans,
            FinishingInsertScanWorkflow,
            Processing3d,
            Matching,
            MeshCleanUp,
            MeshingAnimation,
            MeshingAnimationRunning,
            INTERCUSP_4_VIEW_MATCHING,
            DENTAL_AUTOMATCHING,
            DURING_MATCHING,
            HoldingInBiteDevice,
            WaitingInPosition,
            StartingOrShuttingDown,
            Manipulator,
            WriteToothlist,
            SCANNER_CALIBRATING,
            MEASURING_READY,
            Standby,
            LongRunningProcessing,
            IgnoreErrorsWhileLongRunningProcessing,
            Down,
            rescan,
        }

        /// <summary>
        /// Event data passed when starting to switch or finished switching the user
        /// interface to a new specific state.
        /// </summary>
        public sealed class StateChangeEventArgs : EventArgs
        {
            /// <param name="from">
            /// The state switching from or <c>null</c> if no state was set before.
            /// </param>
            /// <param name="to"> The new state of the interface. </param>
            public StateChangeEventArgs(State? from, State to)
            {
                // From is null when no state has been entered yet, or when EnterState runs while
                // another transition is still in progress, because CurrentState is cleared for the
                // duration of a transition.
                this.From = from;
                this.To = to;
            }

            /// <summary> Gets the previous scanner user interface state if any. </summary>
            public State? From { get; private set; }

            /// <summary> Gets the new scanner user interface state. </summary>
            public State To { get; private set; }
        }

        #endregion

        /// <summary>
        /// Constructs a facade for translating high level scannder user interface
        /// commands into actions on all available user interface devices of the scanner.
        /// </summary>
        public ScannerUserInterface(ActivityControl.Scanner scanner)
        {
            // The projector wrapper is created once and used for every state; ProjectionThreadProc
            // reads the calibration data again each time a rendering thread starts.
            m_scanner = scanner;
            m_projector = new InteriorProjector(m_scanner);
            m_projector.GetCalibrationData();
            // Handlers are attached only when a touchscreen exists. The start-button event is
            // taken from any touchscreen, while tab, back, reference-axes, binning and strategy
            // events are wired only for a ComplexTouchscreenPollingThread.
            if (m_scanner.Touchscreen != null)
            {
                m_scanner.Touchscreen.StartButtonClick += this.OnTouchscreenOrHardwareStartButtonClick;
                if (m_scanner.Touchscreen is ComplexTouchscreenPollingThread)
                {
                    var complexTouchscreen = (m_scanner.Touchscreen as ComplexTouchscreenPollingThread);
                    complexTouchscreen.TabSelected += this.HandleTabSelectionButtonClicked;
                    complexTouchscreen.BackButtonClick += this.OnTouchscreenBackButtonClick;
                    complexTouchscreen.ReferenceAxesClick += this.OnTouchscreenReferenceAxesButtonClick;
                    complexTouchscreen.CameraBinningChanged += this.OnTouchscreenCameraBinningChanged;
                    complexTouchscreen.UseGlobalEnhancedScanStrategyChanged += this.OnTouchscreenUseGlobalEnhancedScanStrategyChanged;
                }
            }
        }

        /// <summary> Does the interface supports the specified state? </summary>
        /// <remarks> For example, 'Display logo' will not be supported if no projector is installed. </remarks>
        /// <returns> <c>true</c> if operation mode is supported with the scanner's hardware. </returns>
        public bool SupportsState(State state)
        {
            // Each case reports whether the hardware the state drives is present. For example,
            // SelectScanTab works either through projected tabs, which need the interior 3D sensor
            // and an available projector, or through a complex touchscreen alone. CompanyLogo,
            // ProgressBar and ProjectBusyAnimation only check that the scanner reports an
            // InteriorProjector, not IsProjectorAvailable.
            switch (state)
            {
                case State.DetectObject:
                    return m_scanner.Interior3DSensor != null;
                case State.SelectScanTab:
                    return (m_scanner.Interior3DSensor != null && IsProjectorAvailable) || m_scanner.Touchscreen is ComplexTouchscreenPollingThread;
                case State.CompanyLogo:
                    return m_scanner.InteriorProjector != null;
                case State.AutoHeightCentering:
                    return m_scanner.Interior3DSensor != null;
                case State.ProgressBar:
                    return m_scanner.InteriorProjector != null;
                case State.ProjectBusyAnimation:
                    return m_scanner.InteriorProjector != null;
                case State.PickTooth2DPositions:
                    return m_scanner.Interior3DSensor != null && m_scanner.InteriorProjector != null;
                case State.Idle:
                case State.Busy:
                default:
                    return true;
            }
        }

        /// <summary>
        /// Enters the scanner user interface state. Will interrupt and change the state
        /// after previous states have left. Blocks until the new state is entered and
        /// ready to be used by the user.
        /// </summary>
        /// <param name="state"> The new state to enter. </param>
        /// <param name="config"> This configuration used to enter the new state. </param>
        public void EnterState(State state, ScannerUiStateConfig config = null)
        {
            log.Info($"Entering state {state} from current state {CurrentState}");

            // Raised before CurrentState is cleared, so ChangingState handlers see the old state
            // both in the arguments and in the CurrentState property.
            ChangingState?.Invoke(this, new StateChangeEventArgs(CurrentState, state));
            State? oldState = CurrentState;
            // CurrentState stays null for the whole transition, so ReevaluateConfig returns early
            // during that window. It also stays null if any later step throws.
            CurrentState = null;

            // Defaults are written into a clone, so the caller's config object is never modified
            // and can be reused for later calls.
            config = ApplyImplicitStateDefaults(config, state);

            // start tasks to configure the sub-devices first, these tasks
            // can take a longer time to complete and there is no need to wait till they
            // are ready
            Task interiorDeviceConfigTasks
                = ConfigureInterior3DSensorAndProjector(state, config);

            // The axes move is issued after the sensor and projector task has already started.
            // That task computes its regions from config.TargetAxesPosition when one is given, not
            // from where the axes happen to be.
            if (config.TargetAxesPosition != null)
            {
                m_scanner.MoveTo(config.TargetAxesPosition);
            }

            // configure touchscreen. This is a instant thread wise operation
            // therefore no need to wait on any tasks
            ConfigureTouchscreen(config);

            // The LED comes from the config after defaults, so states with a default case always
            // set their own LED pattern.
            m_scanner.SetStatusLED(config.StatusLEDState);

            // This wait is what makes EnterState block until the state is usable. If the task
            // faulted, Wait throws an AggregateException: the monitors are then not started,
            // CurrentState remains null and ChangedState is not raised.
            interiorDeviceConfigTasks.Wait(); // for the interior sensor to be ready
            // The projector LED is switched on only when streaming is active, which
            // StartProjectionFor begins through StartStreamingThreads.
            if (m_projector.IsStreaming)
            {
                m_projector.SetProjectorLed(true);
            }
            // Monitoring starts only after the configuration task has finished, because that task
            // may have replaced, created or disposed these objects. The null-conditional calls
            // skip whichever objects the new config did not need.
            m_cabinInteriorMonitor?.Start();
            m_projectedStartButton?.StartMonitoring();
            m_projectedSelectionButtons?.StartMonitoring();

            // CurrentState is published before ChangedState, so handlers reading the property
            // already see the new state.
            CurrentState = state;

            // oldState was captured before CurrentState was cleared, so From is the state actually
            // left.
            ChangedState?.Invoke(this, new StateChangeEventArgs(oldState, state));
        }

        /// <summary> Gets the scanner user interface state or <c>null</c> if none is set. </summary>
        public State? CurrentState { get; private set; }

        /// <summary>
        /// Reevaluates a new configuration in the current state. Feasibility of changes
        /// depend on the current state of the scanner.
        /// </summary>
        /// <param name="config"> The configuration to reconfigure to. </param>
        public void ReevaluateConfig(ScannerUiStateConfig config)
        {
            // Only Start, PickTooth2DPositions and ProgressBar can be changed in place. In any
            // other state, or during a transition, the config is ignored without error. The config
            // is used as given, without ApplyImplicitStateDefaults.
            log.Debug($"Reevaluating config in {CurrentState}");
            if (CurrentState == null)
            {
                return;
            }

            switch ((State)CurrentState)
            {
                case State.Start:
                    ReevaluateConfigInStartState(config);
                    break;
                case State.PickTooth2DPositions:
                    ReevaluateConfigInPickTooth2DPositionsState(config);
                    break;
                case State.ProgressBar:
                    ReevaluateConfigInProgressBarState(config);
                    break;
            }
        }

        /// <summary>
        /// Raised when switching to a new scanner user interface state, applies to
        /// <see cref="EnterState(State, ScannerUiStateConfig)"/> as well as user
        /// triggered state switches (such as tab selection).
        /// </summary>
        public event EventHandler<StateChangeEventArgs> ChangingState;

        /// <summary>
        /// Raised when scanner user interface state has changed, applies to
        /// <see cref="EnterState(State, ScannerUiStateConfig)"/> as well as user
        /// triggered state switches (such as tab selection).
        /// </summary>
        public event EventHandler<StateChangeEventArgs> ChangedState;

        /// <summary>
        /// There has been a click on the 'start' button (either on
        /// Touchscreen or projected button).
        /// </summary>
        public event EventHandler StartButtonClick;

        /// <summary> There has been a click on the touchscreen 'back' button. </summary>
        public event EventHandler BackButtonClick;

        /// <summary> There has been a click on the 'reference axes' button. </summary>
        public event EventHandler ReferenceAxesClick;

        /// <summary>
        /// User selected a new camera binning in the scanner user interface.
        /// </summary>
        public event EventHandler<CameraBinningTypes> CameraBinningChanged;

        /// <summary>
        /// User changed 'use global enhanced strategy' checkbox in the
        /// scanner user interface.
        /// </summary>
        public event EventHandler<bool> UseGlobalEnhancedStrategyChanged;

        /// <summary>
        /// User selected a different tab (on the touchscreen or a projected button).
        /// Does not change the current scanner user interface state.
        /// </summary>
        public event EventHandler<int> TabSelected;

        /// <summary>
        /// Raised as soon as an object has been detected as stable. (Part of elect and
        /// place or semi automatic operation mode.)
        /// </summary>
        public event Action StableObjectDetected;

        /// <summary>
        /// Raised as soon as as  previous stable object is removed from the detection
        /// area.(Part of elect and place or semi automatic operation mode.)
        /// </summary>
        public event Action StableObjectRemoved;

        /// <summary> Is the projector available? </summary>
        public bool IsProjectorAvailable => m_projector.isAvailable;

        #endregion

        #region Implementation

        private readonly SO.Logging.Logger log = SO.Logging.Logger.GetLogger(
            "ScannerUserInterface");

        /// <summary>
        /// Each case overwrites only the fields that its state controls and leaves the rest as the
        /// caller set them. For example, DetectObject keeps the caller's ObjectDetection,
        /// TouchscreenState and ProjectColoredPoints, while Idle clears the tab buttons, tab icon,
        /// logo, coloured points and progress value. States without a case return the clone
        /// unchanged. PositionMarks and TargetAxesPosition are never touched here.
        /// </summary>
        private static ScannerUiStateConfig ApplyImplicitStateDefaults(
            ScannerUiStateConfig originalConfig, State state)
        {
            // A null config becomes a default-constructed one, so callers may omit it.
            ScannerUiStateConfig config = originalConfig != null
                ? originalConfig.Clone()
                : new ScannerUiStateConfig();
            switch (state)
            {
                // Example: EnterState(State.Idle, config) with ProjectedStartButton true still
                // ends with ProjectedStartButton false, the touchscreen showing the logo and the
                // LED off.
                case State.Idle:
                    config.ObjectDetection = false;
                    config.ObjectAlreadyDetected = false;
                    config.TouchscreenState = TouchscreenState.Logo;
                    config.StatusLEDState = StatusLED.Off;
                    config.ProjectedStartButton = false;
                    config.ScrollableScanTabButtons = null;
                    config.TabIconPath = null;
                    config.CompanyLogo = null;
                    config.ProjectColoredPoints = null;
                    config.ProgressValue = null;
                    break;
                // Same as Idle except that CompanyLogo is left as given, so the logo element is
                // projected only if the caller supplies one.
                case State.CompanyLogo:
                    config.ObjectDetection = false;
                    config.ObjectAlreadyDetected = false;
                    config.TouchscreenState = TouchscreenState.Logo;
                    config.StatusLEDState = StatusLED.Off;
                    config.ProjectedStartButton = false;
                    config.ScrollableScanTabButtons = null;
                    config.TabIconPath = null;
                    config.ProjectColoredPoints = null;
                    config.ProgressValue = null;
                    break;
                // Keeps the caller's ScrollableScanTabButtons and CompanyLogo. When tab buttons
                // are set, ConfigureComplexTouchscreen shows tab selection whatever
                // TouchscreenState is, including the Logo set here.
                case State.SelectScanTab:
                    config.ObjectDetection = false;
                    config.ObjectAlreadyDetected = false;
                    config.TouchscreenState = TouchscreenState.Logo;
                    config.StatusLEDState = StatusLED.Idle;
                    config.ProjectedStartButton = false;
                    config.TabIconPath = null;
                    config.ProjectColoredPoints = null;
                    config.ProgressValue = null;
                    break;
                // ObjectDetection, ObjectAlreadyDetected, TouchscreenState, TabIconPath and
                // ProjectColoredPoints stay as the caller gave them, so object detection is on
                // only if the caller asks for it.
                case State.DetectObject:
                    config.StatusLEDState = StatusLED.Idle;
                    config.ProjectedStartButton = false;
                    config.ScrollableScanTabButtons = null;
                    config.CompanyLogo = null;
                    config.ProgressValue = null;
                    break;
                case State.ManualHeightSelection:
                    config.ObjectDetection = false;
                    config.ObjectAlreadyDetected = false;
                    config.TouchscreenState = TouchscreenState.StartScanButtonPolling;
                    config.StatusLEDState = StatusLED.Idle;
                    config.ProjectedStartButton = false;
                    config.ScrollableScanTabButtons = null;
                    config.TabIconPath = null;
                    config.CompanyLogo = null;
                    config.ProjectColoredPoints = null;
                    config.ProgressValue = null;
                    break;
                // Leaves ObjectAlreadyDetected, TabIconPath and CompanyLogo to the caller and
                // keeps the sensor streaming. ConfigureInterior3DSensorAndProjector also starts
                // streaming for this state even when no monitor or button is configured.
                case State.AutoHeightCentering:
                    config.ObjectDetection = false;
                    config.TouchscreenState = TouchscreenState.Busy;
                    config.StatusLEDState = StatusLED.Waiting;
                    config.ProjectedStartButton = false;
                    config.ScrollableScanTabButtons = null;
                    config.ProjectColoredPoints = null;
                    config.KeepInteriorSensorRunningEvenIfUnused = true;
                    config.ProgressValue = null;
                    break;
                // Start leaves ProjectedStartButton, TouchscreenState, TabIconPath, object
                // detection and coloured points to the caller. It is one of only two states in
                // which ConfigureSimpleProjectedElements projects the start button image.
                case State.Start:
                    config.StatusLEDState = StatusLED.Idle;
                    config.ScrollableScanTabButtons = null;
                    config.CompanyLogo = null;
                    config.ProgressValue = null;
                    break;
                // ObjectAlreadyDetected is forced true, which seeds a newly created cabin monitor
                // as already holding a stable object while detection itself stays off.
                case State.PickTooth2DPositions:
                    config.ObjectDetection = false;
                    config.ObjectAlreadyDetected = true;
                    config.StatusLEDState = StatusLED.Idle;
                    config.ScrollableScanTabButtons = null;
                    config.CompanyLogo = null;
                    config.ProgressValue = null;
                    break;
                // ProgressValue and TouchscreenState are left to the caller.
                // ReevaluateConfigInProgressBarState requires a ProgressValue whenever a bar
                // exists.
                case State.ProgressBar:
                    config.ObjectDetection = false;
                    config.ObjectAlreadyDetected = false;
                    config.StatusLEDState = StatusLED.Idle;
                    config.ProjectedStartButton = false;
                    config.ScrollableScanTabButtons = null;
                    config.TabIconPath = null;
                    config.CompanyLogo = null;
                    config.ProjectColoredPoints = null;
                    break;
                // Clears the start button, tab buttons, tab icon, logo, coloured points and
                // progress value. Projection still starts because the projection condition checks
                // for this state directly, and ConfigureSimpleProjectedElements adds the rotating
                // busy image for it.
                case State.ProjectBusyAnimation:
                    config.ObjectDetection = false;
                    config.ObjectAlreadyDetected = false;
                    config.StatusLEDState = StatusLED.Idle;
                    config.ProjectedStartButton = false;
                    config.ScrollableScanTabButtons = null;
                    config.TabIconPath = null;
                    config.CompanyLogo = null;
                    config.ProjectColoredPoints = null;
                    config.ProgressValue = null;
                    break;
                // Like Idle but with the touchscreen and LED showing busy. With these defaults the
                // projection condition fails and the projector is stopped, unless the caller set
                // PositionMarks.
                case State.Busy:
                    config.ObjectDetection = false;
                    config.ObjectAlreadyDetected = false;
                    config.TouchscreenState = TouchscreenState.Busy;
                    config.StatusLEDState = StatusLED.Busy;
                    config.ProjectedStartButton = false;
                    config.ScrollableScanTabButtons = null;
                    config.TabIconPath = null;
                    config.CompanyLogo = null;
                    config.ProjectColoredPoints = null;
                    config.ProgressValue = null;
                    break;
            }

            return config;
        }

        /// <summary>
        /// Returns a task that completes when both the sensor task and the projection task have
        /// finished. The sensor task sets up cabin monitoring and projected buttons, and the
        /// projection task starts or stops projector rendering. The two run in parallel unless a
        /// non-empty tab list is requested, in which case the sensor task is awaited first.
        /// </summary>
        private Task ConfigureInterior3DSensorAndProjector(
            State state, ScannerUiStateConfig config)
        {
            // kill currently visible buttons such that the following code can avoid doing the button
            // region calculation in case the same buttons are used
            if (m_projectedSelectionButtons != null)
            {
                // No tab tuple means the new state has no tab buttons. Hiding and disabling them
                // on the caller's thread takes them out of the next frame at once, before the
                // background task disposes them.
                if (!config.ScrollableScanTabButtons.HasValue)
                {
                    m_projectedSelectionButtons.Visible = false;
                    m_projectedSelectionButtons.Enabled = false;
                    m_projectorRedrawRequired.Set();
                }
            }

            // start task for interior 3D sensor configuration
            Task interior3DSensorConfigTask = Task.Run(() =>
            {
                // stop cabin monitoring and projektion
                lock (m_projectedSelectionButtonsLock)
                {
                    // The previous tab buttons are disposed on every state entry, even when the
                    // new config also has tabs; they are created anew further down. The lock keeps
                    // the render thread from drawing an instance while it is being disposed.
                    m_projectedSelectionButtons?.Dispose();
                    m_projectedSelectionButtons = null;
                }

                // If the sensor was last configured for a different axes position, the start
                // button and cabin monitor are discarded because their regions belong to that
                // position. Counts are compared first, so with equal counts a one-way Except
                // suffices. For example, {1: 10} against a target {1: 12} leaves (1, 10) and
                // forces a rebuild, while identical dictionaries leave nothing.
                if (m_interiorSensorConfiguredForAxesPosition != null)
                {
                    IDictionary<int, float> targetAxesPosition = CurrentAxesPositionIfNull(config.TargetAxesPosition);
                    if (m_interiorSensorConfiguredForAxesPosition.Count != targetAxesPosition.Count
                        || m_interiorSensorConfiguredForAxesPosition.Except(targetAxesPosition).Any())
                    {
                        m_projectedStartButton?.Dispose();
                        m_projectedStartButton = null;
                        m_cabinInteriorMonitor?.Stop();
                        m_cabinInteriorMonitor = null;
                    }
                }

                // cabin monitor is need for projected start button, if available
                bool projectedButtonsAvailableAndConfigured
                    = AreProjectedButtonsAvailable()
                      && (config.ProjectedStartButton
                          || config.ScrollableScanTabButtons != null);

                // configure the cabin monitoring
                if ((config.ObjectDetection || projectedButtonsAvailableAndConfigured)
                    && IsCabinMonitoringAvailable())
                {
                    // CreateCabinMonitor attaches the detection handlers itself when detection is
                    // on. A failed creation leaves the field null, which also prevents the start
                    // button below.
                    if (m_cabinInteriorMonitor == null)
                    {
                        m_cabinInteriorMonitor = CreateCabinMonitor(
                            config.ObjectDetection, true,
                            config.ObjectAlreadyDetected, config.TargetAxesPosition);
                    }
                    else if (config.ObjectDetection)
                    {
                        // Handlers are removed before being added, so reusing the monitor across
                        // state entries never attaches them twice.
                        m_cabinInteriorMonitor.EnableObjectDetection();
                        m_cabinInteriorMonitor.StableObjectDetected -=
                            this.OnStableObjectDetected;
                        m_cabinInteriorMonitor.StableObjectRemoved -=
                            this.OnStableObjectRemoved;

                        m_cabinInteriorMonitor.StableObjectDetected +=
                            this.OnStableObjectDetected;
                        m_cabinInteriorMonitor.StableObjectRemoved +=
                            this.OnStableObjectRemoved;
                    }
                    else if (!config.ObjectDetection)
                    {
                        // Handlers are detached before detection is switched off, and the monitor
                        // itself stays alive for the projected buttons.
                        m_cabinInteriorMonitor.StableObjectDetected -=
                            this.OnStableObjectDetected;
                        m_cabinInteriorMonitor.StableObjectRemoved -=
                            this.OnStableObjectRemoved;

                        m_cabinInteriorMonitor.DisableObjectDetection(false);
                    }
                }
                else
                {
                    m_cabinInteriorMonitor?.Stop();
                    m_cabinInteriorMonitor = null;
                }

                // create projected start button
                if (config.ProjectedStartButton && AreProjectedButtonsAvailable()
                    && m_cabinInteriorMonitor != null)
                {
                    // An existing start button is kept as it is, so its region is not recalculated
                    // while the monitor and axes position stay the same.
                    if (m_projectedStartButton == null)
                    {
                        m_projectedStartButton = CreateStartButton(
                            m_cabinInteriorMonitor, config.TargetAxesPosition);
                    }
                }
                else
                {
                    // A config without a projected start button, a scanner without sensor or
                    // projector, or a missing cabin monitor all dispose the button.
                    m_projectedStartButton?.Dispose();
                    m_projectedStartButton = null;
                }

                // create tabs selection
                if (config.ScrollableScanTabButtons != null
                    && AreProjectedButtonsAvailable())
                {
                    // Creation happens under the lock because the render thread reads this field.
                    // If creation fails, the field is set to null and no tabs are projected.
                    lock (m_projectedSelectionButtonsLock)
                    {
                        m_projectedSelectionButtons = CreateProjectedTabSelectionButtons(
                            m_cabinInteriorMonitor,
                            config.ScrollableScanTabButtons.Value,
                            config.TargetAxesPosition);
                    }
                }


                // The sensor must stream while any monitor or button uses it, and always during
                // AutoHeightCentering. The axes position is recorded so the next entry can tell
                // whether the regions are still valid.
                if (m_cabinInteriorMonitor != null || m_projectedStartButton != null
                    || m_projectedSelectionButtons != null
                    || state == State.AutoHeightCentering)
                {
                    m_interiorSensorConfiguredForAxesPosition
                        = CurrentAxesPositionIfNull(config.TargetAxesPosition);
                    m_scanner.Interior3DSensor?.StartStreaming(true, false);
                }
                else
                {
                    // With nothing using the sensor, the recorded position is dropped and
                    // streaming stops unless the config asks to keep it running.
                    m_interiorSensorConfiguredForAxesPosition = null;
                    if (!config.KeepInteriorSensorRunningEvenIfUnused)
                    {
                        m_scanner.Interior3DSensor?.StopStreaming();
                    }
                }
            });

            // tab buttons must be created fist, this can not be done asynchronous
            if (config.ScrollableScanTabButtons != null)
            {
                // wait for the projected selection buttons to be created!
                if (config.ScrollableScanTabButtons.Value.Item1.Count > 0)
                {
                    // For example, with two tab icons this thread blocks until the buttons exist,
                    // so the projection task's first frames can include them. With an empty list,
                    // no tabs are projected and no wait is needed.
                    interior3DSensorConfigTask.Wait();
                }
            }

            // start task for projection configuration
            Task projectionConfigTask = Task.Run(() =>
            {
                // Projection starts if the projector is available and the config asks for any
                // projected content, or if the state is ProjectBusyAnimation. Otherwise the
                // rendering thread is stopped and streaming ends.
                if (IsProjectorAvailable && (config.ProjectedStartButton
                                             || config.ScrollableScanTabButtons?.Item1.Count
                                             > 0
                                             || config.TabIconPath != null
                                             || config.CompanyLogo != null
                                             || config.ProjectColoredPoints != null
                                             || config.ProgressValue != null
                                             || config.PositionMarks != null
                                             || state == State.ProjectBusyAnimation))
                {
                    // Errors while starting the projection are logged and not rethrown, so
                    // EnterState still completes, with the projection missing.
                    try
                    {
                        StartProjectionFor(state, config);
                    }
                    catch (Exception exc)
                    {
                        log.Error(exc, "While start the interior projector.");
                    }
                }
                else
                {
                    // Waiting inside the task keeps the returned task from completing until the
                    // rendering thread has exited.
                    StopInteriorProjector().Wait();
                }
            });



            return Task.WhenAll(interior3DSensorConfigTask, projectionConfigTask);
        }

        /// <summary>
        /// Updates the complex touchscreen's continue screen in place, without the stop-and-restart
        /// of polling that ConfigureComplexTouchscreen performs; simple touchscreens are left
        /// untouched. TouchscreenState must be one of the three button-polling states, otherwise
        /// MapToComplexTouchscreenStartButton fails its assertion and throws ArgumentException.
        /// </summary>
        private void ReevaluateConfigInStartState(ScannerUiStateConfig config)
        {
            if (!(m_scanner.Touchscreen is ComplexTouchscreenPollingThread complexTouchscreen))
            {
                return;
            }

            complexTouchscreen.UpdateContinueState(
                MapToComplexTouchscreenStartButton(config.TouchscreenState),
                config.ShowBackButton,
                config.TabIconPath != null
                ? Path.Combine(
                    ResourceDirectories.GetResourcesSubFolder(config.TabIconPath.Value.Item1),
                    config.TabIconPath.Value.Item2) : null,
                config.ShowReferenceAxesButton,
                config.CameraBinning,
                config.UseGlobalEnhancedScanStrategy);
        }

        /// <summary>
        /// Reruns StartProjectionFor, so every simple projected element is reconfigured from the
        /// new config (for example, the coloured points are replaced) and the target axes position
        /// used for rendering is updated.
        /// </summary>
        private void ReevaluateConfigInPickTooth2DPositionsState(
            ScannerUiStateConfig config)
        {
            // nothing to do on the touchscreen level (it shows a different animation while interacting)
            StartProjectionFor(State.PickTooth2DPositions, config);
        }

        /// <summary>
        /// Only the progress value is applied; all other fields are ignored. Without a bar the call
        /// does nothing. With a bar present, a null ProgressValue fails the assertion, and reading
        /// Value then throws InvalidOperationException.
        /// </summary>
        private void ReevaluateConfigInProgressBarState(ScannerUiStateConfig config)
        {
            // nothing to do on the touchscreen level (it shows a different animation while interacting)
            if (m_projectedProgressBar != null)
            {
                Trace.Assert(config.ProgressValue != null);
                m_projectedProgressBar.Progress = config.ProgressValue.Value;
            }
        }

        /// <summary>
        /// Used by Dispose. Both halves run concurrently, and the returned task completes when both
        /// have finished.
        /// </summary>
        private Task StopInterior3DSensorAndProjector()
        {
            return Task.WhenAll(StopInteriorProjector(), StopInterior3DSensor());
        }

        /// <summary>
        /// Objects built on the sensor are disposed before the cabin monitor that feeds them, and
        /// the stream is stopped last.
        /// </summary>
        private Task StopInterior3DSensor()
        {
            return Task.Run(() =>
              {
                  // stop cabin monitoring and projektion
                  lock (m_projectedSelectionButtonsLock)
                  {
                        m_projectedSelectionButtons?.Dispose();
                        m_projectedSelectionButtons = null;
                  }

                  m_projectedStartButton?.Dispose();
                  m_projectedStartButton = null;
                  m_cabinInteriorMonitor?.Stop();
                  m_cabinInteriorMonitor = null;

                  // stop interior 3d sensor stream
                  m_scanner.Interior3DSensor?.StopStreaming();
              });
        }

        private Task StopInteriorProjector()
        {
            return Task.Run(() =>
            {
                try
                {
                    if (m_projectorRenderingThread != null)
                    {
                        // The flag is cleared before the event is set: the thread wakes from
                        // WaitOne, sees the flag false and leaves its loop, and Join then waits
                        // for it to destroy its OpenGL objects. Without the Set, Join would block
                        // until some other redraw request arrived.
                        m_projectionThreadKeepRunning = false;
                        m_projectorRedrawRequired.Set();
                        m_projectorRenderingThread.Join();
                        m_projectorRenderingThread = null;
                    }

                    // The bar's OpenGL data was destroyed along with the thread, so the reference
                    // is dropped and a later ProgressValue creates a new bar.
                    m_projectedProgressBar = null;

                    // stop projector
                    m_projector.StopStreaming();
                }
                catch (Exception e)
                {
                    // Failures while stopping are logged and not rethrown, so Dispose and
                    // EnterState continue.
                    log.Error(e, "While tying to stop the interior projection thread.");
                }
            });
        }

        /// <summary>
        /// Its only caller passes true for monitorOutside, so the interaction area is always
        /// watched.
        /// </summary>
        private CabinMonitor CreateCabinMonitor(bool detectObject, bool monitorOutside, bool objectAlreadyDetected, IDictionary<int, float> axesPositions)
        {
            log.Info($"Creating cabin monitoring with object detection: {detectObject} " +
                     $"and outside monitoring: {monitorOutside}");
            try
            {
                // The positions are copied into a new dictionary because axis 2 is overwritten
                // below; the caller's target dictionary and the scanner's reported position stay
                // unchanged.
                var axesPositionDict = new Dictionary<int, float>(CurrentAxesPositionIfNull(axesPositions));

                SimpleTrafo mountingPlateFromInterior3DSensorTrafo =
                    m_scanner.MountingPlateRelativeToInterior3DSensorCoordinateSystem(
                        DeviceInfo.Current, axesPositionDict);

                // The first transform uses the target position as given. The second uses the same
                // position with axis 2 replaced by its service-position value, and both are handed
                // to the monitor.
                axesPositionDict[2] = m_scanner.GetServicePositionDict()[2];

                var cabinFromInterior3DSensorTrafo = m_scanner.MountingPlateRelativeToInterior3DSensorCoordinateSystem(
                    DeviceInfo.Current, axesPositionDict);

                // The initial DetectionChangedEventArgs seeds whether a stable object is already
                // present, so a monitor created with objectAlreadyDetected true starts from that
                // state.
                CabinMonitor cabinMonitor = new CabinMonitor(
                    m_scanner.Interior3DSensor,
                    DeviceInfo.Current.AnyObjectInsertedDetectionRegion, mountingPlateFromInterior3DSensorTrafo,
                    cabinFromInterior3DSensorTrafo, .2,
                    new CabinMonitor.DetectionChangedEventArgs() { StableObjectDetected = objectAlreadyDetected });

                // Handlers are attached only when detection is on;
                // ConfigureInterior3DSensorAndProjector adds or removes them later for a reused
                // monitor.
                if (detectObject)
                {
                    cabinMonitor.EnableObjectDetection();
                    cabinMonitor.StableObjectDetected += OnStableObjectDetected;
                    cabinMonitor.StableObjectRemoved += OnStableObjectRemoved;
                }

                if (monitorOutside)
                {
                    cabinMonitor.EnableOutsideMonitoring(
                        DeviceInfo.Current.InteractionAreaDetectionRegion);
                }

                return cabinMonitor;
            }
            catch (Exception e)
            {
                // Any exception is logged and yields null. Callers then continue without a
                // monitor, and therefore without a projected start button.
                log.Error(e, "While creating cabin monitor");
            }
            return null;
        }

        /// <summary>
        /// Only a ComplexTouchscreenPollingThread takes the complex path; every other touchscreen
        /// receives just the TouchscreenState.
        /// </summary>
        private void ConfigureTouchscreen(ScannerUiStateConfig config)
        {
            if (m_scanner.Touchscreen == null)
            {
                return;
            }

            if (m_scanner.Touchscreen is ComplexTouchscreenPollingThread)
            {
                ConfigureComplexTouchscreen(config);
            }
            else
            {
                ConfigureSimpleTouchscreen(config.TouchscreenState);
            }
        }

        private void ConfigureComplexTouchscreen(ScannerUiStateConfig config)
        {
            if (!(m_scanner.Touchscreen is ComplexTouchscreenPollingThread complexTouchscreen))
            {
                return;
            }

            // Tab buttons take precedence: when the config has a tab tuple, the tab screen is
            // shown whatever TouchscreenState says.
            if (config.ScrollableScanTabButtons != null)
            {
                complexTouchscreen.stopPolling();
                // Each icon path is built from its resource directory and file name, and the
                // platform separator becomes '/'. For example, on Windows a combined a\b\icon.png
                // turns into a/b/icon.png.
                string[] tabIconPaths = config.ScrollableScanTabButtons.Value.Item1.Select(
                    a => Path.Combine(ResourceDirectories.GetResourcesSubFolder(a.Item1), a.Item2).Replace(Path.DirectorySeparatorChar, '/')).ToArray();
                complexTouchscreen.StartTabSelectionButtonPolling(tabIconPaths);
            }
            else
            {
                // Only the three button-polling states reach the continue screen; Logo, Busy and
                // any other value go to the simple display path.
                switch (config.TouchscreenState)
                {
                    case TouchscreenState.GenericContinueButtonPolling:
                    case TouchscreenState.StartScanButtonPolling:
                    case TouchscreenState.MatchingButtonPolling:
                        // The current polling mode is stopped before the continue screen is
                        // started.
                        complexTouchscreen.stopPolling();
                        complexTouchscreen.StartContinueButtonPolling(
                            MapToComplexTouchscreenStartButton(config.TouchscreenState),
                            config.ShowBackButton,
                            config.TabIconPath != null
                                ? Path.Combine(ResourceDirectories.GetResourcesSubFolder(config.TabIconPath.Value.Item1), config.TabIconPath.Value.Item2)
                                : null,
                            config.ShowReferenceAxesButton,
                            config.CameraBinning,
                            config.UseGlobalEnhancedScanStrategy);
                        break;
                    default:
                        ConfigureSimpleTouchscreen(config.TouchscreenState);
                        break;
                }
            }


        }

        /// <summary>
        /// A touchscreen without tab or continue-button screens shows the logo or the busy image;
        /// the button-polling states wait for its OK button.
        /// </summary>
        private void ConfigureSimpleTouchscreen(TouchscreenState state)
        {
            // Polling stops first. Logo and Busy are shown only if the touchscreen implements
            // ITouchscreenNonInteractiveDisplay, otherwise nothing is shown; any other state
            // restarts polling only on a ScannerPollingThread.
            m_scanner.Touchscreen.stopPolling();
            var display = m_scanner.Touchscreen as ActivityControl.UserInterfaceDevices.ITouchscreenNonInteractiveDisplay;
            switch (state)
            {
                case TouchscreenState.Logo:
                    display?.ShowLogo();
                    break;
                case TouchscreenState.Busy:
                    display?.ShowBusy();
                    break;
                default:
                    (m_scanner.Touchscreen as ScannerPollingThread)?.startPolling();
                    break;
            }
        }

        /// <summary>
        /// The assertion and the default case both reject any state other than the three
        /// button-polling ones. ConfigureComplexTouchscreen calls this only for those three.
        /// </summary>
        private static ContinueStateContinueButton MapToComplexTouchscreenStartButton(
            TouchscreenState state)
        {
            Trace.Assert(state == TouchscreenState.GenericContinueButtonPolling
                         || state == TouchscreenState.StartScanButtonPolling
                         || state == TouchscreenState.MatchingButtonPolling);
            switch (state)
            {
                case TouchscreenState.GenericContinueButtonPolling:
                    return ContinueStateContinueButton.GenericContinueButton;
                case TouchscreenState.StartScanButtonPolling:
                    return ContinueStateContinueButton.StartScanButton;
                case TouchscreenState.MatchingButtonPolling:
                    return ContinueStateContinueButton.MatchingButton;
                default:
                    throw new ArgumentException($"Wrong touchscreen state {state}", nameof(state));
            }
        }

        /// <summary>
        /// Relays the cabin monitor's event. Subscribers run synchronously on the thread that
        /// raised it, not on the thread that called EnterState.
        /// </summary>
        private void OnStableObjectDetected()
        {
            log.Info("Stable object detected");
            StableObjectDetected?.Invoke();
        }

        /// <summary>
        /// Relays removal the same way as detection, on the monitor's raising thread.
        /// </summary>
        private void OnStableObjectRemoved()
        {
            log.Info("Stable object removed");
            StableObjectRemoved?.Invoke();
        }

        /// <summary>
        /// Projected buttons need the sensor to watch their region and an available projector to
        /// draw them.
        /// </summary>
        private bool AreProjectedButtonsAvailable()
        {
            return m_scanner.Interior3DSensor != null && IsProjectorAvailable;
        }

        private bool IsCabinMonitoringAvailable()
        {
            return m_scanner.Interior3DSensor != null;
        }

        /// <summary>
        /// The watched region is derived from m_startButtonSettings, the same settings used to
        /// project the image, so the watched area matches what is drawn at the given axes position.
        /// ActivationUpdate resizes the image, WillClick hides it and Click forwards
        /// StartButtonClick.
        /// </summary>
        private ProjectedButtonMonitor CreateStartButton(
            CabinMonitor cabinMonitor, IDictionary<int, float> axesPosition = null)
        {
            try
            {
                (DetectionRegion buttonRegion, Plane3D projectionPlane) =
                    ProjectedButtonMonitor.MonitoredRegionSettings.RegionFromRoundProjectedButton(
                        m_startButtonSettings, m_scanner,
                        CurrentAxesPositionIfNull(axesPosition));
                ProjectedButtonMonitor startButton = new ProjectedButtonMonitor(
                    "Button_Start",
                    new ProjectedButtonMonitor.MonitoredRegionSettings(buttonRegion,
                                                                       projectionPlane,
                                                                       new
                                                                           IntegratedActivityTracker(
                                                                               "Button_Start"
                                                                               , .1f
                                                                               , .2f
                                                                               , Length.FromMillimeters(3)
                                                                               , 15)),
                    m_scanner, cabinMonitor);
                startButton.ActivationUpdate +=
                    HandleProjectedStartButtonActivationUpdate;
                startButton.WillClick += HandleProjectedStartButtonWillClickOnceOutsideBecomesFree;
                startButton.Click += OnProjectedStartButtonClick;
                return startButton;
            }
            catch (Exception e)
            {
                // A failed creation is logged and returns null, so the state continues without a
                // projected start button.
                log.Error(e, "While creating projected start button");
            }
            return null;
        }

        private void HandleProjectedStartButtonActivationUpdate(object sender, ActivityReport activation)
        {
            // Shrinks the projected start image as activation builds, using width = (1 - active /
            // max) * base width. For example, 5 of 15 active frames give two thirds of the base
            // width, and 15 of 15 give zero. The mutex is held because the render thread reads
            // this element.
            log.Trace($"Projected start button finger detected. ActivityReport: {activation.StableTotalActiveFrames} of {activation.MaxActivation}");

            // update button image
            m_projectionDataMutex.WaitOne();
            if (m_simpleProjectedElements.TryGetValue("Button_Start", out ProjectedElement element))
            {
                // The settings are read, changed and assigned back to the element.
                // ConfigureSimpleProjectedElements restores the full width by assigning
                // m_startButtonSettings again.
                ImageProjectionSettings settings
                    = ((ProjectedImage)element).ProjectionSettings;
                settings.Width = (1.0 - activation.StableTotalActiveFrames
                                  / (double)activation.MaxActivation)
                                 * m_startButtonSettings.Width;
                ((ProjectedImage)element).ProjectionSettings = settings;
            }

            m_projectionDataMutex.ReleaseMutex();

            m_projectorRedrawRequired.Set();
        }

        private void HandleProjectedStartButtonWillClickOnceOutsideBecomesFree(object sender, EventArgs args)
        {
            // Once a click is accepted, activation updates are unsubscribed so the hidden image is
            // no longer resized, and both the start image and the tab buttons are hidden.
            log.Debug("Projected start button click accepted, will emit click once outside region becomes free");
            (sender as ProjectedButtonMonitor).ActivationUpdate -= HandleProjectedStartButtonActivationUpdate;

            // remove button image
            m_projectionDataMutex.WaitOne();
            if (m_simpleProjectedElements.TryGetValue("Button_Start", out ProjectedElement element))
            {
                element.Visible = false;
            }

            m_projectionDataMutex.ReleaseMutex();
            // The tab buttons are hidden under their own lock because the configuration task may
            // be replacing them.
            lock (m_projectedSelectionButtonsLock)
            {
                if (m_projectedSelectionButtons != null)
                {
                    m_projectedSelectionButtons.Visible = false;
                }
            }



            m_projectorRedrawRequired.Set();
        }

        private void OnStartButtonClick()
        {
            StartButtonClick?.Invoke(this, EventArgs.Empty);
        }

        private void OnProjectedStartButtonClick(object sender, EventArgs e)
        {
            // Unsubscribing means each button instance reports at most one click; a button created
            // on a later state entry subscribes again.
            log.Info("Projected start button was clicked.");
            (sender as ProjectedButtonMonitor).Click -= OnProjectedStartButtonClick;
            OnStartButtonClick();
        }

        private void OnTouchscreenOrHardwareStartButtonClick(object sender, EventArgs e)
        {
            // Touchscreen and hardware presses end in the same StartButtonClick as the projected
            // button.
            log.Info("Hardware button or Touchscreen start button was clicked.");
            OnStartButtonClick();
        }

        private void OnTouchscreenBackButtonClick(object sender, EventArgs e)
        {
            // These touchscreen relays log, then re-raise the event with this object as sender and
            // the original argument.
            log.Info("Touchscreen back button was clicked.");
            BackButtonClick?.Invoke(this, e);
        }

        private void OnTouchscreenReferenceAxesButtonClick(object sender, EventArgs e)
        {
            log.Info("Touchscreen 'reference axes' button was clicked.");
            ReferenceAxesClick?.Invoke(this, e);
        }

        private void OnTouchscreenCameraBinningChanged(object sender, CameraBinningTypes cameraBinnig)
        {
            log.Info($"Camera binning changed to {cameraBinnig} on touchscreen.");
            CameraBinningChanged?.Invoke(this, cameraBinnig);
        }

        private void OnTouchscreenUseGlobalEnhancedScanStrategyChanged(object sender, bool useGlobalEnhancedStrategy)
        {
            log.Info($"'Use global enhanced strategy' changed to {useGlobalEnhancedStrategy} on touchscreen");
            UseGlobalEnhancedStrategyChanged?.Invoke(this, useGlobalEnhancedStrategy);
        }

        /// <summary>
        /// Shared by the region calculation in CreateStartButton and the image in
        /// ConfigureSimpleProjectedElements, keeping the drawn image and the watched region in
        /// agreement.
        /// </summary>
        private readonly ImageProjectionSettings m_startButtonSettings = new ImageProjectionSettings(
            Length.FromCentimeters(3), Angle.Zero, Angle.FromDegrees(30), .73f, false);
        /// <summary>
        /// Guards m_projectedSelectionButtons, which the configuration task, StopInterior3DSensor,
        /// the click handlers and the render thread all use. It is separate from
        /// m_projectionDataMutex.
        /// </summary>
        private readonly object m_projectedSelectionButtonsLock = new object();

        /// <summary>
        /// Loaded on first use and reused afterwards; the cache holds its own Bitmap built from the
        /// rendered image.
        /// </summary>
        private Bitmap EnsureStartButtonImageCached()
        {
            if (m_cachedStartButtonImage == null)
            {
                FilePath projectStartButtonImagePath =
                    new FilePath(Path.Combine(ResourceDirectories.ProjectionsResourcesDir.Path, "Buttons", "button_start.png"));

                m_cachedStartButtonImage =
                    new System.Drawing.Bitmap(
                        RendererForFullPath(projectStartButtonImagePath).DrawImage());
            }
            return m_cachedStartButtonImage;
        }

        /// <summary>
        /// Starts signalled, so a newly started render thread draws its first frame without
        /// waiting. Because it auto-resets, several Set calls made before the thread waits collapse
        /// into a single redraw.
        /// </summary>
        private readonly System.Threading.AutoResetEvent m_projectorRedrawRequired = new System.Threading.AutoResetEvent(true);
        /// <summary>
        /// Held while StartProjectionFor changes m_simpleProjectedElements, the progress bar field
        /// and m_projectionTargetAxesPosition, and while the render thread builds a frame. A Mutex
        /// must be released by the thread that acquired it.
        /// </summary>
        private readonly Mutex m_projectionDataMutex = new Mutex();
        /// <summary>
        /// Keyed by element name. Coloured points and position marks use the prefixes ColoredPoint_
        /// and PositionMark_, so they can be found and removed as groups.
        /// </summary>
        private readonly Dictionary<string, ProjectedElement> m_simpleProjectedElements = new Dictionary<string, ProjectedElement>();

        /// <summary>
        /// The five static tab images are loaded once and reused by every tab button instance.
        /// </summary>
        private Dictionary<ProjectedSelectionButtons.CachedImageType, Bitmap> EnsureStaticTabSelectionImagesCached()
        {
            if (m_cachedStaticTabSelectionImages == null)
            {
                FolderPath buttonsDataPath = new FolderPath(Path.Combine(ResourceDirectories.ProjectionsResourcesDir.Path, "Buttons"));

                m_cachedStaticTabSelectionImages = new Dictionary<ProjectedSelectionButtons.CachedImageType, Bitmap>
                {
                    [ProjectedSelectionButtons.CachedImageType.CurrentButtonBorder]
                        = new System.Drawing.Bitmap(
                            RendererForFullPath(new FilePath(buttonsDataPath,
                                                           "TabSelection_CurrentBorder.png")).DrawImage()),
                    [ProjectedSelectionButtons.CachedImageType.CurrentButtonBorderPressed]
                        = new System.Drawing.Bitmap(
                            RendererForFullPath(new FilePath(buttonsDataPath,
                                                           "TabSelection_CurrentBorderPressed.png")).DrawImage()),

                    [ProjectedSelectionButtons.CachedImageType.CurrentButtonBorderAnimation]
                        = new System.Drawing.Bitmap(
                            RendererForFullPath(new FilePath(buttonsDataPath,
                                                           "TabSelection_CurrentBorderPressedAnimation.png")).DrawImage()),

                    [ProjectedSelectionButtons.CachedImageType.RightButton]
                        = new System.Drawing.Bitmap(
                            RendererForFullPath(new FilePath(buttonsDataPath,
                                "TabSelection_Right.png")).DrawImage()),
                    [ProjectedSelectionButtons.CachedImageType.LeftRightIconBorder]
                        = new System.Drawing.Bitmap(
                            RendererForFullPath(new FilePath(buttonsDataPath,
                                "TabSelection_UnselectedIconBorder.png")).DrawImage()),
                };
            }

            return m_cachedStaticTabSelectionImages;
        }

        /// <summary>
        /// The tuple holds the tab entries and the initially selected index. Only each entry's
        /// bitmap goes to the buttons, and the regions are computed for the target axes position or
        /// the current one. Returns null on failure, which leaves no projected tabs.
        /// </summary>
        private ProjectedSelectionButtons CreateProjectedTabSelectionButtons(
            CabinMonitor cabinMonitor, (List<(ResourceDirectories.ImageSourceDirectory, string, Bitmap)>, int) config, IDictionary<int, float> axesPositions = null)
        {
            try
            {
                Dictionary<ProjectedSelectionButtons.CachedImageType, Bitmap> staticTabSelectionImages
                    = EnsureStaticTabSelectionImagesCached();

                ProjectedSelectionButtons tabSelectionButtons =
                    new ProjectedSelectionButtons("Tab_", m_scanner,
                                                  cabinMonitor,
                                                  staticTabSelectionImages,
                                                  config.Item1.Select(a => a.Item3).ToList(),
                                                  CurrentAxesPositionIfNull(axesPositions))
                    {
                        SelectedIndex = config.Item2
                    };
                // Three handlers are wired: accepted selections hide the buttons, clicks are
                // forwarded as TabSelected, and the buttons' redraw requests wake the render
                // thread.
                tabSelectionButtons.WillClickSelectionButtonOnceOutsideBecomesFree +=
                    HandleProjectedTabButtonsSelectionButtonWillClickOnceOutsideBecomesFree;
                tabSelectionButtons.SelectionButtonClick +=
                    HandleTabSelectionButtonClicked;
                tabSelectionButtons.RequestRedraw += HandleRedrawRequested;
                return tabSelectionButtons;
            }
            catch (Exception e)
            {
                log.Error(e, "While creating projected tab buttons");
            }
            return null;
        }

        private void HandleProjectedTabButtonsSelectionButtonWillClickOnceOutsideBecomesFree(object sender, int selectedIndex)
        {
            // Hides the buttons as soon as a selection is accepted, and unsubscribes so this
            // happens once per instance.
            log.Debug("Projected tab selection button click accepted, will emit click once outside region becomes free");
            (sender as ProjectedSelectionButtons).WillClickSelectionButtonOnceOutsideBecomesFree -= HandleProjectedTabButtonsSelectionButtonWillClickOnceOutsideBecomesFree;
            (sender as ProjectedSelectionButtons).Visible = false;

            m_projectorRedrawRequired.Set();
        }

        private void HandleTabSelectionButtonClicked(object sender, int selectedIndex)
        {
            // Touchscreen and projected tab events both arrive here. A projected instance is
            // unsubscribed, hidden and disabled so it cannot produce a second selection.
            // TabSelected is raised with the original sender rather than this object.
            log.Info($"Tab button was clicked.");
            if (sender is ProjectedSelectionButtons projectedSelectionButtons)
            {
                log.Info($"From projected buttons");
                projectedSelectionButtons.SelectionButtonClick -= HandleTabSelectionButtonClicked;
                projectedSelectionButtons.Visible = false;
                projectedSelectionButtons.Enabled = false;
            }
            else if (sender is ComplexTouchscreenPollingThread)
            {
                log.Info($"From touchscreen");
            }

            TabSelected?.Invoke(sender, selectedIndex);
        }

        private void HandleRedrawRequested(object sender, EventArgs args)
        {
            // Shared redraw hook for the progress bar, busy animation and tab buttons; it only
            // wakes the render thread.
            log.Trace("Redraw requested");
            m_projectorRedrawRequired.Set();
        }

        /// <summary>
        /// Fixed settings handed to every new progress bar.
        /// </summary>
        private ImageProjectionSettings m_projectedProgressBarSettings = new ImageProjectionSettings(
            Length.FromCentimeters(10), Angle.Zero, Angle.FromDegrees(0), .6f, false, subjectToAlignmentSettings: false);

        private Dictionary<ProjectedProgressBar.CachedImageType, Bitmap>
            EnsureProgressBarImagesCached()
        {
            // The three progress bar images are loaded once and shared by every bar created
            // afterwards.
            if (m_projectedProgressBarCachedImages == null)
            {
                FolderPath progressBarResourcesPath =
                    new FolderPath(Path.Combine(ResourceDirectories.ProjectionsResourcesDir.Path, "ProgressBar"));
                m_projectedProgressBarCachedImages = new Dictionary<ProjectedProgressBar.CachedImageType, Bitmap>
                {
                    // Prefer copy constructor to cloning as suggested by FxCop
                    [ProjectedProgressBar.CachedImageType.Border] = new System.Drawing.Bitmap(RendererForFullPath(new FilePath(progressBarResourcesPath,
                                                     "ProgressBar_Border.png")).DrawImage()),
                    [ProjectedProgressBar.CachedImageType.Bar] = new System.Drawing.Bitmap(RendererForFullPath(new FilePath(progressBarResourcesPath,
                                                     "ProgressBar_Bar.png")).DrawImage()),
                    [ProjectedProgressBar.CachedImageType.BarAnimation] = new System.Drawing.Bitmap(RendererForFullPath(new FilePath(progressBarResourcesPath,
                                                     "ProgressBar_BarAnimation.png")).DrawImage())
                };
            }

            return m_projectedProgressBarCachedImages;
        }

        /// <summary>
        /// Fixed settings for the rotating busy image, used when the animation element is created.
        /// </summary>
        private ImageProjectionSettings m_projectedBusyAnimationSettings = new ImageProjectionSettings(
            Length.FromCentimeters(3), Angle.Zero, Angle.FromDegrees(0), .67f, false, subjectToAlignmentSettings: false);
        private Bitmap EnsureBusyAnimationImagesCached()
        {
            // Loaded on first use and reused for every busy animation.
            if (m_projectedBusyAnimationCachedImage == null)
            {
                m_projectedBusyAnimationCachedImage = new System.Drawing.Bitmap(RendererForFullPath(new FilePath(ResourceDirectories.ProjectionsResourcesDir, "Busy.png")).DrawImage());
            }

            return m_projectedBusyAnimationCachedImage;
        }

        private Bitmap m_projectedBusyAnimationCachedImage;

        private Bitmap EnsureCircleImageCached()
        {
            // Loaded on first use; every coloured point shares this one circle image.
            if (m_cachedCircleImage == null)
            {
                FilePath projectCircleImagePath =
                    new FilePath(Path.Combine(ResourceDirectories.ProjectionsResourcesDir.Path, "Circle.png"));

                m_cachedCircleImage =
                    new System.Drawing.Bitmap(RendererForFullPath(projectCircleImagePath).DrawImage());
            }
            return m_cachedCircleImage;
        }

        private Bitmap m_cachedCircleImage;

        /// <summary>
        /// A null position means the axes' current position, read at call time. This pairs with
        /// config.TargetAxesPosition, which is null when EnterState does not move the axes.
        /// </summary>
        private IDictionary<int, float> CurrentAxesPositionIfNull(IDictionary<int, float> pos)
        {
            return pos ?? m_scanner.GetCurrentPosition();
        }


        /// <summary>
        /// Brings the projected element set in line with the config, adding, keeping or removing
        /// each group by key. Called only from StartProjectionFor while m_projectionDataMutex is
        /// held, because the render thread enumerates the same dictionary. Removed elements are
        /// only marked, and the render thread destroys their OpenGL data on its next frame.
        /// </summary>
        private void ConfigureSimpleProjectedElements(State state, ScannerUiStateConfig config)
        {
            if (!IsProjectorAvailable)
                return;

            log.Trace("CreateProjectionFrameConfig()");

            // ProjectedElements that are always updated
            if (config.TabIconPath == null)
            {
                RemoveSimpleProjectedElement("TabIcon");
            }
            else
            {
                // An existing TabIcon entry is reused as it is, so the image comes from the path
                // given when the entry was created. It is rebuilt only after a config without a
                // tab icon has removed it. CompanyLogo behaves the same way.
                if (!m_simpleProjectedElements.ContainsKey("TabIcon"))
                {
                    m_simpleProjectedElements["TabIcon"] =
                    new ProjectedImage("TabIcon",
                                        new System.Drawing.Bitmap(
                                            RendererForFullPath(ResourceDirectories.
                                                GetPath(config.TabIconPath.Value)).DrawImage()),
                                        new ImageProjectionSettings(
                                            Length.FromCentimeters(3), Angle.Zero,
                                            Angle.FromDegrees(-30), .7f, false));
                }
            }

            if (config.CompanyLogo == null)
            {
                RemoveSimpleProjectedElement("CompanyLogo");
            }
            else
            {
                if (!m_simpleProjectedElements.ContainsKey("CompanyLogo"))
                {
                    m_simpleProjectedElements["CompanyLogo"] =
                    new ProjectedImage("CompanyLogo",
                                            new System.Drawing.Bitmap(RendererForFullPath(config.CompanyLogo).DrawImage()),
                                        new ImageProjectionSettings(
                                            Length.FromCentimeters(6), Angle.Zero,
                                            Angle.Zero, .65f, false, subjectToAlignmentSettings: false));
                }
            }

            // The start image is projected only in Start and PickTooth2DPositions. Assigning
            // m_startButtonSettings to an existing image restores the width that activation
            // updates had shrunk.
            if (!config.ProjectedStartButton
                || (state != State.Start && state != State.PickTooth2DPositions))
            {
                RemoveSimpleProjectedElement("Button_Start");
            }
            else
            {
                if (!m_simpleProjectedElements.ContainsKey("Button_Start"))
                {
                    m_simpleProjectedElements["Button_Start"] =
                        new ProjectedImage(
                            "Button_Start",
                            EnsureStartButtonImageCached(), m_startButtonSettings);
                }
                else
                {
                    ((ProjectedImage)m_simpleProjectedElements["Button_Start"]).ProjectionSettings
                        = m_startButtonSettings;
                }
            }

            // Coloured points are always removed and, when given, rebuilt from index 0, so the
            // keys match the current list exactly. For example, three points followed by two leave
            // only ColoredPoint_0 and ColoredPoint_1.
            if (config.ProjectColoredPoints == null)
            {
                foreach (string coloredPointKey in m_simpleProjectedElements.Keys.Where(a => a.StartsWith("ColoredPoint_")).ToList())
                {
                    RemoveSimpleProjectedElement(coloredPointKey);
                }
            }
            else
            {
                foreach (string coloredPointKey in m_simpleProjectedElements.Keys.Where(a => a.StartsWith("ColoredPoint_")).ToList())
                {
                    RemoveSimpleProjectedElement(coloredPointKey);
                }

                for (int i = 0; i < config.ProjectColoredPoints.Count; ++i)
                {
                    // Each point's first tuple item is scaled by 1e-6 and passed to
                    // ProjectedCircle together with its other two items.
                    m_simpleProjectedElements[$"ColoredPoint_{i}"] = new ProjectedCircle( $"ColoredPoint_{i}",
                        EnsureCircleImageCached(),
                        config.ProjectColoredPoints[i].Item1.Scaled(1e-6f),
                        config.ProjectColoredPoints[i].Item3, config.ProjectColoredPoints[i].Item2);
                }
            }

            // The progress bar lives in its own field rather than in the dictionary. It is created
            // once, updated in place on later calls, and marked for deletion when the config has
            // no progress value.
            if (config.ProgressValue != null)
            {
                if (m_projectedProgressBar == null)
                {
                    m_projectedProgressBar = new ProjectedProgressBar("ProgressBar",
                        EnsureProgressBarImagesCached(),
                        m_projectedProgressBarSettings);
                    m_projectedProgressBar.RequestRedraw += HandleRedrawRequested;
                }

                m_projectedProgressBar.Progress = config.ProgressValue.Value;
            }
            else if (m_projectedProgressBar != null)
            {
                m_projectedProgressBar.MarkOpenGLDataForDeletion();
                m_projectedProgressBar = null;
            }

            // Stored under the key BusyAnimation, which ProjectionThreadProc checks to decide
            // whether an ApiTimeoutException is retried. Its RequestRedraw event wakes the render
            // thread as it turns.
            if (state != State.ProjectBusyAnimation)
            {
                RemoveSimpleProjectedElement("BusyAnimation");
            }
            else if (!m_simpleProjectedElements.ContainsKey("BusyAnimation"))
            {
                ProjectedRotatingImage animation = new ProjectedRotatingImage("ProjectBusyAnimation", EnsureBusyAnimationImagesCached(), m_projectedBusyAnimationSettings)
                    { Frequency = Frequency.FromHertz(.5) };
                animation.RequestRedraw += this.HandleRedrawRequested;
                m_simpleProjectedElements["BusyAnimation"] = animation;
            }

            if (config.PositionMarks == null)
            {
                foreach (string positionMarkKey in m_simpleProjectedElements.Keys.Where(key => key.StartsWith("PositionMark_")).ToList())
                {
                    RemoveSimpleProjectedElement(positionMarkKey);
                }
            }
            else
            {
                // Position marks are matched by display name: marks no longer listed are removed,
                // and every listed mark is rebuilt with a fresh image and settings on each call.
                var projectionElementKeysForPositionMarks = new List<string>(config.PositionMarks.Select(a => KeyFromPositionMarkName(a.Item1)));

                // delete ones not needed anymore
                foreach (string eachOldPositionMarksKey in m_simpleProjectedElements.Keys.Where(key => key.StartsWith("PositionMark_")).Except(projectionElementKeysForPositionMarks).ToList())
                {
                    RemoveSimpleProjectedElement(eachOldPositionMarksKey);
                }

                foreach ((string displayName, FilePath imageFile, Length distanceFromCenter, Length offsetFromRail, Length projectionDistance) in config.PositionMarks)
                {
                    // Each mark's distance from centre and offset from rail are converted to an
                    // angle and offset for ImageProjectionSettings, with projectionDistance as the
                    // first argument.
                    var (angle, offset) =
                        SO.ScannerInfo.DeviceInfo.Current.MountingPlateRelativeToPolar(
                            distanceFromCenter, offsetFromRail);
                    string key = KeyFromPositionMarkName(displayName);
                    m_simpleProjectedElements[key] =
                        new ProjectedImage(key,
                            new System.Drawing.Bitmap(
                                RendererForFullPath(imageFile).DrawImage()),
                            new ImageProjectionSettings(projectionDistance,
                                Angle.Zero, angle, offset, false, false, false));
                }
            }

            log.Trace("CreateProjectionFrameConfig() done");
        }

        /// <summary>
        /// Builds the dictionary key for a mark, so names map to keys one to one under the
        /// PositionMark_ prefix.
        /// </summary>
        private static string KeyFromPositionMarkName(string name)
        {
            return "PositionMark_" + name;
        }

        /// <summary>
        /// The element's OpenGL data is marked before the entry is removed, because the render
        /// thread, which owns the GL context, destroys marked objects. A missing key is ignored.
        /// </summary>
        private void RemoveSimpleProjectedElement(string key)
        {
            if (m_simpleProjectedElements.TryGetValue(key, out ProjectedElement projectedElement))
            {
                projectedElement.MarkOpenGLDataForDeletion();
                m_simpleProjectedElements.Remove(key);
            }
        }

        private void StartProjectionFor(State state, ScannerUiStateConfig config)
        {

            // Updates the projected content under the mutex, starts the render thread if none
            // exists, and makes sure the projector streams. Runs on the projection task during
            // EnterState and directly from ReevaluateConfigInPickTooth2DPositionsState.
            m_projectionDataMutex.WaitOne();
            ConfigureSimpleProjectedElements(state, config);
            m_projectionTargetAxesPosition = config.TargetAxesPosition;
            m_projectorRedrawRequired.Set();
            m_projectionDataMutex.ReleaseMutex();
            // The event is set again after release. Since it auto-resets, this causes at most one
            // more frame, and any frame drawn after the release sees the new elements.
            m_projectorRedrawRequired.Set();

            // The render thread is created once and reused until StopInteriorProjector joins it
            // and clears the field. Exceptions inside it are logged there and end the thread.
            if (m_projectorRenderingThread == null)
            {
                m_projectionThreadKeepRunning = true;
                m_projectorRenderingThread = new Thread(() =>
                {
                    log.Debug("Started interior projector projection thread.");
                    try
                    {
                        ProjectionThreadProc();
                    }
                    catch (Exception e)
                    {
                        log.Error(e, "In interior projector rendering thread.");
                    }
                    log.Debug("Interior projector projection thread stopped.");
                });
                m_projectorRenderingThread.Start();
            }

            // For ProjectBusyAnimation the loop calls StartStreamingThreads three times, otherwise
            // once. An ApiTimeoutException is logged as a warning and not rethrown; any other
            // exception propagates to the caller.
            int tryCount = state == State.ProjectBusyAnimation ? 3 : 1;
            for (int tryNr = 0; tryNr < tryCount; tryNr++)
            {
                try
                {
                    m_projector.StartStreamingThreads();
                }
                catch (ApiTimeoutException e)
                {
                    log.Warn(e, "StartStreamingThreads() timeout on try {0}/{1}.", tryNr
                             + 1, tryCount);
                }
            }
        }

        /// <summary>
        /// The cabin monitor shared by object detection and both kinds of projected button. It is
        /// replaced or stopped by the configuration task and started in EnterState.
        /// </summary>
        private CabinMonitor m_cabinInteriorMonitor;

        /// <summary>
        /// Axes position that the current monitor and button regions were computed for, or null
        /// when the sensor is unused. It is compared on each state entry to decide whether to
        /// rebuild them.
        /// </summary>
        private IDictionary<int, float> m_interiorSensorConfiguredForAxesPosition;


        private ProjectedButtonMonitor m_projectedStartButton;
        private Bitmap m_cachedStartButtonImage;
        private Dictionary<ProjectedSelectionButtons.CachedImageType, Bitmap> m_cachedStaticTabSelectionImages;
        /// <summary>
        /// Written under m_projectedSelectionButtonsLock from several threads.
        /// </summary>
        private ProjectedSelectionButtons m_projectedSelectionButtons;
        /// <summary>
        /// Kept outside m_simpleProjectedElements. The render thread draws it separately, and
        /// ReevaluateConfigInProgressBarState updates its value.
        /// </summary>
        private ProjectedProgressBar m_projectedProgressBar;

        private Dictionary<ProjectedProgressBar.CachedImageType, Bitmap>
            m_projectedProgressBarCachedImages;

        /// <summary>
        /// Owns the off-screen OpenGL renderer and scene for its lifetime, so all OpenGL objects
        /// are created and destroyed on this thread. Each pass waits for a redraw signal, then,
        /// under the mutex, destroys marked objects, advances animations, builds the frame from
        /// every visible element and renders it to the projector.
        /// </summary>
        private void ProjectionThreadProc()
        {
            using (OffScreenRenderer offScreenRenderer =
                new OffScreenRenderer(m_projector.Size))
            {
                InteriorProjectorScene interiorProjectorScene =
                    new InteriorProjectorScene(offScreenRenderer.OpenGL,
                                               m_projector
                                                   .GetCalibrationData());
                offScreenRenderer.OpenGLDraw +=
                    (o, gl) => { interiorProjectorScene.Render(gl); };

                // Tracks every OpenGL object created on this thread so that each can be destroyed
                // here, either when it is marked or when the loop ends.
                List<IOpenGLObject> objectsCreated = new List<IOpenGLObject>();
                Stopwatch elapsedWatch = Stopwatch.StartNew();
                // Together these limit how many consecutive ApiTimeoutExceptions are tolerated
                // while the busy animation is shown.
                bool isRetrying = false;
                int retryCount = 0;

                while (m_projectionThreadKeepRunning)
                {
                    try
                    {
                        // wait till redraw signal occurs
                        m_projectorRedrawRequired.WaitOne();

                        // don't draw anything if thread is stopping
                        if (!m_projectionThreadKeepRunning)
                        {
                            break;
                        }

                        m_projectionDataMutex.WaitOne();
                        try
                        {
                            // destroy all OpenGL object if any of the elements are marked as
                            // needing destruction
                            List<IOpenGLObject> objectsDestroyed = new List<IOpenGLObject>();
                            // Each object is checked under its own lock; marked objects are
                            // destroyed with this thread's GL context and dropped from the
                            // tracking list.
                            foreach (IOpenGLObject openGLObject in objectsCreated)
                            {
                                lock (openGLObject)
                                {
                                    if (openGLObject.MarkedForDeletion)
                                    {
                                        openGLObject.Destroy(offScreenRenderer.OpenGL);
                                        objectsDestroyed.Add(openGLObject);
                                    }
                                }
                            }
                            objectsCreated = objectsCreated.Except(objectsDestroyed).ToList();

                            // update animations
                            foreach (IAnimation animation in m_simpleProjectedElements.Values.OfType<IAnimation>())
                            {
                                // Animations advance by the time since the previous frame was
                                // built, because the stopwatch is restarted after each build.
                                animation.Update(elapsedWatch.Elapsed);
                            }

                            Dictionary<string, IProjectedRenderConfig> projectionFrameConfig = new Dictionary<string, IProjectedRenderConfig>();
                            foreach (ProjectedElement application in m_simpleProjectedElements
                                .Values.Where(a => a.Visible))
                            {
                                // OpenGL data is created the first time an element is visible, and
                                // its objects are tracked for later destruction.
                                if (!application.OpenGLDataCreated)
                                {
                                    objectsCreated.AddRange(
                                        application.CreateOpenGLData(
                                            offScreenRenderer.OpenGL));
                                }

                                application.AddToProjectionFrame(projectionFrameConfig);
                            }

                            // The progress bar is not in the dictionary, so it is added to the
                            // frame separately, under the same mutex.
                            if(m_projectedProgressBar != null && m_projectedProgressBar.Visible)
                            {
                                if(!m_projectedProgressBar.OpenGLDataCreated)
                                {
                                    objectsCreated.AddRange(m_projectedProgressBar.CreateOpenGLData(offScreenRenderer.OpenGL));
                                }

                                m_projectedProgressBar.AddToProjectionFrame(projectionFrameConfig);
                            }

                            lock (m_projectedSelectionButtonsLock)
                            {
                                if (m_projectedSelectionButtons != null)
                                {
                                    // Tab buttons are updated every frame, even while hidden, and
                                    // are drawn only while visible.
                                    m_projectedSelectionButtons.Update(elapsedWatch.Elapsed);
                                    if (m_projectedSelectionButtons.Visible)
                                    {
                                        if (!m_projectedSelectionButtons.OpenGLDataCreated)
                                        {
                                            objectsCreated.AddRange(
                                                m_projectedSelectionButtons
                                                    .CreateOpenGLData(offScreenRenderer
                                                        .OpenGL));
                                        }

                                        m_projectedSelectionButtons.AddToProjectionFrame(
                                            projectionFrameConfig);
                                    }
                                }
                            }



                            // reset stopwatch for next updates
                            elapsedWatch.Restart();

                            interiorProjectorScene.ClearElements();
                            foreach (IProjectedRenderConfig renderConfig in projectionFrameConfig.Values)
                            {
                                // Model matrices are recomputed every frame for
                                // m_projectionTargetAxesPosition, so a changed target takes effect
                                // on the next redraw.
                                renderConfig.ModelMatrix =
                                    renderConfig.ModelMatrixForScannerPosition(
                                        m_projectionTargetAxesPosition, m_scanner);
                                interiorProjectorScene.AddElement(renderConfig);
                            }

                            // Retry mode follows whether the busy animation is present in this
                            // frame, and a successful render resets the count.
                            isRetrying = m_simpleProjectedElements.ContainsKey("BusyAnimation");
                            RenderSingleFrame(offScreenRenderer);
                            retryCount = 0;
                        }
                        finally
                        {
                            m_projectionDataMutex.ReleaseMutex();
                        }

                        Thread.Yield();
                    }
                    catch (ApiTimeoutException e)
                    {
                        // Without the busy animation any timeout ends the thread. With it, up to
                        // three consecutive timeouts are logged and the loop waits for the next
                        // redraw signal, while a fourth, with retryCount at 3, ends the thread.
                        // For example, timeouts on three frames in a row raise retryCount to 3,
                        // and a successful frame resets it to 0.
                        if (!isRetrying)
                        {
                            log.Error(e, "In ProjectionThreadProc()");
                            break;
                        }
                        else
                        {
                            if (retryCount == 3)
                            {
                                log.Error(e, "In ProjectionThreadProc(), retry count exceeded.");
                                break;
                            }
                            else
                            {
                                ++retryCount;
                                log.Warn(e, "In ProjectionThreadProc(). Retry nr. {0}...", retryCount);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any other exception is logged and ends the loop; the cleanup below still
                        // runs.
                        log.Error(e, "In ProjectionThreadProc()");
                        break;
                    }
                }

                // clear all created open GL objects
                interiorProjectorScene.ClearElements();
                // Cleanup has to happen on this thread because the GL context belongs to this
                // renderer. Every tracked object is destroyed and the elements are cleared, so the
                // next configuration starts from an empty set.
                foreach (IOpenGLObject openGLObject in objectsCreated)
                {
                    openGLObject.Destroy(offScreenRenderer.OpenGL);
                }
                m_simpleProjectedElements.Clear();

                // remove buttons references
                lock (m_projectedSelectionButtonsLock)
                {
                    if (m_projectedSelectionButtons != null)
                    {
                        // The tab buttons can outlive this thread, so their OpenGL object list is
                        // emptied; the objects themselves were destroyed above.
                        m_projectedSelectionButtons.OpenGLObjects =
                            new List<IOpenGLObject>();
                    }
                }

                interiorProjectorScene.Destroy(offScreenRenderer.OpenGL);
            }
        }

        private void RenderSingleFrame(OffScreenRenderer renderer)
        {
            // Clears the projector frame, renders the scene off-screen and sends the pixels to the
            // projector uncorrected.
            log.Trace("RenderSingleFrame()");
            // clear frame
            m_projector.ClearFrame();

            // render and project frame
            m_projector.DrawUncorrectedPixels(renderer.DoRender());
        }

        /// <summary>
        /// Set by StartProjectionFor and StopInteriorProjector, and read by the render thread each
        /// time it wakes.
        /// </summary>
        private bool m_projectionThreadKeepRunning = false;
        /// <summary>
        /// Axes position for which projected elements are placed; null when the config has no
        /// target.
        /// </summary>
        private IDictionary<int, float> m_projectionTargetAxesPosition;

        #endregion

        public void Dispose()
        {
            Dispose(true);
            // CA1816: Dispose methods should call SuppressFinalize
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing; the only call shown passes true.
            if (!m_disposed)
            {
                if (disposing)
                {
                    // Only the start-button handler is detached from the touchscreen here.
                    if (m_scanner.Touchscreen != null)
                    {
                        m_scanner.Touchscreen.StartButtonClick -=
                            OnTouchscreenOrHardwareStartButtonClick;
                    }
                    // Blocks until the sensor has stopped and the render thread has exited.
                    StopInterior3DSensorAndProjector().Wait();
                }

                m_disposed = true;
            }
        }

        private readonly InteriorProjector m_projector;
        /// <summary>
        /// Non-null while a render thread exists; StartProjectionFor creates it, and
        /// StopInteriorProjector clears it after Join.
        /// </summary>
        private Thread m_projectorRenderingThread;
        private readonly ActivityControl.Scanner m_scanner;
        private bool m_disposed;
    }
}
