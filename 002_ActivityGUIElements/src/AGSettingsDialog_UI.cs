/*
 * Copies the settings dialog's control states into the application settings and styles the
 * dialog's controls. UpdateSettings reads checkboxes, flat radio buttons, colour swatch buttons,
 * track bars and text boxes, and writes them into Settings.Default. Debug data and logging instead
 * go through RuntimeSettings and a helper call. CustomizeDialog applies named FlatGUI templates,
 * colours, fonts and localized texts, and tags the theme radio buttons with ThemeTypes values.
 * CreateRadioButtonGroups links the flat radio buttons into exclusive groups and keeps the theme
 * group in m_groupThemes. UpdateSettings depends on both of those, so they must run before it;
 * ReplaceOkButton swaps the bottom bar's OK button for a FlatImageButton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Runtime;
using ActivityGUIElements.FlatGUI;
using Settings = SO.ApplicationSettings.Properties.Settings;

namespace ActivityGUIElements
{
    public partial class AGSettingsDialog
    {
        /// <summary>
        /// Writes the state of every settings control into the settings objects, one property at a
        /// time; it calls no save itself. Radio groups with three choices are turned into enum
        /// values by chained conditionals, and each chain has a fallback for when none of the
        /// tested buttons is toggled.
        /// </summary>
        private void UpdateSettings()
        {
            // Only a toggled UNS button yields UNS; an FDI selection, or neither button toggled,
            // yields FDI.
            Settings.Default.DentalNotationType = radioButtonDentalNotationUNS.Toggled ? DentalNotationTypes.UNS : DentalNotationTypes.FDI;

            // The language is found by comparing each supported culture's NativeName with the
            // combo box text, ignoring case under the current culture. If nothing matches,
            // FirstOrDefault returns the element type's default value, and that value is assigned.
            Settings.Default.Language = s_resources.Settings.SupportedCultures.FirstOrDefault(c => string.Equals(c.NativeName, comboBoxLanguage.Text, StringComparison.CurrentCultureIgnoreCase));
            Settings.Default.EnableStandby = checkBoxEnableStandBy.Checked;
            Settings.Default.EnableToothPresentationPosition = checkBoxMoveToToothPresantionPosition.Checked;
            Settings.Default.EnableViewerIgdMouseRotationMode = checkBoxUseStandardMouseButtonAssignment.Checked;

            // The chosen colours are held in the swatch buttons' BackColor, so whatever last set a
            // button's back colour decides the saved colour.
            Settings.Default.ViewerObjectColor = buttonObjectColor.BackColor;
            Settings.Default.ViewerSegmentationColor = buttonMultiDieColor.BackColor;
            Settings.Default.ViewerRescanColor = buttonRescanObjectColor.BackColor;
            Settings.Default.ViewerShadowColor = buttonShadowColor.BackColor;

            Settings.Default.EnableReduceDetailsRotating = checkBoxDisplayPointcloudWhileMoving.Checked;
            Settings.Default.EnableShadowRenderingRescanMode = checkBoxShowShadowInRescanMode.Checked;
            Settings.Default.EnableShowToothNumbers = checkBoxShowToothNumber.Checked;
            Settings.Default.EnableShowMeasurementHighRes = checkBoxShowMeasurementInHighResolution.Checked;
            Settings.Default.EnableAutoHideToolbar = checkBoxHideToolBar.Checked;

            // Track bar integers become fractions: a value of 75 is stored as 0.75. The 100.0
            // literal makes this floating-point division rather than integer division.
            Settings.Default.ViewerObjectReflectionBrightness = trackBarReflectionBrightness.Value / 100.0;
            Settings.Default.ViewerObjectReflectionShiningFactor = trackBarReflectivity.Value / 100.0;

            // Single tooth maps to EveryTooth, second die to Every2ndTooth and multi die to
            // MultiDie; with none toggled the value falls back to Every2ndTooth.
            Settings.Default.DefaultPresentationType = radioButtonPresentationModeSingleTooth.Toggled ? DefaultPresentationTypes.EveryTooth : radioButtonPresentationModeSecondDie.Toggled ? DefaultPresentationTypes.Every2ndTooth : radioButtonPresentationModeMultiDie.Toggled ? DefaultPresentationTypes.MultiDie : DefaultPresentationTypes.Every2ndTooth;

            // The medium button maps to PlasterTypes.Standard, and with no plaster button toggled
            // Standard is used as well.
            Settings.Default.PlasterType = radioButtonPlasterBright.Toggled ? PlasterTypes.Bright : radioButtonPlasterMedium.Toggled ? PlasterTypes.Standard : radioButtonPlasterDark.Toggled ? PlasterTypes.Dark : PlasterTypes.Standard;
            // Texture is on unless the disabled button is toggled, so a monochrome, coloured or
            // missing selection all enable it.
            Settings.Default.EnableScanTexture = !radioButtonTextureModeDisabled.Toggled;
            // Reads the value written on the previous line, so these two lines must stay in this
            // order. Disabled gives false/false, monochrome gives true/false, and colour (or
            // nothing toggled) gives true/true.
            Settings.Default.EnableScanColorTexture = Settings.Default.EnableScanTexture && !radioButtonTextureModeMonochrome.Toggled;

            Settings.Default.EnableScanWaxUpFirst = checkBoxScanWaxUpFirst.Checked;
            Settings.Default.EnableScanAestheticPlateFirst = checkBoxScanAestheticPlateFirst.Checked;
            Settings.Default.EnableVerificationAfterScan = checkBoxAlwaysEnterRescanMode.Checked;

            // The one checkbox picks between the two binning types: ticked means HighResolution
            // and unticked means LowResolution.
            Settings.Default.CameraBinningType = checkBoxHighResolutionScanning.Checked ? CameraBinningTypes.HighResolution : CameraBinningTypes.LowResolution;

            // Manual selection maps to Disabled and vestibular to FullImpressionInOcclusion. The
            // normal button, or none toggled, falls through to FullImpression.
            Settings.Default.DefaultFullImpressionScanType = radioButtonUseManualScanSelectionForDigitalImpressionProjects.Toggled ? DefaultFullImpressionScanTypes.Disabled : radioButtonUseVestibularForDigitalImpressionsProjects.Toggled ? DefaultFullImpressionScanTypes.FullImpressionInOcclusion : DefaultFullImpressionScanTypes.FullImpression;

            // Manual selection maps to Disabled and complete jaw to TwoJawsInOcclusion. The all-in
            // button, or none toggled, falls through to AllIn.
            Settings.Default.DefaultPlasterModelScanType = radioButtonUseManualSelectionForModelScanProjects.Toggled ? DefaultPlasterModelScanTypes.Disabled : radioButtonUseCompleteJawForModelScansProjects.Toggled ? DefaultPlasterModelScanTypes.TwoJawsInOcclusion : DefaultPlasterModelScanTypes.AllIn;

            Settings.Default.EnableClipPlane = checkBoxUseCuttingPlane.Checked;
            Settings.Default.EnableCutOutMultiDieAdapter = checkBoxCutoutMultiDieAdapterAutomatically.Checked;
            Settings.Default.EnableMatchAllLayersAtOnce = checkBoxMatchLayersAtOnce.Checked;
            Settings.Default.EnableMatchingDuringScanning = checkBoxMatchingDuringScanning.Checked;
            Settings.Default.EnableCuttingIndividualMeasurements = checkBoxAllowCuttingOnMeasurements.Checked;

            // The work folder text is wrapped in a DirectoryInfo. An empty or malformed path makes
            // the DirectoryInfo constructor throw, which skips every setting written after this
            // line.
            Settings.Default.ProjectRepositoryExtendedPath = new System.IO.DirectoryInfo(textBoxWorkFolder.Text);

            Settings.Default.EnableFileCache = checkBoxUseCacheFolder.Checked;
            // The cache path is built only when the cache is enabled, as only then was it checked;
            // with the cache checkbox unticked the stored path stays.
            if (checkBoxUseCacheFolder.Checked)
                Settings.Default.FileCachePath = new System.IO.DirectoryInfo(textBoxCacheFolder.Text);

            // The checkbox selects a single output format: ticked stores STL and unticked stores
            // PLY.
            Settings.Default.OutputFormatType = checkBoxAlsoSaveMeshesAsStl.Checked ? OutputFormatTypes.STL : OutputFormatTypes.PLY;
            Settings.Default.EnableCreateRegisteredVestibularMesh = checkBoxCreateAdditionalVestibularMesh.Checked;

            // Debug data goes to the RuntimeSettings singleton, and extended logging goes to a
            // helper call; neither is written to Settings.Default.
            RuntimeSettings.Instance.SaveDebugData = checkBoxSaveDebugData.Checked;
            SettingsInterfaceHelpers.setTraceAllForLogging(checkBoxExtendedLogging.Checked);

            // m_groupThemes is only assigned in CreateRadioButtonGroups, so that method has to run
            // before this one. The first toggled theme button is taken as the choice.
            var selectedTheme = m_groupThemes.FirstOrDefault(r => r.Toggled);

            // Unboxes the button's Tag into ThemeTypes. This needs a toggled theme button whose
            // Tag was set by CustomizeDialog, since the theme buttons are given their ThemeTypes
            // values there.
            Settings.Default.ThemeType = (ThemeTypes)selectedTheme.Tag;
        }

        /// <summary>
        /// Styles the dialog from FlatGUI customization templates addressed by name. Colour and
        /// font lookups take the control's current value as the fallback, so a missing key leaves
        /// that control unchanged. The per-control template calls also set the localized display
        /// text from s_resources.
        /// </summary>
        private void CustomizeDialog()
        {
            // The dialog-wide template is applied first, so the individual colour, template and
            // font calls below can overwrite what it sets.
            FlatGUI.Customization.Apply("SettingsDialog", this);

            // The title panel's back colour is set again further down, and the TitleBarBackColor
            // lookup near the end of this block gives the value that stays.
            panelSettingsTitle.BackColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "TopBarAccentColor", panelSettingsTitle.BackColor);

            // Replaces the fixed RGB (0, 63, 128) colour in the icon image with the configured
            // title font colour, so the icon matches the title label styled on the next statement.
            // If that key is missing, the picture box's back colour is used instead.
            pictureBoxIcon.Image = SO_Drawing.Image2D.ReplaceOneColor(pictureBoxIcon.Image, System.Drawing.Color.FromArgb(0, 63, 128), 5, true, FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "DialogTitleFontColor", pictureBoxIcon.BackColor), true);

            labelSettings.ForeColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "DialogTitleFontColor", labelSettings.ForeColor);

            panelBottomBarBackground.BackColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "BottomBarAccentColor", panelBottomBarBackground.BackColor);

            panelBottomButtonBar.BackColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "ButtonBarBackgroundBackColor", panelBottomButtonBar.BackColor);

            // The tab control, title panel and every tab page take the form's BackColor as it
            // stands after the dialog template, so the pages blend with the form.
            tabControlSettings.BackColor = BackColor;
            panelSettingsTitle.BackColor = BackColor;

            tabPageGeneral.BackColor = BackColor;
            tabPageProcessing.BackColor = BackColor;
            tabPageScanning.BackColor = BackColor;
            tabPageAppearance.BackColor = BackColor;
            tabPageExport.BackColor = BackColor;

            // This is the final title panel colour. When TitleBarBackColor is not configured, the
            // fallback passed is the panel's ForeColor, not its BackColor.
            panelSettingsTitle.BackColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "TitleBarBackColor", panelSettingsTitle.ForeColor);

            // The text box template is given the current work folder text along with the control.
            FlatGUI.Customization.Apply("SettingsDialogTextBox", textBoxWorkFolder, textBoxWorkFolder.Text);

            // Labels that share the SettingsDialogLabel template get a common look; their fonts
            // are assigned separately at the end of the method.
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelLanguage);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelDentalNotation);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelAdvancedSettings);

            FlatGUI.Customization.Apply("SettingsDialogLabel", labelRendering);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelReflectionBrightness);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelReflectionBrightnessValue);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelReflectivity);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelReflectivityValue);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelColors);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelObjectColor);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMultiDieColor);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelRescanColor);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelShadowColor);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelReflectivityValue);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelAppearanceAdvanced);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelThemes);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelPresentationMode);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelPlasterAppearance);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelTextureMode);

            FlatGUI.Customization.Apply("SettingsDialogLabel", labelScanningAdvanced);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelResolution);

            FlatGUI.Customization.Apply("SettingsDialogLabel", labelCuttingTools);

            FlatGUI.Customization.Apply("SettingsDialogLabel", labelProcessingAdvanced);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelWorkFolder);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelCacheFolder);

            FlatGUI.Customization.Apply("SettingsDialogLabel", labelExportAdvanced);

            FlatGUI.Customization.Apply("SettingsDialogLabel", labelDiagnosticTools);

            FlatGUI.Customization.Apply("SettingsDialogLabel", labelDigitalImpressionProjects);

            FlatGUI.Customization.Apply("SettingsDialogTrackBarTemplate", trackBarReflectionBrightness);

            FlatGUI.Customization.Apply("SettingsDialogTrackBarTemplate", trackBarReflectivity);

            // Radio button templates receive their caption text from the localized resources. The
            // two manual selection buttons share one resource string, and so do the dark plaster
            // and dark theme buttons.
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonDentalNotationUNS, s_resources.UNS_US);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonDentalNotationFDI, s_resources.FDI_Europe);

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonUseNormalInDigitalImpressionProjects, s_resources.UseNormalInDigitalImpressionProjects);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonUseVestibularForDigitalImpressionsProjects, s_resources.UseVestibularForDigitalImpressionsProjects);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonUseManualScanSelectionForDigitalImpressionProjects, s_resources.ManualSelectionModel);

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonUseAllInForModelScanProjects, s_resources.UseAllInForModelScanProjects);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonUseCompleteJawForModelScansProjects, s_resources.UseCompleteJawForModelScansProjects);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonUseManualSelectionForModelScanProjects, s_resources.ManualSelectionModel);

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPresentationModeSingleTooth, s_resources.PresentationMode_EachSingleTooth);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPresentationModeSecondDie, s_resources.SecondDie);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPresentationModeMultiDie, s_resources.MultiDie);

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonTextureModeDisabled, s_resources.Disabled);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonTextureModeMonochrome, s_resources.Monochrome);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonTextureModeColor, s_resources.Colored);

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPlasterBright, s_resources.Bright);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPlasterMedium, s_resources.Middle);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPlasterDark, s_resources.Dark);

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonDefaultTheme, s_resources.Standard);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonDarkTheme, s_resources.Dark);
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonLightTheme, s_resources.Light);

            // UpdateSettings casts these Tag values back to ThemeTypes to pick the saved theme. A
            // theme button without a ThemeTypes tag would fail that cast.
            radioButtonDefaultTheme.Tag = ThemeTypes.Default;
            radioButtonDarkTheme.Tag = ThemeTypes.Dark;
            radioButtonLightTheme.Tag = ThemeTypes.Light;

            // Each checkbox gets the flat checkbox template together with its localized caption.
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxEnableStandBy, s_resources.checkBoxEnableStandby);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxMoveToToothPresantionPosition, s_resources.CV_cbMove2ToothPresentPos);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxUseStandardMouseButtonAssignment, s_resources.StandardMouseButtonAssignment);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxDisplayPointcloudWhileMoving, s_resources.CV_cbMoveReduced);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowMeasurementInHighResolution, s_resources.CV_cbHighQuality);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowShadowInRescanMode, s_resources.CV_cbUseShadow);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowToothNumber, s_resources.CV_cbNumber);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxHideToolBar, s_resources.checkBoxAutoHideToolbar);

            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxHighResolutionScanning, s_resources.EnableHRScanning);

            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxScanWaxUpFirst, s_resources.CV_ScanWaxupFirst);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxScanAestheticPlateFirst, s_resources.CV_ScanAestheticPlateFirst);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxAlwaysEnterRescanMode, s_resources.VerificationAfterEachScan);

            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxUseCuttingPlane, s_resources.EnableAutomaticPlane);
            // The resource text is used as a format string, and the multi case or multi die text
            // is inserted into its placeholder.
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxCutoutMultiDieAdapterAutomatically, string.Format(s_resources.CutOutMultiDieAdapterAutomatically, s_resources.MultiCaseOrMultiDie));

            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxMatchLayersAtOnce, s_resources.MatchLayersAtOnce);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxAllowCuttingOnMeasurements, s_resources.AllowCuttingOnPointClouds);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxMatchingDuringScanning, s_resources.MatchingDuringScanning);

            // The cache folder checkbox is captioned only with the generic "Enabled" resource
            // text.
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxUseCacheFolder, s_resources.Enabled);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxAlsoSaveMeshesAsStl, s_resources.CV_rbOutputStl);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxCreateAdditionalVestibularMesh, s_resources.CreateRegisteredVestibularMesh);

            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxSaveDebugData, s_resources.SaveDebugData);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxExtendedLogging, s_resources.LogLevelTraceAll);

            // The combo box and its drop-down menu are styled separately, and the combo box
            // template is given the current language text.
            FlatGUI.Customization.Apply("SettingsDialogComboBox", comboBoxLanguage, comboBoxLanguage.Text);
            FlatGUI.Customization.Apply("SettingsDialogComboBoxMenu", comboBoxLanguage.FlatComboBoxMenu);

            // These fonts are assigned after all template calls, so they replace any font a
            // template set. Colour and reflection labels get LabelFont, and section headings get
            // TitleFont.
            labelObjectColor.Font = FlatGUI.Customization.GetFont("SettingsDialog", "LabelFont", labelObjectColor.Font);
            labelMultiDieColor.Font = FlatGUI.Customization.GetFont("SettingsDialog", "LabelFont", labelMultiDieColor.Font);
            labelRescanColor.Font = FlatGUI.Customization.GetFont("SettingsDialog", "LabelFont", labelRescanColor.Font);
            labelShadowColor.Font = FlatGUI.Customization.GetFont("SettingsDialog", "LabelFont", labelShadowColor.Font);
            labelReflectionBrightness.Font = FlatGUI.Customization.GetFont("SettingsDialog", "LabelFont", labelReflectionBrightness.Font);
            labelReflectivity.Font = FlatGUI.Customization.GetFont("SettingsDialog", "LabelFont", labelReflectivity.Font);

            // Section headings use TitleFont, and each one keeps its current font when the key is
            // missing.
            labelLanguage.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelLanguage.Font);
            labelDentalNotation.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelDentalNotation.Font);
            labelAdvancedSettings.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelAdvancedSettings.Font);

            labelRendering.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelRendering.Font);
            labelColors.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelColors.Font);
            labelAppearanceAdvanced.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelAppearanceAdvanced.Font);
            labelThemes.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelThemes.Font);

            labelResolution.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelResolution.Font);
            labelPresentationMode.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelPresentationMode.Font);
            labelPlasterAppearance.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelPlasterAppearance.Font);
            labelTextureMode.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelTextureMode.Font);
            labelDigitalImpressionProjects.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelDigitalImpressionProjects.Font);
            labelModelScanProjects.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelModelScanProjects.Font);
            labelScanningAdvanced.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelScanningAdvanced.Font);

            labelCuttingTools.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelCuttingTools.Font);
            labelProcessingAdvanced.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelProcessingAdvanced.Font);
            labelWorkFolder.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelWorkFolder.Font);

            labelExportAdvanced.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelExportAdvanced.Font);

            labelDiagnosticTools.Font = FlatGUI.Customization.GetFont("SettingsDialog", "TitleFont", labelDiagnosticTools.Font);
        }

        /// <summary>
        /// Places the flat radio buttons into shared groups so each set forms one choice. Only the
        /// theme group is stored in a field, for UpdateSettings; the other groups stay reachable
        /// only through their buttons' RadioButtonsGroup property.
        /// </summary>
        private void CreateRadioButtonGroups()
        {
            // Each set gets its own group from CreateGroup, so a button is grouped only with the
            // buttons assigned the same group object.
            var groupDentalNotation = FlatRadioButton.CreateGroup();
            radioButtonDentalNotationFDI.RadioButtonsGroup = groupDentalNotation;
            radioButtonDentalNotationUNS.RadioButtonsGroup = groupDentalNotation;

            var groupScanSelection = FlatRadioButton.CreateGroup();
            radioButtonUseNormalInDigitalImpressionProjects.RadioButtonsGroup = groupScanSelection;
            radioButtonUseVestibularForDigitalImpressionsProjects.RadioButtonsGroup = groupScanSelection;
            radioButtonUseManualScanSelectionForDigitalImpressionProjects.RadioButtonsGroup = groupScanSelection;

            var groupModelPosition = FlatRadioButton.CreateGroup();
            radioButtonUseAllInForModelScanProjects.RadioButtonsGroup = groupModelPosition;
            radioButtonUseCompleteJawForModelScansProjects.RadioButtonsGroup = groupModelPosition;
            radioButtonUseManualSelectionForModelScanProjects.RadioButtonsGroup = groupModelPosition;

            var groupPresentationMode = FlatRadioButton.CreateGroup();
            radioButtonPresentationModeSingleTooth.RadioButtonsGroup = groupPresentationMode;
            radioButtonPresentationModeSecondDie.RadioButtonsGroup = groupPresentationMode;
            radioButtonPresentationModeMultiDie.RadioButtonsGroup = groupPresentationMode;

            var groupTextureMode = FlatRadioButton.CreateGroup();
            radioButtonTextureModeDisabled.RadioButtonsGroup = groupTextureMode;
            radioButtonTextureModeMonochrome.RadioButtonsGroup = groupTextureMode;
            radioButtonTextureModeColor.RadioButtonsGroup = groupTextureMode;

            var groupPlasterAppearance = FlatRadioButton.CreateGroup();
            radioButtonPlasterBright.RadioButtonsGroup = groupPlasterAppearance;
            radioButtonPlasterMedium.RadioButtonsGroup = groupPlasterAppearance;
            radioButtonPlasterDark.RadioButtonsGroup = groupPlasterAppearance;

            // Stored in m_groupThemes because UpdateSettings scans this group for the toggled
            // theme button.
            m_groupThemes = FlatRadioButton.CreateGroup();
            radioButtonDefaultTheme.RadioButtonsGroup = m_groupThemes;
            radioButtonDarkTheme.RadioButtonsGroup = m_groupThemes;
            radioButtonLightTheme.RadioButtonsGroup = m_groupThemes;

            // All three theme buttons share one ToggledChanged handler. C# events allow the same
            // handler to be attached more than once, so calling this method a second time would
            // make the handler run twice per change.
            radioButtonDarkTheme.ToggledChanged += RadioThemesButtonToggled;
            radioButtonDefaultTheme.ToggledChanged += RadioThemesButtonToggled;
            radioButtonLightTheme.ToggledChanged += RadioThemesButtonToggled;
        }

        /// <summary>
        /// Replaces the standard OK button by our FlatImageButton.
        /// </summary>
        private void ReplaceOkButton()
        {
            // AutoSize is turned off before the OK button template is applied.
            var button = new FlatImageButton
            {
                AutoSize = false
            };
            // The template is given the localized OK text, and Text is set to the same resource
            // again after the template has run.
            FlatGUI.Customization.Apply("SettingsDialogButtonOk", button, s_resources.OK_Button);
            // The new button takes over the dialog result role of the button it replaces.
            button.DialogResult = System.Windows.Forms.DialogResult.OK;
            button.Text = s_resources.OK_Button;
            // Only the old button's location is copied. Its size, anchoring, tab order and any
            // event handlers stay behind on buttonOk.
            button.Location = buttonOk.Location;

            // The new button is added first and the old one is then removed from the bar. Removing
            // a control from a Controls collection does not dispose it, and buttonOk still refers
            // to the removed button.
            panelBottomButtonBar.Controls.Add(button);
            panelBottomButtonBar.Controls.Remove(buttonOk);
        }
    }
}
