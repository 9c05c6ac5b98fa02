/*
 * Loads the application's stored settings, runtime settings and the connected scanner's device
 * info into a modal settings form. The constructor first builds the controls, then assigns
 * localized captions from s_resources, then calls UpdateDialog. UpdateDialog copies each stored
 * value into a check box, radio button, color button, track bar or text box. It also disables,
 * hides or moves controls according to DeviceInfo.Current flags such as IsCeramillMapFX and its
 * upgrade flags. Callers open the form through ShowModal, which dims the owner with a FlatOverlay
 * while the dialog is open and returns the DialogResult.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Properties;
using SO.Resources;
using SO.ScannerInfo;
using ActivityGUIElements.FlatGUI;

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using static SO.ScannerInfo.DeviceInfo;
namespace ActivityGUIElements
{
    public partial class AGSettingsDialog : Form, ISettingsDialog
    {
        /// <summary>
        /// Group of Radio Buttons for theme selection
        /// </summary>
        private List<FlatRadioButton> m_groupThemes;

        /// <summary>
        /// Container for designer-created components; InitializeComponent must create the control
        /// fields below before any method here uses them, because UpdateTranslations and
        /// UpdateDialog dereference them directly.
        /// </summary>
        private IContainer components;
        private FlatLabel labelResolution;
        private FlatLabel labelPlasterAppearance;
        private FlatLabel labelAppearanceAdvanced;
        private FlatCheckBox checkBoxShowShadowInRescanMode;
        private FlatCheckBox checkBoxShowMeasurementInHighResolution;
        private FlatCheckBox checkBoxDisplayPointcloudWhileMoving;
        private FlatLabel labelReflectivity;
        private FlatLabel labelReflectionBrightness;
        private FlatLabel labelShadowColor;
        private FlatLabel labelRescanColor;
        private FlatLabel labelMultiDieColor;
        private FlatLabel labelObjectColor;
        private FlatLabel labelColors;
        private TabControl tabControlSettings;
        private TabPage tabPageAppearance;
        private FlatCheckBox checkBoxShowToothNumber;
        private TabPage tabPageScanning;
        private FlatLabel labelTextureMode;
        private FlatCheckBox checkBoxHighResolutionScanning;
        private Panel panelSettingsTitle;
        private FlatLabel labelSettings;
        private FlatRadioButton radioButtonPlasterDark;
        private FlatRadioButton radioButtonPlasterMedium;
        private FlatRadioButton radioButtonPlasterBright;
        private Panel panelBottomButtonBar;
        private Button buttonOk;
        private Button buttonCancel;
        /// <summary>
        /// Track bars show settings that are stored as fractions; UpdateDialog scales each one by
        /// 100 to get an integer position.
        /// </summary>
        private FlatTrackBar trackBarReflectionBrightness;
        private FlatTrackBar trackBarReflectivity;
        private TabPage tabPageGeneral;
        private FlatLabel labelAdvancedSettings;
        private FlatCheckBox checkBoxMoveToToothPresantionPosition;
        private FlatCheckBox checkBoxEnableStandBy;
        private FlatLabel labelLanguage;
        private FlatComboBox comboBoxLanguage;
        private FlatLabel labelDentalNotation;
        private Button buttonShadowColor;
        private Button buttonRescanObjectColor;
        private Button buttonMultiDieColor;
        private Button buttonObjectColor;
        private FlatRadioButton radioButtonDentalNotationUNS;
        private FlatRadioButton radioButtonDentalNotationFDI;
        private FlatRadioButton radioButtonTextureModeColor;
        private FlatRadioButton radioButtonTextureModeMonochrome;
        private FlatRadioButton radioButtonTextureModeDisabled;
        /// <summary>
        /// Value labels show the integer position of the matching track bar as text; UpdateDialog
        /// sets them once when it loads the values.
        /// </summary>
        private FlatLabel labelReflectivityValue;
        private FlatLabel labelReflectionBrightnessValue;
        /// <summary>
        /// Panels group related controls, so UpdateDialog can disable a whole group with
        /// EnableChildControls or hide it and reuse its position as one block.
        /// </summary>
        private Panel panelDentalNotation;
        private Panel panelTextureMode;
        private Panel panelPlasterAppearance;
        private FlatCheckBox checkBoxAlwaysEnterRescanMode;
        private FlatLabel labelScanningAdvanced;
        private Panel panelPresentationMode;
        private FlatRadioButton radioButtonPresentationModeMultiDie;
        private FlatLabel labelPresentationMode;
        private FlatRadioButton radioButtonPresentationModeSecondDie;
        private FlatRadioButton radioButtonPresentationModeSingleTooth;
        private TabPage tabPageExport;
        private FlatTextInputBox textBoxWorkFolder;
        private FlatLabel labelWorkFolder;
        private FlatCheckBox checkBoxAlsoSaveMeshesAsStl;
        private FlatLabel labelExportAdvanced;
        private Button buttonBrowseWorkFolder;
        private Button buttonBrowseCacheFolder;
        private TextBox textBoxCacheFolder;
        private FlatLabel labelCacheFolder;
        private FlatCheckBox checkBoxUseCacheFolder;
        private FlatCheckBox checkBoxExtendedLogging;
        private FlatCheckBox checkBoxSaveDebugData;
        private FlatLabel labelDiagnosticTools;
        private FlatCheckBox checkBoxUseStandardMouseButtonAssignment;
        private PictureBox pictureBoxIcon;
        private Panel panelBottomBarBackground;
        private FlatCheckBox checkBoxHideToolBar;
        private FlatCheckBox checkBoxScanAestheticPlateFirst;
        private FlatCheckBox checkBoxScanWaxUpFirst;
        private Panel panelFullImpressionProjects;
        private FlatLabel labelDigitalImpressionProjects;
        private FlatRadioButton radioButtonUseNormalInDigitalImpressionProjects;
        private FlatRadioButton radioButtonUseVestibularForDigitalImpressionsProjects;
        private FlatRadioButton radioButtonUseManualScanSelectionForDigitalImpressionProjects;
        private Panel panelModelScanProjects;
        private FlatLabel labelModelScanProjects;
        private FlatRadioButton radioButtonUseAllInForModelScanProjects;
        private FlatRadioButton radioButtonUseCompleteJawForModelScansProjects;
        private FlatRadioButton radioButtonUseManualSelectionForModelScanProjects;
        /// <summary>
        /// UpdateDialog always hides this panel, but it still loads the cache folder controls
        /// inside it.
        /// </summary>
        private Panel panelCacheFolder;
        private TabPage tabPageProcessing;
        private FlatCheckBox checkBoxAllowCuttingOnMeasurements;
        private FlatCheckBox checkBoxMatchingDuringScanning;
        private FlatCheckBox checkBoxMatchLayersAtOnce;
        private FlatLabel labelProcessingAdvanced;
        private FlatCheckBox checkBoxCutoutMultiDieAdapterAutomatically;
        private FlatCheckBox checkBoxUseCuttingPlane;
        private FlatLabel labelCuttingTools;
        private FlatLabel labelRendering;
        private Panel panelAdvancedScanOptions;
        private Panel panelThemes;
        private FlatLabel labelThemes;
        private FlatLabel labelRestartToActivateTheme;
        private FlatRadioButton radioButtonDefaultTheme;
        private FlatRadioButton radioButtonDarkTheme;
        private Panel panelDividingLine;
        private FlatCheckBox checkBoxCreateAdditionalVestibularMesh;
        private FlatRadioButton radioButtonLightTheme;

        #region constructor

        public AGSettingsDialog()
        {
            // Must run first: it creates the controls that every later call writes to, and calling
            // those methods earlier would dereference null fields.
            InitializeComponent();

            // Localized captions are assigned before UpdateDialog runs, so UpdateDialog only
            // writes control states, layout and the numeric value labels.
            UpdateTranslations();
            CustomizeDialog();
            // Loads stored settings into the controls; each radio button's Toggled value is set
            // individually here, before CreateRadioButtonGroups runs.
            UpdateDialog();


            CreateRadioButtonGroups();
         
            ReplaceOkButton();
            ReplaceCancelButton();
            ReplaceBrowseWorkDirButton();
           
          
        }
        #endregion
        #region methods

        /// <summary>
        /// shows shaded form and call ShowModal
        /// </summary>
        /// <param name="owner">parent control</param>
        /// <returns>dialog result</returns>
        public DialogResult ShowModal(Form owner)
        {
            // Shows shaded layer over the parent form 
            FlatOverlay overlay = new FlatOverlay(owner);
            // The overlay gets owner as its owner, so it covers the parent form before the modal
            // dialog opens above it.
            overlay.Show(owner);
            // ShowDialog blocks until this dialog closes, and the overlay stays visible for that
            // whole time.
            DialogResult ret = ShowDialog(owner);
            // The overlay is closed only after the modal loop returns, so the dimming goes away
            // together with the dialog.
            overlay.Close();
            return ret;
        }

        #region UpdateTranslations
        /// <summary>
        /// update the translation of strings written in code
        /// </summary>
        private void UpdateTranslations()
        {
            // TabPages 
            labelSettings.Text                                        = s_resources.SettingsNotDots;
            // Each assignment replaces the designer text with a string from s_resources; tab
            // titles come first, then each tab's labels in tab order.
            tabPageGeneral.Text                                       = s_resources.CV_tpGeneral;
            tabPageAppearance.Text                                    = s_resources.tabPageAppearance;
            tabPageScanning.Text                                      = s_resources.tabPageScanning;
            tabPageProcessing.Text                                    = s_resources.tabPageProcessing;
            tabPageExport.Text                                        = s_resources.tabPageExport;

            // General Tab                                                 
            labelLanguage.Text                                        = s_resources.Language;
            labelDentalNotation.Text                                  = s_resources.CV_gbCountry;
            // The same Advanced string heads the advanced section of the General, Appearance,
            // Scanning, Processing and Export tabs.
            labelAdvancedSettings.Text                                = s_resources.Advanced;
            
            // Appearance Tab                                                 
            labelRendering.Text                                       = s_resources.Rendering;
            labelColors.Text                                          = s_resources.Colors;
            labelObjectColor.Text                                     = s_resources.VIEWER3D_OBJECTCOLOR;
            labelRescanColor.Text                                     = s_resources.VIEWER3D_OBJECTCOLORRESCAN;      
            labelMultiDieColor.Text                                   = s_resources.MultiCaseOrMultiDie;
            labelShadowColor.Text                                     = s_resources.VIEWER3D_SHADOWCOLOR;
            labelAppearanceAdvanced.Text                              = s_resources.Advanced;

            // Themes
            labelThemes.Text                                          = s_resources.Theme;
            labelRestartToActivateTheme.Text                          = s_resources.RestartToApplyChanges;

            // Appearance Advanced
            labelReflectionBrightness.Text                            = s_resources.REFLECTION_BRIGHTNESS;        
            labelReflectivity.Text                                    = s_resources.REFLECTION_SHINING;
            labelPresentationMode.Text                                = s_resources.DefaultPresentationMode;            
  
            // Scanning Tab                                                 
            labelPlasterAppearance.Text                               = s_resources.CV_gbTypeOfPlaster;
            labelTextureMode.Text                                     = s_resources.CV_gbTextureMode;                    
            labelScanningAdvanced.Text                                = s_resources.Advanced;
            labelResolution.Text                                      = s_resources.CV_Resolution;

            // Processing Tab                                                 
            labelDigitalImpressionProjects.Text                       = s_resources.DigitalImpressionProjects;
            labelModelScanProjects.Text                               = s_resources.ModelScanProjects;
            labelCuttingTools.Text                                    = s_resources.CuttingTools;
            labelProcessingAdvanced.Text                              = s_resources.Advanced;

            // Export tab                                                 
            labelWorkFolder.Text                                      = s_resources.CV_gbProjectFolder;
            // Both browse buttons use the one Browse string.
            buttonBrowseWorkFolder.Text                               = s_resources.Browse;
            labelCacheFolder.Text                                     = s_resources.CacheFolder;
            buttonBrowseCacheFolder.Text                              = s_resources.Browse;
            labelExportAdvanced.Text                                  = s_resources.Advanced;
            // These three check boxes are the only ones given captions in this method.
            checkBoxCreateAdditionalVestibularMesh.Text               = s_resources.CreateRegisteredVestibularMesh;
            labelDiagnosticTools.Text                                 = s_resources.DiagnosticData;
            checkBoxSaveDebugData.Text                                = s_resources.SaveDebugData;
            checkBoxExtendedLogging.Text                              = s_resources.LogLevelTraceAll;

            // Settings Buttons -
            buttonOk.Text                                             = s_resources.OK_Button;
            buttonCancel.Text                                         = s_resources.CancelButton;

        }
        #endregion //UpdateTranslations

        #region UpdateDialog
        /// <summary>
        /// update the UI elements of the dialog to match data settings
        /// </summary>
         private void UpdateDialog()
        {
            #region general tab

            // Each radio button is toggled by comparing the stored enum with its own value, so at
            // most one of UNS and FDI is on; a stored value that matches neither leaves both off.
            radioButtonDentalNotationUNS.Toggled =
                Settings.Default.DentalNotationType == DentalNotationTypes.UNS;

            radioButtonDentalNotationFDI.Toggled =
                Settings.Default.DentalNotationType == DentalNotationTypes.FDI;

            // SettingsInterfaceHelpers fills the language combo box; this method assigns no
            // selection itself.
            SettingsInterfaceHelpers.populateLanguages( comboBoxLanguage );

            checkBoxEnableStandBy.Checked = Settings.Default.EnableStandby;
            checkBoxMoveToToothPresantionPosition.Checked =
                Settings.Default.EnableToothPresentationPosition;
            // The mouse-assignment check box reflects EnableViewerIgdMouseRotationMode.
            checkBoxUseStandardMouseButtonAssignment.Checked = 
                Settings.Default.EnableViewerIgdMouseRotationMode;
            #endregion

            #region Appearance Tab
            
            // Color buttons show the stored viewer color as their background.
            buttonObjectColor.BackColor = 
                Settings.Default.ViewerObjectColor;
            
            buttonMultiDieColor.BackColor = 
                Settings.Default.ViewerSegmentationColor;

            // On an IsCeramillMapFX device without the pro upgrade, the multi-die color button and
            // its label are disabled, while the button still shows the stored color.
            if( DeviceInfo.Current.IsCeramillMapFX &&
                false == DeviceInfo.Current.MapFxProUpgradeAvailable )
            {
                buttonMultiDieColor.Enabled = false;
                labelMultiDieColor.Enabled = false;
            }

            buttonRescanObjectColor.BackColor = 
                Settings.Default.ViewerRescanColor;
            
            buttonShadowColor.BackColor = 
                Settings.Default.ViewerShadowColor;
            
            
            checkBoxDisplayPointcloudWhileMoving.Checked = 
                Settings.Default.EnableReduceDetailsRotating;
            checkBoxShowShadowInRescanMode.Checked = 
                Settings.Default.EnableShadowRenderingRescanMode;
            checkBoxShowToothNumber.Checked = 
                Settings.Default.EnableShowToothNumbers;
            checkBoxShowMeasurementInHighResolution.Checked = 
                Settings.Default.EnableShowMeasurementHighRes;
            checkBoxHideToolBar.Checked = 
                Settings.Default.EnableAutoHideToolbar;

            
            // Stored reflection values are fractions; multiplying by 100 and casting truncates
            // toward zero, so 0.457 becomes 45.7 and then 45, and any precision finer than 0.01 is
            // dropped.
            trackBarReflectionBrightness.Value = 
                (int)( 100.0 * Settings.Default.ViewerObjectReflectionBrightness );
            // The label shows the track bar's integer, not the raw setting, so in the example
            // above it reads 45.
            labelReflectionBrightnessValue.Text = 
                trackBarReflectionBrightness.Value.ToString();

            trackBarReflectivity.Value = 
                (int)( 100.0 * Settings.Default.ViewerObjectReflectionShiningFactor );

            labelReflectivityValue.Text = trackBarReflectivity.Value.ToString();


            // The presentation type comes from a helper rather than Settings.Default; EveryTooth,
            // Every2ndTooth and MultiDie map to the three radio buttons, and any other value
            // leaves all three off.
            Tools.PresentationType presentationType = 
                Tools.PresentationTypeExtension.GetDefaultPresentationModeActivated();

            radioButtonPresentationModeSingleTooth.Toggled =
                  presentationType == Tools.PresentationType.EveryTooth;

            radioButtonPresentationModeSecondDie.Toggled =
                presentationType == Tools.PresentationType.Every2ndTooth;

            radioButtonPresentationModeMultiDie.Toggled =
               presentationType == Tools.PresentationType.MultiDie;


            // Upgrade gating: without the pro upgrade only the multi-die choice is disabled;
            // without the impression upgrade the whole presentation-mode panel is disabled; both
            // can apply at once.
            if( DeviceInfo.Current.IsCeramillMapFX )
            {
                if( false == DeviceInfo.Current.MapFxProUpgradeAvailable )
                {
                    radioButtonPresentationModeMultiDie.Enabled = false;
                }
                if( false == DeviceInfo.Current.MapFxImpressionUpgradeAvailable )
                {
                    panelPresentationMode.EnableChildControls( false );
                }
            }


            #endregion

            #region Scanning Tab
            // Plaster types map one to one; PlasterTypes.Standard is shown by the medium radio
            // button.
            radioButtonPlasterBright.Toggled =
                Settings.Default.PlasterType == PlasterTypes.Bright;

            radioButtonPlasterMedium.Toggled =
                Settings.Default.PlasterType == PlasterTypes.Standard;

            radioButtonPlasterDark.Toggled =
                Settings.Default.PlasterType == PlasterTypes.Dark;


            // Two stored flags give three states: texture off toggles Disabled whatever
            // EnableScanColorTexture holds, texture on with color off toggles Monochrome, and both
            // on toggles Color, so exactly one is toggled.
            radioButtonTextureModeDisabled.Toggled = 
                !Settings.Default.EnableScanTexture;

            radioButtonTextureModeMonochrome.Toggled = 
                Settings.Default.EnableScanTexture &&
                !Settings.Default.EnableScanColorTexture;

            radioButtonTextureModeColor.Toggled =
                Settings.Default.EnableScanTexture &&
                Settings.Default.EnableScanColorTexture;

            // Enabled depends only on the device's color texture support; this line leaves the
            // Toggled value set above unchanged.
            radioButtonTextureModeColor.Enabled = 
                SO.ScannerInfo.DeviceInfo.Current.isColorTextureSupported();
            
            // Without the impression upgrade the stored texture mode is overridden: Disabled is
            // forced on, the other two are forced off, and every control in the texture panel is
            // disabled.
            if( DeviceInfo.Current.IsCeramillMapFX && 
                false == DeviceInfo.Current.MapFxImpressionUpgradeAvailable )
            {
                radioButtonTextureModeDisabled.Toggled = true;
                radioButtonTextureModeMonochrome.Toggled = false;
                radioButtonTextureModeColor.Toggled = false;

                panelTextureMode.EnableChildControls( false );
            }
            

            // Under the same condition, high resolution is forced off and disabled along with its
            // label. Otherwise the box is checked only when the sensor supports binning and the
            // stored binning type is HighResolution. The box and label are hidden when binning is
            // unavailable.
            if( DeviceInfo.Current.IsCeramillMapFX && 
                false == DeviceInfo.Current.MapFxImpressionUpgradeAvailable )
            {
                checkBoxHighResolutionScanning.Enabled = false;
                checkBoxHighResolutionScanning.Checked = false;
                labelResolution.Enabled = false;
            }
            else
            {
                checkBoxHighResolutionScanning.Checked = 
                    SO.SensorInfo.SensorProperties.Current.isBinningAvailable() &&
                SO.ApplicationSettings.Properties.Settings.Default.CameraBinningType ==
                    CameraBinningTypes.HighResolution;

                checkBoxHighResolutionScanning.Visible =
                    SO.SensorInfo.SensorProperties.Current.isBinningAvailable();

                labelResolution.Visible = 
                    SO.SensorInfo.SensorProperties.Current.isBinningAvailable();
            }           

            #endregion
            #region Processing Tab

            // In this branch the digital impression radio buttons are not loaded from settings at
            // all; the panel's children are only disabled.
            if( DeviceInfo.Current.IsCeramillMapFX && 
                false == DeviceInfo.Current.MapFxImpressionUpgradeAvailable )
            {
                panelFullImpressionProjects.EnableChildControls( false );
            }
            else
            {
               
                // Disabled maps to manual scan selection, FullImpressionInOcclusion to the
                // vestibular option and FullImpression to the normal option; at most one matches.
                radioButtonUseManualScanSelectionForDigitalImpressionProjects.Toggled =
                    Settings.Default.DefaultFullImpressionScanType ==
                    DefaultFullImpressionScanTypes.Disabled;

                radioButtonUseVestibularForDigitalImpressionsProjects.Toggled =
                    Settings.Default.DefaultFullImpressionScanType ==
                    DefaultFullImpressionScanTypes.FullImpressionInOcclusion;

                radioButtonUseNormalInDigitalImpressionProjects.Toggled =
                    Settings.Default.DefaultFullImpressionScanType ==
                    DefaultFullImpressionScanTypes.FullImpression;
                
               
            }
           

            // Model scan defaults map the same way: Disabled to manual selection and
            // TwoJawsInOcclusion to complete jaw.
            radioButtonUseManualSelectionForModelScanProjects.Toggled =
                Settings.Default.DefaultPlasterModelScanType ==
                DefaultPlasterModelScanTypes.Disabled;


            radioButtonUseCompleteJawForModelScansProjects.Toggled =
                Settings.Default.DefaultPlasterModelScanType ==
                DefaultPlasterModelScanTypes.TwoJawsInOcclusion;


            // The all-in option is disabled and untoggled whenever IsCeramillMapFX is true, so a
            // stored AllIn value then leaves none of the three model-scan radio buttons toggled.
            if( DeviceInfo.Current.IsCeramillMapFX )    
            {
                radioButtonUseAllInForModelScanProjects.Enabled = false;
                radioButtonUseAllInForModelScanProjects.Toggled = false;
            }
            else
            {
                 radioButtonUseAllInForModelScanProjects.Toggled =
                Settings.Default.DefaultPlasterModelScanType ==
                DefaultPlasterModelScanTypes.AllIn;
            }

            // Hiding panels leaves gaps, so the remaining controls move into the freed positions:
            // the rescan check box takes the aesthetic plate check box's place, and the advanced
            // options panel takes the full impression panel's place.
            if( SO.ScannerInfo.DeviceInfo.Current.IsCeramillMap200 )
            {
                panelModelScanProjects.Visible = false;

                panelFullImpressionProjects.Visible = false;
                this.checkBoxScanAestheticPlateFirst.Visible = false;


                this.checkBoxAlwaysEnterRescanMode.Location = 
                    this.checkBoxScanAestheticPlateFirst.Location;

                // Hiding a control does not change its Location, so the hidden panel's position is
                // still valid to copy.
                this.panelAdvancedScanOptions.Location =
                    this.panelFullImpressionProjects.Location;

            }

            // On IsCeramillMapFX only the model scan panel is hidden, and the advanced options
            // move to its position; this block runs after the one above, so when both flags are
            // true this location wins.
            if( SO.ScannerInfo.DeviceInfo.Current.IsCeramillMapFX )
            {
                this.panelModelScanProjects.Visible = false;
                this.panelAdvancedScanOptions.Location = this.panelModelScanProjects.Location;
                
            }

            checkBoxScanWaxUpFirst.Checked = 
                SO.ApplicationSettings.Properties.Settings.Default.EnableScanWaxUpFirst;
            
            checkBoxScanAestheticPlateFirst.Checked =
                SO.ApplicationSettings.Properties.Settings.Default.EnableScanAestheticPlateFirst;

            // Rescan verification and matching during scanning are read from static DeviceInfo
            // members, not from Settings.Default.
            checkBoxAlwaysEnterRescanMode.Checked =
                SO.ScannerInfo.DeviceInfo.VerificationAfterScan;

            // Without the pro upgrade, the cutting tools are disabled and forced unchecked, so the
            // dialog shows them as off regardless of EnableClipPlane and
            // EnableCutOutMultiDieAdapter.
            if( DeviceInfo.Current.IsCeramillMapFX && 
                false == DeviceInfo.Current.MapFxProUpgradeAvailable )
            {
                checkBoxUseCuttingPlane.Enabled = false;
                checkBoxUseCuttingPlane.Checked = false;
                checkBoxCutoutMultiDieAdapterAutomatically.Enabled = false;
                checkBoxCutoutMultiDieAdapterAutomatically.Checked = false;
                labelCuttingTools.Enabled = false;
            }
            else
            {
                checkBoxUseCuttingPlane.Checked = 
                    SO.ApplicationSettings.Properties.Settings.Default.EnableClipPlane;

                checkBoxCutoutMultiDieAdapterAutomatically.Checked =
                    SO.ApplicationSettings.Properties.Settings.Default.EnableCutOutMultiDieAdapter;
            }
            
            checkBoxMatchLayersAtOnce.Checked = 
                Settings.Default.EnableMatchAllLayersAtOnce;

            // Matching during scanning uses the same pro-upgrade gate: disabled and unchecked
            // without it, loaded from DeviceInfo otherwise.
            if( DeviceInfo.Current.IsCeramillMapFX && 
                false == DeviceInfo.Current.MapFxProUpgradeAvailable )
            {
                checkBoxMatchingDuringScanning.Enabled = false;
                checkBoxMatchingDuringScanning.Checked = false;
            }
            else
            {
                checkBoxMatchingDuringScanning.Checked =
                    SO.ScannerInfo.DeviceInfo.MatchingDuringScanning;
            }
            
            checkBoxAllowCuttingOnMeasurements.Checked =
                Settings.Default.EnableCuttingIndividualMeasurements;
            #endregion

            #region Export Tab

            // Folder settings are directory objects, and FullName gives the absolute path shown in
            // the text box.
            textBoxWorkFolder.Text = 
                Settings.Default.ProjectRepositoryExtendedPath.FullName;

            checkBoxUseCacheFolder.Checked = 
                Settings.Default.EnableFileCache;

            textBoxCacheFolder.Text =
                Settings.Default.FileCachePath.FullName;

            // The cache folder panel is always hidden here, although its check box, text box and
            // browse button are still loaded below.
            this.panelCacheFolder.Visible = false;

            // Enabled is copied once from the check state just loaded, so the cache path controls
            // start enabled only when the file cache is on.
            buttonBrowseCacheFolder.Enabled = checkBoxUseCacheFolder.Checked;
            textBoxCacheFolder.Enabled = checkBoxUseCacheFolder.Checked;

            if( DeviceInfo.Current.IsCeramillMapFX && 
                false == DeviceInfo.Current.MapFxProUpgradeAvailable )
            {
                checkBoxAlsoSaveMeshesAsStl.Enabled = false;
                checkBoxAlsoSaveMeshesAsStl.Checked = false;
            }
            else
            {
                // The box is checked only when the output format is STL; any other
                // OutputFormatTypes value leaves it clear.
                checkBoxAlsoSaveMeshesAsStl.Checked = 
                    Settings.Default.OutputFormatType == OutputFormatTypes.STL;

                
            }


            checkBoxCreateAdditionalVestibularMesh.Checked = 
                Settings.Default.EnableCreateRegisteredVestibularMesh;

            // Diagnostic options come from RuntimeSettings.Instance rather than the persisted
            // Settings.Default.
            checkBoxSaveDebugData.Checked =
                SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.SaveDebugData;

            checkBoxExtendedLogging.Checked =
                SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.LogLevelTraceAll;

            // The theme is read once into a local, so all three comparisons see the same value;
            // Default, Dark and Light each toggle one radio button, and any other value leaves all
            // three off.
            ThemeTypes activeTheme = Settings.Default.ThemeType;
            radioButtonDefaultTheme.Toggled = activeTheme == ThemeTypes.Default; 
            radioButtonDarkTheme.Toggled = activeTheme == ThemeTypes.Dark;
            radioButtonLightTheme.Toggled = activeTheme == ThemeTypes.Light;
            #endregion
        }
        #endregion //UpdateDialog
        #endregion //methods

    }
}
