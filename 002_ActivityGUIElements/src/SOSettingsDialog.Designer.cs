using CommonWin32;
using ScanModeling;
using TorneLin;
using SO_Drawing;
using SO.Logging;
using SO_Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ActivityGUIElements
{
    public partial class SOSettingsDialog : Form, ISettingsDialog
    {
        /// <summary>
        /// Designer-generated layout: builds every tab, wires event handlers, and suspends layout
        /// until all controls are configured.
        /// </summary>
        private void InitializeComponent()
        {
            FlatGUI.BorderSizes touchscreenRestartBorderSizes = new FlatGUI.BorderSizes();
            FlatGUI.BorderSizes themesBorderSizes = new FlatGUI.BorderSizes();
            FlatGUI.BorderSizes restartThemeBorderSizes = new FlatGUI.BorderSizes();
            FlatGUI.BorderSizes textureModeBorderSizes = new FlatGUI.BorderSizes();
            FlatGUI.BorderSizes sharedBorderSizes = new FlatGUI.BorderSizes();
            labelResolution = new Label();
            labelPlasterAppearance = new Label();
            tabPageTouchscreen = new TabPage();
            pTouchscreenCustomImage = new FlowLayoutPanel();
            lblTouchscreenCustomization = new Label();
            flpTouchscreenCustomScreenSelect = new FlowLayoutPanel();
            rbTouchscreenBackground = new FlatGUI.FlatRadioButton();
            rbTouchscreenIdleScreen = new FlatGUI.FlatRadioButton();
            lblTouchscreenOptimalSize = new Label();
            pbTouchscreenImage = new PictureBox();
            pTouchscreenImageButtons = new Panel();
            btnTouchscreenImageReset = new FlatGUI.FlatImageButton();
            btnTouchscreenImageBrowse = new FlatGUI.FlatImageButton();
            lblTouchscreenRestartRequired = new FlatGUI.FlatLabel();
            tabPageProcessing = new TabPage();
            domainUpDownMatchingQualitySitu = new DomainUpDown();
            domainUpDownMatchingQualityAbutment = new DomainUpDown();
            domainUpDownMatchingQualityGingiva = new DomainUpDown();
            domainUpDownMatchingQualityWaxUp = new DomainUpDown();
            domainUpDownMatchingQualityImpressionTray = new DomainUpDown();
            domainUpDownMatchingQualityMushbite = new DomainUpDown();
            domainUpDownMatchingQualityAntagonist = new DomainUpDown();
            domainUpDownMatchingQualityStandard = new DomainUpDown();
            checkBoxAllowCuttingOnMeasurements = new FlatGUI.FlatCheckBox();
            checkBoxMatchingDuringScanning = new FlatGUI.FlatCheckBox();
            checkBoxMatchLayersAtOnce = new FlatGUI.FlatCheckBox();
            labelProcessingAdvanced = new Label();
            checkBoxCutoutMultiDieAdapterAutomatically = new FlatGUI.FlatCheckBox();
            checkBoxUseCuttingPlane = new FlatGUI.FlatCheckBox();
            labelCuttingTools = new Label();
            labelMatchingQualitySitu = new Label();
            labelMatchingQualityAbutment = new Label();
            labelMatchingQualityGingiva = new Label();
            labelMatchingQualityWaxUp = new Label();
            labelMatchingQualityImpressionTray = new Label();
            labelMatchingQualityMushbite = new Label();
            labelMatchingQualityAntagonist = new Label();
            labelMatchingQualityStandard = new Label();
            labelMatchingQuality = new Label();
            labelAppearanceAdvanced = new Label();
            labelReflectivity = new Label();
            labelReflectionBrightness = new Label();
            labelShadowColor = new Label();
            labelRescanColor = new Label();
            labelMultiDieColor = new Label();
            labelObjectColor = new Label();
            labelColors = new Label();
            tabControlSettings = new TabControl();
            tabPageGeneral = new TabPage();
            checkBoxAlwaysDeletePcmFiles = new FlatGUI.FlatCheckBox();
            checkBoxUseStandardMouseButtonAssignment = new FlatGUI.FlatCheckBox();
            panelDentalNotation = new Panel();
            labelDentalNotation = new Label();
            radioButtonDentalNotationFDI = new FlatGUI.FlatRadioButton();
            radioButtonDentalNotationUNS = new FlatGUI.FlatRadioButton();
            panelProjectMode = new Panel();
            labelProjectMode = new Label();
            radioButtonProjectModePatient = new FlatGUI.FlatRadioButton();
            radioButtonProjectModeMultiCase = new FlatGUI.FlatRadioButton();
            radioButtonProjectModeOrthodontics = new FlatGUI.FlatRadioButton();
            radioButtonProjectModeUniversal = new FlatGUI.FlatRadioButton();
            labelAdvancedSettings = new Label();
            checkBoxEnableStandBy = new FlatGUI.FlatCheckBox();
            checkBoxMoveToToothPresantionPosition = new FlatGUI.FlatCheckBox();
            labelLanguage = new Label();
            comboBoxLanguage = new FlatGUI.FlatComboBox();
            tabPageAppearance = new TabPage();
            panelThemes = new Panel();
            radioButtonDefaultTheme = new FlatGUI.FlatRadioButton();
            labelThemes = new FlatGUI.FlatLabel();
            comboBoxThemes = new FlatGUI.FlatComboBox();
            radioButtonDarkTheme = new FlatGUI.FlatRadioButton();
            labelRestartToActivateTheme = new FlatGUI.FlatLabel();
            flowLayoutPanelApperanceAdvanced = new FlowLayoutPanel();
            checkBoxDisplayPointcloudWhileMoving = new FlatGUI.FlatCheckBox();
            checkBoxShowMeasurementInHighResolution = new FlatGUI.FlatCheckBox();
            checkBoxShowShadowInRescanMode = new FlatGUI.FlatCheckBox();
            checkBoxShowToothNumber = new FlatGUI.FlatCheckBox();
            labelRendering = new Label();
            labelReflectivityValue = new Label();
            labelReflectionBrightnessValue = new Label();
            buttonShadowColor = new Button();
            buttonRescanObjectColor = new Button();
            buttonMultiDieColor = new Button();
            buttonObjectColor = new Button();
            trackBarReflectivity = new FlatGUI.FlatTrackBar();
            trackBarReflectionBrightness = new FlatGUI.FlatTrackBar();
            tabPageScanning = new TabPage();
            panelPresentationMode = new Panel();
            radioButtonPresentationModeMultiDiePlus = new FlatGUI.FlatRadioButton();
            labelPresentationMode = new Label();
            radioButtonPresentationModeSingleTooth = new FlatGUI.FlatRadioButton();
            radioButtonPresentationModeSecondDie = new FlatGUI.FlatRadioButton();
            radioButtonPresentationModeMultiDie = new FlatGUI.FlatRadioButton();
            panelTextureMode = new Panel();
            labelTextureMode = new FlatGUI.FlatLabel();
            radioButtonTextureModeDisabled = new FlatGUI.FlatRadioButton();
            radioButtonTextureModeMonochrome = new FlatGUI.FlatRadioButton();
            radioButtonTextureModeColor = new FlatGUI.FlatRadioButton();
            panelPlasterAppearance = new Panel();
            radioButtonPlasterBright = new FlatGUI.FlatRadioButton();
            radioButtonPlasterMedium = new FlatGUI.FlatRadioButton();
            radioButtonPlasterDark = new FlatGUI.FlatRadioButton();
            checkBoxTextureScanWithPencilMarks = new FlatGUI.FlatCheckBox();
            flowLayoutPanelScanningRight = new FlowLayoutPanel();
            labelScanningAdvanced = new FlatGUI.FlatLabel();
            checkBoxShowVerificationStepAfterEachScan = new FlatGUI.FlatCheckBox();
            checkBoxAlwaysUseSecondaryCamera = new FlatGUI.FlatCheckBox();
            checkBoxHighResolutionScanning = new FlatGUI.FlatCheckBox();
            panelArticulatorScanWaitingDuration = new Panel();
            labelWaitDurationTimeInSeconds = new FlatGUI.FlatLabel();
            labelWaitSequenceDuration = new FlatGUI.FlatLabel();
            flatTrackBarWaitingDuration = new FlatGUI.FlatTrackBar();
            labelValueWaitDuration = new FlatGUI.FlatLabel();
            tabPageExport = new TabPage();
            panelDiagnosticsData = new Panel();
            checkBoxExtendedLogging = new FlatGUI.FlatCheckBox();
            checkBoxSaveDebugData = new FlatGUI.FlatCheckBox();
            labelDiagnosticTools = new Label();
            panelAdvanced = new Panel();
            checkBoxCreateAdditionalVestibularMesh = new FlatGUI.FlatCheckBox();
            checkBoxAlsoSaveMeshesAsStl = new FlatGUI.FlatCheckBox();
            labelExportAdvanced = new Label();
            checkBoxIncludePatientNameInProjectPath = new FlatGUI.FlatCheckBox();
            panelDataOrientation = new Panel();
            comboBoxProjectZAxisOnto = new ComboBox();
            comboBoxProjectYAxisOnto = new ComboBox();
            comboBoxProjectXAxisOnto = new ComboBox();
            labelZAxis = new Label();
            labelYAxis = new Label();
            labelXAxis = new Label();
            checkBoxUseAxisProjectionSettings = new FlatGUI.FlatCheckBox();
            labelDataOrientation = new Label();
            panelCacheFolder = new Panel();
            textBoxCacheFolder = new TextBox();
            checkBoxUseCacheFolder = new FlatGUI.FlatCheckBox();
            buttonBrowseCacheFolder = new FlatGUI.FlatImageButton();
            labelCacheFolder = new FlatGUI.FlatLabel();
            panelWorkFolder = new Panel();
            textBoxWorkFolder = new TextBox();
            buttonBrowseWorkFolder = new FlatGUI.FlatImageButton();
            labelWorkFolder = new Label();
            tabPageUxModule = new TabPage();
            panelAccessibility = new Panel();
            radioButtonProjectedButtonsLeft = new FlatGUI.FlatRadioButton();
            radioButtonProjectedButtonsRight = new FlatGUI.FlatRadioButton();
            labelAccessibility = new Label();
            panelToothIlluminationSettings = new Panel();
            checkBoxProjectBusyIndicator = new FlatGUI.FlatCheckBox();
            labelBusyIndicator = new Label();
            labelProjectionSizeHeader = new Label();
            labelProjectionSizeValue = new Label();
            labelProjectionSize = new Label();
            labelTeethToRemoveColor = new Label();
            buttonTeethToKeepColor = new Button();
            buttonTeethToRemoveColor = new Button();
            labelTeethToKeepColor = new Label();
            checkBoxShowTeethToRemove = new FlatGUI.FlatCheckBox();
            labelIlluminationColors = new Label();
            labelToothIllumination = new Label();
            checkBoxShowTeethToKeep = new FlatGUI.FlatCheckBox();
            trackBarIlluminatedCircleDiameter = new FlatGUI.FlatTrackBar();
            checkBoxInteriorProjecterShowLogo = new FlatGUI.FlatCheckBox();
            labelOptimalCompanyLogoSize = new Label();
            buttonResetCompanyLogo = new FlatGUI.FlatImageButton();
            buttonBrowseCompanyLogo = new FlatGUI.FlatImageButton();
            pictureBoxCompanyLogo = new PictureBox();
            labelCompanyLogo = new Label();
            panelSettingsTitle = new Panel();
            labelSettings = new Label();
            panelBottomButtonBar = new Panel();
            buttonOk = new FlatGUI.FlatImageButton();
            buttonCancel = new FlatGUI.FlatImageButton();
            panelBottomBarBorder = new Panel();
            panelVerticalRightBorder = new Panel();
            panelVerticalBorderLeft = new Panel();
            panelTopBorder = new Panel();
            tabPageTouchscreen.SuspendLayout();
            pTouchscreenCustomImage.SuspendLayout();
            flpTouchscreenCustomScreenSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbTouchscreenImage).BeginInit();
            pTouchscreenImageButtons.SuspendLayout();
            tabPageProcessing.SuspendLayout();
            tabControlSettings.SuspendLayout();
            tabPageGeneral.SuspendLayout();
            panelDentalNotation.SuspendLayout();
            panelProjectMode.SuspendLayout();
            tabPageAppearance.SuspendLayout();
            panelThemes.SuspendLayout();
            flowLayoutPanelApperanceAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)trackBarReflectivity).BeginInit();
            ((System.ComponentModel.ISupportInitialize)trackBarReflectionBrightness).BeginInit();
            tabPageScanning.SuspendLayout();
            panelPresentationMode.SuspendLayout();
            panelTextureMode.SuspendLayout();
            panelPlasterAppearance.SuspendLayout();
            flowLayoutPanelScanningRight.SuspendLayout();
            panelArticulatorScanWaitingDuration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)flatTrackBarWaitingDuration).BeginInit();
            tabPageExport.SuspendLayout();
            panelDiagnosticsData.SuspendLayout();
            panelAdvanced.SuspendLayout();
            panelDataOrientation.SuspendLayout();
            panelCacheFolder.SuspendLayout();
            panelWorkFolder.SuspendLayout();
            tabPageUxModule.SuspendLayout();
            panelAccessibility.SuspendLayout();
            panelToothIlluminationSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)trackBarIlluminatedCircleDiameter).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxCompanyLogo).BeginInit();
            panelSettingsTitle.SuspendLayout();
            panelBottomButtonBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelResolution
            // 
            labelResolution.AutoSize = true;
            labelResolution.FlatStyle = FlatStyle.Flat;
            labelResolution.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelResolution.Location = new Point(3, 99);
            labelResolution.Margin = new Padding(3, 20, 3, 12);
            labelResolution.MinimumSize = new Size(200, 0);
            labelResolution.Name = "labelResolution";
            labelResolution.Size = new Size(200, 17);
            labelResolution.TabIndex = 2;
            labelResolution.Text = "Resolution";
            // 
            // labelPlasterAppearance
            // 
            labelPlasterAppearance.AutoSize = true;
            labelPlasterAppearance.FlatStyle = FlatStyle.Flat;
            labelPlasterAppearance.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelPlasterAppearance.Location = new Point(2, 5);
            labelPlasterAppearance.Name = "labelPlasterAppearance";
            labelPlasterAppearance.Size = new Size(125, 17);
            labelPlasterAppearance.TabIndex = 0;
            labelPlasterAppearance.Text = "Plaster Appearance";
            // 
            // tabPageTouchscreen
            // 
            tabPageTouchscreen.BackColor = Color.Transparent;
            tabPageTouchscreen.Controls.Add(pTouchscreenCustomImage);
            tabPageTouchscreen.Location = new Point(4, 34);
            tabPageTouchscreen.Name = "tabPageTouchscreen";
            tabPageTouchscreen.Padding = new Padding(3);
            tabPageTouchscreen.Size = new Size(1012, 546);
            tabPageTouchscreen.TabIndex = 7;
            tabPageTouchscreen.Text = "Touchscreen";
            // 
            // pTouchscreenCustomImage
            // 
            pTouchscreenCustomImage.Controls.Add(lblTouchscreenCustomization);
            pTouchscreenCustomImage.Controls.Add(flpTouchscreenCustomScreenSelect);
            pTouchscreenCustomImage.Controls.Add(lblTouchscreenOptimalSize);
            pTouchscreenCustomImage.Controls.Add(pbTouchscreenImage);
            pTouchscreenCustomImage.Controls.Add(pTouchscreenImageButtons);
            pTouchscreenCustomImage.Controls.Add(lblTouchscreenRestartRequired);
            pTouchscreenCustomImage.FlowDirection = FlowDirection.TopDown;
            pTouchscreenCustomImage.Location = new Point(25, 28);
            pTouchscreenCustomImage.Margin = new Padding(0);
            pTouchscreenCustomImage.Name = "pTouchscreenCustomImage";
            pTouchscreenCustomImage.Size = new Size(400, 484);
            pTouchscreenCustomImage.TabIndex = 22;
            // 
            // lblTouchscreenCustomization
            // 
            lblTouchscreenCustomization.AutoSize = true;
            lblTouchscreenCustomization.Cursor = Cursors.Default;
            lblTouchscreenCustomization.FlatStyle = FlatStyle.Flat;
            lblTouchscreenCustomization.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTouchscreenCustomization.Location = new Point(0, 0);
            lblTouchscreenCustomization.Margin = new Padding(0, 0, 0, 18);
            lblTouchscreenCustomization.Name = "lblTouchscreenCustomization";
            lblTouchscreenCustomization.Size = new Size(95, 17);
            lblTouchscreenCustomization.TabIndex = 52;
            lblTouchscreenCustomization.Text = "Customization";
            // 
            // flpTouchscreenCustomScreenSelect
            // 
            flpTouchscreenCustomScreenSelect.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            flpTouchscreenCustomScreenSelect.Controls.Add(rbTouchscreenBackground);
            flpTouchscreenCustomScreenSelect.Controls.Add(rbTouchscreenIdleScreen);
            flpTouchscreenCustomScreenSelect.Location = new Point(0, 35);
            flpTouchscreenCustomScreenSelect.Margin = new Padding(0, 0, 0, 12);
            flpTouchscreenCustomScreenSelect.Name = "flpTouchscreenCustomScreenSelect";
            flpTouchscreenCustomScreenSelect.Size = new Size(400, 20);
            flpTouchscreenCustomScreenSelect.TabIndex = 23;
            // 
            // rbTouchscreenBackground
            // 
            rbTouchscreenBackground.BackColor = Color.White;
            rbTouchscreenBackground.BackColorNormal = Color.White;
            rbTouchscreenBackground.BorderColorDisabled = null;
            rbTouchscreenBackground.ButtonText = "Background";
            rbTouchscreenBackground.CircleBorderWidth = 2F;
            rbTouchscreenBackground.FillCircleColor = Color.Empty;
            rbTouchscreenBackground.FlatAppearance.BorderSize = 0;
            rbTouchscreenBackground.FlatAppearance.MouseDownBackColor = Color.White;
            rbTouchscreenBackground.FlatAppearance.MouseOverBackColor = Color.White;
            rbTouchscreenBackground.FlatStyle = FlatStyle.Flat;
            rbTouchscreenBackground.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            rbTouchscreenBackground.Location = new Point(0, 0);
            rbTouchscreenBackground.Margin = new Padding(0, 0, 12, 0);
            rbTouchscreenBackground.Name = "rbTouchscreenBackground";
            rbTouchscreenBackground.RadioButtonsGroup = null;
            rbTouchscreenBackground.Size = new Size(105, 20);
            rbTouchscreenBackground.TabIndex = 0;
            rbTouchscreenBackground.TextAlignment = ContentAlignment.MiddleCenter;
            rbTouchscreenBackground.Toggled = true;
            rbTouchscreenBackground.Type = FlatGUI.RadioButtonType.Circle;
            rbTouchscreenBackground.UseVisualStyleBackColor = false;
            rbTouchscreenBackground.ToggledChanged += TouchscreenSelectedImageTypeChanged;
            // 
            // rbTouchscreenIdleScreen
            // 
            rbTouchscreenIdleScreen.BackColor = Color.White;
            rbTouchscreenIdleScreen.BackColorNormal = Color.White;
            rbTouchscreenIdleScreen.BorderColorDisabled = null;
            rbTouchscreenIdleScreen.ButtonText = "Idle Screen";
            rbTouchscreenIdleScreen.CircleBorderWidth = 2F;
            rbTouchscreenIdleScreen.FillCircleColor = Color.Empty;
            rbTouchscreenIdleScreen.FlatAppearance.BorderSize = 0;
            rbTouchscreenIdleScreen.FlatStyle = FlatStyle.Flat;
            rbTouchscreenIdleScreen.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            rbTouchscreenIdleScreen.Location = new Point(117, 0);
            rbTouchscreenIdleScreen.Margin = new Padding(0, 0, 12, 0);
            rbTouchscreenIdleScreen.Name = "rbTouchscreenIdleScreen";
            rbTouchscreenIdleScreen.RadioButtonsGroup = null;
            rbTouchscreenIdleScreen.Size = new Size(93, 20);
            rbTouchscreenIdleScreen.TabIndex = 1;
            rbTouchscreenIdleScreen.TextAlignment = ContentAlignment.MiddleCenter;
            rbTouchscreenIdleScreen.TextPadding = new Padding(20, 0, 0, 0);
            rbTouchscreenIdleScreen.Type = FlatGUI.RadioButtonType.Circle;
            rbTouchscreenIdleScreen.UseVisualStyleBackColor = false;
            rbTouchscreenIdleScreen.ToggledChanged += TouchscreenSelectedImageTypeChanged;
            // 
            // lblTouchscreenOptimalSize
            // 
            lblTouchscreenOptimalSize.AutoSize = true;
            lblTouchscreenOptimalSize.Cursor = Cursors.Default;
            lblTouchscreenOptimalSize.FlatStyle = FlatStyle.Flat;
            lblTouchscreenOptimalSize.Font = new Font("Segoe UI", 9F);
            lblTouchscreenOptimalSize.ForeColor = SystemColors.ControlText;
            lblTouchscreenOptimalSize.Location = new Point(0, 67);
            lblTouchscreenOptimalSize.Margin = new Padding(0, 0, 0, 12);
            lblTouchscreenOptimalSize.Name = "lblTouchscreenOptimalSize";
            lblTouchscreenOptimalSize.Size = new Size(134, 15);
            lblTouchscreenOptimalSize.TabIndex = 21;
            lblTouchscreenOptimalSize.Text = "Optimal size is 800 x 480";
            // 
            // pbTouchscreenImage
            // 
            pbTouchscreenImage.Location = new Point(0, 94);
            pbTouchscreenImage.Margin = new Padding(0, 0, 0, 12);
            pbTouchscreenImage.Name = "pbTouchscreenImage";
            pbTouchscreenImage.Size = new Size(400, 240);
            pbTouchscreenImage.SizeMode = PictureBoxSizeMode.StretchImage;
            pbTouchscreenImage.TabIndex = 22;
            pbTouchscreenImage.TabStop = false;
            // 
            // pTouchscreenImageButtons
            // 
            pTouchscreenImageButtons.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pTouchscreenImageButtons.Controls.Add(btnTouchscreenImageReset);
            pTouchscreenImageButtons.Controls.Add(btnTouchscreenImageBrowse);
            pTouchscreenImageButtons.Location = new Point(0, 346);
            pTouchscreenImageButtons.Margin = new Padding(0, 0, 0, 5);
            pTouchscreenImageButtons.Name = "pTouchscreenImageButtons";
            pTouchscreenImageButtons.Size = new Size(400, 23);
            pTouchscreenImageButtons.TabIndex = 24;
            // 
            // btnTouchscreenImageReset
            // 
            btnTouchscreenImageReset.BackColor = Color.FromArgb(225, 225, 225);
            btnTouchscreenImageReset.BackColorNormal = Color.FromArgb(225, 225, 225);
            btnTouchscreenImageReset.BorderColorDisabled = null;
            btnTouchscreenImageReset.Borders = FlatGUI.Borders.All;
            btnTouchscreenImageReset.ButtonText = "Reset";
            btnTouchscreenImageReset.Dock = DockStyle.Right;
            btnTouchscreenImageReset.FlatAppearance.BorderSize = 0;
            btnTouchscreenImageReset.FlatAppearance.MouseDownBackColor = Color.FromArgb(225, 225, 225);
            btnTouchscreenImageReset.FlatAppearance.MouseOverBackColor = Color.FromArgb(225, 225, 225);
            btnTouchscreenImageReset.FlatStyle = FlatStyle.Flat;
            btnTouchscreenImageReset.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            btnTouchscreenImageReset.Location = new Point(293, 0);
            btnTouchscreenImageReset.Margin = new Padding(0);
            btnTouchscreenImageReset.Name = "btnTouchscreenImageReset";
            btnTouchscreenImageReset.Size = new Size(107, 23);
            btnTouchscreenImageReset.TabIndex = 17;
            btnTouchscreenImageReset.TextAlignment = ContentAlignment.MiddleCenter;
            btnTouchscreenImageReset.UseVisualStyleBackColor = false;
            btnTouchscreenImageReset.Click += btnTouchscreenImageReset_Click;
            // 
            // btnTouchscreenImageBrowse
            // 
            btnTouchscreenImageBrowse.BackColor = Color.FromArgb(225, 225, 225);
            btnTouchscreenImageBrowse.BackColorNormal = Color.FromArgb(225, 225, 225);
            btnTouchscreenImageBrowse.BorderColorDisabled = null;
            btnTouchscreenImageBrowse.Borders = FlatGUI.Borders.All;
            btnTouchscreenImageBrowse.ButtonText = "Browse";
            btnTouchscreenImageBrowse.FlatAppearance.BorderSize = 0;
            btnTouchscreenImageBrowse.FlatAppearance.MouseDownBackColor = Color.FromArgb(225, 225, 225);
            btnTouchscreenImageBrowse.FlatAppearance.MouseOverBackColor = Color.FromArgb(225, 225, 225);
            btnTouchscreenImageBrowse.FlatStyle = FlatStyle.Flat;
            btnTouchscreenImageBrowse.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            btnTouchscreenImageBrowse.Location = new Point(0, 0);
            btnTouchscreenImageBrowse.Margin = new Padding(0);
            btnTouchscreenImageBrowse.Name = "btnTouchscreenImageBrowse";
            btnTouchscreenImageBrowse.Size = new Size(107, 23);
            btnTouchscreenImageBrowse.TabIndex = 23;
            btnTouchscreenImageBrowse.TextAlignment = ContentAlignment.MiddleCenter;
            btnTouchscreenImageBrowse.UseVisualStyleBackColor = false;
            btnTouchscreenImageBrowse.Click += btnTouchscreenImageBrowse_Click;
            // 
            // lblTouchscreenRestartRequired
            // 
            lblTouchscreenRestartRequired.AutoSize = true;
            lblTouchscreenRestartRequired.BackColor = Color.Transparent;
            lblTouchscreenRestartRequired.BorderColor = Color.Black;
            lblTouchscreenRestartRequired.Borders = FlatGUI.Borders.None;
            touchscreenRestartBorderSizes.Bottom = 0;
            touchscreenRestartBorderSizes.Left = 0;
            touchscreenRestartBorderSizes.Right = 0;
            touchscreenRestartBorderSizes.Top = 0;
            lblTouchscreenRestartRequired.BorderSizes = touchscreenRestartBorderSizes;
            lblTouchscreenRestartRequired.Cursor = Cursors.Default;
            lblTouchscreenRestartRequired.FlatStyle = FlatStyle.Flat;
            lblTouchscreenRestartRequired.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTouchscreenRestartRequired.ForeColor = Color.FromArgb(255, 128, 0);
            lblTouchscreenRestartRequired.Location = new Point(0, 374);
            lblTouchscreenRestartRequired.Margin = new Padding(0);
            lblTouchscreenRestartRequired.Name = "lblTouchscreenRestartRequired";
            lblTouchscreenRestartRequired.Size = new Size(202, 13);
            lblTouchscreenRestartRequired.TabIndex = 51;
            lblTouchscreenRestartRequired.Text = "Restart the software to apply changes.";
            lblTouchscreenRestartRequired.TextAlign = ContentAlignment.MiddleLeft;
            lblTouchscreenRestartRequired.TextColorDisabled = SystemColors.ControlText;
            lblTouchscreenRestartRequired.TextColorNormal = SystemColors.ControlText;
            lblTouchscreenRestartRequired.Visible = false;
            // 
            // tabPageProcessing
            // 
            tabPageProcessing.BackColor = Color.White;
            tabPageProcessing.Controls.Add(domainUpDownMatchingQualitySitu);
            tabPageProcessing.Controls.Add(domainUpDownMatchingQualityAbutment);
            tabPageProcessing.Controls.Add(domainUpDownMatchingQualityGingiva);
            tabPageProcessing.Controls.Add(domainUpDownMatchingQualityWaxUp);
            tabPageProcessing.Controls.Add(domainUpDownMatchingQualityImpressionTray);
            tabPageProcessing.Controls.Add(domainUpDownMatchingQualityMushbite);
            tabPageProcessing.Controls.Add(domainUpDownMatchingQualityAntagonist);
            tabPageProcessing.Controls.Add(domainUpDownMatchingQualityStandard);
            tabPageProcessing.Controls.Add(checkBoxAllowCuttingOnMeasurements);
            tabPageProcessing.Controls.Add(checkBoxMatchingDuringScanning);
            tabPageProcessing.Controls.Add(checkBoxMatchLayersAtOnce);
            tabPageProcessing.Controls.Add(labelProcessingAdvanced);
            tabPageProcessing.Controls.Add(checkBoxCutoutMultiDieAdapterAutomatically);
            tabPageProcessing.Controls.Add(checkBoxUseCuttingPlane);
            tabPageProcessing.Controls.Add(labelCuttingTools);
            tabPageProcessing.Controls.Add(labelMatchingQualitySitu);
            tabPageProcessing.Controls.Add(labelMatchingQualityAbutment);
            tabPageProcessing.Controls.Add(labelMatchingQualityGingiva);
            tabPageProcessing.Controls.Add(labelMatchingQualityWaxUp);
            tabPageProcessing.Controls.Add(labelMatchingQualityImpressionTray);
            tabPageProcessing.Controls.Add(labelMatchingQualityMushbite);
            tabPageProcessing.Controls.Add(labelMatchingQualityAntagonist);
            tabPageProcessing.Controls.Add(labelMatchingQualityStandard);
            tabPageProcessing.Controls.Add(labelMatchingQuality);
            tabPageProcessing.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tabPageProcessing.Location = new Point(4, 34);
            tabPageProcessing.Margin = new Padding(8);
            tabPageProcessing.Name = "tabPageProcessing";
            tabPageProcessing.Padding = new Padding(3);
            tabPageProcessing.Size = new Size(1012, 546);
            tabPageProcessing.TabIndex = 3;
            tabPageProcessing.Text = "Processing";
            // 
            // domainUpDownMatchingQualitySitu
            // 
            domainUpDownMatchingQualitySitu.BackColor = Color.FromArgb(242, 242, 242);
            domainUpDownMatchingQualitySitu.BorderStyle = BorderStyle.None;
            domainUpDownMatchingQualitySitu.Font = new Font("Segoe UI", 10F);
            domainUpDownMatchingQualitySitu.Location = new Point(31, 464);
            domainUpDownMatchingQualitySitu.Name = "domainUpDownMatchingQualitySitu";
            domainUpDownMatchingQualitySitu.ReadOnly = true;
            domainUpDownMatchingQualitySitu.Size = new Size(130, 21);
            domainUpDownMatchingQualitySitu.TabIndex = 42;
            // 
            // domainUpDownMatchingQualityAbutment
            // 
            domainUpDownMatchingQualityAbutment.BackColor = Color.FromArgb(242, 242, 242);
            domainUpDownMatchingQualityAbutment.BorderStyle = BorderStyle.None;
            domainUpDownMatchingQualityAbutment.Font = new Font("Segoe UI", 10F);
            domainUpDownMatchingQualityAbutment.Location = new Point(31, 409);
            domainUpDownMatchingQualityAbutment.Name = "domainUpDownMatchingQualityAbutment";
            domainUpDownMatchingQualityAbutment.ReadOnly = true;
            domainUpDownMatchingQualityAbutment.Size = new Size(130, 21);
            domainUpDownMatchingQualityAbutment.TabIndex = 42;
            // 
            // domainUpDownMatchingQualityGingiva
            // 
            domainUpDownMatchingQualityGingiva.BackColor = Color.FromArgb(242, 242, 242);
            domainUpDownMatchingQualityGingiva.BorderStyle = BorderStyle.None;
            domainUpDownMatchingQualityGingiva.Font = new Font("Segoe UI", 10F);
            domainUpDownMatchingQualityGingiva.Location = new Point(31, 354);
            domainUpDownMatchingQualityGingiva.Name = "domainUpDownMatchingQualityGingiva";
            domainUpDownMatchingQualityGingiva.ReadOnly = true;
            domainUpDownMatchingQualityGingiva.Size = new Size(130, 21);
            domainUpDownMatchingQualityGingiva.TabIndex = 42;
            // 
            // domainUpDownMatchingQualityWaxUp
            // 
            domainUpDownMatchingQualityWaxUp.BackColor = Color.FromArgb(242, 242, 242);
            domainUpDownMatchingQualityWaxUp.BorderStyle = BorderStyle.None;
            domainUpDownMatchingQualityWaxUp.Font = new Font("Segoe UI", 10F);
            domainUpDownMatchingQualityWaxUp.Location = new Point(31, 299);
            domainUpDownMatchingQualityWaxUp.Name = "domainUpDownMatchingQualityWaxUp";
            domainUpDownMatchingQualityWaxUp.ReadOnly = true;
            domainUpDownMatchingQualityWaxUp.Size = new Size(130, 21);
            domainUpDownMatchingQualityWaxUp.TabIndex = 42;
            // 
            // domainUpDownMatchingQualityImpressionTray
            // 
            domainUpDownMatchingQualityImpressionTray.BackColor = Color.FromArgb(242, 242, 242);
            domainUpDownMatchingQualityImpressionTray.BorderStyle = BorderStyle.None;
            domainUpDownMatchingQualityImpressionTray.Font = new Font("Segoe UI", 10F);
            domainUpDownMatchingQualityImpressionTray.Location = new Point(31, 244);
            domainUpDownMatchingQualityImpressionTray.Name = "domainUpDownMatchingQualityImpressionTray";
            domainUpDownMatchingQualityImpressionTray.ReadOnly = true;
            domainUpDownMatchingQualityImpressionTray.Size = new Size(130, 21);
            domainUpDownMatchingQualityImpressionTray.TabIndex = 42;
            // 
            // domainUpDownMatchingQualityMushbite
            // 
            domainUpDownMatchingQualityMushbite.BackColor = Color.FromArgb(242, 242, 242);
            domainUpDownMatchingQualityMushbite.BorderStyle = BorderStyle.None;
            domainUpDownMatchingQualityMushbite.Font = new Font("Segoe UI", 10F);
            domainUpDownMatchingQualityMushbite.Location = new Point(31, 189);
            domainUpDownMatchingQualityMushbite.Name = "domainUpDownMatchingQualityMushbite";
            domainUpDownMatchingQualityMushbite.ReadOnly = true;
            domainUpDownMatchingQualityMushbite.Size = new Size(130, 21);
            domainUpDownMatchingQualityMushbite.TabIndex = 42;
            // 
            // domainUpDownMatchingQualityAntagonist
            // 
            domainUpDownMatchingQualityAntagonist.BackColor = Color.FromArgb(242, 242, 242);
            domainUpDownMatchingQualityAntagonist.BorderStyle = BorderStyle.None;
            domainUpDownMatchingQualityAntagonist.Font = new Font("Segoe UI", 10F);
            domainUpDownMatchingQualityAntagonist.Location = new Point(31, 134);
            domainUpDownMatchingQualityAntagonist.Name = "domainUpDownMatchingQualityAntagonist";
            domainUpDownMatchingQualityAntagonist.ReadOnly = true;
            domainUpDownMatchingQualityAntagonist.Size = new Size(130, 21);
            domainUpDownMatchingQualityAntagonist.TabIndex = 42;
            // 
            // domainUpDownMatchingQualityStandard
            // 
            domainUpDownMatchingQualityStandard.BackColor = Color.FromArgb(242, 242, 242);
            domainUpDownMatchingQualityStandard.BorderStyle = BorderStyle.None;
            domainUpDownMatchingQualityStandard.Font = new Font("Segoe UI", 10F);
            domainUpDownMatchingQualityStandard.ForeColor = Color.FromArgb(64, 64, 64);
            domainUpDownMatchingQualityStandard.Location = new Point(31, 79);
            domainUpDownMatchingQualityStandard.Name = "domainUpDownMatchingQualityStandard";
            domainUpDownMatchingQualityStandard.ReadOnly = true;
            domainUpDownMatchingQualityStandard.Size = new Size(130, 21);
            domainUpDownMatchingQualityStandard.TabIndex = 42;
            // 
            // checkBoxAllowCuttingOnMeasurements
            // 
            checkBoxAllowCuttingOnMeasurements.AutoSize = true;
            checkBoxAllowCuttingOnMeasurements.BackColor = Color.Transparent;
            checkBoxAllowCuttingOnMeasurements.BackColorNormal = Color.Transparent;
            checkBoxAllowCuttingOnMeasurements.BorderColorDisabled = null;
            checkBoxAllowCuttingOnMeasurements.ButtonText = "Allow cutting data from unmatched scans";
            checkBoxAllowCuttingOnMeasurements.Checked = true;
            checkBoxAllowCuttingOnMeasurements.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxAllowCuttingOnMeasurements.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxAllowCuttingOnMeasurements.FlatStyle = FlatStyle.Flat;
            checkBoxAllowCuttingOnMeasurements.Font = new Font("Segoe UI", 9F);
            checkBoxAllowCuttingOnMeasurements.ForeColor = Color.White;
            checkBoxAllowCuttingOnMeasurements.IsToggleButton = true;
            checkBoxAllowCuttingOnMeasurements.Location = new Point(503, 183);
            checkBoxAllowCuttingOnMeasurements.Margin = new Padding(0);
            checkBoxAllowCuttingOnMeasurements.Name = "checkBoxAllowCuttingOnMeasurements";
            checkBoxAllowCuttingOnMeasurements.Size = new Size(259, 19);
            checkBoxAllowCuttingOnMeasurements.TabIndex = 41;
            checkBoxAllowCuttingOnMeasurements.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxAllowCuttingOnMeasurements.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxAllowCuttingOnMeasurements.Toggled = true;
            checkBoxAllowCuttingOnMeasurements.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchingDuringScanning
            // 
            checkBoxMatchingDuringScanning.AutoSize = true;
            checkBoxMatchingDuringScanning.BackColor = Color.Transparent;
            checkBoxMatchingDuringScanning.BackColorNormal = Color.Transparent;
            checkBoxMatchingDuringScanning.BorderColorDisabled = null;
            checkBoxMatchingDuringScanning.ButtonText = "Matching during scanning if possible";
            checkBoxMatchingDuringScanning.Checked = true;
            checkBoxMatchingDuringScanning.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxMatchingDuringScanning.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxMatchingDuringScanning.FlatStyle = FlatStyle.Flat;
            checkBoxMatchingDuringScanning.Font = new Font("Segoe UI", 9F);
            checkBoxMatchingDuringScanning.ForeColor = Color.White;
            checkBoxMatchingDuringScanning.IsToggleButton = true;
            checkBoxMatchingDuringScanning.Location = new Point(503, 208);
            checkBoxMatchingDuringScanning.Margin = new Padding(0);
            checkBoxMatchingDuringScanning.Name = "checkBoxMatchingDuringScanning";
            checkBoxMatchingDuringScanning.Size = new Size(233, 19);
            checkBoxMatchingDuringScanning.TabIndex = 40;
            checkBoxMatchingDuringScanning.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxMatchingDuringScanning.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxMatchingDuringScanning.Toggled = true;
            checkBoxMatchingDuringScanning.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchLayersAtOnce
            // 
            checkBoxMatchLayersAtOnce.AutoSize = true;
            checkBoxMatchLayersAtOnce.BackColor = Color.Transparent;
            checkBoxMatchLayersAtOnce.BackColorNormal = Color.Transparent;
            checkBoxMatchLayersAtOnce.BorderColorDisabled = null;
            checkBoxMatchLayersAtOnce.ButtonText = "Allow all layers to be matched in a single step";
            checkBoxMatchLayersAtOnce.Checked = true;
            checkBoxMatchLayersAtOnce.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxMatchLayersAtOnce.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxMatchLayersAtOnce.FlatStyle = FlatStyle.Flat;
            checkBoxMatchLayersAtOnce.Font = new Font("Segoe UI", 9F);
            checkBoxMatchLayersAtOnce.ForeColor = Color.White;
            checkBoxMatchLayersAtOnce.IsToggleButton = true;
            checkBoxMatchLayersAtOnce.Location = new Point(503, 158);
            checkBoxMatchLayersAtOnce.Margin = new Padding(0);
            checkBoxMatchLayersAtOnce.Name = "checkBoxMatchLayersAtOnce";
            checkBoxMatchLayersAtOnce.Size = new Size(276, 19);
            checkBoxMatchLayersAtOnce.TabIndex = 39;
            checkBoxMatchLayersAtOnce.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxMatchLayersAtOnce.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxMatchLayersAtOnce.Toggled = true;
            checkBoxMatchLayersAtOnce.UseVisualStyleBackColor = true;
            // 
            // labelProcessingAdvanced
            // 
            labelProcessingAdvanced.AutoSize = true;
            labelProcessingAdvanced.FlatStyle = FlatStyle.Flat;
            labelProcessingAdvanced.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelProcessingAdvanced.Location = new Point(499, 129);
            labelProcessingAdvanced.MinimumSize = new Size(200, 20);
            labelProcessingAdvanced.Name = "labelProcessingAdvanced";
            labelProcessingAdvanced.Size = new Size(200, 20);
            labelProcessingAdvanced.TabIndex = 37;
            labelProcessingAdvanced.Text = "Advanced";
            // 
            // checkBoxCutoutMultiDieAdapterAutomatically
            // 
            checkBoxCutoutMultiDieAdapterAutomatically.AutoSize = true;
            checkBoxCutoutMultiDieAdapterAutomatically.BackColor = Color.Transparent;
            checkBoxCutoutMultiDieAdapterAutomatically.BackColorNormal = Color.Transparent;
            checkBoxCutoutMultiDieAdapterAutomatically.BorderColorDisabled = null;
            checkBoxCutoutMultiDieAdapterAutomatically.ButtonText = "Cut out multiCase/multiDie adapter automatically";
            checkBoxCutoutMultiDieAdapterAutomatically.Checked = true;
            checkBoxCutoutMultiDieAdapterAutomatically.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxCutoutMultiDieAdapterAutomatically.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxCutoutMultiDieAdapterAutomatically.FlatStyle = FlatStyle.Flat;
            checkBoxCutoutMultiDieAdapterAutomatically.Font = new Font("Segoe UI", 9F);
            checkBoxCutoutMultiDieAdapterAutomatically.ForeColor = Color.White;
            checkBoxCutoutMultiDieAdapterAutomatically.IsToggleButton = true;
            checkBoxCutoutMultiDieAdapterAutomatically.Location = new Point(503, 82);
            checkBoxCutoutMultiDieAdapterAutomatically.Margin = new Padding(0);
            checkBoxCutoutMultiDieAdapterAutomatically.Name = "checkBoxCutoutMultiDieAdapterAutomatically";
            checkBoxCutoutMultiDieAdapterAutomatically.Size = new Size(301, 19);
            checkBoxCutoutMultiDieAdapterAutomatically.TabIndex = 36;
            checkBoxCutoutMultiDieAdapterAutomatically.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxCutoutMultiDieAdapterAutomatically.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxCutoutMultiDieAdapterAutomatically.Toggled = true;
            checkBoxCutoutMultiDieAdapterAutomatically.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseCuttingPlane
            // 
            checkBoxUseCuttingPlane.AutoSize = true;
            checkBoxUseCuttingPlane.BackColor = Color.Transparent;
            checkBoxUseCuttingPlane.BackColorNormal = Color.Transparent;
            checkBoxUseCuttingPlane.BorderColorDisabled = null;
            checkBoxUseCuttingPlane.ButtonText = "Activate automatic cutting plane";
            checkBoxUseCuttingPlane.Checked = true;
            checkBoxUseCuttingPlane.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxUseCuttingPlane.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxUseCuttingPlane.FlatStyle = FlatStyle.Flat;
            checkBoxUseCuttingPlane.Font = new Font("Segoe UI", 9F);
            checkBoxUseCuttingPlane.ForeColor = Color.White;
            checkBoxUseCuttingPlane.IsToggleButton = true;
            checkBoxUseCuttingPlane.Location = new Point(503, 57);
            checkBoxUseCuttingPlane.Margin = new Padding(0);
            checkBoxUseCuttingPlane.Name = "checkBoxUseCuttingPlane";
            checkBoxUseCuttingPlane.Size = new Size(210, 19);
            checkBoxUseCuttingPlane.TabIndex = 35;
            checkBoxUseCuttingPlane.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxUseCuttingPlane.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxUseCuttingPlane.Toggled = true;
            checkBoxUseCuttingPlane.UseVisualStyleBackColor = true;
            // 
            // labelCuttingTools
            // 
            labelCuttingTools.AutoSize = true;
            labelCuttingTools.FlatStyle = FlatStyle.Flat;
            labelCuttingTools.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelCuttingTools.Location = new Point(500, 28);
            labelCuttingTools.MaximumSize = new Size(0, 20);
            labelCuttingTools.Name = "labelCuttingTools";
            labelCuttingTools.Size = new Size(88, 17);
            labelCuttingTools.TabIndex = 26;
            labelCuttingTools.Text = "Cutting Tools";
            // 
            // labelMatchingQualitySitu
            // 
            labelMatchingQualitySitu.AutoSize = true;
            labelMatchingQualitySitu.FlatStyle = FlatStyle.Flat;
            labelMatchingQualitySitu.Font = new Font("Segoe UI", 9F);
            labelMatchingQualitySitu.Location = new Point(26, 444);
            labelMatchingQualitySitu.MaximumSize = new Size(0, 20);
            labelMatchingQualitySitu.Name = "labelMatchingQualitySitu";
            labelMatchingQualitySitu.Size = new Size(27, 15);
            labelMatchingQualitySitu.TabIndex = 15;
            labelMatchingQualitySitu.Text = "Situ";
            // 
            // labelMatchingQualityAbutment
            // 
            labelMatchingQualityAbutment.AutoSize = true;
            labelMatchingQualityAbutment.FlatStyle = FlatStyle.Flat;
            labelMatchingQualityAbutment.Font = new Font("Segoe UI", 9F);
            labelMatchingQualityAbutment.Location = new Point(26, 389);
            labelMatchingQualityAbutment.MaximumSize = new Size(0, 20);
            labelMatchingQualityAbutment.Name = "labelMatchingQualityAbutment";
            labelMatchingQualityAbutment.Size = new Size(61, 15);
            labelMatchingQualityAbutment.TabIndex = 13;
            labelMatchingQualityAbutment.Text = "Abutment";
            // 
            // labelMatchingQualityGingiva
            // 
            labelMatchingQualityGingiva.AutoSize = true;
            labelMatchingQualityGingiva.FlatStyle = FlatStyle.Flat;
            labelMatchingQualityGingiva.Font = new Font("Segoe UI", 9F);
            labelMatchingQualityGingiva.Location = new Point(26, 334);
            labelMatchingQualityGingiva.MaximumSize = new Size(0, 20);
            labelMatchingQualityGingiva.Name = "labelMatchingQualityGingiva";
            labelMatchingQualityGingiva.Size = new Size(47, 15);
            labelMatchingQualityGingiva.TabIndex = 11;
            labelMatchingQualityGingiva.Text = "Gingiva";
            // 
            // labelMatchingQualityWaxUp
            // 
            labelMatchingQualityWaxUp.AutoSize = true;
            labelMatchingQualityWaxUp.FlatStyle = FlatStyle.Flat;
            labelMatchingQualityWaxUp.Font = new Font("Segoe UI", 9F);
            labelMatchingQualityWaxUp.Location = new Point(26, 279);
            labelMatchingQualityWaxUp.MaximumSize = new Size(0, 20);
            labelMatchingQualityWaxUp.Name = "labelMatchingQualityWaxUp";
            labelMatchingQualityWaxUp.Size = new Size(48, 15);
            labelMatchingQualityWaxUp.TabIndex = 9;
            labelMatchingQualityWaxUp.Text = "Wax Up";
            // 
            // labelMatchingQualityImpressionTray
            // 
            labelMatchingQualityImpressionTray.AutoSize = true;
            labelMatchingQualityImpressionTray.FlatStyle = FlatStyle.Flat;
            labelMatchingQualityImpressionTray.Font = new Font("Segoe UI", 9F);
            labelMatchingQualityImpressionTray.Location = new Point(26, 224);
            labelMatchingQualityImpressionTray.MaximumSize = new Size(0, 20);
            labelMatchingQualityImpressionTray.Name = "labelMatchingQualityImpressionTray";
            labelMatchingQualityImpressionTray.Size = new Size(89, 15);
            labelMatchingQualityImpressionTray.TabIndex = 7;
            labelMatchingQualityImpressionTray.Text = "Impression Tray";
            // 
            // labelMatchingQualityMushbite
            // 
            labelMatchingQualityMushbite.AutoSize = true;
            labelMatchingQualityMushbite.FlatStyle = FlatStyle.Flat;
            labelMatchingQualityMushbite.Font = new Font("Segoe UI", 9F);
            labelMatchingQualityMushbite.Location = new Point(26, 169);
            labelMatchingQualityMushbite.Name = "labelMatchingQualityMushbite";
            labelMatchingQualityMushbite.Size = new Size(57, 15);
            labelMatchingQualityMushbite.TabIndex = 3;
            labelMatchingQualityMushbite.Text = "Mushbite";
            // 
            // labelMatchingQualityAntagonist
            // 
            labelMatchingQualityAntagonist.AutoSize = true;
            labelMatchingQualityAntagonist.FlatStyle = FlatStyle.Flat;
            labelMatchingQualityAntagonist.Font = new Font("Segoe UI", 9F);
            labelMatchingQualityAntagonist.Location = new Point(26, 114);
            labelMatchingQualityAntagonist.Name = "labelMatchingQualityAntagonist";
            labelMatchingQualityAntagonist.Size = new Size(65, 15);
            labelMatchingQualityAntagonist.TabIndex = 2;
            labelMatchingQualityAntagonist.Text = "Antagonist";
            // 
            // labelMatchingQualityStandard
            // 
            labelMatchingQualityStandard.AutoSize = true;
            labelMatchingQualityStandard.FlatStyle = FlatStyle.Flat;
            labelMatchingQualityStandard.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelMatchingQualityStandard.Location = new Point(26, 59);
            labelMatchingQualityStandard.Name = "labelMatchingQualityStandard";
            labelMatchingQualityStandard.Size = new Size(54, 15);
            labelMatchingQualityStandard.TabIndex = 1;
            labelMatchingQualityStandard.Text = "Standard";
            // 
            // labelMatchingQuality
            // 
            labelMatchingQuality.AutoSize = true;
            labelMatchingQuality.FlatStyle = FlatStyle.Flat;
            labelMatchingQuality.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelMatchingQuality.Location = new Point(25, 28);
            labelMatchingQuality.Name = "labelMatchingQuality";
            labelMatchingQuality.Size = new Size(51, 17);
            labelMatchingQuality.TabIndex = 0;
            labelMatchingQuality.Text = "Quality";
            // 
            // labelAppearanceAdvanced
            // 
            labelAppearanceAdvanced.AutoSize = true;
            labelAppearanceAdvanced.FlatStyle = FlatStyle.Flat;
            labelAppearanceAdvanced.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelAppearanceAdvanced.Location = new Point(499, 182);
            labelAppearanceAdvanced.Name = "labelAppearanceAdvanced";
            labelAppearanceAdvanced.Size = new Size(68, 17);
            labelAppearanceAdvanced.TabIndex = 20;
            labelAppearanceAdvanced.Text = "Advanced";
            // 
            // labelReflectivity
            // 
            labelReflectivity.AutoSize = true;
            labelReflectivity.FlatStyle = FlatStyle.Flat;
            labelReflectivity.Font = new Font("Segoe UI", 9F);
            labelReflectivity.Location = new Point(25, 140);
            labelReflectivity.Name = "labelReflectivity";
            labelReflectivity.Size = new Size(65, 15);
            labelReflectivity.TabIndex = 14;
            labelReflectivity.Text = "Reflectivity";
            // 
            // labelReflectionBrightness
            // 
            labelReflectionBrightness.AutoSize = true;
            labelReflectionBrightness.FlatStyle = FlatStyle.Flat;
            labelReflectionBrightness.Font = new Font("Segoe UI", 9F);
            labelReflectionBrightness.Location = new Point(25, 57);
            labelReflectionBrightness.Name = "labelReflectionBrightness";
            labelReflectionBrightness.Size = new Size(118, 15);
            labelReflectionBrightness.TabIndex = 13;
            labelReflectionBrightness.Text = "Reflection Brightness";
            // 
            // labelShadowColor
            // 
            labelShadowColor.AutoSize = true;
            labelShadowColor.FlatStyle = FlatStyle.Flat;
            labelShadowColor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelShadowColor.Location = new Point(525, 135);
            labelShadowColor.Name = "labelShadowColor";
            labelShadowColor.Size = new Size(79, 15);
            labelShadowColor.TabIndex = 11;
            labelShadowColor.Text = "Shadow color";
            // 
            // labelRescanColor
            // 
            labelRescanColor.AutoSize = true;
            labelRescanColor.FlatStyle = FlatStyle.Flat;
            labelRescanColor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelRescanColor.Location = new Point(525, 110);
            labelRescanColor.Name = "labelRescanColor";
            labelRescanColor.Size = new Size(130, 15);
            labelRescanColor.TabIndex = 10;
            labelRescanColor.Text = "Rescanned object color";
            // 
            // labelMultiDieColor
            // 
            labelMultiDieColor.AutoSize = true;
            labelMultiDieColor.FlatStyle = FlatStyle.Flat;
            labelMultiDieColor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelMultiDieColor.Location = new Point(525, 85);
            labelMultiDieColor.Name = "labelMultiDieColor";
            labelMultiDieColor.Size = new Size(140, 15);
            labelMultiDieColor.TabIndex = 9;
            labelMultiDieColor.Text = "multiDie/multiCase color";
            // 
            // labelObjectColor
            // 
            labelObjectColor.AutoSize = true;
            labelObjectColor.FlatStyle = FlatStyle.Flat;
            labelObjectColor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelObjectColor.Location = new Point(525, 60);
            labelObjectColor.Name = "labelObjectColor";
            labelObjectColor.Size = new Size(72, 15);
            labelObjectColor.TabIndex = 8;
            labelObjectColor.Text = "Object color";
            // 
            // labelColors
            // 
            labelColors.AutoSize = true;
            labelColors.FlatStyle = FlatStyle.Flat;
            labelColors.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelColors.Location = new Point(499, 28);
            labelColors.Name = "labelColors";
            labelColors.Size = new Size(46, 17);
            labelColors.TabIndex = 3;
            labelColors.Text = "Colors";
            // 
            // tabControlSettings
            // 
            tabControlSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControlSettings.Controls.Add(tabPageGeneral);
            tabControlSettings.Controls.Add(tabPageAppearance);
            tabControlSettings.Controls.Add(tabPageScanning);
            tabControlSettings.Controls.Add(tabPageProcessing);
            tabControlSettings.Controls.Add(tabPageExport);
            tabControlSettings.Controls.Add(tabPageUxModule);
            tabControlSettings.Controls.Add(tabPageTouchscreen);
            tabControlSettings.Font = new Font("Segoe UI Semibold", 11F, FontStyle.Bold, GraphicsUnit.Point, 0);
            tabControlSettings.ItemSize = new Size(100, 30);
            tabControlSettings.Location = new Point(-3, 47);
            tabControlSettings.Margin = new Padding(0);
            tabControlSettings.Multiline = true;
            tabControlSettings.Name = "tabControlSettings";
            tabControlSettings.Padding = new Point(20, 0);
            tabControlSettings.SelectedIndex = 0;
            tabControlSettings.Size = new Size(1020, 584);
            tabControlSettings.TabIndex = 0;
            // 
            // tabPageGeneral
            // 
            tabPageGeneral.AccessibleRole = AccessibleRole.TitleBar;
            tabPageGeneral.BackColor = Color.White;
            tabPageGeneral.Controls.Add(checkBoxAlwaysDeletePcmFiles);
            tabPageGeneral.Controls.Add(checkBoxUseStandardMouseButtonAssignment);
            tabPageGeneral.Controls.Add(panelDentalNotation);
            tabPageGeneral.Controls.Add(panelProjectMode);
            tabPageGeneral.Controls.Add(labelAdvancedSettings);
            tabPageGeneral.Controls.Add(checkBoxEnableStandBy);
            tabPageGeneral.Controls.Add(checkBoxMoveToToothPresantionPosition);
            tabPageGeneral.Controls.Add(labelLanguage);
            tabPageGeneral.Controls.Add(comboBoxLanguage);
            tabPageGeneral.Cursor = Cursors.Arrow;
            tabPageGeneral.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tabPageGeneral.Location = new Point(4, 34);
            tabPageGeneral.Margin = new Padding(0);
            tabPageGeneral.Name = "tabPageGeneral";
            tabPageGeneral.Size = new Size(1012, 546);
            tabPageGeneral.TabIndex = 0;
            tabPageGeneral.Text = "General";
            // 
            // checkBoxAlwaysDeletePcmFiles
            // 
            checkBoxAlwaysDeletePcmFiles.AutoSize = true;
            checkBoxAlwaysDeletePcmFiles.BackColor = Color.Transparent;
            checkBoxAlwaysDeletePcmFiles.BackColorNormal = Color.Transparent;
            checkBoxAlwaysDeletePcmFiles.BorderColorDisabled = null;
            checkBoxAlwaysDeletePcmFiles.ButtonText = "Delete point clouds (PCM) using 'Finalize' button (restricts subsequent editing)";
            checkBoxAlwaysDeletePcmFiles.Checked = true;
            checkBoxAlwaysDeletePcmFiles.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxAlwaysDeletePcmFiles.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxAlwaysDeletePcmFiles.FlatStyle = FlatStyle.Flat;
            checkBoxAlwaysDeletePcmFiles.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxAlwaysDeletePcmFiles.ForeColor = Color.White;
            checkBoxAlwaysDeletePcmFiles.IsToggleButton = true;
            checkBoxAlwaysDeletePcmFiles.Location = new Point(502, 134);
            checkBoxAlwaysDeletePcmFiles.Margin = new Padding(0);
            checkBoxAlwaysDeletePcmFiles.MaximumSize = new Size(0, 40);
            checkBoxAlwaysDeletePcmFiles.MinimumSize = new Size(300, 20);
            checkBoxAlwaysDeletePcmFiles.Name = "checkBoxAlwaysDeletePcmFiles";
            checkBoxAlwaysDeletePcmFiles.Size = new Size(451, 30);
            checkBoxAlwaysDeletePcmFiles.TabIndex = 30;
            checkBoxAlwaysDeletePcmFiles.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxAlwaysDeletePcmFiles.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxAlwaysDeletePcmFiles.Toggled = true;
            checkBoxAlwaysDeletePcmFiles.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseStandardMouseButtonAssignment
            // 
            checkBoxUseStandardMouseButtonAssignment.AutoSize = true;
            checkBoxUseStandardMouseButtonAssignment.BackColor = Color.Transparent;
            checkBoxUseStandardMouseButtonAssignment.BackColorNormal = Color.Transparent;
            checkBoxUseStandardMouseButtonAssignment.BorderColorDisabled = null;
            checkBoxUseStandardMouseButtonAssignment.ButtonText = "Use standard mouse button assignment";
            checkBoxUseStandardMouseButtonAssignment.Checked = true;
            checkBoxUseStandardMouseButtonAssignment.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxUseStandardMouseButtonAssignment.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxUseStandardMouseButtonAssignment.FlatStyle = FlatStyle.Flat;
            checkBoxUseStandardMouseButtonAssignment.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxUseStandardMouseButtonAssignment.ForeColor = Color.White;
            checkBoxUseStandardMouseButtonAssignment.IsToggleButton = true;
            checkBoxUseStandardMouseButtonAssignment.Location = new Point(502, 107);
            checkBoxUseStandardMouseButtonAssignment.Margin = new Padding(0);
            checkBoxUseStandardMouseButtonAssignment.MaximumSize = new Size(0, 20);
            checkBoxUseStandardMouseButtonAssignment.MinimumSize = new Size(300, 20);
            checkBoxUseStandardMouseButtonAssignment.Name = "checkBoxUseStandardMouseButtonAssignment";
            checkBoxUseStandardMouseButtonAssignment.Size = new Size(300, 20);
            checkBoxUseStandardMouseButtonAssignment.TabIndex = 29;
            checkBoxUseStandardMouseButtonAssignment.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxUseStandardMouseButtonAssignment.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxUseStandardMouseButtonAssignment.Toggled = true;
            checkBoxUseStandardMouseButtonAssignment.UseVisualStyleBackColor = true;
            // 
            // panelDentalNotation
            // 
            panelDentalNotation.AutoSize = true;
            panelDentalNotation.Controls.Add(labelDentalNotation);
            panelDentalNotation.Controls.Add(radioButtonDentalNotationFDI);
            panelDentalNotation.Controls.Add(radioButtonDentalNotationUNS);
            panelDentalNotation.Location = new Point(23, 111);
            panelDentalNotation.Name = "panelDentalNotation";
            panelDentalNotation.Size = new Size(110, 82);
            panelDentalNotation.TabIndex = 28;
            // 
            // labelDentalNotation
            // 
            labelDentalNotation.AutoSize = true;
            labelDentalNotation.Cursor = Cursors.Default;
            labelDentalNotation.FlatStyle = FlatStyle.Flat;
            labelDentalNotation.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelDentalNotation.ImageAlign = ContentAlignment.MiddleLeft;
            labelDentalNotation.Location = new Point(2, 5);
            labelDentalNotation.Name = "labelDentalNotation";
            labelDentalNotation.Size = new Size(105, 17);
            labelDentalNotation.TabIndex = 6;
            labelDentalNotation.Text = "Dental Notation";
            // 
            // radioButtonDentalNotationFDI
            // 
            radioButtonDentalNotationFDI.AutoSize = true;
            radioButtonDentalNotationFDI.BackColor = Color.White;
            radioButtonDentalNotationFDI.BackColorNormal = Color.White;
            radioButtonDentalNotationFDI.BorderColorDisabled = null;
            radioButtonDentalNotationFDI.ButtonText = "FDI (Europe)";
            radioButtonDentalNotationFDI.CircleBorderWidth = 2F;
            radioButtonDentalNotationFDI.FillCircleColor = Color.Empty;
            radioButtonDentalNotationFDI.FlatAppearance.MouseDownBackColor = Color.White;
            radioButtonDentalNotationFDI.FlatAppearance.MouseOverBackColor = Color.White;
            radioButtonDentalNotationFDI.FlatStyle = FlatStyle.Flat;
            radioButtonDentalNotationFDI.Font = new Font("Segoe UI", 9F);
            radioButtonDentalNotationFDI.Location = new Point(6, 35);
            radioButtonDentalNotationFDI.Margin = new Padding(0);
            radioButtonDentalNotationFDI.Name = "radioButtonDentalNotationFDI";
            radioButtonDentalNotationFDI.RadioButtonsGroup = null;
            radioButtonDentalNotationFDI.Size = new Size(89, 19);
            radioButtonDentalNotationFDI.TabIndex = 16;
            radioButtonDentalNotationFDI.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonDentalNotationFDI.Toggled = true;
            radioButtonDentalNotationFDI.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonDentalNotationFDI.UseVisualStyleBackColor = true;
            // 
            // radioButtonDentalNotationUNS
            // 
            radioButtonDentalNotationUNS.AutoSize = true;
            radioButtonDentalNotationUNS.BackColor = Color.White;
            radioButtonDentalNotationUNS.BackColorNormal = Color.White;
            radioButtonDentalNotationUNS.BorderColorDisabled = null;
            radioButtonDentalNotationUNS.ButtonText = "UNS (US)";
            radioButtonDentalNotationUNS.CircleBorderWidth = 2F;
            radioButtonDentalNotationUNS.FillCircleColor = Color.Empty;
            radioButtonDentalNotationUNS.FlatStyle = FlatStyle.Flat;
            radioButtonDentalNotationUNS.Font = new Font("Segoe UI", 9F);
            radioButtonDentalNotationUNS.Location = new Point(6, 60);
            radioButtonDentalNotationUNS.Margin = new Padding(0);
            radioButtonDentalNotationUNS.Name = "radioButtonDentalNotationUNS";
            radioButtonDentalNotationUNS.RadioButtonsGroup = null;
            radioButtonDentalNotationUNS.Size = new Size(72, 19);
            radioButtonDentalNotationUNS.TabIndex = 17;
            radioButtonDentalNotationUNS.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonDentalNotationUNS.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonDentalNotationUNS.UseVisualStyleBackColor = true;
            // 
            // panelProjectMode
            // 
            panelProjectMode.AutoSize = true;
            panelProjectMode.Controls.Add(labelProjectMode);
            panelProjectMode.Controls.Add(radioButtonProjectModePatient);
            panelProjectMode.Controls.Add(radioButtonProjectModeMultiCase);
            panelProjectMode.Controls.Add(radioButtonProjectModeOrthodontics);
            panelProjectMode.Controls.Add(radioButtonProjectModeUniversal);
            panelProjectMode.Location = new Point(23, 214);
            panelProjectMode.Name = "panelProjectMode";
            panelProjectMode.Size = new Size(105, 138);
            panelProjectMode.TabIndex = 27;
            // 
            // labelProjectMode
            // 
            labelProjectMode.AutoSize = true;
            labelProjectMode.Cursor = Cursors.Default;
            labelProjectMode.FlatStyle = FlatStyle.Flat;
            labelProjectMode.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelProjectMode.Location = new Point(2, 5);
            labelProjectMode.Name = "labelProjectMode";
            labelProjectMode.Size = new Size(89, 17);
            labelProjectMode.TabIndex = 21;
            labelProjectMode.Text = "Project Mode";
            // 
            // radioButtonProjectModePatient
            // 
            radioButtonProjectModePatient.AutoSize = true;
            radioButtonProjectModePatient.BackColor = Color.White;
            radioButtonProjectModePatient.BackColorNormal = Color.White;
            radioButtonProjectModePatient.BorderColorDisabled = null;
            radioButtonProjectModePatient.ButtonText = "Patient";
            radioButtonProjectModePatient.CircleBorderWidth = 2F;
            radioButtonProjectModePatient.FillCircleColor = Color.Empty;
            radioButtonProjectModePatient.FlatAppearance.MouseDownBackColor = Color.White;
            radioButtonProjectModePatient.FlatAppearance.MouseOverBackColor = Color.White;
            radioButtonProjectModePatient.FlatStyle = FlatStyle.Flat;
            radioButtonProjectModePatient.Font = new Font("Segoe UI", 9F);
            radioButtonProjectModePatient.Location = new Point(6, 35);
            radioButtonProjectModePatient.Margin = new Padding(0);
            radioButtonProjectModePatient.Name = "radioButtonProjectModePatient";
            radioButtonProjectModePatient.RadioButtonsGroup = null;
            radioButtonProjectModePatient.Size = new Size(61, 19);
            radioButtonProjectModePatient.TabIndex = 22;
            radioButtonProjectModePatient.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonProjectModePatient.Toggled = true;
            radioButtonProjectModePatient.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonProjectModePatient.UseVisualStyleBackColor = true;
            // 
            // radioButtonProjectModeMultiCase
            // 
            radioButtonProjectModeMultiCase.AutoSize = true;
            radioButtonProjectModeMultiCase.BackColor = Color.White;
            radioButtonProjectModeMultiCase.BackColorNormal = Color.White;
            radioButtonProjectModeMultiCase.BorderColorDisabled = null;
            radioButtonProjectModeMultiCase.ButtonText = "multiCase";
            radioButtonProjectModeMultiCase.CircleBorderWidth = 2F;
            radioButtonProjectModeMultiCase.FillCircleColor = Color.Empty;
            radioButtonProjectModeMultiCase.FlatStyle = FlatStyle.Flat;
            radioButtonProjectModeMultiCase.Font = new Font("Segoe UI", 9F);
            radioButtonProjectModeMultiCase.Location = new Point(6, 85);
            radioButtonProjectModeMultiCase.Margin = new Padding(0);
            radioButtonProjectModeMultiCase.Name = "radioButtonProjectModeMultiCase";
            radioButtonProjectModeMultiCase.RadioButtonsGroup = null;
            radioButtonProjectModeMultiCase.Size = new Size(77, 19);
            radioButtonProjectModeMultiCase.TabIndex = 23;
            radioButtonProjectModeMultiCase.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonProjectModeMultiCase.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonProjectModeMultiCase.UseVisualStyleBackColor = true;
            // 
            // radioButtonProjectModeOrthodontics
            // 
            radioButtonProjectModeOrthodontics.AutoSize = true;
            radioButtonProjectModeOrthodontics.BackColor = Color.White;
            radioButtonProjectModeOrthodontics.BackColorNormal = Color.White;
            radioButtonProjectModeOrthodontics.BorderColorDisabled = null;
            radioButtonProjectModeOrthodontics.ButtonText = "Orthodontics";
            radioButtonProjectModeOrthodontics.CircleBorderWidth = 2F;
            radioButtonProjectModeOrthodontics.FillCircleColor = Color.Empty;
            radioButtonProjectModeOrthodontics.FlatStyle = FlatStyle.Flat;
            radioButtonProjectModeOrthodontics.Font = new Font("Segoe UI", 9F);
            radioButtonProjectModeOrthodontics.Location = new Point(6, 110);
            radioButtonProjectModeOrthodontics.Margin = new Padding(0);
            radioButtonProjectModeOrthodontics.Name = "radioButtonProjectModeOrthodontics";
            radioButtonProjectModeOrthodontics.RadioButtonsGroup = null;
            radioButtonProjectModeOrthodontics.Size = new Size(94, 19);
            radioButtonProjectModeOrthodontics.TabIndex = 25;
            radioButtonProjectModeOrthodontics.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonProjectModeOrthodontics.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonProjectModeOrthodontics.UseVisualStyleBackColor = true;
            // 
            // radioButtonProjectModeUniversal
            // 
            radioButtonProjectModeUniversal.AutoSize = true;
            radioButtonProjectModeUniversal.BackColor = Color.White;
            radioButtonProjectModeUniversal.BackColorNormal = Color.White;
            radioButtonProjectModeUniversal.BorderColorDisabled = null;
            radioButtonProjectModeUniversal.ButtonText = "Universal";
            radioButtonProjectModeUniversal.CircleBorderWidth = 2F;
            radioButtonProjectModeUniversal.FillCircleColor = Color.Empty;
            radioButtonProjectModeUniversal.FlatStyle = FlatStyle.Flat;
            radioButtonProjectModeUniversal.Font = new Font("Segoe UI", 9F);
            radioButtonProjectModeUniversal.Location = new Point(6, 60);
            radioButtonProjectModeUniversal.Margin = new Padding(0);
            radioButtonProjectModeUniversal.Name = "radioButtonProjectModeUniversal";
            radioButtonProjectModeUniversal.RadioButtonsGroup = null;
            radioButtonProjectModeUniversal.Size = new Size(72, 19);
            radioButtonProjectModeUniversal.TabIndex = 24;
            radioButtonProjectModeUniversal.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonProjectModeUniversal.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonProjectModeUniversal.UseVisualStyleBackColor = true;
            // 
            // labelAdvancedSettings
            // 
            labelAdvancedSettings.AutoSize = true;
            labelAdvancedSettings.Cursor = Cursors.Default;
            labelAdvancedSettings.FlatStyle = FlatStyle.Flat;
            labelAdvancedSettings.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelAdvancedSettings.Location = new Point(499, 28);
            labelAdvancedSettings.MinimumSize = new Size(200, 0);
            labelAdvancedSettings.Name = "labelAdvancedSettings";
            labelAdvancedSettings.Size = new Size(200, 17);
            labelAdvancedSettings.TabIndex = 12;
            labelAdvancedSettings.Text = "Advanced";
            labelAdvancedSettings.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // checkBoxEnableStandBy
            // 
            checkBoxEnableStandBy.AutoSize = true;
            checkBoxEnableStandBy.BackColor = Color.Transparent;
            checkBoxEnableStandBy.BackColorNormal = Color.Transparent;
            checkBoxEnableStandBy.BorderColorDisabled = null;
            checkBoxEnableStandBy.ButtonText = "Enable StandBy mode";
            checkBoxEnableStandBy.Checked = true;
            checkBoxEnableStandBy.Cursor = Cursors.Arrow;
            checkBoxEnableStandBy.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxEnableStandBy.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxEnableStandBy.FlatStyle = FlatStyle.Flat;
            checkBoxEnableStandBy.Font = new Font("Segoe UI", 9F);
            checkBoxEnableStandBy.ForeColor = Color.White;
            checkBoxEnableStandBy.IsToggleButton = true;
            checkBoxEnableStandBy.Location = new Point(502, 57);
            checkBoxEnableStandBy.Margin = new Padding(0);
            checkBoxEnableStandBy.MinimumSize = new Size(300, 20);
            checkBoxEnableStandBy.Name = "checkBoxEnableStandBy";
            checkBoxEnableStandBy.Size = new Size(300, 20);
            checkBoxEnableStandBy.TabIndex = 10;
            checkBoxEnableStandBy.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxEnableStandBy.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxEnableStandBy.Toggled = true;
            checkBoxEnableStandBy.UseVisualStyleBackColor = true;
            // 
            // checkBoxMoveToToothPresantionPosition
            // 
            checkBoxMoveToToothPresantionPosition.AutoSize = true;
            checkBoxMoveToToothPresantionPosition.BackColor = Color.Transparent;
            checkBoxMoveToToothPresantionPosition.BackColorNormal = Color.Transparent;
            checkBoxMoveToToothPresantionPosition.BorderColorDisabled = null;
            checkBoxMoveToToothPresantionPosition.ButtonText = "Move to tooth presentation position";
            checkBoxMoveToToothPresantionPosition.Checked = true;
            checkBoxMoveToToothPresantionPosition.Cursor = Cursors.Arrow;
            checkBoxMoveToToothPresantionPosition.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxMoveToToothPresantionPosition.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxMoveToToothPresantionPosition.FlatStyle = FlatStyle.Flat;
            checkBoxMoveToToothPresantionPosition.Font = new Font("Segoe UI", 9F);
            checkBoxMoveToToothPresantionPosition.ForeColor = Color.White;
            checkBoxMoveToToothPresantionPosition.IsToggleButton = true;
            checkBoxMoveToToothPresantionPosition.Location = new Point(502, 82);
            checkBoxMoveToToothPresantionPosition.Margin = new Padding(0);
            checkBoxMoveToToothPresantionPosition.MinimumSize = new Size(300, 20);
            checkBoxMoveToToothPresantionPosition.Name = "checkBoxMoveToToothPresantionPosition";
            checkBoxMoveToToothPresantionPosition.Size = new Size(300, 20);
            checkBoxMoveToToothPresantionPosition.TabIndex = 11;
            checkBoxMoveToToothPresantionPosition.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxMoveToToothPresantionPosition.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxMoveToToothPresantionPosition.Toggled = true;
            checkBoxMoveToToothPresantionPosition.UseVisualStyleBackColor = true;
            // 
            // labelLanguage
            // 
            labelLanguage.AutoSize = true;
            labelLanguage.Cursor = Cursors.Default;
            labelLanguage.FlatStyle = FlatStyle.Flat;
            labelLanguage.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelLanguage.Location = new Point(25, 28);
            labelLanguage.Name = "labelLanguage";
            labelLanguage.Size = new Size(67, 17);
            labelLanguage.TabIndex = 9;
            labelLanguage.Text = "Language";
            // 
            // comboBoxLanguage
            // 
            comboBoxLanguage.AllowDrop = true;
            comboBoxLanguage.BackColor = Color.FromArgb(242, 242, 242);
            comboBoxLanguage.BackColorNormal = Color.White;
            comboBoxLanguage.BorderColorDisabled = null;
            comboBoxLanguage.BoxStyle = FlatGUI.FlatComboBox.ComboBoxStyle.DefaultStyle;
            comboBoxLanguage.ButtonText = "";
            comboBoxLanguage.Cursor = Cursors.Arrow;
            comboBoxLanguage.FlatStyle = FlatStyle.Flat;
            comboBoxLanguage.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxLanguage.Location = new Point(28, 59);
            comboBoxLanguage.Margin = new Padding(0);
            comboBoxLanguage.MinimumSize = new Size(150, 0);
            comboBoxLanguage.Name = "comboBoxLanguage";
            comboBoxLanguage.Size = new Size(150, 23);
            comboBoxLanguage.TabIndex = 8;
            comboBoxLanguage.TextAlignment = ContentAlignment.MiddleCenter;
            comboBoxLanguage.UseVisualStyleBackColor = false;
            // 
            // tabPageAppearance
            // 
            tabPageAppearance.BackColor = Color.White;
            tabPageAppearance.Controls.Add(panelThemes);
            tabPageAppearance.Controls.Add(labelRestartToActivateTheme);
            tabPageAppearance.Controls.Add(flowLayoutPanelApperanceAdvanced);
            tabPageAppearance.Controls.Add(labelRendering);
            tabPageAppearance.Controls.Add(labelReflectivityValue);
            tabPageAppearance.Controls.Add(labelReflectionBrightnessValue);
            tabPageAppearance.Controls.Add(buttonShadowColor);
            tabPageAppearance.Controls.Add(buttonRescanObjectColor);
            tabPageAppearance.Controls.Add(buttonMultiDieColor);
            tabPageAppearance.Controls.Add(buttonObjectColor);
            tabPageAppearance.Controls.Add(labelAppearanceAdvanced);
            tabPageAppearance.Controls.Add(labelReflectivity);
            tabPageAppearance.Controls.Add(labelReflectionBrightness);
            tabPageAppearance.Controls.Add(labelShadowColor);
            tabPageAppearance.Controls.Add(labelRescanColor);
            tabPageAppearance.Controls.Add(labelMultiDieColor);
            tabPageAppearance.Controls.Add(labelObjectColor);
            tabPageAppearance.Controls.Add(labelColors);
            tabPageAppearance.Controls.Add(trackBarReflectivity);
            tabPageAppearance.Controls.Add(trackBarReflectionBrightness);
            tabPageAppearance.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tabPageAppearance.Location = new Point(4, 34);
            tabPageAppearance.Name = "tabPageAppearance";
            tabPageAppearance.Padding = new Padding(3);
            tabPageAppearance.Size = new Size(1012, 546);
            tabPageAppearance.TabIndex = 1;
            tabPageAppearance.Text = "Appearance";
            // 
            // panelThemes
            // 
            panelThemes.AutoSize = true;
            panelThemes.Controls.Add(radioButtonDefaultTheme);
            panelThemes.Controls.Add(labelThemes);
            panelThemes.Controls.Add(comboBoxThemes);
            panelThemes.Controls.Add(radioButtonDarkTheme);
            panelThemes.Location = new Point(28, 246);
            panelThemes.Name = "panelThemes";
            panelThemes.Size = new Size(343, 85);
            panelThemes.TabIndex = 51;
            // 
            // radioButtonDefaultTheme
            // 
            radioButtonDefaultTheme.AutoSize = true;
            radioButtonDefaultTheme.BackColor = Color.White;
            radioButtonDefaultTheme.BackColorNormal = Color.White;
            radioButtonDefaultTheme.BorderColorDisabled = null;
            radioButtonDefaultTheme.ButtonText = "Bright";
            radioButtonDefaultTheme.CircleBorderWidth = 2F;
            radioButtonDefaultTheme.FillCircleColor = Color.Empty;
            radioButtonDefaultTheme.FlatStyle = FlatStyle.Flat;
            radioButtonDefaultTheme.Font = new Font("Segoe UI", 9F);
            radioButtonDefaultTheme.Location = new Point(6, 35);
            radioButtonDefaultTheme.Margin = new Padding(0);
            radioButtonDefaultTheme.Name = "radioButtonDefaultTheme";
            radioButtonDefaultTheme.RadioButtonsGroup = null;
            radioButtonDefaultTheme.Size = new Size(97, 19);
            radioButtonDefaultTheme.TabIndex = 11;
            radioButtonDefaultTheme.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonDefaultTheme.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonDefaultTheme.UseVisualStyleBackColor = true;
            // 
            // labelThemes
            // 
            labelThemes.AutoSize = true;
            labelThemes.BorderColor = Color.Black;
            labelThemes.Borders = FlatGUI.Borders.None;
            themesBorderSizes.Bottom = 0;
            themesBorderSizes.Left = 0;
            themesBorderSizes.Right = 0;
            themesBorderSizes.Top = 0;
            labelThemes.BorderSizes = themesBorderSizes;
            labelThemes.Cursor = Cursors.Default;
            labelThemes.FlatStyle = FlatStyle.Flat;
            labelThemes.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelThemes.Location = new Point(2, 5);
            labelThemes.Margin = new Padding(0);
            labelThemes.Name = "labelThemes";
            labelThemes.Size = new Size(55, 17);
            labelThemes.TabIndex = 49;
            labelThemes.Text = "Themes";
            labelThemes.TextColorDisabled = SystemColors.ControlText;
            labelThemes.TextColorNormal = SystemColors.ControlText;
            // 
            // comboBoxThemes
            // 
            comboBoxThemes.AllowDrop = true;
            comboBoxThemes.BackColor = Color.FromArgb(242, 242, 242);
            comboBoxThemes.BackColorNormal = Color.White;
            comboBoxThemes.BorderColorDisabled = null;
            comboBoxThemes.BoxStyle = FlatGUI.FlatComboBox.ComboBoxStyle.DefaultStyle;
            comboBoxThemes.ButtonText = "";
            comboBoxThemes.Cursor = Cursors.Arrow;
            comboBoxThemes.FlatStyle = FlatStyle.Flat;
            comboBoxThemes.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxThemes.Location = new Point(63, 5);
            comboBoxThemes.Margin = new Padding(0);
            comboBoxThemes.MinimumSize = new Size(150, 0);
            comboBoxThemes.Name = "comboBoxThemes";
            comboBoxThemes.Size = new Size(150, 23);
            comboBoxThemes.TabIndex = 48;
            comboBoxThemes.TextAlignment = ContentAlignment.MiddleCenter;
            comboBoxThemes.UseVisualStyleBackColor = false;
            comboBoxThemes.Visible = false;
            // 
            // radioButtonDarkTheme
            // 
            radioButtonDarkTheme.AutoSize = true;
            radioButtonDarkTheme.BackColor = Color.White;
            radioButtonDarkTheme.BackColorNormal = Color.White;
            radioButtonDarkTheme.BorderColorDisabled = null;
            radioButtonDarkTheme.ButtonText = "Dark";
            radioButtonDarkTheme.CircleBorderWidth = 2F;
            radioButtonDarkTheme.FillCircleColor = Color.Empty;
            radioButtonDarkTheme.FlatStyle = FlatStyle.Flat;
            radioButtonDarkTheme.Font = new Font("Segoe UI", 9F);
            radioButtonDarkTheme.Location = new Point(6, 60);
            radioButtonDarkTheme.Margin = new Padding(0);
            radioButtonDarkTheme.Name = "radioButtonDarkTheme";
            radioButtonDarkTheme.RadioButtonsGroup = null;
            radioButtonDarkTheme.Size = new Size(53, 19);
            radioButtonDarkTheme.TabIndex = 12;
            radioButtonDarkTheme.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonDarkTheme.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonDarkTheme.UseVisualStyleBackColor = true;
            // 
            // labelRestartToActivateTheme
            // 
            labelRestartToActivateTheme.AutoSize = true;
            labelRestartToActivateTheme.BackColor = Color.Transparent;
            labelRestartToActivateTheme.BorderColor = Color.Black;
            labelRestartToActivateTheme.Borders = FlatGUI.Borders.None;
            restartThemeBorderSizes.Bottom = 0;
            restartThemeBorderSizes.Left = 0;
            restartThemeBorderSizes.Right = 0;
            restartThemeBorderSizes.Top = 0;
            labelRestartToActivateTheme.BorderSizes = restartThemeBorderSizes;
            labelRestartToActivateTheme.Cursor = Cursors.Default;
            labelRestartToActivateTheme.FlatStyle = FlatStyle.Flat;
            labelRestartToActivateTheme.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelRestartToActivateTheme.ForeColor = Color.FromArgb(255, 128, 0);
            labelRestartToActivateTheme.Location = new Point(25, 334);
            labelRestartToActivateTheme.Margin = new Padding(0);
            labelRestartToActivateTheme.Name = "labelRestartToActivateTheme";
            labelRestartToActivateTheme.Size = new Size(202, 13);
            labelRestartToActivateTheme.TabIndex = 50;
            labelRestartToActivateTheme.Text = "Restart the software to apply changes.";
            labelRestartToActivateTheme.TextAlign = ContentAlignment.MiddleLeft;
            labelRestartToActivateTheme.TextColorDisabled = SystemColors.ControlText;
            labelRestartToActivateTheme.TextColorNormal = SystemColors.ControlText;
            labelRestartToActivateTheme.Visible = false;
            // 
            // flowLayoutPanelApperanceAdvanced
            // 
            flowLayoutPanelApperanceAdvanced.Controls.Add(checkBoxDisplayPointcloudWhileMoving);
            flowLayoutPanelApperanceAdvanced.Controls.Add(checkBoxShowMeasurementInHighResolution);
            flowLayoutPanelApperanceAdvanced.Controls.Add(checkBoxShowShadowInRescanMode);
            flowLayoutPanelApperanceAdvanced.Controls.Add(checkBoxShowToothNumber);
            flowLayoutPanelApperanceAdvanced.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanelApperanceAdvanced.Location = new Point(502, 209);
            flowLayoutPanelApperanceAdvanced.Name = "flowLayoutPanelApperanceAdvanced";
            flowLayoutPanelApperanceAdvanced.Size = new Size(474, 146);
            flowLayoutPanelApperanceAdvanced.TabIndex = 47;
            // 
            // checkBoxDisplayPointcloudWhileMoving
            // 
            checkBoxDisplayPointcloudWhileMoving.AutoSize = true;
            checkBoxDisplayPointcloudWhileMoving.BackColor = Color.Transparent;
            checkBoxDisplayPointcloudWhileMoving.BackColorNormal = Color.Transparent;
            checkBoxDisplayPointcloudWhileMoving.BorderColorDisabled = null;
            checkBoxDisplayPointcloudWhileMoving.ButtonText = "Display point cloud while moving objects";
            checkBoxDisplayPointcloudWhileMoving.FlatStyle = FlatStyle.Flat;
            checkBoxDisplayPointcloudWhileMoving.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxDisplayPointcloudWhileMoving.ForeColor = Color.White;
            checkBoxDisplayPointcloudWhileMoving.IsToggleButton = true;
            checkBoxDisplayPointcloudWhileMoving.Location = new Point(0, 0);
            checkBoxDisplayPointcloudWhileMoving.Margin = new Padding(0, 0, 0, 8);
            checkBoxDisplayPointcloudWhileMoving.MaximumSize = new Size(0, 20);
            checkBoxDisplayPointcloudWhileMoving.MinimumSize = new Size(0, 19);
            checkBoxDisplayPointcloudWhileMoving.Name = "checkBoxDisplayPointcloudWhileMoving";
            checkBoxDisplayPointcloudWhileMoving.Size = new Size(255, 19);
            checkBoxDisplayPointcloudWhileMoving.TabIndex = 17;
            checkBoxDisplayPointcloudWhileMoving.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxDisplayPointcloudWhileMoving.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxDisplayPointcloudWhileMoving.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowMeasurementInHighResolution
            // 
            checkBoxShowMeasurementInHighResolution.AutoSize = true;
            checkBoxShowMeasurementInHighResolution.BackColor = Color.Transparent;
            checkBoxShowMeasurementInHighResolution.BackColorNormal = Color.Transparent;
            checkBoxShowMeasurementInHighResolution.BorderColorDisabled = null;
            checkBoxShowMeasurementInHighResolution.ButtonText = "Show measurements at the highest resolution";
            checkBoxShowMeasurementInHighResolution.Checked = true;
            checkBoxShowMeasurementInHighResolution.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxShowMeasurementInHighResolution.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxShowMeasurementInHighResolution.FlatStyle = FlatStyle.Flat;
            checkBoxShowMeasurementInHighResolution.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxShowMeasurementInHighResolution.ForeColor = Color.White;
            checkBoxShowMeasurementInHighResolution.IsToggleButton = true;
            checkBoxShowMeasurementInHighResolution.Location = new Point(0, 27);
            checkBoxShowMeasurementInHighResolution.Margin = new Padding(0, 0, 0, 8);
            checkBoxShowMeasurementInHighResolution.MaximumSize = new Size(0, 20);
            checkBoxShowMeasurementInHighResolution.MinimumSize = new Size(0, 19);
            checkBoxShowMeasurementInHighResolution.Name = "checkBoxShowMeasurementInHighResolution";
            checkBoxShowMeasurementInHighResolution.Size = new Size(278, 19);
            checkBoxShowMeasurementInHighResolution.TabIndex = 18;
            checkBoxShowMeasurementInHighResolution.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxShowMeasurementInHighResolution.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxShowMeasurementInHighResolution.Toggled = true;
            checkBoxShowMeasurementInHighResolution.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowShadowInRescanMode
            // 
            checkBoxShowShadowInRescanMode.AutoSize = true;
            checkBoxShowShadowInRescanMode.BackColor = Color.Transparent;
            checkBoxShowShadowInRescanMode.BackColorNormal = Color.Transparent;
            checkBoxShowShadowInRescanMode.BorderColorDisabled = null;
            checkBoxShowShadowInRescanMode.ButtonText = "Show shadow in rescan mode";
            checkBoxShowShadowInRescanMode.Checked = true;
            checkBoxShowShadowInRescanMode.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxShowShadowInRescanMode.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxShowShadowInRescanMode.FlatStyle = FlatStyle.Flat;
            checkBoxShowShadowInRescanMode.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxShowShadowInRescanMode.ForeColor = Color.White;
            checkBoxShowShadowInRescanMode.IsToggleButton = true;
            checkBoxShowShadowInRescanMode.Location = new Point(0, 54);
            checkBoxShowShadowInRescanMode.Margin = new Padding(0, 0, 0, 8);
            checkBoxShowShadowInRescanMode.MaximumSize = new Size(0, 20);
            checkBoxShowShadowInRescanMode.MinimumSize = new Size(0, 19);
            checkBoxShowShadowInRescanMode.Name = "checkBoxShowShadowInRescanMode";
            checkBoxShowShadowInRescanMode.Size = new Size(194, 19);
            checkBoxShowShadowInRescanMode.TabIndex = 19;
            checkBoxShowShadowInRescanMode.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxShowShadowInRescanMode.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxShowShadowInRescanMode.Toggled = true;
            checkBoxShowShadowInRescanMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowToothNumber
            // 
            checkBoxShowToothNumber.AutoSize = true;
            checkBoxShowToothNumber.BackColor = Color.Transparent;
            checkBoxShowToothNumber.BackColorNormal = Color.Transparent;
            checkBoxShowToothNumber.BorderColorDisabled = null;
            checkBoxShowToothNumber.ButtonText = "Show tooth number";
            checkBoxShowToothNumber.FlatStyle = FlatStyle.Flat;
            checkBoxShowToothNumber.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxShowToothNumber.ForeColor = Color.White;
            checkBoxShowToothNumber.IsToggleButton = true;
            checkBoxShowToothNumber.Location = new Point(0, 81);
            checkBoxShowToothNumber.Margin = new Padding(0, 0, 0, 8);
            checkBoxShowToothNumber.MaximumSize = new Size(0, 20);
            checkBoxShowToothNumber.MinimumSize = new Size(0, 19);
            checkBoxShowToothNumber.Name = "checkBoxShowToothNumber";
            checkBoxShowToothNumber.Size = new Size(143, 19);
            checkBoxShowToothNumber.TabIndex = 2;
            checkBoxShowToothNumber.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxShowToothNumber.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxShowToothNumber.UseVisualStyleBackColor = true;
            // 
            // labelRendering
            // 
            labelRendering.AutoSize = true;
            labelRendering.FlatStyle = FlatStyle.Flat;
            labelRendering.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelRendering.Location = new Point(25, 28);
            labelRendering.Name = "labelRendering";
            labelRendering.Size = new Size(70, 17);
            labelRendering.TabIndex = 45;
            labelRendering.Text = "Rendering";
            // 
            // labelReflectivityValue
            // 
            labelReflectivityValue.AutoSize = true;
            labelReflectivityValue.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelReflectivityValue.Location = new Point(227, 165);
            labelReflectivityValue.MinimumSize = new Size(0, 20);
            labelReflectivityValue.Name = "labelReflectivityValue";
            labelReflectivityValue.Size = new Size(21, 20);
            labelReflectivityValue.TabIndex = 40;
            labelReflectivityValue.Text = "80";
            // 
            // labelReflectionBrightnessValue
            // 
            labelReflectionBrightnessValue.AutoSize = true;
            labelReflectionBrightnessValue.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelReflectionBrightnessValue.Location = new Point(227, 83);
            labelReflectionBrightnessValue.MinimumSize = new Size(0, 20);
            labelReflectionBrightnessValue.Name = "labelReflectionBrightnessValue";
            labelReflectionBrightnessValue.Size = new Size(21, 20);
            labelReflectionBrightnessValue.TabIndex = 39;
            labelReflectionBrightnessValue.Text = "60";
            // 
            // buttonShadowColor
            // 
            buttonShadowColor.BackColor = Color.FromArgb(0, 0, 112);
            buttonShadowColor.FlatStyle = FlatStyle.Flat;
            buttonShadowColor.Location = new Point(502, 134);
            buttonShadowColor.Name = "buttonShadowColor";
            buttonShadowColor.Size = new Size(18, 18);
            buttonShadowColor.TabIndex = 37;
            buttonShadowColor.UseVisualStyleBackColor = false;
            buttonShadowColor.Click += anyColorPickingButton_Clicked;
            // 
            // buttonRescanObjectColor
            // 
            buttonRescanObjectColor.BackColor = Color.Silver;
            buttonRescanObjectColor.FlatStyle = FlatStyle.Flat;
            buttonRescanObjectColor.Location = new Point(502, 109);
            buttonRescanObjectColor.Name = "buttonRescanObjectColor";
            buttonRescanObjectColor.Size = new Size(18, 18);
            buttonRescanObjectColor.TabIndex = 36;
            buttonRescanObjectColor.UseVisualStyleBackColor = false;
            buttonRescanObjectColor.Click += anyColorPickingButton_Clicked;
            // 
            // buttonMultiDieColor
            // 
            buttonMultiDieColor.BackColor = Color.FromArgb(205, 170, 125);
            buttonMultiDieColor.FlatStyle = FlatStyle.Flat;
            buttonMultiDieColor.Location = new Point(502, 84);
            buttonMultiDieColor.Name = "buttonMultiDieColor";
            buttonMultiDieColor.Size = new Size(18, 18);
            buttonMultiDieColor.TabIndex = 35;
            buttonMultiDieColor.UseVisualStyleBackColor = false;
            buttonMultiDieColor.Click += anyColorPickingButton_Clicked;
            // 
            // buttonObjectColor
            // 
            buttonObjectColor.BackColor = Color.FromArgb(251, 188, 95);
            buttonObjectColor.FlatStyle = FlatStyle.Flat;
            buttonObjectColor.Location = new Point(502, 59);
            buttonObjectColor.Name = "buttonObjectColor";
            buttonObjectColor.Size = new Size(18, 18);
            buttonObjectColor.TabIndex = 34;
            buttonObjectColor.UseVisualStyleBackColor = false;
            buttonObjectColor.Click += anyColorPickingButton_Clicked;
            // 
            // trackBarReflectivity
            // 
            trackBarReflectivity.BarColor = Color.LightGray;
            trackBarReflectivity.HandleColor = Color.Orange;
            trackBarReflectivity.HandleColorMouseOver = Color.LightPink;
            trackBarReflectivity.HandleSize = 12F;
            trackBarReflectivity.LargeChange = 1;
            trackBarReflectivity.Location = new Point(21, 166);
            trackBarReflectivity.Maximum = 100;
            trackBarReflectivity.MaximumSize = new Size(200, 45);
            trackBarReflectivity.Name = "trackBarReflectivity";
            trackBarReflectivity.Size = new Size(200, 45);
            trackBarReflectivity.TabIndex = 32;
            trackBarReflectivity.ValueChanged += trackBarReflectivity_ValueChanged;
            // 
            // trackBarReflectionBrightness
            // 
            trackBarReflectionBrightness.BarColor = Color.LightGray;
            trackBarReflectionBrightness.HandleColor = Color.Orange;
            trackBarReflectionBrightness.HandleColorMouseOver = Color.LightPink;
            trackBarReflectionBrightness.HandleSize = 12F;
            trackBarReflectionBrightness.LargeChange = 1;
            trackBarReflectionBrightness.Location = new Point(21, 83);
            trackBarReflectionBrightness.Maximum = 100;
            trackBarReflectionBrightness.MaximumSize = new Size(200, 45);
            trackBarReflectionBrightness.Name = "trackBarReflectionBrightness";
            trackBarReflectionBrightness.Size = new Size(200, 45);
            trackBarReflectionBrightness.TabIndex = 31;
            trackBarReflectionBrightness.ValueChanged += trackBarReflectionBrightness_ValueChanged;
            // 
            // tabPageScanning
            // 
            tabPageScanning.BackColor = Color.White;
            tabPageScanning.Controls.Add(panelPresentationMode);
            tabPageScanning.Controls.Add(panelTextureMode);
            tabPageScanning.Controls.Add(panelPlasterAppearance);
            tabPageScanning.Controls.Add(checkBoxTextureScanWithPencilMarks);
            tabPageScanning.Controls.Add(flowLayoutPanelScanningRight);
            tabPageScanning.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tabPageScanning.Location = new Point(4, 34);
            tabPageScanning.Margin = new Padding(0);
            tabPageScanning.Name = "tabPageScanning";
            tabPageScanning.Padding = new Padding(3);
            tabPageScanning.Size = new Size(1012, 546);
            tabPageScanning.TabIndex = 2;
            tabPageScanning.Text = "Scanning";
            // 
            // panelPresentationMode
            // 
            panelPresentationMode.AutoSize = true;
            panelPresentationMode.Controls.Add(radioButtonPresentationModeMultiDiePlus);
            panelPresentationMode.Controls.Add(labelPresentationMode);
            panelPresentationMode.Controls.Add(radioButtonPresentationModeSingleTooth);
            panelPresentationMode.Controls.Add(radioButtonPresentationModeSecondDie);
            panelPresentationMode.Controls.Add(radioButtonPresentationModeMultiDie);
            panelPresentationMode.Location = new Point(23, 24);
            panelPresentationMode.Name = "panelPresentationMode";
            panelPresentationMode.Size = new Size(135, 135);
            panelPresentationMode.TabIndex = 27;
            // 
            // radioButtonPresentationModeMultiDiePlus
            // 
            radioButtonPresentationModeMultiDiePlus.AutoSize = true;
            radioButtonPresentationModeMultiDiePlus.BackColor = Color.White;
            radioButtonPresentationModeMultiDiePlus.BackColorNormal = Color.White;
            radioButtonPresentationModeMultiDiePlus.BorderColorDisabled = null;
            radioButtonPresentationModeMultiDiePlus.ButtonText = "multiDie+";
            radioButtonPresentationModeMultiDiePlus.CircleBorderWidth = 2F;
            radioButtonPresentationModeMultiDiePlus.FillCircleColor = Color.Empty;
            radioButtonPresentationModeMultiDiePlus.FlatStyle = FlatStyle.Flat;
            radioButtonPresentationModeMultiDiePlus.Font = new Font("Segoe UI", 9F);
            radioButtonPresentationModeMultiDiePlus.Location = new Point(6, 110);
            radioButtonPresentationModeMultiDiePlus.Margin = new Padding(0);
            radioButtonPresentationModeMultiDiePlus.Name = "radioButtonPresentationModeMultiDiePlus";
            radioButtonPresentationModeMultiDiePlus.RadioButtonsGroup = null;
            radioButtonPresentationModeMultiDiePlus.Size = new Size(79, 19);
            radioButtonPresentationModeMultiDiePlus.TabIndex = 21;
            radioButtonPresentationModeMultiDiePlus.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonPresentationModeMultiDiePlus.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonPresentationModeMultiDiePlus.UseVisualStyleBackColor = true;
            // 
            // labelPresentationMode
            // 
            labelPresentationMode.AutoSize = true;
            labelPresentationMode.Cursor = Cursors.Default;
            labelPresentationMode.FlatStyle = FlatStyle.Flat;
            labelPresentationMode.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelPresentationMode.Location = new Point(2, 5);
            labelPresentationMode.Margin = new Padding(3);
            labelPresentationMode.Name = "labelPresentationMode";
            labelPresentationMode.Size = new Size(124, 17);
            labelPresentationMode.TabIndex = 5;
            labelPresentationMode.Text = "Presentation Mode";
            // 
            // radioButtonPresentationModeSingleTooth
            // 
            radioButtonPresentationModeSingleTooth.AutoSize = true;
            radioButtonPresentationModeSingleTooth.BackColor = Color.White;
            radioButtonPresentationModeSingleTooth.BackColorNormal = Color.White;
            radioButtonPresentationModeSingleTooth.BorderColorDisabled = null;
            radioButtonPresentationModeSingleTooth.ButtonText = "Single Tooth";
            radioButtonPresentationModeSingleTooth.CircleBorderWidth = 2F;
            radioButtonPresentationModeSingleTooth.FillCircleColor = Color.Empty;
            radioButtonPresentationModeSingleTooth.FlatStyle = FlatStyle.Flat;
            radioButtonPresentationModeSingleTooth.Font = new Font("Segoe UI", 9F);
            radioButtonPresentationModeSingleTooth.Location = new Point(6, 35);
            radioButtonPresentationModeSingleTooth.Margin = new Padding(0);
            radioButtonPresentationModeSingleTooth.Name = "radioButtonPresentationModeSingleTooth";
            radioButtonPresentationModeSingleTooth.RadioButtonsGroup = null;
            radioButtonPresentationModeSingleTooth.Size = new Size(89, 19);
            radioButtonPresentationModeSingleTooth.TabIndex = 18;
            radioButtonPresentationModeSingleTooth.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonPresentationModeSingleTooth.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonPresentationModeSingleTooth.UseVisualStyleBackColor = true;
            // 
            // radioButtonPresentationModeSecondDie
            // 
            radioButtonPresentationModeSecondDie.AutoSize = true;
            radioButtonPresentationModeSecondDie.BackColor = Color.White;
            radioButtonPresentationModeSecondDie.BackColorNormal = Color.White;
            radioButtonPresentationModeSecondDie.BorderColorDisabled = null;
            radioButtonPresentationModeSecondDie.ButtonText = "secondDie";
            radioButtonPresentationModeSecondDie.CircleBorderWidth = 2F;
            radioButtonPresentationModeSecondDie.FillCircleColor = Color.Empty;
            radioButtonPresentationModeSecondDie.FlatAppearance.MouseDownBackColor = Color.White;
            radioButtonPresentationModeSecondDie.FlatAppearance.MouseOverBackColor = Color.White;
            radioButtonPresentationModeSecondDie.FlatStyle = FlatStyle.Flat;
            radioButtonPresentationModeSecondDie.Font = new Font("Segoe UI", 9F);
            radioButtonPresentationModeSecondDie.Location = new Point(6, 60);
            radioButtonPresentationModeSecondDie.Margin = new Padding(0);
            radioButtonPresentationModeSecondDie.Name = "radioButtonPresentationModeSecondDie";
            radioButtonPresentationModeSecondDie.RadioButtonsGroup = null;
            radioButtonPresentationModeSecondDie.Size = new Size(79, 19);
            radioButtonPresentationModeSecondDie.TabIndex = 19;
            radioButtonPresentationModeSecondDie.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonPresentationModeSecondDie.Toggled = true;
            radioButtonPresentationModeSecondDie.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonPresentationModeSecondDie.UseVisualStyleBackColor = true;
            // 
            // radioButtonPresentationModeMultiDie
            // 
            radioButtonPresentationModeMultiDie.AutoSize = true;
            radioButtonPresentationModeMultiDie.BackColor = Color.White;
            radioButtonPresentationModeMultiDie.BackColorNormal = Color.White;
            radioButtonPresentationModeMultiDie.BorderColorDisabled = null;
            radioButtonPresentationModeMultiDie.ButtonText = "multiDie";
            radioButtonPresentationModeMultiDie.CircleBorderWidth = 2F;
            radioButtonPresentationModeMultiDie.FillCircleColor = Color.Empty;
            radioButtonPresentationModeMultiDie.FlatStyle = FlatStyle.Flat;
            radioButtonPresentationModeMultiDie.Font = new Font("Segoe UI", 9F);
            radioButtonPresentationModeMultiDie.Location = new Point(6, 85);
            radioButtonPresentationModeMultiDie.Margin = new Padding(0);
            radioButtonPresentationModeMultiDie.Name = "radioButtonPresentationModeMultiDie";
            radioButtonPresentationModeMultiDie.RadioButtonsGroup = null;
            radioButtonPresentationModeMultiDie.Size = new Size(69, 19);
            radioButtonPresentationModeMultiDie.TabIndex = 20;
            radioButtonPresentationModeMultiDie.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonPresentationModeMultiDie.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonPresentationModeMultiDie.UseVisualStyleBackColor = true;
            // 
            // panelTextureMode
            // 
            panelTextureMode.AutoSize = true;
            panelTextureMode.Controls.Add(labelTextureMode);
            panelTextureMode.Controls.Add(radioButtonTextureModeDisabled);
            panelTextureMode.Controls.Add(radioButtonTextureModeMonochrome);
            panelTextureMode.Controls.Add(radioButtonTextureModeColor);
            panelTextureMode.Location = new Point(23, 302);
            panelTextureMode.Name = "panelTextureMode";
            panelTextureMode.Size = new Size(106, 107);
            panelTextureMode.TabIndex = 14;
            // 
            // labelTextureMode
            // 
            labelTextureMode.AutoSize = true;
            labelTextureMode.BorderColor = Color.Black;
            labelTextureMode.Borders = FlatGUI.Borders.None;
            textureModeBorderSizes.Bottom = 0;
            textureModeBorderSizes.Left = 0;
            textureModeBorderSizes.Right = 0;
            textureModeBorderSizes.Top = 0;
            labelTextureMode.BorderSizes = textureModeBorderSizes;
            labelTextureMode.FlatStyle = FlatStyle.Flat;
            labelTextureMode.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelTextureMode.Location = new Point(2, 5);
            labelTextureMode.Margin = new Padding(0);
            labelTextureMode.Name = "labelTextureMode";
            labelTextureMode.Size = new Size(92, 17);
            labelTextureMode.TabIndex = 4;
            labelTextureMode.Text = "Texture Mode";
            labelTextureMode.TextColorDisabled = SystemColors.ControlText;
            labelTextureMode.TextColorNormal = SystemColors.ControlText;
            // 
            // radioButtonTextureModeDisabled
            // 
            radioButtonTextureModeDisabled.AutoSize = true;
            radioButtonTextureModeDisabled.BackColor = Color.White;
            radioButtonTextureModeDisabled.BackColorNormal = Color.White;
            radioButtonTextureModeDisabled.BorderColorDisabled = null;
            radioButtonTextureModeDisabled.ButtonText = "Disabled";
            radioButtonTextureModeDisabled.CircleBorderWidth = 2F;
            radioButtonTextureModeDisabled.FillCircleColor = Color.Empty;
            radioButtonTextureModeDisabled.FlatAppearance.MouseDownBackColor = Color.White;
            radioButtonTextureModeDisabled.FlatAppearance.MouseOverBackColor = Color.White;
            radioButtonTextureModeDisabled.FlatStyle = FlatStyle.Flat;
            radioButtonTextureModeDisabled.Font = new Font("Segoe UI", 9F);
            radioButtonTextureModeDisabled.Location = new Point(6, 35);
            radioButtonTextureModeDisabled.Margin = new Padding(0);
            radioButtonTextureModeDisabled.Name = "radioButtonTextureModeDisabled";
            radioButtonTextureModeDisabled.RadioButtonsGroup = null;
            radioButtonTextureModeDisabled.Size = new Size(69, 19);
            radioButtonTextureModeDisabled.TabIndex = 10;
            radioButtonTextureModeDisabled.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonTextureModeDisabled.Toggled = true;
            radioButtonTextureModeDisabled.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonTextureModeDisabled.UseVisualStyleBackColor = true;
            radioButtonTextureModeDisabled.ToggledChanged += radioButtonTextureModeDisabled_ToggleChanged;
            // 
            // radioButtonTextureModeMonochrome
            // 
            radioButtonTextureModeMonochrome.AutoSize = true;
            radioButtonTextureModeMonochrome.BackColor = Color.White;
            radioButtonTextureModeMonochrome.BackColorNormal = Color.White;
            radioButtonTextureModeMonochrome.BorderColorDisabled = null;
            radioButtonTextureModeMonochrome.ButtonText = "Monochrome";
            radioButtonTextureModeMonochrome.CircleBorderWidth = 2F;
            radioButtonTextureModeMonochrome.FillCircleColor = Color.Empty;
            radioButtonTextureModeMonochrome.FlatStyle = FlatStyle.Flat;
            radioButtonTextureModeMonochrome.Font = new Font("Segoe UI", 9F);
            radioButtonTextureModeMonochrome.Location = new Point(6, 60);
            radioButtonTextureModeMonochrome.Margin = new Padding(0);
            radioButtonTextureModeMonochrome.Name = "radioButtonTextureModeMonochrome";
            radioButtonTextureModeMonochrome.RadioButtonsGroup = null;
            radioButtonTextureModeMonochrome.Size = new Size(97, 19);
            radioButtonTextureModeMonochrome.TabIndex = 11;
            radioButtonTextureModeMonochrome.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonTextureModeMonochrome.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonTextureModeMonochrome.UseVisualStyleBackColor = true;
            // 
            // radioButtonTextureModeColor
            // 
            radioButtonTextureModeColor.AutoSize = true;
            radioButtonTextureModeColor.BackColor = Color.White;
            radioButtonTextureModeColor.BackColorNormal = Color.White;
            radioButtonTextureModeColor.BorderColorDisabled = null;
            radioButtonTextureModeColor.ButtonText = "Color";
            radioButtonTextureModeColor.CircleBorderWidth = 2F;
            radioButtonTextureModeColor.FillCircleColor = Color.Empty;
            radioButtonTextureModeColor.FlatStyle = FlatStyle.Flat;
            radioButtonTextureModeColor.Font = new Font("Segoe UI", 9F);
            radioButtonTextureModeColor.Location = new Point(6, 85);
            radioButtonTextureModeColor.Margin = new Padding(0);
            radioButtonTextureModeColor.Name = "radioButtonTextureModeColor";
            radioButtonTextureModeColor.RadioButtonsGroup = null;
            radioButtonTextureModeColor.Size = new Size(53, 19);
            radioButtonTextureModeColor.TabIndex = 12;
            radioButtonTextureModeColor.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonTextureModeColor.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonTextureModeColor.UseVisualStyleBackColor = true;
            // 
            // panelPlasterAppearance
            // 
            panelPlasterAppearance.AutoSize = true;
            panelPlasterAppearance.Controls.Add(labelPlasterAppearance);
            panelPlasterAppearance.Controls.Add(radioButtonPlasterBright);
            panelPlasterAppearance.Controls.Add(radioButtonPlasterMedium);
            panelPlasterAppearance.Controls.Add(radioButtonPlasterDark);
            panelPlasterAppearance.Location = new Point(23, 177);
            panelPlasterAppearance.Name = "panelPlasterAppearance";
            panelPlasterAppearance.Size = new Size(131, 107);
            panelPlasterAppearance.TabIndex = 13;
            // 
            // radioButtonPlasterBright
            // 
            radioButtonPlasterBright.AutoSize = true;
            radioButtonPlasterBright.BackColor = Color.White;
            radioButtonPlasterBright.BackColorNormal = Color.White;
            radioButtonPlasterBright.BorderColorDisabled = null;
            radioButtonPlasterBright.ButtonText = "Bright";
            radioButtonPlasterBright.CircleBorderWidth = 2F;
            radioButtonPlasterBright.FillCircleColor = Color.Empty;
            radioButtonPlasterBright.FlatStyle = FlatStyle.Flat;
            radioButtonPlasterBright.Font = new Font("Segoe UI", 9F);
            radioButtonPlasterBright.Location = new Point(6, 35);
            radioButtonPlasterBright.Margin = new Padding(0);
            radioButtonPlasterBright.MaximumSize = new Size(0, 20);
            radioButtonPlasterBright.MinimumSize = new Size(0, 15);
            radioButtonPlasterBright.Name = "radioButtonPlasterBright";
            radioButtonPlasterBright.RadioButtonsGroup = null;
            radioButtonPlasterBright.Size = new Size(49, 19);
            radioButtonPlasterBright.TabIndex = 7;
            radioButtonPlasterBright.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonPlasterBright.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonPlasterBright.UseVisualStyleBackColor = true;
            // 
            // radioButtonPlasterMedium
            // 
            radioButtonPlasterMedium.AutoSize = true;
            radioButtonPlasterMedium.BackColor = Color.White;
            radioButtonPlasterMedium.BackColorNormal = Color.White;
            radioButtonPlasterMedium.BorderColorDisabled = null;
            radioButtonPlasterMedium.ButtonText = "Medium";
            radioButtonPlasterMedium.CircleBorderWidth = 2F;
            radioButtonPlasterMedium.FillCircleColor = Color.Empty;
            radioButtonPlasterMedium.FlatAppearance.MouseDownBackColor = Color.White;
            radioButtonPlasterMedium.FlatAppearance.MouseOverBackColor = Color.White;
            radioButtonPlasterMedium.FlatStyle = FlatStyle.Flat;
            radioButtonPlasterMedium.Font = new Font("Segoe UI", 9F);
            radioButtonPlasterMedium.Location = new Point(6, 60);
            radioButtonPlasterMedium.Margin = new Padding(0);
            radioButtonPlasterMedium.Name = "radioButtonPlasterMedium";
            radioButtonPlasterMedium.RadioButtonsGroup = null;
            radioButtonPlasterMedium.Size = new Size(69, 19);
            radioButtonPlasterMedium.TabIndex = 8;
            radioButtonPlasterMedium.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonPlasterMedium.Toggled = true;
            radioButtonPlasterMedium.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonPlasterMedium.UseVisualStyleBackColor = true;
            // 
            // radioButtonPlasterDark
            // 
            radioButtonPlasterDark.AutoSize = true;
            radioButtonPlasterDark.BackColor = Color.White;
            radioButtonPlasterDark.BackColorNormal = Color.White;
            radioButtonPlasterDark.BorderColorDisabled = null;
            radioButtonPlasterDark.ButtonText = "Dark";
            radioButtonPlasterDark.CircleBorderWidth = 2F;
            radioButtonPlasterDark.FillCircleColor = Color.Empty;
            radioButtonPlasterDark.FlatStyle = FlatStyle.Flat;
            radioButtonPlasterDark.Font = new Font("Segoe UI", 9F);
            radioButtonPlasterDark.Location = new Point(6, 85);
            radioButtonPlasterDark.Margin = new Padding(0);
            radioButtonPlasterDark.Name = "radioButtonPlasterDark";
            radioButtonPlasterDark.RadioButtonsGroup = null;
            radioButtonPlasterDark.Size = new Size(48, 19);
            radioButtonPlasterDark.TabIndex = 9;
            radioButtonPlasterDark.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonPlasterDark.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonPlasterDark.UseVisualStyleBackColor = true;
            // 
            // checkBoxTextureScanWithPencilMarks
            // 
            checkBoxTextureScanWithPencilMarks.AutoSize = true;
            checkBoxTextureScanWithPencilMarks.BackColor = Color.Transparent;
            checkBoxTextureScanWithPencilMarks.BackColorNormal = Color.Transparent;
            checkBoxTextureScanWithPencilMarks.BorderColorDisabled = null;
            checkBoxTextureScanWithPencilMarks.ButtonText = "Texture scan with pencil marks (reduces edge sharpness)";
            checkBoxTextureScanWithPencilMarks.FlatStyle = FlatStyle.Flat;
            checkBoxTextureScanWithPencilMarks.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxTextureScanWithPencilMarks.ForeColor = Color.White;
            checkBoxTextureScanWithPencilMarks.IsToggleButton = true;
            checkBoxTextureScanWithPencilMarks.Location = new Point(29, 431);
            checkBoxTextureScanWithPencilMarks.Margin = new Padding(0);
            checkBoxTextureScanWithPencilMarks.Name = "checkBoxTextureScanWithPencilMarks";
            checkBoxTextureScanWithPencilMarks.Size = new Size(334, 19);
            checkBoxTextureScanWithPencilMarks.TabIndex = 6;
            checkBoxTextureScanWithPencilMarks.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxTextureScanWithPencilMarks.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxTextureScanWithPencilMarks.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanelScanningRight
            // 
            flowLayoutPanelScanningRight.Controls.Add(labelScanningAdvanced);
            flowLayoutPanelScanningRight.Controls.Add(checkBoxShowVerificationStepAfterEachScan);
            flowLayoutPanelScanningRight.Controls.Add(checkBoxAlwaysUseSecondaryCamera);
            flowLayoutPanelScanningRight.Controls.Add(labelResolution);
            flowLayoutPanelScanningRight.Controls.Add(checkBoxHighResolutionScanning);
            flowLayoutPanelScanningRight.Controls.Add(panelArticulatorScanWaitingDuration);
            flowLayoutPanelScanningRight.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanelScanningRight.Location = new Point(500, 28);
            flowLayoutPanelScanningRight.Name = "flowLayoutPanelScanningRight";
            flowLayoutPanelScanningRight.Size = new Size(486, 512);
            flowLayoutPanelScanningRight.TabIndex = 28;
            // 
            // labelScanningAdvanced
            // 
            labelScanningAdvanced.AutoSize = true;
            labelScanningAdvanced.BorderColor = Color.Black;
            labelScanningAdvanced.Borders = FlatGUI.Borders.None;
            sharedBorderSizes.Bottom = 0;
            sharedBorderSizes.Left = 0;
            sharedBorderSizes.Right = 0;
            sharedBorderSizes.Top = 0;
            labelScanningAdvanced.BorderSizes = sharedBorderSizes;
            labelScanningAdvanced.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelScanningAdvanced.Location = new Point(3, 0);
            labelScanningAdvanced.Margin = new Padding(3, 0, 3, 12);
            labelScanningAdvanced.Name = "labelScanningAdvanced";
            labelScanningAdvanced.Size = new Size(68, 17);
            labelScanningAdvanced.TabIndex = 15;
            labelScanningAdvanced.Text = "Advanced";
            labelScanningAdvanced.TextColorDisabled = SystemColors.ControlText;
            labelScanningAdvanced.TextColorNormal = SystemColors.ControlText;
            // 
            // checkBoxShowVerificationStepAfterEachScan
            // 
            checkBoxShowVerificationStepAfterEachScan.AutoSize = true;
            checkBoxShowVerificationStepAfterEachScan.BackColor = Color.Transparent;
            checkBoxShowVerificationStepAfterEachScan.BackColorNormal = Color.Transparent;
            checkBoxShowVerificationStepAfterEachScan.BorderColorDisabled = null;
            checkBoxShowVerificationStepAfterEachScan.ButtonText = "Show a verification step after each scan";
            checkBoxShowVerificationStepAfterEachScan.FlatStyle = FlatStyle.Flat;
            checkBoxShowVerificationStepAfterEachScan.Font = new Font("Segoe UI", 9F);
            checkBoxShowVerificationStepAfterEachScan.ForeColor = Color.White;
            checkBoxShowVerificationStepAfterEachScan.IsToggleButton = true;
            checkBoxShowVerificationStepAfterEachScan.Location = new Point(6, 29);
            checkBoxShowVerificationStepAfterEachScan.Margin = new Padding(6, 0, 0, 6);
            checkBoxShowVerificationStepAfterEachScan.MinimumSize = new Size(0, 19);
            checkBoxShowVerificationStepAfterEachScan.Name = "checkBoxShowVerificationStepAfterEachScan";
            checkBoxShowVerificationStepAfterEachScan.Size = new Size(244, 19);
            checkBoxShowVerificationStepAfterEachScan.TabIndex = 16;
            checkBoxShowVerificationStepAfterEachScan.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxShowVerificationStepAfterEachScan.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxShowVerificationStepAfterEachScan.UseVisualStyleBackColor = true;
            // 
            // checkBoxAlwaysUseSecondaryCamera
            // 
            checkBoxAlwaysUseSecondaryCamera.AutoSize = true;
            checkBoxAlwaysUseSecondaryCamera.BackColor = Color.Transparent;
            checkBoxAlwaysUseSecondaryCamera.BackColorNormal = Color.Transparent;
            checkBoxAlwaysUseSecondaryCamera.BorderColorDisabled = null;
            checkBoxAlwaysUseSecondaryCamera.ButtonText = "Always use second camera";
            checkBoxAlwaysUseSecondaryCamera.FlatStyle = FlatStyle.Flat;
            checkBoxAlwaysUseSecondaryCamera.Font = new Font("Segoe UI", 9F);
            checkBoxAlwaysUseSecondaryCamera.ForeColor = Color.White;
            checkBoxAlwaysUseSecondaryCamera.IsToggleButton = true;
            checkBoxAlwaysUseSecondaryCamera.Location = new Point(6, 54);
            checkBoxAlwaysUseSecondaryCamera.Margin = new Padding(6, 0, 0, 6);
            checkBoxAlwaysUseSecondaryCamera.MinimumSize = new Size(0, 19);
            checkBoxAlwaysUseSecondaryCamera.Name = "checkBoxAlwaysUseSecondaryCamera";
            checkBoxAlwaysUseSecondaryCamera.Size = new Size(178, 19);
            checkBoxAlwaysUseSecondaryCamera.TabIndex = 17;
            checkBoxAlwaysUseSecondaryCamera.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxAlwaysUseSecondaryCamera.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxAlwaysUseSecondaryCamera.UseVisualStyleBackColor = true;
            // 
            // checkBoxHighResolutionScanning
            // 
            checkBoxHighResolutionScanning.AutoSize = true;
            checkBoxHighResolutionScanning.BackColor = Color.Transparent;
            checkBoxHighResolutionScanning.BackColorNormal = Color.Transparent;
            checkBoxHighResolutionScanning.BorderColorDisabled = null;
            checkBoxHighResolutionScanning.ButtonText = "Activate HR-Scanning";
            checkBoxHighResolutionScanning.FlatStyle = FlatStyle.Flat;
            checkBoxHighResolutionScanning.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxHighResolutionScanning.ForeColor = Color.White;
            checkBoxHighResolutionScanning.IsToggleButton = true;
            checkBoxHighResolutionScanning.Location = new Point(6, 128);
            checkBoxHighResolutionScanning.Margin = new Padding(6, 0, 0, 6);
            checkBoxHighResolutionScanning.MaximumSize = new Size(0, 20);
            checkBoxHighResolutionScanning.MinimumSize = new Size(0, 19);
            checkBoxHighResolutionScanning.Name = "checkBoxHighResolutionScanning";
            checkBoxHighResolutionScanning.Size = new Size(153, 19);
            checkBoxHighResolutionScanning.TabIndex = 3;
            checkBoxHighResolutionScanning.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxHighResolutionScanning.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxHighResolutionScanning.UseVisualStyleBackColor = true;
            // 
            // panelArticulatorScanWaitingDuration
            // 
            panelArticulatorScanWaitingDuration.AutoSize = true;
            panelArticulatorScanWaitingDuration.Controls.Add(labelWaitDurationTimeInSeconds);
            panelArticulatorScanWaitingDuration.Controls.Add(labelWaitSequenceDuration);
            panelArticulatorScanWaitingDuration.Controls.Add(flatTrackBarWaitingDuration);
            panelArticulatorScanWaitingDuration.Controls.Add(labelValueWaitDuration);
            panelArticulatorScanWaitingDuration.Location = new Point(3, 179);
            panelArticulatorScanWaitingDuration.Margin = new Padding(3, 26, 3, 12);
            panelArticulatorScanWaitingDuration.Name = "panelArticulatorScanWaitingDuration";
            panelArticulatorScanWaitingDuration.Size = new Size(212, 87);
            panelArticulatorScanWaitingDuration.TabIndex = 58;
            // 
            // labelWaitDurationTimeInSeconds
            // 
            labelWaitDurationTimeInSeconds.AutoSize = true;
            labelWaitDurationTimeInSeconds.BorderColor = Color.Black;
            labelWaitDurationTimeInSeconds.Borders = FlatGUI.Borders.None;
            labelWaitDurationTimeInSeconds.BorderSizes = sharedBorderSizes;
            labelWaitDurationTimeInSeconds.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelWaitDurationTimeInSeconds.Location = new Point(0, 29);
            labelWaitDurationTimeInSeconds.Margin = new Padding(0);
            labelWaitDurationTimeInSeconds.MinimumSize = new Size(0, 20);
            labelWaitDurationTimeInSeconds.Name = "labelWaitDurationTimeInSeconds";
            labelWaitDurationTimeInSeconds.Size = new Size(93, 20);
            labelWaitDurationTimeInSeconds.TabIndex = 58;
            labelWaitDurationTimeInSeconds.Text = "Time in seconds";
            labelWaitDurationTimeInSeconds.TextColorDisabled = SystemColors.ControlText;
            labelWaitDurationTimeInSeconds.TextColorNormal = SystemColors.ControlText;
            // 
            // labelWaitSequenceDuration
            // 
            labelWaitSequenceDuration.AutoSize = true;
            labelWaitSequenceDuration.BorderColor = Color.Black;
            labelWaitSequenceDuration.Borders = FlatGUI.Borders.None;
            labelWaitSequenceDuration.BorderSizes = sharedBorderSizes;
            labelWaitSequenceDuration.FlatStyle = FlatStyle.Flat;
            labelWaitSequenceDuration.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelWaitSequenceDuration.Location = new Point(0, 0);
            labelWaitSequenceDuration.Margin = new Padding(0);
            labelWaitSequenceDuration.MinimumSize = new Size(200, 0);
            labelWaitSequenceDuration.Name = "labelWaitSequenceDuration";
            labelWaitSequenceDuration.Size = new Size(200, 17);
            labelWaitSequenceDuration.TabIndex = 19;
            labelWaitSequenceDuration.Text = "Timer articulator scan";
            labelWaitSequenceDuration.TextColorDisabled = SystemColors.ControlText;
            labelWaitSequenceDuration.TextColorNormal = SystemColors.ControlText;
            // 
            // flatTrackBarWaitingDuration
            // 
            flatTrackBarWaitingDuration.BarColor = Color.LightGray;
            flatTrackBarWaitingDuration.HandleColor = Color.Orange;
            flatTrackBarWaitingDuration.HandleColorMouseOver = Color.LightPink;
            flatTrackBarWaitingDuration.HandleSize = 12F;
            flatTrackBarWaitingDuration.LargeChange = 1;
            flatTrackBarWaitingDuration.Location = new Point(0, 42);
            flatTrackBarWaitingDuration.Margin = new Padding(0);
            flatTrackBarWaitingDuration.MaximumSize = new Size(200, 43);
            flatTrackBarWaitingDuration.Name = "flatTrackBarWaitingDuration";
            flatTrackBarWaitingDuration.Size = new Size(200, 45);
            flatTrackBarWaitingDuration.TabIndex = 44;
            flatTrackBarWaitingDuration.Value = 5;
            flatTrackBarWaitingDuration.ValueChanged += flatTrackBarWaitingDuration_ValueChanged;
            // 
            // labelValueWaitDuration
            // 
            labelValueWaitDuration.AutoSize = true;
            labelValueWaitDuration.BorderColor = Color.Black;
            labelValueWaitDuration.Borders = FlatGUI.Borders.None;
            labelValueWaitDuration.BorderSizes = sharedBorderSizes;
            labelValueWaitDuration.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelValueWaitDuration.Location = new Point(198, 40);
            labelValueWaitDuration.Margin = new Padding(0);
            labelValueWaitDuration.MinimumSize = new Size(0, 20);
            labelValueWaitDuration.Name = "labelValueWaitDuration";
            labelValueWaitDuration.Size = new Size(14, 20);
            labelValueWaitDuration.TabIndex = 57;
            labelValueWaitDuration.Text = "0";
            labelValueWaitDuration.TextColorDisabled = SystemColors.ControlText;
            labelValueWaitDuration.TextColorNormal = SystemColors.ControlText;
            // 
            // tabPageExport
            // 
            tabPageExport.BackColor = Color.White;
            tabPageExport.Controls.Add(panelDiagnosticsData);
            tabPageExport.Controls.Add(panelAdvanced);
            tabPageExport.Controls.Add(panelDataOrientation);
            tabPageExport.Controls.Add(panelCacheFolder);
            tabPageExport.Controls.Add(panelWorkFolder);
            tabPageExport.Location = new Point(4, 34);
            tabPageExport.Name = "tabPageExport";
            tabPageExport.Padding = new Padding(3);
            tabPageExport.Size = new Size(1012, 546);
            tabPageExport.TabIndex = 5;
            tabPageExport.Text = "Export";
            // 
            // panelDiagnosticsData
            // 
            panelDiagnosticsData.Controls.Add(checkBoxExtendedLogging);
            panelDiagnosticsData.Controls.Add(checkBoxSaveDebugData);
            panelDiagnosticsData.Controls.Add(labelDiagnosticTools);
            panelDiagnosticsData.Location = new Point(497, 143);
            panelDiagnosticsData.Name = "panelDiagnosticsData";
            panelDiagnosticsData.Size = new Size(450, 110);
            panelDiagnosticsData.TabIndex = 49;
            // 
            // checkBoxExtendedLogging
            // 
            checkBoxExtendedLogging.AutoSize = true;
            checkBoxExtendedLogging.BackColor = Color.Transparent;
            checkBoxExtendedLogging.BackColorNormal = Color.Transparent;
            checkBoxExtendedLogging.BorderColorDisabled = null;
            checkBoxExtendedLogging.ButtonText = "Extended logging";
            checkBoxExtendedLogging.FlatStyle = FlatStyle.Flat;
            checkBoxExtendedLogging.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxExtendedLogging.ForeColor = Color.White;
            checkBoxExtendedLogging.IsToggleButton = true;
            checkBoxExtendedLogging.Location = new Point(6, 55);
            checkBoxExtendedLogging.Margin = new Padding(0);
            checkBoxExtendedLogging.Name = "checkBoxExtendedLogging";
            checkBoxExtendedLogging.Size = new Size(130, 19);
            checkBoxExtendedLogging.TabIndex = 47;
            checkBoxExtendedLogging.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxExtendedLogging.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxExtendedLogging.UseVisualStyleBackColor = true;
            // 
            // checkBoxSaveDebugData
            // 
            checkBoxSaveDebugData.AutoSize = true;
            checkBoxSaveDebugData.BackColor = Color.Transparent;
            checkBoxSaveDebugData.BackColorNormal = Color.Transparent;
            checkBoxSaveDebugData.BorderColorDisabled = null;
            checkBoxSaveDebugData.ButtonText = "Save fringe images (Service folder)";
            checkBoxSaveDebugData.FlatStyle = FlatStyle.Flat;
            checkBoxSaveDebugData.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxSaveDebugData.ForeColor = Color.White;
            checkBoxSaveDebugData.IsToggleButton = true;
            checkBoxSaveDebugData.Location = new Point(6, 31);
            checkBoxSaveDebugData.Margin = new Padding(0);
            checkBoxSaveDebugData.Name = "checkBoxSaveDebugData";
            checkBoxSaveDebugData.Size = new Size(218, 19);
            checkBoxSaveDebugData.TabIndex = 46;
            checkBoxSaveDebugData.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxSaveDebugData.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxSaveDebugData.UseVisualStyleBackColor = true;
            // 
            // labelDiagnosticTools
            // 
            labelDiagnosticTools.AutoSize = true;
            labelDiagnosticTools.FlatStyle = FlatStyle.Flat;
            labelDiagnosticTools.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelDiagnosticTools.Location = new Point(3, 9);
            labelDiagnosticTools.MaximumSize = new Size(0, 20);
            labelDiagnosticTools.MinimumSize = new Size(200, 0);
            labelDiagnosticTools.Name = "labelDiagnosticTools";
            labelDiagnosticTools.Size = new Size(200, 17);
            labelDiagnosticTools.TabIndex = 45;
            labelDiagnosticTools.Text = "Diagnostic Data";
            // 
            // panelAdvanced
            // 
            panelAdvanced.Controls.Add(checkBoxCreateAdditionalVestibularMesh);
            panelAdvanced.Controls.Add(checkBoxAlsoSaveMeshesAsStl);
            panelAdvanced.Controls.Add(labelExportAdvanced);
            panelAdvanced.Controls.Add(checkBoxIncludePatientNameInProjectPath);
            panelAdvanced.Location = new Point(497, 25);
            panelAdvanced.Name = "panelAdvanced";
            panelAdvanced.Size = new Size(450, 110);
            panelAdvanced.TabIndex = 48;
            // 
            // checkBoxCreateAdditionalVestibularMesh
            // 
            checkBoxCreateAdditionalVestibularMesh.AutoSize = true;
            checkBoxCreateAdditionalVestibularMesh.BackColor = Color.Transparent;
            checkBoxCreateAdditionalVestibularMesh.BackColorNormal = Color.Transparent;
            checkBoxCreateAdditionalVestibularMesh.BorderColorDisabled = null;
            checkBoxCreateAdditionalVestibularMesh.ButtonText = "Create additional vestibular mesh";
            checkBoxCreateAdditionalVestibularMesh.FlatStyle = FlatStyle.Flat;
            checkBoxCreateAdditionalVestibularMesh.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxCreateAdditionalVestibularMesh.ForeColor = Color.White;
            checkBoxCreateAdditionalVestibularMesh.IsToggleButton = true;
            checkBoxCreateAdditionalVestibularMesh.Location = new Point(6, 53);
            checkBoxCreateAdditionalVestibularMesh.Margin = new Padding(0);
            checkBoxCreateAdditionalVestibularMesh.Name = "checkBoxCreateAdditionalVestibularMesh";
            checkBoxCreateAdditionalVestibularMesh.Size = new Size(213, 19);
            checkBoxCreateAdditionalVestibularMesh.TabIndex = 44;
            checkBoxCreateAdditionalVestibularMesh.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxCreateAdditionalVestibularMesh.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxCreateAdditionalVestibularMesh.UseVisualStyleBackColor = true;
            // 
            // checkBoxAlsoSaveMeshesAsStl
            // 
            checkBoxAlsoSaveMeshesAsStl.AutoSize = true;
            checkBoxAlsoSaveMeshesAsStl.BackColor = Color.Transparent;
            checkBoxAlsoSaveMeshesAsStl.BackColorNormal = Color.Transparent;
            checkBoxAlsoSaveMeshesAsStl.BorderColorDisabled = null;
            checkBoxAlsoSaveMeshesAsStl.ButtonText = "Save scan data additionally in STL-format";
            checkBoxAlsoSaveMeshesAsStl.FlatStyle = FlatStyle.Flat;
            checkBoxAlsoSaveMeshesAsStl.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxAlsoSaveMeshesAsStl.ForeColor = Color.White;
            checkBoxAlsoSaveMeshesAsStl.IsToggleButton = true;
            checkBoxAlsoSaveMeshesAsStl.Location = new Point(6, 28);
            checkBoxAlsoSaveMeshesAsStl.Margin = new Padding(0);
            checkBoxAlsoSaveMeshesAsStl.Name = "checkBoxAlsoSaveMeshesAsStl";
            checkBoxAlsoSaveMeshesAsStl.Size = new Size(254, 19);
            checkBoxAlsoSaveMeshesAsStl.TabIndex = 43;
            checkBoxAlsoSaveMeshesAsStl.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxAlsoSaveMeshesAsStl.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxAlsoSaveMeshesAsStl.UseVisualStyleBackColor = true;
            // 
            // labelExportAdvanced
            // 
            labelExportAdvanced.AutoSize = true;
            labelExportAdvanced.FlatStyle = FlatStyle.Flat;
            labelExportAdvanced.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelExportAdvanced.Location = new Point(3, 3);
            labelExportAdvanced.MaximumSize = new Size(0, 20);
            labelExportAdvanced.MinimumSize = new Size(200, 20);
            labelExportAdvanced.Name = "labelExportAdvanced";
            labelExportAdvanced.Size = new Size(200, 20);
            labelExportAdvanced.TabIndex = 42;
            labelExportAdvanced.Text = "Advanced";
            // 
            // checkBoxIncludePatientNameInProjectPath
            // 
            checkBoxIncludePatientNameInProjectPath.AutoSize = true;
            checkBoxIncludePatientNameInProjectPath.BackColor = Color.Transparent;
            checkBoxIncludePatientNameInProjectPath.BackColorNormal = Color.Transparent;
            checkBoxIncludePatientNameInProjectPath.BorderColorDisabled = null;
            checkBoxIncludePatientNameInProjectPath.ButtonText = "Include patient name in project name";
            checkBoxIncludePatientNameInProjectPath.Cursor = Cursors.Arrow;
            checkBoxIncludePatientNameInProjectPath.FlatStyle = FlatStyle.Flat;
            checkBoxIncludePatientNameInProjectPath.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxIncludePatientNameInProjectPath.ForeColor = Color.White;
            checkBoxIncludePatientNameInProjectPath.IsToggleButton = true;
            checkBoxIncludePatientNameInProjectPath.Location = new Point(6, 78);
            checkBoxIncludePatientNameInProjectPath.Margin = new Padding(0);
            checkBoxIncludePatientNameInProjectPath.Name = "checkBoxIncludePatientNameInProjectPath";
            checkBoxIncludePatientNameInProjectPath.Size = new Size(235, 19);
            checkBoxIncludePatientNameInProjectPath.TabIndex = 41;
            checkBoxIncludePatientNameInProjectPath.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxIncludePatientNameInProjectPath.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxIncludePatientNameInProjectPath.UseVisualStyleBackColor = true;
            // 
            // panelDataOrientation
            // 
            panelDataOrientation.Controls.Add(comboBoxProjectZAxisOnto);
            panelDataOrientation.Controls.Add(comboBoxProjectYAxisOnto);
            panelDataOrientation.Controls.Add(comboBoxProjectXAxisOnto);
            panelDataOrientation.Controls.Add(labelZAxis);
            panelDataOrientation.Controls.Add(labelYAxis);
            panelDataOrientation.Controls.Add(labelXAxis);
            panelDataOrientation.Controls.Add(checkBoxUseAxisProjectionSettings);
            panelDataOrientation.Controls.Add(labelDataOrientation);
            panelDataOrientation.Location = new Point(23, 267);
            panelDataOrientation.Name = "panelDataOrientation";
            panelDataOrientation.Size = new Size(450, 150);
            panelDataOrientation.TabIndex = 47;
            // 
            // comboBoxProjectZAxisOnto
            // 
            comboBoxProjectZAxisOnto.BackColor = Color.FromArgb(242, 242, 242);
            comboBoxProjectZAxisOnto.FlatStyle = FlatStyle.Flat;
            comboBoxProjectZAxisOnto.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxProjectZAxisOnto.FormattingEnabled = true;
            comboBoxProjectZAxisOnto.Items.AddRange(new object[] { "X", "-X", "Y", "-Y", "Z", "-Z" });
            comboBoxProjectZAxisOnto.Location = new Point(34, 112);
            comboBoxProjectZAxisOnto.Name = "comboBoxProjectZAxisOnto";
            comboBoxProjectZAxisOnto.Size = new Size(50, 23);
            comboBoxProjectZAxisOnto.TabIndex = 44;
            // 
            // comboBoxProjectYAxisOnto
            // 
            comboBoxProjectYAxisOnto.BackColor = Color.FromArgb(242, 242, 242);
            comboBoxProjectYAxisOnto.FlatStyle = FlatStyle.Flat;
            comboBoxProjectYAxisOnto.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxProjectYAxisOnto.FormattingEnabled = true;
            comboBoxProjectYAxisOnto.Items.AddRange(new object[] { "X", "-X", "Y", "-Y", "Z", "-Z" });
            comboBoxProjectYAxisOnto.Location = new Point(34, 85);
            comboBoxProjectYAxisOnto.Name = "comboBoxProjectYAxisOnto";
            comboBoxProjectYAxisOnto.Size = new Size(50, 23);
            comboBoxProjectYAxisOnto.TabIndex = 43;
            // 
            // comboBoxProjectXAxisOnto
            // 
            comboBoxProjectXAxisOnto.BackColor = Color.FromArgb(242, 242, 242);
            comboBoxProjectXAxisOnto.FlatStyle = FlatStyle.Flat;
            comboBoxProjectXAxisOnto.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxProjectXAxisOnto.FormattingEnabled = true;
            comboBoxProjectXAxisOnto.Items.AddRange(new object[] { "X", "-X", "Y", "-Y", "Z", "-Z" });
            comboBoxProjectXAxisOnto.Location = new Point(34, 59);
            comboBoxProjectXAxisOnto.Name = "comboBoxProjectXAxisOnto";
            comboBoxProjectXAxisOnto.Size = new Size(50, 23);
            comboBoxProjectXAxisOnto.TabIndex = 42;
            // 
            // labelZAxis
            // 
            labelZAxis.AutoSize = true;
            labelZAxis.FlatStyle = FlatStyle.Flat;
            labelZAxis.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelZAxis.Location = new Point(3, 115);
            labelZAxis.Name = "labelZAxis";
            labelZAxis.Size = new Size(25, 15);
            labelZAxis.TabIndex = 41;
            labelZAxis.Text = "Z =";
            // 
            // labelYAxis
            // 
            labelYAxis.AutoSize = true;
            labelYAxis.FlatStyle = FlatStyle.Flat;
            labelYAxis.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelYAxis.Location = new Point(3, 88);
            labelYAxis.Name = "labelYAxis";
            labelYAxis.Size = new Size(25, 15);
            labelYAxis.TabIndex = 40;
            labelYAxis.Text = "Y =";
            // 
            // labelXAxis
            // 
            labelXAxis.AutoSize = true;
            labelXAxis.FlatStyle = FlatStyle.Flat;
            labelXAxis.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelXAxis.Location = new Point(3, 62);
            labelXAxis.Name = "labelXAxis";
            labelXAxis.Size = new Size(25, 15);
            labelXAxis.TabIndex = 39;
            labelXAxis.Text = "X =";
            // 
            // checkBoxUseAxisProjectionSettings
            // 
            checkBoxUseAxisProjectionSettings.AutoSize = true;
            checkBoxUseAxisProjectionSettings.BackColor = Color.Transparent;
            checkBoxUseAxisProjectionSettings.BackColorNormal = Color.Transparent;
            checkBoxUseAxisProjectionSettings.BorderColorDisabled = null;
            checkBoxUseAxisProjectionSettings.ButtonText = "Save scan data with transformed coordinates";
            checkBoxUseAxisProjectionSettings.FlatStyle = FlatStyle.Flat;
            checkBoxUseAxisProjectionSettings.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxUseAxisProjectionSettings.ForeColor = Color.White;
            checkBoxUseAxisProjectionSettings.IsToggleButton = true;
            checkBoxUseAxisProjectionSettings.Location = new Point(6, 34);
            checkBoxUseAxisProjectionSettings.Margin = new Padding(0);
            checkBoxUseAxisProjectionSettings.Name = "checkBoxUseAxisProjectionSettings";
            checkBoxUseAxisProjectionSettings.Size = new Size(273, 19);
            checkBoxUseAxisProjectionSettings.TabIndex = 38;
            checkBoxUseAxisProjectionSettings.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxUseAxisProjectionSettings.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxUseAxisProjectionSettings.UseVisualStyleBackColor = true;
            checkBoxUseAxisProjectionSettings.CheckedChanged += checkBoxUseAxisProjectionSettings_CheckedChanged;
            // 
            // labelDataOrientation
            // 
            labelDataOrientation.AutoSize = true;
            labelDataOrientation.FlatStyle = FlatStyle.Flat;
            labelDataOrientation.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelDataOrientation.Location = new Point(3, 9);
            labelDataOrientation.MinimumSize = new Size(200, 20);
            labelDataOrientation.Name = "labelDataOrientation";
            labelDataOrientation.Size = new Size(200, 20);
            labelDataOrientation.TabIndex = 37;
            labelDataOrientation.Text = "Data Orientation";
            // 
            // panelCacheFolder
            // 
            panelCacheFolder.Controls.Add(textBoxCacheFolder);
            panelCacheFolder.Controls.Add(checkBoxUseCacheFolder);
            panelCacheFolder.Controls.Add(buttonBrowseCacheFolder);
            panelCacheFolder.Controls.Add(labelCacheFolder);
            panelCacheFolder.Location = new Point(23, 131);
            panelCacheFolder.Name = "panelCacheFolder";
            panelCacheFolder.Size = new Size(450, 130);
            panelCacheFolder.TabIndex = 46;
            // 
            // textBoxCacheFolder
            // 
            textBoxCacheFolder.BackColor = Color.FromArgb(242, 242, 242);
            textBoxCacheFolder.BorderStyle = BorderStyle.None;
            textBoxCacheFolder.Cursor = Cursors.Arrow;
            textBoxCacheFolder.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            textBoxCacheFolder.Location = new Point(6, 59);
            textBoxCacheFolder.MinimumSize = new Size(300, 20);
            textBoxCacheFolder.Name = "textBoxCacheFolder";
            textBoxCacheFolder.Size = new Size(408, 18);
            textBoxCacheFolder.TabIndex = 42;
            textBoxCacheFolder.Text = "Z:/";
            // 
            // checkBoxUseCacheFolder
            // 
            checkBoxUseCacheFolder.AutoSize = true;
            checkBoxUseCacheFolder.BackColor = Color.Transparent;
            checkBoxUseCacheFolder.BackColorNormal = Color.Transparent;
            checkBoxUseCacheFolder.BorderColorDisabled = null;
            checkBoxUseCacheFolder.ButtonText = "Enabled";
            checkBoxUseCacheFolder.FlatStyle = FlatStyle.Flat;
            checkBoxUseCacheFolder.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxUseCacheFolder.ForeColor = Color.White;
            checkBoxUseCacheFolder.IsToggleButton = true;
            checkBoxUseCacheFolder.Location = new Point(6, 32);
            checkBoxUseCacheFolder.Margin = new Padding(0);
            checkBoxUseCacheFolder.Name = "checkBoxUseCacheFolder";
            checkBoxUseCacheFolder.Size = new Size(79, 19);
            checkBoxUseCacheFolder.TabIndex = 45;
            checkBoxUseCacheFolder.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxUseCacheFolder.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxUseCacheFolder.UseVisualStyleBackColor = true;
            checkBoxUseCacheFolder.CheckedChanged += checkBoxUseCacheFolder_CheckedChanged;
            // 
            // buttonBrowseCacheFolder
            // 
            buttonBrowseCacheFolder.BackColor = Color.FromArgb(225, 225, 225);
            buttonBrowseCacheFolder.BackColorNormal = Color.White;
            buttonBrowseCacheFolder.BorderColorDisabled = null;
            buttonBrowseCacheFolder.ButtonText = "";
            buttonBrowseCacheFolder.Cursor = Cursors.Arrow;
            buttonBrowseCacheFolder.FlatAppearance.BorderSize = 0;
            buttonBrowseCacheFolder.FlatStyle = FlatStyle.Flat;
            buttonBrowseCacheFolder.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            buttonBrowseCacheFolder.Location = new Point(6, 87);
            buttonBrowseCacheFolder.Margin = new Padding(0);
            buttonBrowseCacheFolder.Name = "buttonBrowseCacheFolder";
            buttonBrowseCacheFolder.Size = new Size(77, 26);
            buttonBrowseCacheFolder.TabIndex = 44;
            buttonBrowseCacheFolder.TextAlignment = ContentAlignment.MiddleCenter;
            buttonBrowseCacheFolder.UseCompatibleTextRendering = true;
            buttonBrowseCacheFolder.UseVisualStyleBackColor = false;
            buttonBrowseCacheFolder.Click += buttonBrowseCacheFolder_Click;
            // 
            // labelCacheFolder
            // 
            labelCacheFolder.AutoSize = true;
            labelCacheFolder.BorderColor = Color.Black;
            labelCacheFolder.Borders = FlatGUI.Borders.None;
            labelCacheFolder.BorderSizes = sharedBorderSizes;
            labelCacheFolder.FlatStyle = FlatStyle.Flat;
            labelCacheFolder.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelCacheFolder.Location = new Point(3, 10);
            labelCacheFolder.Margin = new Padding(0);
            labelCacheFolder.MinimumSize = new Size(200, 0);
            labelCacheFolder.Name = "labelCacheFolder";
            labelCacheFolder.Size = new Size(200, 17);
            labelCacheFolder.TabIndex = 43;
            labelCacheFolder.Text = "Cache Folder";
            labelCacheFolder.TextColorDisabled = SystemColors.ControlText;
            labelCacheFolder.TextColorNormal = SystemColors.ControlText;
            // 
            // panelWorkFolder
            // 
            panelWorkFolder.Controls.Add(textBoxWorkFolder);
            panelWorkFolder.Controls.Add(buttonBrowseWorkFolder);
            panelWorkFolder.Controls.Add(labelWorkFolder);
            panelWorkFolder.Location = new Point(23, 25);
            panelWorkFolder.Name = "panelWorkFolder";
            panelWorkFolder.Size = new Size(450, 100);
            panelWorkFolder.TabIndex = 45;
            // 
            // textBoxWorkFolder
            // 
            textBoxWorkFolder.BackColor = Color.FromArgb(242, 242, 242);
            textBoxWorkFolder.BorderStyle = BorderStyle.None;
            textBoxWorkFolder.Cursor = Cursors.Arrow;
            textBoxWorkFolder.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            textBoxWorkFolder.Location = new Point(6, 31);
            textBoxWorkFolder.MinimumSize = new Size(300, 20);
            textBoxWorkFolder.Name = "textBoxWorkFolder";
            textBoxWorkFolder.Size = new Size(408, 18);
            textBoxWorkFolder.TabIndex = 38;
            textBoxWorkFolder.Text = "C:\\Users\\XXX\\Documents\\3D-Scanner\\Work\\20XX";
            // 
            // buttonBrowseWorkFolder
            // 
            buttonBrowseWorkFolder.BackColor = Color.FromArgb(225, 225, 225);
            buttonBrowseWorkFolder.BackColorNormal = Color.White;
            buttonBrowseWorkFolder.BorderColorDisabled = null;
            buttonBrowseWorkFolder.ButtonText = "";
            buttonBrowseWorkFolder.Cursor = Cursors.Arrow;
            buttonBrowseWorkFolder.FlatAppearance.BorderSize = 0;
            buttonBrowseWorkFolder.FlatStyle = FlatStyle.Flat;
            buttonBrowseWorkFolder.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            buttonBrowseWorkFolder.Location = new Point(6, 59);
            buttonBrowseWorkFolder.Margin = new Padding(0);
            buttonBrowseWorkFolder.Name = "buttonBrowseWorkFolder";
            buttonBrowseWorkFolder.Size = new Size(78, 26);
            buttonBrowseWorkFolder.TabIndex = 40;
            buttonBrowseWorkFolder.TextAlignment = ContentAlignment.MiddleCenter;
            buttonBrowseWorkFolder.UseCompatibleTextRendering = true;
            buttonBrowseWorkFolder.UseVisualStyleBackColor = false;
            buttonBrowseWorkFolder.Click += buttonBrowseWorkFolder_Click;
            // 
            // labelWorkFolder
            // 
            labelWorkFolder.AutoSize = true;
            labelWorkFolder.Cursor = Cursors.Default;
            labelWorkFolder.FlatStyle = FlatStyle.Flat;
            labelWorkFolder.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelWorkFolder.Location = new Point(3, 3);
            labelWorkFolder.Margin = new Padding(3);
            labelWorkFolder.MinimumSize = new Size(200, 0);
            labelWorkFolder.Name = "labelWorkFolder";
            labelWorkFolder.Size = new Size(200, 17);
            labelWorkFolder.TabIndex = 39;
            labelWorkFolder.Text = "Work Folder";
            // 
            // tabPageUxModule
            // 
            tabPageUxModule.BackColor = Color.White;
            tabPageUxModule.Controls.Add(panelAccessibility);
            tabPageUxModule.Controls.Add(panelToothIlluminationSettings);
            tabPageUxModule.Controls.Add(checkBoxInteriorProjecterShowLogo);
            tabPageUxModule.Controls.Add(labelOptimalCompanyLogoSize);
            tabPageUxModule.Controls.Add(buttonResetCompanyLogo);
            tabPageUxModule.Controls.Add(buttonBrowseCompanyLogo);
            tabPageUxModule.Controls.Add(pictureBoxCompanyLogo);
            tabPageUxModule.Controls.Add(labelCompanyLogo);
            tabPageUxModule.Location = new Point(4, 34);
            tabPageUxModule.Name = "tabPageUxModule";
            tabPageUxModule.Padding = new Padding(3);
            tabPageUxModule.Size = new Size(1012, 546);
            tabPageUxModule.TabIndex = 6;
            tabPageUxModule.Text = "UX Module";
            // 
            // panelAccessibility
            // 
            panelAccessibility.AutoSize = true;
            panelAccessibility.Controls.Add(radioButtonProjectedButtonsLeft);
            panelAccessibility.Controls.Add(radioButtonProjectedButtonsRight);
            panelAccessibility.Controls.Add(labelAccessibility);
            panelAccessibility.Location = new Point(23, 361);
            panelAccessibility.Name = "panelAccessibility";
            panelAccessibility.Size = new Size(246, 88);
            panelAccessibility.TabIndex = 53;
            // 
            // radioButtonProjectedButtonsLeft
            // 
            radioButtonProjectedButtonsLeft.AutoSize = true;
            radioButtonProjectedButtonsLeft.BackColor = Color.White;
            radioButtonProjectedButtonsLeft.BackColorNormal = Color.White;
            radioButtonProjectedButtonsLeft.BorderColorDisabled = null;
            radioButtonProjectedButtonsLeft.ButtonText = "Left align projected buttons";
            radioButtonProjectedButtonsLeft.CircleBorderWidth = 2F;
            radioButtonProjectedButtonsLeft.FillCircleColor = Color.Empty;
            radioButtonProjectedButtonsLeft.FlatAppearance.MouseDownBackColor = Color.White;
            radioButtonProjectedButtonsLeft.FlatAppearance.MouseOverBackColor = Color.White;
            radioButtonProjectedButtonsLeft.FlatStyle = FlatStyle.Flat;
            radioButtonProjectedButtonsLeft.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            radioButtonProjectedButtonsLeft.Location = new Point(6, 35);
            radioButtonProjectedButtonsLeft.Margin = new Padding(0);
            radioButtonProjectedButtonsLeft.Name = "radioButtonProjectedButtonsLeft";
            radioButtonProjectedButtonsLeft.RadioButtonsGroup = null;
            radioButtonProjectedButtonsLeft.Size = new Size(163, 19);
            radioButtonProjectedButtonsLeft.TabIndex = 27;
            radioButtonProjectedButtonsLeft.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonProjectedButtonsLeft.Toggled = true;
            radioButtonProjectedButtonsLeft.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonProjectedButtonsLeft.UseVisualStyleBackColor = true;
            // 
            // radioButtonProjectedButtonsRight
            // 
            radioButtonProjectedButtonsRight.AutoSize = true;
            radioButtonProjectedButtonsRight.BackColor = Color.White;
            radioButtonProjectedButtonsRight.BackColorNormal = Color.White;
            radioButtonProjectedButtonsRight.BorderColorDisabled = null;
            radioButtonProjectedButtonsRight.ButtonText = "Right align projected buttons";
            radioButtonProjectedButtonsRight.CircleBorderWidth = 2F;
            radioButtonProjectedButtonsRight.FillCircleColor = Color.Empty;
            radioButtonProjectedButtonsRight.FlatStyle = FlatStyle.Flat;
            radioButtonProjectedButtonsRight.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            radioButtonProjectedButtonsRight.Location = new Point(6, 60);
            radioButtonProjectedButtonsRight.Margin = new Padding(0);
            radioButtonProjectedButtonsRight.Name = "radioButtonProjectedButtonsRight";
            radioButtonProjectedButtonsRight.RadioButtonsGroup = null;
            radioButtonProjectedButtonsRight.Size = new Size(171, 19);
            radioButtonProjectedButtonsRight.TabIndex = 28;
            radioButtonProjectedButtonsRight.TextAlignment = ContentAlignment.MiddleCenter;
            radioButtonProjectedButtonsRight.Type = FlatGUI.RadioButtonType.Circle;
            radioButtonProjectedButtonsRight.UseVisualStyleBackColor = true;
            // 
            // labelAccessibility
            // 
            labelAccessibility.AutoSize = true;
            labelAccessibility.Cursor = Cursors.Default;
            labelAccessibility.FlatStyle = FlatStyle.Flat;
            labelAccessibility.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelAccessibility.Location = new Point(2, 5);
            labelAccessibility.Name = "labelAccessibility";
            labelAccessibility.Size = new Size(80, 17);
            labelAccessibility.TabIndex = 0;
            labelAccessibility.Text = "Accessibility";
            // 
            // panelToothIlluminationSettings
            // 
            panelToothIlluminationSettings.Controls.Add(checkBoxProjectBusyIndicator);
            panelToothIlluminationSettings.Controls.Add(labelBusyIndicator);
            panelToothIlluminationSettings.Controls.Add(labelProjectionSizeHeader);
            panelToothIlluminationSettings.Controls.Add(labelProjectionSizeValue);
            panelToothIlluminationSettings.Controls.Add(labelProjectionSize);
            panelToothIlluminationSettings.Controls.Add(labelTeethToRemoveColor);
            panelToothIlluminationSettings.Controls.Add(buttonTeethToKeepColor);
            panelToothIlluminationSettings.Controls.Add(buttonTeethToRemoveColor);
            panelToothIlluminationSettings.Controls.Add(labelTeethToKeepColor);
            panelToothIlluminationSettings.Controls.Add(checkBoxShowTeethToRemove);
            panelToothIlluminationSettings.Controls.Add(labelIlluminationColors);
            panelToothIlluminationSettings.Controls.Add(labelToothIllumination);
            panelToothIlluminationSettings.Controls.Add(checkBoxShowTeethToKeep);
            panelToothIlluminationSettings.Controls.Add(trackBarIlluminatedCircleDiameter);
            panelToothIlluminationSettings.Location = new Point(25, 28);
            panelToothIlluminationSettings.Name = "panelToothIlluminationSettings";
            panelToothIlluminationSettings.Size = new Size(369, 513);
            panelToothIlluminationSettings.TabIndex = 52;
            // 
            // checkBoxProjectBusyIndicator
            // 
            checkBoxProjectBusyIndicator.AutoSize = true;
            checkBoxProjectBusyIndicator.BackColor = Color.Transparent;
            checkBoxProjectBusyIndicator.BackColorNormal = Color.Transparent;
            checkBoxProjectBusyIndicator.BorderColorDisabled = null;
            checkBoxProjectBusyIndicator.ButtonText = "Show animation during data processing";
            checkBoxProjectBusyIndicator.Checked = true;
            checkBoxProjectBusyIndicator.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxProjectBusyIndicator.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxProjectBusyIndicator.FlatStyle = FlatStyle.Flat;
            checkBoxProjectBusyIndicator.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxProjectBusyIndicator.ForeColor = Color.White;
            checkBoxProjectBusyIndicator.IsToggleButton = true;
            checkBoxProjectBusyIndicator.Location = new Point(3, 289);
            checkBoxProjectBusyIndicator.Margin = new Padding(0, 0, 0, 8);
            checkBoxProjectBusyIndicator.MaximumSize = new Size(0, 20);
            checkBoxProjectBusyIndicator.MinimumSize = new Size(0, 19);
            checkBoxProjectBusyIndicator.Name = "checkBoxProjectBusyIndicator";
            checkBoxProjectBusyIndicator.Size = new Size(247, 19);
            checkBoxProjectBusyIndicator.TabIndex = 58;
            checkBoxProjectBusyIndicator.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxProjectBusyIndicator.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxProjectBusyIndicator.Toggled = true;
            checkBoxProjectBusyIndicator.UseVisualStyleBackColor = true;
            // 
            // labelBusyIndicator
            // 
            labelBusyIndicator.AutoSize = true;
            labelBusyIndicator.FlatStyle = FlatStyle.Flat;
            labelBusyIndicator.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelBusyIndicator.Location = new Point(0, 264);
            labelBusyIndicator.MaximumSize = new Size(0, 20);
            labelBusyIndicator.MinimumSize = new Size(200, 20);
            labelBusyIndicator.Name = "labelBusyIndicator";
            labelBusyIndicator.Size = new Size(200, 20);
            labelBusyIndicator.TabIndex = 57;
            labelBusyIndicator.Text = "Busy Indicator";
            // 
            // labelProjectionSizeHeader
            // 
            labelProjectionSizeHeader.AutoSize = true;
            labelProjectionSizeHeader.FlatStyle = FlatStyle.Flat;
            labelProjectionSizeHeader.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelProjectionSizeHeader.Location = new Point(0, 84);
            labelProjectionSizeHeader.Name = "labelProjectionSizeHeader";
            labelProjectionSizeHeader.Size = new Size(31, 17);
            labelProjectionSizeHeader.TabIndex = 1;
            labelProjectionSizeHeader.Text = "Size";
            // 
            // labelProjectionSizeValue
            // 
            labelProjectionSizeValue.AutoSize = true;
            labelProjectionSizeValue.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelProjectionSizeValue.Location = new Point(205, 123);
            labelProjectionSizeValue.MinimumSize = new Size(0, 20);
            labelProjectionSizeValue.Name = "labelProjectionSizeValue";
            labelProjectionSizeValue.Size = new Size(14, 20);
            labelProjectionSizeValue.TabIndex = 56;
            labelProjectionSizeValue.Text = "0";
            // 
            // labelProjectionSize
            // 
            labelProjectionSize.AutoSize = true;
            labelProjectionSize.FlatStyle = FlatStyle.Flat;
            labelProjectionSize.Font = new Font("Segoe UI", 9F);
            labelProjectionSize.Location = new Point(0, 113);
            labelProjectionSize.Name = "labelProjectionSize";
            labelProjectionSize.Size = new Size(149, 15);
            labelProjectionSize.TabIndex = 0;
            labelProjectionSize.Text = "Projection diameter in mm";
            // 
            // labelTeethToRemoveColor
            // 
            labelTeethToRemoveColor.AutoSize = true;
            labelTeethToRemoveColor.FlatStyle = FlatStyle.Flat;
            labelTeethToRemoveColor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelTeethToRemoveColor.Location = new Point(27, 215);
            labelTeethToRemoveColor.Name = "labelTeethToRemoveColor";
            labelTeethToRemoveColor.Size = new Size(116, 15);
            labelTeethToRemoveColor.TabIndex = 6;
            labelTeethToRemoveColor.Text = "indicating \"Remove\"";
            // 
            // buttonTeethToKeepColor
            // 
            buttonTeethToKeepColor.BackColor = Color.Lime;
            buttonTeethToKeepColor.FlatStyle = FlatStyle.Flat;
            buttonTeethToKeepColor.Location = new Point(3, 192);
            buttonTeethToKeepColor.Name = "buttonTeethToKeepColor";
            buttonTeethToKeepColor.Size = new Size(18, 18);
            buttonTeethToKeepColor.TabIndex = 3;
            buttonTeethToKeepColor.UseVisualStyleBackColor = false;
            buttonTeethToKeepColor.Click += anyColorPickingButton_Clicked;
            // 
            // buttonTeethToRemoveColor
            // 
            buttonTeethToRemoveColor.BackColor = Color.Red;
            buttonTeethToRemoveColor.FlatStyle = FlatStyle.Flat;
            buttonTeethToRemoveColor.Location = new Point(3, 215);
            buttonTeethToRemoveColor.Name = "buttonTeethToRemoveColor";
            buttonTeethToRemoveColor.Size = new Size(18, 18);
            buttonTeethToRemoveColor.TabIndex = 5;
            buttonTeethToRemoveColor.UseVisualStyleBackColor = false;
            buttonTeethToRemoveColor.Click += anyColorPickingButton_Clicked;
            // 
            // labelTeethToKeepColor
            // 
            labelTeethToKeepColor.AutoSize = true;
            labelTeethToKeepColor.FlatStyle = FlatStyle.Flat;
            labelTeethToKeepColor.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelTeethToKeepColor.Location = new Point(27, 192);
            labelTeethToKeepColor.Name = "labelTeethToKeepColor";
            labelTeethToKeepColor.Size = new Size(99, 15);
            labelTeethToKeepColor.TabIndex = 4;
            labelTeethToKeepColor.Text = "indicating \"Keep\"";
            // 
            // checkBoxShowTeethToRemove
            // 
            checkBoxShowTeethToRemove.AutoSize = true;
            checkBoxShowTeethToRemove.BackColor = Color.Transparent;
            checkBoxShowTeethToRemove.BackColorNormal = Color.Transparent;
            checkBoxShowTeethToRemove.BorderColorDisabled = null;
            checkBoxShowTeethToRemove.ButtonText = "Show teeth to be removed";
            checkBoxShowTeethToRemove.Checked = true;
            checkBoxShowTeethToRemove.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxShowTeethToRemove.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxShowTeethToRemove.FlatStyle = FlatStyle.Flat;
            checkBoxShowTeethToRemove.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxShowTeethToRemove.ForeColor = Color.White;
            checkBoxShowTeethToRemove.IsToggleButton = true;
            checkBoxShowTeethToRemove.Location = new Point(3, 54);
            checkBoxShowTeethToRemove.Margin = new Padding(0, 0, 0, 6);
            checkBoxShowTeethToRemove.MaximumSize = new Size(0, 20);
            checkBoxShowTeethToRemove.MinimumSize = new Size(0, 19);
            checkBoxShowTeethToRemove.Name = "checkBoxShowTeethToRemove";
            checkBoxShowTeethToRemove.Size = new Size(176, 19);
            checkBoxShowTeethToRemove.TabIndex = 1;
            checkBoxShowTeethToRemove.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxShowTeethToRemove.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxShowTeethToRemove.Toggled = true;
            checkBoxShowTeethToRemove.UseVisualStyleBackColor = true;
            checkBoxShowTeethToRemove.CheckedChanged += checkBoxShowTeethToRemove_CheckedChanged;
            // 
            // labelIlluminationColors
            // 
            labelIlluminationColors.AutoSize = true;
            labelIlluminationColors.FlatStyle = FlatStyle.Flat;
            labelIlluminationColors.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelIlluminationColors.Location = new Point(0, 163);
            labelIlluminationColors.MaximumSize = new Size(0, 20);
            labelIlluminationColors.MinimumSize = new Size(200, 20);
            labelIlluminationColors.Name = "labelIlluminationColors";
            labelIlluminationColors.Size = new Size(200, 20);
            labelIlluminationColors.TabIndex = 51;
            labelIlluminationColors.Text = "Colors";
            // 
            // labelToothIllumination
            // 
            labelToothIllumination.AutoSize = true;
            labelToothIllumination.FlatStyle = FlatStyle.Flat;
            labelToothIllumination.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelToothIllumination.Location = new Point(0, 0);
            labelToothIllumination.MaximumSize = new Size(0, 20);
            labelToothIllumination.MinimumSize = new Size(200, 20);
            labelToothIllumination.Name = "labelToothIllumination";
            labelToothIllumination.Size = new Size(200, 20);
            labelToothIllumination.TabIndex = 47;
            labelToothIllumination.Text = "Illuminate Tooth Positions";
            // 
            // checkBoxShowTeethToKeep
            // 
            checkBoxShowTeethToKeep.AutoSize = true;
            checkBoxShowTeethToKeep.BackColor = Color.Transparent;
            checkBoxShowTeethToKeep.BackColorNormal = Color.Transparent;
            checkBoxShowTeethToKeep.BorderColorDisabled = null;
            checkBoxShowTeethToKeep.ButtonText = "Show teeth to be kept";
            checkBoxShowTeethToKeep.Checked = true;
            checkBoxShowTeethToKeep.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxShowTeethToKeep.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxShowTeethToKeep.FlatStyle = FlatStyle.Flat;
            checkBoxShowTeethToKeep.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxShowTeethToKeep.ForeColor = Color.White;
            checkBoxShowTeethToKeep.IsToggleButton = true;
            checkBoxShowTeethToKeep.Location = new Point(3, 29);
            checkBoxShowTeethToKeep.Margin = new Padding(0, 0, 0, 8);
            checkBoxShowTeethToKeep.MaximumSize = new Size(0, 20);
            checkBoxShowTeethToKeep.MinimumSize = new Size(0, 19);
            checkBoxShowTeethToKeep.Name = "checkBoxShowTeethToKeep";
            checkBoxShowTeethToKeep.Size = new Size(152, 19);
            checkBoxShowTeethToKeep.TabIndex = 0;
            checkBoxShowTeethToKeep.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxShowTeethToKeep.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxShowTeethToKeep.Toggled = true;
            checkBoxShowTeethToKeep.UseVisualStyleBackColor = true;
            checkBoxShowTeethToKeep.CheckedChanged += checkBoxShowTeethToKeep_CheckedChanged;
            // 
            // trackBarIlluminatedCircleDiameter
            // 
            trackBarIlluminatedCircleDiameter.BarColor = Color.LightGray;
            trackBarIlluminatedCircleDiameter.HandleColor = Color.Orange;
            trackBarIlluminatedCircleDiameter.HandleColorMouseOver = Color.LightPink;
            trackBarIlluminatedCircleDiameter.HandleSize = 12F;
            trackBarIlluminatedCircleDiameter.LargeChange = 1;
            trackBarIlluminatedCircleDiameter.Location = new Point(0, 125);
            trackBarIlluminatedCircleDiameter.Maximum = 14;
            trackBarIlluminatedCircleDiameter.MaximumSize = new Size(200, 43);
            trackBarIlluminatedCircleDiameter.Name = "trackBarIlluminatedCircleDiameter";
            trackBarIlluminatedCircleDiameter.Size = new Size(200, 45);
            trackBarIlluminatedCircleDiameter.TabIndex = 2;
            trackBarIlluminatedCircleDiameter.Value = 5;
            trackBarIlluminatedCircleDiameter.ValueChanged += trackBarIlluminatedCircleDiameter_ValueChanged;
            // 
            // checkBoxInteriorProjecterShowLogo
            // 
            checkBoxInteriorProjecterShowLogo.AutoSize = true;
            checkBoxInteriorProjecterShowLogo.BackColor = Color.Transparent;
            checkBoxInteriorProjecterShowLogo.BackColorNormal = Color.Transparent;
            checkBoxInteriorProjecterShowLogo.BorderColorDisabled = null;
            checkBoxInteriorProjecterShowLogo.ButtonText = "Show logo";
            checkBoxInteriorProjecterShowLogo.Checked = true;
            checkBoxInteriorProjecterShowLogo.FlatAppearance.MouseDownBackColor = Color.Transparent;
            checkBoxInteriorProjecterShowLogo.FlatAppearance.MouseOverBackColor = Color.Transparent;
            checkBoxInteriorProjecterShowLogo.FlatStyle = FlatStyle.Flat;
            checkBoxInteriorProjecterShowLogo.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkBoxInteriorProjecterShowLogo.ForeColor = Color.White;
            checkBoxInteriorProjecterShowLogo.IsToggleButton = true;
            checkBoxInteriorProjecterShowLogo.Location = new Point(503, 57);
            checkBoxInteriorProjecterShowLogo.Margin = new Padding(0, 0, 0, 6);
            checkBoxInteriorProjecterShowLogo.MaximumSize = new Size(0, 20);
            checkBoxInteriorProjecterShowLogo.MinimumSize = new Size(0, 19);
            checkBoxInteriorProjecterShowLogo.Name = "checkBoxInteriorProjecterShowLogo";
            checkBoxInteriorProjecterShowLogo.Size = new Size(93, 19);
            checkBoxInteriorProjecterShowLogo.TabIndex = 0;
            checkBoxInteriorProjecterShowLogo.TextAlignment = ContentAlignment.MiddleLeft;
            checkBoxInteriorProjecterShowLogo.TextPadding = new Padding(20, 0, 0, 0);
            checkBoxInteriorProjecterShowLogo.Toggled = true;
            checkBoxInteriorProjecterShowLogo.UseVisualStyleBackColor = true;
            // 
            // labelOptimalCompanyLogoSize
            // 
            labelOptimalCompanyLogoSize.AutoSize = true;
            labelOptimalCompanyLogoSize.Cursor = Cursors.Default;
            labelOptimalCompanyLogoSize.FlatStyle = FlatStyle.Flat;
            labelOptimalCompanyLogoSize.Font = new Font("Segoe UI", 9F);
            labelOptimalCompanyLogoSize.ForeColor = SystemColors.ControlText;
            labelOptimalCompanyLogoSize.Location = new Point(503, 84);
            labelOptimalCompanyLogoSize.Name = "labelOptimalCompanyLogoSize";
            labelOptimalCompanyLogoSize.Size = new Size(134, 15);
            labelOptimalCompanyLogoSize.TabIndex = 14;
            labelOptimalCompanyLogoSize.Text = "Optimal size is 450 x 420";
            labelOptimalCompanyLogoSize.Visible = false;
            // 
            // buttonResetCompanyLogo
            // 
            buttonResetCompanyLogo.BackColor = Color.FromArgb(225, 225, 225);
            buttonResetCompanyLogo.BackColorNormal = Color.FromArgb(225, 225, 225);
            buttonResetCompanyLogo.BorderColorDisabled = null;
            buttonResetCompanyLogo.Borders = FlatGUI.Borders.All;
            buttonResetCompanyLogo.ButtonText = "";
            buttonResetCompanyLogo.FlatAppearance.BorderSize = 0;
            buttonResetCompanyLogo.FlatAppearance.MouseDownBackColor = Color.FromArgb(225, 225, 225);
            buttonResetCompanyLogo.FlatAppearance.MouseOverBackColor = Color.FromArgb(225, 225, 225);
            buttonResetCompanyLogo.FlatStyle = FlatStyle.Flat;
            buttonResetCompanyLogo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            buttonResetCompanyLogo.Location = new Point(621, 239);
            buttonResetCompanyLogo.Margin = new Padding(0);
            buttonResetCompanyLogo.Name = "buttonResetCompanyLogo";
            buttonResetCompanyLogo.Size = new Size(107, 23);
            buttonResetCompanyLogo.TabIndex = 2;
            buttonResetCompanyLogo.TextAlignment = ContentAlignment.MiddleCenter;
            buttonResetCompanyLogo.UseVisualStyleBackColor = false;
            buttonResetCompanyLogo.Visible = false;
            buttonResetCompanyLogo.Click += buttonResetCompanyLogo_Click;
            // 
            // buttonBrowseCompanyLogo
            // 
            buttonBrowseCompanyLogo.BackColor = Color.FromArgb(225, 225, 225);
            buttonBrowseCompanyLogo.BackColorNormal = Color.FromArgb(225, 225, 225);
            buttonBrowseCompanyLogo.BorderColorDisabled = null;
            buttonBrowseCompanyLogo.Borders = FlatGUI.Borders.All;
            buttonBrowseCompanyLogo.ButtonText = "";
            buttonBrowseCompanyLogo.FlatAppearance.BorderSize = 0;
            buttonBrowseCompanyLogo.FlatAppearance.MouseDownBackColor = Color.FromArgb(225, 225, 225);
            buttonBrowseCompanyLogo.FlatAppearance.MouseOverBackColor = Color.FromArgb(225, 225, 225);
            buttonBrowseCompanyLogo.FlatStyle = FlatStyle.Flat;
            buttonBrowseCompanyLogo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            buttonBrowseCompanyLogo.Location = new Point(503, 239);
            buttonBrowseCompanyLogo.Margin = new Padding(0);
            buttonBrowseCompanyLogo.Name = "buttonBrowseCompanyLogo";
            buttonBrowseCompanyLogo.Size = new Size(107, 23);
            buttonBrowseCompanyLogo.TabIndex = 1;
            buttonBrowseCompanyLogo.TextAlignment = ContentAlignment.MiddleCenter;
            buttonBrowseCompanyLogo.UseVisualStyleBackColor = false;
            buttonBrowseCompanyLogo.Visible = false;
            buttonBrowseCompanyLogo.Click += buttonBrowseCompanyLogo_Click;
            // 
            // pictureBoxCompanyLogo
            // 
            pictureBoxCompanyLogo.Location = new Point(503, 111);
            pictureBoxCompanyLogo.Name = "pictureBoxCompanyLogo";
            pictureBoxCompanyLogo.Size = new Size(225, 110);
            pictureBoxCompanyLogo.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBoxCompanyLogo.TabIndex = 11;
            pictureBoxCompanyLogo.TabStop = false;
            pictureBoxCompanyLogo.Visible = false;
            // 
            // labelCompanyLogo
            // 
            labelCompanyLogo.AutoSize = true;
            labelCompanyLogo.Cursor = Cursors.Default;
            labelCompanyLogo.FlatStyle = FlatStyle.Flat;
            labelCompanyLogo.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelCompanyLogo.Location = new Point(500, 28);
            labelCompanyLogo.Name = "labelCompanyLogo";
            labelCompanyLogo.Size = new Size(100, 17);
            labelCompanyLogo.TabIndex = 10;
            labelCompanyLogo.Text = "Company Logo";
            labelCompanyLogo.Visible = false;
            // 
            // panelSettingsTitle
            // 
            panelSettingsTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelSettingsTitle.BackColor = Color.White;
            panelSettingsTitle.Controls.Add(labelSettings);
            panelSettingsTitle.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            panelSettingsTitle.Location = new Point(0, 0);
            panelSettingsTitle.Margin = new Padding(0);
            panelSettingsTitle.Name = "panelSettingsTitle";
            panelSettingsTitle.Size = new Size(1013, 47);
            panelSettingsTitle.TabIndex = 3;
            // 
            // labelSettings
            // 
            labelSettings.AutoSize = true;
            labelSettings.FlatStyle = FlatStyle.Flat;
            labelSettings.Font = new Font("Segoe UI", 18F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelSettings.ForeColor = Color.FromArgb(87, 37, 110);
            labelSettings.Location = new Point(8, 5);
            labelSettings.Name = "labelSettings";
            labelSettings.Size = new Size(100, 32);
            labelSettings.TabIndex = 3;
            labelSettings.Text = "Settings";
            labelSettings.TextAlign = ContentAlignment.TopCenter;
            // 
            // panelBottomButtonBar
            // 
            panelBottomButtonBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panelBottomButtonBar.BackColor = Color.FromArgb(82, 82, 91);
            panelBottomButtonBar.Controls.Add(buttonOk);
            panelBottomButtonBar.Controls.Add(buttonCancel);
            panelBottomButtonBar.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            panelBottomButtonBar.Location = new Point(1, 628);
            panelBottomButtonBar.Name = "panelBottomButtonBar";
            panelBottomButtonBar.Size = new Size(1011, 68);
            panelBottomButtonBar.TabIndex = 4;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.BackColor = Color.FromArgb(55, 151, 114);
            buttonOk.BackColorNormal = Color.White;
            buttonOk.BackgroundImageLayout = ImageLayout.None;
            buttonOk.BorderColorDisabled = null;
            buttonOk.ButtonText = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.FlatAppearance.BorderSize = 0;
            buttonOk.FlatStyle = FlatStyle.Flat;
            buttonOk.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            buttonOk.ForeColor = SystemColors.HighlightText;
            buttonOk.Location = new Point(656, 10);
            buttonOk.Margin = new Padding(0);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(155, 48);
            buttonOk.TabIndex = 1;
            buttonOk.TextAlignment = ContentAlignment.MiddleCenter;
            buttonOk.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.BackColor = Color.FromArgb(216, 105, 79);
            buttonCancel.BackColorNormal = Color.White;
            buttonCancel.BorderColorDisabled = null;
            buttonCancel.ButtonText = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.FlatAppearance.BorderSize = 0;
            buttonCancel.FlatStyle = FlatStyle.Flat;
            buttonCancel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            buttonCancel.ForeColor = SystemColors.HighlightText;
            buttonCancel.Location = new Point(836, 10);
            buttonCancel.Margin = new Padding(0);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(155, 48);
            buttonCancel.TabIndex = 0;
            buttonCancel.TextAlignment = ContentAlignment.MiddleCenter;
            buttonCancel.UseVisualStyleBackColor = false;
            // 
            // panelBottomBarBorder
            // 
            panelBottomBarBorder.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panelBottomBarBorder.BackColor = Color.FromArgb(44, 48, 50);
            panelBottomBarBorder.Location = new Point(0, 627);
            panelBottomBarBorder.Name = "panelBottomBarBorder";
            panelBottomBarBorder.Size = new Size(1013, 70);
            panelBottomBarBorder.TabIndex = 45;
            // 
            // panelVerticalRightBorder
            // 
            panelVerticalRightBorder.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            panelVerticalRightBorder.BackColor = Color.FromArgb(135, 139, 142);
            panelVerticalRightBorder.Location = new Point(1012, 0);
            panelVerticalRightBorder.Name = "panelVerticalRightBorder";
            panelVerticalRightBorder.Size = new Size(1, 627);
            panelVerticalRightBorder.TabIndex = 45;
            // 
            // panelVerticalBorderLeft
            // 
            panelVerticalBorderLeft.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            panelVerticalBorderLeft.BackColor = Color.FromArgb(135, 139, 142);
            panelVerticalBorderLeft.Location = new Point(0, 0);
            panelVerticalBorderLeft.Name = "panelVerticalBorderLeft";
            panelVerticalBorderLeft.Size = new Size(1, 627);
            panelVerticalBorderLeft.TabIndex = 46;
            // 
            // panelTopBorder
            // 
            panelTopBorder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelTopBorder.BackColor = Color.FromArgb(135, 139, 142);
            panelTopBorder.Location = new Point(0, 0);
            panelTopBorder.Name = "panelTopBorder";
            panelTopBorder.Size = new Size(1013, 1);
            panelTopBorder.TabIndex = 47;
            // 
            // SOSettingsDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(1013, 697);
            Controls.Add(panelTopBorder);
            Controls.Add(panelVerticalBorderLeft);
            Controls.Add(panelVerticalRightBorder);
            Controls.Add(panelBottomButtonBar);
            Controls.Add(panelSettingsTitle);
            Controls.Add(panelBottomBarBorder);
            Controls.Add(tabControlSettings);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SOSettingsDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            FormClosing += NewSettingsDialog_FormClosing;
            Load += SOSettingsDialog_Load;
            tabPageTouchscreen.ResumeLayout(false);
            pTouchscreenCustomImage.ResumeLayout(false);
            pTouchscreenCustomImage.PerformLayout();
            flpTouchscreenCustomScreenSelect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pbTouchscreenImage).EndInit();
            pTouchscreenImageButtons.ResumeLayout(false);
            tabPageProcessing.ResumeLayout(false);
            tabPageProcessing.PerformLayout();
            tabControlSettings.ResumeLayout(false);
            tabPageGeneral.ResumeLayout(false);
            tabPageGeneral.PerformLayout();
            panelDentalNotation.ResumeLayout(false);
            panelDentalNotation.PerformLayout();
            panelProjectMode.ResumeLayout(false);
            panelProjectMode.PerformLayout();
            tabPageAppearance.ResumeLayout(false);
            tabPageAppearance.PerformLayout();
            panelThemes.ResumeLayout(false);
            panelThemes.PerformLayout();
            flowLayoutPanelApperanceAdvanced.ResumeLayout(false);
            flowLayoutPanelApperanceAdvanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)trackBarReflectivity).EndInit();
            ((System.ComponentModel.ISupportInitialize)trackBarReflectionBrightness).EndInit();
            tabPageScanning.ResumeLayout(false);
            tabPageScanning.PerformLayout();
            panelPresentationMode.ResumeLayout(false);
            panelPresentationMode.PerformLayout();
            panelTextureMode.ResumeLayout(false);
            panelTextureMode.PerformLayout();
            panelPlasterAppearance.ResumeLayout(false);
            panelPlasterAppearance.PerformLayout();
            flowLayoutPanelScanningRight.ResumeLayout(false);
            flowLayoutPanelScanningRight.PerformLayout();
            panelArticulatorScanWaitingDuration.ResumeLayout(false);
            panelArticulatorScanWaitingDuration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)flatTrackBarWaitingDuration).EndInit();
            tabPageExport.ResumeLayout(false);
            panelDiagnosticsData.ResumeLayout(false);
            panelDiagnosticsData.PerformLayout();
            panelAdvanced.ResumeLayout(false);
            panelAdvanced.PerformLayout();
            panelDataOrientation.ResumeLayout(false);
            panelDataOrientation.PerformLayout();
            panelCacheFolder.ResumeLayout(false);
            panelCacheFolder.PerformLayout();
            panelWorkFolder.ResumeLayout(false);
            panelWorkFolder.PerformLayout();
            tabPageUxModule.ResumeLayout(false);
            tabPageUxModule.PerformLayout();
            panelAccessibility.ResumeLayout(false);
            panelAccessibility.PerformLayout();
            panelToothIlluminationSettings.ResumeLayout(false);
            panelToothIlluminationSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)trackBarIlluminatedCircleDiameter).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxCompanyLogo).EndInit();
            panelSettingsTitle.ResumeLayout(false);
            panelSettingsTitle.PerformLayout();
            panelBottomButtonBar.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
