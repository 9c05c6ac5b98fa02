/*
 * Drives an abstract scan-preparation dialog that shows the scan target and lets the user pick a
 * scan height from a live camera view, run a move to the reference position, and start or cancel a
 * 3D scan. SetArgs pushes one request's settings into the controls and Reset clears them between
 * uses. Two pieces of state tie the flow together. AsyncActionsRunning counts pending moves, and
 * m_waitSequenceState is set by ValidateSelectedActionButton for articulator scans. OnFormClosing
 * reads both, cancelling the close until pending work, an optional countdown and the camera
 * capture have ended, then calling Close again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using ScanModeling.Objects;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Properties;
using SO.Logging;
using SO.Resources;
using SO_DentalControls;
using SO_DentalInterface;
using SO_Drawing;
using Tools;
using ScannerInfo = SO.ScannerInfo;
using Timer = System.Windows.Forms.Timer;
using Logger = SO.Logging.Logger;
using Action = System.Action;
using static Activity.FlatGUIActivityInterfacer;

namespace FlatGUIFramework
{
	/// <summary>
	/// The global scan strategy offered in the tooth presentation box: none, basic or enhanced.
	/// </summary>
	public enum GlobalScanStrategy
	{
		None,
		basic,
		enhanced
	}

	/// <summary>
	/// Base for the concrete boxes, which supply the abstract show/enable members, the scan-target
	/// image table and the list of controls to lock during the countdown.
	/// </summary>
	internal abstract class ToothPresentationBox : SelectActionBox
	{
		private static readonly Logger s_logger = Logger.GetClassLogger();
		private static readonly Logger s_userClickedLogger = Logger.GetLogger("User.Clicked");
		private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

		public const int ToothBowWidth = 212;
		public const int ToothBowHeight = 190;

		public const int GapToothBowToActionButtons = 20;

		public enum SpinAxisStatusError
		{
			ArticulatorScanButSpinAxisConnected,
			RegularScanButSpinAxisDisconnected,
		}

		public ToothBowPanel ToothBow { get; private set; }
		protected Dictionary<Target, Image> ScanTargetToBitmapDictionary { get; private set; }

		/// <summary>
		/// Moves from Unstarted to StartRequested in ValidateSelectedActionButton, to Running while
		/// OnFormClosing runs the countdown, and back to Unstarted when the countdown ends or Reset
		/// runs.
		/// </summary>
		private enum WaitSequenceState
		{
			Unstarted,
			StartRequested,
			Running
		}
		// Controls
		protected FlatImageButton MoveToReferencePositionButton { get; private set; }

        protected Target ScanTarget { get; set; }
		protected PictureBox ScanTargetPictureBox { get; private set; }
		protected MultiDieSelectionControl MultiDieControl { get; private set; }
		protected LivestreamView LiveStreamView { get; private set; }
		protected HeightSelectionControl HeightSelectionControl { get; private set; }
		protected Control ActiveContextControl { get; set; }
		protected FlatLabel SelectedTextureScanModeLabel { get; private set; }
		protected FlatEnumBackedComboBox<ScannerInfo.TextureScanMode> ComboSelectedTextureScanMode { get; private set; }
		protected FlatLabel PresentationModeSelectionLabel { get; private set; }

		protected FlatEnumBackedComboBox<PresentationType> PresentationModeSelection { get; private set; }
		public Action MoveToPrepareScanModelPosition { protected get; set; }

		public event EventHandler<ScanModeTypes> ScanModeChanged;
		public event EventHandler<bool> ActionButtonValidationChanged;

		protected FlatLabel ScanModeSelectionLabel { get; private set; }

		protected FlatEnumBackedComboBox<ScanModeTypes> ScanModeSelection { get; private set; }
		protected FlatToggleImageButton EnhancedScanStrategyToggleButton { get; private set; }

		protected FlatEnumBackedComboBox<GlobalScanStrategy> GlobalScanStrategySelection { get; private set; }

		/// <summary>
		/// Awaited by the move-to-reference handler; with several subscribers only the task of the
		/// last one invoked is awaited, as for any multicast delegate returning a value.
		/// </summary>
		public event Func<float?, Task> EnqueueAsyncMoveToReference;

		protected ToothPresentationBox()
		{
			Initialize();
		}

		/// <summary>
		/// Visibility and enable flags are applied before items and preselections, so the scan-mode
		/// combo is visible when PreselectScanMode changes it and the change is forwarded.
		/// </summary>
		public virtual void SetArgs(ActionEventArgs args)
		{
			SetTitle(args.Title);
			SetMessage(args.Message);
			SetActions(args.Actions);
			SetScanTarget(args.ScanTarget);
			SetMultiDieHolder(args.MultiDieHolder);
			PreselectScanZPosition(args.ScanZPosition);
			ShowUseGlobalEnhancedScanStrategySelection(args.ShowEnhancedGlobalScanStrategyToggle);
			ShowScanModeSelection(args.ShowScanModeSelection);
			SetScanModeSelectionEnabled(args.EnableScanModeSelection);
			ShowTextureModeSelection(args.ShowTextureScanMode);
			EnableTextureModeSelection(!args.FixedTextureScanMode);
			ShowHDModeSelection(args.ShowHDModeSelection, args.FixedHDModeSelection);
			// The binning mode's index is cast straight to CameraBinningTypes, so the index must
			// match the enum value.
			SelectedHDMode = (CameraBinningTypes)args.SelectedBinningMode.Index;
			ShowCameraScanModeSelection(args.ShowCameraScanModeSelection);
			SetCameraScanModeSelection(args.CameraMode);
			ShowPresentationModeSelection(args.ShowPresentationModeSelection);
			ComboSelectedTextureScanMode.SelectValue(args.SelectedTextureScanMode);

			// Items and preselection are replaced only when the selector is shown; otherwise the
			// combo keeps its earlier items and SelectedPresentationMode stays as last set.
			if (args.ShowPresentationModeSelection)
			{
				SetAvailablePresentationModes(args.availablePresentationTypes);
				PreselectPresentationMode(args.PreSelectedPresentationMode);
			}

			if (args.ShowScanModeSelection)
			{
				SetAvailableScanModes(args.AvailableScanModes);
				PreselectScanMode(args.PreselectedScanMode);
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
			Justification = "Dialog class before refactoring can not be simplified")]
		public virtual void Reset()
		{
			Enabled = true;
			SettingsButton.Visible = false;
			HeightSelectionControl.SelectedHeight = (null, default);
			HeightSelectionControl.DefaultSelectedHeight = null;
			HeightSelectionControl.ResetState();
			HeightSelectionControl.Visible = false;
			SelectedPresentationMode = null;
			ComboSelectedTextureScanMode.SelectValue(ScannerInfo.TextureScanModeExtension.GetDefault());
			// Unsubscribing stops slot clicks from raising ActionButtonValidationChanged until
			// EnableMultiDieSlotSelection subscribes again.
			MultiDieControl.SlotSelectionChanged -= OnMultiDieSelectedSlotChanged;
			MultiDieControl.ResetLastMousePosition();
			UseGlobalEnhancedScanStrategy = false;
			m_waitSequenceState = WaitSequenceState.Unstarted;
		}

		#region Implemtation

		public event EventHandler<Single> ElevatorHeightChanged;

		protected void FireElevatorHeightChanged(Single height)
		{
			var ev = ElevatorHeightChanged;
			ev?.Invoke(this, height);
		}

		#endregion

		#region multiDieSelection

		/// <summary>
		/// The getter builds a new holder on every call, with generated colors, and copies each
		/// circle's selection by index; GetSlot is called for every circle index, so the holder
		/// needs at least that many slots.
		/// </summary>
		public MultiDieHolder Holder
		{
			get
			{
				var holder = new MultiDieHolder();
				holder.SlotColors = GenerateMultiDieColors(holder.SlotCount);
				var slots = MultiDieControl.SlotCircles;
				for (int index = 0; index < slots.Length; index++)
				{
					holder.GetSlot(index).IsToBeScanned = slots[index].IsSelected;
				}

				return holder;
			}

			set
			{
				var slots = MultiDieControl.SlotCircles;
				for (int index = 0; index < slots.Length; index++)
				{
					// A null holder deselects every circle.
					slots[index].IsSelected = !(value is null) && value.GetSlot(index).IsToBeScanned;
				}
			}
		}

		#endregion

		public virtual ScannerInfo.TextureScanMode SelectedTextureScanMode => ComboSelectedTextureScanMode.SelectedValue();

		public void SetAvailablePresentationModes(IList<PresentationType> availableModes)
		{
			PresentationModeSelection.SetItems(availableModes);
		}

		public PresentationType? SelectedPresentationMode { get; private set; }

		public void ShowMoveToReferenceButton(Boolean visible)
		{
			MoveToReferencePositionButton.Visible = visible;
		}


		public void SetAvailableScanModes(IList<ScanModeTypes> availableModes)
		{
			ScanModeSelection.SetItems(availableModes);
		}

		public ScanModeTypes SelectedScanMode => ScanModeSelection.SelectedValue();

		public event EventHandler<CameraBinningTypes> SelectedHDModeChanged;

		protected void OnSelectedHDModeChanged(object sender, CameraBinningTypes cameraBinning)
		{
			SelectedHDModeChanged?.Invoke(sender, cameraBinning);
		}

		public void SetSensorParameters(Int32 width, Int32 height, double lateralResolution, TimeSpan ledAutoShutoffTimeout)
		{
			LiveStreamView.CameraImageSize = new Size(width, height);
			HeightSelectionControl.LateralResolution = lateralResolution;
			LiveStreamView.GrowToAspectRatio(LiveStreamView.Size);
			LiveStreamView.LedAutoShutoffTimeout = ledAutoShutoffTimeout;
		}

		public void StartLiveView()
		{
			LiveStreamView.StartCapture();
		}

		public HeightSelectionControl HeightControl => HeightSelectionControl;

		public (float? ScanZPosition, HeightSource source) SelectedScanZPosition
		{
			get => HeightSelectionControl.SelectedHeight;
			set => HeightSelectionControl.SelectedHeight = value;
		}

		/// <summary>
		/// Keeps SelectedPresentationMode in step with the combo; after Reset it stays null until
		/// the user changes the combo or a preselection runs.
		/// </summary>
		public void OnSelectedPresentationModeChanged(object UnnamedParameter, PresentationType presentationType)
		{
			SelectedPresentationMode = presentationType;
		}

		/// <summary>
		/// Changes made while the combo is hidden are not forwarded.
		/// </summary>
		public void OnSelectedScanModeChanged(object sender, ScanModeTypes scanMode)
		{
			if (ScanModeSelection.Visible)
			{
				ScanModeChanged?.Invoke(this, scanMode);
			}
		}

		/// <summary>
		/// Removing the handler before adding it keeps repeated enable calls from subscribing it
		/// twice. The result tells the caller whether a slot is already selected; it is false
		/// whenever selection is disabled.
		/// </summary>
		public bool EnableMultiDieSlotSelection(Boolean enable)
		{
			MultiDieControl.SetSelectable(enable);
			MultiDieControl.SlotSelectionChanged -= OnMultiDieSelectedSlotChanged;

			if (enable)
			{
				MultiDieControl.SlotSelectionChanged += OnMultiDieSelectedSlotChanged;
				return MultiDieControl.hasSelectedSlots();
			}

			return false;
		}

		/// <summary>
		/// Raises validation only on transitions: selecting a slot that brings the count to 1 gives
		/// true, and clearing the last one gives false. Selecting a second slot, with a count of 2,
		/// raises nothing.
		/// </summary>
		private void OnMultiDieSelectedSlotChanged(MultiDieSlotButton slotButtonAffected)
		{
			if (MultiDieControl.Visible)
			{
				if (slotButtonAffected.IsSelected && (MultiDieControl.GetSelectedIndices().Length == 1))
				{
					ActionButtonValidationChanged?.Invoke(this, true);
				}
				else if ((!slotButtonAffected.IsSelected) && (MultiDieControl.GetSelectedIndices().Length == 0))
				{
					ActionButtonValidationChanged?.Invoke(this, false);
				}
			}
		}

		/// <summary>
		/// Valid when the spin-axis getter is unset or reports no error, and the multi-die control
		/// is hidden or has at least one selected slot.
		/// </summary>
		public bool Start3DScanActionValid
			=> SpinAxisConnectionErrorGetter?.Invoke() == null && (!MultiDieControl.Visible || MultiDieControl.hasSelectedSlots());

		/// <summary>
		/// Returns null when there is no spin-axis error.
		/// </summary>
		public Func<SpinAxisStatusError?> SpinAxisConnectionErrorGetter { private get; set; }

		public event EventHandler<bool> UseGlobalEnhancedScanStrategyChanged;

		public void OnUseGlobalEnhancedScanStrategyChanged(object sender, bool use)
		{
			UseGlobalEnhancedScanStrategyChanged?.Invoke(sender, use);
		}

		/// <summary>
		/// The type-specific customization, keyed by the runtime type name, is applied after the
		/// generic one. Slot colors are generated from the control's holder slot count.
		/// </summary>
		public void InitializeMultiDieHolder()
		{
			MultiDieControl.BackColor = this.BackColor;
			MultiDieControl.SetSurfaceBackground(new SolidBrush(this.BackColor));
			MultiDieControl.SetSlotIndexColor(MultiCaseMultiDieSelectionForm.ControlSlotIndexColor);
			ActivityGUIElements.FlatGUI.Customization.Apply("MultiDieSelectionControl", MultiDieControl);
			ActivityGUIElements.FlatGUI.Customization.Apply(GetType().Name + "MultiDieSelectionControl", MultiDieControl);
			MultiDieControl.SlotSelectedColors = GenerateMultiDieColors(MultiDieControl.Holder.SlotCount);
		}

		/// <summary>
		/// The default height is kept separately because the move-to-reference handler restores the
		/// selection to it.
		/// </summary>
		protected virtual void PreselectScanZPosition(float? scanZPositionMM)
		{
			HeightSelectionControl.DefaultSelectedHeight = scanZPositionMM;
			HeightSelectionControl.SelectedHeight = (scanZPositionMM, HeightSource.Default);
		}

		protected void PreselectPresentationMode(PresentationType presentationMode)
		{
			PresentationModeSelection.SelectValue(presentationMode);
			SelectedPresentationMode = presentationMode;
		}

		protected void PreselectScanMode(ScanModeTypes scanMode)
		{
			ScanModeSelection.SelectValue(scanMode);
		}

		/// <summary>
		/// Locks the action, height and single-shot controls, awaits the subclass hook, and stops
		/// the live view and height search. It then resets the height to the default and awaits the
		/// move. A failure in the move is logged and swallowed so the controls are always unlocked
		/// afterwards.
		/// </summary>
		public async void OnMoveToReferenceButtonClicked(object s, EventArgs a)
		{
			s_userClickedLogger.Info("Move to service position in insert dialog");
			MoveToReferencePositionButton.Enabled = false;
			EnableActionButtons(false);
			EnableHeightControl(false);
			EnableSingleShotMode(false);

			await OnMoveToReferenceStarted();

			await StopAndWaitForHeightSelection();
			HeightSelectionControl.SelectedHeight = (HeightSelectionControl.DefaultSelectedHeight, HeightSource.Default);

			try
			{
				// While this counter is above zero, OnFormClosing cancels closing and waits.
				++AsyncActionsRunning;
				// Completes immediately if no handler is attached to the event.
				await (EnqueueAsyncMoveToReference?.Invoke(HeightSelectionControl.DefaultSelectedHeight) ?? Task.CompletedTask);
			}
			catch (Exception ex)
			{
				s_logger.Info($"Move to reference failed: {ex}");
			}
			finally
			{
				--AsyncActionsRunning;
			}

			MoveToReferencePositionButton.Enabled = true;
			EnableActionButtons(true);
			EnableHeightControl(true);
			EnableSingleShotMode(true);

			await OnMoveToReferenceFinished();
		}

		public virtual Task OnMoveToReferenceStarted()
		{
			return Task.CompletedTask;
		}

		public virtual Task OnMoveToReferenceFinished()
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Aborts are requested first so the polling loop below can end; the loop checks every 50
		/// ms until the height control is idle, and only then is capture ended.
		/// </summary>
		protected async Task StopAndWaitForHeightSelection()
		{
			LiveStreamView.RequestCaptureAbort();
			LiveStreamView.StopLEDAutoDisableTimer();
			HeightSelectionControl.RequestAbortAsyncStart();
			HeightSelectionControl.ResetState();

			while (HeightSelectionControl.IsAsyncActionRunning)
			{
				await Task.Delay(50);
			}

			await LiveStreamView.EndCapture();
		}

		public abstract void ShowTextureModeSelection(Boolean visible);
		public abstract void EnableTextureModeSelection(Boolean enable);

		public abstract Boolean IsSingleShotMode();
		public abstract void ShowSingleShotMode(Boolean visible);
		public abstract void EnableSingleShotMode(Boolean enabled);

		public abstract void ShowPresentationModeSelection(Boolean visible);
		public abstract bool SupportsScanModeSelection();
		public abstract void ShowScanModeSelection(Boolean visible);
		public abstract void SetScanModeSelectionEnabled(Boolean enabled);

		public abstract void ShowHDModeSelection(Boolean visible, bool selectionFixed);
		public abstract CameraBinningTypes SelectedHDMode { get; set; }
		public abstract CameraScanMode SelectedCameraScanMode { get; }

		public abstract void EnableHeightControl(Boolean enabled);

		/// <summary>
		/// By default the tooltip is anchored at the next action button.
		/// </summary>
		protected virtual Point GetTooltipLocation()
		{
			return GetLocationOfNextActionButton();
		}

		/// <summary>
		/// Number of async operations this box has in flight; closing is deferred while it is
		/// positive.
		/// </summary>
		protected int AsyncActionsRunning { get; set; }

		protected abstract void ShowUseGlobalEnhancedScanStrategySelection(Boolean visible);
		public abstract Boolean UseGlobalEnhancedScanStrategy { get; set; }
		protected abstract void ShowCameraScanModeSelection(Boolean visible);
		protected abstract void SetCameraScanModeSelection(CameraScanMode cameraMode);
		protected abstract List<Control> GetEnabledControlsExceptActionButtons();
		protected abstract Dictionary<Target, Image> CreateBitmapDictionary();

		/// <summary>
		/// Runs from the base constructor, so the CreateBitmapDictionary override executes before
		/// any derived constructor body and must not rely on state those bodies set.
		/// </summary>
		protected void Initialize()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			// The style key is the two type names joined, giving
			// "ToothPresentationBoxToothBowPanel" plus "Template" for the panel, with
			// "ToothButtonTemplate" appended for its buttons.
			string styleGroupName = typeof(ToothPresentationBox).Name + typeof(ToothBowPanel).Name;
			ToothBow = new ToothBowPanel(styleGroupName + "Template",
				styleGroupName + typeof(ToothButton).Name + "Template");

			ScanTargetToBitmapDictionary = CreateBitmapDictionary();
			ScanTargetPictureBox = new PictureBox() { Visible = false };

			// Uses the runtime type name so each derived box gets its own style keys.
			string dynamicStyleGroupName = GetType().Name;

			MoveToReferencePositionButton = new FlatImageButton();
			ActivityGUIElements.FlatGUI.Customization.Apply("MoveToReferenceButtonInToothPresentationBox", MoveToReferencePositionButton, string.Empty,
				s_resources.Move2Service_Tooltip);
			MoveToReferencePositionButton.Click += OnMoveToReferenceButtonClicked;

			LiveStreamView = new LivestreamView { ScannerModel = new LiveStreamViewScannerModel() };
			// The live view is styled with the same key as the height control, and it is built
			// first because the height control is constructed around it.
			ActivityGUIElements.FlatGUI.Customization.Apply(dynamicStyleGroupName + "HeightSelectionControl", LiveStreamView);
			HeightSelectionControl = new HeightSelectionControl(dynamicStyleGroupName, LiveStreamView);
			ActivityGUIElements.FlatGUI.Customization.Apply(dynamicStyleGroupName + "HeightSelectionControl", HeightSelectionControl);
			HeightSelectionControl.SelectedHeight = (null, default(HeightSource));

			MultiDieControl = new MultiDieSelectionControl(new VisualizedMultiDieHolder(new MultiDieHolder()));
			// Slots stay unselectable until EnableMultiDieSlotSelection turns selection on.
			MultiDieControl.SetSelectable(false);
			InitializeMultiDieHolder();

			EnhancedScanStrategyToggleButton = new FlatToggleImageButton();
			ActivityGUIElements.FlatGUI.Customization.Apply(dynamicStyleGroupName + "UseEnhancedScanStrategyButton", EnhancedScanStrategyToggleButton,
				s_resources.Do_Complex_Scan_Tooltip_InActive,
				s_resources.Do_Complex_Scan_Tooltip_Active);

			SelectedTextureScanModeLabel = new FlatLabel
			{
				Name = "InsertSelectedTextureScanModeLabel"
			};
			ActivityGUIElements.FlatGUI.Customization.Apply(SelectedTextureScanModeLabel, s_resources.SelectedTextureScan);

			ComboSelectedTextureScanMode =
				new FlatEnumBackedComboBox<ScannerInfo.TextureScanMode>("InsertComboSelectedTextureScanMode",
					ScannerInfo.TextureScanModeExtension.GetDefault());

			// Offers only the texture modes the current device reports as available.
			ComboSelectedTextureScanMode.SetItems(ScannerInfo.DeviceInfo.Current.AvailableTextureScanModes());

			PresentationModeSelectionLabel = new FlatLabel { Name = "PresentationModeSelectionLabel" };
			ActivityGUIElements.FlatGUI.Customization.Apply(PresentationModeSelectionLabel, s_resources.PresentationMode);

			PresentationModeSelection = new FlatEnumBackedComboBox<PresentationType>("ComboPresentationModeSelection", PresentationType.Enum_None);
			PresentationModeSelection.SelectedValueChanged += OnSelectedPresentationModeChanged;

			ScanModeSelectionLabel = new FlatLabel() { Name = "ScanModeSelectionLabel" };
			ActivityGUIElements.FlatGUI.Customization.Apply(ScanModeSelectionLabel, s_resources.NewProjectScanMode);

			ScanModeSelection = new FlatEnumBackedComboBox<ScanModeTypes>("ComboScanModeSelection", ScanModeTypes.FAST_MONO);
			ScanModeSelection.SelectedValueChanged += OnSelectedScanModeChanged;

			GlobalScanStrategySelection = new FlatEnumBackedComboBox<GlobalScanStrategy>("InsertComboGlobalScanStrategy", GlobalScanStrategy.None);
		}

		private WaitSequenceState m_waitSequenceState = WaitSequenceState.Unstarted;
		/// <summary>
		/// Because this handler is async void, changing e.Cancel after an await no longer affects
		/// the close in progress. Each branch that waits therefore sets Cancel first, and the end
		/// of the method calls Close again to restart closing once the work is done.
		/// </summary>
		protected override async void OnFormClosing(FormClosingEventArgs e)
		{
			s_userClickedLogger.Info(((ActionType) SelectedActionButton.ActionResult).ToString());
			HeightSelectionControl.RequestAbortAsyncStart();

			// windows shutdown needs to be handled if custom close handlers are present, base::OnFormClosing(..) needs to be called
			if (Activity.MainWindow.m_bWindowsShutdownRequested)
			{
				base.OnFormClosing(e);
				return;
			}

			// Captured before anything is disabled, so only controls enabled now are re-enabled
			// after the countdown.
			var waitSequenceTempDisable = GetEnabledControlsExceptActionButtons();

			// A second close during the countdown is cancelled and the box disabled; the handler
			// running the countdown decides the outcome.
			if (m_waitSequenceState == WaitSequenceState.Running)
			{
				s_logger.Info("Received close event while running wait sequence, wait sequence will be aborted");
				e.Cancel = true;
				Enabled = false;
				return;
			}

			// Polls every 50 ms until all moves and the height search have finished.
			while (AsyncActionsRunning > 0 || HeightSelectionControl.IsAsyncActionRunning)
			{
				Enabled = false;
				e.Cancel = true;
				s_userClickedLogger.Info($"Asynchronous action(s) still running: {AsyncActionsRunning}, {HeightSelectionControl.IsAsyncActionRunning}");
				await Task.Delay(50);
			}

			// Starts the articulator countdown requested by ValidateSelectedActionButton, keeping
			// the LED on while it runs.
			if (m_waitSequenceState == WaitSequenceState.StartRequested)
			{
				s_logger.Info("Starting wait sequence");
				m_waitSequenceState = WaitSequenceState.Running;
				LiveStreamView.EnableLEDAndStartAutoDisableTimer();
				e.Cancel = true;
				var success = await PerformWaitSequence(waitSequenceTempDisable);
				m_waitSequenceState = WaitSequenceState.Unstarted;

				// An aborted countdown re-enables the box and leaves the dialog open without
				// re-emitting the close.
				if (!success)
				{
					s_logger.Info("Wait sequence was aborted");
					Enabled = true;
					return;
				}

				s_logger.Info("Wait sequence finished");
				Enabled = false;
			}

			Enabled = false;
			// Capture must end before the dialog closes, so the close is cancelled and re-emitted
			// afterwards.
			if (LiveStreamView.IsCapturing)
			{
				e.Cancel = true;
				await LiveStreamView.EndCapture();
			}

			// wasCanceled separates cancellations made here from one set by the base class. On the
			// re-emitted Close, the state is Unstarted, nothing is running and capture has ended,
			// so the handler passes straight to the base class and the dialog closes.
			var wasCanceled = e.Cancel;
			base.OnFormClosing(e);

			if (e.Cancel)
			{
				if (wasCanceled)
				{
					s_logger.Info("Reached end of close handler with canceled close event -> re-emitting close request");
					Close();
				}
				else
				{
					s_logger.Info("Reached end of close handler with canceled close event by base class -> ignoring close event.");
				}
			}
		}

		/// <summary>
		/// Abort buttons are left out of the lock list so the user can still cancel. The box is
		/// enabled so that abort can be clicked. Controls and the start-button text are restored
		/// whether or not the countdown was aborted.
		/// </summary>
		private async Task<bool> PerformWaitSequence(List<Control> controlsExceptActionButtonsToDisable)
		{
			controlsExceptActionButtonsToDisable.AddRange(ActionButtons.Where(a => !IsAbortAction(a.ActionResult)).ToList());

			var startButton = GetActionButton(ActionType.Start3DCaptureInterrupt, ActionType.Scan3D);
			foreach (var ctrl in controlsExceptActionButtonsToDisable)
			{
				ctrl.Enabled = false;
			}

			var startButtonLabel = startButton.Text;
			Enabled = true;
			var success = true;
			// Runs TimerArticulatorScan times 10 ticks of 100 ms. With a setting of 5, i runs from
			// 50 to 1 and the label, using integer division, shows "5" for the first tick, then
			// "4" to "1" for ten ticks each, and "0" for the last nine.
			for (var i = SO.ApplicationSettings.Properties.Settings.Default.TimerArticulatorScan * 10; i > 0; i--)
			{
				if (IsAbortAction(SelectedAction))
				{
					success = false;
					break;
				}

				startButton.Text = (i / 10).ToString();
				await Task.Delay(100);
			}

			foreach (var ctrl in controlsExceptActionButtonsToDisable)
			{
				ctrl.Enabled = true;
			}

			startButton.Text = startButtonLabel;
			return success;
		}

		/// <summary>
		/// Cancel, Close and AbortHeightWaitScan count as abort actions, both for the countdown
		/// check and for the buttons left enabled.
		/// </summary>
		internal static bool IsAbortAction(int actionResult) =>
			actionResult == (int) ActionType.Cancel ||
			actionResult == (int) ActionType.Close ||
			actionResult == (int) ActionType.AbortHeightWaitScan;

		/// <summary>
		/// Only the two start-scan actions are checked; every other action is accepted. A valid
		/// start on an articulator target with a detachable spin axis also requests the countdown
		/// for the coming close.
		/// </summary>
		public override bool ValidateSelectedActionButton(bool showErrorInToolTip)
		{
			if ((SelectedAction == (int) ActionType.Scan3D) || (SelectedAction == (int) ActionType.Start3DCaptureInterrupt))
			{
				if (Start3DScanActionValid)
				{
					if (ScannerInfo.DeviceInfo.Current.HasDetachableSpinAxis &&
						(ScanTarget == Target.UpperJawArticulator || ScanTarget == Target.LowerJawArticulator))
					{
						m_waitSequenceState = WaitSequenceState.StartRequested;
					}
					return true;
				}

				// An invalid start shows the spin-axis error if there is one, or otherwise the
				// hint to select holder slots.
				var buttonToShowTooltip = GetActionButton((ActionType) SelectedAction);
				var tooltip = SpinAxisConnectionErrorGetter?.Invoke();
				if (tooltip != null)
				{
					switch (tooltip)
					{
						case SpinAxisStatusError.ArticulatorScanButSpinAxisConnected:
							ShowToolTip(buttonToShowTooltip, s_resources.ArticulatorScanButSpinAxisConnected);
							break;
						case SpinAxisStatusError.RegularScanButSpinAxisDisconnected:
							ShowToolTip(buttonToShowTooltip, s_resources.RegularScanButSpinAxisDisconnected);
							break;
						default:
							Trace.Fail($"Unhandled spin axis connection error {tooltip}");
							break;
					}
				}
				else
				{
					ShowToolTip(buttonToShowTooltip, s_resources.Tooth_Presentation_AdditionalMultiCase_select_slots_tooltip);
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Centres the tooltip below the button for 3000 ms in the parent's coordinates. With Left
		/// 100, Right 200 and a measured text width of 80, it appears at x = 150 − 40 = 110, at the
		/// button's bottom edge.
		/// </summary>
		public static void ShowToolTip(FlatImageButton button, String toolTipText)
		{
			FlatTooltip invalidScanTooltip = new FlatTooltip();
			var position = new Point((button.Left + button.Right) / 2, button.Bottom);
			var size = TextRenderer.MeasureText(toolTipText, SystemFonts.SmallCaptionFont);
			position.X -= size.Width / 2;
			invalidScanTooltip.Show(toolTipText, button.Parent, position, 3000);
		}

		/// <summary>
		/// Exactly one of the tooth bow, multi-die control and picture box is made visible and
		/// becomes the active context control.
		/// </summary>
		protected virtual void SetScanTarget(Target scanTarget)
		{
			ScanTarget = scanTarget;
			if (scanTarget == Target.UpperJaw)
			{
				ToothBow.Visible = true;
				MultiDieControl.Visible = false;
				ScanTargetPictureBox.Visible = false;
				ToothBow.ShowUpperJaw();
				ActiveContextControl = ToothBow;
			}
			else if (scanTarget == Target.LowerJaw)
			{
				ToothBow.Visible = true;
				MultiDieControl.Visible = false;
				ScanTargetPictureBox.Visible = false;
				ToothBow.ShowLowerJaw();
				ActiveContextControl = ToothBow;
			}
			else if (scanTarget == Target.MultiDieHolder)
			{
				ToothBow.Visible = false;
				MultiDieControl.Visible = true;
				ScanTargetPictureBox.Visible = false;
				ActiveContextControl = MultiDieControl;
			}
			else
			{
				ToothBow.Visible = false;
				MultiDieControl.Visible = false;
				ScanTargetPictureBox.Visible = true;
				ActiveContextControl = ScanTargetPictureBox;
				// Every other target must be a key of the bitmap dictionary, otherwise the indexer
				// throws KeyNotFoundException.
				ScanTargetPictureBox.Image = ScanTargetToBitmapDictionary[scanTarget];
				ScanTargetPictureBox.Size = ScanTargetPictureBox.Image.Size;
			}
		}

		/// <summary>
		/// A null holder clears all slot selections and restores the generated colors; otherwise
		/// the holder's own slot colors are used.
		/// </summary>
		protected void SetMultiDieHolder(MultiDieHolder holder)
		{
			Holder = holder;

			if (!(holder is null))
			{
				MultiDieControl.SlotSelectedColors = holder.SlotColors;
			}
			else
			{
				InitializeMultiDieHolder();
			}
		}
	}
}
