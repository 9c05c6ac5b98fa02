using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using DentInfoModul;
using RalsaVia;
using SO_Resources;

namespace ActivityGUIElements
{
	public partial class AGSettingsDialog : System.Windows.Forms.Form, ISettingsDialog
	{
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            ActivityGUIElements.FlatGUI.BorderSizes borderSizes1 = new ActivityGUIElements.FlatGUI.BorderSizes();
            ActivityGUIElements.FlatGUI.BorderSizes borderSizes2 = new ActivityGUIElements.FlatGUI.BorderSizes();
            ActivityGUIElements.FlatGUI.BorderSizes borderSizes3 = new ActivityGUIElements.FlatGUI.BorderSizes();
            ActivityGUIElements.FlatGUI.BorderSizes borderSizes4 = new ActivityGUIElements.FlatGUI.BorderSizes();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AGSettingsDialog));
            this.labelResolution = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelPlasterAppearance = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelAppearanceAdvanced = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelReflectivity = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelReflectionBrightness = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelShadowColor = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelRescanColor = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelMultiDieColor = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelObjectColor = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelColors = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.tabControlSettings = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.checkBoxUseStandardMouseButtonAssignment = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.panelDentalNotation = new System.Windows.Forms.Panel();
            this.labelDentalNotation = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.radioButtonDentalNotationFDI = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonDentalNotationUNS = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.labelAdvancedSettings = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.checkBoxEnableStandBy = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxMoveToToothPresantionPosition = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.labelLanguage = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.comboBoxLanguage = new ActivityGUIElements.FlatGUI.FlatComboBox();
            this.tabPageAppearance = new System.Windows.Forms.TabPage();
            this.panelThemes = new System.Windows.Forms.Panel();
            this.radioButtonLightTheme = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonDefaultTheme = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonDarkTheme = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.labelThemes = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelRestartToActivateTheme = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelRendering = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.checkBoxHideToolBar = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.labelReflectivityValue = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.labelReflectionBrightnessValue = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.buttonShadowColor = new System.Windows.Forms.Button();
            this.buttonRescanObjectColor = new System.Windows.Forms.Button();
            this.buttonMultiDieColor = new System.Windows.Forms.Button();
            this.buttonObjectColor = new System.Windows.Forms.Button();
            this.checkBoxShowShadowInRescanMode = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxShowMeasurementInHighResolution = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxDisplayPointcloudWhileMoving = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxShowToothNumber = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.trackBarReflectionBrightness = new ActivityGUIElements.FlatGUI.FlatTrackBar();
            this.trackBarReflectivity = new ActivityGUIElements.FlatGUI.FlatTrackBar();
            this.tabPageScanning = new System.Windows.Forms.TabPage();
            this.panelAdvancedScanOptions = new System.Windows.Forms.Panel();
            this.labelScanningAdvanced = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.checkBoxAlwaysEnterRescanMode = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxScanWaxUpFirst = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxScanAestheticPlateFirst = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.panelFullImpressionProjects = new System.Windows.Forms.Panel();
            this.labelDigitalImpressionProjects = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.radioButtonUseNormalInDigitalImpressionProjects = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonUseVestibularForDigitalImpressionsProjects = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.panelModelScanProjects = new System.Windows.Forms.Panel();
            this.labelModelScanProjects = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.radioButtonUseAllInForModelScanProjects = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonUseCompleteJawForModelScansProjects = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonUseManualSelectionForModelScanProjects = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.panelPresentationMode = new System.Windows.Forms.Panel();
            this.labelPresentationMode = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.radioButtonPresentationModeSingleTooth = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonPresentationModeSecondDie = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonPresentationModeMultiDie = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.panelTextureMode = new System.Windows.Forms.Panel();
            this.labelTextureMode = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.radioButtonTextureModeDisabled = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonTextureModeMonochrome = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonTextureModeColor = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.panelPlasterAppearance = new System.Windows.Forms.Panel();
            this.radioButtonPlasterBright = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonPlasterMedium = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.radioButtonPlasterDark = new ActivityGUIElements.FlatGUI.FlatRadioButton();
            this.checkBoxHighResolutionScanning = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.tabPageProcessing = new System.Windows.Forms.TabPage();
            this.checkBoxAllowCuttingOnMeasurements = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxMatchingDuringScanning = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxMatchLayersAtOnce = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.labelProcessingAdvanced = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.checkBoxCutoutMultiDieAdapterAutomatically = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxUseCuttingPlane = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.labelCuttingTools = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.tabPageExport = new System.Windows.Forms.TabPage();
            this.checkBoxCreateAdditionalVestibularMesh = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.panelCacheFolder = new System.Windows.Forms.Panel();
            this.labelCacheFolder = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.textBoxCacheFolder = new System.Windows.Forms.TextBox();
            this.buttonBrowseCacheFolder = new System.Windows.Forms.Button();
            this.checkBoxUseCacheFolder = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.textBoxWorkFolder = new ActivityGUIElements.FlatGUI.FlatTextInputBox();
            this.checkBoxExtendedLogging = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.checkBoxSaveDebugData = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.labelDiagnosticTools = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.checkBoxAlsoSaveMeshesAsStl = new ActivityGUIElements.FlatGUI.FlatCheckBox();
            this.labelExportAdvanced = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.buttonBrowseWorkFolder = new System.Windows.Forms.Button();
            this.labelWorkFolder = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.panelSettingsTitle = new System.Windows.Forms.Panel();
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.labelSettings = new ActivityGUIElements.FlatGUI.FlatLabel();
            this.panelBottomButtonBar = new System.Windows.Forms.Panel();
            this.panelDividingLine = new System.Windows.Forms.Panel();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelBottomBarBackground = new System.Windows.Forms.Panel();
            this.tabControlSettings.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.panelDentalNotation.SuspendLayout();
            this.tabPageAppearance.SuspendLayout();
            this.panelThemes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarReflectionBrightness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarReflectivity)).BeginInit();
            this.tabPageScanning.SuspendLayout();
            this.panelAdvancedScanOptions.SuspendLayout();
            this.panelFullImpressionProjects.SuspendLayout();
            this.panelModelScanProjects.SuspendLayout();
            this.panelPresentationMode.SuspendLayout();
            this.panelTextureMode.SuspendLayout();
            this.panelPlasterAppearance.SuspendLayout();
            this.tabPageProcessing.SuspendLayout();
            this.tabPageExport.SuspendLayout();
            this.panelCacheFolder.SuspendLayout();
            this.panelSettingsTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.panelBottomButtonBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelResolution
            // 
            this.labelResolution.AutoSize = true;
            this.labelResolution.BorderColor = System.Drawing.Color.Black;
            this.labelResolution.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            borderSizes1.Bottom = 0;
            borderSizes1.Left = 0;
            borderSizes1.Right = 0;
            borderSizes1.Top = 0;
            this.labelResolution.BorderSizes = borderSizes1;
            this.labelResolution.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelResolution.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelResolution.Location = new System.Drawing.Point(25, 404);
            this.labelResolution.Margin = new System.Windows.Forms.Padding(0);
            this.labelResolution.Name = "labelResolution";
            this.labelResolution.Size = new System.Drawing.Size(72, 17);
            this.labelResolution.TabIndex = 2;
            this.labelResolution.Text = "Resolution";
            this.labelResolution.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelResolution.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelPlasterAppearance
            // 
            this.labelPlasterAppearance.AutoSize = true;
            this.labelPlasterAppearance.BorderColor = System.Drawing.Color.Black;
            this.labelPlasterAppearance.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            borderSizes2.Bottom = 0;
            borderSizes2.Left = 0;
            borderSizes2.Right = 0;
            borderSizes2.Top = 0;
            this.labelPlasterAppearance.BorderSizes = borderSizes2;
            this.labelPlasterAppearance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelPlasterAppearance.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPlasterAppearance.Location = new System.Drawing.Point(2, 5);
            this.labelPlasterAppearance.Margin = new System.Windows.Forms.Padding(0);
            this.labelPlasterAppearance.Name = "labelPlasterAppearance";
            this.labelPlasterAppearance.Size = new System.Drawing.Size(125, 17);
            this.labelPlasterAppearance.TabIndex = 0;
            this.labelPlasterAppearance.Text = "Plaster Appearance";
            this.labelPlasterAppearance.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelPlasterAppearance.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelAppearanceAdvanced
            // 
            this.labelAppearanceAdvanced.AutoSize = true;
            this.labelAppearanceAdvanced.BorderColor = System.Drawing.Color.Black;
            this.labelAppearanceAdvanced.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelAppearanceAdvanced.BorderSizes = borderSizes2;
            this.labelAppearanceAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelAppearanceAdvanced.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppearanceAdvanced.Location = new System.Drawing.Point(480, 192);
            this.labelAppearanceAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.labelAppearanceAdvanced.Name = "labelAppearanceAdvanced";
            this.labelAppearanceAdvanced.Size = new System.Drawing.Size(68, 17);
            this.labelAppearanceAdvanced.TabIndex = 20;
            this.labelAppearanceAdvanced.Text = "Advanced";
            this.labelAppearanceAdvanced.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelAppearanceAdvanced.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelReflectivity
            // 
            this.labelReflectivity.AutoSize = true;
            this.labelReflectivity.BorderColor = System.Drawing.Color.Black;
            this.labelReflectivity.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelReflectivity.BorderSizes = borderSizes2;
            this.labelReflectivity.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelReflectivity.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.labelReflectivity.Location = new System.Drawing.Point(25, 115);
            this.labelReflectivity.Margin = new System.Windows.Forms.Padding(0);
            this.labelReflectivity.Name = "labelReflectivity";
            this.labelReflectivity.Size = new System.Drawing.Size(65, 15);
            this.labelReflectivity.TabIndex = 14;
            this.labelReflectivity.Text = "Reflectivity";
            this.labelReflectivity.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelReflectivity.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelReflectionBrightness
            // 
            this.labelReflectionBrightness.AutoSize = true;
            this.labelReflectionBrightness.BorderColor = System.Drawing.Color.Black;
            this.labelReflectionBrightness.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelReflectionBrightness.BorderSizes = borderSizes2;
            this.labelReflectionBrightness.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelReflectionBrightness.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.labelReflectionBrightness.Location = new System.Drawing.Point(25, 59);
            this.labelReflectionBrightness.Margin = new System.Windows.Forms.Padding(0);
            this.labelReflectionBrightness.Name = "labelReflectionBrightness";
            this.labelReflectionBrightness.Size = new System.Drawing.Size(118, 15);
            this.labelReflectionBrightness.TabIndex = 13;
            this.labelReflectionBrightness.Text = "Reflection Brightness";
            this.labelReflectionBrightness.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelReflectionBrightness.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelShadowColor
            // 
            this.labelShadowColor.AutoSize = true;
            this.labelShadowColor.BorderColor = System.Drawing.Color.Black;
            this.labelShadowColor.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelShadowColor.BorderSizes = borderSizes2;
            this.labelShadowColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelShadowColor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelShadowColor.Location = new System.Drawing.Point(507, 135);
            this.labelShadowColor.Margin = new System.Windows.Forms.Padding(0);
            this.labelShadowColor.Name = "labelShadowColor";
            this.labelShadowColor.Size = new System.Drawing.Size(79, 15);
            this.labelShadowColor.TabIndex = 11;
            this.labelShadowColor.Text = "Shadow color";
            this.labelShadowColor.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelShadowColor.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelRescanColor
            // 
            this.labelRescanColor.AutoSize = true;
            this.labelRescanColor.BorderColor = System.Drawing.Color.Black;
            this.labelRescanColor.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelRescanColor.BorderSizes = borderSizes2;
            this.labelRescanColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelRescanColor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRescanColor.Location = new System.Drawing.Point(507, 110);
            this.labelRescanColor.Margin = new System.Windows.Forms.Padding(0);
            this.labelRescanColor.Name = "labelRescanColor";
            this.labelRescanColor.Size = new System.Drawing.Size(130, 15);
            this.labelRescanColor.TabIndex = 10;
            this.labelRescanColor.Text = "Rescanned object color";
            this.labelRescanColor.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelRescanColor.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelMultiDieColor
            // 
            this.labelMultiDieColor.AutoSize = true;
            this.labelMultiDieColor.BorderColor = System.Drawing.Color.Black;
            this.labelMultiDieColor.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelMultiDieColor.BorderSizes = borderSizes2;
            this.labelMultiDieColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelMultiDieColor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMultiDieColor.Location = new System.Drawing.Point(507, 85);
            this.labelMultiDieColor.Margin = new System.Windows.Forms.Padding(0);
            this.labelMultiDieColor.Name = "labelMultiDieColor";
            this.labelMultiDieColor.Size = new System.Drawing.Size(140, 15);
            this.labelMultiDieColor.TabIndex = 9;
            this.labelMultiDieColor.Text = "multiDie/multiCase color";
            this.labelMultiDieColor.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelMultiDieColor.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelObjectColor
            // 
            this.labelObjectColor.AutoSize = true;
            this.labelObjectColor.BorderColor = System.Drawing.Color.Black;
            this.labelObjectColor.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelObjectColor.BorderSizes = borderSizes2;
            this.labelObjectColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelObjectColor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelObjectColor.Location = new System.Drawing.Point(508, 60);
            this.labelObjectColor.Margin = new System.Windows.Forms.Padding(0);
            this.labelObjectColor.Name = "labelObjectColor";
            this.labelObjectColor.Size = new System.Drawing.Size(72, 15);
            this.labelObjectColor.TabIndex = 8;
            this.labelObjectColor.Text = "Object color";
            this.labelObjectColor.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelObjectColor.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelColors
            // 
            this.labelColors.AutoSize = true;
            this.labelColors.BorderColor = System.Drawing.Color.Black;
            this.labelColors.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelColors.BorderSizes = borderSizes2;
            this.labelColors.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelColors.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelColors.Location = new System.Drawing.Point(480, 28);
            this.labelColors.Margin = new System.Windows.Forms.Padding(0);
            this.labelColors.Name = "labelColors";
            this.labelColors.Size = new System.Drawing.Size(46, 17);
            this.labelColors.TabIndex = 3;
            this.labelColors.Text = "Colors";
            this.labelColors.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelColors.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlSettings.Controls.Add(this.tabPageGeneral);
            this.tabControlSettings.Controls.Add(this.tabPageAppearance);
            this.tabControlSettings.Controls.Add(this.tabPageScanning);
            this.tabControlSettings.Controls.Add(this.tabPageProcessing);
            this.tabControlSettings.Controls.Add(this.tabPageExport);
            this.tabControlSettings.Font = new System.Drawing.Font("Segoe UI Semibold", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControlSettings.ItemSize = new System.Drawing.Size(100, 30);
            this.tabControlSettings.Location = new System.Drawing.Point(-4, 50);
            this.tabControlSettings.Margin = new System.Windows.Forms.Padding(0);
            this.tabControlSettings.Multiline = true;
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.Padding = new System.Drawing.Point(20, 0);
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.Size = new System.Drawing.Size(972, 585);
            this.tabControlSettings.TabIndex = 1;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.tabPageGeneral.BackColor = System.Drawing.Color.White;
            this.tabPageGeneral.Controls.Add(this.checkBoxUseStandardMouseButtonAssignment);
            this.tabPageGeneral.Controls.Add(this.panelDentalNotation);
            this.tabPageGeneral.Controls.Add(this.labelAdvancedSettings);
            this.tabPageGeneral.Controls.Add(this.checkBoxEnableStandBy);
            this.tabPageGeneral.Controls.Add(this.checkBoxMoveToToothPresantionPosition);
            this.tabPageGeneral.Controls.Add(this.labelLanguage);
            this.tabPageGeneral.Controls.Add(this.comboBoxLanguage);
            this.tabPageGeneral.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.tabPageGeneral.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPageGeneral.Location = new System.Drawing.Point(4, 34);
            this.tabPageGeneral.Margin = new System.Windows.Forms.Padding(0);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Size = new System.Drawing.Size(964, 547);
            this.tabPageGeneral.TabIndex = 0;
            this.tabPageGeneral.Text = "General";
            // 
            // checkBoxUseStandardMouseButtonAssignment
            // 
            this.checkBoxUseStandardMouseButtonAssignment.AutoSize = true;
            this.checkBoxUseStandardMouseButtonAssignment.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseStandardMouseButtonAssignment.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxUseStandardMouseButtonAssignment.BorderColorDisabled = null;
            this.checkBoxUseStandardMouseButtonAssignment.ButtonText = "Use standard mouse button assignment";
            this.checkBoxUseStandardMouseButtonAssignment.Checked = true;
            this.checkBoxUseStandardMouseButtonAssignment.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseStandardMouseButtonAssignment.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseStandardMouseButtonAssignment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxUseStandardMouseButtonAssignment.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxUseStandardMouseButtonAssignment.ForeColor = System.Drawing.Color.White;
            this.checkBoxUseStandardMouseButtonAssignment.IsToggleButton = true;
            this.checkBoxUseStandardMouseButtonAssignment.Location = new System.Drawing.Point(483, 107);
            this.checkBoxUseStandardMouseButtonAssignment.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxUseStandardMouseButtonAssignment.Name = "checkBoxUseStandardMouseButtonAssignment";
            this.checkBoxUseStandardMouseButtonAssignment.Size = new System.Drawing.Size(247, 23);
            this.checkBoxUseStandardMouseButtonAssignment.TabIndex = 29;
            this.checkBoxUseStandardMouseButtonAssignment.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxUseStandardMouseButtonAssignment.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxUseStandardMouseButtonAssignment.Toggled = true;
            this.checkBoxUseStandardMouseButtonAssignment.UseVisualStyleBackColor = true;
            // 
            // panelDentalNotation
            // 
            this.panelDentalNotation.AutoSize = true;
            this.panelDentalNotation.Controls.Add(this.labelDentalNotation);
            this.panelDentalNotation.Controls.Add(this.radioButtonDentalNotationFDI);
            this.panelDentalNotation.Controls.Add(this.radioButtonDentalNotationUNS);
            this.panelDentalNotation.Location = new System.Drawing.Point(23, 108);
            this.panelDentalNotation.Name = "panelDentalNotation";
            this.panelDentalNotation.Size = new System.Drawing.Size(130, 82);
            this.panelDentalNotation.TabIndex = 28;
            // 
            // labelDentalNotation
            // 
            this.labelDentalNotation.AutoSize = true;
            this.labelDentalNotation.BorderColor = System.Drawing.Color.Black;
            this.labelDentalNotation.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelDentalNotation.BorderSizes = borderSizes2;
            this.labelDentalNotation.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelDentalNotation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelDentalNotation.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDentalNotation.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelDentalNotation.Location = new System.Drawing.Point(2, 5);
            this.labelDentalNotation.Margin = new System.Windows.Forms.Padding(0);
            this.labelDentalNotation.Name = "labelDentalNotation";
            this.labelDentalNotation.Size = new System.Drawing.Size(105, 17);
            this.labelDentalNotation.TabIndex = 6;
            this.labelDentalNotation.Text = "Dental Notation";
            this.labelDentalNotation.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelDentalNotation.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // radioButtonDentalNotationFDI
            // 
            this.radioButtonDentalNotationFDI.AutoSize = true;
            this.radioButtonDentalNotationFDI.BackColor = System.Drawing.Color.White;
            this.radioButtonDentalNotationFDI.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonDentalNotationFDI.BorderColorDisabled = null;
            this.radioButtonDentalNotationFDI.ButtonText = "FDI (Europe)";
            this.radioButtonDentalNotationFDI.CircleBorderWidth = 2F;
            this.radioButtonDentalNotationFDI.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonDentalNotationFDI.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonDentalNotationFDI.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonDentalNotationFDI.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonDentalNotationFDI.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.radioButtonDentalNotationFDI.IsToggleButton = true;
            this.radioButtonDentalNotationFDI.Location = new System.Drawing.Point(6, 35);
            this.radioButtonDentalNotationFDI.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonDentalNotationFDI.Name = "radioButtonDentalNotationFDI";
            this.radioButtonDentalNotationFDI.RadioButtonsGroup = null;
            this.radioButtonDentalNotationFDI.Size = new System.Drawing.Size(107, 19);
            this.radioButtonDentalNotationFDI.TabIndex = 16;
            this.radioButtonDentalNotationFDI.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonDentalNotationFDI.TextPadding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            this.radioButtonDentalNotationFDI.Toggled = true;
            this.radioButtonDentalNotationFDI.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonDentalNotationFDI.UseVisualStyleBackColor = true;
            // 
            // radioButtonDentalNotationUNS
            // 
            this.radioButtonDentalNotationUNS.AutoSize = true;
            this.radioButtonDentalNotationUNS.BackColor = System.Drawing.Color.White;
            this.radioButtonDentalNotationUNS.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonDentalNotationUNS.BorderColorDisabled = null;
            this.radioButtonDentalNotationUNS.ButtonText = "UNS (US)";
            this.radioButtonDentalNotationUNS.CircleBorderWidth = 2F;
            this.radioButtonDentalNotationUNS.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonDentalNotationUNS.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonDentalNotationUNS.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonDentalNotationUNS.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonDentalNotationUNS.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.radioButtonDentalNotationUNS.ForeColor = System.Drawing.SystemColors.ControlText;
            this.radioButtonDentalNotationUNS.IsToggleButton = true;
            this.radioButtonDentalNotationUNS.Location = new System.Drawing.Point(6, 60);
            this.radioButtonDentalNotationUNS.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonDentalNotationUNS.Name = "radioButtonDentalNotationUNS";
            this.radioButtonDentalNotationUNS.RadioButtonsGroup = null;
            this.radioButtonDentalNotationUNS.Size = new System.Drawing.Size(90, 19);
            this.radioButtonDentalNotationUNS.TabIndex = 17;
            this.radioButtonDentalNotationUNS.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonDentalNotationUNS.TextPadding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            this.radioButtonDentalNotationUNS.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonDentalNotationUNS.UseVisualStyleBackColor = true;
            // 
            // labelAdvancedSettings
            // 
            this.labelAdvancedSettings.AutoSize = true;
            this.labelAdvancedSettings.BorderColor = System.Drawing.Color.Black;
            this.labelAdvancedSettings.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelAdvancedSettings.BorderSizes = borderSizes2;
            this.labelAdvancedSettings.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelAdvancedSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelAdvancedSettings.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAdvancedSettings.Location = new System.Drawing.Point(480, 28);
            this.labelAdvancedSettings.Margin = new System.Windows.Forms.Padding(0);
            this.labelAdvancedSettings.MinimumSize = new System.Drawing.Size(200, 0);
            this.labelAdvancedSettings.Name = "labelAdvancedSettings";
            this.labelAdvancedSettings.Size = new System.Drawing.Size(200, 17);
            this.labelAdvancedSettings.TabIndex = 12;
            this.labelAdvancedSettings.Text = "Advanced";
            this.labelAdvancedSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelAdvancedSettings.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelAdvancedSettings.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // checkBoxEnableStandBy
            // 
            this.checkBoxEnableStandBy.AutoSize = true;
            this.checkBoxEnableStandBy.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxEnableStandBy.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxEnableStandBy.BorderColorDisabled = null;
            this.checkBoxEnableStandBy.ButtonText = "Enable StandBy mode";
            this.checkBoxEnableStandBy.Checked = true;
            this.checkBoxEnableStandBy.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxEnableStandBy.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxEnableStandBy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxEnableStandBy.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxEnableStandBy.ForeColor = System.Drawing.Color.White;
            this.checkBoxEnableStandBy.IsToggleButton = true;
            this.checkBoxEnableStandBy.Location = new System.Drawing.Point(483, 57);
            this.checkBoxEnableStandBy.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxEnableStandBy.Name = "checkBoxEnableStandBy";
            this.checkBoxEnableStandBy.Size = new System.Drawing.Size(161, 23);
            this.checkBoxEnableStandBy.TabIndex = 10;
            this.checkBoxEnableStandBy.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxEnableStandBy.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxEnableStandBy.Toggled = true;
            this.checkBoxEnableStandBy.UseVisualStyleBackColor = true;
            // 
            // checkBoxMoveToToothPresantionPosition
            // 
            this.checkBoxMoveToToothPresantionPosition.AutoSize = true;
            this.checkBoxMoveToToothPresantionPosition.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxMoveToToothPresantionPosition.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxMoveToToothPresantionPosition.BorderColorDisabled = null;
            this.checkBoxMoveToToothPresantionPosition.ButtonText = "Move to tooth presentation position";
            this.checkBoxMoveToToothPresantionPosition.Checked = true;
            this.checkBoxMoveToToothPresantionPosition.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxMoveToToothPresantionPosition.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxMoveToToothPresantionPosition.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxMoveToToothPresantionPosition.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxMoveToToothPresantionPosition.ForeColor = System.Drawing.Color.White;
            this.checkBoxMoveToToothPresantionPosition.IsToggleButton = true;
            this.checkBoxMoveToToothPresantionPosition.Location = new System.Drawing.Point(483, 82);
            this.checkBoxMoveToToothPresantionPosition.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxMoveToToothPresantionPosition.Name = "checkBoxMoveToToothPresantionPosition";
            this.checkBoxMoveToToothPresantionPosition.Size = new System.Drawing.Size(238, 23);
            this.checkBoxMoveToToothPresantionPosition.TabIndex = 11;
            this.checkBoxMoveToToothPresantionPosition.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxMoveToToothPresantionPosition.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxMoveToToothPresantionPosition.Toggled = true;
            this.checkBoxMoveToToothPresantionPosition.UseVisualStyleBackColor = true;
            // 
            // labelLanguage
            // 
            this.labelLanguage.AutoSize = true;
            this.labelLanguage.BorderColor = System.Drawing.Color.Black;
            this.labelLanguage.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelLanguage.BorderSizes = borderSizes2;
            this.labelLanguage.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelLanguage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelLanguage.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLanguage.Location = new System.Drawing.Point(25, 28);
            this.labelLanguage.Margin = new System.Windows.Forms.Padding(0);
            this.labelLanguage.Name = "labelLanguage";
            this.labelLanguage.Size = new System.Drawing.Size(67, 17);
            this.labelLanguage.TabIndex = 9;
            this.labelLanguage.Text = "Language";
            this.labelLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelLanguage.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelLanguage.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.AllowDrop = true;
            this.comboBoxLanguage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.comboBoxLanguage.BackColorNormal = System.Drawing.Color.White;
            this.comboBoxLanguage.BorderColorDisabled = null;
            this.comboBoxLanguage.BoxStyle = ActivityGUIElements.FlatGUI.FlatComboBox.ComboBoxStyle.DefaultStyle;
            this.comboBoxLanguage.ButtonText = "";
            this.comboBoxLanguage.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.comboBoxLanguage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxLanguage.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxLanguage.Location = new System.Drawing.Point(28, 59);
            this.comboBoxLanguage.Margin = new System.Windows.Forms.Padding(0);
            this.comboBoxLanguage.MinimumSize = new System.Drawing.Size(150, 0);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.Size = new System.Drawing.Size(150, 23);
            this.comboBoxLanguage.TabIndex = 8;
            this.comboBoxLanguage.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.comboBoxLanguage.UseVisualStyleBackColor = false;
            // 
            // tabPageAppearance
            // 
            this.tabPageAppearance.BackColor = System.Drawing.Color.White;
            this.tabPageAppearance.Controls.Add(this.panelThemes);
            this.tabPageAppearance.Controls.Add(this.labelRestartToActivateTheme);
            this.tabPageAppearance.Controls.Add(this.labelRendering);
            this.tabPageAppearance.Controls.Add(this.checkBoxHideToolBar);
            this.tabPageAppearance.Controls.Add(this.labelReflectivityValue);
            this.tabPageAppearance.Controls.Add(this.labelReflectionBrightnessValue);
            this.tabPageAppearance.Controls.Add(this.buttonShadowColor);
            this.tabPageAppearance.Controls.Add(this.buttonRescanObjectColor);
            this.tabPageAppearance.Controls.Add(this.buttonMultiDieColor);
            this.tabPageAppearance.Controls.Add(this.buttonObjectColor);
            this.tabPageAppearance.Controls.Add(this.labelAppearanceAdvanced);
            this.tabPageAppearance.Controls.Add(this.checkBoxShowShadowInRescanMode);
            this.tabPageAppearance.Controls.Add(this.checkBoxShowMeasurementInHighResolution);
            this.tabPageAppearance.Controls.Add(this.checkBoxDisplayPointcloudWhileMoving);
            this.tabPageAppearance.Controls.Add(this.labelReflectivity);
            this.tabPageAppearance.Controls.Add(this.labelReflectionBrightness);
            this.tabPageAppearance.Controls.Add(this.labelShadowColor);
            this.tabPageAppearance.Controls.Add(this.labelRescanColor);
            this.tabPageAppearance.Controls.Add(this.labelMultiDieColor);
            this.tabPageAppearance.Controls.Add(this.labelObjectColor);
            this.tabPageAppearance.Controls.Add(this.labelColors);
            this.tabPageAppearance.Controls.Add(this.checkBoxShowToothNumber);
            this.tabPageAppearance.Controls.Add(this.trackBarReflectionBrightness);
            this.tabPageAppearance.Controls.Add(this.trackBarReflectivity);
            this.tabPageAppearance.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPageAppearance.Location = new System.Drawing.Point(4, 34);
            this.tabPageAppearance.Name = "tabPageAppearance";
            this.tabPageAppearance.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAppearance.Size = new System.Drawing.Size(964, 547);
            this.tabPageAppearance.TabIndex = 1;
            this.tabPageAppearance.Text = "Appearance";
            // 
            // panelThemes
            // 
            this.panelThemes.AutoSize = true;
            this.panelThemes.Controls.Add(this.radioButtonLightTheme);
            this.panelThemes.Controls.Add(this.radioButtonDefaultTheme);
            this.panelThemes.Controls.Add(this.radioButtonDarkTheme);
            this.panelThemes.Controls.Add(this.labelThemes);
            this.panelThemes.Location = new System.Drawing.Point(28, 191);
            this.panelThemes.Name = "panelThemes";
            this.panelThemes.Size = new System.Drawing.Size(343, 110);
            this.panelThemes.TabIndex = 53;
            // 
            // radioButtonLightTheme
            // 
            this.radioButtonLightTheme.AutoSize = true;
            this.radioButtonLightTheme.BackColor = System.Drawing.Color.White;
            this.radioButtonLightTheme.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonLightTheme.BorderColorDisabled = null;
            this.radioButtonLightTheme.ButtonText = "Light";
            this.radioButtonLightTheme.CircleBorderWidth = 2F;
            this.radioButtonLightTheme.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonLightTheme.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonLightTheme.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.radioButtonLightTheme.Location = new System.Drawing.Point(0, 55);
            this.radioButtonLightTheme.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonLightTheme.Name = "radioButtonLightTheme";
            this.radioButtonLightTheme.RadioButtonsGroup = null;
            this.radioButtonLightTheme.Size = new System.Drawing.Size(149, 19);
            this.radioButtonLightTheme.TabIndex = 52;
            this.radioButtonLightTheme.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonLightTheme.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonLightTheme.UseVisualStyleBackColor = true;
            // 
            // radioButtonDefaultTheme
            // 
            this.radioButtonDefaultTheme.AutoSize = true;
            this.radioButtonDefaultTheme.BackColor = System.Drawing.Color.White;
            this.radioButtonDefaultTheme.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonDefaultTheme.BorderColorDisabled = null;
            this.radioButtonDefaultTheme.ButtonText = "Standard";
            this.radioButtonDefaultTheme.CircleBorderWidth = 2F;
            this.radioButtonDefaultTheme.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonDefaultTheme.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonDefaultTheme.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.radioButtonDefaultTheme.Location = new System.Drawing.Point(0, 30);
            this.radioButtonDefaultTheme.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonDefaultTheme.Name = "radioButtonDefaultTheme";
            this.radioButtonDefaultTheme.RadioButtonsGroup = null;
            this.radioButtonDefaultTheme.Size = new System.Drawing.Size(149, 19);
            this.radioButtonDefaultTheme.TabIndex = 50;
            this.radioButtonDefaultTheme.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonDefaultTheme.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonDefaultTheme.UseVisualStyleBackColor = true;
            // 
            // radioButtonDarkTheme
            // 
            this.radioButtonDarkTheme.AutoSize = true;
            this.radioButtonDarkTheme.BackColor = System.Drawing.Color.White;
            this.radioButtonDarkTheme.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonDarkTheme.BorderColorDisabled = null;
            this.radioButtonDarkTheme.ButtonText = "Dark";
            this.radioButtonDarkTheme.CircleBorderWidth = 2F;
            this.radioButtonDarkTheme.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonDarkTheme.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonDarkTheme.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.radioButtonDarkTheme.Location = new System.Drawing.Point(0, 80);
            this.radioButtonDarkTheme.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonDarkTheme.Name = "radioButtonDarkTheme";
            this.radioButtonDarkTheme.RadioButtonsGroup = null;
            this.radioButtonDarkTheme.Size = new System.Drawing.Size(149, 19);
            this.radioButtonDarkTheme.TabIndex = 51;
            this.radioButtonDarkTheme.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonDarkTheme.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonDarkTheme.UseVisualStyleBackColor = true;
            // 
            // labelThemes
            // 
            this.labelThemes.AutoSize = true;
            this.labelThemes.BorderColor = System.Drawing.Color.Black;
            this.labelThemes.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelThemes.BorderSizes = borderSizes2;
            this.labelThemes.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelThemes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelThemes.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelThemes.Location = new System.Drawing.Point(-3, 1);
            this.labelThemes.Margin = new System.Windows.Forms.Padding(0);
            this.labelThemes.Name = "labelThemes";
            this.labelThemes.Size = new System.Drawing.Size(55, 17);
            this.labelThemes.TabIndex = 49;
            this.labelThemes.Text = "Themes";
            this.labelThemes.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelThemes.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelRestartToActivateTheme
            // 
            this.labelRestartToActivateTheme.AutoSize = true;
            this.labelRestartToActivateTheme.BackColor = System.Drawing.Color.Transparent;
            this.labelRestartToActivateTheme.BorderColor = System.Drawing.Color.Black;
            this.labelRestartToActivateTheme.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            borderSizes3.Bottom = 0;
            borderSizes3.Left = 0;
            borderSizes3.Right = 0;
            borderSizes3.Top = 0;
            this.labelRestartToActivateTheme.BorderSizes = borderSizes3;
            this.labelRestartToActivateTheme.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelRestartToActivateTheme.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelRestartToActivateTheme.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRestartToActivateTheme.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.labelRestartToActivateTheme.Location = new System.Drawing.Point(25, 279);
            this.labelRestartToActivateTheme.Margin = new System.Windows.Forms.Padding(0);
            this.labelRestartToActivateTheme.Name = "labelRestartToActivateTheme";
            this.labelRestartToActivateTheme.Size = new System.Drawing.Size(202, 13);
            this.labelRestartToActivateTheme.TabIndex = 52;
            this.labelRestartToActivateTheme.Text = "Restart the software to apply changes.";
            this.labelRestartToActivateTheme.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelRestartToActivateTheme.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelRestartToActivateTheme.TextColorNormal = System.Drawing.SystemColors.ControlText;
            this.labelRestartToActivateTheme.Visible = false;
            // 
            // labelRendering
            // 
            this.labelRendering.AutoSize = true;
            this.labelRendering.BorderColor = System.Drawing.Color.Black;
            this.labelRendering.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelRendering.BorderSizes = borderSizes2;
            this.labelRendering.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelRendering.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRendering.Location = new System.Drawing.Point(25, 28);
            this.labelRendering.Margin = new System.Windows.Forms.Padding(0);
            this.labelRendering.Name = "labelRendering";
            this.labelRendering.Size = new System.Drawing.Size(70, 17);
            this.labelRendering.TabIndex = 44;
            this.labelRendering.Text = "Rendering";
            this.labelRendering.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelRendering.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // checkBoxHideToolBar
            // 
            this.checkBoxHideToolBar.AutoSize = true;
            this.checkBoxHideToolBar.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxHideToolBar.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxHideToolBar.BorderColorDisabled = null;
            this.checkBoxHideToolBar.ButtonText = "Hide advanced Toolbar automatically";
            this.checkBoxHideToolBar.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxHideToolBar.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxHideToolBar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxHideToolBar.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxHideToolBar.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxHideToolBar.IsToggleButton = true;
            this.checkBoxHideToolBar.Location = new System.Drawing.Point(483, 319);
            this.checkBoxHideToolBar.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxHideToolBar.Name = "checkBoxHideToolBar";
            this.checkBoxHideToolBar.Size = new System.Drawing.Size(248, 23);
            this.checkBoxHideToolBar.TabIndex = 43;
            this.checkBoxHideToolBar.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxHideToolBar.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxHideToolBar.UseVisualStyleBackColor = true;
            // 
            // labelReflectivityValue
            // 
            this.labelReflectivityValue.AutoSize = true;
            this.labelReflectivityValue.BorderColor = System.Drawing.Color.Black;
            this.labelReflectivityValue.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelReflectivityValue.BorderSizes = borderSizes2;
            this.labelReflectivityValue.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelReflectivityValue.Location = new System.Drawing.Point(223, 136);
            this.labelReflectivityValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelReflectivityValue.MinimumSize = new System.Drawing.Size(0, 20);
            this.labelReflectivityValue.Name = "labelReflectivityValue";
            this.labelReflectivityValue.Size = new System.Drawing.Size(21, 20);
            this.labelReflectivityValue.TabIndex = 40;
            this.labelReflectivityValue.Text = "80";
            this.labelReflectivityValue.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelReflectivityValue.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // labelReflectionBrightnessValue
            // 
            this.labelReflectionBrightnessValue.AutoSize = true;
            this.labelReflectionBrightnessValue.BorderColor = System.Drawing.Color.Black;
            this.labelReflectionBrightnessValue.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelReflectionBrightnessValue.BorderSizes = borderSizes2;
            this.labelReflectionBrightnessValue.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelReflectionBrightnessValue.Location = new System.Drawing.Point(223, 80);
            this.labelReflectionBrightnessValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelReflectionBrightnessValue.MinimumSize = new System.Drawing.Size(0, 20);
            this.labelReflectionBrightnessValue.Name = "labelReflectionBrightnessValue";
            this.labelReflectionBrightnessValue.Size = new System.Drawing.Size(21, 20);
            this.labelReflectionBrightnessValue.TabIndex = 39;
            this.labelReflectionBrightnessValue.Text = "60";
            this.labelReflectionBrightnessValue.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelReflectionBrightnessValue.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // buttonShadowColor
            // 
            this.buttonShadowColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(112)))));
            this.buttonShadowColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonShadowColor.Location = new System.Drawing.Point(484, 134);
            this.buttonShadowColor.Name = "buttonShadowColor";
            this.buttonShadowColor.Size = new System.Drawing.Size(18, 18);
            this.buttonShadowColor.TabIndex = 37;
            this.buttonShadowColor.UseVisualStyleBackColor = false;
            this.buttonShadowColor.Click += new System.EventHandler(this.anyColorPickingButton_Clicked);
            // 
            // buttonRescanObjectColor
            // 
            this.buttonRescanObjectColor.BackColor = System.Drawing.Color.Silver;
            this.buttonRescanObjectColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRescanObjectColor.Location = new System.Drawing.Point(484, 109);
            this.buttonRescanObjectColor.Name = "buttonRescanObjectColor";
            this.buttonRescanObjectColor.Size = new System.Drawing.Size(18, 18);
            this.buttonRescanObjectColor.TabIndex = 36;
            this.buttonRescanObjectColor.UseVisualStyleBackColor = false;
            this.buttonRescanObjectColor.Click += new System.EventHandler(this.anyColorPickingButton_Clicked);
            // 
            // buttonMultiDieColor
            // 
            this.buttonMultiDieColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(170)))), ((int)(((byte)(125)))));
            this.buttonMultiDieColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonMultiDieColor.Location = new System.Drawing.Point(484, 84);
            this.buttonMultiDieColor.Name = "buttonMultiDieColor";
            this.buttonMultiDieColor.Size = new System.Drawing.Size(18, 18);
            this.buttonMultiDieColor.TabIndex = 35;
            this.buttonMultiDieColor.UseVisualStyleBackColor = false;
            this.buttonMultiDieColor.Click += new System.EventHandler(this.anyColorPickingButton_Clicked);
            // 
            // buttonObjectColor
            // 
            this.buttonObjectColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(188)))), ((int)(((byte)(95)))));
            this.buttonObjectColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonObjectColor.Location = new System.Drawing.Point(484, 59);
            this.buttonObjectColor.Name = "buttonObjectColor";
            this.buttonObjectColor.Size = new System.Drawing.Size(18, 18);
            this.buttonObjectColor.TabIndex = 34;
            this.buttonObjectColor.UseVisualStyleBackColor = false;
            this.buttonObjectColor.Click += new System.EventHandler(this.anyColorPickingButton_Clicked);
            // 
            // checkBoxShowShadowInRescanMode
            // 
            this.checkBoxShowShadowInRescanMode.AutoSize = true;
            this.checkBoxShowShadowInRescanMode.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowShadowInRescanMode.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxShowShadowInRescanMode.BorderColorDisabled = null;
            this.checkBoxShowShadowInRescanMode.ButtonText = "Show shadow in rescan mode";
            this.checkBoxShowShadowInRescanMode.Checked = true;
            this.checkBoxShowShadowInRescanMode.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowShadowInRescanMode.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowShadowInRescanMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxShowShadowInRescanMode.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxShowShadowInRescanMode.ForeColor = System.Drawing.Color.White;
            this.checkBoxShowShadowInRescanMode.IsToggleButton = true;
            this.checkBoxShowShadowInRescanMode.Location = new System.Drawing.Point(483, 269);
            this.checkBoxShowShadowInRescanMode.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxShowShadowInRescanMode.Name = "checkBoxShowShadowInRescanMode";
            this.checkBoxShowShadowInRescanMode.Size = new System.Drawing.Size(194, 23);
            this.checkBoxShowShadowInRescanMode.TabIndex = 19;
            this.checkBoxShowShadowInRescanMode.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxShowShadowInRescanMode.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxShowShadowInRescanMode.Toggled = true;
            this.checkBoxShowShadowInRescanMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowMeasurementInHighResolution
            // 
            this.checkBoxShowMeasurementInHighResolution.AutoSize = true;
            this.checkBoxShowMeasurementInHighResolution.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowMeasurementInHighResolution.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxShowMeasurementInHighResolution.BorderColorDisabled = null;
            this.checkBoxShowMeasurementInHighResolution.ButtonText = "Show measurements at the highest resolution";
            this.checkBoxShowMeasurementInHighResolution.Checked = true;
            this.checkBoxShowMeasurementInHighResolution.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowMeasurementInHighResolution.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowMeasurementInHighResolution.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxShowMeasurementInHighResolution.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxShowMeasurementInHighResolution.ForeColor = System.Drawing.Color.White;
            this.checkBoxShowMeasurementInHighResolution.IsToggleButton = true;
            this.checkBoxShowMeasurementInHighResolution.Location = new System.Drawing.Point(483, 244);
            this.checkBoxShowMeasurementInHighResolution.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxShowMeasurementInHighResolution.Name = "checkBoxShowMeasurementInHighResolution";
            this.checkBoxShowMeasurementInHighResolution.Size = new System.Drawing.Size(278, 23);
            this.checkBoxShowMeasurementInHighResolution.TabIndex = 18;
            this.checkBoxShowMeasurementInHighResolution.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxShowMeasurementInHighResolution.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxShowMeasurementInHighResolution.Toggled = true;
            this.checkBoxShowMeasurementInHighResolution.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisplayPointcloudWhileMoving
            // 
            this.checkBoxDisplayPointcloudWhileMoving.AutoSize = true;
            this.checkBoxDisplayPointcloudWhileMoving.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDisplayPointcloudWhileMoving.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxDisplayPointcloudWhileMoving.BorderColorDisabled = null;
            this.checkBoxDisplayPointcloudWhileMoving.ButtonText = "Display point cloud while moving objects";
            this.checkBoxDisplayPointcloudWhileMoving.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxDisplayPointcloudWhileMoving.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxDisplayPointcloudWhileMoving.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDisplayPointcloudWhileMoving.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxDisplayPointcloudWhileMoving.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxDisplayPointcloudWhileMoving.IsToggleButton = true;
            this.checkBoxDisplayPointcloudWhileMoving.Location = new System.Drawing.Point(483, 219);
            this.checkBoxDisplayPointcloudWhileMoving.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxDisplayPointcloudWhileMoving.Name = "checkBoxDisplayPointcloudWhileMoving";
            this.checkBoxDisplayPointcloudWhileMoving.Size = new System.Drawing.Size(255, 23);
            this.checkBoxDisplayPointcloudWhileMoving.TabIndex = 17;
            this.checkBoxDisplayPointcloudWhileMoving.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxDisplayPointcloudWhileMoving.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxDisplayPointcloudWhileMoving.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowToothNumber
            // 
            this.checkBoxShowToothNumber.AutoSize = true;
            this.checkBoxShowToothNumber.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowToothNumber.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxShowToothNumber.BorderColorDisabled = null;
            this.checkBoxShowToothNumber.ButtonText = "Show tooth number";
            this.checkBoxShowToothNumber.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowToothNumber.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxShowToothNumber.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxShowToothNumber.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxShowToothNumber.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxShowToothNumber.IsToggleButton = true;
            this.checkBoxShowToothNumber.Location = new System.Drawing.Point(483, 294);
            this.checkBoxShowToothNumber.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxShowToothNumber.Name = "checkBoxShowToothNumber";
            this.checkBoxShowToothNumber.Size = new System.Drawing.Size(143, 23);
            this.checkBoxShowToothNumber.TabIndex = 2;
            this.checkBoxShowToothNumber.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxShowToothNumber.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxShowToothNumber.UseVisualStyleBackColor = true;
            // 
            // trackBarReflectionBrightness
            // 
            this.trackBarReflectionBrightness.BarColor = System.Drawing.Color.LightGray;
            this.trackBarReflectionBrightness.HandleColor = System.Drawing.Color.Orange;
            this.trackBarReflectionBrightness.HandleColorMouseOver = System.Drawing.Color.LightPink;
            this.trackBarReflectionBrightness.HandleSize = 12F;
            this.trackBarReflectionBrightness.LargeChange = 1;
            this.trackBarReflectionBrightness.Location = new System.Drawing.Point(21, 66);
            this.trackBarReflectionBrightness.Maximum = 100;
            this.trackBarReflectionBrightness.MaximumSize = new System.Drawing.Size(200, 45);
            this.trackBarReflectionBrightness.Name = "trackBarReflectionBrightness";
            this.trackBarReflectionBrightness.Size = new System.Drawing.Size(200, 45);
            this.trackBarReflectionBrightness.TabIndex = 31;
            this.trackBarReflectionBrightness.ValueChanged += new System.EventHandler(this.trackBarReflectionBrightness_ValueChanged);
            // 
            // trackBarReflectivity
            // 
            this.trackBarReflectivity.BarColor = System.Drawing.Color.LightGray;
            this.trackBarReflectivity.HandleColor = System.Drawing.Color.Orange;
            this.trackBarReflectivity.HandleColorMouseOver = System.Drawing.Color.LightPink;
            this.trackBarReflectivity.HandleSize = 12F;
            this.trackBarReflectivity.LargeChange = 1;
            this.trackBarReflectivity.Location = new System.Drawing.Point(21, 122);
            this.trackBarReflectivity.Maximum = 100;
            this.trackBarReflectivity.MaximumSize = new System.Drawing.Size(200, 45);
            this.trackBarReflectivity.Name = "trackBarReflectivity";
            this.trackBarReflectivity.Size = new System.Drawing.Size(200, 45);
            this.trackBarReflectivity.TabIndex = 32;
            this.trackBarReflectivity.ValueChanged += new System.EventHandler(this.trackBarReflectivity_ValueChanged);
            // 
            // tabPageScanning
            // 
            this.tabPageScanning.BackColor = System.Drawing.Color.White;
            this.tabPageScanning.Controls.Add(this.panelAdvancedScanOptions);
            this.tabPageScanning.Controls.Add(this.panelFullImpressionProjects);
            this.tabPageScanning.Controls.Add(this.panelModelScanProjects);
            this.tabPageScanning.Controls.Add(this.panelPresentationMode);
            this.tabPageScanning.Controls.Add(this.panelTextureMode);
            this.tabPageScanning.Controls.Add(this.panelPlasterAppearance);
            this.tabPageScanning.Controls.Add(this.checkBoxHighResolutionScanning);
            this.tabPageScanning.Controls.Add(this.labelResolution);
            this.tabPageScanning.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPageScanning.Location = new System.Drawing.Point(4, 34);
            this.tabPageScanning.Margin = new System.Windows.Forms.Padding(0);
            this.tabPageScanning.Name = "tabPageScanning";
            this.tabPageScanning.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageScanning.Size = new System.Drawing.Size(964, 547);
            this.tabPageScanning.TabIndex = 2;
            this.tabPageScanning.Text = "Scanning";
            // 
            // panelAdvancedScanOptions
            // 
            this.panelAdvancedScanOptions.AutoSize = true;
            this.panelAdvancedScanOptions.Controls.Add(this.labelScanningAdvanced);
            this.panelAdvancedScanOptions.Controls.Add(this.checkBoxAlwaysEnterRescanMode);
            this.panelAdvancedScanOptions.Controls.Add(this.checkBoxScanWaxUpFirst);
            this.panelAdvancedScanOptions.Controls.Add(this.checkBoxScanAestheticPlateFirst);
            this.panelAdvancedScanOptions.Location = new System.Drawing.Point(477, 276);
            this.panelAdvancedScanOptions.Name = "panelAdvancedScanOptions";
            this.panelAdvancedScanOptions.Size = new System.Drawing.Size(333, 145);
            this.panelAdvancedScanOptions.TabIndex = 49;
            // 
            // labelScanningAdvanced
            // 
            this.labelScanningAdvanced.AutoSize = true;
            this.labelScanningAdvanced.BorderColor = System.Drawing.Color.Black;
            this.labelScanningAdvanced.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelScanningAdvanced.BorderSizes = borderSizes2;
            this.labelScanningAdvanced.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelScanningAdvanced.Location = new System.Drawing.Point(3, 5);
            this.labelScanningAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.labelScanningAdvanced.Name = "labelScanningAdvanced";
            this.labelScanningAdvanced.Size = new System.Drawing.Size(68, 17);
            this.labelScanningAdvanced.TabIndex = 15;
            this.labelScanningAdvanced.Text = "Advanced";
            this.labelScanningAdvanced.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelScanningAdvanced.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // checkBoxAlwaysEnterRescanMode
            // 
            this.checkBoxAlwaysEnterRescanMode.AutoSize = true;
            this.checkBoxAlwaysEnterRescanMode.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxAlwaysEnterRescanMode.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxAlwaysEnterRescanMode.BorderColorDisabled = null;
            this.checkBoxAlwaysEnterRescanMode.ButtonText = "Always enter rescan mode after tooth presentation";
            this.checkBoxAlwaysEnterRescanMode.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxAlwaysEnterRescanMode.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxAlwaysEnterRescanMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxAlwaysEnterRescanMode.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxAlwaysEnterRescanMode.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxAlwaysEnterRescanMode.IsToggleButton = true;
            this.checkBoxAlwaysEnterRescanMode.Location = new System.Drawing.Point(6, 80);
            this.checkBoxAlwaysEnterRescanMode.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxAlwaysEnterRescanMode.Name = "checkBoxAlwaysEnterRescanMode";
            this.checkBoxAlwaysEnterRescanMode.Size = new System.Drawing.Size(322, 23);
            this.checkBoxAlwaysEnterRescanMode.TabIndex = 16;
            this.checkBoxAlwaysEnterRescanMode.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxAlwaysEnterRescanMode.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxAlwaysEnterRescanMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxScanWaxUpFirst
            // 
            this.checkBoxScanWaxUpFirst.AutoSize = true;
            this.checkBoxScanWaxUpFirst.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxScanWaxUpFirst.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxScanWaxUpFirst.BorderColorDisabled = null;
            this.checkBoxScanWaxUpFirst.ButtonText = "Scan WaxUp first";
            this.checkBoxScanWaxUpFirst.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxScanWaxUpFirst.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxScanWaxUpFirst.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxScanWaxUpFirst.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxScanWaxUpFirst.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxScanWaxUpFirst.IsToggleButton = true;
            this.checkBoxScanWaxUpFirst.Location = new System.Drawing.Point(6, 30);
            this.checkBoxScanWaxUpFirst.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxScanWaxUpFirst.Name = "checkBoxScanWaxUpFirst";
            this.checkBoxScanWaxUpFirst.Size = new System.Drawing.Size(136, 23);
            this.checkBoxScanWaxUpFirst.TabIndex = 28;
            this.checkBoxScanWaxUpFirst.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxScanWaxUpFirst.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxScanWaxUpFirst.UseVisualStyleBackColor = true;
            // 
            // checkBoxScanAestheticPlateFirst
            // 
            this.checkBoxScanAestheticPlateFirst.AutoSize = true;
            this.checkBoxScanAestheticPlateFirst.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxScanAestheticPlateFirst.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxScanAestheticPlateFirst.BorderColorDisabled = null;
            this.checkBoxScanAestheticPlateFirst.ButtonText = "Scan Aesthetic Plate first";
            this.checkBoxScanAestheticPlateFirst.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxScanAestheticPlateFirst.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxScanAestheticPlateFirst.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxScanAestheticPlateFirst.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxScanAestheticPlateFirst.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxScanAestheticPlateFirst.IsToggleButton = true;
            this.checkBoxScanAestheticPlateFirst.Location = new System.Drawing.Point(6, 55);
            this.checkBoxScanAestheticPlateFirst.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxScanAestheticPlateFirst.Name = "checkBoxScanAestheticPlateFirst";
            this.checkBoxScanAestheticPlateFirst.Size = new System.Drawing.Size(181, 23);
            this.checkBoxScanAestheticPlateFirst.TabIndex = 29;
            this.checkBoxScanAestheticPlateFirst.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxScanAestheticPlateFirst.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxScanAestheticPlateFirst.UseVisualStyleBackColor = true;
            // 
            // panelFullImpressionProjects
            // 
            this.panelFullImpressionProjects.AutoSize = true;
            this.panelFullImpressionProjects.Controls.Add(this.labelDigitalImpressionProjects);
            this.panelFullImpressionProjects.Controls.Add(this.radioButtonUseNormalInDigitalImpressionProjects);
            this.panelFullImpressionProjects.Controls.Add(this.radioButtonUseVestibularForDigitalImpressionsProjects);
            this.panelFullImpressionProjects.Controls.Add(this.radioButtonUseManualScanSelectionForDigitalImpressionProjects);
            this.panelFullImpressionProjects.Location = new System.Drawing.Point(477, 24);
            this.panelFullImpressionProjects.Name = "panelFullImpressionProjects";
            this.panelFullImpressionProjects.Size = new System.Drawing.Size(296, 110);
            this.panelFullImpressionProjects.TabIndex = 47;
            // 
            // labelDigitalImpressionProjects
            // 
            this.labelDigitalImpressionProjects.AutoSize = true;
            this.labelDigitalImpressionProjects.BorderColor = System.Drawing.Color.Black;
            this.labelDigitalImpressionProjects.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelDigitalImpressionProjects.BorderSizes = borderSizes2;
            this.labelDigitalImpressionProjects.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDigitalImpressionProjects.Location = new System.Drawing.Point(2, 5);
            this.labelDigitalImpressionProjects.Margin = new System.Windows.Forms.Padding(0);
            this.labelDigitalImpressionProjects.Name = "labelDigitalImpressionProjects";
            this.labelDigitalImpressionProjects.Size = new System.Drawing.Size(169, 17);
            this.labelDigitalImpressionProjects.TabIndex = 49;
            this.labelDigitalImpressionProjects.Text = "Digital Impression Projects";
            this.labelDigitalImpressionProjects.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelDigitalImpressionProjects.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // radioButtonUseNormalInDigitalImpressionProjects
            // 
            this.radioButtonUseNormalInDigitalImpressionProjects.AutoSize = true;
            this.radioButtonUseNormalInDigitalImpressionProjects.BackColor = System.Drawing.Color.White;
            this.radioButtonUseNormalInDigitalImpressionProjects.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonUseNormalInDigitalImpressionProjects.BorderColorDisabled = null;
            this.radioButtonUseNormalInDigitalImpressionProjects.ButtonText = "Use Digital Impression as default";
            this.radioButtonUseNormalInDigitalImpressionProjects.CircleBorderWidth = 2F;
            this.radioButtonUseNormalInDigitalImpressionProjects.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonUseNormalInDigitalImpressionProjects.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonUseNormalInDigitalImpressionProjects.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonUseNormalInDigitalImpressionProjects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonUseNormalInDigitalImpressionProjects.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonUseNormalInDigitalImpressionProjects.Location = new System.Drawing.Point(6, 85);
            this.radioButtonUseNormalInDigitalImpressionProjects.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonUseNormalInDigitalImpressionProjects.Name = "radioButtonUseNormalInDigitalImpressionProjects";
            this.radioButtonUseNormalInDigitalImpressionProjects.RadioButtonsGroup = null;
            this.radioButtonUseNormalInDigitalImpressionProjects.Size = new System.Drawing.Size(203, 19);
            this.radioButtonUseNormalInDigitalImpressionProjects.TabIndex = 2;
            this.radioButtonUseNormalInDigitalImpressionProjects.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonUseNormalInDigitalImpressionProjects.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonUseNormalInDigitalImpressionProjects.UseVisualStyleBackColor = true;
            // 
            // radioButtonUseVestibularForDigitalImpressionsProjects
            // 
            this.radioButtonUseVestibularForDigitalImpressionsProjects.AutoSize = true;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.BackColor = System.Drawing.Color.White;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.BorderColorDisabled = null;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.ButtonText = "Use Digital Impression with Vestibular as default";
            this.radioButtonUseVestibularForDigitalImpressionsProjects.CircleBorderWidth = 2F;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonUseVestibularForDigitalImpressionsProjects.Location = new System.Drawing.Point(6, 60);
            this.radioButtonUseVestibularForDigitalImpressionsProjects.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonUseVestibularForDigitalImpressionsProjects.Name = "radioButtonUseVestibularForDigitalImpressionsProjects";
            this.radioButtonUseVestibularForDigitalImpressionsProjects.RadioButtonsGroup = null;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.Size = new System.Drawing.Size(290, 19);
            this.radioButtonUseVestibularForDigitalImpressionsProjects.TabIndex = 1;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.Toggled = true;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonUseVestibularForDigitalImpressionsProjects.UseVisualStyleBackColor = true;
            // 
            // radioButtonUseManualScanSelectionForDigitalImpressionProjects
            // 
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.AutoSize = true;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.BackColor = System.Drawing.Color.White;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.BorderColorDisabled = null;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.ButtonText = "Manual scan mode selection";
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.CircleBorderWidth = 2F;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.Location = new System.Drawing.Point(6, 35);
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.Name = "radioButtonUseManualScanSelectionForDigitalImpressionProjects";
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.RadioButtonsGroup = null;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.Size = new System.Drawing.Size(178, 19);
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.TabIndex = 0;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonUseManualScanSelectionForDigitalImpressionProjects.UseVisualStyleBackColor = true;
            // 
            // panelModelScanProjects
            // 
            this.panelModelScanProjects.AutoSize = true;
            this.panelModelScanProjects.Controls.Add(this.labelModelScanProjects);
            this.panelModelScanProjects.Controls.Add(this.radioButtonUseAllInForModelScanProjects);
            this.panelModelScanProjects.Controls.Add(this.radioButtonUseCompleteJawForModelScansProjects);
            this.panelModelScanProjects.Controls.Add(this.radioButtonUseManualSelectionForModelScanProjects);
            this.panelModelScanProjects.Location = new System.Drawing.Point(477, 149);
            this.panelModelScanProjects.Name = "panelModelScanProjects";
            this.panelModelScanProjects.Size = new System.Drawing.Size(249, 107);
            this.panelModelScanProjects.TabIndex = 48;
            // 
            // labelModelScanProjects
            // 
            this.labelModelScanProjects.AutoSize = true;
            this.labelModelScanProjects.BorderColor = System.Drawing.Color.Black;
            this.labelModelScanProjects.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelModelScanProjects.BorderSizes = borderSizes2;
            this.labelModelScanProjects.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModelScanProjects.Location = new System.Drawing.Point(2, 5);
            this.labelModelScanProjects.Margin = new System.Windows.Forms.Padding(0);
            this.labelModelScanProjects.Name = "labelModelScanProjects";
            this.labelModelScanProjects.Size = new System.Drawing.Size(130, 17);
            this.labelModelScanProjects.TabIndex = 45;
            this.labelModelScanProjects.Text = "Model Scan Projects";
            this.labelModelScanProjects.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelModelScanProjects.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // radioButtonUseAllInForModelScanProjects
            // 
            this.radioButtonUseAllInForModelScanProjects.AutoSize = true;
            this.radioButtonUseAllInForModelScanProjects.BackColor = System.Drawing.Color.White;
            this.radioButtonUseAllInForModelScanProjects.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonUseAllInForModelScanProjects.BorderColorDisabled = null;
            this.radioButtonUseAllInForModelScanProjects.ButtonText = "Use All-In as default (Twin Tray models)";
            this.radioButtonUseAllInForModelScanProjects.CircleBorderWidth = 2F;
            this.radioButtonUseAllInForModelScanProjects.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonUseAllInForModelScanProjects.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonUseAllInForModelScanProjects.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonUseAllInForModelScanProjects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonUseAllInForModelScanProjects.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonUseAllInForModelScanProjects.Location = new System.Drawing.Point(6, 85);
            this.radioButtonUseAllInForModelScanProjects.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonUseAllInForModelScanProjects.Name = "radioButtonUseAllInForModelScanProjects";
            this.radioButtonUseAllInForModelScanProjects.RadioButtonsGroup = null;
            this.radioButtonUseAllInForModelScanProjects.Size = new System.Drawing.Size(243, 19);
            this.radioButtonUseAllInForModelScanProjects.TabIndex = 2;
            this.radioButtonUseAllInForModelScanProjects.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonUseAllInForModelScanProjects.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonUseAllInForModelScanProjects.UseVisualStyleBackColor = true;
            // 
            // radioButtonUseCompleteJawForModelScansProjects
            // 
            this.radioButtonUseCompleteJawForModelScansProjects.AutoSize = true;
            this.radioButtonUseCompleteJawForModelScansProjects.BackColor = System.Drawing.Color.White;
            this.radioButtonUseCompleteJawForModelScansProjects.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonUseCompleteJawForModelScansProjects.BorderColorDisabled = null;
            this.radioButtonUseCompleteJawForModelScansProjects.ButtonText = "Use Complete Jaw as default";
            this.radioButtonUseCompleteJawForModelScansProjects.CircleBorderWidth = 2F;
            this.radioButtonUseCompleteJawForModelScansProjects.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonUseCompleteJawForModelScansProjects.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonUseCompleteJawForModelScansProjects.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonUseCompleteJawForModelScansProjects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonUseCompleteJawForModelScansProjects.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonUseCompleteJawForModelScansProjects.Location = new System.Drawing.Point(6, 60);
            this.radioButtonUseCompleteJawForModelScansProjects.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonUseCompleteJawForModelScansProjects.Name = "radioButtonUseCompleteJawForModelScansProjects";
            this.radioButtonUseCompleteJawForModelScansProjects.RadioButtonsGroup = null;
            this.radioButtonUseCompleteJawForModelScansProjects.Size = new System.Drawing.Size(181, 19);
            this.radioButtonUseCompleteJawForModelScansProjects.TabIndex = 1;
            this.radioButtonUseCompleteJawForModelScansProjects.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonUseCompleteJawForModelScansProjects.Toggled = true;
            this.radioButtonUseCompleteJawForModelScansProjects.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonUseCompleteJawForModelScansProjects.UseVisualStyleBackColor = true;
            // 
            // radioButtonUseManualSelectionForModelScanProjects
            // 
            this.radioButtonUseManualSelectionForModelScanProjects.AutoSize = true;
            this.radioButtonUseManualSelectionForModelScanProjects.BackColor = System.Drawing.Color.White;
            this.radioButtonUseManualSelectionForModelScanProjects.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonUseManualSelectionForModelScanProjects.BorderColorDisabled = null;
            this.radioButtonUseManualSelectionForModelScanProjects.ButtonText = "Manual scan mode selection";
            this.radioButtonUseManualSelectionForModelScanProjects.CircleBorderWidth = 2F;
            this.radioButtonUseManualSelectionForModelScanProjects.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonUseManualSelectionForModelScanProjects.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonUseManualSelectionForModelScanProjects.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonUseManualSelectionForModelScanProjects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonUseManualSelectionForModelScanProjects.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonUseManualSelectionForModelScanProjects.Location = new System.Drawing.Point(6, 35);
            this.radioButtonUseManualSelectionForModelScanProjects.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonUseManualSelectionForModelScanProjects.Name = "radioButtonUseManualSelectionForModelScanProjects";
            this.radioButtonUseManualSelectionForModelScanProjects.RadioButtonsGroup = null;
            this.radioButtonUseManualSelectionForModelScanProjects.Size = new System.Drawing.Size(178, 19);
            this.radioButtonUseManualSelectionForModelScanProjects.TabIndex = 0;
            this.radioButtonUseManualSelectionForModelScanProjects.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonUseManualSelectionForModelScanProjects.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonUseManualSelectionForModelScanProjects.UseVisualStyleBackColor = true;
            // 
            // panelPresentationMode
            // 
            this.panelPresentationMode.AutoSize = true;
            this.panelPresentationMode.Controls.Add(this.labelPresentationMode);
            this.panelPresentationMode.Controls.Add(this.radioButtonPresentationModeSingleTooth);
            this.panelPresentationMode.Controls.Add(this.radioButtonPresentationModeSecondDie);
            this.panelPresentationMode.Controls.Add(this.radioButtonPresentationModeMultiDie);
            this.panelPresentationMode.Location = new System.Drawing.Point(23, 24);
            this.panelPresentationMode.Name = "panelPresentationMode";
            this.panelPresentationMode.Size = new System.Drawing.Size(135, 110);
            this.panelPresentationMode.TabIndex = 27;
            // 
            // labelPresentationMode
            // 
            this.labelPresentationMode.AutoSize = true;
            this.labelPresentationMode.BorderColor = System.Drawing.Color.Black;
            this.labelPresentationMode.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelPresentationMode.BorderSizes = borderSizes2;
            this.labelPresentationMode.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelPresentationMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelPresentationMode.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPresentationMode.Location = new System.Drawing.Point(2, 5);
            this.labelPresentationMode.Margin = new System.Windows.Forms.Padding(3);
            this.labelPresentationMode.Name = "labelPresentationMode";
            this.labelPresentationMode.Size = new System.Drawing.Size(124, 17);
            this.labelPresentationMode.TabIndex = 5;
            this.labelPresentationMode.Text = "Presentation Mode";
            this.labelPresentationMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelPresentationMode.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelPresentationMode.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // radioButtonPresentationModeSingleTooth
            // 
            this.radioButtonPresentationModeSingleTooth.AutoSize = true;
            this.radioButtonPresentationModeSingleTooth.BackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeSingleTooth.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonPresentationModeSingleTooth.BorderColorDisabled = null;
            this.radioButtonPresentationModeSingleTooth.ButtonText = "Single Tooth";
            this.radioButtonPresentationModeSingleTooth.CircleBorderWidth = 2F;
            this.radioButtonPresentationModeSingleTooth.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonPresentationModeSingleTooth.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeSingleTooth.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeSingleTooth.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonPresentationModeSingleTooth.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonPresentationModeSingleTooth.Location = new System.Drawing.Point(6, 35);
            this.radioButtonPresentationModeSingleTooth.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonPresentationModeSingleTooth.Name = "radioButtonPresentationModeSingleTooth";
            this.radioButtonPresentationModeSingleTooth.RadioButtonsGroup = null;
            this.radioButtonPresentationModeSingleTooth.Size = new System.Drawing.Size(89, 19);
            this.radioButtonPresentationModeSingleTooth.TabIndex = 18;
            this.radioButtonPresentationModeSingleTooth.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonPresentationModeSingleTooth.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonPresentationModeSingleTooth.UseVisualStyleBackColor = true;
            // 
            // radioButtonPresentationModeSecondDie
            // 
            this.radioButtonPresentationModeSecondDie.AutoSize = true;
            this.radioButtonPresentationModeSecondDie.BackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeSecondDie.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonPresentationModeSecondDie.BorderColorDisabled = null;
            this.radioButtonPresentationModeSecondDie.ButtonText = "secondDie";
            this.radioButtonPresentationModeSecondDie.CircleBorderWidth = 2F;
            this.radioButtonPresentationModeSecondDie.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonPresentationModeSecondDie.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeSecondDie.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeSecondDie.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonPresentationModeSecondDie.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonPresentationModeSecondDie.Location = new System.Drawing.Point(6, 60);
            this.radioButtonPresentationModeSecondDie.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonPresentationModeSecondDie.Name = "radioButtonPresentationModeSecondDie";
            this.radioButtonPresentationModeSecondDie.RadioButtonsGroup = null;
            this.radioButtonPresentationModeSecondDie.Size = new System.Drawing.Size(79, 19);
            this.radioButtonPresentationModeSecondDie.TabIndex = 19;
            this.radioButtonPresentationModeSecondDie.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonPresentationModeSecondDie.Toggled = true;
            this.radioButtonPresentationModeSecondDie.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonPresentationModeSecondDie.UseVisualStyleBackColor = true;
            // 
            // radioButtonPresentationModeMultiDie
            // 
            this.radioButtonPresentationModeMultiDie.AutoSize = true;
            this.radioButtonPresentationModeMultiDie.BackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeMultiDie.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonPresentationModeMultiDie.BorderColorDisabled = null;
            this.radioButtonPresentationModeMultiDie.ButtonText = "multiDie";
            this.radioButtonPresentationModeMultiDie.CircleBorderWidth = 2F;
            this.radioButtonPresentationModeMultiDie.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonPresentationModeMultiDie.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeMultiDie.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonPresentationModeMultiDie.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonPresentationModeMultiDie.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonPresentationModeMultiDie.Location = new System.Drawing.Point(6, 85);
            this.radioButtonPresentationModeMultiDie.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonPresentationModeMultiDie.Name = "radioButtonPresentationModeMultiDie";
            this.radioButtonPresentationModeMultiDie.RadioButtonsGroup = null;
            this.radioButtonPresentationModeMultiDie.Size = new System.Drawing.Size(69, 19);
            this.radioButtonPresentationModeMultiDie.TabIndex = 20;
            this.radioButtonPresentationModeMultiDie.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonPresentationModeMultiDie.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonPresentationModeMultiDie.UseVisualStyleBackColor = true;
            // 
            // panelTextureMode
            // 
            this.panelTextureMode.AutoSize = true;
            this.panelTextureMode.Controls.Add(this.labelTextureMode);
            this.panelTextureMode.Controls.Add(this.radioButtonTextureModeDisabled);
            this.panelTextureMode.Controls.Add(this.radioButtonTextureModeMonochrome);
            this.panelTextureMode.Controls.Add(this.radioButtonTextureModeColor);
            this.panelTextureMode.Location = new System.Drawing.Point(23, 272);
            this.panelTextureMode.Name = "panelTextureMode";
            this.panelTextureMode.Size = new System.Drawing.Size(106, 107);
            this.panelTextureMode.TabIndex = 14;
            // 
            // labelTextureMode
            // 
            this.labelTextureMode.AutoSize = true;
            this.labelTextureMode.BorderColor = System.Drawing.Color.Black;
            this.labelTextureMode.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelTextureMode.BorderSizes = borderSizes2;
            this.labelTextureMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelTextureMode.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTextureMode.Location = new System.Drawing.Point(2, 5);
            this.labelTextureMode.Margin = new System.Windows.Forms.Padding(0);
            this.labelTextureMode.Name = "labelTextureMode";
            this.labelTextureMode.Size = new System.Drawing.Size(92, 17);
            this.labelTextureMode.TabIndex = 4;
            this.labelTextureMode.Text = "Texture Mode";
            this.labelTextureMode.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelTextureMode.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // radioButtonTextureModeDisabled
            // 
            this.radioButtonTextureModeDisabled.AutoSize = true;
            this.radioButtonTextureModeDisabled.BackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeDisabled.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonTextureModeDisabled.BorderColorDisabled = null;
            this.radioButtonTextureModeDisabled.ButtonText = "Disabled";
            this.radioButtonTextureModeDisabled.CircleBorderWidth = 2F;
            this.radioButtonTextureModeDisabled.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonTextureModeDisabled.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeDisabled.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeDisabled.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonTextureModeDisabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonTextureModeDisabled.Location = new System.Drawing.Point(6, 35);
            this.radioButtonTextureModeDisabled.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonTextureModeDisabled.Name = "radioButtonTextureModeDisabled";
            this.radioButtonTextureModeDisabled.RadioButtonsGroup = null;
            this.radioButtonTextureModeDisabled.Size = new System.Drawing.Size(69, 19);
            this.radioButtonTextureModeDisabled.TabIndex = 10;
            this.radioButtonTextureModeDisabled.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonTextureModeDisabled.Toggled = true;
            this.radioButtonTextureModeDisabled.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonTextureModeDisabled.UseVisualStyleBackColor = true;
            // 
            // radioButtonTextureModeMonochrome
            // 
            this.radioButtonTextureModeMonochrome.AutoSize = true;
            this.radioButtonTextureModeMonochrome.BackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeMonochrome.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonTextureModeMonochrome.BorderColorDisabled = null;
            this.radioButtonTextureModeMonochrome.ButtonText = "Monochrome";
            this.radioButtonTextureModeMonochrome.CircleBorderWidth = 2F;
            this.radioButtonTextureModeMonochrome.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonTextureModeMonochrome.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeMonochrome.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeMonochrome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonTextureModeMonochrome.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonTextureModeMonochrome.Location = new System.Drawing.Point(6, 60);
            this.radioButtonTextureModeMonochrome.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonTextureModeMonochrome.Name = "radioButtonTextureModeMonochrome";
            this.radioButtonTextureModeMonochrome.RadioButtonsGroup = null;
            this.radioButtonTextureModeMonochrome.Size = new System.Drawing.Size(97, 19);
            this.radioButtonTextureModeMonochrome.TabIndex = 11;
            this.radioButtonTextureModeMonochrome.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonTextureModeMonochrome.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonTextureModeMonochrome.UseVisualStyleBackColor = true;
            // 
            // radioButtonTextureModeColor
            // 
            this.radioButtonTextureModeColor.AutoSize = true;
            this.radioButtonTextureModeColor.BackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeColor.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonTextureModeColor.BorderColorDisabled = null;
            this.radioButtonTextureModeColor.ButtonText = "Color";
            this.radioButtonTextureModeColor.CircleBorderWidth = 2F;
            this.radioButtonTextureModeColor.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonTextureModeColor.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeColor.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonTextureModeColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonTextureModeColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.radioButtonTextureModeColor.Location = new System.Drawing.Point(6, 85);
            this.radioButtonTextureModeColor.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonTextureModeColor.Name = "radioButtonTextureModeColor";
            this.radioButtonTextureModeColor.RadioButtonsGroup = null;
            this.radioButtonTextureModeColor.Size = new System.Drawing.Size(53, 19);
            this.radioButtonTextureModeColor.TabIndex = 12;
            this.radioButtonTextureModeColor.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonTextureModeColor.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonTextureModeColor.UseVisualStyleBackColor = true;
            // 
            // panelPlasterAppearance
            // 
            this.panelPlasterAppearance.AutoSize = true;
            this.panelPlasterAppearance.Controls.Add(this.labelPlasterAppearance);
            this.panelPlasterAppearance.Controls.Add(this.radioButtonPlasterBright);
            this.panelPlasterAppearance.Controls.Add(this.radioButtonPlasterMedium);
            this.panelPlasterAppearance.Controls.Add(this.radioButtonPlasterDark);
            this.panelPlasterAppearance.Location = new System.Drawing.Point(23, 149);
            this.panelPlasterAppearance.Name = "panelPlasterAppearance";
            this.panelPlasterAppearance.Size = new System.Drawing.Size(131, 107);
            this.panelPlasterAppearance.TabIndex = 13;
            // 
            // radioButtonPlasterBright
            // 
            this.radioButtonPlasterBright.AutoSize = true;
            this.radioButtonPlasterBright.BackColor = System.Drawing.Color.White;
            this.radioButtonPlasterBright.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonPlasterBright.BorderColorDisabled = null;
            this.radioButtonPlasterBright.ButtonText = "Bright";
            this.radioButtonPlasterBright.CircleBorderWidth = 2F;
            this.radioButtonPlasterBright.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonPlasterBright.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonPlasterBright.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonPlasterBright.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonPlasterBright.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonPlasterBright.Location = new System.Drawing.Point(6, 35);
            this.radioButtonPlasterBright.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonPlasterBright.MaximumSize = new System.Drawing.Size(0, 20);
            this.radioButtonPlasterBright.MinimumSize = new System.Drawing.Size(0, 15);
            this.radioButtonPlasterBright.Name = "radioButtonPlasterBright";
            this.radioButtonPlasterBright.RadioButtonsGroup = null;
            this.radioButtonPlasterBright.Size = new System.Drawing.Size(49, 19);
            this.radioButtonPlasterBright.TabIndex = 7;
            this.radioButtonPlasterBright.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonPlasterBright.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonPlasterBright.UseVisualStyleBackColor = true;
            // 
            // radioButtonPlasterMedium
            // 
            this.radioButtonPlasterMedium.AutoSize = true;
            this.radioButtonPlasterMedium.BackColor = System.Drawing.Color.White;
            this.radioButtonPlasterMedium.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonPlasterMedium.BorderColorDisabled = null;
            this.radioButtonPlasterMedium.ButtonText = "Medium";
            this.radioButtonPlasterMedium.CircleBorderWidth = 2F;
            this.radioButtonPlasterMedium.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonPlasterMedium.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonPlasterMedium.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonPlasterMedium.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonPlasterMedium.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonPlasterMedium.Location = new System.Drawing.Point(6, 60);
            this.radioButtonPlasterMedium.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonPlasterMedium.Name = "radioButtonPlasterMedium";
            this.radioButtonPlasterMedium.RadioButtonsGroup = null;
            this.radioButtonPlasterMedium.Size = new System.Drawing.Size(69, 19);
            this.radioButtonPlasterMedium.TabIndex = 8;
            this.radioButtonPlasterMedium.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonPlasterMedium.Toggled = true;
            this.radioButtonPlasterMedium.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonPlasterMedium.UseVisualStyleBackColor = true;
            // 
            // radioButtonPlasterDark
            // 
            this.radioButtonPlasterDark.AutoSize = true;
            this.radioButtonPlasterDark.BackColor = System.Drawing.Color.White;
            this.radioButtonPlasterDark.BackColorNormal = System.Drawing.Color.White;
            this.radioButtonPlasterDark.BorderColorDisabled = null;
            this.radioButtonPlasterDark.ButtonText = "Dark";
            this.radioButtonPlasterDark.CircleBorderWidth = 2F;
            this.radioButtonPlasterDark.FillCircleColor = System.Drawing.Color.Empty;
            this.radioButtonPlasterDark.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.radioButtonPlasterDark.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.radioButtonPlasterDark.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonPlasterDark.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonPlasterDark.Location = new System.Drawing.Point(6, 85);
            this.radioButtonPlasterDark.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonPlasterDark.Name = "radioButtonPlasterDark";
            this.radioButtonPlasterDark.RadioButtonsGroup = null;
            this.radioButtonPlasterDark.Size = new System.Drawing.Size(48, 19);
            this.radioButtonPlasterDark.TabIndex = 9;
            this.radioButtonPlasterDark.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonPlasterDark.Type = ActivityGUIElements.FlatGUI.RadioButtonType.Circle;
            this.radioButtonPlasterDark.UseVisualStyleBackColor = true;
            // 
            // checkBoxHighResolutionScanning
            // 
            this.checkBoxHighResolutionScanning.AutoSize = true;
            this.checkBoxHighResolutionScanning.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxHighResolutionScanning.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxHighResolutionScanning.BorderColorDisabled = null;
            this.checkBoxHighResolutionScanning.ButtonText = "Enable HD-Scanning";
            this.checkBoxHighResolutionScanning.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxHighResolutionScanning.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxHighResolutionScanning.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxHighResolutionScanning.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxHighResolutionScanning.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxHighResolutionScanning.IsToggleButton = true;
            this.checkBoxHighResolutionScanning.Location = new System.Drawing.Point(29, 430);
            this.checkBoxHighResolutionScanning.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxHighResolutionScanning.Name = "checkBoxHighResolutionScanning";
            this.checkBoxHighResolutionScanning.Size = new System.Drawing.Size(146, 23);
            this.checkBoxHighResolutionScanning.TabIndex = 3;
            this.checkBoxHighResolutionScanning.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxHighResolutionScanning.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxHighResolutionScanning.UseVisualStyleBackColor = true;
            // 
            // tabPageProcessing
            // 
            this.tabPageProcessing.BackColor = System.Drawing.Color.White;
            this.tabPageProcessing.Controls.Add(this.checkBoxAllowCuttingOnMeasurements);
            this.tabPageProcessing.Controls.Add(this.checkBoxMatchingDuringScanning);
            this.tabPageProcessing.Controls.Add(this.checkBoxMatchLayersAtOnce);
            this.tabPageProcessing.Controls.Add(this.labelProcessingAdvanced);
            this.tabPageProcessing.Controls.Add(this.checkBoxCutoutMultiDieAdapterAutomatically);
            this.tabPageProcessing.Controls.Add(this.checkBoxUseCuttingPlane);
            this.tabPageProcessing.Controls.Add(this.labelCuttingTools);
            this.tabPageProcessing.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPageProcessing.Location = new System.Drawing.Point(4, 34);
            this.tabPageProcessing.Margin = new System.Windows.Forms.Padding(8);
            this.tabPageProcessing.Name = "tabPageProcessing";
            this.tabPageProcessing.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageProcessing.Size = new System.Drawing.Size(964, 547);
            this.tabPageProcessing.TabIndex = 3;
            this.tabPageProcessing.Text = "Processing";
            // 
            // checkBoxAllowCuttingOnMeasurements
            // 
            this.checkBoxAllowCuttingOnMeasurements.AutoSize = true;
            this.checkBoxAllowCuttingOnMeasurements.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxAllowCuttingOnMeasurements.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxAllowCuttingOnMeasurements.BorderColorDisabled = null;
            this.checkBoxAllowCuttingOnMeasurements.ButtonText = "Allow cutting data from unmatched scans";
            this.checkBoxAllowCuttingOnMeasurements.Checked = true;
            this.checkBoxAllowCuttingOnMeasurements.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxAllowCuttingOnMeasurements.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxAllowCuttingOnMeasurements.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxAllowCuttingOnMeasurements.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxAllowCuttingOnMeasurements.ForeColor = System.Drawing.Color.White;
            this.checkBoxAllowCuttingOnMeasurements.IsToggleButton = true;
            this.checkBoxAllowCuttingOnMeasurements.Location = new System.Drawing.Point(482, 82);
            this.checkBoxAllowCuttingOnMeasurements.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxAllowCuttingOnMeasurements.Name = "checkBoxAllowCuttingOnMeasurements";
            this.checkBoxAllowCuttingOnMeasurements.Size = new System.Drawing.Size(270, 23);
            this.checkBoxAllowCuttingOnMeasurements.TabIndex = 41;
            this.checkBoxAllowCuttingOnMeasurements.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxAllowCuttingOnMeasurements.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxAllowCuttingOnMeasurements.Toggled = true;
            this.checkBoxAllowCuttingOnMeasurements.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchingDuringScanning
            // 
            this.checkBoxMatchingDuringScanning.AutoSize = true;
            this.checkBoxMatchingDuringScanning.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxMatchingDuringScanning.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxMatchingDuringScanning.BorderColorDisabled = null;
            this.checkBoxMatchingDuringScanning.ButtonText = "Matching during scanning if possible";
            this.checkBoxMatchingDuringScanning.Checked = true;
            this.checkBoxMatchingDuringScanning.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxMatchingDuringScanning.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxMatchingDuringScanning.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxMatchingDuringScanning.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxMatchingDuringScanning.ForeColor = System.Drawing.Color.White;
            this.checkBoxMatchingDuringScanning.IsToggleButton = true;
            this.checkBoxMatchingDuringScanning.Location = new System.Drawing.Point(482, 107);
            this.checkBoxMatchingDuringScanning.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxMatchingDuringScanning.Name = "checkBoxMatchingDuringScanning";
            this.checkBoxMatchingDuringScanning.Size = new System.Drawing.Size(244, 23);
            this.checkBoxMatchingDuringScanning.TabIndex = 40;
            this.checkBoxMatchingDuringScanning.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxMatchingDuringScanning.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxMatchingDuringScanning.Toggled = true;
            this.checkBoxMatchingDuringScanning.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchLayersAtOnce
            // 
            this.checkBoxMatchLayersAtOnce.AutoSize = true;
            this.checkBoxMatchLayersAtOnce.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxMatchLayersAtOnce.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxMatchLayersAtOnce.BorderColorDisabled = null;
            this.checkBoxMatchLayersAtOnce.ButtonText = "Allow all layers to be matched in a single step";
            this.checkBoxMatchLayersAtOnce.Checked = true;
            this.checkBoxMatchLayersAtOnce.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxMatchLayersAtOnce.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxMatchLayersAtOnce.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxMatchLayersAtOnce.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxMatchLayersAtOnce.ForeColor = System.Drawing.Color.White;
            this.checkBoxMatchLayersAtOnce.IsToggleButton = true;
            this.checkBoxMatchLayersAtOnce.Location = new System.Drawing.Point(482, 57);
            this.checkBoxMatchLayersAtOnce.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxMatchLayersAtOnce.Name = "checkBoxMatchLayersAtOnce";
            this.checkBoxMatchLayersAtOnce.Size = new System.Drawing.Size(296, 23);
            this.checkBoxMatchLayersAtOnce.TabIndex = 39;
            this.checkBoxMatchLayersAtOnce.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxMatchLayersAtOnce.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxMatchLayersAtOnce.Toggled = true;
            this.checkBoxMatchLayersAtOnce.UseVisualStyleBackColor = true;
            // 
            // labelProcessingAdvanced
            // 
            this.labelProcessingAdvanced.AutoSize = true;
            this.labelProcessingAdvanced.BorderColor = System.Drawing.Color.Black;
            this.labelProcessingAdvanced.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelProcessingAdvanced.BorderSizes = borderSizes2;
            this.labelProcessingAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelProcessingAdvanced.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProcessingAdvanced.Location = new System.Drawing.Point(480, 28);
            this.labelProcessingAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.labelProcessingAdvanced.MinimumSize = new System.Drawing.Size(200, 20);
            this.labelProcessingAdvanced.Name = "labelProcessingAdvanced";
            this.labelProcessingAdvanced.Size = new System.Drawing.Size(200, 20);
            this.labelProcessingAdvanced.TabIndex = 37;
            this.labelProcessingAdvanced.Text = "Advanced";
            this.labelProcessingAdvanced.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelProcessingAdvanced.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // checkBoxCutoutMultiDieAdapterAutomatically
            // 
            this.checkBoxCutoutMultiDieAdapterAutomatically.AutoSize = true;
            this.checkBoxCutoutMultiDieAdapterAutomatically.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxCutoutMultiDieAdapterAutomatically.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxCutoutMultiDieAdapterAutomatically.BorderColorDisabled = null;
            this.checkBoxCutoutMultiDieAdapterAutomatically.ButtonText = "Cut out multiCase/multiDie adapter automatically";
            this.checkBoxCutoutMultiDieAdapterAutomatically.Checked = true;
            this.checkBoxCutoutMultiDieAdapterAutomatically.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxCutoutMultiDieAdapterAutomatically.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxCutoutMultiDieAdapterAutomatically.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxCutoutMultiDieAdapterAutomatically.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxCutoutMultiDieAdapterAutomatically.ForeColor = System.Drawing.Color.White;
            this.checkBoxCutoutMultiDieAdapterAutomatically.IsToggleButton = true;
            this.checkBoxCutoutMultiDieAdapterAutomatically.Location = new System.Drawing.Point(28, 82);
            this.checkBoxCutoutMultiDieAdapterAutomatically.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxCutoutMultiDieAdapterAutomatically.Name = "checkBoxCutoutMultiDieAdapterAutomatically";
            this.checkBoxCutoutMultiDieAdapterAutomatically.Size = new System.Drawing.Size(312, 23);
            this.checkBoxCutoutMultiDieAdapterAutomatically.TabIndex = 36;
            this.checkBoxCutoutMultiDieAdapterAutomatically.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxCutoutMultiDieAdapterAutomatically.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxCutoutMultiDieAdapterAutomatically.Toggled = true;
            this.checkBoxCutoutMultiDieAdapterAutomatically.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseCuttingPlane
            // 
            this.checkBoxUseCuttingPlane.AutoSize = true;
            this.checkBoxUseCuttingPlane.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseCuttingPlane.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxUseCuttingPlane.BorderColorDisabled = null;
            this.checkBoxUseCuttingPlane.ButtonText = "Activate automatic cutting plane";
            this.checkBoxUseCuttingPlane.Checked = true;
            this.checkBoxUseCuttingPlane.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseCuttingPlane.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseCuttingPlane.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxUseCuttingPlane.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkBoxUseCuttingPlane.ForeColor = System.Drawing.Color.White;
            this.checkBoxUseCuttingPlane.IsToggleButton = true;
            this.checkBoxUseCuttingPlane.Location = new System.Drawing.Point(28, 57);
            this.checkBoxUseCuttingPlane.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxUseCuttingPlane.Name = "checkBoxUseCuttingPlane";
            this.checkBoxUseCuttingPlane.Size = new System.Drawing.Size(221, 23);
            this.checkBoxUseCuttingPlane.TabIndex = 35;
            this.checkBoxUseCuttingPlane.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxUseCuttingPlane.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxUseCuttingPlane.Toggled = true;
            this.checkBoxUseCuttingPlane.UseVisualStyleBackColor = true;
            // 
            // labelCuttingTools
            // 
            this.labelCuttingTools.AutoSize = true;
            this.labelCuttingTools.BorderColor = System.Drawing.Color.Black;
            this.labelCuttingTools.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelCuttingTools.BorderSizes = borderSizes2;
            this.labelCuttingTools.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelCuttingTools.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCuttingTools.Location = new System.Drawing.Point(25, 28);
            this.labelCuttingTools.Margin = new System.Windows.Forms.Padding(0);
            this.labelCuttingTools.MaximumSize = new System.Drawing.Size(0, 20);
            this.labelCuttingTools.Name = "labelCuttingTools";
            this.labelCuttingTools.Size = new System.Drawing.Size(88, 17);
            this.labelCuttingTools.TabIndex = 26;
            this.labelCuttingTools.Text = "Cutting Tools";
            this.labelCuttingTools.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelCuttingTools.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // tabPageExport
            // 
            this.tabPageExport.BackColor = System.Drawing.Color.White;
            this.tabPageExport.Controls.Add(this.checkBoxCreateAdditionalVestibularMesh);
            this.tabPageExport.Controls.Add(this.panelCacheFolder);
            this.tabPageExport.Controls.Add(this.textBoxWorkFolder);
            this.tabPageExport.Controls.Add(this.checkBoxExtendedLogging);
            this.tabPageExport.Controls.Add(this.checkBoxSaveDebugData);
            this.tabPageExport.Controls.Add(this.labelDiagnosticTools);
            this.tabPageExport.Controls.Add(this.checkBoxAlsoSaveMeshesAsStl);
            this.tabPageExport.Controls.Add(this.labelExportAdvanced);
            this.tabPageExport.Controls.Add(this.buttonBrowseWorkFolder);
            this.tabPageExport.Controls.Add(this.labelWorkFolder);
            this.tabPageExport.Location = new System.Drawing.Point(4, 34);
            this.tabPageExport.Name = "tabPageExport";
            this.tabPageExport.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageExport.Size = new System.Drawing.Size(964, 547);
            this.tabPageExport.TabIndex = 5;
            this.tabPageExport.Text = "Export";
            // 
            // checkBoxCreateAdditionalVestibularMesh
            // 
            this.checkBoxCreateAdditionalVestibularMesh.AutoSize = true;
            this.checkBoxCreateAdditionalVestibularMesh.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxCreateAdditionalVestibularMesh.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxCreateAdditionalVestibularMesh.BorderColorDisabled = null;
            this.checkBoxCreateAdditionalVestibularMesh.ButtonText = "Create additional vestibular mesh";
            this.checkBoxCreateAdditionalVestibularMesh.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxCreateAdditionalVestibularMesh.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxCreateAdditionalVestibularMesh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxCreateAdditionalVestibularMesh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxCreateAdditionalVestibularMesh.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxCreateAdditionalVestibularMesh.IsToggleButton = true;
            this.checkBoxCreateAdditionalVestibularMesh.Location = new System.Drawing.Point(482, 78);
            this.checkBoxCreateAdditionalVestibularMesh.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxCreateAdditionalVestibularMesh.Name = "checkBoxCreateAdditionalVestibularMesh";
            this.checkBoxCreateAdditionalVestibularMesh.Size = new System.Drawing.Size(254, 23);
            this.checkBoxCreateAdditionalVestibularMesh.TabIndex = 46;
            this.checkBoxCreateAdditionalVestibularMesh.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxCreateAdditionalVestibularMesh.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxCreateAdditionalVestibularMesh.UseVisualStyleBackColor = true;
            // 
            // panelCacheFolder
            // 
            this.panelCacheFolder.AutoSize = true;
            this.panelCacheFolder.Controls.Add(this.labelCacheFolder);
            this.panelCacheFolder.Controls.Add(this.textBoxCacheFolder);
            this.panelCacheFolder.Controls.Add(this.buttonBrowseCacheFolder);
            this.panelCacheFolder.Controls.Add(this.checkBoxUseCacheFolder);
            this.panelCacheFolder.Location = new System.Drawing.Point(21, 138);
            this.panelCacheFolder.Name = "panelCacheFolder";
            this.panelCacheFolder.Size = new System.Drawing.Size(427, 128);
            this.panelCacheFolder.TabIndex = 45;
            // 
            // labelCacheFolder
            // 
            this.labelCacheFolder.AutoSize = true;
            this.labelCacheFolder.BorderColor = System.Drawing.Color.Black;
            this.labelCacheFolder.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelCacheFolder.BorderSizes = borderSizes2;
            this.labelCacheFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelCacheFolder.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCacheFolder.Location = new System.Drawing.Point(3, 8);
            this.labelCacheFolder.Margin = new System.Windows.Forms.Padding(0);
            this.labelCacheFolder.MinimumSize = new System.Drawing.Size(200, 0);
            this.labelCacheFolder.Name = "labelCacheFolder";
            this.labelCacheFolder.Size = new System.Drawing.Size(200, 17);
            this.labelCacheFolder.TabIndex = 26;
            this.labelCacheFolder.Text = "Cache Folder";
            this.labelCacheFolder.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelCacheFolder.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // textBoxCacheFolder
            // 
            this.textBoxCacheFolder.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.textBoxCacheFolder.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxCacheFolder.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.textBoxCacheFolder.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxCacheFolder.Location = new System.Drawing.Point(9, 70);
            this.textBoxCacheFolder.MinimumSize = new System.Drawing.Size(300, 20);
            this.textBoxCacheFolder.Name = "textBoxCacheFolder";
            this.textBoxCacheFolder.Size = new System.Drawing.Size(415, 18);
            this.textBoxCacheFolder.TabIndex = 15;
            this.textBoxCacheFolder.Text = "Z:/";
            // 
            // buttonBrowseCacheFolder
            // 
            this.buttonBrowseCacheFolder.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.buttonBrowseCacheFolder.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.buttonBrowseCacheFolder.FlatAppearance.BorderSize = 0;
            this.buttonBrowseCacheFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBrowseCacheFolder.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBrowseCacheFolder.Location = new System.Drawing.Point(8, 99);
            this.buttonBrowseCacheFolder.Name = "buttonBrowseCacheFolder";
            this.buttonBrowseCacheFolder.Size = new System.Drawing.Size(68, 26);
            this.buttonBrowseCacheFolder.TabIndex = 28;
            this.buttonBrowseCacheFolder.Text = "...";
            this.buttonBrowseCacheFolder.UseCompatibleTextRendering = true;
            this.buttonBrowseCacheFolder.UseVisualStyleBackColor = false;
            this.buttonBrowseCacheFolder.Click += new System.EventHandler(this.buttonBrowseCacheFolder_Click);
            // 
            // checkBoxUseCacheFolder
            // 
            this.checkBoxUseCacheFolder.AutoSize = true;
            this.checkBoxUseCacheFolder.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseCacheFolder.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxUseCacheFolder.BorderColorDisabled = null;
            this.checkBoxUseCacheFolder.ButtonText = "Enabled";
            this.checkBoxUseCacheFolder.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseCacheFolder.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxUseCacheFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxUseCacheFolder.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxUseCacheFolder.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxUseCacheFolder.IsToggleButton = true;
            this.checkBoxUseCacheFolder.Location = new System.Drawing.Point(7, 37);
            this.checkBoxUseCacheFolder.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxUseCacheFolder.Name = "checkBoxUseCacheFolder";
            this.checkBoxUseCacheFolder.Size = new System.Drawing.Size(79, 23);
            this.checkBoxUseCacheFolder.TabIndex = 41;
            this.checkBoxUseCacheFolder.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxUseCacheFolder.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxUseCacheFolder.UseVisualStyleBackColor = true;
            this.checkBoxUseCacheFolder.CheckedChanged += new System.EventHandler(this.checkBoxUseCacheFolder_CheckedChanged);
            // 
            // textBoxWorkFolder
            // 
            this.textBoxWorkFolder.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.textBoxWorkFolder.BorderColor = System.Drawing.Color.Empty;
            this.textBoxWorkFolder.Borders = ActivityGUIElements.FlatGUI.Borders.All;
            borderSizes4.Bottom = 0;
            borderSizes4.Left = 0;
            borderSizes4.Right = 0;
            borderSizes4.Top = 0;
            this.textBoxWorkFolder.BorderSizes = borderSizes4;
            this.textBoxWorkFolder.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxWorkFolder.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.textBoxWorkFolder.FocusedBorderColor = System.Drawing.Color.Empty;
            this.textBoxWorkFolder.FocusedBorderSizes = borderSizes4;
            this.textBoxWorkFolder.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxWorkFolder.Location = new System.Drawing.Point(30, 62);
            this.textBoxWorkFolder.MinimumSize = new System.Drawing.Size(300, 20);
            this.textBoxWorkFolder.Name = "textBoxWorkFolder";
            this.textBoxWorkFolder.NormalBorderColor = System.Drawing.Color.Empty;
            this.textBoxWorkFolder.NormalBorderSizes = borderSizes4;
            this.textBoxWorkFolder.Size = new System.Drawing.Size(415, 18);
            this.textBoxWorkFolder.TabIndex = 18;
            this.textBoxWorkFolder.Text = "C:\\Users\\XXX\\Documents\\3D-Scanner\\Work\\20XX";
            // 
            // checkBoxExtendedLogging
            // 
            this.checkBoxExtendedLogging.AutoSize = true;
            this.checkBoxExtendedLogging.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxExtendedLogging.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxExtendedLogging.BorderColorDisabled = null;
            this.checkBoxExtendedLogging.ButtonText = "Extended logging";
            this.checkBoxExtendedLogging.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxExtendedLogging.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxExtendedLogging.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxExtendedLogging.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxExtendedLogging.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxExtendedLogging.IsToggleButton = true;
            this.checkBoxExtendedLogging.Location = new System.Drawing.Point(482, 173);
            this.checkBoxExtendedLogging.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxExtendedLogging.Name = "checkBoxExtendedLogging";
            this.checkBoxExtendedLogging.Size = new System.Drawing.Size(130, 23);
            this.checkBoxExtendedLogging.TabIndex = 44;
            this.checkBoxExtendedLogging.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxExtendedLogging.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxExtendedLogging.UseVisualStyleBackColor = true;
            // 
            // checkBoxSaveDebugData
            // 
            this.checkBoxSaveDebugData.AutoSize = true;
            this.checkBoxSaveDebugData.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxSaveDebugData.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxSaveDebugData.BorderColorDisabled = null;
            this.checkBoxSaveDebugData.ButtonText = "Save fringe images (Service folder)";
            this.checkBoxSaveDebugData.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxSaveDebugData.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxSaveDebugData.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxSaveDebugData.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxSaveDebugData.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxSaveDebugData.IsToggleButton = true;
            this.checkBoxSaveDebugData.Location = new System.Drawing.Point(482, 148);
            this.checkBoxSaveDebugData.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxSaveDebugData.Name = "checkBoxSaveDebugData";
            this.checkBoxSaveDebugData.Size = new System.Drawing.Size(218, 23);
            this.checkBoxSaveDebugData.TabIndex = 43;
            this.checkBoxSaveDebugData.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxSaveDebugData.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxSaveDebugData.UseVisualStyleBackColor = true;
            // 
            // labelDiagnosticTools
            // 
            this.labelDiagnosticTools.AutoSize = true;
            this.labelDiagnosticTools.BorderColor = System.Drawing.Color.Black;
            this.labelDiagnosticTools.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelDiagnosticTools.BorderSizes = borderSizes2;
            this.labelDiagnosticTools.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelDiagnosticTools.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDiagnosticTools.Location = new System.Drawing.Point(480, 123);
            this.labelDiagnosticTools.Margin = new System.Windows.Forms.Padding(0);
            this.labelDiagnosticTools.MaximumSize = new System.Drawing.Size(0, 20);
            this.labelDiagnosticTools.MinimumSize = new System.Drawing.Size(200, 0);
            this.labelDiagnosticTools.Name = "labelDiagnosticTools";
            this.labelDiagnosticTools.Size = new System.Drawing.Size(200, 17);
            this.labelDiagnosticTools.TabIndex = 42;
            this.labelDiagnosticTools.Text = "Diagnostic Data";
            this.labelDiagnosticTools.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelDiagnosticTools.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // checkBoxAlsoSaveMeshesAsStl
            // 
            this.checkBoxAlsoSaveMeshesAsStl.AutoSize = true;
            this.checkBoxAlsoSaveMeshesAsStl.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxAlsoSaveMeshesAsStl.BackColorNormal = System.Drawing.Color.Transparent;
            this.checkBoxAlsoSaveMeshesAsStl.BorderColorDisabled = null;
            this.checkBoxAlsoSaveMeshesAsStl.ButtonText = "Save scan data additionally in STL-format";
            this.checkBoxAlsoSaveMeshesAsStl.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.checkBoxAlsoSaveMeshesAsStl.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.checkBoxAlsoSaveMeshesAsStl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxAlsoSaveMeshesAsStl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxAlsoSaveMeshesAsStl.ForeColor = System.Drawing.Color.Transparent;
            this.checkBoxAlsoSaveMeshesAsStl.IsToggleButton = true;
            this.checkBoxAlsoSaveMeshesAsStl.Location = new System.Drawing.Point(482, 53);
            this.checkBoxAlsoSaveMeshesAsStl.Margin = new System.Windows.Forms.Padding(0);
            this.checkBoxAlsoSaveMeshesAsStl.Name = "checkBoxAlsoSaveMeshesAsStl";
            this.checkBoxAlsoSaveMeshesAsStl.Size = new System.Drawing.Size(254, 23);
            this.checkBoxAlsoSaveMeshesAsStl.TabIndex = 39;
            this.checkBoxAlsoSaveMeshesAsStl.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxAlsoSaveMeshesAsStl.TextPadding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.checkBoxAlsoSaveMeshesAsStl.UseVisualStyleBackColor = true;
            // 
            // labelExportAdvanced
            // 
            this.labelExportAdvanced.AutoSize = true;
            this.labelExportAdvanced.BorderColor = System.Drawing.Color.Black;
            this.labelExportAdvanced.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelExportAdvanced.BorderSizes = borderSizes2;
            this.labelExportAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelExportAdvanced.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelExportAdvanced.Location = new System.Drawing.Point(480, 28);
            this.labelExportAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.labelExportAdvanced.MaximumSize = new System.Drawing.Size(0, 20);
            this.labelExportAdvanced.MinimumSize = new System.Drawing.Size(200, 20);
            this.labelExportAdvanced.Name = "labelExportAdvanced";
            this.labelExportAdvanced.Size = new System.Drawing.Size(200, 20);
            this.labelExportAdvanced.TabIndex = 38;
            this.labelExportAdvanced.Text = "Advanced";
            this.labelExportAdvanced.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelExportAdvanced.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // buttonBrowseWorkFolder
            // 
            this.buttonBrowseWorkFolder.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.buttonBrowseWorkFolder.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.buttonBrowseWorkFolder.FlatAppearance.BorderSize = 0;
            this.buttonBrowseWorkFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBrowseWorkFolder.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBrowseWorkFolder.Location = new System.Drawing.Point(29, 90);
            this.buttonBrowseWorkFolder.Name = "buttonBrowseWorkFolder";
            this.buttonBrowseWorkFolder.Size = new System.Drawing.Size(69, 26);
            this.buttonBrowseWorkFolder.TabIndex = 37;
            this.buttonBrowseWorkFolder.Text = "...";
            this.buttonBrowseWorkFolder.UseCompatibleTextRendering = true;
            this.buttonBrowseWorkFolder.UseVisualStyleBackColor = false;
            this.buttonBrowseWorkFolder.Click += new System.EventHandler(this.buttonBrowseWorkFolder_Click);
            // 
            // labelWorkFolder
            // 
            this.labelWorkFolder.AutoSize = true;
            this.labelWorkFolder.BorderColor = System.Drawing.Color.Black;
            this.labelWorkFolder.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelWorkFolder.BorderSizes = borderSizes2;
            this.labelWorkFolder.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelWorkFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelWorkFolder.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWorkFolder.Location = new System.Drawing.Point(25, 28);
            this.labelWorkFolder.Margin = new System.Windows.Forms.Padding(3);
            this.labelWorkFolder.MinimumSize = new System.Drawing.Size(200, 0);
            this.labelWorkFolder.Name = "labelWorkFolder";
            this.labelWorkFolder.Size = new System.Drawing.Size(200, 17);
            this.labelWorkFolder.TabIndex = 18;
            this.labelWorkFolder.Text = "Work Folder";
            this.labelWorkFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelWorkFolder.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelWorkFolder.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // panelSettingsTitle
            // 
            this.panelSettingsTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSettingsTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(63)))), ((int)(((byte)(128)))));
            this.panelSettingsTitle.Controls.Add(this.pictureBoxIcon);
            this.panelSettingsTitle.Controls.Add(this.labelSettings);
            this.panelSettingsTitle.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelSettingsTitle.Location = new System.Drawing.Point(0, 0);
            this.panelSettingsTitle.Margin = new System.Windows.Forms.Padding(0);
            this.panelSettingsTitle.Name = "panelSettingsTitle";
            this.panelSettingsTitle.Size = new System.Drawing.Size(963, 44);
            this.panelSettingsTitle.TabIndex = 3;
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon.BackgroundImage")));
            this.pictureBoxIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBoxIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon.Image")));
            this.pictureBoxIcon.Location = new System.Drawing.Point(3, 3);
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.Size = new System.Drawing.Size(38, 38);
            this.pictureBoxIcon.TabIndex = 7;
            this.pictureBoxIcon.TabStop = false;
            // 
            // labelSettings
            // 
            this.labelSettings.AutoSize = true;
            this.labelSettings.BorderColor = System.Drawing.Color.Black;
            this.labelSettings.Borders = ActivityGUIElements.FlatGUI.Borders.None;
            this.labelSettings.BorderSizes = borderSizes2;
            this.labelSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelSettings.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            this.labelSettings.ForeColor = System.Drawing.Color.White;
            this.labelSettings.Location = new System.Drawing.Point(43, 9);
            this.labelSettings.Margin = new System.Windows.Forms.Padding(0);
            this.labelSettings.Name = "labelSettings";
            this.labelSettings.Size = new System.Drawing.Size(70, 21);
            this.labelSettings.TabIndex = 3;
            this.labelSettings.Text = "Settings";
            this.labelSettings.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelSettings.TextColorDisabled = System.Drawing.SystemColors.ControlText;
            this.labelSettings.TextColorNormal = System.Drawing.SystemColors.ControlText;
            // 
            // panelBottomButtonBar
            // 
            this.panelBottomButtonBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBottomButtonBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panelBottomButtonBar.Controls.Add(this.panelDividingLine);
            this.panelBottomButtonBar.Controls.Add(this.buttonOk);
            this.panelBottomButtonBar.Controls.Add(this.buttonCancel);
            this.panelBottomButtonBar.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelBottomButtonBar.Location = new System.Drawing.Point(0, 612);
            this.panelBottomButtonBar.Name = "panelBottomButtonBar";
            this.panelBottomButtonBar.Size = new System.Drawing.Size(963, 85);
            this.panelBottomButtonBar.TabIndex = 4;
            // 
            // panelDividingLine
            // 
            this.panelDividingLine.BackColor = System.Drawing.Color.White;
            this.panelDividingLine.Location = new System.Drawing.Point(0, 0);
            this.panelDividingLine.Name = "panelDividingLine";
            this.panelDividingLine.Size = new System.Drawing.Size(963, 2);
            this.panelDividingLine.TabIndex = 2;
            // 
            // buttonOk
            // 
            this.buttonOk.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(63)))), ((int)(((byte)(128)))));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.FlatAppearance.BorderSize = 0;
            this.buttonOk.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(119)))), ((int)(((byte)(132)))));
            this.buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOk.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonOk.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.buttonOk.Location = new System.Drawing.Point(626, 20);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(150, 48);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(63)))), ((int)(((byte)(128)))));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatAppearance.BorderSize = 0;
            this.buttonCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(119)))), ((int)(((byte)(132)))));
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.buttonCancel.Location = new System.Drawing.Point(795, 20);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(150, 48);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // panelBottomBarBackground
            // 
            this.panelBottomBarBackground.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBottomBarBackground.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(63)))), ((int)(((byte)(128)))));
            this.panelBottomBarBackground.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelBottomBarBackground.Location = new System.Drawing.Point(0, 697);
            this.panelBottomBarBackground.Name = "panelBottomBarBackground";
            this.panelBottomBarBackground.Size = new System.Drawing.Size(963, 20);
            this.panelBottomBarBackground.TabIndex = 6;
            // 
            // AGSettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(963, 716);
            this.Controls.Add(this.panelBottomButtonBar);
            this.Controls.Add(this.panelBottomBarBackground);
            this.Controls.Add(this.panelSettingsTitle);
            this.Controls.Add(this.tabControlSettings);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AGSettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewSettingsDialog_FormClosing);
            this.tabControlSettings.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.panelDentalNotation.ResumeLayout(false);
            this.panelDentalNotation.PerformLayout();
            this.tabPageAppearance.ResumeLayout(false);
            this.tabPageAppearance.PerformLayout();
            this.panelThemes.ResumeLayout(false);
            this.panelThemes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarReflectionBrightness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarReflectivity)).EndInit();
            this.tabPageScanning.ResumeLayout(false);
            this.tabPageScanning.PerformLayout();
            this.panelAdvancedScanOptions.ResumeLayout(false);
            this.panelAdvancedScanOptions.PerformLayout();
            this.panelFullImpressionProjects.ResumeLayout(false);
            this.panelFullImpressionProjects.PerformLayout();
            this.panelModelScanProjects.ResumeLayout(false);
            this.panelModelScanProjects.PerformLayout();
            this.panelPresentationMode.ResumeLayout(false);
            this.panelPresentationMode.PerformLayout();
            this.panelTextureMode.ResumeLayout(false);
            this.panelTextureMode.PerformLayout();
            this.panelPlasterAppearance.ResumeLayout(false);
            this.panelPlasterAppearance.PerformLayout();
            this.tabPageProcessing.ResumeLayout(false);
            this.tabPageProcessing.PerformLayout();
            this.tabPageExport.ResumeLayout(false);
            this.tabPageExport.PerformLayout();
            this.panelCacheFolder.ResumeLayout(false);
            this.panelCacheFolder.PerformLayout();
            this.panelSettingsTitle.ResumeLayout(false);
            this.panelSettingsTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.panelBottomButtonBar.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
	}
}
