/*
 * Builds and shows a modal settings dialog whose controls are spread over several tab pages, among
 * them general, appearance, scanning, processing, export, an interior projector module and a
 * touchscreen page. The constructor sets the controls up once: it fills the language list and the
 * eight matching-quality spinners, wires the theme radio buttons and then runs further setup steps
 * in a fixed order. Each call to ShowModal clears the pending touchscreen image changes, reloads
 * every caption from the shared resource manager, calls UpdateDialog and shows the dialog above a
 * FlatOverlay owned by the calling form. Captions are rewritten on every showing rather than once,
 * so any change in the text the resource manager returns shows up the next time the dialog opens.
 */
using ActivityGUIElements.FlatGUI;
using DentInfoModul;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.Resources;
using SO.ScannerInfo;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tools;

namespace ActivityGUIElements
{
  public partial class SOSettingsDialog : Form, ISettingsDialog
  {
    /// <summary>
    /// The fields below reference the dialog's controls. PopulateControls, the other constructor
    /// steps and UpdateTranslations all read or write them, so they must already exist when those
    /// run, which is why InitializeComponent is the constructor's first call.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Label labelResolution;
    private Label labelPlasterAppearance;
    private TabPage tabPageProcessing;
    private Label labelMatchingQualityWaxUp;
    private Label labelMatchingQualityImpressionTray;
    private Label labelMatchingQualityMushbite;
    private Label labelMatchingQualityAntagonist;
    private Label labelMatchingQualityStandard;
    private Label labelMatchingQuality;
    private Label labelAppearanceAdvanced;
    private FlatCheckBox checkBoxShowShadowInRescanMode;
    private FlatCheckBox checkBoxShowMeasurementInHighResolution;
    private FlatCheckBox checkBoxDisplayPointcloudWhileMoving;
    private Label labelReflectivity;
    private Label labelReflectionBrightness;
    private Label labelShadowColor;
    private Label labelRescanColor;
    private Label labelMultiDieColor;
    private Label labelObjectColor;
    private Label labelColors;
    private TabControl tabControlSettings;
    private TabPage tabPageAppearance;
    private FlatCheckBox checkBoxShowToothNumber;
    private TabPage tabPageScanning;
    private FlatCheckBox checkBoxTextureScanWithPencilMarks;
    private FlatLabel labelTextureMode;
    private FlatCheckBox checkBoxHighResolutionScanning;
    private Panel panelSettingsTitle;
    private Label labelSettings;
    private FlatRadioButton radioButtonPlasterDark;
    private FlatRadioButton radioButtonPlasterMedium;
    private FlatRadioButton radioButtonPlasterBright;
    private Label labelMatchingQualitySitu;
    private Label labelMatchingQualityAbutment;
    private Label labelMatchingQualityGingiva;
    private Label labelCuttingTools;
    private FlatCheckBox checkBoxAllowCuttingOnMeasurements;
    private FlatCheckBox checkBoxMatchingDuringScanning;
    private FlatCheckBox checkBoxMatchLayersAtOnce;
    private Label labelProcessingAdvanced;
    private FlatCheckBox checkBoxCutoutMultiDieAdapterAutomatically;
    private FlatCheckBox checkBoxUseCuttingPlane;
    private Panel panelBottomButtonBar;
    private FlatImageButton buttonOk;
    private FlatImageButton buttonCancel;
    private FlatTrackBar trackBarReflectionBrightness;
    private FlatTrackBar trackBarReflectivity;
    private TabPage tabPageGeneral;
    private Label labelAdvancedSettings;
    private FlatCheckBox checkBoxMoveToToothPresantionPosition;
    private FlatCheckBox checkBoxEnableStandBy;
    private Label labelLanguage;
    private FlatComboBox comboBoxLanguage;
    private Label labelDentalNotation;
    private Button buttonShadowColor;
    private Button buttonRescanObjectColor;
    private Button buttonMultiDieColor;
    private Button buttonObjectColor;
    private FlatRadioButton radioButtonDentalNotationUNS;
    private FlatRadioButton radioButtonDentalNotationFDI;
    private FlatRadioButton radioButtonProjectModeOrthodontics;
    private FlatRadioButton radioButtonProjectModeUniversal;
    private FlatRadioButton radioButtonProjectModeMultiCase;
    private FlatRadioButton radioButtonProjectModePatient;
    private Label labelProjectMode;
    private FlatRadioButton radioButtonTextureModeColor;
    private FlatRadioButton radioButtonTextureModeMonochrome;
    private FlatRadioButton radioButtonTextureModeDisabled;
    private Label labelReflectivityValue;
    private Label labelReflectionBrightnessValue;
    private Panel panelProjectMode;
    private Panel panelDentalNotation;
    private Panel panelTextureMode;
    private Panel panelPlasterAppearance;
    private FlatCheckBox checkBoxShowVerificationStepAfterEachScan;
    private FlatLabel labelScanningAdvanced;
    private Panel panelPresentationMode;
    private FlatRadioButton radioButtonPresentationModeMultiDie;
    private Label labelPresentationMode;
    private FlatRadioButton radioButtonPresentationModeSecondDie;
    private FlatRadioButton radioButtonPresentationModeSingleTooth;
    private FlatCheckBox checkBoxUseStandardMouseButtonAssignment;
    /// <summary>
    /// PopulateControls fills these eight spinners with the same four MatchingQualityItem objects,
    /// so their lists always match in content and order.
    /// </summary>
    private DomainUpDown domainUpDownMatchingQualitySitu;
    private DomainUpDown domainUpDownMatchingQualityAbutment;
    private DomainUpDown domainUpDownMatchingQualityGingiva;
    private DomainUpDown domainUpDownMatchingQualityWaxUp;
    private DomainUpDown domainUpDownMatchingQualityImpressionTray;
    private DomainUpDown domainUpDownMatchingQualityMushbite;
    private DomainUpDown domainUpDownMatchingQualityAntagonist;
    private DomainUpDown domainUpDownMatchingQualityStandard;
    private Panel panelBottomBarBorder;
    private Panel panelVerticalRightBorder;
    private Panel panelVerticalBorderLeft;
    private Panel panelTopBorder;
    private TabPage tabPageExport;
    private Label labelRendering;
    private TabPage tabPageUxModule;
    private FlowLayoutPanel flowLayoutPanelApperanceAdvanced;
    private Label labelCompanyLogo;
    private FlatImageButton buttonResetCompanyLogo;
    private FlatImageButton buttonBrowseCompanyLogo;
    private PictureBox pictureBoxCompanyLogo;
    private Label labelOptimalCompanyLogoSize;
    private Label labelToothIllumination;
    private FlatCheckBox checkBoxInteriorProjecterShowLogo;
    private Label labelTeethToRemoveColor;
    private Label labelTeethToKeepColor;
    private FlatCheckBox checkBoxShowTeethToRemove;
    private Button buttonTeethToRemoveColor;
    private FlatCheckBox checkBoxShowTeethToKeep;
    private Button buttonTeethToKeepColor;
    private Label labelIlluminationColors;
    private Panel panelToothIlluminationSettings;
    private FlatLabel labelThemes;
    private FlatComboBox comboBoxThemes;
    private FlatLabel labelRestartToActivateTheme;
    private Label labelProjectionSizeHeader;
    private Label labelProjectionSizeValue;
    private Label labelProjectionSize;
    private FlatTrackBar trackBarIlluminatedCircleDiameter;
    private FlatRadioButton radioButtonPresentationModeMultiDiePlus;
    private Panel panelAccessibility;
    private FlatRadioButton radioButtonProjectedButtonsLeft;
    private FlatRadioButton radioButtonProjectedButtonsRight;
    private Label labelAccessibility;
    private Panel panelThemes;
    private FlatRadioButton radioButtonDefaultTheme;
    private FlatRadioButton radioButtonDarkTheme;
    private FlowLayoutPanel flowLayoutPanelScanningRight;
    private FlatCheckBox checkBoxAlwaysUseSecondaryCamera;
    private FlatCheckBox checkBoxProjectBusyIndicator;
    private Label labelBusyIndicator;
    private FlatCheckBox checkBoxAlwaysDeletePcmFiles;
    private FlatLabel labelWaitSequenceDuration;
    private TabPage tabPageTouchscreen;
    private Label lblTouchscreenCustomization;
    private FlowLayoutPanel pTouchscreenCustomImage;
    private FlowLayoutPanel flpTouchscreenCustomScreenSelect;
    private FlatRadioButton rbTouchscreenBackground;
    private FlatRadioButton rbTouchscreenIdleScreen;
    private Label lblTouchscreenOptimalSize;
    private PictureBox pbTouchscreenImage;
    private Panel pTouchscreenImageButtons;
    private FlatImageButton btnTouchscreenImageReset;
    private FlatImageButton btnTouchscreenImageBrowse;
    private FlatLabel lblTouchscreenRestartRequired;
    private Panel panelWorkFolder;
    private TextBox textBoxWorkFolder;
    private FlatImageButton buttonBrowseWorkFolder;
    private Label labelWorkFolder;
    private Panel panelCacheFolder;
    private TextBox textBoxCacheFolder;
    private FlatCheckBox checkBoxUseCacheFolder;
    private FlatImageButton buttonBrowseCacheFolder;
    private FlatLabel labelCacheFolder;
    private Panel panelDataOrientation;
    private ComboBox comboBoxProjectZAxisOnto;
    private ComboBox comboBoxProjectYAxisOnto;
    private ComboBox comboBoxProjectXAxisOnto;
    private Label labelZAxis;
    private Label labelYAxis;
    private Label labelXAxis;
    private FlatCheckBox checkBoxUseAxisProjectionSettings;
    private Label labelDataOrientation;
    private Panel panelAdvanced;
    private FlatCheckBox checkBoxCreateAdditionalVestibularMesh;
    private FlatCheckBox checkBoxAlsoSaveMeshesAsStl;
    private Label labelExportAdvanced;
    private FlatCheckBox checkBoxIncludePatientNameInProjectPath;
    private Panel panelDiagnosticsData;
    private FlatCheckBox checkBoxExtendedLogging;
    private FlatCheckBox checkBoxSaveDebugData;
    private Label labelDiagnosticTools;
    private FlatTrackBar flatTrackBarWaitingDuration;
    private Panel panelArticulatorScanWaitingDuration;
    private FlatLabel labelWaitDurationTimeInSeconds;
    private FlatLabel labelValueWaitDuration;

    /// <summary>
    /// One resource manager instance shared by every instance of this dialog; captions are read
    /// from it on each ShowModal rather than cached in the dialog, so nothing here needs refreshing
    /// when its text changes.
    /// </summary>
    private static readonly ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

    /// <summary>
    /// Touchscreen images changed during one showing of the dialog, keyed by image type, so it
    /// holds at most one string per type. ShowModal empties it before every showing, so nothing
    /// carries over from an earlier session, whether that one was confirmed or cancelled.
    /// </summary>
    private readonly Dictionary<CustomerSelectableImagesContainer.ImageType, string> m_touchscreenChangedCustomImages =
      new Dictionary<CustomerSelectableImagesContainer.ImageType, string>();

    /// <summary>
    /// Setup runs once per instance and in this order: InitializeComponent first, because every
    /// later step works on controls it must find already created; the list filling and handler
    /// wiring then come before the radio groups and the logo preview are set up.
    /// </summary>
    public SOSettingsDialog()
    {
      InitializeComponent();
      CustomizeDialog();
      // PopulateControls appends items without clearing the lists first, so it must stay a
      // one-time step; a second call would leave each spinner with eight entries instead of four
      // and attach the theme handler twice.
      PopulateControls();
      RegisterExtraHandlers();
      CreateRadioButtonGroups();
      UpdateLogoForInteriorProjector();
    }

    /// <summary>
    /// Returns the result of ShowDialog unchanged, so the caller sees whatever result the dialog
    /// closed with; everything before ShowDialog prepares a fresh view of the current state.
    /// </summary>
    public DialogResult ShowModal(Form owner)
    {
      // Cleared before anything else so that image changes from a previous showing can't be
      // applied together with this one.
      m_touchscreenChangedCustomImages.Clear();

      // Captions are set before UpdateDialog runs and before the dialog becomes visible, so the
      // user never sees stale or empty text.
      UpdateTranslations();
      UpdateDialog();

      // The overlay is shown over the owner first so the dialog then appears above it. ShowDialog
      // blocks until the dialog closes, and only then is the overlay closed, so it stays up
      // exactly as long as the modal dialog.
      var overlay = new FlatOverlay(owner);
      overlay.Show(owner);
      var answer = ShowDialog(owner);
      overlay.Close();

      return answer;
    }

    /// <summary>
    /// Fills list-type controls with their fixed choices and wires the theme handler; called once
    /// from the constructor, after InitializeComponent has created the controls.
    /// </summary>
    private void PopulateControls()
    {
      // The language combo box is filled by a shared helper rather than here; its entries do not
      // depend on the dialog's current values.
      SettingsInterfaceHelpers.populateLanguages(comboBoxLanguage);

      // add combobox's options
      radioButtonDarkTheme.ToggledChanged += RadioThemesButtonToggled;
      // Both theme buttons share one handler, attached here once; attaching it again would run the
      // handler twice per toggle.
      radioButtonDefaultTheme.ToggledChanged += RadioThemesButtonToggled;

      // Each item pairs a ScanQualityTypes value with its caption. The array is built once and
      // each of its four objects is added to all eight spinners, so the same instance sits in
      // every list: High in the standard spinner and High in the antagonist spinner are the one
      // object. Items go in from VeryHigh down to Coarse, which is the order every spinner shows.
      // The captions are fixed at construction, unlike the labels, which UpdateTranslations
      // rewrites on each showing.
      foreach (MatchingQualityItem item in new[]
                 {
                   new MatchingQualityItem(ScanQualityTypes.VeryHigh, s_resources.VeryHighQuality),
                   new MatchingQualityItem(ScanQualityTypes.High, s_resources.HighQuality),
                   new MatchingQualityItem(ScanQualityTypes.Normal, s_resources.NormalQuality),
                   new MatchingQualityItem(ScanQualityTypes.Coarse, s_resources.CoarseQuality)
                 })
      {
        domainUpDownMatchingQualityStandard.Items.Add(item);
        domainUpDownMatchingQualityAntagonist.Items.Add(item);
        domainUpDownMatchingQualityWaxUp.Items.Add(item);
        domainUpDownMatchingQualityMushbite.Items.Add(item);
        domainUpDownMatchingQualityAbutment.Items.Add(item);
        domainUpDownMatchingQualityGingiva.Items.Add(item);
        domainUpDownMatchingQualitySitu.Items.Add(item);
        domainUpDownMatchingQualityImpressionTray.Items.Add(item);
      }
    }


    /// <summary>
    /// Assigns every visible caption from the resource manager. Several resource entries serve more
    /// than one control: Advanced heads five sections, Colors two, Bright and Dark label both the
    /// theme and the plaster choices, and RestartToApplyChanges is used for both the theme note and
    /// the touchscreen note. ShowModal calls this on each showing, so a caption changed here takes
    /// effect the next time the dialog opens.
    /// </summary>
    private void UpdateTranslations()
    {
      labelSettings.Text                        = s_resources.SettingsNotDots;
      // Tab page titles come first, so the tab strip is labelled even if a later caption lookup
      // depends on device information.
      tabPageGeneral.Text                       = s_resources.CV_tpGeneral;
      tabPageAppearance.Text                    = s_resources.tabPageAppearance;
      tabPageScanning.Text                      = s_resources.tabPageScanning;
      tabPageProcessing.Text                    = s_resources.tabPageProcessing;
      tabPageExport.Text                        = s_resources.tabPageExport;
      tabPageUxModule.Text                      = s_resources.tabPageUxModule;
      tabPageTouchscreen.Text                   = s_resources.tabPageTouchscreen;
      labelLanguage.Text                        = s_resources.Language;
      labelProjectMode.Text                     = s_resources.CV_DefaultProjectMode;
      radioButtonProjectModePatient.Text        = s_resources.PatientLabel;
      radioButtonProjectModeMultiCase.Text      = s_resources.MultiCase;
      radioButtonProjectModeOrthodontics.Text   = s_resources.ProjectMode_Orthodontic;
      radioButtonProjectModeUniversal.Text      = s_resources.ProjectMode_Universal;
      labelDentalNotation.Text                  = s_resources.CV_gbCountry;
      // The dental notation buttons take their caption through ButtonText, unlike the other radio
      // buttons here, which use Text.
      radioButtonDentalNotationFDI.ButtonText   = s_resources.FDI_Europe;
      radioButtonDentalNotationUNS.ButtonText   = s_resources.UNS_US;
      labelAdvancedSettings.Text                = s_resources.Advanced;
      // General tab options: standby, moving to the tooth presentation position, mouse button
      // assignment and deleting PCM files when a project is finished.
      checkBoxEnableStandBy.Text                = s_resources.checkBoxEnableStandby;
      checkBoxMoveToToothPresantionPosition.Text = s_resources.CV_cbMove2ToothPresentPos;
      checkBoxUseStandardMouseButtonAssignment.Text = s_resources.StandardMouseButtonAssignment;
      checkBoxAlwaysDeletePcmFiles.Text             = s_resources.AlwaysDeletePcmFilesOnFinishedProject;
      labelRendering.Text                        = s_resources.Rendering;
      labelColors.Text                           = s_resources.Colors;
      labelObjectColor.Text                      = s_resources.VIEWER3D_OBJECTCOLOR;
      labelRescanColor.Text                      = s_resources.VIEWER3D_OBJECTCOLORRESCAN;
      labelMultiDieColor.Text                    = s_resources.MultiCaseOrMultiDie;
      labelShadowColor.Text                      = s_resources.VIEWER3D_SHADOWCOLOR;
      labelAppearanceAdvanced.Text               = s_resources.Advanced;
      checkBoxDisplayPointcloudWhileMoving.Text  = s_resources.CV_cbMoveReduced;
      checkBoxShowMeasurementInHighResolution.Text = s_resources.CV_cbHighQuality;
      checkBoxShowShadowInRescanMode.Text        = s_resources.CV_cbUseShadow;
      checkBoxShowToothNumber.Text               = s_resources.CV_cbNumber;
      labelThemes.Text                           = s_resources.Theme;
      // This note is set with every other caption, whichever theme is currently selected.
      labelRestartToActivateTheme.Text           = s_resources.RestartToApplyChanges;
      radioButtonDarkTheme.Text                  = s_resources.Dark;
      radioButtonDefaultTheme.Text               = s_resources.Bright;
      labelReflectionBrightness.Text             = s_resources.REFLECTION_BRIGHTNESS;
      labelReflectivity.Text                     = s_resources.REFLECTION_SHINING;
      labelPresentationMode.Text                 = s_resources.DefaultPresentationMode;
      radioButtonPresentationModeSingleTooth.Text = s_resources.PresentationMode_EachSingleTooth;
      radioButtonPresentationModeSecondDie.Text  = s_resources.SecondDie;
      radioButtonPresentationModeMultiDie.Text   = s_resources.MultiDie;
      radioButtonPresentationModeMultiDiePlus.Text = s_resources.PresentationMode_MultiDiePlus;
      labelPlasterAppearance.Text                = s_resources.CV_gbTypeOfPlaster;
      radioButtonPlasterBright.Text              = s_resources.Bright;
      radioButtonPlasterMedium.Text              = s_resources.Middle;
      radioButtonPlasterDark.Text                = s_resources.Dark;
      labelTextureMode.Text                      = s_resources.CV_gbTextureMode;
      radioButtonTextureModeDisabled.Text        = s_resources.Disabled;
      radioButtonTextureModeMonochrome.Text      = s_resources.Monochrome;
      radioButtonTextureModeColor.Text           = s_resources.Colored;
      checkBoxTextureScanWithPencilMarks.Text    = s_resources.CV_CheckPencilMode;
      labelScanningAdvanced.Text                 = s_resources.Advanced;
      checkBoxShowVerificationStepAfterEachScan.Text = s_resources.VerificationAfterEachScan;
      checkBoxAlwaysUseSecondaryCamera.Text          = s_resources.CV_AlwaysUseSecondaryCamera;
      labelResolution.Text                           = s_resources.CV_Resolution;
      // The high-resolution scanning option and the waiting-sequence duration captions belong to
      // the scanning tab, next to the texture mode and the advanced scanning options above.
      checkBoxHighResolutionScanning.Text            = s_resources.EnableHRScanning;
      labelWaitSequenceDuration.Text                 = s_resources.WaitingSequenceDuration;
      labelWaitDurationTimeInSeconds.Text            = s_resources.TimeInSeconds;
      // Each matching-quality label names one scan type and sits beside the spinner of the same
      // type, so a new type needs both a label caption here and a spinner filled in
      // PopulateControls.
      labelMatchingQuality.Text                      = s_resources.CV_MatchingQuality;
      labelMatchingQualityStandard.Text              = s_resources.Standard;
      labelMatchingQualityAntagonist.Text            = s_resources.Gegenkiefer;
      labelMatchingQualityMushbite.Text              = s_resources.Mushbite;
      labelMatchingQualityImpressionTray.Text        = s_resources.ImpressionTray;
      labelMatchingQualityWaxUp.Text                 = s_resources.WaxUp;
      labelMatchingQualityGingiva.Text               = s_resources.Gingiva;
      labelMatchingQualityAbutment.Text              = s_resources.cb_Abutment;
      labelMatchingQualitySitu.Text                  = s_resources.Situ;
      labelCuttingTools.Text                         = s_resources.CuttingTools;
      checkBoxUseCuttingPlane.Text                   = s_resources.EnableAutomaticPlane;
      // The caption is a format string whose placeholder receives the same MultiCaseOrMultiDie
      // text used for labelMultiDieColor, so both controls show the same term.
      checkBoxCutoutMultiDieAdapterAutomatically.Text = string.Format(s_resources.CutOutMultiDieAdapterAutomatically,
                                                                       s_resources.MultiCaseOrMultiDie);
      labelProcessingAdvanced.Text                    = s_resources.Advanced;
      checkBoxMatchLayersAtOnce.Text                = s_resources.MatchLayersAtOnce;
      checkBoxMatchingDuringScanning.Text             = s_resources.MatchingDuringScanning;
      checkBoxAllowCuttingOnMeasurements.Text         = s_resources.AllowCuttingOnPointClouds;
      // Export tab captions: work folder, optional cache folder with its own enable box, axis
      // projection for data orientation, extra mesh outputs and diagnostic data.
      labelWorkFolder.Text                          = s_resources.CV_gbProjectFolder;
      labelCacheFolder.Text                         = s_resources.CacheFolder;
      checkBoxUseCacheFolder.Text                   = s_resources.Enabled;
      labelDataOrientation.Text                     = s_resources.DataOrientation;
      checkBoxUseAxisProjectionSettings.Text         = s_resources.CUSTOM_TRANSFORM_DESCRIPTION;
      labelExportAdvanced.Text                      = s_resources.Advanced;
      checkBoxAlsoSaveMeshesAsStl.Text              = s_resources.CV_rbOutputStl;
      checkBoxCreateAdditionalVestibularMesh.Text   = s_resources.CreateRegisteredVestibularMesh;
      checkBoxIncludePatientNameInProjectPath.Text  = s_resources.IncludeNameInProjectFolder;
      labelDiagnosticTools.Text                     = s_resources.DiagnosticData;
      checkBoxSaveDebugData.Text                    = s_resources.SaveDebugData;
      checkBoxExtendedLogging.Text                  = s_resources.LogLevelTraceAll;
      labelCompanyLogo.Text                         = s_resources.CompanyLogo;

      // The optimal logo size is written only when an interior projector is described; otherwise
      // the label keeps whatever text it already had. With a 1280 by 800 projector resolution,
      // Width 1280 goes into the format's first argument and Height 800 into its second.
      if (SO.ScannerInfo.DeviceInfo.Current.InteriorProjectorInfo != null)
        labelOptimalCompanyLogoSize.Text = string.Format(s_resources.OptimalImageSize,
                                                          SO.ScannerInfo.DeviceInfo.Current.InteriorProjectorInfo
                                                            .Resolution.Width,
                                                         SO.ScannerInfo.DeviceInfo.Current.InteriorProjectorInfo
                                                           .Resolution.Height);

      // Captions for the interior projector tab: tooth illumination, the colours for teeth to keep
      // and to remove, the projection size, the busy indicator and the accessibility side for
      // projected buttons.
      labelToothIllumination.Text               = s_resources.ToothIllumination;
      checkBoxInteriorProjecterShowLogo.Text    = s_resources.ShowLogoWithInteriorProjector;
      labelIlluminationColors.Text              = s_resources.Colors;
      checkBoxShowTeethToKeep.Text              = s_resources.ShowTeethToKeep;
      checkBoxShowTeethToRemove.Text            = s_resources.ShowTeethToRemove;
      labelProjectionSizeHeader.Text            = s_resources.Size;
      labelProjectionSize.Text                  = s_resources.ToothIlluminationSize;
      labelTeethToKeepColor.Text                = s_resources.TeethToKeepColor;
      labelTeethToRemoveColor.Text              = s_resources.TeethToRemoveColor;
      labelBusyIndicator.Text                   = s_resources.BusyIndicator;
      checkBoxProjectBusyIndicator.Text         = s_resources.ProjectBusyIndicator;
      labelAccessibility.Text                   = s_resources.Accessibility;
      radioButtonProjectedButtonsLeft.Text      = s_resources.AlignProjectedButtonsLeft;
      radioButtonProjectedButtonsRight.Text     = s_resources.AlignProjectedButtonsRight;
      lblTouchscreenCustomization.Text          = s_resources.Customization;
      rbTouchscreenBackground.Text              = s_resources.TouchscreenBackground;
      rbTouchscreenIdleScreen.Text              = s_resources.TouchscreenIdleScreen;
      // Only when the current device reports a complex touchscreen display is the size hint
      // written, using the static ComplexTouchscreenDisplayResolution rather than a per-device
      // value; otherwise the label is left as it was.
      if (DeviceInfo.Current.HasComplexTouchscreenDisplay)
        lblTouchscreenOptimalSize.Text =
          string.Format(s_resources.OptimalImageSize,
                        DeviceInfo.ComplexTouchscreenDisplayResolution.Width,
                        DeviceInfo.ComplexTouchscreenDisplayResolution.Height);

      // Set on every showing, unlike the size hint above, which depends on the device.
      lblTouchscreenRestartRequired.Text = s_resources.RestartToApplyChanges;
    }
  }
}
