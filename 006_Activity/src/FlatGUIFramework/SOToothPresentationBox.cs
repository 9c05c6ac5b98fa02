/*
 * Builds and drives the dialog box that shows the user what to place in the scanner. It lays out a
 * title, instruction and warning text, and an area that shows the tooth bow, the multi-die control
 * or a target picture. It also lays out scan mode selectors and a side panel for the live view or
 * the height selection control. The constructor runs ConstructLayout, which builds nested
 * TableLayoutPanels inside a FlatLeftRightActionHeaderBodyFooter, and then hooks the
 * height-selection and enhanced-strategy events. SetArgs is the per-step entry point: it reverses
 * the action list for the base, picks the live view mode, sizes the multi-die control and fixes
 * the instruction panel height. Toggle buttons and their properties update each other, and each
 * setter returns early on an unchanged value.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Properties;
using SO.Resources;
using Target = ActivityControl.Actions.Target;

#endregion

namespace FlatGUIFramework
{
    internal sealed class SOToothPresentationBox : ToothPresentationBox
    {
        /// <summary>
        /// One shared resource manager supplies the tooltip and label texts for every instance.
        /// </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// Mirrors EnhancedScanStrategyToggleButton; starts false and is cleared again by Reset.
        /// </summary>
        private bool m_useGlobalEnhancedScanStrategy = false;
        private FlatLeftRightActionHeaderBodyFooter m_innerLayoutPanel;
        private FlatToggleImageButton m_highResolutionScanToggleButton;
        private FlatToggleImageButton m_cameraScanModeToggleButton;
        private FlatLabel m_singleShotLabel;
        private FlatCheckBox m_singleShotCheckBox;
        private Control m_instructionPanel;
        /// <summary>
        /// Field initializers run before the constructor body, so ConstructLayout can already set
        /// the high resolution button from this saved setting.
        /// </summary>
        private CameraBinningTypes m_selectedHdMode = Settings.Default.CameraBinningType;
        private Control m_zControlUsageHint;
        private Control m_warning;
        private Panel m_zControlPanel;
        /// <summary>
        /// Both sizes are loaded in ResetContentProperties, default to 300x300, and are applied to
        /// MultiDieControl in SetArgs.
        /// </summary>
        private Size m_multiDieControlSize;
        private Size m_multiCaseControlSize;

        public SOToothPresentationBox()
        {
            // Initialize must run first, because it creates the panels, labels and toggle buttons
            // that every other member here dereferences.
            Initialize();
        }

        public override void SetArgs(ActionEventArgs args)
        {
            // A new reversed list is assigned to the clone, so args.Actions itself keeps its
            // order; for example, actions [A, B, C] reach the base as [C, B, A].
            var argsClone = args.Clone();
            argsClone.Actions = args.Actions.AsEnumerable().Reverse().ToList();
            base.SetArgs(argsClone);
            // OnZControlActivationChanged hides this label while height selection runs, so each
            // new step shows it again.
            MessageLabel.Visible = true;

            // Emptying the panel on every call means it holds only the one control chosen below,
            // instead of piling up controls from earlier steps.
            m_zControlPanel.Controls.Clear();
            m_zControlUsageHint.Visible = false;

            if (args.LiveViewType != null)
            {
                switch (args.LiveViewType.Value)
                {
                    // The height selection control goes into the panel and is connected to the
                    // live view; hovering the stream does not start capture in this mode.
                    case LiveViewType.SlowElevatorMove:
                        m_zControlPanel.Controls.Add(HeightSelectionControl);
                        HeightSelectionControl.Visible = true;
                        HeightSelectionControl.ConnectToLiveView(connect: true);
                        LiveStreamView.Visible = true;
                        LiveStreamView.StartCaptureOnMouseMoveOver = false;
                        m_zControlPanel.Visible = true;
                        break;
                    // The live stream itself fills the panel, the height control is hidden and
                    // disconnected, and moving the mouse over the stream starts capture.
                    case LiveViewType.ConstantSpin:
                        m_zControlPanel.Controls.Add(LiveStreamView);
                        HeightSelectionControl.Visible = false;
                        HeightSelectionControl.ConnectToLiveView(connect: false);
                        LiveStreamView.Visible = true;
                        LiveStreamView.StartCaptureOnMouseMoveOver = true;
                        m_zControlPanel.Visible = true;
                        break;
                    // Any other live view type leaves the panel empty but keeps its previous
                    // Visible state.
                    default:
                        break;
                }
            }
            else
            {
                // Without a live view the panel is hidden; HeightSelectionControl.Visible is left
                // as it was.
                HeightSelectionControl.ConnectToLiveView(connect: false);
                LiveStreamView.StartCaptureOnMouseMoveOver = false;
                m_zControlPanel.Visible = false;
            }

            // Both flags test the same MultiDieHolder target and differ only by context:
            // PrepareScanning uses the die size, PreScan uses the case size, and any other context
            // keeps the current size.
            var multipleDieSlotTarget = args.ScanTarget == Target.MultiDieHolder &&
                                        args.ActionContext == Context.PrepareScanning;

            var multipleCaseSlotTarget = args.ScanTarget == Target.MultiDieHolder &&
                                         args.ActionContext == Context.PreScan;

            // If neither flag is set, MultiDieControl keeps whatever size it already had.
            if (multipleDieSlotTarget)
            {
                MultiDieControl.Size = m_multiDieControlSize;
            }
            else if (multipleCaseSlotTarget)
            {
                MultiDieControl.Size = m_multiCaseControlSize;
            }

            m_warning.Text = args.Warning;
            // Null and empty warnings both hide the label.
            m_warning.Visible = !string.IsNullOrEmpty(m_warning.Text);

            // The limits are first relaxed (minimum height 30, maximum 2000) so the layout pass
            // can fit the new text. Then minimum and maximum are both pinned to the measured
            // height. If layout gives 74 px, the panel stays 74 px high until the next SetArgs,
            // even when the hint label later replaces the message.
            m_instructionPanel.MinimumSize = new Size(0, 30);
            m_instructionPanel.MaximumSize = new Size(2000, 2000);
            PerformLayout();
            m_instructionPanel.MinimumSize = new Size(0, m_instructionPanel.Height);
            m_instructionPanel.MaximumSize = new Size(2000, m_instructionPanel.Height);
        }

        /// <summary>
        /// For jaw targets, the picture box replaces whatever context control the base chose, sized
        /// to the image's own pixel size. Both jaw keys are present in CreateBitmapDictionary; a
        /// missing key would make the indexer throw KeyNotFoundException.
        /// </summary>
        protected override void SetScanTarget(Target scanTarget)
        {
            base.SetScanTarget(scanTarget);
            if (scanTarget == Target.LowerJaw || scanTarget == Target.UpperJaw)
            {
                ToothBow.Visible = false;
                MultiDieControl.Visible = false;
                ScanTargetPictureBox.Visible = true;
                ActiveContextControl = ScanTargetPictureBox;
                ScanTargetPictureBox.Image = ScanTargetToBitmapDictionary[scanTarget];
                ScanTargetPictureBox.Size = ScanTargetPictureBox.Image.Size;
            }
        }

        /// <summary>
        /// Only the visibility of the high resolution toggle is changed here.
        /// </summary>
        public override void ShowHDModeSelection(bool visible, bool selectionFixed)
        {
            m_highResolutionScanToggleButton.Visible = visible;
        }

        public override CameraBinningTypes SelectedHDMode
        {
            get { return m_selectedHdMode; }
            set
            {
                // This guard matters because the next lines set the toggle button, whose handler
                // assigns this property again. The second assignment meets an equal value and
                // returns, so the change event is raised once.
                if (value == m_selectedHdMode)
                    return;
                m_selectedHdMode = value;
                // Keeps the button in step when the mode is set from outside. Any value other than
                // HighResolution shows the button untoggled.
                m_highResolutionScanToggleButton.Toggled = value == CameraBinningTypes.HighResolution;
                OnSelectedHDModeChanged(this, value);
            }
        }

        public override Tools.CameraScanMode SelectedCameraScanMode
        {
            get
            {
                // No separate field holds this mode; it is read back from the toggle button each
                // time. Toggled means AllSensors, untoggled means MaskSensor.
                return m_cameraScanModeToggleButton.Toggled ? Tools.CameraScanMode.AllSensors : Tools.CameraScanMode.MaskSensor;
            }
        }

        public override void EnableHeightControl(bool enabled)
        {
            HeightSelectionControl.Enabled = enabled;
        }

        public override void ShowPresentationModeSelection(bool visible)
        {
            // Enabled follows visibility, so hiding the selector also disables it.
            PresentationModeSelection.Visible = visible;
            PresentationModeSelectionLabel.Visible = visible;
            PresentationModeSelection.Enabled = visible;
        }

        public override void ShowSingleShotMode(bool visible)
        {
            // Visibility only; the enabled state is set separately through EnableSingleShotMode.
            m_singleShotCheckBox.Visible = visible;
            m_singleShotLabel.Visible = visible;
        }

        public override void EnableSingleShotMode(bool enabled)
        {
            m_singleShotCheckBox.Enabled = enabled;
        }

        protected override void ShowUseGlobalEnhancedScanStrategySelection(bool visible)
        {
            EnhancedScanStrategyToggleButton.Visible = visible;
        }

        /// <summary>
        /// The field is cleared before the button. If the button then raises ToggledChanged, the
        /// setter sees an equal value and does not call OnUseGlobalEnhancedScanStrategyChanged. The
        /// HD mode and camera scan mode are not reset here.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_singleShotCheckBox.Toggled = false;
            m_useGlobalEnhancedScanStrategy = false;
            EnhancedScanStrategyToggleButton.Toggled = false;
            EnhancedScanStrategyToggleButton.Visible = false;
        }

        public override bool SupportsScanModeSelection()
        {
            // This box always offers scan mode selection, so callers can rely on
            // ShowScanModeSelection and SetScanModeSelectionEnabled.
            return true;
        }

        public override void ShowScanModeSelection(bool visible)
        {
            ScanModeSelection.Visible = visible;
            ScanModeSelectionLabel.Visible = visible;
        }

        public override void SetScanModeSelectionEnabled(bool enabled)
        {
            ScanModeSelection.Enabled = enabled;
        }

        public override void ShowTextureModeSelection(bool visible)
        {
            // As with the presentation mode selector, enabled state follows visibility here.
            ComboSelectedTextureScanMode.Visible = visible;
            SelectedTextureScanModeLabel.Visible = visible;
            ComboSelectedTextureScanMode.Enabled = visible;
        }

        public override void EnableTextureModeSelection(bool enable)
        {
            // On a SoMini device both conditions must hold. For example, enable = true without
            // comfort mode available still leaves the combo disabled.
            if (SO.ScannerInfo.DeviceInfo.Current.IsSoMini)
            {
                ComboSelectedTextureScanMode.Enabled = enable && SO.ScannerInfo.DeviceInfo.Current.SoMiniComfortModeAvailable;
            }
            else
            {
                ComboSelectedTextureScanMode.Enabled = enable;
            }
        }

        public override bool IsSingleShotMode()
        {
            // Reads the Toggled state; OnSingleShotModeClicked branches on Checked.
            return m_singleShotCheckBox.Toggled;
        }

        public override bool UseGlobalEnhancedScanStrategy
        {
            get { return m_useGlobalEnhancedScanStrategy; }
            set
            {
                if (value == m_useGlobalEnhancedScanStrategy)
                    return;
                // Same guard-then-sync pattern as SelectedHDMode, so a toggle from the button and
                // an assignment from code both raise the change event once.
                m_useGlobalEnhancedScanStrategy = value;
                EnhancedScanStrategyToggleButton.Toggled = value;
                OnUseGlobalEnhancedScanStrategyChanged(this, value);
            }
        }

        protected override void ShowCameraScanModeSelection(bool visible)
        {
            m_cameraScanModeToggleButton.Visible = visible;
        }

        protected override void SetCameraScanModeSelection(Tools.CameraScanMode cameraMode)
        {
            // SelectedCameraScanMode reads this button state back, so the two stay consistent
            // without an extra field.
            m_cameraScanModeToggleButton.Toggled = cameraMode == Tools.CameraScanMode.AllSensors;
        }

        /// <summary>
        /// Only the center and left areas are listed; the right action area with the action buttons
        /// is excluded. Areas that are already disabled are filtered out of the result.
        /// </summary>
        protected override List<Control> GetEnabledControlsExceptActionButtons()
        {
            var controls = new List<Control>()
            {
                m_innerLayoutPanel.CenterArea,
                m_innerLayoutPanel.LeftActionArea,
            };

            return controls.Where(a => a.Enabled).ToList();
        }

        /// <summary>
        /// Each call loads a new Bitmap from the current theme's file path. Several targets share a
        /// file but each still gets its own Bitmap instance. The Bitmap constructor throws
        /// ArgumentException if a file is missing.
        /// </summary>
        protected override Dictionary<Target, Image> CreateBitmapDictionary()
        {
            return new Dictionary<Target, Image>
            {
                {Target.UniversalPlate, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\InsertAllInTray.png").Path)},
                {Target.UniversalScan, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\UniversalMode.png").Path)},
                {Target.Vestibular, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\Vestibular.png").Path)},
                {Target.Fixator, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\Fixator.png").Path)},
                {Target.AllInVestibular, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\InsertAllInVestibular.png").Path)},
                {Target.TwinTrayVestibular, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\InsertAllInVestibular.png").Path)},
                {Target.AestheticPlateInArticulator, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\AestheticPlate.png").Path)},
                {Target.AestheticPlateUnarticulated, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\AestheticPlate.png").Path)},
                {Target.AestheticPlateUpperJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\AestheticPlateUpperJaw.png").Path)},
                {Target.AestheticPlateLowerJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\AestheticPlateLowerJaw.png").Path)},
                {Target.Articulator, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\Articulator.png").Path)},
                {Target.BalticDentureUpperJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\BalticDentureUJ.png").Path)},
                {Target.BalticDentureLowerJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\BalticDentureLJ.png").Path)},
                {Target.TripleTrayUpperJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\TripleTrayUpperJaw.png").Path)},
                {Target.TripleTrayLowerJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\TripleTrayLowerJaw.png").Path)},
                {Target.LowerJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\UpperJawImpression.png").Path)},
                {Target.UpperJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\LowerJawImpression.png").Path)},
                {Target.ParkingModelTrayUpperJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\UpperJawImpression.png").Path)},
                {Target.ParkingModelTrayLowerJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\LowerJawImpression.png").Path)},
                {Target.ImpressionUpperJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\UpperJawImpression.png").Path)},
                {Target.ImpressionLowerJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\LowerJawImpression.png").Path)},
                {Target.HybridScanUpperJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\HybridScanUpperJaw.png").Path)},
                {Target.HybridScanLowerJaw, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\HybridScanLowerJaw.png").Path)},
                {Target.AdditionalSingle, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\Additional.png").Path)},
                {Target.AdditionalOcclusion, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\Vestibular.png").Path)},
                {Target.AdditionalArticulator, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\Articulator.png").Path)},
                {Target.ImpressionVestibular, new Bitmap(Customization.CurrentTheme.GetFile(@"InsertDialogs\ImpressionVestibular.png").Path)},
            };
        }

        protected override void AddActionButtonToLayout(Control button)
        {
            // Only the first button in the right area gets a zero right margin, so it sits flush
            // with the edge; later buttons keep their own margins.
            if (m_innerLayoutPanel.RightActionArea.Controls.Count == 0)
            {
                button.Margin = new Padding(button.Margin.Left, button.Margin.Top, 0, button.Margin.Bottom);
            }

            m_innerLayoutPanel.RightActionArea.Controls.Add(button);
            // Layout is refreshed after each single addition, not once after all buttons.
            UpdateLayout();
        }

        protected override void ClearAction()
        {
            // The base list and the hosted controls are both cleared, so the next
            // AddActionButtonToLayout again treats its button as the first one.
            ActionButtons.Clear();

            m_innerLayoutPanel.RightActionArea.Controls.Clear();
        }

        protected override void ConstructLayout()
        {
            // Layout is suspended while the whole tree is built and resumed once at the end.
            SuspendLayout();
            // This must run before CreateBodyPanel because it styles ScanTargetPictureBox and
            // loads the multi-die sizes.
            ResetContentProperties();

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            m_innerLayoutPanel = new FlatLeftRightActionHeaderBodyFooter
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
            };
            // The box auto-sizes to follow the inner panel through InnerLayoutSizeChanged.
            m_innerLayoutPanel.SizeChanged += InnerLayoutSizeChanged;
            m_innerLayoutPanel.Padding = new Padding(0);
            m_innerLayoutPanel.Margin = new Padding(0);
            Controls.Add(m_innerLayoutPanel);

            m_innerLayoutPanel.TitleArea.Controls.Add(this.TitleLabel);
            // CreateBodyPanel also creates m_instructionPanel, m_zControlPanel, m_warning,
            // m_zControlUsageHint and the single shot controls that SetArgs uses.
            m_innerLayoutPanel.CenterArea.Controls.Add(CreateBodyPanel());

            // Gives control names such as "SOToothPresentationBoxHighResolutionScanToggleButton"
            // when the runtime type is this class.
            var componentId = GetType().Name;

            m_highResolutionScanToggleButton = new FlatToggleImageButton {Name = componentId + "HighResolutionScanToggleButton"};
            m_highResolutionScanToggleButton.ToggledChanged += (s, o) =>
            {
                // The button can only choose between these two binning types; other
                // CameraBinningTypes values come only through the property setter.
                SelectedHDMode = m_highResolutionScanToggleButton.Toggled ? CameraBinningTypes.HighResolution : CameraBinningTypes.LowResolution;
            };

            Customization.Apply(m_highResolutionScanToggleButton, s_resources.ToolTip_HR_Inactive, s_resources.ToolTip_HR_Active);
            // Set after the handler is attached. When the saved mode is HighResolution, the
            // handler's assignment matches the field and raises no change event.
            m_highResolutionScanToggleButton.Toggled = (m_selectedHdMode == CameraBinningTypes.HighResolution);

            m_cameraScanModeToggleButton = new FlatToggleImageButton {Name = componentId + "CameraScanModeToggleButton"};

            Customization.Apply(m_cameraScanModeToggleButton, s_resources.ToolTip_CamMode_PrimaryOnly, s_resources.ToolTip_CamMode_AllCameras);

            // Controls appear in the left action area in the order they are added here.
            m_innerLayoutPanel.LeftActionArea.Controls.Add(SettingsButton);
            m_innerLayoutPanel.LeftActionArea.Controls.Add(m_highResolutionScanToggleButton);
            m_innerLayoutPanel.LeftActionArea.Controls.Add(m_cameraScanModeToggleButton);
            m_innerLayoutPanel.LeftActionArea.Controls.Add(MoveToReferencePositionButton);
            m_innerLayoutPanel.LeftActionArea.Controls.Add(EnhancedScanStrategyToggleButton);
            ResumeLayout();
        }

        private void InnerLayoutSizeChanged(object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            // Makes the outer client area exactly match the inner layout after every resize.
            ClientSize = m_innerLayoutPanel.Size;
        }

        private void OnZControlActivationChanged(HeightSelectionState state)
        {
            SuspendLayout();
            // While height selection is Running, the usage hint replaces the message and the
            // warning; otherwise the warning returns only if it has text.
            var showHint = state == HeightSelectionState.Running;
            m_warning.Visible = !string.IsNullOrEmpty(m_warning.Text) && !showHint;
            MessageLabel.Visible = !showHint;
            m_zControlUsageHint.Visible = showHint;
            ResumeLayout();
        }


        /// <summary>
        /// The check box is disabled for the whole operation and re-enabled at the end. Checked
        /// makes sure height selection mode is running and hides the reference position button.
        /// Unchecked stops height selection, then moves to the prepare position.
        /// AsyncActionsRunning counts the awaits in progress.
        /// </summary>
        private async Task OnSingleShotModeClicked()
        {
            m_singleShotCheckBox.Enabled = false;
            if (m_singleShotCheckBox.Checked)
            {
                try
                {
                    AsyncActionsRunning++;
                    MoveToReferencePositionButton.Visible = false;
                    HeightSelectionControl.ShowToolBarButtons(false);

                    // Off starts the mode and Starting waits for it to finish, while Running needs
                    // nothing. Every path ends with the mode past Starting before the counter is
                    // lowered.
                    switch (HeightSelectionControl.State)
                    {
                        case HeightSelectionState.Off:
                            await HeightSelectionControl.EnableHeightSelectionMode();
                            break;
                        case HeightSelectionState.Starting:
                            // Task.Yield hands control back so the state can advance. The loop
                            // ends on any state other than Starting, including Off.
                            while (HeightSelectionControl.State == HeightSelectionState.Starting)
                                await Task.Yield();
                            break;
                        case HeightSelectionState.Running:
                            break;
                    }
                }
                finally
                {
                    AsyncActionsRunning--;
                }
            }
            else
            {
                m_singleShotCheckBox.Enabled = false;
                MoveToReferencePositionButton.Visible = true;
                AsyncActionsRunning++;
                await StopAndWaitForHeightSelection();
                AsyncActionsRunning--;
                // Runs only after height selection has fully stopped.
                MoveToPrepareScanModelPosition.Invoke();
            }

            m_singleShotCheckBox.Enabled = true;
        }

        private void Initialize()
        {
            ConstructLayout();
            // Lets the form see key events before the focused child control.
            KeyPreview = true;
            HeightSelectionControl.OnActivationChanged += OnZControlActivationChanged;
            // The button sets the property and the property setter sets the button back, so each
            // one follows the other.
            EnhancedScanStrategyToggleButton.ToggledChanged += (s, e) => { UseGlobalEnhancedScanStrategy = e; };
        }

        private void ResetContentProperties()
        {
            Customization.Apply("SOToothPresentationBoxControlTemplate", ScanTargetPictureBox);
            // Sizes come from customization under this class name; when no value is configured,
            // 300x300 is used.
            m_multiDieControlSize = Customization.GetSize(nameof(SOToothPresentationBox), "MultiDieControlSize", new Size(300, 300));
            m_multiCaseControlSize = Customization.GetSize(nameof(SOToothPresentationBox), "MultiCaseControlSize", new Size(300, 300));
        }

        private TableLayoutPanel CreateBodyPanel()
        {
            var mainLayout = new TableLayoutPanel();
            Customization.Apply("SOToothPresentationBoxPanelTemplate", mainLayout);
            // Minimum width 576. Row 0 holds the instructions and row 1 holds the control and
            // status panel.
            mainLayout.MinimumSize = new Size(576, 0);
            mainLayout.RowCount = 2;
            mainLayout.ColumnCount = 1;

            m_instructionPanel = CreateInstructionPanel();

            var controlAndStatusPanel = new TableLayoutPanel();
            Customization.Apply("SOToothPresentationBoxPanelTemplate", controlAndStatusPanel);
            Customization.Apply("SOToothPresentationBoxContentPanel", controlAndStatusPanel);
            controlAndStatusPanel.RowCount = 1;
            controlAndStatusPanel.ColumnCount = 2;

            var leftSide = new TableLayoutPanel();
            Customization.Apply("SOToothPresentationBoxPanelTemplate", leftSide);
            leftSide.Dock = DockStyle.Fill;
            leftSide.RowCount = 2;
            leftSide.ColumnCount = 1;

            var controlArea = new TableLayoutPanel();
            // The fixed 250 px column hosts the tooth bow, the multi-die control and the picture
            // box together; SetScanTarget picks which one is visible.
            controlArea.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250));
            Customization.Apply("SOToothPresentationBoxPanelTemplate", controlArea);
            controlArea.Margin = new Padding(45, 0, 45, 25);
            controlArea.Controls.Add(ToothBow);
            controlArea.Controls.Add(MultiDieControl);
            controlArea.Controls.Add(ScanTargetPictureBox);

            var scanModePanel = CreateScanModePanel();
            scanModePanel.Anchor = AnchorStyles.Bottom;

            m_zControlPanel = new Panel();
            Customization.Apply("SOToothPresentationBoxPanelTemplate", m_zControlPanel);
            Customization.Apply("SOToothPresentationBoxZControlPanel", m_zControlPanel);
            m_zControlPanel.Anchor = AnchorStyles.Bottom;

            mainLayout.Controls.Add(m_instructionPanel, 0, 0);
            mainLayout.Controls.Add(controlAndStatusPanel, 0, 1);

            controlAndStatusPanel.Controls.Add(leftSide, 0, 0);
            // Column 1 of the content row holds the z control panel, so the live view or height
            // control appears to the right of the target controls.
            controlAndStatusPanel.Controls.Add(m_zControlPanel, 1, 0);

            leftSide.Controls.Add(controlArea, 0, 0);
            leftSide.Controls.Add(scanModePanel, 0, 1);
            // Row 0 takes all remaining height, and row 1 sizes to the scan mode panel, which is
            // anchored to the bottom.
            leftSide.RowStyles.Insert(0, new RowStyle(SizeType.Percent, 100f));
            leftSide.RowStyles.Insert(1, new RowStyle(SizeType.AutoSize));

            return mainLayout;
        }

        private TableLayoutPanel CreateInstructionPanel()
        {
            var infoPanel = new TableLayoutPanel();
            Customization.Apply("SOToothPresentationBoxPanelTemplate", infoPanel);
            Customization.Apply("SOToothPresentationBoxMessageLabelPanel", infoPanel);
            infoPanel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;

            m_warning = new FlatLabel();
            Customization.Apply("SOToothPresentationBoxLabelTemplate", m_warning);
            Customization.Apply("SOToothPresentationBoxWarningLabel", m_warning);

            Customization.Apply("SOToothPresentationBoxLabelTemplate", MessageLabel, string.Empty);
            Customization.Apply("SOToothPresentationBoxInsertInstruction", MessageLabel, string.Empty);

            m_zControlUsageHint = new FlatLabel();
            Customization.Apply("SOToothPresentationBoxLabelTemplate", m_zControlUsageHint);
            m_zControlUsageHint.Text = s_resources.InsertDialog_VisualZ_Usage;

            // Controls.Add takes column then row, so the warning, message and usage hint stack in
            // column 0, rows 0 to 2.
            infoPanel.Controls.Add(m_warning, 0, 0);
            infoPanel.Controls.Add(MessageLabel, 0, 1);
            infoPanel.Controls.Add(m_zControlUsageHint, 0, 2);

            return infoPanel;
        }

        private TableLayoutPanel CreateScanModePanel()
        {
            var presStateLayout = new TableLayoutPanel();
            Customization.Apply("SOToothPresentationBoxPanelTemplate", presStateLayout);
            // Label and control pairs fill column 0 and column 1 of one row each, down to row 3
            // for single shot.
            presStateLayout.RowCount = 3;
            presStateLayout.ColumnCount = 2;

            m_singleShotLabel = new FlatLabel();
            Customization.Apply("SingleShotLabel", m_singleShotLabel, s_resources.SingleShotOcclusion);
            m_singleShotCheckBox = new FlatCheckBox();
            Customization.Apply("SingleShotCheckBox", m_singleShotCheckBox, string.Empty, string.Empty);
            // The async lambda runs as an async void event handler, so the click returns at the
            // first await while OnSingleShotModeClicked continues.
            m_singleShotCheckBox.Click += async (a, b) => await OnSingleShotModeClicked();

            presStateLayout.Controls.Add(ScanModeSelectionLabel, 0, 0);
            presStateLayout.Controls.Add(ScanModeSelection, 1, 0);
            presStateLayout.Controls.Add(SelectedTextureScanModeLabel, 0, 1);
            presStateLayout.Controls.Add(ComboSelectedTextureScanMode, 1, 1);
            presStateLayout.Controls.Add(PresentationModeSelectionLabel, 0, 2);
            presStateLayout.Controls.Add(PresentationModeSelection, 1, 2);
            presStateLayout.Controls.Add(m_singleShotLabel, 0, 3);
            presStateLayout.Controls.Add(m_singleShotCheckBox, 1, 3);

            return presStateLayout;
        }
    }
}
