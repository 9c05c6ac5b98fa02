/*
 * Shows one scan step's instructions and controls, and adjusts the layout to the scanner's
 * capabilities. SetArgs picks one of three set-ups from the action arguments: motorized elevator Z
 * controls, a constant-spin live view, or no live view. It then lays the box out again, and
 * UpdateLayout places the context control, the text, the action buttons, the Z radio buttons and a
 * right-to-left row of selectors beside the settings button. The Z radio buttons apply the low or
 * high Z from system settings and fire an elevator height change. The visual Z toggle swaps the
 * context control for the live height-selection view, and DisableVisualZControl swaps it back
 * before a radio height is applied. ConstructLayout creates the private controls that every other
 * member uses, so it runs from the constructor before anything else.
 */
#region

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using ActivityGUIElements.FlatGUI;
    using ActivityControl.Actions;
    using SO.ApplicationSettings;
    using SO.ApplicationSettings.Enumerations;
    using SO.Logging;
    using MelbeRix;
    using SO.ViewModelUtils;
    using Tools;
    using Logger = SO.Logging.Logger;
    using Image2D = SO_Drawing.Image2D;

#endregion

namespace FlatGUIFramework
{

    /// <summary>
    ///     AG style ToothPresentationBox.
    /// </summary>
    internal sealed class AGToothPresentationBox : ToothPresentationBox
    {
        #region static fields

        /// <summary>
        /// Shared by all instances; the height radio handler writes the chosen low or high Z to it.
        /// </summary>
        private static readonly Logger s_userClickedLogger = Logger.GetLogger("User.Clicked");

        #endregion

        #region fields

        /// <summary>
        /// The setter compares against this field, so the change notification is raised only on a
        /// real change; Reset clears it directly.
        /// </summary>
        private bool m_useGlobalEnhancedScanStrategy;

        /// <summary>
        /// Created in ConstructLayout. Its SelectedValueChanged hook writes into SelectedHDMode, so
        /// the combo box and the property stay in step.
        /// </summary>
        private FlatEnumBackedComboBox<CameraBinningTypes> m_cameraBinningComboBox;

        /// <summary>
        ///     Visual Z-Control Toggle Image Button
        /// </summary>
        private FlatImageButton m_visualZControlToggle;

        /// <summary>
        ///     The radio button for the low ScanZ mode for motorized elevators.
        /// </summary>
        private FlatRadioButton m_lowZRadioButton;

        /// <summary>
        ///     The radio button for the high ScanZ mode for motorized elevators.
        /// </summary>
        private FlatRadioButton m_highZRadioButton;

        /// <summary>
        /// Starts from the saved CameraBinningType application setting, and ConstructLayout selects
        /// this value in the combo box.
        /// </summary>
        private CameraBinningTypes m_selectedHdMode = SO.ApplicationSettings.Properties.Settings.Default.CameraBinningType;

        #endregion

        #region construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="T:FlatGUIFramework.AGToothPresentationBox" /> class.
        /// </summary>
        public AGToothPresentationBox()
        {
            // Creates the radio buttons, toggle and binning combo box; these fields stay null
            // until this has run.
            ConstructLayout();
        }

        #endregion

        #region overrides

        /// <inheritdoc />
        public override void SetArgs(ActionEventArgs args)
        {
            // add warning message
            if (!string.IsNullOrEmpty(args.Warning))
            {
                // The warning goes in front of the message with a blank line between them: Warning
                // "W" and Message "M" give "W\n\nM".
                args.Message = args.Warning + "\n\n" + args.Message;
            }

            // This is done before base.SetArgs so that the base class sees the texture mode
            // selector as hidden when the mode is fixed.
            if (args.FixedTextureScanMode)
            {
                args.ShowTextureScanMode = false;
            }

            base.SetArgs(args);
            // The live view is detached from this control on every call, and only the
            // constant-spin branch below adds it back as a direct child.
            Controls.Remove(this.LiveStreamView); //Remove LiveView from the Controls because we might need it visible

            // check for liveviewtype to choose displayed views
            if (SO.ScannerInfo.DeviceInfo.Current.hasMotorizedElevator())
            {
                // The Z radio buttons and the visual Z toggle appear only when the arguments do
                // not fix the scan Z position.
                var enableZPositioning = !args.FixedScanZPosition;

                m_lowZRadioButton.Visible = enableZPositioning;
                m_highZRadioButton.Visible = enableZPositioning;
                m_visualZControlToggle.Visible = enableZPositioning;
                // Each SetArgs call on an elevator device starts with visual Z mode off: toggle
                // untoggled, height selection and live view hidden.
                m_visualZControlToggle.SetUntoggled();

                this.HeightSelectionControl.Visible = false;
                // Only the motorized branch connects height selection to the live view and lets a
                // mouse move start capture.
                this.HeightSelectionControl.ConnectToLiveView(true);
                this.LiveStreamView.Visible = false;
                this.LiveStreamView.StartCaptureOnMouseMoveOver = true;
            }
            else if (args.LiveViewType is LiveViewType.ConstantSpin)
            {
                // For a constant spin, the live view replaces the scan target picture;
                // UpdateLayout copies the picture box's size and position onto it.
                this.Controls.Add(this.LiveStreamView); //Add LiveView to the Controls
                m_lowZRadioButton.Visible = false;
                m_highZRadioButton.Visible = false;
                this.HeightSelectionControl.Visible = false;
                m_visualZControlToggle.Visible = false;

                this.HeightSelectionControl.ConnectToLiveView(false);
                this.LiveStreamView.Visible = true;
                this.LiveStreamView.StartCaptureOnMouseMoveOver = false;
                this.ScanTargetPictureBox.Visible = false;
            }
            else //no liveview
            {
                m_lowZRadioButton.Visible = false;
                m_highZRadioButton.Visible = false;
                this.HeightSelectionControl.Visible = false;
                m_visualZControlToggle.Visible = false;

                this.HeightSelectionControl.ConnectToLiveView(false);
                this.LiveStreamView.Visible = false;
                this.LiveStreamView.StartCaptureOnMouseMoveOver = false;
            }

            // With zero or one presentation type there is nothing to choose, so the selector is
            // hidden; with more it keeps its current visibility.
            if (args.availablePresentationTypes.Count <= 1)
            {
                ShowPresentationModeSelection(false);
            }

            // Positions are recomputed here because the visibility changes above affect which
            // layout branch applies.
            PerformLayout();
        }

        /// <inheritdoc />
        protected override void SetScanTarget(Target scanTarget)
        {
            // The base class handles the target first. For the two triple-tray jaws it is then
            // overridden to show the tooth bow, with the matching jaw, as the active context
            // control; other targets keep the base behaviour.
            base.SetScanTarget(scanTarget);

            switch (scanTarget)
            {
                case Target.UpperJaw3:
                    ToothBow.Visible = true;
                    MultiDieControl.Visible = false;
                    ScanTargetPictureBox.Visible = false;
                    ToothBow.ShowUpperJaw();
                    ActiveContextControl = ToothBow;
                    break;

                case Target.LowerJaw3:
                    ToothBow.Visible = true;
                    MultiDieControl.Visible = false;
                    ScanTargetPictureBox.Visible = false;
                    ToothBow.ShowLowerJaw();
                    ActiveContextControl = ToothBow;
                    break;
            }
        }

        /// <inheritdoc />
        public override void ShowPresentationModeSelection(bool visible)
        {
            this.PresentationModeSelection.Visible = visible;
        }

        /// <inheritdoc />
        public override bool SupportsScanModeSelection()
        {
            // This box has no scan mode selector, so the show and enable overrides below do
            // nothing.
            return false;
        }

        /// <inheritdoc />
        public override void ShowScanModeSelection(bool visible)
        {
        }

        /// <inheritdoc />
        public override void SetScanModeSelectionEnabled(bool enabled)
        {
        }

        /// <inheritdoc />
        public override bool IsSingleShotMode()
        {
            // Single-shot mode is never offered, and its show and enable overrides are empty.
            return false;
        }

        /// <inheritdoc />
        public override async Task OnMoveToReferenceStarted()
        {
            // Leaves visual Z mode before the reference move and waits until height selection has
            // stopped.
            await this.DisableVisualZControl();
        }

        /// <inheritdoc />
        public override async Task OnMoveToReferenceFinished()
        {
            // The high Z button is toggled before the handler is called directly, because the
            // handler ignores untoggled buttons; this applies high Z and fires the elevator height
            // change.
            m_highZRadioButton.SetToggled();
            this.OnHeightRadioButtonClicked(m_highZRadioButton, EventArgs.Empty);
        }

        /// <inheritdoc />
        public override void ShowSingleShotMode(bool visible)
        {
        }

        /// <inheritdoc />
        public override void EnableSingleShotMode(bool enabled)
        {
        }

        /// <inheritdoc />
        public override void ShowTextureModeSelection(bool visible)
        {
            this.ComboSelectedTextureScanMode.Visible = visible;
        }

        /// <inheritdoc />
        public override void EnableTextureModeSelection(bool enable)
        {
            // On devices reporting IsCeramillMapFX, the texture selector is enabled only when it
            // is both requested and MapFxImpressionUpgradeAvailable is true.
            if (SO.ScannerInfo.DeviceInfo.Current.IsCeramillMapFX)
            {
                this.ComboSelectedTextureScanMode.Enabled = enable && SO.ScannerInfo.DeviceInfo.Current.MapFxImpressionUpgradeAvailable;
            }
            else
            {
                this.ComboSelectedTextureScanMode.Enabled = enable;
            }
        }

        /// <summary>
        /// Loads one themed bitmap per target from the InsertDialogs folder. UniversalPlate and
        /// AllInVestibular both load the AllIn file, but as separate Bitmap objects.
        /// </summary>
        protected override Dictionary<Target, Image> CreateBitmapDictionary()
        {
            Theme currentTheme = Customization.CurrentTheme;
            var imageDic = new Dictionary<Target, Image>
                           {
                               { Target.UniversalPlate,                            new Bitmap(currentTheme.GetFile("InsertDialogs\\AllIn"                      + ".png").Path) },
                               { Target.UniversalScan,                    new Bitmap(currentTheme.GetFile("InsertDialogs\\UniversalMode"              + ".png").Path) },
                               { Target.Vestibular,                new Bitmap(currentTheme.GetFile("InsertDialogs\\Vestibular"                + ".png").Path) },
                               { Target.Fixator,                    new Bitmap(currentTheme.GetFile("InsertDialogs\\Fixator"                    + ".png").Path) },
                               { Target.AllInVestibular,                          new Bitmap(currentTheme.GetFile("InsertDialogs\\AllIn"                      + ".png").Path) },
                               { Target.AestheticPlateInArticulator,    new Bitmap(currentTheme.GetFile("InsertDialogs\\AestheticPlateInArticulator"+ ".png").Path) },
                               { Target.AestheticPlateUnarticulated,    new Bitmap(currentTheme.GetFile("InsertDialogs\\AestheticPlateUnarticulated"+ ".png").Path) },
                               { Target.AestheticPlateUpperJaw,         new Bitmap(currentTheme.GetFile("InsertDialogs\\AestheticPlateUpperJaw"     + ".png").Path) },
                               { Target.AestheticPlateLowerJaw,         new Bitmap(currentTheme.GetFile("InsertDialogs\\AestheticPlateLowerJaw"     + ".png").Path) },
                               { Target.Articulator,                    new Bitmap(currentTheme.GetFile("InsertDialogs\\Articulator"                + ".png").Path) },
                               { Target.BalticDentureUpperJaw,          new Bitmap(currentTheme.GetFile("InsertDialogs\\BalticDentureUJ"            + ".png").Path) },
                               { Target.BalticDentureLowerJaw,          new Bitmap(currentTheme.GetFile("InsertDialogs\\BalticDentureLJ"            + ".png").Path) },
                               { Target.TripleTrayUpperJaw,             new Bitmap(currentTheme.GetFile("InsertDialogs\\TripleTrayUpperJaw"         + ".png").Path) },
                               { Target.TripleTrayLowerJaw,             new Bitmap(currentTheme.GetFile("InsertDialogs\\TripleTrayLowerJaw"         + ".png").Path) },
                               { Target.ImpressionVestibular,           new Bitmap(currentTheme.GetFile("InsertDialogs\\ImpressionVestibular"       + ".png").Path) },
                               { Target.DenturePlatformUpperJaw,            new Bitmap(currentTheme.GetFile("InsertDialogs\\DentureTop"        + ".png").Path) },
                               { Target.DenturePlatformLowerJaw,            new Bitmap(currentTheme.GetFile("InsertDialogs\\DentureBottom"     + ".png").Path) },
                               { Target.DenturePhotoPosition,            new Bitmap(currentTheme.GetFile("InsertDialogs\\DentureVestibular"         + ".png").Path) }

            };
            // The two triple-tray jaw targets reuse the images of the TripleTray jaw entries, so
            // they point to the same Image objects before any recoloring.
            imageDic[Target.UpperJaw3] = imageDic[Target.TripleTrayUpperJaw];
            imageDic[Target.LowerJaw3] = imageDic[Target.TripleTrayLowerJaw];

            // Recoloring happens only when customization turns it on; it is off by default.
            if (Customization.GetBoolean("ScanTargetPictureBox", "IconRecoloring", false))
            {
                var badColor = Customization.GetColorOrDefault("ScanTargetPictureBox",
                    "IconColorToBeReplaced", Color.Black);
                // The tolerance defaults to 1 when customization gives none.
                var tolerance = Customization.GetIconRecoloringTolerance("ScanTargetPictureBox", 1u);
                var goodColor = Customization.GetColorOrDefault("ScanTargetPictureBox", "ForeColor",
                    Color.BlueViolet);
                // The loop runs over a copy of the keys so that writing recolored images back does
                // not change the collection being enumerated.
                var targets = imageDic.Keys.ToList();
                foreach (var target in targets)
                {
                    // Each image has the configured colour, within the tolerance, replaced by the
                    // ForeColor from customization, and the result replaces the dictionary entry.
                    imageDic[target] = Image2D.ReplaceOneColor(imageDic[target], badColor, tolerance, true, goodColor, true);
                }
            }

            return imageDic;
        }

        protected override void UpdateLayout()
        {
            // Layout can run before ConstructLayout and base construction have created these
            // controls, so it does nothing until they all exist.
            if (this.ToothBow is null || this.ScanTargetPictureBox is null ||
                this.MoveToReferencePositionButton is null || this.GetLastActionButton() is null)
            {
                return;
            }

            // When a context control is shown, the text and buttons move right of it; otherwise
            // they start at the padded left edge.
            if (this.ToothBow.Visible || this.HeightSelectionControl.Visible || this.LiveStreamView.Visible ||
                this.MultiDieControl.Visible || this.ScanTargetPictureBox.Visible)
            {
                // The horizontal gap between the low and high Z radio buttons.
                const int buttonOffset = 11;

                // Position on the left vertical center of the last button
                var ctrlPosition = new Point(Width / 2 - this.GetActionButtonWidth() / 2 - this.ActiveContextControl.Width / 2 - 20,
                    this.GetLastActionButton().Location.Y - 30 - this.ActiveContextControl.Height);

                //active constext control
                if (this.MultiDieControl.Visible)
                {
                    //center vertically for multi die control
                    ctrlPosition.Y = this.Height / 2 - this.MultiDieControl.Height / 2;
                }

                // Example: Width 1000, action button width 200 and context width 230 give X = 500
                // - 100 - 115 - 20 = 265.
                this.ActiveContextControl.Location = new Point(ctrlPosition.X, ctrlPosition.Y);

                // The text column starts 250 pixels right of the context control, using a fixed
                // 230 rather than its actual width: X 265 gives 515.
                var liveStreamCtrlPosition = new Point(this.ActiveContextControl.Location.X + 230 + 20, this.Padding.Top);

                //height selection
                this.HeightSelectionControl.Location = new Point(ctrlPosition.X, ctrlPosition.Y) + new Size(0, 21);

                // In visual Z mode the live view takes the height-selection control's size at the
                // origin. Otherwise it overlays the scan target picture and is centred on it
                // vertically.
                if (this.LiveStreamView.Visible)
                {
                    if (this.HeightSelectionControl.Visible)
                    {
                        this.LiveStreamView.Size = this.HeightSelectionControl.Size;
                        this.LiveStreamView.Location = Point.Empty;
                    }
                    else
                    {
                        this.LiveStreamView.Size = this.ScanTargetPictureBox.Size;
                        this.LiveStreamView.Location = new Point(this.ScanTargetPictureBox.Location.X,
                            this.ScanTargetPictureBox.Location.Y + this.ScanTargetPictureBox.Height / 2 -
                            this.LiveStreamView.Height / 2);
                    }
                }

                // Title, message and action buttons all take the same top-left point, the text
                // column start.
                LayoutTitle(liveStreamCtrlPosition);
                LayoutMessage(liveStreamCtrlPosition);
                LayoutActionButtons(liveStreamCtrlPosition);

                // center Z-Radio buttons horizontally at the bottom. 
                var topLeft = new Point(
                    this.ActiveContextControl.Location.X + (this.ActiveContextControl.Width - (m_lowZRadioButton.Width + buttonOffset + m_highZRadioButton.Width)) / 2,
                    this.GetLastActionButton().Location.Y - 10);

                // Example: context X 265, width 230, both radio buttons 80 wide: 265 + (230 - 171)
                // / 2 = 294 for low Z, and 294 + 91 = 385 for high Z.
                m_lowZRadioButton.Location = topLeft;
                m_highZRadioButton.Location = topLeft + new Size(m_lowZRadioButton.Width + buttonOffset, 0);

                // center Visual Z contro
                // beneath Z-Radio buttons
                m_visualZControlToggle.Location = m_lowZRadioButton.Location + new Size(0, m_lowZRadioButton.Height + 10);
            }
            else
            {
                // With no context control visible, the text starts at the padding plus the extra
                // left text padding.
                Padding padding = this.GetPadding();
                var topLeft = new Point(padding.Left + this.AdditionalLeftTextPadding, padding.Top);

                LayoutTitle(topLeft);
                LayoutMessage(topLeft);
                LayoutActionButtons(topLeft);
            }

            // The selector row is built right to left on the settings button's row. If the
            // settings button is visible, x starts at its left edge; otherwise x starts 30 pixels
            // past its right edge.
            int x = this.SettingsButton.Location.X + this.SettingsButton.Width + 30;

            if (this.SettingsButton.Visible)
            {
                x = this.SettingsButton.Location.X;
            }

            // Each visible control moves x left by its width plus 30 and is placed there. Example:
            // settings X 900 and a 120-wide button put the button at 750.
            if (this.MoveToReferencePositionButton.Visible)
            {
                x -= this.MoveToReferencePositionButton.Width + 30;
                this.MoveToReferencePositionButton.Location = new Point(x, this.SettingsButton.Location.Y);
            }

            if (this.GlobalScanStrategySelection.Visible)
            {
                x -= this.GlobalScanStrategySelection.Width + 30;
                this.GlobalScanStrategySelection.Location = new Point(x, this.SettingsButton.Location.Y);
            }

            if (this.ComboSelectedTextureScanMode.Visible)
            {
                x -= this.ComboSelectedTextureScanMode.Width + 30;
                this.ComboSelectedTextureScanMode.Location = new Point(x, this.SettingsButton.Location.Y);
            }

            if (m_cameraBinningComboBox.Visible)
            {
                x -= m_cameraBinningComboBox.Width + 30;
                m_cameraBinningComboBox.Location = new Point(x, this.SettingsButton.Location.Y);
            }

            if (this.PresentationModeSelection.Visible)
            {
                x -= this.PresentationModeSelection.Width + 30;
                this.PresentationModeSelection.Location = new Point(x, this.SettingsButton.Location.Y);
            }
        }

        /// <summary>
        /// The toggle only switches visual Z mode on; a radio click or the start of a reference
        /// move switches it off.
        /// </summary>
        protected void OnVisualZControlToggleClicked(object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            this.EnableVisualZControl();
        }

        /// <summary>
        /// Visual Z mode is left first on every click, even when the click selects no height.
        /// </summary>
        private async void OnHeightRadioButtonClicked(object sender, EventArgs UnnamedParameter)
        {
            await this.DisableVisualZControl();

            if (!(sender is FlatRadioButton clickedRadioButton))
            {
                return;
            }

            // A click that leaves the button untoggled changes no height and fires no event.
            if (!clickedRadioButton.Toggled)
            {
                return;
            }

            if (clickedRadioButton == m_lowZRadioButton)
            {
                // The height is stored with source Manual; LowZ comes from the system settings.
                this.HeightSelectionControl.SelectedHeight = ((float?)Tools.SystemSettings.Instance.LowZ, HeightSource.Manual);
                s_userClickedLogger.Info("Low Z: [{0}]", this.HeightSelectionControl.SelectedHeight);
            }

            if (clickedRadioButton == m_highZRadioButton)
            {
                this.HeightSelectionControl.SelectedHeight = ((float?)Tools.SystemSettings.Instance.HighZ, HeightSource.Manual);
                s_userClickedLogger.Info("High Z: [{0}]", this.HeightSelectionControl.SelectedHeight);
            }

            // Fires the elevator change with whatever height is now selected, as long as one is
            // set.
            if (this.HeightSelectionControl.SelectedHeight.Item1 != null)
            {
                this.FireElevatorHeightChanged((float)this.HeightSelectionControl.SelectedHeight.Item1);
            }
        }

        /// <summary>
        /// Does nothing while height selection is already visible.
        /// </summary>
        private void EnableVisualZControl()
        {
            if (!this.HeightSelectionControl.Visible)
            {
                SuspendLayout();

                // The context control is hidden, but its size still sets the aspect ratio the live
                // view grows to.
                this.ActiveContextControl.Visible = false;

                m_lowZRadioButton.SetUntoggled();
                m_highZRadioButton.SetUntoggled();
                m_visualZControlToggle.SetToggled();

                this.LiveStreamView.GrowToAspectRatio(this.ActiveContextControl.Size);
                this.HeightSelectionControl.ShowToolBarButtons(false);

                //disable the whole window to prevent interaction during stop live transition
                Enabled = false;
                // While height selection mode starts, the window is disabled and
                // AsyncActionsRunning counts the running action.
                this.AsyncActionsRunning++;
                this.HeightSelectionControl.EnableHeightSelectionMode();
                this.AsyncActionsRunning--;
                Enabled = true;

                // Height selection and the live view are shown only after the mode switch has
                // returned.
                this.HeightSelectionControl.Visible = true;
                this.LiveStreamView.Visible = true;

                this.HeightSelectionControl.Invalidate();
                ResumeLayout();
            }
        }

        /// <summary>
        /// Mirrors EnableVisualZControl. It runs only while height selection is visible and awaits
        /// the stop before the context control comes back.
        /// </summary>
        private async Task DisableVisualZControl()
        {
            if (this.HeightSelectionControl.Visible)
            {
                this.SuspendLayout();

                this.HeightSelectionControl.Visible = false;
                this.LiveStreamView.Visible = false;
                m_visualZControlToggle.SetUntoggled();

                //disable the whole window to prevent interaction during stop live transition
                this.Enabled = false;
                this.AsyncActionsRunning++;
                // The window stays disabled and the layout suspended until height selection has
                // fully stopped.
                await this.StopAndWaitForHeightSelection();
                this.AsyncActionsRunning--;
                this.Enabled = true;

                this.ActiveContextControl.Visible = true;
                this.ActiveContextControl.Invalidate();

                this.ResumeLayout();
            }
        }

        /// <inheritdoc />
        public override bool UseGlobalEnhancedScanStrategy
        {
            get
            {
                return m_useGlobalEnhancedScanStrategy;
            }
            set
            {
                // Setting the current value again does nothing: the combo box is not touched and
                // no event is raised.
                if (value == m_useGlobalEnhancedScanStrategy)
                {
                    return;
                }

                m_useGlobalEnhancedScanStrategy = value;

                // The field is updated before SelectValue. If SelectValue raises the combo box's
                // change event, the hook writes the same value back and the equality check
                // returns.
                this.GlobalScanStrategySelection.SelectValue(value ? GlobalScanStrategy.enhanced : GlobalScanStrategy.basic);
                this.OnUseGlobalEnhancedScanStrategyChanged(this, value);
            }
        }

        protected override void ShowUseGlobalEnhancedScanStrategySelection(bool visible)
        {
            this.GlobalScanStrategySelection.Visible = visible;

            // On devices reporting IsCeramillMapFX, the selector's enabled state follows
            // MapFxProUpgradeAvailable; on other devices it is left unchanged.
            if (SO.ScannerInfo.DeviceInfo.Current.IsCeramillMapFX)
            {
                this.GlobalScanStrategySelection.Enabled = SO.ScannerInfo.DeviceInfo.Current.MapFxProUpgradeAvailable;
            }
        }

        /// <inheritdoc />
        public override void Reset()
        {
            // Clears both Z toggles, then resets the strategy to basic and hides it. Because the
            // field is cleared first, a change event from SelectValue finds it already false.
            base.Reset();

            m_lowZRadioButton.Toggled = false;
            m_highZRadioButton.Toggled = false;

            m_useGlobalEnhancedScanStrategy = false;
            this.GlobalScanStrategySelection.SelectValue(GlobalScanStrategy.basic);
            this.GlobalScanStrategySelection.Visible = false;
        }

        /// <inheritdoc />
        public override CameraBinningTypes SelectedHDMode
        {
            get
            {
                return m_selectedHdMode;
            }
            set
            {
                if (value == m_selectedHdMode)
                {
                    return;
                }

                // Same order as UseGlobalEnhancedScanStrategy: the field first, then the combo
                // box, then the change notification.
                m_selectedHdMode = value;
                m_cameraBinningComboBox.SelectValue(value);
                this.OnSelectedHDModeChanged(this, value);
            }
        }

        /// <inheritdoc />
        public override void ShowHDModeSelection(bool visible, bool selectionFixed)
        {
            // A fixed HD mode hides the selector even when it is requested.
            m_cameraBinningComboBox.Visible = visible && !selectionFixed;

            if (SO.ScannerInfo.DeviceInfo.Current.IsCeramillMapFX)
            {
                // On devices reporting IsCeramillMapFX, the selector is enabled only when
                // MapFxImpressionUpgradeAvailable is true.
                m_cameraBinningComboBox.Enabled = SO.ScannerInfo.DeviceInfo.Current.MapFxImpressionUpgradeAvailable;
            }
        }

        /// <inheritdoc />
        public override CameraScanMode SelectedCameraScanMode => CameraScanMode.binning;

        /// <inheritdoc />
        public override void EnableHeightControl(bool enabled)
        {
            // Enables or disables every height input together, including the live height-selection
            // control.
            m_lowZRadioButton.Enabled = enabled;
            m_highZRadioButton.Enabled = enabled;
            m_visualZControlToggle.Enabled = enabled;
            this.HeightSelectionControl.Enabled = enabled;
        }

        protected override void PreselectScanZPosition(float? scanZPositionMM)
        {
            // The base class applies the position first; a null position leaves the radio buttons
            // as they were.
            base.PreselectScanZPosition(scanZPositionMM);

            if (scanZPositionMM == null)
            {
                return;
            }

            // Low Z is checked first, so it wins if both settings nearly match. A position
            // matching neither leaves both buttons unchanged.
            if (FloatUtils.IsNearlyIdentical((float)scanZPositionMM, (float)Tools.SystemSettings.Instance.LowZ))
            {
                m_lowZRadioButton.Toggled = true;
            }
            else if (FloatUtils.IsNearlyIdentical((float)scanZPositionMM, (float)Tools.SystemSettings.Instance.HighZ))
            {
                m_highZRadioButton.Toggled = true;
            }
        }

        /// <inheritdoc />
        protected override void ShowCameraScanModeSelection(bool visible)
        {
        }

        /// <inheritdoc />
        protected override void SetCameraScanModeSelection(CameraScanMode cameraMode)
        {
        }

        /// <inheritdoc />
        protected override List<Control> GetEnabledControlsExceptActionButtons()
        {
            // Collects all non-button controls and keeps only those enabled at the time of the
            // call.
            List<Control> controls = new List<Control>
                                     {
                                         this.TitleLabel,
                                         this.MessageLabelPanel,
                                         this.SettingsButton,
                                         this.MoveToReferencePositionButton,
                                         this.ToothBow,
                                         this.HeightSelectionControl,
                                         this.ScanTargetPictureBox,
                                         this.MultiDieControl,
                                         m_lowZRadioButton,
                                         m_highZRadioButton,
                                         this.ComboSelectedTextureScanMode,
                                         this.PresentationModeSelection,
                                         this.GlobalScanStrategySelection,
                                         m_cameraBinningComboBox,
                                         m_visualZControlToggle
                                     }.Where(a => a.Enabled).ToList();
            return controls;
        }

        protected static string CameraBinningValueName(CameraBinningTypes v)
        {
            // The enum's integer value is used as an index into GetTypes(): a value of 2 reads the
            // third entry's Type.
            return Tools.CameraBinning.GetTypes()[(int)v].Type;
        }

        protected static string CameraBinningCustomizationForValue(string prefix, CameraBinningTypes v)
        {
            // Builds a customization key by joining the prefix and the binning type name.
            return prefix + CameraBinningValueName(v);
        }

        protected static IDictionary<CameraBinningTypes,string> CameraBinningValueNames()
        {
            // Maps each available mode to its description. A mode listed twice would make
            // Dictionary.Add throw.
            var modes = Tools.CameraBinning.GetAllAvailableModes();
            var valueNames = new Dictionary<CameraBinningTypes, string>();

            for (int i = 0; i < modes.Count; i++)
            {
                valueNames.Add(modes[i], Tools.CameraBinning.GetTypes()[(int)modes[i]].Description);
            }

            return valueNames;
        }

        protected static IDictionary<CameraBinningTypes, string> CameraBinningValueCustomizationNames(string prefix)
        {
            // Maps each available mode to the customization key built from the prefix and that
            // mode's type name.
            var modes = Tools.CameraBinning.GetAllAvailableModes();
            var valueNames = new Dictionary<CameraBinningTypes, string>();

            for (int i = 0; i < modes.Count; i++)
            {
                valueNames.Add(modes[i], CameraBinningCustomizationForValue(prefix, modes[i]));
            }

            return valueNames;
        }

        protected override void ConstructLayout()
        {
            this.SuspendLayout();

            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.MessageLabelPanel);
            this.Controls.Add(this.SettingsButton);
            this.Controls.Add(this.MoveToReferencePositionButton);
            this.Controls.Add(this.ToothBow);
            this.Controls.Add(this.HeightSelectionControl);
            this.Controls.Add(this.ScanTargetPictureBox);
            this.Controls.Add(this.MultiDieControl);

            // The runtime type name prefixes the customization keys, such as
            // "AGToothPresentationBoxLowZRadioButton".
            Type type = GetType();
            string typename = type.Name;

            m_lowZRadioButton = new FlatRadioButton();
            Customization.Apply(typename + "LowZRadioButton", m_lowZRadioButton, string.Empty, string.Empty);
            m_lowZRadioButton.Click += this.OnHeightRadioButtonClicked;
            this.Controls.Add(m_lowZRadioButton);

            m_highZRadioButton = new FlatRadioButton();
            Customization.Apply(typename + "HighZRadioButton", m_highZRadioButton, string.Empty, string.Empty);
            m_highZRadioButton.Click += this.OnHeightRadioButtonClicked;
            this.Controls.Add(m_highZRadioButton);

            // Both buttons share one group, so toggling one untoggles the other.
            List<FlatRadioButton> group = FlatRadioButton.CreateGroup();
            m_lowZRadioButton.RadioButtonsGroup = group;
            m_highZRadioButton.RadioButtonsGroup = group;

            this.Controls.Add(this.ComboSelectedTextureScanMode);
            this.Controls.Add(this.PresentationModeSelection);
            this.Controls.Add(this.GlobalScanStrategySelection);

            // Built from the available modes, with the saved setting as default, the descriptions
            // as display names and a customization key for each mode.
            m_cameraBinningComboBox = new FlatEnumBackedComboBox<CameraBinningTypes>(typename + "ComboSelectedCameraBinning",
                Tools.CameraBinning.GetAllAvailableModes(),
                SO.ApplicationSettings.Properties.Settings.Default.CameraBinningType,
                CameraBinningValueNames(), CameraBinningValueCustomizationNames(typename + "ComboSelectedCameraBinning"));
            m_cameraBinningComboBox.SelectValue(m_selectedHdMode);
            // A user selection goes through SelectedHDMode, which notifies only when the mode
            // differs.
            m_cameraBinningComboBox.SelectedValueChanged += (s, o) =>
            {
                this.SelectedHDMode = m_cameraBinningComboBox.SelectedValue();
            };
            this.Controls.Add(m_cameraBinningComboBox);


            this.Controls.Add(this.MoveToReferencePositionButton);

            m_visualZControlToggle = new FlatImageButton();
            m_visualZControlToggle.Click += this.OnVisualZControlToggleClicked;
            Customization.Apply("VisualZControlToggle", m_visualZControlToggle, "Visual Z-Control", string.Empty);
            this.Controls.Add(m_visualZControlToggle);

            // The minimum height is 252 minus the vertical padding: padding 10 top and 10 bottom
            // gives 232.
            MinimumSize = new Size(0, 252 - Padding.Top - Padding.Bottom);

            //Hook events
            this.GlobalScanStrategySelection.SelectedValueChanged += (s, e) =>
            {
                // The enhanced strategy maps to true and any other value to false; the property
                // setter ignores repeats.
                UseGlobalEnhancedScanStrategy = e == GlobalScanStrategy.enhanced;
            };

            this.ResumeLayout();
        }

        #endregion
    }
}
