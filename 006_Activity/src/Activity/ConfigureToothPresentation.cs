/*
 * Prepares and runs the pre-scan dialog for a tooth or jaw scan, then turns the user's choices
 * into scan settings. PrepareDialog first fills the ToothPresentationBox and `args`. It then asks
 * GetScannerUserInterfaceConfig for a dictionary of per-state configurations for the scanner's own
 * user interface, covering touchscreen mode, projected start button, position marks and coloured
 * points. Scanner UI events are appended to a cancellable TaskChain, and device work such as
 * elevator moves and state changes goes through the `ActionQueue`. Both share that dictionary,
 * whose entries are changed in place as states switch. After `actionQueue.Wait()` returns, every
 * handler is unhooked, and the selected height, binning, camera, texture and presentation settings
 * are written into `args`, the measurement and the project model.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using ActivityControl;
using ActivityControl.Actions;
using Tools;
using static Tools.Monitoring;

using Activity.Workflow;
using MelbeRix;
using SO.Logging;
using SO.Licensing;
using SO.ScannerInfo;
using FlatGUIFramework;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Enumerations;
using DentalAppModel = TorneLin;
using TorneLin.Articulation;
using ActivityGUIElements;
using CalviDex;
using ActivityGUIElements.FlatGUI;
using UnitsNet;
using RaltaTor;
using ColoredPoint = System.ValueTuple<RaltaTor.Vector3D, System.Drawing.Color, UnitsNet.Length>;
using MeasurementDescription = TorneLin.MeasurementDescription;

using FlatGUIActivityInterfacer = Activity.FlatGUIActivityInterfacer;
using Logger = SO.Logging.Logger;
using Action = System.Action;
using DentInfoModul;

#endregion

namespace Activity
{

    /// <summary>
    /// Stateless static helpers; the logger is the only field, and every piece of per-dialog state
    /// lives in locals and closures of PrepareDialog.
    /// </summary>
    static class ConfigureToothPresentation
    {
        /// <summary>
        /// Messages from this class go to the "Startup" logger, except the single user-click
        /// message in the height-control callback, which uses "User.Clicked".
        /// </summary>
        static readonly Logger log = Logger.GetLogger("Startup");

        /// <summary>
        /// Returns the state the scanner UI should start in, plus a configuration for each state
        /// the dialog may enter. TS_MEAS_START and TS_VDH_START are always present.
        /// TS_MEAS_START_IN_OCC is present only when it is also the initial state. TS_MEAS_REG_L is
        /// present only when supported and auto height determination is enabled, so callers use
        /// ContainsKey on it as the "auto height on" flag. When additionalScan is null,
        /// projectModel must not be null, because the scan mode is read from it.
        /// </summary>
        public static (ScannerUserInterface.State, Dictionary<ScannerUserInterface.State, ScannerUiStateConfig>) GetScannerUserInterfaceConfig(
            ScannerUserInterface scannerUserInterface,
            ActionEventArgs args,
            bool isArticulator,
            bool autoHeightDeterminationEnabled,
            bool showReferenceAxesButton,
            AdditionalScan additionalScan,
            Measurement currentMeasurement,
            DentalAppModel.DentalProjectModel projectModel)
        {
            // The ScannerUiStateConfig objects stored here are later mutated by PrepareDialog's
            // handlers (TouchscreenState, PositionMarks). Anyone calling EnterState with a stored
            // entry therefore sees those later changes; callers Clone an entry when they want a
            // one-off variant.
            var scannerUiConfigs = new Dictionary<ScannerUserInterface.State, ScannerUiStateConfig>();

            ScannerUserInterface.State initialScannerUiState = ScannerUserInterface.State.TS_MEAS_START;
            // Worked case: a MultiCaseCrossSection additional scan whose MultiDieHolder is null
            // gives `null > 0`, which is false, so the state stays ButtonAction. With
            // SlotCountToBeScanned = 3 it becomes ButtonActionTriggered.
            TouchscreenState touchscreenMeasStartState = TouchscreenState.ButtonAction;
            // Start is triggered immediately except for multi-object scans with no slots to scan;
            // those wait until the dialog validates the selection.
            if (additionalScan == null || additionalScan.ScanMode != ScanModeTypes.MultiCaseCrossSection
                || args.MultiDieHolder?.SlotCountToBeScanned > 0)
                touchscreenMeasStartState = TouchscreenState.ButtonActionTriggered;

            // Create state configs
            bool isEvaluatedModel = projectModel != null
                && projectModel.DentalDefinition.ProjectType == DentalJobType.EvaluatedProject;
            // Articulator scans get no tab icon. Otherwise the icon depends on the projection in
            // `args`, the measurement category type (null when there is no current measurement)
            // and whether the project is an evaluated one.
            var tabIconPath = isArticulator
                ? default(ValueTuple<ResourceDirectories.ImageSourceDirectory, string>?)
                : IconProvider.GetTabIconForProjection(args, currentMeasurement?.MeasurementCategory.Type, isEvaluatedModel);
            // The additional scan's own mode wins over the project's scan mode. The result selects
            // which projected position marks the start states show.
            var scanMode = additionalScan != null
                ? additionalScan.ScanMode
                : projectModel.DentalDefinition.ScanMode;

            // The back button is hidden only in the CCS_SCAN context; every other context offers
            // it on the touchscreen.
            bool showBackButton = args.ActionContext != Context.CCS_SCAN;

            // A null CameraBinning or UseGlobalEnhancedScanStrategy means the touchscreen does not
            // offer that option. PrepareDialog checks HasValue on these two fields to decide
            // whether to subscribe to the box's change events and whether to copy the box's
            // selection into a running config. The binning value is the selected mode's Index cast
            // to the enum, and the end of PrepareDialog maps it back the same way.
            scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START] = new ScannerUiStateConfig
            {
                ObjectDetection = !isArticulator,
                ProjectedStartButton = !isArticulator,
                TouchscreenState = touchscreenMeasStartState,
                ShowBackButton = showBackButton,
                ShowReferenceAxesButton = showReferenceAxesButton,
                CameraBinning = args.ShowHDModeSelection && !args.FixedHDModeSelection
                    ? (CameraBinningTypes)args.SelectedBinningMode.Index : default(CameraBinningTypes?),
                UseGlobalEnhancedScanStrategy = args.ShowEnhancedGlobalScanStrategyToggle
                    ? false : default(bool?),
                TabIconPath = tabIconPath,
                PositionMarks = GetPositionMarksFromContext(args.ScanTarget, scanMode),
            };

            // The in-occlusion start state replaces TS_MEAS_START as the entry point only for
            // non-articulator scans on scanners that support it. The start is then reached after a
            // stable object is detected.
            if (scannerUserInterface.SupportsState(ScannerUserInterface.State.TS_MEAS_START_IN_OCC)
                && !isArticulator)
            {
                initialScannerUiState = ScannerUserInterface.State.TS_MEAS_START_IN_OCC;
                // This config carries no object detection, projected start button, binning or
                // enhanced-strategy option; those appear only once TS_MEAS_START is entered.
                scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START_IN_OCC] = new ScannerUiStateConfig
                {
                    TouchscreenState = touchscreenMeasStartState,
                    ShowBackButton = showBackButton,
                    TabIconPath = tabIconPath,
                    PositionMarks = GetPositionMarksFromContext(args.ScanTarget, scanMode),
                };
            }

            // Coloured tooth points are projected only for CCS scans that are not on the lower-jaw
            // articulator target.
            bool isLowerJawInOcc = args.ActionContext == Context.CCS_SCAN
                && args.ScanTarget != Target.LowerJawArticulator;

            // When true, a TS_MEAS_REG_L config is added. Its presence later triggers automatic
            // height adjustment after object detection and again after the dialog closes.
            bool shouldChangeToRegistralScan = scannerUserInterface.SupportsState(
                    ScannerUserInterface.State.TS_MEAS_REG_L
                ) && autoHeightDeterminationEnabled;
            if (shouldChangeToRegistralScan)
            {
                scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_REG_L] = new ScannerUiStateConfig
                {
                    TabIconPath = tabIconPath,
                    PositionMarks = GetPositionMarksFromContext(args.ScanTarget, scanMode),
                };
            }

            if (isLowerJawInOcc)
            {
                // The list is created only when at least one of the two settings will add points;
                // otherwise ProjectColoredPoints is left as it is. The two AddRange blocks below
                // use the same conditions, so they never run on a missing list.
                if ((SO.ApplicationSettings.Properties.Settings.Default.EnableIlluminateTeethToKeep && args.KeepAt.Count > 0)
                    || (SO.ApplicationSettings.Properties.Settings.Default.EnableIlluminateTeethToRemove && args.RemoveAt.Count > 0))
                {
                    scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].ProjectColoredPoints
                        = new List<ColoredPoint>();
                }

                // Each KeepAt tuple supplies its Item2 vector as the point and its Item3 as a
                // length in millimetres. For example, Item3 = 2.5 becomes Length 2.5 mm, with the
                // configured keep colour.
                if (SO.ApplicationSettings.Properties.Settings.Default.EnableIlluminateTeethToKeep && args.KeepAt.Count > 0)
                {
                    // Add teeth that should be kept and their color
                    scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].ProjectColoredPoints.AddRange(
                        args.KeepAt.Select(
                            a => new ColoredPoint(a.Item2,
                                                  SO.ApplicationSettings.Properties.Settings.Default.TeethToKeepColor,
                                                  Length.FromMillimeters(a.Item3)
                                                 )
                        )
                    );
                }

                // Same mapping as the keep list, but with the remove colour. Both lists can
                // contribute to the same ProjectColoredPoints list.
                if (SO.ApplicationSettings.Properties.Settings.Default.EnableIlluminateTeethToRemove && args.RemoveAt.Count > 0)
                {
                    // Add teeth that should be removed and their color
                    scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].ProjectColoredPoints.AddRange(
                        args.RemoveAt.Select(
                            a => new ColoredPoint(a.Item2, 
                                                  SO.ApplicationSettings.Properties.Settings.Default.TeethToRemoveColor, 
                                                  Length.FromMillimeters(a.Item3)
                                                 )
                         )
                    );
                }

                // The in-occlusion state gets its own copy of the points, so it shows the same
                // marks without sharing the list instance with TS_MEAS_START.
                if ((scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].ProjectColoredPoints?.Count ?? 0) > 0
                    && scannerUserInterface.SupportsState(
                        ScannerUserInterface.State.TS_MEAS_START_IN_OCC
                    )
                )
                {
                    // antagonist button must also contain colored point
                    scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START_IN_OCC].ProjectColoredPoints
                        = new List<ColoredPoint>(scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].ProjectColoredPoints);
                }
            }

            // State for visual height adjustment
            scannerUiConfigs[ScannerUserInterface.State.TS_VDH_START] = new ScannerUiStateConfig();

            // The tuple is deconstructed by PrepareDialog. The initial state is either
            // TS_MEAS_START or TS_MEAS_START_IN_OCC.
            return (initialScannerUiState, scannerUiConfigs);
        }

        /// <summary>
        /// Runs one pass of the preparation dialog; it returns only after `actionQueue.Wait()`
        /// completes. Before the wait it derives `args` fields, shows and configures the box, hooks
        /// scanner UI and box events, and enters the initial scanner UI state. It then calls
        /// OnPreparationFinished. After the wait it unhooks everything and applies the user's
        /// selection. If the selected action is one of the three back types, the scanner UI goes to
        /// NONE and no scan settings are written.
        /// </summary>
        public static void PrepareDialog(
            ToothPresentationBox toothPresentationBox,
            DentalAppModel.DentalProjectModel projectModel,
            Scanner scanner,
            ScannerUserInterface scannerUserInterface,
            ActionEventArgs args,
            Measurement currentMeasurement,
            IList<Measurement> measurements,
            AdditionalScan additionalScan,
            ActionQueue actionQueue,
            Control caller,
            Action OnGuiUpdateRequested,
            Action OnPreparationFinished)
        {
            // Clears the box before it is refilled, because the same box instance is configured
            // again for each scan.
            toothPresentationBox.Reset();

            // find measurement corresponding to action type
            Measurement action_meas = null;
            // With IgnoreCurrentScanTab set, action_meas stays null. That means no title update, a
            // default or dental-definition tooth bow, and no scan settings written back to a
            // measurement at the end.
            if (!args.IgnoreCurrentScanTab)
            {
                action_meas = currentMeasurement;
            }

            // set the description string of current measurement as dialog title.
            if (Context.CCS_SCAN == args.ActionContext &&
                Target.LowerJawArticulator != args.ScanTarget)
            {
                if (action_meas != null)
                {
                    // Only CCS scans that are not on the lower-jaw articulator take the
                    // measurement's category text as the dialog title. The title is also used as
                    // the debug name for automatic height determination.
                    args.Title = action_meas.MeasurementCategory.ResourceString;
                }
            }

            // Fallback so that later code (initial axes position, height control) always has a
            // height; MeasurementStewart chooses it from the measurements and elevator type.
            if (!args.ScanZPosition.HasValue)
            {
                // if you move into this scope, you probably failed to set the base height. It should have been done in Workflow.StartCCSAction
                args.ScanZPosition = MeasurementStewart.DetermineScanZPosition(action_meas, measurements, DeviceInfo.Current.hasMotorizedElevator(), projectModel.Articulation.BasedOnPhysicalArticulator);
            }


            // populate for which region of the dental arch the draw method should draw our position marks
            switch (args.ScanTarget)
            {
                // All four jaw targets share one branch, which shows only the teeth belonging to
                // the current scan tab.
                case Target.UpperJaw3:
                case Target.LowerJaw3:
                case Target.UpperJaw:
                case Target.LowerJaw:
                    // because we want only the teeth of the current scan tab, we take this teeth only
                    if (action_meas != null)
                    {
                        // Stays null for measurements that are not DentDefineMeasurement, and the
                        // tooth bow is then updated from `args.Teeth` with no arch.
                        DentInfoModul.DentalArch targetArch = null;
                        if (action_meas is DentDefineMeasurement)
                        {
                            // previously, the following condition had to identical types constraint (measurements of the same type),
                            // and the careful reader will ask why: Well, for the scenario, where there already been scans with tth. "full", upper; tth. "full", lower; tth. "both" and anatomy "both"
                            // In the case of a new tth. both scan, we want to show a blank dialog. In the case of a new anatomy scan, we want to see what has been displayed in the last anatomy scan.
                            // ( consequence both: we display in all cases the toothbow of the current measurement)
                            targetArch = (action_meas as DentDefineMeasurement).DentalArch;
                        }
                        // Uses `args.Teeth` together with the arch of the current measurement, as
                        // the comment above explains.
                        FlatGUIActivityInterfacer.UpdateToothBowPanel(toothPresentationBox.ToothBow, targetArch, args.Teeth);
                    }
                    else
                    {
                        // in case of guided restore workflows, we can define the teeth to restore by the design result
                        FlatGUIActivityInterfacer.UpdateToothBowPanelFromDentalDefinition(toothPresentationBox.ToothBow, projectModel.DentalDefinition);
                    }

                    break;
                default:
                    // For non-jaw targets the tooth bow is updated with no arch. The exception is
                    // an existing measurement in an additional category, where the tooth bow is
                    // not updated.
                    if ((action_meas == null) || !action_meas.MeasurementCategory.IsAdditional)
                    {
                        FlatGUIActivityInterfacer.UpdateToothBowPanel(toothPresentationBox.ToothBow, null);
                    }
                    break;
            }

            // Requires action_meas to be non-null whenever presentation selection is shown.
            // Example: with available types [BaseLine, WideAngle] and a stored mode not in that
            // list, the stored mode is overwritten with BaseLine, and BaseLine is then
            // preselected.
            if (args.ShowPresentationModeSelection)
            {
                if (!args.availablePresentationTypes.Contains(action_meas.ScanInfo.PresentationMode))
                {
                    // Preselect default presentation mode
                    action_meas.ScanInfo.PresentationMode = args.availablePresentationTypes[0];
                }
                args.PreSelectedPresentationMode = action_meas.ScanInfo.PresentationMode;
            }

            // An articulator scan is either a measurement scanned with a real articulator or a
            // pre-antagonist articulator additional scan. This one flag drives the live view type,
            // the reference axes button, visual height determination and the spin-axis check.
            var isArticulatorScan = (action_meas != null && action_meas.IsScannedWithRealArticulator())
                || (additionalScan != null && additionalScan.ScanMode == ScanModeTypes.AdditionalPreAntiArticulatorScan);

            // Constant spin applies only when the device's spin axis is detachable.
            if (DeviceInfo.Current.HasDetachableSpinAxis && isArticulatorScan)
            {
                args.LiveViewType = LiveViewType.ConstantSpin;
            }

            // HighPrecisionScan preparation: In case of occlusion:

            if (DeviceInfo.Current.hasMotorizedElevator() && !isArticulatorScan)
            {
                // Because this block requires a non-articulator scan and constant spin requires an
                // articulator scan, the two live view types never both get set here. Slow elevator
                // movement is used for impression scans or the lower-jaw articulator target, and
                // only when the height is not fixed.
                if ((Context.IMPRESSION_SCAN == args.ActionContext || args.ScanTarget == Target.LowerJawArticulator) &&
                    (!args.FixedScanZPosition))
                {
                    args.LiveViewType = LiveViewType.SlowElevatorMove;
                }
            }

            // The settings button is shown only for impression scans.
            var showSettingsButton = Context.IMPRESSION_SCAN == args.ActionContext;
            toothPresentationBox.SettingsButton.Visible = showSettingsButton;

            // Visual or automatic height determination needs all of the following: a height that
            // is not fixed, a non-articulator scan, a motorized elevator with an interior 3D
            // sensor, and a project that is not a new-scan workflow. The context must also be
            // non-CCS, or the target must be the lower-jaw articulator.
            var canUseVisualHeightDetermination = !args.FixedScanZPosition
                && !isArticulatorScan
                && AutomaticScanHeightDeterminationAvailable(scanner)
                && !projectModel.IsNewScanWorkflow()
                && (args.ActionContext != Context.CCS_SCAN || args.ScanTarget == Target.LowerJawArticulator);

            // An additional scan's measurement type takes precedence over the current measurement
            // for the capability check. If both are null, the value computed above stands.
            if (additionalScan != null)
            {
                canUseVisualHeightDetermination = canUseVisualHeightDetermination
                    && new MeasurementDescription(additionalScan.MeasurementType).CanUseAutoHeightDetermination;
            }
            else if (action_meas != null)
            {
                canUseVisualHeightDetermination = canUseVisualHeightDetermination
                    && action_meas.MeasurementCategory.CanUseAutoHeightDetermination;
            }

            // The same flag hides the button on the box and in the touchscreen's TS_MEAS_START
            // config, so both surfaces agree.
            var showReferenceAxesButton = !isArticulatorScan;

            toothPresentationBox.ShowMoveToReferenceButton(showReferenceAxesButton);
            // Manual height control is usable only when the live view moves the elevator slowly.
            toothPresentationBox.EnableHeightControl(
                args.LiveViewType == LiveViewType.SlowElevatorMove
            );

            // Single-shot mode is offered only for the scan mode and vestibular measurement
            // checked in IsSingleShotModePossible.
            toothPresentationBox.ShowSingleShotMode(IsSingleShotModePossible(projectModel, action_meas));

            // Constant spin starts the live view right away; the other live view types leave it to
            // the box.
            if (args.LiveViewType == LiveViewType.ConstantSpin)
            {
                toothPresentationBox.StartLiveView();
            }

            // The box gets `args` after all of the `args` fields above are set. The GUI update
            // callback runs after that.
            toothPresentationBox.SetArgs(args);
            OnGuiUpdateRequested();

            if (DeviceInfo.Current.HasDetachableSpinAxis)
            {
                // The box calls this getter on demand. It captures isArticulatorScan, reads the
                // first connection entry, and returns no error while the virtual scanner is
                // enabled. Example: a regular scan with the axes disconnected gives
                // RegularScanButSpinAxisDisconnected, and an articulator scan with the axes
                // connected gives ArticulatorScanButSpinAxisConnected. The other two combinations
                // give null.
                toothPresentationBox.SpinAxisConnectionErrorGetter = () =>
                {
                    var axesConnected = scanner.GetAxesConnectionStatus()[0].Item1;

                    var simOn = Scanner.Instance.VirtualScannerEnabled;
                    if (simOn) return default(ToothPresentationBox.SpinAxisStatusError?);

                    return isArticulatorScan && axesConnected
                        ? ToothPresentationBox.SpinAxisStatusError.ArticulatorScanButSpinAxisConnected
                        : !isArticulatorScan && !axesConnected
                        ? ToothPresentationBox.SpinAxisStatusError.RegularScanButSpinAxisDisconnected
                        : default(ToothPresentationBox.SpinAxisStatusError?);
                };
            }

            // The visual height flag is passed as autoHeightDeterminationEnabled, so it decides
            // whether TS_MEAS_REG_L is configured.
            ValueTuple<ScannerUserInterface.State, Dictionary<ScannerUserInterface.State, ScannerUiStateConfig>> initialScannerUiStateAndConfigs =
                GetScannerUserInterfaceConfig(
                    scannerUserInterface,
                    args,
                    isArticulatorScan,
                    canUseVisualHeightDetermination,
                    showReferenceAxesButton,
                    additionalScan,
                    action_meas,
                    projectModel
                );
            ScannerUserInterface.State initialScannerUiState;
            Dictionary<ScannerUserInterface.State, ScannerUiStateConfig> scannerUiConfigs;
            (initialScannerUiState, scannerUiConfigs) = initialScannerUiStateAndConfigs;

            #region TaskChainPruning
            // Scanner UI events are not handled directly; each is appended to this chain together
            // with a cancellation token. Cancel() makes queued handlers see a cancelled token.
            // Code that switches state first calls WaitForCanceled, then calls EnterState and
            // Reset while holding taskChain.Lock, so no handler interleaves with the switch.
            var taskChain = new TaskChain();

            // Every handler below follows the same three steps. It logs and throws if the chain
            // was cancelled. It hands itself to EventHandling.InvokeOnlyIfRequired with the caller
            // control and returns when that call returns true. Only then does it touch the box.
            // The delegate is passed as itself, so it must be assigned before use.
            Action<CancellationToken> handleStartButtonClick = null; // initialized before ref to prevent recursive access
            handleStartButtonClick = cancelToken =>
            {
                if (cancelToken.IsCancellationRequested)
                {
                    log.Debug(
                        $"Received start button click but ScannerUserInterface events have been disabled!"
                    );
                    cancelToken.ThrowIfCancellationRequested();
                }

                if (EventHandling.InvokeOnlyIfRequired(
                    caller,
                    handleStartButtonClick,
                    cancelToken
                ))
                {
                    return;
                }

                // The click is ignored unless the box is visible and the 3D scan action is valid.
                // The chain is cancelled before closing so that no queued handler acts on a closed
                // box.
                if (toothPresentationBox.Visible && toothPresentationBox.Start3DScanActionValid)
                {
                    taskChain.Cancel();
                    toothPresentationBox.Close();
                }
            };
            // A local function, so that the += and -= calls further down refer to equal delegates.
            void enqueueStartButtonClick(object o, EventArgs ea) =>
                taskChain.Append(cancelToken => handleStartButtonClick(cancelToken));

            Action<CancellationToken> handleBackButtonClick = null; // initialized before ref to prevent recursive access
            handleBackButtonClick = cancelToken =>
            {
                if (cancelToken.IsCancellationRequested)
                {
                    log.Debug(
                        $"Received back button click but ScannerUserInterface events have been disabled!"
                    );
                    cancelToken.ThrowIfCancellationRequested();
                }

                if (EventHandling.InvokeOnlyIfRequired(caller, handleBackButtonClick, cancelToken))
                {
                    return;
                }

                taskChain.Cancel();
                // The first of the three back action types that the box accepts closes the dialog.
                // These are the same three types that send the scanner UI to NONE at the end.
                foreach (ActionType type in new[] { ActionType.ANATOMY, ActionType.REGISTAR, ActionType.ANTAGON })
                {
                    if (toothPresentationBox.CloseWithSelectedAction(type))
                    {
                        break;
                    }
                }
            };
            void enqueueBackButtonClick(object o, EventArgs ea) =>
                taskChain.Append(cancelToken => handleBackButtonClick(cancelToken));
            // The back button is wired unconditionally, unlike the start button, which depends on
            // the multi-die slot validation.
            scannerUserInterface.BackButtonClick += enqueueBackButtonClick;

            Action<CancellationToken> handleReferenceAxesClick = null; // initialized before ref to prevent recursive access
            handleReferenceAxesClick = cancelToken =>
            {
                if (cancelToken.IsCancellationRequested)
                {
                    log.Debug(
                        $"Received back button click but ScannerUserInterface events have been disabled!"
                    );
                    cancelToken.ThrowIfCancellationRequested();
                }

                if (EventHandling.InvokeOnlyIfRequired(caller, handleReferenceAxesClick, cancelToken))
                {
                    return;
                }

                // Forwards to the box's own handler with the caller control as sender, so a
                // touchscreen click and a click in the box take the same path.
                toothPresentationBox.OnMoveToReferenceButtonClicked(caller, EventArgs.Empty);
            };
            void enqueueReferenceAxesClick(object o, EventArgs ea) =>
                taskChain.Append(cancelToken => handleReferenceAxesClick(cancelToken));
            // Reference axes clicks are always wired; whether the touchscreen shows the button
            // depends on ShowReferenceAxesButton in the state config.
            scannerUserInterface.ReferenceAxesClick += enqueueReferenceAxesClick;

            Action<CancellationToken, CameraBinningTypes> handleCameraBinningChanged = null;
            handleCameraBinningChanged = (cancelToken, cameraBinning) =>
            {
                if (cancelToken.IsCancellationRequested)
                {
                    log.Debug(
                        $"Received back button click but ScannerUserInterface events have been disabled!"
                    );
                    cancelToken.ThrowIfCancellationRequested();
                }

                if (EventHandling.InvokeOnlyIfRequired(caller, handleCameraBinningChanged, cancelToken, cameraBinning))
                {
                    return;
                }

                // A touchscreen binning choice is mirrored into the box, which the end of the
                // method reads as the final HD mode.
                toothPresentationBox.SelectedHDMode = cameraBinning;
            };
            void enqueueCameraBinningChanged(object o, CameraBinningTypes cameraBinning) =>
                taskChain.Append(cancelToken => handleCameraBinningChanged(cancelToken, cameraBinning));
            // Subscribed even when the touchscreen offers no binning option; the event then simply
            // never changes the box.
            scannerUserInterface.CameraBinningChanged += enqueueCameraBinningChanged;

            Action<CancellationToken, bool> handleUseGlobalEnhancedStrategyChanged = null;
            handleUseGlobalEnhancedStrategyChanged = (cancelToken, useGlobalEnhancedStrategy) =>
            {
                if (cancelToken.IsCancellationRequested)
                {
                    log.Debug(
                        $"Received back button click but ScannerUserInterface events have been disabled!"
                    );
                    cancelToken.ThrowIfCancellationRequested();
                }

                if (EventHandling.InvokeOnlyIfRequired(
                        caller,
                        handleUseGlobalEnhancedStrategyChanged,
                        cancelToken,
                        useGlobalEnhancedStrategy
                    )
                )
                {
                    return;
                }

                // Mirrors the touchscreen toggle into the box, which is read at the end as
                // UseEnhancedScanStrategy.
                toothPresentationBox.UseGlobalEnhancedScanStrategy = useGlobalEnhancedStrategy;
            };
            void enqueueUseGlobalEnhancedStrategyChanged(object o, bool useGlobalEnhancedStrategy) =>
                taskChain.Append(
                    cancelToken => handleUseGlobalEnhancedStrategyChanged(
                        cancelToken,
                        useGlobalEnhancedStrategy
                    )
                );
            scannerUserInterface.UseGlobalEnhancedStrategyChanged += enqueueUseGlobalEnhancedStrategyChanged;

            #endregion

            // create multidie scan hints

            EventHandler<bool> enterStartStateOnStartButtonAvailable = null;
            // For multi-object scans the start button is only wired once the slot selection is
            // valid; the validation event adds or removes the handler later.
            if (additionalScan != null && additionalScan.ScanMode == ScanModeTypes.MultiCaseCrossSection)
            {
                // Multi-object scans let the user pick slots in the box. The box's
                // ActionButtonValidationChanged event reports whether the selection is valid.
                toothPresentationBox.EnableMultiDieSlotSelection(true);
                // If slots were already set to be scanned, the initial state is
                // ButtonActionTriggered and start clicks are accepted at once. Otherwise they wait
                // for a valid selection.
                if (scannerUiConfigs[initialScannerUiState].TouchscreenState
                    == TouchscreenState.ButtonActionTriggered)
                {
                    scannerUserInterface.StartButtonClick += enqueueStartButtonClick;
                }

                // Non-null only for multi-object scans. Later code uses the null check to decide
                // whether to add or remove this validation handler.
                enterStartStateOnStartButtonAvailable = enterStartStateOnStartButtonAvailable_WithCheck;

                

                // In the in-occlusion start state the validation handler is attached only after a
                // stable object is detected and removed again when the object is removed.
                if (initialScannerUiState != ScannerUserInterface.State.TS_MEAS_START_IN_OCC)
                {
                    toothPresentationBox.ActionButtonValidationChanged +=
                        enterStartStateOnStartButtonAvailable;
                }
            }
            else
            {
                // Every scan that is not a multi-object scan accepts start clicks immediately.
                scannerUserInterface.StartButtonClick += enqueueStartButtonClick;
            }

            // Both stay null unless the scan starts in occlusion. The removal handler is
            // subscribed only after a detection, so the two events alternate.
            Action enqueueStableObjectDetected = null;
            Action enqueueObjectRemoved = null;
            if (initialScannerUiState == ScannerUserInterface.State.TS_MEAS_START_IN_OCC)
            {
                enqueueStableObjectDetected = () => taskChain.Append(onStableObjectDetected);
                enqueueObjectRemoved = () => taskChain.Append(onObjectRemoved);
                scannerUserInterface.StableObjectDetected += enqueueStableObjectDetected;
            }

            // Runs when the slot selection becomes valid or invalid. The -= before the += keeps
            // start clicks subscribed at most once. The shared initial-state config is updated, so
            // later returns to that state show the matching touchscreen mode. The state change is
            // queued. Example: valid = true enters TS_MEAS_START; valid = false returns to the
            // initial state with ButtonAction.
            void enterStartStateOnStartButtonAvailable_WithCheck(object s, bool valid)
            {
                scannerUserInterface.StartButtonClick -= enqueueStartButtonClick;
                if (valid)
                {
                    scannerUserInterface.StartButtonClick += enqueueStartButtonClick;
                }

                scannerUiConfigs[initialScannerUiState].TouchscreenState = valid
                    ? TouchscreenState.ButtonActionTriggered
                    : TouchscreenState.ButtonAction;

                actionQueue.EnqueueAction(() =>
                    {
                        if (valid)
                        {
                            scannerUserInterface.EnterState(
                                ScannerUserInterface.State.TS_MEAS_START,
                                scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START]
                            );
                        }
                        else
                        {
                            scannerUserInterface.EnterState(
                                initialScannerUiState,
                                scannerUiConfigs[initialScannerUiState]
                            );
                        }
                    }
                );
            }

            // Fires when a stable object is seen in the in-occlusion state. It swaps detection for
            // removal listening, re-attaches the validation handler, and optionally queues
            // automatic height. If the start action is valid, it queues entry into TS_MEAS_START
            // with the object marked as already detected.
            void onStableObjectDetected(CancellationToken cancelToken)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    log.Debug(
                        $"Received 'StableObjectDetected' but ScannerUserInterface event queue has been canceled!"
                    );
                    cancelToken.ThrowIfCancellationRequested();
                }

                if (EventHandling.InvokeOnlyIfRequired(caller, onStableObjectDetected, cancelToken))
                {
                    return;
                }

                // From here the method listens for removal instead of further detections, until
                // onObjectRemoved swaps the subscriptions back.
                scannerUserInterface.StableObjectDetected -= enqueueStableObjectDetected;
                scannerUserInterface.StableObjectRemoved += enqueueObjectRemoved;

                // Remove-then-add leaves exactly one subscription, however many detections have
                // occurred.
                if (enterStartStateOnStartButtonAvailable != null)
                {
                    toothPresentationBox.ActionButtonValidationChanged -= enterStartStateOnStartButtonAvailable;
                    toothPresentationBox.ActionButtonValidationChanged += enterStartStateOnStartButtonAvailable;
                }


                // Both checks must pass. The config entry exists only when auto height
                // determination was enabled for this scan.
                if(scannerUserInterface.SupportsState(ScannerUserInterface.State.TS_MEAS_REG_L) &&
                   scannerUiConfigs.ContainsKey(ScannerUserInterface.State.TS_MEAS_REG_L))
                {
                    actionQueue.EnqueueAction(() =>
                    {
                        scannerUserInterface.EnterState(
                            ScannerUserInterface.State.TS_MEAS_REG_L,
                            scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_REG_L]);

                        // On failure AutoAdjustScanHeight returns the previous value unchanged, so
                        // the height is never cleared here by an error.
                        args.ScanZPosition = AutoAdjustScanHeight(
                            scanner,
                            args.ScanZPosition,
                            args.Title);

                        if (args.ScanZPosition != null)
                        {
                            // The queued action updates the box through Invoke, recording the
                            // height as coming from automatic determination.
                            toothPresentationBox.Invoke((MethodInvoker)delegate
                            {
                                toothPresentationBox.SelectedScanZPosition = (
                                    shouldUpdateScanHeight: args.ScanZPosition.Value,
                                    source: HeightSource.AutomaticHeightDetermination
                                );
                            });
                        }
                    });
                }

                // Validity is read when the object is detected, not when the queued action runs.
                // Clone keeps ObjectAlreadyDetected out of the shared TS_MEAS_START config, so
                // later entries into that state start without it.
                if (toothPresentationBox.Start3DScanActionValid)
                {
                    actionQueue.EnqueueAction(() =>
                    {
                        var runningStateConfig = scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].Clone();
                        runningStateConfig.ObjectAlreadyDetected = true;
                        scannerUserInterface.EnterState(ScannerUserInterface.State.TS_MEAS_START, runningStateConfig);
                    });
                }
            }

            // Reverses onStableObjectDetected. It listens for detection again, detaches the
            // validation handler so slot changes cannot jump to the start state, and queues the
            // return to the in-occlusion state.
            void onObjectRemoved(CancellationToken cancelToken)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    log.Debug(
                        $"Received 'StableObjectRemoved' but ScannerUserInterface event queue has been canceled!"
                    );
                    cancelToken.ThrowIfCancellationRequested();
                }

                if (EventHandling.InvokeOnlyIfRequired(caller, onObjectRemoved, cancelToken))
                {
                    return;
                }

                scannerUserInterface.StableObjectRemoved -= enqueueObjectRemoved;
                scannerUserInterface.StableObjectDetected += enqueueStableObjectDetected;

                if (enterStartStateOnStartButtonAvailable != null)
                {
                    toothPresentationBox.ActionButtonValidationChanged -= enterStartStateOnStartButtonAvailable;
                }

                // This handler is subscribed only when the scan starts in occlusion, so that
                // config entry exists.
                actionQueue.EnqueueAction(() =>
                    scannerUserInterface.EnterState(
                        ScannerUserInterface.State.TS_MEAS_START_IN_OCC,
                        scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START_IN_OCC]
                    )
                );
            }

            // Called by the box's height control when visual height adjustment begins. It stops
            // object and validation listening and cancels the chain, then queues two actions and
            // returns their tasks. The first enters TS_VDH_START once the chain is fully
            // cancelled, and then resets the chain. The second moves the axes to the manual-adjust
            // position, unless the caller's token was cancelled, and reports the height to the box
            // as Manual.
            toothPresentationBox.HeightControl.PrepareLiveViewFunc = (cancelToken, preselectedHeight) =>
            {
                Logger.GetLogger("User.Clicked").Info("Start visual height adjust");
                scannerUserInterface.StableObjectDetected -= enqueueStableObjectDetected;
                scannerUserInterface.StableObjectRemoved -= enqueueObjectRemoved;

                if (enterStartStateOnStartButtonAvailable != null)
                {
                    toothPresentationBox.ActionButtonValidationChanged -= enterStartStateOnStartButtonAvailable;
                }

                taskChain.Cancel();

                var vdhEntered = actionQueue.EnqueueAction(() =>
                {
                    taskChain.WaitForCanceled();
                    lock (taskChain.Lock)
                    {
                        scannerUserInterface.EnterState(
                            ScannerUserInterface.State.TS_VDH_START,
                            scannerUiConfigs[ScannerUserInterface.State.TS_VDH_START]
                        );
                        taskChain.Reset();
                    }
                });
                var movedToResetPosition = actionQueue.EnqueueAction(() =>
                    {

                        if (cancelToken.IsCancellationRequested) return;

                        // A null preselected height means the current null-corrected elevator
                        // position is kept as the target.
                        var elevatorHeight = preselectedHeight ?? (float)scanner.GetNullCorrectedElevatorPosition();
                        MoveToManualHeightAdjustPosition(
                            elevatorHeight,
                            scanner
                        );

                        toothPresentationBox.Invoke(new Func<(float?, HeightSource)>(() =>
                            toothPresentationBox.SelectedScanZPosition = (
                                shouldUpdateScanHeight: elevatorHeight,
                                source: HeightSource.Manual
                            )
                        ));
                    }
                );

                return (vdhEntered, movedToResetPosition);
            };

            // Raised by the box to return the scanner to its reference position. The queued action
            // enters TS_MOVE and moves to the reference and service position. With a motorized
            // elevator and a given height, it then moves the elevator there. It re-attaches
            // detection listening and finally returns to the initial state under the chain lock.
            // The caller receives the task.
            Task enqueueAsyncMoveToReference(float? defaultHeight)
            {
                taskChain.Cancel();
                var task = actionQueue.EnqueueAction(() =>
                {
                    scannerUserInterface.EnterState(ScannerUserInterface.State.TS_MOVE, null);
                    Scanner.Instance.Move2ReferenceAndServicePosition();

                    // Without a motorized elevator, or with no default height, the elevator is
                    // left where the reference move put it.
                    if (DeviceInfo.Current.hasMotorizedElevator() && defaultHeight.HasValue)
                    {
                        scanner.MoveElevatorToPosition(defaultHeight.Value);
                    }

                    // ListenForStableObjects again
                    if (enqueueStableObjectDetected != null)
                    {
                        scannerUserInterface.StableObjectDetected -= enqueueStableObjectDetected;
                        scannerUserInterface.StableObjectDetected += enqueueStableObjectDetected;
                    }

                    taskChain.WaitForCanceled();
                    lock (taskChain.Lock)
                    {
                        // Clean Up: need to go back to the appropriate state
                        scannerUserInterface.EnterState(initialScannerUiState, scannerUiConfigs[initialScannerUiState]);
                        taskChain.Reset();
                    }
                });

                return task;
            }
            toothPresentationBox.EnqueueAsyncMoveToReference += enqueueAsyncMoveToReference;

            // Pushes the box's current binning and enhanced-strategy choices to the scanner UI,
            // but only while it is actually in TS_MEAS_START. A clone is used, so the stored
            // config keeps its original values. Only fields the config already offered (HasValue)
            // are replaced, so options the touchscreen does not show stay null.
            void enterRunningStateIfConfigPresent()
            {
                if (!scannerUiConfigs.ContainsKey(ScannerUserInterface.State.TS_MEAS_START)
                    || scannerUserInterface.CurrentState != ScannerUserInterface.State.TS_MEAS_START
                ) return;

                var runningStateConfig = scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].Clone();
                if (runningStateConfig.CameraBinning.HasValue)
                {
                    runningStateConfig.CameraBinning = toothPresentationBox.SelectedHDMode;
                }
                if (runningStateConfig.UseGlobalEnhancedScanStrategy.HasValue)
                {
                    runningStateConfig.UseGlobalEnhancedScanStrategy = toothPresentationBox.UseGlobalEnhancedScanStrategy;
                }
                scannerUserInterface.ReevaluateConfig(runningStateConfig);
            }

            void onCameraBinningChange(object s, CameraBinningTypes cameraBinning)
            {
                enterRunningStateIfConfigPresent();
            }

            void onUseGlobalEnhancedStrategyChange(object s, bool useGlobalEnhancedStrategy)
            {
                enterRunningStateIfConfigPresent();
            }

            // The box's HD mode changes are forwarded only when the touchscreen config offers
            // binning at all.
            if (scannerUiConfigs.ContainsKey(ScannerUserInterface.State.TS_MEAS_START))
            {
                if (scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].CameraBinning.HasValue)
                {
                    toothPresentationBox.SelectedHDModeChanged += onCameraBinningChange;
                }
            }

            // Same rule for the enhanced-strategy toggle: it is forwarded only if the start config
            // offers it.
            if (scannerUiConfigs.ContainsKey(ScannerUserInterface.State.TS_MEAS_START))
            {
                if (scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_START].UseGlobalEnhancedScanStrategy.HasValue)
                {
                    toothPresentationBox.UseGlobalEnhancedScanStrategyChanged += onUseGlobalEnhancedStrategyChange;
                }
            }

            // Delays closing while queued work is still running. The chain is cancelled, the box
            // is disabled, and this close is cancelled. A close is requested again through
            // BeginInvoke after 100 ms, and this repeats until neither the chain nor the action
            // queue is running.
            void onScannerInfoClosing(object s, FormClosingEventArgs ea)
            {
                taskChain.Cancel();
                if (taskChain.IsRunning() || actionQueue.IsRunning())
                {
                    log.Info($"Asynchronous action(s) still running: {taskChain.IsRunning()}, {actionQueue.IsRunning()}");
                    toothPresentationBox.Enabled = false;
                    Task.Run(() =>
                    {
                        Thread.Sleep(TimeSpan.FromMilliseconds(100));
                        log.Info("Re-queued close.");
                        toothPresentationBox.BeginInvoke((MethodInvoker)(() => toothPresentationBox.Close()));
                    });
                    ea.Cancel = true;
                }
            }
            toothPresentationBox.FormClosing += onScannerInfoClosing;

            // Raised by the box when the user switches the scan mode. The project and measurement
            // are updated at once. Only Anatomy and RegistrarToothless measurements are allowed;
            // any other type throws. The queued action then moves the elevator to the new mode's
            // default height, refreshes the initial state's position marks, re-enters that state
            // under the chain lock, and reports the height to the box as Default.
            void handleScanModeChanged(object s, ScanModeTypes newScanMode)
            {
                taskChain.Cancel();

                var newZPosition = ScanHeights.GetScanHeight(
                    newScanMode,
                    projectModel.Articulation.BasedOnPhysicalArticulator
                ).Value;
                var newScanStrategy = currentMeasurement.MeasurementCategory.Type switch
                {
                    MeasurementDescription.MeasurementType.Anatomy =>
                        ScanStrategyExpert.GetVestibularScanStrategy(
                            newScanMode, projectModel.Articulation.BasedOnPhysicalArticulator
                        ),
                    MeasurementDescription.MeasurementType.RegistrarToothless =>
                        ScanStrategyExpert.GetRegistrarToothlessScanStrategy(
                            newScanMode, projectModel.Articulation.BasedOnPhysicalArticulator
                        ),
                    _ =>
                        throw new InvalidOperationException(
                            "Switching the scan mode during non-vestibular scans is not supported."
                        )
                };

                projectModel.DentalDefinition.ScanMode = newScanMode;
                projectModel.Articulation.ArticulatorName = ScanModeUtility.InternalArticulatorName(newScanMode);
                currentMeasurement.ScanInfo.ScanStrategy = newScanStrategy;
                currentMeasurement.ScanInfo.ScanZPosition = newZPosition;

                actionQueue.EnqueueAction(() =>
                {
                    scanner.MoveElevatorToPosition(newZPosition);

                    taskChain.WaitForCanceled();

                    var positionMarks = ProjectedPositionMarks.PositionMarkList(GlobalMembers.scanModeToArticulatorName(newScanMode));
                    // Mutating the shared config means every later return to the initial state
                    // also shows the new mode's marks.
                    scannerUiConfigs[initialScannerUiState].PositionMarks = positionMarks;

                    lock (taskChain.Lock)
                    {
                        scannerUserInterface.EnterState(initialScannerUiState, scannerUiConfigs[initialScannerUiState]);
                        taskChain.Reset();
                    }

                    toothPresentationBox.Invoke(
                        new Func<(float?, HeightSource)>(() =>
                            toothPresentationBox.SelectedScanZPosition = (
                                shouldUpdateScanHeight: newZPosition,
                                source: HeightSource.Default
                            )
                        )
                    );
                });
            }
            toothPresentationBox.ScanModeChanged += handleScanModeChanged;

            // The target axes position is set only on a clone, so it applies to this first entry
            // and not to later re-entries of the initial state.
            var initialScannerUiConfig = scannerUiConfigs[initialScannerUiState].Clone();
            initialScannerUiConfig.TargetAxesPosition = GetPrepareScanModelPosition();
            scannerUserInterface.EnterState(initialScannerUiState, initialScannerUiConfig);

            // The preparation-start event is recorded only after the initial state has been
            // entered.
            Monitoring.add(ProjectEvent.PreparationScanStarted);
            if (action_meas != null)
            {
                Monitoring.add(ProjectEvent.MeasurementType, action_meas.MeasurementCategory.ToString());
            }
            Monitoring.add(ProjectEvent.ScanTarget,
                args.ScanTarget.ToString()); // e.g. antagonist, opposite, bothJaws, ... 
            Monitoring.add(ProjectEvent.ScanPresentationMode, toothPresentationBox.SelectedPresentationMode.ToString()); // e.g. Lower, Tilted, UpperBite, Chinpinch

            // Local function; C# allows calling it above its declaration. It returns null when no
            // scan height is known, and the first state entry then carries no target axes
            // position. Real-articulator scans with the IsAG OEM setting use the model or
            // first-strategy position. Enabled BaseLine CCS scans with teeth centre on the middle
            // tooth. Otherwise the prepare-scan-model position is used, and the box also gets a
            // callback to move there.
            IDictionary<int, float> GetPrepareScanModelPosition()
            {
                IDictionary<int, float> result = null;

                if (!args.ScanZPosition.HasValue) {
                    return result; 
                }

                result = new Dictionary<int, float>();

                if (action_meas != null && action_meas.IsScannedWithRealArticulator()
                    && OemSettings.IsAG
                ) {
                    result = DeviceInfo.Current.IsCeramillMapFX
                        ? scanner.GetPrepareScanModelPosition((double) args.ScanZPosition.Value)
                        : scanner.GetFirstPositionOfScanStrategy(
                            action_meas.ScanInfo.ScanStrategy,
                            (double) args.ScanZPosition.Value,
                            leaveWedgeInServicePosition: true
                        );
                } else if (SO.ApplicationSettings.Properties.Settings.Default.EnableToothPresentationPosition 
                    && Context.CCS_SCAN == args.ActionContext 
                    && args.Teeth.Count >= 1
                    && ProjectInfo.CurrentScan.PresentationMode == PresentationType.BaseLine
                ) {
                    // Integer division picks the middle tooth. Example: 5 teeth give index 2, the
                    // third tooth; 4 teeth also give index 2, the upper of the two middle teeth.
                    var toothIndex = args.Teeth.Count / 2;
                    result = scanner.GetToothPresentationPosition(
                        args.Teeth[toothIndex],
                        (double) args.ScanZPosition.Value
                    );
                } else {
                    result
                        = scanner.GetPrepareScanModelPosition((double) args.ScanZPosition.Value);


                    // Only this branch gives the box a way to move back to the prepare position;
                    // the other branches leave MoveToPrepareScanModelPosition as it was.
                    toothPresentationBox.MoveToPrepareScanModelPosition = () =>
                        Scanner.Instance.Move2PrepareScanModelPosition((double) args.ScanZPosition.Value);
                }

                return result;
            }

            // tidy up, wait for action to complete
            OnPreparationFinished();
            // Blocks until the queued actions have finished. Everything below treats the dialog as
            // done and reads its final selection.
            actionQueue.Wait();

            // Unhooks every handler added above, because the scanner UI and the box outlive this
            // call and would otherwise keep invoking these closures.
            scannerUserInterface.StartButtonClick -= enqueueStartButtonClick;
            scannerUserInterface.BackButtonClick -= enqueueBackButtonClick;
            scannerUserInterface.ReferenceAxesClick -= enqueueReferenceAxesClick;
            scannerUserInterface.CameraBinningChanged -= enqueueCameraBinningChanged;
            scannerUserInterface.UseGlobalEnhancedStrategyChanged -= enqueueUseGlobalEnhancedStrategyChanged;
            scannerUserInterface.StableObjectDetected -= enqueueStableObjectDetected;
            scannerUserInterface.StableObjectRemoved -= enqueueObjectRemoved;

            toothPresentationBox.EnqueueAsyncMoveToReference -= enqueueAsyncMoveToReference;


            toothPresentationBox.FormClosing -= onScannerInfoClosing;
            if (enterStartStateOnStartButtonAvailable != null)
            {
                toothPresentationBox.ActionButtonValidationChanged -= enterStartStateOnStartButtonAvailable;
            }
            toothPresentationBox.ScanModeChanged -= handleScanModeChanged;

            // Disposed only after all event sources are unhooked, so no event can append to a
            // disposed chain.
            taskChain.Dispose();

            // send to model...
            args.SelectedActionType = (ActionType)toothPresentationBox.SelectedAction;
            Monitoring.add(ProjectEvent.PreparationScanFinished,
                args.SelectedActionType.ToString()); // e.g. antagonist, opposite, bothJaws, ...             

            // Back action types leave the teeth scan, all other action types continue with it

            switch (args.SelectedActionType)
            {
                // These are the same three types the back button tries. They leave the scan, so
                // the scanner UI is cleared and nothing is written to the measurement.
                case ActionType.ANATOMY:
                case ActionType.REGISTAR:
                case ActionType.ANTAGON:
                    scannerUserInterface.EnterState(ScannerUserInterface.State.NONE, null);
                    break;

                default:
                {
                    // The box reports the chosen height together with where it came from: default,
                    // manual or automatic.
                    var (shouldUpdateScanHeight, source) = toothPresentationBox.SelectedScanZPosition;
                    log.Info(
                        $"Tab dialog set scan height as {shouldUpdateScanHeight?.ToString() ?? "undefined"} from source {source}"
                    );

                    // With auto height configured and no height chosen by the user (source unset
                    // or Default), determination runs again now. Any other source is taken as is.
                    // Example: a manual height of 12.5 with source Manual sets
                    // `args.ScanZPosition` to 12.5 without moving the elevator.
                    if (scannerUiConfigs.ContainsKey(ScannerUserInterface.State.TS_MEAS_REG_L))
                    {
                        if (source == default(HeightSource) || source == HeightSource.Default)
                        {
                            scannerUserInterface.EnterState(
                                ScannerUserInterface.State.TS_MEAS_REG_L,
                                scannerUiConfigs[ScannerUserInterface.State.TS_MEAS_REG_L]
                            );
                            // Move only if automatic Height Determination is possible
                            args.ScanZPosition = AutoAdjustScanHeight(scanner, args.ScanZPosition, args.Title + " (post dialog)");
                        }
                        else
                        {
                            args.ScanZPosition = shouldUpdateScanHeight;
                        }
                    }
                    else
                    {
                        args.ScanZPosition = shouldUpdateScanHeight;
                    }

                    // An exact float comparison against the elevator's null-corrected position. On
                    // any difference the elevator's actual position wins, so the stored height
                    // matches the hardware.
                    if (DeviceInfo.Current.hasMotorizedElevator() && args.ScanZPosition.HasValue)
                    {
                        var actualCorrectedPosition = (float)scanner.GetNullCorrectedElevatorPosition();
                        if (actualCorrectedPosition != args.ScanZPosition.Value)
                        {
                            log.Warn(
                                $"Elevator (=@ {scanner.GetNullCorrectedElevatorPosition()} at " +
                                 "different position than tab dialog (=@ "                     +
                                $"{args.ScanZPosition}), even though they should be equal. "   +
                                 "Correcting tab dialog stored position"
                            );

                            args.ScanZPosition = (float)scanner.GetNullCorrectedElevatorPosition();
                        }
                    }

                    // The scanner UI is put into its moving state before the settings are copied
                    // and the scan continues.
                    scannerUserInterface.EnterState(ScannerUserInterface.State.TS_MOVE, null);

                    args.SelectedTextureScanMode = toothPresentationBox.SelectedTextureScanMode;
                    // The HD mode enum is used as an index into CameraBinning.GetTypes(). It is
                    // the reverse of the Index cast in the TS_MEAS_START config, so enum values
                    // must match those indexes.
                    args.SelectedBinningMode = CameraBinning.GetTypes()[(int)toothPresentationBox.SelectedHDMode];
                    args.CameraMode = toothPresentationBox.SelectedCameraScanMode;
                    args.UseEnhancedScanStrategy = toothPresentationBox.UseGlobalEnhancedScanStrategy;

                    // evaluate selection:
                    // - copy argument settings to measurement's scan info object

                    if (action_meas != null)
                    {
                        // Store scan height information.
                        action_meas.ScanInfo.ScanZPosition = args.ScanZPosition;

                        // Store scan mode information.
                        action_meas.ScanInfo.TextureMode = args.SelectedTextureScanMode;
                        // Binning and camera mode are stored only on the current measurement; the
                        // texture mode and height above go to the same ScanInfo.
                        action_meas.ScanInfo.BinningMode = args.SelectedBinningMode;
                        action_meas.ScanInfo.CameraMode = args.CameraMode;

                        // Store selected scan strategy settings
                        measurements.Where(m => m.MeasurementCategory.IsVestibular).ToList().ForEach(
                            m => m.ScanInfo.SingleShotMode = toothPresentationBox.IsSingleShotMode()
                        );

                        // Single-shot mode switches the whole articulation to CENTRIC. It also
                        // sets the strategy name on every vestibular measurement, not only the
                        // current one.
                        if (toothPresentationBox.IsSingleShotMode())
                        {
                            projectModel.Articulation.Mode = ArticulationMode.CENTRIC;
                            // Need to replace every vestibular; otherwhise inconsistent scanstrategy per scan
                            measurements.Where(m => m.MeasurementCategory.IsVestibular).ToList().ForEach(
                                m => m.ScanInfo.ScanStrategy = "SingleShotInOcclusion"
                            );
                        }

                        // Store presentation mode and apply common settings if possible
                        var presentationMode = toothPresentationBox.SelectedPresentationMode;
                        // A null presentation mode leaves the measurement and the project
                        // unchanged. Otherwise the two complete-jaw flags follow the mode, and at
                        // most one of them is true.
                        if (presentationMode.HasValue)
                        {
                            action_meas.ScanInfo.PresentationMode = presentationMode.Value;
                            action_meas.DentalArch.Scanmode.CompleteJaw = 
                                presentationMode.Value == PresentationType.WideAngle;
                            action_meas.DentalArch.Scanmode.CompleteJawFast =
                                presentationMode.Value == PresentationType.WideAngleFast;
                            // Only main-jaw measurements copy their mode into the project's jaw
                            // definition. Any main jaw that is not the upper jaw is treated as the
                            // lower jaw.
                            if (action_meas.MeasurementCategory.IsMainJaw)
                            {
                                if (action_meas.MeasurementCategory.IsUpperJaw)
                                {
                                    projectModel.DentalDefinition.Jaws.Upper.PresentationMode
                                        = action_meas.ScanInfo.PresentationMode;
                                }
                                else
                                {
                                    projectModel.DentalDefinition.Jaws.Lower.PresentationMode
                                        = action_meas.ScanInfo.PresentationMode;
                                }
                            }
                        }
                    }
                }
                    break;
            }
        }

        /// <summary>
        /// Determines a height and moves the elevator there. On success it returns the new height.
        /// Any exception, whether from determination or from the move, is logged and the passed-in
        /// height is returned unchanged. Callers can therefore assign the result without checking
        /// for errors.
        /// </summary>
        private static float? AutoAdjustScanHeight(
            Scanner scanner,
            float? scanZPosition,
            string debugName)
        {
            try
            {
                var heightToSet = DetermineOptimalScanHeight(scanner, debugName);
                log.Info(
                    $"Automatic height determination for measurement: {debugName}. Determined height: {heightToSet} mm above 0-position."
                );
                scanner.MoveElevatorToPosition(heightToSet);
                return heightToSet;
            }
            catch (Exception ex)
            {
                log.Error(ex, $"During automatic height selection");
            }

            return scanZPosition;
        }

        /// <summary>
        /// Automatic height needs a motorized elevator and an interior 3D sensor; a missing sensor
        /// gives false.
        /// </summary>
        static bool AutomaticScanHeightDeterminationAvailable(Scanner scanner)
        {
            var current = DeviceInfo.Current;
            if (!current.hasMotorizedElevator())
            {
                return false;
            }

            return scanner.Interior3DSensor != null;
        }

        /// <summary>
        /// Uses the current positions of axes 2, 3 and 4 to map a point on the sensor's axis at the
        /// measured object distance into mounting-plate coordinates. The difference between the
        /// getPmtCenter z value and that point's z, divided by 1000, is added to axis 4. Example:
        /// PMT z = 35 and point z = 30 give an offset of 0.005 on top of the axis 4 reading.
        /// Results on or outside either bound of ElevatorRange are replaced by SystemSettings'
        /// StandardZ.
        /// </summary>
        static float DetermineOptimalScanHeight(Scanner scanner, string debugName)
        {
            Dictionary<int, float> allAxesPosition = scanner.GetCurrentPosition();

            // PMT to registered 3D sensor  
            var sensorToMountingPlate =
                scanner
                    .MountingPlateRelativeToInterior3DSensorCoordinateSystem(
                        DeviceInfo.Current,
                        allAxesPosition[2],
                        allAxesPosition[3],
                        allAxesPosition[4]
                    )
                    .getInversed();

            // The sensor reports metres, and this value is scaled so it matches the millimetre
            // transforms below.
            var objectDistance = scanner.Interior3DSensor.GetCurrentObjectDistance()*
                                 1000; // Convert meters to millimeters
            log.Info(
                $"Stereo sensor object distance for {debugName}. Determined distance: {objectDistance} mm."
            );

            // The point (0, 0, distance) lies on the sensor's own z axis; the inverse transform
            // expresses it in mounting-plate coordinates.
            Vector3D calibrationCenterProjectedToPlate =
                sensorToMountingPlate
                    .getTransformedVector(
                        new Vector3D(
                            0,
                            0,
                            objectDistance
                        )
                    );

            var nullingPlainMount2Sensor =
                scanner.GetAxesPositionToAxesMovementCorrectedCoordinates(
                    DeviceInfo.Current,
                    allAxesPosition[2],
                    allAxesPosition[3],
                    allAxesPosition[4]
                );

            var registered3DSensorToMountingPlate =
                Scanner.GetAxesMovementCorrectedToMountingPlateRelativeCoordinates(DeviceInfo.Current);

            // Both z values are in the same plate frame, so their difference is the elevator
            // travel needed; it is divided by 1000 as the comment states.
            var newElevatorHeight =
                (nullingPlainMount2Sensor
                         .getTransformed(
                             registered3DSensorToMountingPlate
                         )
                         .getTransformedVector(DeviceInfo.Current.getPmtCenter()).Z
                    - calibrationCenterProjectedToPlate.Z
                )/1000; // The z-Vector distance is in mm the elevator operates in meters || convert it

            // Elevator standard position is relative to 0-position, meaning there is already a offset accounted for
            var controlCoordinateZ = allAxesPosition[4]
                                   + newElevatorHeight;

            // The bounds are exclusive: a result exactly equal to either end of ElevatorRange is
            // also replaced by the standard height.
            if (controlCoordinateZ <= DeviceInfo.ElevatorRange.Item1 ||
                controlCoordinateZ >= DeviceInfo.ElevatorRange.Item2)
            {
                log.Info(
                    $"Set default elevator height for: {debugName} to: {SystemSettings.Instance.StandardZ} mm above 0-position because "                         +
                    $"automatically determined height ({controlCoordinateZ}mm) was out of the valid range (0 - 41 mm)."
                );
                controlCoordinateZ = (float)SystemSettings.Instance.StandardZ;
            }

            return controlCoordinateZ;
        }

        /// <summary>
        /// Vestibular, fixator and articulator targets get the marks for the articulator that the
        /// scan mode maps to. Upper and lower jaw targets get the "Impression" marks. Every other
        /// target, including the UpperJaw3 and LowerJaw3 targets, gets null, meaning no projected
        /// marks.
        /// </summary>
        static PositionMarkList GetPositionMarksFromContext(Target scanTarget, ScanModeTypes scanMode)
        {
            switch (scanTarget)
            {
                case Target.Vestibular:
                case Target.VestibularFixator:
                case Target.Articulator:
                    return ProjectedPositionMarks.PositionMarkList(GlobalMembers.scanModeToArticulatorName(scanMode));
                case Target.UpperJaw:
                case Target.LowerJaw:
                    return ProjectedPositionMarks.PositionMarkList("Impression");
                default:
                    return null;
            }
        }

        /// <summary>
        /// True only when the project's scan mode is AT_VMA_TIK and a vestibular measurement is
        /// current; a null measurement gives false.
        /// </summary>
        static bool IsSingleShotModePossible(DentalAppModel.DentalProjectModel projectModel, Measurement currentMeasurement)
        {
            bool isSingleShotScanMode =
                projectModel.DentalDefinition.ScanMode == ScanModeTypes.AT_VMA_TIK;
            return isSingleShotScanMode && currentMeasurement != null && currentMeasurement.MeasurementCategory.IsVestibular;
        }

        /// <summary>
        /// Does nothing without a motorized elevator. Otherwise it moves axes 2 and 3 to fixed
        /// values and axis 4, the elevator, to the given height in one MoveTo call.
        /// </summary>
        static void MoveToManualHeightAdjustPosition(float preselectedHeight, Scanner scanner)
        {
            if (!DeviceInfo.Current.hasMotorizedElevator())
            {
                return;
            }

            scanner.MoveTo(new Dictionary<int, float> { [2] = -180, [3] = 90, [4] = preselectedHeight });
        }
    }
}
