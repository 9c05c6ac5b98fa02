/*
 * Presents the application's settings as a modal tabbed dialog and copies values between its
 * controls and the static Settings and DeviceInfo.Current stores. The constructor creates every
 * control (InitializeComponent) and then sets their positions, texts and event wiring
 * (LayoutComponents). The Load handler reads the stored values, hides or shows controls according
 * to the product flags, fills the localized lists through UseExeptText and only then selects the
 * stored entries, because an index can be selected only once its list exists. Pressing OK runs
 * UpdateRegistry, which writes each control back, and then Settings.SaveToDisk. Public static
 * helpers translate brightness indexes and output-axis selections.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System;
using System.Windows.Forms;
using System.Linq;
using SO.Resources;
using MotorControl;
using BelvoVex;
namespace Tools
{
    /// <summary>
    /// Holds almost no state of its own: every value shown is read from Settings or
    /// DeviceInfo.Current in the Load handler and written back in UpdateRegistry. The exceptions
    /// are the HD scan checkbox, whose change handler writes Settings at once, and the standard
    /// scan quality, which LayoutScanParameterItems may write while laying out the page. In both
    /// cases the write happens whether or not the dialog is later confirmed.
    /// </summary>
    public class ConfigurationView : Form
    {
        /// <summary>
        /// Single shared resource provider. It supplies every localized caption set in
        /// UseExeptText, the texts of the brightness, texture and scan-mode lists, and the list of
        /// supported cultures offered on the installation page.
        /// </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// Static copy of the tooth-presentation checkbox, so that code without a reference to a
        /// dialog instance can read the last confirmed choice. Within this class it is assigned
        /// only at the end of UpdateRegistry, so it keeps the default false until an OK has been
        /// pressed.
        /// </summary>
        public static bool move2ToothPresentationPosition;

        /// <summary>
        /// Custom tab control holding five pages in the order they are added in LayoutComponents:
        /// scan parameters, project, general, installation, scanner. SelectedIndex values used in
        /// the Load handler refer to this order.
        /// </summary>
        private TCtrl.TabControl tabControlSettings;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private TCtrl.TabPage tabPageScanParameters;
        private System.Windows.Forms.CheckBox checkboxPencilScanMode;
        private System.Windows.Forms.GroupBox groupBoxQuality;
        private System.Windows.Forms.TableLayoutPanel tablePanelQuality;
        private System.Windows.Forms.GroupBox groupBoxResolution;
        private System.Windows.Forms.GroupBox groupBoxTextureMode;
        private System.Windows.Forms.FlowLayoutPanel flowPanelTextureMode;
        private System.Windows.Forms.Label labelThinningStandard;
        private System.Windows.Forms.Label labelThinningOpposingJaw;
        private System.Windows.Forms.Label labelThinningWaxUp;
        private System.Windows.Forms.Label labelThinningBite;
        private System.Windows.Forms.Label labelThinningMarker;
        private System.Windows.Forms.Label labelThinningGingiva;
        private System.Windows.Forms.Label labelThinningSitu;
        private System.Windows.Forms.Label labelThinningImpression;
        /// <summary>
        /// The eight quality spinners hold ScanQuality objects, not strings. UpdateRegistry casts
        /// SelectedItem straight back to ScanQuality, so their items must only come from
        /// populateThinningDropDownList.
        /// </summary>
        private System.Windows.Forms.DomainUpDown domainUpDownThinningStandard;
        private System.Windows.Forms.DomainUpDown domainUpDownThinningOpposingJaw;
        private System.Windows.Forms.DomainUpDown domainUpDownThinningWaxUp;
        private System.Windows.Forms.DomainUpDown domainUpDownThinningBite;
        private System.Windows.Forms.DomainUpDown domainUpDownThinningMarker;
        private System.Windows.Forms.DomainUpDown domainUpDownThinningGingiva;
        private System.Windows.Forms.DomainUpDown domainUpDownThinningSitu;
        private System.Windows.Forms.DomainUpDown domainUpDownThinningImpression;
        private System.Windows.Forms.CheckBox checkBoxHDScan;

        private TCtrl.TabPage tabPageProject;
        private System.Windows.Forms.GroupBox groupBoxWorkflow;
        private System.Windows.Forms.FlowLayoutPanel flowPanelWorkflowSettings;
        private System.Windows.Forms.GroupBox groupBoxCuttingFilter;
        private System.Windows.Forms.TableLayoutPanel tablePanelCuttingFilter;
        private System.Windows.Forms.CheckBox checkBoxCuttingFilter;
        private System.Windows.Forms.Label labelCylinderTop;
        private System.Windows.Forms.Label labelCylinderTopUnit;
        private System.Windows.Forms.Label labelCylinderBottom;
        private System.Windows.Forms.Label labelCylinderBottomUnit;
        /// <summary>
        /// Top and bottom cutting heights in millimetres. The two ValueChanged handlers keep the
        /// top at least 5 above the bottom, and the Load handler caps each at the maximum reported
        /// by the device.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownCylinderTop;
        private System.Windows.Forms.NumericUpDown numericUpDownCylinderBottom;

        private TCtrl.TabPage tabPageGeneral;
        private System.Windows.Forms.GroupBox groupBox2DViewer;
        private System.Windows.Forms.CheckBox checkBoxShowToothNumber;
        private System.Windows.Forms.Label label2DBrightness;
        /// <summary>
        /// The index, not the text, carries the meaning here. UseExeptText adds the items in the
        /// order Standard, Bright, Dark, and the index is cast directly to eBRIGHTNESS when reading
        /// or writing the shutter setting.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox2DBrightness;
        private System.Windows.Forms.GroupBox groupBox3DViewer;
        private System.Windows.Forms.TableLayoutPanel tablePanel3DViewer;
        private System.Windows.Forms.Button buttonObjectColor;
        private System.Windows.Forms.Label labelObjectColor;
        private System.Windows.Forms.Button buttonObjectColorPresentation;
        private System.Windows.Forms.Label labelObjectColorPresentation;
        private System.Windows.Forms.Button buttonObjectColorRescan;
        private System.Windows.Forms.Label labelObjectColorRescan;
        private System.Windows.Forms.Button buttonRescanShadowColor;
        private System.Windows.Forms.Label labelRescanShadowColor;
        private System.Windows.Forms.Label labelExtraSmoothShading;
        private System.Windows.Forms.Label labelExtraSmoothShadingValue;
        private System.Windows.Forms.Label labelReflectionBrightness;
        private System.Windows.Forms.Label labelReflectionBrightnessValue;
        private System.Windows.Forms.Label labelReflectionShiningValue;
        private System.Windows.Forms.Label labelReflectionShining;
        private System.Windows.Forms.TrackBar trackBarExtraSmoothShading;
        private System.Windows.Forms.TrackBar trackBarReflectionBrightness;
        private System.Windows.Forms.TrackBar trackBarReflectionShining;
        private System.Windows.Forms.Label label3DTransparency;
        private System.Windows.Forms.NumericUpDown numericUpDown3DTransparency;
        private System.Windows.Forms.CheckBox checkBoxToggleMouseButtons;
        private System.Windows.Forms.GroupBox groupBoxPlasterAppearance;
        private System.Windows.Forms.RadioButton radioButtonBrightPlaster;
        private System.Windows.Forms.RadioButton radioButtonMiddlePlaster;
        private System.Windows.Forms.RadioButton radioButtonDarkPlaster;
        private System.Windows.Forms.CheckBox checkBoxSaveDebugDataForCurrentSession;
        private System.Windows.Forms.CheckBox checkBoxLogLevelTraceAllForCurrentSession;
        private System.Windows.Forms.GroupBox groupBoxGeneralSettings;
        private System.Windows.Forms.FlowLayoutPanel flowPanelGeneralSettings;
        private System.Windows.Forms.CheckBox checkBoxShowCrosshairsInLiveView;
        private System.Windows.Forms.CheckBox checkBoxMove2ToothPresentPos;
        private System.Windows.Forms.CheckBox checkBoxMoveReduced;
        private System.Windows.Forms.CheckBox checkBoxFillGreatHoles;
        private System.Windows.Forms.CheckBox checkBoxHighQuality;
        private System.Windows.Forms.CheckBox checkBoxAutoMatching;
        private System.Windows.Forms.CheckBox checkBoxCreateRegisteredVestibularMesh;
        private System.Windows.Forms.CheckBox checkBoxAlwaysEnterRescanModeAfterToothPresentation;
        private System.Windows.Forms.CheckBox checkBoxAllowCuttingOnPCMData;
        private System.Windows.Forms.CheckBox checkBoxScanWaxupFirst;
        private System.Windows.Forms.CheckBox checkBoxScanAestheticPlateFirst;
        private System.Windows.Forms.CheckBox checkBoxScanMushbiteFirst;
        private System.Windows.Forms.CheckBox checkBoxCutOutMultiDieHolderAutomatically;
        private System.Windows.Forms.CheckBox checkBoxMatchLayersAtOnce;
        private System.Windows.Forms.CheckBox checkBoxUseBackgroundMatching;
        private System.Windows.Forms.CheckBox checkBoxEnableStandby;
        private System.Windows.Forms.CheckBox checkBoxUseShadowRenderingInRescanMode;
        private System.Windows.Forms.CheckBox checkBoxAutoHideToolbar;
        private System.Windows.Forms.CheckBox checkBoxIncludeNameInProjectFolder;
        private System.Windows.Forms.CheckBox checkBoxEnableClipPlane;
        private System.Windows.Forms.CheckBox checkBoxCreateStlFiles;
        private System.Windows.Forms.Panel panelTextureScan;
        /// <summary>
        /// Index 0 means texture off, 1 monochrome texture and 2 colour texture. The third item is
        /// added only when the device supports colour texture, so index 2 cannot be selected on
        /// other devices.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxTextureScan;
        private System.Windows.Forms.Panel panelDefaultPresentationMode;
        private System.Windows.Forms.ComboBox comboBoxDefaultPresentationMode;
        private System.Windows.Forms.Panel panelDefaultProjectMode;
        private System.Windows.Forms.ComboBox comboBoxDefaultProjectMode;
        private System.Windows.Forms.Panel panelDefaultPlasterModelScanMode;
        private System.Windows.Forms.CheckBox checkBoxUseDefaultPlasterModelScanmode;
        private System.Windows.Forms.ComboBox comboBoxPlasterModelScanmode;
        private System.Windows.Forms.Label labelPlasterModelScanmode;
        private System.Windows.Forms.Panel panelFullImpressionDefaultScanMode;
        private System.Windows.Forms.CheckBox checkBoxUseFullImpressionDefaultScanMode;
        private System.Windows.Forms.ComboBox comboBoxFullImpressionDefaultScanMode;
        private System.Windows.Forms.Label labelFullImpressionDefaultScanMode;
        private System.Windows.Forms.Panel customTransformPanel;
        private System.Windows.Forms.CheckBox customTransformCb;
        /// <summary>
        /// Each of the three selectors lists X, -X, Y, -Y, Z, -Z, and its index is cast straight to
        /// MappedAxis. customTransformationChanged keeps the three selectors on three different
        /// axes, ignoring the sign.
        /// </summary>
        private System.Windows.Forms.ComboBox customTransformX;
        private System.Windows.Forms.ComboBox customTransformY;
        private System.Windows.Forms.ComboBox customTransformZ;

        private TCtrl.TabPage tabPageInstallation;
        private System.Windows.Forms.GroupBox groupBoxWorkingDirectory;
        private System.Windows.Forms.TableLayoutPanel tablePanelWorkingDirectory;
        /// <summary>
        /// Holds the directory the user typed or picked. It is only a proposal: UpdateRegistry
        /// passes it to setWorkDir, and the stored repository path comes from m_workingDirectory.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxWorkDir;
        private System.Windows.Forms.Button buttonSelectWorkingDirectory;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.GroupBox groupBoxDentalNotation;
        private System.Windows.Forms.ComboBox comboBoxDentalNotation;
        private System.Windows.Forms.GroupBox groupBoxLanguage;
        private System.Windows.Forms.ComboBox comboBoxLanguage;
        private System.Windows.Forms.GroupBox groupBoxSupport;

        private TCtrl.TabPage tabPageScanner;
        private System.Windows.Forms.Label labelSecureRescanModeWedgeAngle;
        private System.Windows.Forms.CheckBox checkBoxSecureRescanMode;
        private System.Windows.Forms.NumericUpDown numericUpDownSecureRescanModeWedgeAngle;

        private System.Windows.Forms.Label labelMotorParameterSet;
        /// <summary>
        /// Filled with real set names by PopulateMotorParameterSetsComboBox. UpdateRegistry reads
        /// its selected text only while the scanner page is visible.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxMotorParameterSet;

        /// <summary>
        /// Blank 20x20 label in the bottom-left corner of the scan parameter page. A double-click
        /// on it with Ctrl held reveals the otherwise hidden scanner page.
        /// </summary>
        private System.Windows.Forms.Label labelShowSecretConfigurations;

        /// <summary>
        /// Last directory that setWorkDir confirmed or created. It can differ from the text box
        /// when the typed path could not be created. UpdateRegistry stores this field, not the
        /// text, as the project repository path.
        /// </summary>
        private string m_workingDirectory;

        /// <summary>
        /// Creates every control and sets their properties. Values and list contents are loaded
        /// later by the Load handler. The one exception is the presentation-mode list, which
        /// LayoutComponents already fills and selects from Settings, so a dialog that is
        /// constructed but never shown otherwise holds only the defaults set in code.
        /// </summary>
        public ConfigurationView()
        {
            InitializeComponent();
            // LayoutComponents sets properties on the instances InitializeComponent has just
            // created, so the two calls cannot swap order.
            LayoutComponents();
        }

        public static bool CheckConfidence(bool bShow)
        {
            return true;
        }

        /// <summary>
        /// Replaces the combo's items with the names of every non-null defined set, followed by
        /// every non-null custom set. It then sorts them and selects the name of the device's
        /// current set. If that name is missing, IndexOf returns -1 and nothing is selected. A null
        /// combo is ignored. The Load handler uses it to overwrite the placeholder names set in
        /// LayoutComponents.
        /// </summary>
        public static void PopulateMotorParameterSetsComboBox(ComboBox comboBoxToFill)
        {
            if (comboBoxToFill == null)
                return;
            comboBoxToFill.Items.Clear();
            // Both collections are walked with a plain enumerator and each element is cast to
            // MotorParameterSet. Null entries are skipped; an element of another type would fail
            // the cast.
            System.Collections.IEnumerator predefinedEnumer = MotorParameterSet.DefinedSets.GetEnumerator();
            MotorParameterSet set = null;
            while (predefinedEnumer.MoveNext())
            {
                if (predefinedEnumer.Current != null)
                {
                    set = (MotorParameterSet)predefinedEnumer.Current;
                    comboBoxToFill.Items.Add(set.Name);
                }
            }
            // The same enumerator variable is reused for the custom sets, so their names follow
            // the defined ones before sorting.
            predefinedEnumer = MotorParameterSet.CustomSets.GetEnumerator();
            set = null;
            while (predefinedEnumer.MoveNext())
            {
                if (predefinedEnumer.Current != null)
                {
                    set = (MotorParameterSet)predefinedEnumer.Current;
                    comboBoxToFill.Items.Add(set.Name);
                }
            }
            // Turning Sorted on after the items are added reorders the existing items
            // alphabetically. For that reason the current set is looked up by name instead of by
            // the position in which it was added.
            comboBoxToFill.Sorted = true;
            comboBoxToFill.SelectedIndex = comboBoxToFill.Items.IndexOf(DeviceInfo.Current.propMotorParameterSet.Name);
        }

        /// <summary>
        /// Turns the brightness choice into the device's own shutter value for the 2D view. Any
        /// value other than bright or dark falls to the standard shutter. That includes an
        /// out-of-range cast such as -1 from an empty combo selection.
        /// </summary>
        public static UInt32 GetDeviceBrightnessFromIndex(eBRIGHTNESS brightness)
        {
            switch (brightness)
            {
                case eBRIGHTNESS.BR_BRIGHT:
                    return (UInt32)DeviceInfo.Current.getBrightShutter2D();
                case eBRIGHTNESS.BR_DARK:
                    return (UInt32)DeviceInfo.Current.getDarkShutter2D();
                case eBRIGHTNESS.BR_STANDARD:
                default:
                    return (UInt32)DeviceInfo.Current.getStandardShutter2D();
            }
        }

        /// <summary>
        /// Reverses GetDeviceBrightnessFromIndex by exact equality, first with the bright and then
        /// with the dark shutter value. A stored value matching neither, for example one written
        /// for different shutter values, is shown as standard. If the bright and dark values were
        /// equal, bright would win because it is tested first.
        /// </summary>
        public static eBRIGHTNESS GetIndexFromDeviceBrightness(double val)
        {
            if (DeviceInfo.Current.getBrightShutter2D() == val)
                return eBRIGHTNESS.BR_BRIGHT;
            else
                if (DeviceInfo.Current.getDarkShutter2D() == val)
                    return eBRIGHTNESS.BR_DARK;
                else
                    return eBRIGHTNESS.BR_STANDARD;
        }

        /// <summary>
        /// Used instead of the device shutter values when DeviceInfo reports no 2D shutter. In that
        /// case UpdateRegistry stores the PGRvalBRIGHTNESS value itself, cast to uint, as the
        /// shutter delay.
        /// </summary>
        public static PGRvalBRIGHTNESS GetPGRBrightnessFromIndex(eBRIGHTNESS brightness)
        {
            switch (brightness)
            {
                case eBRIGHTNESS.BR_BRIGHT:
                    return PGRvalBRIGHTNESS.PGRVAL_BRIGHT;
                case eBRIGHTNESS.BR_DARK:
                    return PGRvalBRIGHTNESS.PGRVAL_DARK;
                case eBRIGHTNESS.BR_STANDARD:
                default:
                    return PGRvalBRIGHTNESS.PGRVAL_STANDARD;
            }
        }

        /// <summary>
        /// Inverse of GetPGRBrightnessFromIndex. The Load handler casts the stored integer straight
        /// to PGRvalBRIGHTNESS, so an integer that is none of the three named values lands in the
        /// default branch and shows as standard.
        /// </summary>
        public static eBRIGHTNESS GetIndexFromPGRBrightness(PGRvalBRIGHTNESS val)
        {
            switch (val)
            {
                case PGRvalBRIGHTNESS.PGRVAL_BRIGHT:
                    return eBRIGHTNESS.BR_BRIGHT;
                case PGRvalBRIGHTNESS.PGRVAL_DARK:
                    return eBRIGHTNESS.BR_DARK;
                case PGRvalBRIGHTNESS.PGRVAL_STANDARD:
                default:
                    return eBRIGHTNESS.BR_STANDARD;
            }
        }

        /// <summary>
        /// Copies every control back into Settings and DeviceInfo.Current and ends by saving
        /// DeviceInfo to its file. Settings itself is persisted by the caller: btOK_Click runs
        /// Settings.SaveToDisk afterwards. It assumes the Load handler has run, because the casts
        /// of SelectedItem on the quality spinners, notation and scan-mode combos expect the items
        /// placed there.
        /// </summary>
        public void UpdateRegistry()
        {
            // Tries to use, or create, the typed directory. If that fails, m_workingDirectory
            // keeps the previous folder, and that previous folder is what becomes
            // PathToProjectRepository a few lines below.
            setWorkDir(textBoxWorkDir.Text);
            // Re-applies the captions and rebuilds the quality and 2D brightness lists. Each
            // rebuild restores the previously selected index, so the values read below are the
            // ones the user left selected.
            UseExeptText();
            new ActivityRegKey();

            // save settings into registry
            Settings.setHighResCameraMode(checkBoxHDScan.Checked);

            // The spinners hold ScanQuality instances, so the selected object is stored directly,
            // without a lookup by text.
            Settings.StandardScanQuality = (ScanQuality)domainUpDownThinningStandard.SelectedItem;
            Settings.OpposingJawScanQuality = (ScanQuality)domainUpDownThinningOpposingJaw.SelectedItem;
            Settings.WaxupScanQuality = (ScanQuality)domainUpDownThinningWaxUp.SelectedItem;
            Settings.BiteScanQuality = (ScanQuality)domainUpDownThinningBite.SelectedItem;
            Settings.MarkerScanQuality = (ScanQuality)domainUpDownThinningMarker.SelectedItem;
            Settings.GingivaScanQuality = (ScanQuality)domainUpDownThinningGingiva.SelectedItem;
            Settings.SituScanQuality = (ScanQuality)domainUpDownThinningSitu.SelectedItem;
            Settings.ImpressionScanQuality = (ScanQuality)domainUpDownThinningImpression.SelectedItem;

            // Plain checkbox-to-property copies follow; each checkbox was loaded from the same
            // property in the Load handler, so an untouched box writes back its loaded value.
            Settings.IsToStartMatchingAutomatically = checkBoxAutoMatching.Checked;
            Settings.CreateRegisteredVestibularMesh = checkBoxCreateRegisteredVestibularMesh.Checked;
            // The selector index is cast directly to MappedAxis, which relies on the item order X,
            // -X, Y, -Y, Z, -Z matching the enum's numeric values. With the custom checkbox
            // cleared, the selectors sit at 0, 2 and 4, the identity mapping.
            Settings.CustomMeshTransformation.xAs = (Settings.OutputTransformation.MappedAxis)customTransformX.SelectedIndex;
            Settings.CustomMeshTransformation.yAs = (Settings.OutputTransformation.MappedAxis)customTransformY.SelectedIndex;
            Settings.CustomMeshTransformation.zAs = (Settings.OutputTransformation.MappedAxis)customTransformZ.SelectedIndex;

            // Built from m_workingDirectory, which setWorkDir above has updated only if the typed
            // directory exists or could be created.
            Settings.PathToProjectRepository = new FolderPath(m_workingDirectory);
            Settings.UseToothPresentationPosition = checkBoxMove2ToothPresentPos.Checked;
            Settings.AreCrosshairsToBeShownInLiveCamView = checkBoxShowCrosshairsInLiveView.Checked;
            Settings.IsToAlwaysSwitchToRescanModeAfterToothPresentation = checkBoxAlwaysEnterRescanModeAfterToothPresentation.Checked;
            Settings.IsToCutOutMultiDieHolder = checkBoxCutOutMultiDieHolderAutomatically.Checked;
            Settings.IsToShowToothNumbers = checkBoxShowToothNumber.Checked;
            // If no radio button is checked, which happens when the Load handler matched none of
            // the three plaster types, the stored plaster type is left unchanged.
            if (radioButtonBrightPlaster.Checked)
            {
                Settings.propPlasterType = new BrightPlaster();
            }
            else if (radioButtonMiddlePlaster.Checked)
            {
                Settings.propPlasterType = new StandardPlaster();
            }
            else if (radioButtonDarkPlaster.Checked)
            {
                Settings.propPlasterType = new DarkPlaster();
            }

            // 2D-view shutter brightness
            if (DeviceInfo.Current.hasShutter2D())
                Settings.CameraShutterDelayInMicroseconds =
                    GetDeviceBrightnessFromIndex((eBRIGHTNESS)comboBox2DBrightness.SelectedIndex);
            else
                Settings.CameraShutterDelayInMicroseconds =
                    (uint)GetPGRBrightnessFromIndex((eBRIGHTNESS)comboBox2DBrightness.SelectedIndex);
            // The notation is looked up by its displayed description, the same text the Load
            // handler put into the list. The items must therefore stay description strings; the
            // UNS/FDI placeholders from LayoutComponents are replaced on load.
            Settings.DentalNotation = DentalNotationSystem.FromText(comboBoxDentalNotation.SelectedItem.ToString());
            Settings.IsToReduceViewDetailWhenRotating = checkBoxMoveReduced.Checked;
            Settings.IsToFillLargeHoles = checkBoxFillGreatHoles.Checked;
            // Two quality levels, VeryGood and Good, both show as a checked box, so the setting is
            // rewritten only when the box disagrees with it. Example: a stored Good with the box
            // still checked stays Good instead of becoming VeryGood. Clearing the box stores
            // SlightlyReduced, and a stored reduced level with the box left clear is also kept as
            // it was.
            bool bPtsFactorsAreVGQorGQ = false;
            switch (Settings.ViewerPointSkippingFactor)
            {
                case Settings.PointSkippingFactor.VeryGood:
                case Settings.PointSkippingFactor.Good:
                    bPtsFactorsAreVGQorGQ = true;
                    break;
                default:
                    break;
            }
            // Only a change of the checkbox state relative to the loaded state writes a new
            // factor.
            if (bPtsFactorsAreVGQorGQ != checkBoxHighQuality.Checked)
                Settings.ViewerPointSkippingFactor =
                    checkBoxHighQuality.Checked ?
                    Settings.PointSkippingFactor.VeryGood : Settings.PointSkippingFactor.SlightlyReduced;

            // The button BackColor is the only place the chosen colours are kept between load and
            // OK. ButtonClick writes the ColorDialog result there, and the Load handler set it
            // from these same properties.
            Settings.ViewerObjectColor = buttonObjectColor.BackColor;
            Settings.ViewerSegmentationColor2 = buttonObjectColorPresentation.BackColor;
            Settings.ViewerRescanColor = buttonObjectColorRescan.BackColor;
            Settings.ViewerShadowColor = buttonRescanShadowColor.BackColor;
            // The two track bars run from 0 to 100, so the stored factors range from 0.0 to 1.0.
            // Example: position 75 is stored as 0.75.
            Settings.ViewerObjectReflectionBrightness = (double)trackBarReflectionBrightness.Value / 100.0; // note the division by 100.0
            Settings.ViewerObjectReflectionShiningFactor = (double)trackBarReflectionShining.Value / 100.0;  // note the division by 100.0
            Settings.IsToEnableViewerIGD_MouseRotationMode = checkBoxToggleMouseButtons.Checked;

            Settings.IsToAllowCuttingOfIndividualMeasurements = checkBoxAllowCuttingOnPCMData.Checked;
            Settings.IsToScanWaxupFirst = checkBoxScanWaxupFirst.Checked;

            Settings.IsToScanAestheticPlateFirst = checkBoxScanAestheticPlateFirst.Checked;
            Settings.ScanMushbiteFirst = checkBoxScanMushbiteFirst.Checked;
            Settings.IsToMatchAllLayersAtOnce = checkBoxMatchLayersAtOnce.Checked;
            Settings.IsStandbyModeEnabled = checkBoxEnableStandby.Checked;
            Settings.IsToUseMatchingDuringScanning = checkBoxUseBackgroundMatching.Checked;
            Settings.UseShadowRenderingInRescanMode = checkBoxUseShadowRenderingInRescanMode.Checked;
            Settings.AutoHideToolbar = checkBoxAutoHideToolbar.Checked;
            Settings.IncludeNameInProjectFolder = checkBoxIncludeNameInProjectFolder.Checked;
            Settings.EnableClipPlane = checkBoxEnableClipPlane.Checked;

            // texture settings
            Settings.ScanTexture = comboBoxTextureScan.SelectedIndex > 0;

            // The debug-data flag is copied directly. The trace-all flag below acts only on a
            // change, because switching it also reconfigures the logger.
            Settings.SaveDebugDataForCurrentSession = checkBoxSaveDebugDataForCurrentSession.Checked;
            // Four combinations are possible. Off to on raises the root logger to trace. On to off
            // clears the configuration and rereads the configured levels. Both unchanged states do
            // nothing, so confirming the dialog repeatedly does not reset the logger each time. In
            // both active branches the configuration is cleared before the new level is applied.
            if (!Settings.LogLevelTraceAllForCurrentSession && checkBoxLogLevelTraceAllForCurrentSession.Checked)
            {
                Settings.LogLevelTraceAllForCurrentSession = true;
                // Logged before the configuration is cleared, so this message is handled under the
                // logging setup that was in force before the switch.
                Logger.GetLogger("Settings").Info("Tracing all log messages from now on (current session)");
                Logger.ClearConfig();
                Logger.SetLogLevel("root", InfoText.EInfoTextType.ITT_TRACE);
            }
            else if (Settings.LogLevelTraceAllForCurrentSession && !checkBoxLogLevelTraceAllForCurrentSession.Checked)
            {
                // reset log level
                Settings.LogLevelTraceAllForCurrentSession = false;
                // The notice is written before ClearConfig, under the trace level that is about to
                // be dropped.
                Logger.GetLogger("Settings").Info("Re-setting logger level");
                Logger.ClearConfig();
                Logger.ReadLogLevel();
            }

            // The use-flags are saved whether or not the user ticked them in this session. The
            // combos' selections below are saved too, so a disabled combo still writes its
            // selected mode.
            Settings.UsePlasterModelScanMode = checkBoxUseDefaultPlasterModelScanmode.Checked;

            Settings.UseFullImpressionDefaultScanMode = checkBoxUseFullImpressionDefaultScanMode.Checked;

            // The plaster-mode list is bound to a Dictionary<int,string>, so SelectedItem is a
            // KeyValuePair<int,string> whose Key is the ScanModeTypes value as an int. The
            // full-impression list below is keyed by ScanModeTypes directly, hence the different
            // casts.
            Settings.PlasterModelScanMode = (ScanModeTypes)((KeyValuePair<int, string>)comboBoxPlasterModelScanmode.SelectedItem).Key;

            Settings.FullImpressionDefaultScanMode = ((KeyValuePair<ScanModeTypes, string>)comboBoxFullImpressionDefaultScanMode.SelectedItem).Key;

            // Written only when the isResellerAG flag is off. This matches
            // LayoutWorkflowSettingsItems, which shows the project-mode panel only in that case.
            if (!Settings.isResellerAG)
                Settings.DefaultProjectMode = (DentalJobType)((KeyValuePair<int, string>)comboBoxDefaultProjectMode.SelectedItem).Key;

            // Colour texture is stored only on devices that support it. On other devices the flag
            // stays as the Load handler left it, which is false. Example: index 2 gives
            // ScanTexture true and ScanColorTexture true; index 1 gives true and false; index 0
            // gives ScanTexture false.
            if (DeviceInfo.Current.isColorTextureSupported())
            {
                Settings.ScanColorTexture = comboBoxTextureScan.SelectedIndex == 2;
            }

            // The checkbox chooses between the two output formats: checked means STL, unchecked
            // means PLY. The Load handler checks the box exactly when the stored format reports
            // the stl type.
            if (checkBoxCreateStlFiles.Checked)
                Settings.OutputMeshFormat = new StlOutputFormat();
            else
                Settings.OutputMeshFormat = new PlyOutputFormat();

            // Updates the static copy with the same value that was stored in
            // UseToothPresentationPosition above.
            move2ToothPresentationPosition = checkBoxMove2ToothPresentPos.Checked;

            // Device settings on the scanner page are written only if that page was revealed
            // during this session by the Ctrl+double-click, since the Load handler hides it on
            // every opening.
            if (tabPageScanner.TabVisible)
            {
                DeviceInfo.Current.setRescanModeSecure(checkBoxSecureRescanMode.Checked);

                // The spinner is limited to 10 to 120 in LayoutComponents, so the angle passed is
                // within that range.
                DeviceInfo.Current.setSecureRescanModeWedgeAngle(decimal.ToInt32(numericUpDownSecureRescanModeWedgeAngle.Value));

                string motorParameterSetName = (string)comboBoxMotorParameterSet.SelectedItem;
                // A new set is assigned only when the name differs from the current one.
                // Confirming the dialog again without a change does not repeat the restart notice.
                if (!motorParameterSetName.Equals(DeviceInfo.Current.propMotorParameterSet.Name))
                {
                    DeviceInfo.Current.propMotorParameterSet = MotorParameterSet.FromName(motorParameterSetName);
                    MessageBox.Show("Please take note that any changes to the motor parameters will not take effect until the scanner software starts again.", "Notice", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

            // The language is matched case-insensitively on the culture's native name, the same
            // text the Load handler listed. FirstOrDefault gives null if no supported culture has
            // that name.
            Settings.Language = s_resources.Settings.SupportedCultures.FirstOrDefault(c => string.Compare(c.NativeName, comboBoxLanguage.Text, true) == 0);

            // The as-cast yields null when no mode is selected. That happens when the stored mode
            // is not among those this device offers, and the stored mode is then left alone.
            PresentationModeEnumValueWithDescription presentationType = comboBoxDefaultPresentationMode.SelectedItem as PresentationModeEnumValueWithDescription;
            if (presentationType != null)
                Settings.setDefaultPresentationMode(presentationType.Value);

            // Pencil mode is saved even when LayoutScanParameterItems has hidden the checkbox; its
            // state is then the one loaded from this same setting.
            Settings.PencilScanModeEnabled = checkboxPencilScanMode.Checked;

            // DeviceInfo is saved on every OK, including when the scanner page stayed hidden and
            // nothing on it was written.
            DeviceInfo.Current.saveToFile();
        }

        /// <summary>
        /// Gives a checkbox the shared look used in the settings lists: the box at the top left of
        /// its text, AutoSize on, and no vertical margin or padding, so boxes stacked in the flow
        /// panels sit close together. Being static, it needs no dialog instance.
        /// </summary>
        public static void initGeneralSettingsCheckBox(System.Windows.Forms.CheckBox cb)
        {
            cb.CheckAlign = ContentAlignment.TopLeft;
            cb.AutoSize = true;
            cb.Size = new System.Drawing.Size(242, 17);
            cb.UseVisualStyleBackColor = true;
            // Keeps the existing left and right margins and removes only the top and bottom ones.
            cb.Margin = new Padding(cb.Margin.Left, 0, cb.Margin.Right, 0);
            cb.Padding = new Padding(0);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.labelShowSecretConfigurations = new System.Windows.Forms.Label();
            this.tabControlSettings = new TCtrl.TabControl();
            this.tabPageScanParameters = new TCtrl.TabPage();
            this.checkboxPencilScanMode = new System.Windows.Forms.CheckBox();
            this.groupBoxQuality = new System.Windows.Forms.GroupBox();
            this.tablePanelQuality = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxTextureMode = new System.Windows.Forms.GroupBox();
            this.flowPanelTextureMode = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBoxResolution = new System.Windows.Forms.GroupBox();
            this.labelThinningSitu = new System.Windows.Forms.Label();
            this.domainUpDownThinningSitu = new System.Windows.Forms.DomainUpDown();
            this.labelThinningImpression = new System.Windows.Forms.Label();
            this.domainUpDownThinningImpression = new System.Windows.Forms.DomainUpDown();
            this.labelThinningGingiva = new System.Windows.Forms.Label();
            this.domainUpDownThinningGingiva = new System.Windows.Forms.DomainUpDown();
            this.labelThinningMarker = new System.Windows.Forms.Label();
            this.domainUpDownThinningMarker = new System.Windows.Forms.DomainUpDown();
            this.labelThinningStandard = new System.Windows.Forms.Label();
            this.checkBoxHDScan = new System.Windows.Forms.CheckBox();
            this.domainUpDownThinningStandard = new System.Windows.Forms.DomainUpDown();
            this.labelThinningOpposingJaw = new System.Windows.Forms.Label();
            this.domainUpDownThinningOpposingJaw = new System.Windows.Forms.DomainUpDown();
            this.domainUpDownThinningWaxUp = new System.Windows.Forms.DomainUpDown();
            this.labelThinningWaxUp = new System.Windows.Forms.Label();
            this.labelThinningBite = new System.Windows.Forms.Label();
            this.domainUpDownThinningBite = new System.Windows.Forms.DomainUpDown();
            this.labelCylinderBottomUnit = new System.Windows.Forms.Label();
            this.labelCylinderTopUnit = new System.Windows.Forms.Label();
            this.checkBoxCuttingFilter = new System.Windows.Forms.CheckBox();
            this.numericUpDownCylinderBottom = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownCylinderTop = new System.Windows.Forms.NumericUpDown();
            this.labelCylinderBottom = new System.Windows.Forms.Label();
            this.labelCylinderTop = new System.Windows.Forms.Label();
            this.tabPageGeneral = new TCtrl.TabPage();
            this.tabPageProject = new TCtrl.TabPage();
            this.groupBoxWorkflow = new System.Windows.Forms.GroupBox();
            this.flowPanelWorkflowSettings = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBoxCuttingFilter = new System.Windows.Forms.GroupBox();
            this.tablePanelCuttingFilter = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox3DViewer = new System.Windows.Forms.GroupBox();
            this.tablePanel3DViewer = new System.Windows.Forms.TableLayoutPanel();
            this.label3DTransparency = new System.Windows.Forms.Label();
            this.numericUpDown3DTransparency = new System.Windows.Forms.NumericUpDown();
            this.labelReflectionShiningValue = new System.Windows.Forms.Label();
            this.labelExtraSmoothShadingValue = new System.Windows.Forms.Label();
            this.labelReflectionBrightnessValue = new System.Windows.Forms.Label();
            this.checkBoxToggleMouseButtons = new System.Windows.Forms.CheckBox();
            this.trackBarReflectionShining = new System.Windows.Forms.TrackBar();
            this.buttonObjectColorPresentation = new System.Windows.Forms.Button();
            this.labelReflectionShining = new System.Windows.Forms.Label();
            this.trackBarReflectionBrightness = new System.Windows.Forms.TrackBar();
            this.trackBarExtraSmoothShading = new System.Windows.Forms.TrackBar();
            this.labelObjectColor = new System.Windows.Forms.Label();
            this.labelObjectColorPresentation = new System.Windows.Forms.Label();
            this.buttonObjectColor = new System.Windows.Forms.Button();
            this.buttonObjectColorRescan = new System.Windows.Forms.Button();
            this.labelObjectColorRescan = new System.Windows.Forms.Label();
            this.labelRescanShadowColor = new System.Windows.Forms.Label();
            this.buttonRescanShadowColor = new System.Windows.Forms.Button();
            this.labelExtraSmoothShading = new System.Windows.Forms.Label();
            this.labelReflectionBrightness = new System.Windows.Forms.Label();
            this.customTransformPanel = new System.Windows.Forms.Panel();
            this.customTransformCb = new System.Windows.Forms.CheckBox();
            this.customTransformX = new System.Windows.Forms.ComboBox();
            this.customTransformY = new System.Windows.Forms.ComboBox();
            this.customTransformZ = new System.Windows.Forms.ComboBox();
            this.groupBox2DViewer = new System.Windows.Forms.GroupBox();
            this.comboBox2DBrightness = new System.Windows.Forms.ComboBox();
            this.label2DBrightness = new System.Windows.Forms.Label();
            this.checkBoxShowToothNumber = new System.Windows.Forms.CheckBox();
            this.groupBoxGeneralSettings = new System.Windows.Forms.GroupBox();
            this.flowPanelGeneralSettings = new System.Windows.Forms.FlowLayoutPanel();
            this.checkBoxMatchLayersAtOnce = new System.Windows.Forms.CheckBox();
            this.checkBoxUseBackgroundMatching = new System.Windows.Forms.CheckBox();
            this.panelTextureScan = new System.Windows.Forms.Panel();
            this.comboBoxTextureScan = new System.Windows.Forms.ComboBox();
            this.checkBoxCreateStlFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxSaveDebugDataForCurrentSession = new System.Windows.Forms.CheckBox();
            this.checkBoxLogLevelTraceAllForCurrentSession = new System.Windows.Forms.CheckBox();
            this.checkBoxUseShadowRenderingInRescanMode = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoHideToolbar = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeNameInProjectFolder = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableClipPlane = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableStandby = new System.Windows.Forms.CheckBox();
            this.checkBoxScanAestheticPlateFirst = new System.Windows.Forms.CheckBox();
            this.checkBoxCutOutMultiDieHolderAutomatically = new System.Windows.Forms.CheckBox();
            this.checkBoxScanWaxupFirst = new System.Windows.Forms.CheckBox();
            this.checkBoxScanMushbiteFirst = new System.Windows.Forms.CheckBox();
            this.checkBoxAllowCuttingOnPCMData = new System.Windows.Forms.CheckBox();
            this.checkBoxShowCrosshairsInLiveView = new System.Windows.Forms.CheckBox();
            this.checkBoxAlwaysEnterRescanModeAfterToothPresentation = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoMatching = new System.Windows.Forms.CheckBox();
            this.checkBoxCreateRegisteredVestibularMesh = new System.Windows.Forms.CheckBox();
            this.checkBoxHighQuality = new System.Windows.Forms.CheckBox();
            this.checkBoxFillGreatHoles = new System.Windows.Forms.CheckBox();
            this.checkBoxMoveReduced = new System.Windows.Forms.CheckBox();
            this.checkBoxMove2ToothPresentPos = new System.Windows.Forms.CheckBox();
            this.groupBoxPlasterAppearance = new System.Windows.Forms.GroupBox();
            this.radioButtonDarkPlaster = new System.Windows.Forms.RadioButton();
            this.radioButtonMiddlePlaster = new System.Windows.Forms.RadioButton();
            this.radioButtonBrightPlaster = new System.Windows.Forms.RadioButton();
            this.tabPageInstallation = new TCtrl.TabPage();
            this.groupBoxWorkingDirectory = new System.Windows.Forms.GroupBox();
            this.tablePanelWorkingDirectory = new System.Windows.Forms.TableLayoutPanel();
            this.buttonSelectWorkingDirectory = new System.Windows.Forms.Button();
            this.textBoxWorkDir = new System.Windows.Forms.TextBox();
            this.groupBoxDentalNotation = new System.Windows.Forms.GroupBox();
            this.comboBoxDentalNotation = new System.Windows.Forms.ComboBox();
            this.groupBoxLanguage = new System.Windows.Forms.GroupBox();
            this.groupBoxSupport = new System.Windows.Forms.GroupBox();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.tabPageScanner = new TCtrl.TabPage();
            this.comboBoxMotorParameterSet = new System.Windows.Forms.ComboBox();
            this.labelMotorParameterSet = new System.Windows.Forms.Label();
            this.labelSecureRescanModeWedgeAngle = new System.Windows.Forms.Label();
            this.numericUpDownSecureRescanModeWedgeAngle = new System.Windows.Forms.NumericUpDown();
            this.checkBoxSecureRescanMode = new System.Windows.Forms.CheckBox();
            this.panelDefaultPresentationMode = new System.Windows.Forms.Panel();
            this.comboBoxDefaultPresentationMode = new System.Windows.Forms.ComboBox();
            this.panelDefaultPlasterModelScanMode = new System.Windows.Forms.Panel();
            this.checkBoxUseDefaultPlasterModelScanmode = new System.Windows.Forms.CheckBox();
            this.comboBoxPlasterModelScanmode = new System.Windows.Forms.ComboBox();
            this.labelPlasterModelScanmode = new System.Windows.Forms.Label();
            this.panelFullImpressionDefaultScanMode = new System.Windows.Forms.Panel();
            this.checkBoxUseFullImpressionDefaultScanMode = new System.Windows.Forms.CheckBox();
            this.comboBoxFullImpressionDefaultScanMode = new System.Windows.Forms.ComboBox();
            this.labelFullImpressionDefaultScanMode = new System.Windows.Forms.Label();
            this.panelDefaultProjectMode = new System.Windows.Forms.Panel();
            this.comboBoxDefaultProjectMode = new System.Windows.Forms.ComboBox();
        }

        /// <summary>
        /// Sets position, size, caption and event wiring for every control that InitializeComponent
        /// created, adds them to their containers, and fills the fixed lists (axis selectors,
        /// notation and motor-set placeholders, presentation modes). Some controls are added only
        /// when ActivityRegKey or Settings flags allow. A control never added has no parent and
        /// cannot appear even if a later layout method sets it visible. Layout stays suspended for
        /// the whole method and is resumed at its end.
        /// </summary>
        private void LayoutComponents()
        {
            // this is to be executed BEFORE any of the controls is changed in a way that may trigger layout
            this.SuspendControlLayouts();

            // 
            // btOK
            // 
            this.buttonOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            // With DialogResult OK, a click closes the modal dialog with that result; btOK_Click,
            // wired below, does the saving before that.
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOk.Location = new System.Drawing.Point(609, 614);
            this.buttonOk.Name = "btOK";
            this.buttonOk.Size = new System.Drawing.Size(84, 26);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = @"OK";
            this.buttonOk.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            // Cancel closes the dialog through its DialogResult alone, so nothing is written by
            // UpdateRegistry. Settings that handlers write immediately, such as the HD scan mode,
            // are not undone.
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCancel.Location = new System.Drawing.Point(699, 614);
            this.buttonCancel.Name = "btCancel";
            this.buttonCancel.Size = new System.Drawing.Size(84, 26);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = @"Cancel";
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.SelectedPath = "C:\\x0003D-Scanner";
            // 
            // labelShowSecretConfigurations
            // 
            this.labelShowSecretConfigurations.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelShowSecretConfigurations.Location = new System.Drawing.Point(3, 493);
            this.labelShowSecretConfigurations.Name = "labelShowSecretConfigurations";
            this.labelShowSecretConfigurations.Size = new System.Drawing.Size(20, 20);
            this.labelShowSecretConfigurations.TabIndex = 3;
            this.labelShowSecretConfigurations.Text = " ";
            // Wires the Ctrl+double-click check that reveals the scanner page.
            this.labelShowSecretConfigurations.MouseDoubleClick += this.labelShowSecretConfigurations_MouseDoubleClick;
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.AnimationMode = TCtrl.AnimationMode.Sliding;
            this.tabControlSettings.BackColor = System.Drawing.Color.Transparent;
            this.tabControlSettings.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153))))); ;
            this.tabControlSettings.DrawMode = TCtrl.TabDrawMode.Image;
            this.tabControlSettings.Font = new System.Drawing.Font("Tahoma", 8F);
            this.tabControlSettings.Location = new System.Drawing.Point(0, 0);
            this.tabControlSettings.Name = "tcConfiguration";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.SelectedTabColor = System.Drawing.Color.LightGray;
            this.tabControlSettings.SelectedTabFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.tabControlSettings.Size = new System.Drawing.Size(783, 605);
            this.tabControlSettings.TabColor = System.Drawing.Color.Silver;
            this.tabControlSettings.TabGradientColor = System.Drawing.Color.Bisque;
            this.tabControlSettings.TabHeight = 20;
            this.tabControlSettings.TabIndex = 0;
            // The order of this array fixes the page indexes; the scanner page is last and starts
            // hidden.
            this.tabControlSettings.Tabs.AddRange(new TCtrl.TabPage[] {
            this.tabPageScanParameters,
            this.tabPageProject,
            this.tabPageGeneral,
            this.tabPageInstallation,
            this.tabPageScanner});
            this.tabControlSettings.TabsBackColor = System.Drawing.Color.LightGray;
            this.tabControlSettings.TabsLayout = TCtrl.TabsLayout.Left;
            this.tabControlSettings.Text = "Achsen";
            // 
            // tpMatching
            // 
            this.tabPageScanParameters.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabPageScanParameters.BackColor = System.Drawing.Color.LightGray;
            // The hidden trigger label sits on the first page, so the scanner page can be revealed
            // only from there.
            this.tabPageScanParameters.Controls.Add(this.labelShowSecretConfigurations);
            this.tabPageScanParameters.Controls.Add(this.groupBoxPlasterAppearance);
            this.tabPageScanParameters.Controls.Add(this.groupBoxQuality);
            this.tabPageScanParameters.Controls.Add(this.groupBoxResolution);
            this.tabPageScanParameters.Controls.Add(this.groupBoxTextureMode);
            this.tabPageScanParameters.Location = new System.Drawing.Point(0, 0);
            this.tabPageScanParameters.Name = "tpMatching";
            this.tabPageScanParameters.Size = new System.Drawing.Size(781, 513);
            this.tabPageScanParameters.TabIndex = 0;
            this.tabPageScanParameters.Text = "Matching";
            // 
            // checkboxPencilScanMode
            // 
            this.checkboxPencilScanMode.AutoSize = true;
            this.checkboxPencilScanMode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkboxPencilScanMode.Size = new System.Drawing.Size(96, 17);
            this.checkboxPencilScanMode.TabIndex = 11;
            // Designer caption only; UseExeptText replaces it with the localized text, as it does
            // for most captions set in this method.
            this.checkboxPencilScanMode.Text = "Pencil scan mode";
            // 
            // groupBoxQuality
            // 
            this.groupBoxQuality.Location = new System.Drawing.Point(16, 122);
            this.groupBoxQuality.Name = "Properties";
            this.groupBoxQuality.Size = new System.Drawing.Size(345, 280);
            this.groupBoxQuality.TabIndex = 8;
            this.groupBoxQuality.TabStop = false;
            this.groupBoxQuality.Text = "Quality";
            this.groupBoxQuality.Controls.Add(this.tablePanelQuality);
            // 
            // tablePanelQuality
            // 
            this.tablePanelQuality.Size = new System.Drawing.Size(325, 260);
            this.tablePanelQuality.Location = new System.Drawing.Point(16, 16);
            this.tablePanelQuality.Padding = new Padding(0, 5, 3, 3);
            // Rows 0 to 7 pair each quality label with its spinner. The table places its children
            // by cell, so the Location values set on those controls further down do not decide
            // where they appear.
            this.tablePanelQuality.Controls.Add(this.labelThinningSitu, 0, 0);
            this.tablePanelQuality.Controls.Add(this.domainUpDownThinningSitu, 1, 0);
            this.tablePanelQuality.Controls.Add(this.labelThinningImpression, 0, 1);
            this.tablePanelQuality.Controls.Add(this.domainUpDownThinningImpression, 1, 1);
            this.tablePanelQuality.Controls.Add(this.labelThinningGingiva, 0, 2);
            this.tablePanelQuality.Controls.Add(this.domainUpDownThinningGingiva, 1, 2);
            this.tablePanelQuality.Controls.Add(this.labelThinningMarker, 0, 3);
            this.tablePanelQuality.Controls.Add(this.domainUpDownThinningMarker, 1, 3);
            this.tablePanelQuality.Controls.Add(this.labelThinningStandard, 0, 4);
            this.tablePanelQuality.Controls.Add(this.domainUpDownThinningStandard, 1, 4);
            this.tablePanelQuality.Controls.Add(this.labelThinningOpposingJaw, 0, 5);
            this.tablePanelQuality.Controls.Add(this.domainUpDownThinningOpposingJaw, 1, 5);
            this.tablePanelQuality.Controls.Add(this.labelThinningWaxUp, 0, 6);
            this.tablePanelQuality.Controls.Add(this.domainUpDownThinningWaxUp, 1, 6);
            this.tablePanelQuality.Controls.Add(this.labelThinningBite, 0, 7);
            this.tablePanelQuality.Controls.Add(this.domainUpDownThinningBite, 1, 7);
            // Row 8 holds the fill-holes checkbox, which therefore stays visible when
            // LayoutScanParameterItems hides all quality rows.
            this.tablePanelQuality.Controls.Add(this.checkBoxFillGreatHoles, 0, 8);
            // 
            // groupBoxResolution
            // 
            this.groupBoxResolution.Controls.Add(this.checkBoxHDScan);
            this.groupBoxResolution.Name = "groupBoxResolution";
            this.groupBoxResolution.Size = new System.Drawing.Size(345, 72);
            this.groupBoxResolution.TabIndex = 9;
            this.groupBoxResolution.TabStop = false;
            this.groupBoxResolution.Text = "Resolution";
            // 
            // groupBoxTextureMode
            // 
            this.groupBoxTextureMode.Name = "groupBoxTextureMode";
            this.groupBoxTextureMode.Location = new System.Drawing.Point(377, 16);
            this.groupBoxTextureMode.Size = new System.Drawing.Size(386, 90);
            this.groupBoxTextureMode.TabIndex = 9;
            this.groupBoxTextureMode.TabStop = false;
            this.groupBoxTextureMode.Text = "TextureMode";
            this.groupBoxTextureMode.Controls.Add(this.flowPanelTextureMode);
            // 
            // flowPanelTextureMode
            // 
            this.flowPanelTextureMode.Size = new System.Drawing.Size(366, 70);
            this.flowPanelTextureMode.Location = new System.Drawing.Point(10, 15);
            this.flowPanelTextureMode.Padding = new Padding(0, 5, 3, 3);
            this.flowPanelTextureMode.FlowDirection = FlowDirection.TopDown;
            this.flowPanelTextureMode.WrapContents = false;
            // Top-down and without wrapping: the texture combo panel comes first, the pencil-mode
            // checkbox below it.
            this.flowPanelTextureMode.Controls.Add(this.panelTextureScan);
            this.flowPanelTextureMode.Controls.Add(this.checkboxPencilScanMode);
            // 
            // labelThinningSitu
            // 
            this.labelThinningSitu.AutoSize = true;
            this.labelThinningSitu.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelThinningSitu.Location = new System.Drawing.Point(73, 226);
            this.labelThinningSitu.Name = "labelThinningSitu";
            this.labelThinningSitu.Size = new System.Drawing.Size(25, 13);
            this.labelThinningSitu.TabIndex = 19;
            this.labelThinningSitu.Text = @"Situ";
            // 
            // domainUpDownThinningSitu
            // 
            this.domainUpDownThinningSitu.Location = new System.Drawing.Point(223, 224);
            this.domainUpDownThinningSitu.Name = "domainUpDownThinningSitu";
            this.domainUpDownThinningSitu.ReadOnly = true;
            this.domainUpDownThinningSitu.Size = new System.Drawing.Size(100, 20);
            this.domainUpDownThinningSitu.TabIndex = 18;
            // 
            // labelThinningGingiva
            // 
            this.labelThinningGingiva.AutoSize = true;
            this.labelThinningGingiva.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelThinningGingiva.Location = new System.Drawing.Point(73, 202);
            this.labelThinningGingiva.Name = "labelThinningGingiva";
            this.labelThinningGingiva.Size = new System.Drawing.Size(42, 13);
            this.labelThinningGingiva.TabIndex = 17;
            this.labelThinningGingiva.Text = @"Gingiva";
            // 
            // domainUpDownThinningGingiva
            // 
            this.domainUpDownThinningGingiva.Location = new System.Drawing.Point(223, 200);
            this.domainUpDownThinningGingiva.Name = "domainUpDownThinningGingiva";
            this.domainUpDownThinningGingiva.ReadOnly = true;
            this.domainUpDownThinningGingiva.Size = new System.Drawing.Size(100, 20);
            this.domainUpDownThinningGingiva.TabIndex = 16;
            // 
            // labelThinningImpression
            // 
            this.labelThinningImpression.AutoSize = true;
            this.labelThinningImpression.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelThinningImpression.Location = new System.Drawing.Point(73, 250);
            this.labelThinningImpression.Name = "labelThinningImpression";
            this.labelThinningImpression.Size = new System.Drawing.Size(25, 13);
            this.labelThinningImpression.Text = @"Impression";
            // 
            // domainUpDownThinningImpression
            // 
            this.domainUpDownThinningImpression.Location = new System.Drawing.Point(223, 248);
            this.domainUpDownThinningImpression.Name = "domainUpDownThinningImpression";
            this.domainUpDownThinningImpression.ReadOnly = true;
            this.domainUpDownThinningImpression.Size = new System.Drawing.Size(100, 20);
            // 
            // labelThinningMarker
            // 
            this.labelThinningMarker.AutoSize = true;
            this.labelThinningMarker.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelThinningMarker.Location = new System.Drawing.Point(73, 178);
            this.labelThinningMarker.Name = "labelThinningMarker";
            this.labelThinningMarker.Size = new System.Drawing.Size(40, 13);
            this.labelThinningMarker.TabIndex = 15;
            this.labelThinningMarker.Text = @"Marker";
            // 
            // domainUpDownThinningMarker
            // 
            this.domainUpDownThinningMarker.Location = new System.Drawing.Point(223, 176);
            this.domainUpDownThinningMarker.Name = "domainUpDownThinningMarker";
            this.domainUpDownThinningMarker.ReadOnly = true;
            this.domainUpDownThinningMarker.Size = new System.Drawing.Size(100, 20);
            this.domainUpDownThinningMarker.TabIndex = 14;
            // 
            // labelThinningStandard
            // 
            this.labelThinningStandard.AutoSize = true;
            this.labelThinningStandard.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelThinningStandard.Location = new System.Drawing.Point(73, 82);
            this.labelThinningStandard.Name = "labelAusduennung";
            this.labelThinningStandard.Size = new System.Drawing.Size(51, 13);
            this.labelThinningStandard.TabIndex = 12;
            this.labelThinningStandard.Text = @"Standard";
            // 
            // domainUpDownThinningStandard
            // 
            this.domainUpDownThinningStandard.Location = new System.Drawing.Point(223, 80);
            this.domainUpDownThinningStandard.Name = "domainUpDownThinningStandard";
            this.domainUpDownThinningStandard.ReadOnly = true;
            this.domainUpDownThinningStandard.Size = new System.Drawing.Size(100, 20);
            this.domainUpDownThinningStandard.TabIndex = 8;
            // 
            // domainUpDownThinningOpposingJaw
            // 
            this.domainUpDownThinningOpposingJaw.Location = new System.Drawing.Point(223, 104);
            this.domainUpDownThinningOpposingJaw.Name = "domainUpDownThinningOpposingJaw";
            this.domainUpDownThinningOpposingJaw.ReadOnly = true;
            this.domainUpDownThinningOpposingJaw.Size = new System.Drawing.Size(100, 20);
            this.domainUpDownThinningOpposingJaw.TabIndex = 8;
            // 
            // domainUpDownThinningWaxUp
            // 
            this.domainUpDownThinningWaxUp.Location = new System.Drawing.Point(223, 128);
            this.domainUpDownThinningWaxUp.Name = "domainUpDownThinningWaxUp";
            this.domainUpDownThinningWaxUp.ReadOnly = true;
            this.domainUpDownThinningWaxUp.Size = new System.Drawing.Size(100, 20);
            this.domainUpDownThinningWaxUp.TabIndex = 8;
            // 
            // labelThinningOpposingJaw
            // 
            this.labelThinningOpposingJaw.AutoSize = true;
            this.labelThinningOpposingJaw.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelThinningOpposingJaw.Location = new System.Drawing.Point(73, 106);
            this.labelThinningOpposingJaw.Name = "labelThinningOpposingJaw";
            this.labelThinningOpposingJaw.Size = new System.Drawing.Size(81, 13);
            this.labelThinningOpposingJaw.TabIndex = 12;
            this.labelThinningOpposingJaw.Text = @"Antagonist Jaw";
            // 
            // labelThinningWaxUp
            // 
            this.labelThinningWaxUp.AutoSize = true;
            this.labelThinningWaxUp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelThinningWaxUp.Location = new System.Drawing.Point(73, 130);
            this.labelThinningWaxUp.Name = "labelThinningWaxUp";
            this.labelThinningWaxUp.Size = new System.Drawing.Size(42, 13);
            this.labelThinningWaxUp.TabIndex = 12;
            this.labelThinningWaxUp.Text = @"WaxUp";
            // 
            // labelThinningBite
            // 
            this.labelThinningBite.AutoSize = true;
            this.labelThinningBite.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelThinningBite.Location = new System.Drawing.Point(73, 154);
            this.labelThinningBite.Name = "labelThinningBite";
            this.labelThinningBite.Size = new System.Drawing.Size(25, 13);
            this.labelThinningBite.TabIndex = 12;
            this.labelThinningBite.Text = @"Bite";
            // 
            // domainUpDownThinningBite
            // 
            this.domainUpDownThinningBite.Location = new System.Drawing.Point(223, 152);
            this.domainUpDownThinningBite.Name = "domainUpDownThinningBite";
            this.domainUpDownThinningBite.ReadOnly = true;
            this.domainUpDownThinningBite.Size = new System.Drawing.Size(100, 20);
            this.domainUpDownThinningBite.TabIndex = 8;
            // 
            // labelCylinderBottomUnit
            // 
            this.labelCylinderBottomUnit.Anchor = AnchorStyles.Left;
            this.labelCylinderBottomUnit.AutoSize = true;
            this.labelCylinderBottomUnit.Location = new System.Drawing.Point(282, 104);
            this.labelCylinderBottomUnit.Name = "labelCylBottomUnit";
            this.labelCylinderBottomUnit.Size = new System.Drawing.Size(23, 13);
            this.labelCylinderBottomUnit.TabIndex = 9;
            this.labelCylinderBottomUnit.Text = @"mm";
            // 
            // labelCylinderTopUnit
            // 
            this.labelCylinderTopUnit.Anchor = AnchorStyles.Left;
            this.labelCylinderTopUnit.AutoSize = true;
            this.labelCylinderTopUnit.Location = new System.Drawing.Point(282, 72);
            this.labelCylinderTopUnit.Name = "labelCylTopUnit";
            this.labelCylinderTopUnit.Size = new System.Drawing.Size(23, 13);
            this.labelCylinderTopUnit.TabIndex = 9;
            this.labelCylinderTopUnit.Text = @"mm";
            // 
            // cbCuttingFilter
            // 
            this.checkBoxCuttingFilter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxCuttingFilter.Location = new System.Drawing.Point(41, 32);
            this.checkBoxCuttingFilter.Name = "cbCuttingFilter";
            this.checkBoxCuttingFilter.Size = new System.Drawing.Size(264, 24);
            this.checkBoxCuttingFilter.TabIndex = 8;
            this.checkBoxCuttingFilter.Text = "Cutting Filter";
            this.checkBoxCuttingFilter.CheckedChanged += this.cbCuttingFilter_CheckedChanged;
            // 
            // numericUpDownCylinderBottom
            // 
            this.numericUpDownCylinderBottom.Location = new System.Drawing.Point(223, 102);
            this.numericUpDownCylinderBottom.Name = "nsBottom";
            this.numericUpDownCylinderBottom.Size = new System.Drawing.Size(40, 20);
            this.numericUpDownCylinderBottom.TabIndex = 7;
            this.numericUpDownCylinderBottom.TextAlign = HorizontalAlignment.Right;
            // The defaults 3 and 35 satisfy the 5 mm minimum gap. Both values are assigned before
            // their ValueChanged handlers are attached, so the gap check does not run here.
            this.numericUpDownCylinderBottom.Value = new decimal(new int[] { 3, 0, 0, 0 });
            this.numericUpDownCylinderBottom.ValueChanged += this.nsBottom_ValueChanged;
            // 
            // numericUpDownCylinderTop
            // 
            this.numericUpDownCylinderTop.Location = new System.Drawing.Point(223, 70);
            this.numericUpDownCylinderTop.Name = "nsTop";
            this.numericUpDownCylinderTop.Size = new System.Drawing.Size(40, 20);
            this.numericUpDownCylinderTop.TabIndex = 5;
            this.numericUpDownCylinderTop.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownCylinderTop.Value = new decimal(new int[] { 35, 0, 0, 0 });
            this.numericUpDownCylinderTop.ValueChanged += this.nsTop_ValueChanged;
            // 
            // labelCylinderBottom
            // 
            this.labelCylinderBottom.Anchor = AnchorStyles.Left;
            this.labelCylinderBottom.AutoSize = true;
            this.labelCylinderBottom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelCylinderBottom.Location = new System.Drawing.Point(73, 104);
            this.labelCylinderBottom.Name = "CylBottom";
            this.labelCylinderBottom.Size = new System.Drawing.Size(45, 13);
            this.labelCylinderBottom.TabIndex = 0;
            this.labelCylinderBottom.Text = @"Bottom:";
            // 
            // labelCylinderTop
            // 
            this.labelCylinderTop.Anchor = AnchorStyles.Left;
            this.labelCylinderTop.AutoSize = true;
            this.labelCylinderTop.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelCylinderTop.Location = new System.Drawing.Point(73, 72);
            this.labelCylinderTop.Name = "CylTop";
            this.labelCylinderTop.Size = new System.Drawing.Size(29, 13);
            this.labelCylinderTop.TabIndex = 1;
            this.labelCylinderTop.Text = @"Top:";
            //
            // tpPreferences
            //
            this.tabPageProject.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            // The project page holds two groups: workflow options at the top and cutting-filter
            // options below, positioned by LayoutWorkflowSettingsItems.
            this.tabPageProject.Controls.Add(this.groupBoxWorkflow);
            this.tabPageProject.Controls.Add(this.groupBoxCuttingFilter);
            this.tabPageProject.BackColor = System.Drawing.Color.LightGray;
            this.tabPageProject.Location = new System.Drawing.Point(0, 0);
            this.tabPageProject.Name = "Project";
            this.tabPageProject.Size = new System.Drawing.Size(781, 590);
            this.tabPageProject.TabIndex = 1;
            this.tabPageProject.Text = "Project";
            // 
            // groupBoxWorkflow
            // 
            this.groupBoxWorkflow.Location = new System.Drawing.Point(16, 16);
            this.groupBoxWorkflow.TabStop = false;
            this.groupBoxWorkflow.Controls.Add(this.flowPanelWorkflowSettings);
            // 
            // flowPanelWorkflowSettings
            // 
            this.flowPanelWorkflowSettings.Location = new System.Drawing.Point(10, 15);
            this.flowPanelWorkflowSettings.Padding = new Padding(0, 5, 3, 3);
            this.flowPanelWorkflowSettings.FlowDirection = FlowDirection.TopDown;
            this.flowPanelWorkflowSettings.WrapContents = false;
            this.flowPanelWorkflowSettings.Controls.Add(this.panelDefaultPresentationMode);
            this.flowPanelWorkflowSettings.Controls.Add(this.panelDefaultProjectMode);
            this.flowPanelWorkflowSettings.Controls.Add(this.checkBoxAutoMatching);
            this.flowPanelWorkflowSettings.Controls.Add(this.checkBoxMatchLayersAtOnce);
            this.flowPanelWorkflowSettings.Controls.Add(this.checkBoxUseBackgroundMatching);
            this.flowPanelWorkflowSettings.Controls.Add(this.checkBoxAlwaysEnterRescanModeAfterToothPresentation);
            // The vestibular-mesh checkbox is added only when the ActivityRegKey flag is set.
            // Otherwise it has no parent, setting it visible later has no effect, and
            // UpdateRegistry still stores its loaded checked state.
            if (ActivityRegKey.bCreateRegisteredVestibularMeshAvailable)
                this.flowPanelWorkflowSettings.Controls.Add(this.checkBoxCreateRegisteredVestibularMesh);
            this.flowPanelWorkflowSettings.Controls.Add(this.checkBoxScanWaxupFirst);
            this.flowPanelWorkflowSettings.Controls.Add(this.checkBoxScanMushbiteFirst);
            this.flowPanelWorkflowSettings.Controls.Add(this.checkBoxScanAestheticPlateFirst);
            this.flowPanelWorkflowSettings.Controls.Add(this.panelDefaultPlasterModelScanMode);
            this.flowPanelWorkflowSettings.Controls.Add(this.panelFullImpressionDefaultScanMode);

            // 
            // groupBoxCuttingFilter
            // 
            this.groupBoxCuttingFilter.Size = new System.Drawing.Size(390, 180);
            this.groupBoxCuttingFilter.TabStop = false;
            this.groupBoxCuttingFilter.Controls.Add(this.tablePanelCuttingFilter);
            // 
            // tablePanelCuttingFilter
            // 
            this.tablePanelCuttingFilter.Size = new System.Drawing.Size(370, 160);
            this.tablePanelCuttingFilter.Location = new System.Drawing.Point(10, 15);
            this.tablePanelCuttingFilter.Padding = new Padding(0, 5, 3, 3);
            this.tablePanelCuttingFilter.Controls.Add(this.checkBoxCuttingFilter, 0, 0);
            this.tablePanelCuttingFilter.Controls.Add(this.labelCylinderTop, 0, 1);
            this.tablePanelCuttingFilter.Controls.Add(this.numericUpDownCylinderTop, 1, 1);
            this.tablePanelCuttingFilter.Controls.Add(this.labelCylinderTopUnit, 2, 1);
            this.tablePanelCuttingFilter.Controls.Add(this.labelCylinderBottom, 0, 2);
            this.tablePanelCuttingFilter.Controls.Add(this.numericUpDownCylinderBottom, 1, 2);
            this.tablePanelCuttingFilter.Controls.Add(this.labelCylinderBottomUnit, 2, 2);
            this.tablePanelCuttingFilter.Controls.Add(this.checkBoxEnableClipPlane, 0, 3);
            this.tablePanelCuttingFilter.Controls.Add(this.checkBoxCutOutMultiDieHolderAutomatically, 0, 4);

            // 
            // tpProperties
            // 
            this.tabPageGeneral.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabPageGeneral.BackColor = System.Drawing.Color.LightGray;
            this.tabPageGeneral.Controls.Add(this.groupBox3DViewer);
            this.tabPageGeneral.Controls.Add(this.groupBox2DViewer);
            this.tabPageGeneral.Controls.Add(this.groupBoxGeneralSettings);
            this.tabPageGeneral.Location = new System.Drawing.Point(0, 0);
            this.tabPageGeneral.Name = "ScannProperties";
            this.tabPageGeneral.Size = new System.Drawing.Size(781, 590);
            this.tabPageGeneral.TabIndex = 1;
            this.tabPageGeneral.Text = "General";
            // 
            // groupBox3DViewer
            // 
            this.groupBox3DViewer.Location = new System.Drawing.Point(16, 116);
            this.groupBox3DViewer.Name = "gb3DViewer";
            this.groupBox3DViewer.Size = new System.Drawing.Size(280, 441);
            this.groupBox3DViewer.TabIndex = 8;
            this.groupBox3DViewer.TabStop = false;
            this.groupBox3DViewer.Text = "3D Viewer";
            this.groupBox3DViewer.Controls.Add(this.tablePanel3DViewer);
            this.groupBox3DViewer.Controls.Add(this.labelExtraSmoothShading);
            this.groupBox3DViewer.Controls.Add(this.labelExtraSmoothShadingValue);
            this.groupBox3DViewer.Controls.Add(this.trackBarExtraSmoothShading);
            this.groupBox3DViewer.Controls.Add(this.labelReflectionBrightness);
            this.groupBox3DViewer.Controls.Add(this.labelReflectionBrightnessValue);
            this.groupBox3DViewer.Controls.Add(this.trackBarReflectionBrightness);
            this.groupBox3DViewer.Controls.Add(this.labelReflectionShining);
            this.groupBox3DViewer.Controls.Add(this.labelReflectionShiningValue);
            this.groupBox3DViewer.Controls.Add(this.trackBarReflectionShining);
            this.groupBox3DViewer.Controls.Add(this.label3DTransparency);
            this.groupBox3DViewer.Controls.Add(this.numericUpDown3DTransparency);
            this.groupBox3DViewer.Controls.Add(this.checkBoxToggleMouseButtons);
            this.groupBox3DViewer.Controls.Add(this.checkBoxMoveReduced);
            this.groupBox3DViewer.Controls.Add(this.checkBoxHighQuality);
            this.groupBox3DViewer.Controls.Add(this.checkBoxUseShadowRenderingInRescanMode);
            // The toolbar checkbox is placed in the 3D viewer group only when the isResellerAG
            // flag is set; Layout3dViewerItems positions it either way.
            if (Settings.isResellerAG)
                this.groupBox3DViewer.Controls.Add(this.checkBoxAutoHideToolbar);
            // 
            // tablePanel3DViewer
            // 
            this.tablePanel3DViewer.AutoSize = true;
            this.tablePanel3DViewer.Location = new System.Drawing.Point(12, 16);
            this.tablePanel3DViewer.Padding = new Padding(0, 5, 3, 3);
            this.tablePanel3DViewer.Controls.Add(this.buttonObjectColor, 0, 0);
            this.tablePanel3DViewer.Controls.Add(this.labelObjectColor, 1, 0);
            // The presentation-colour row is added only with this ActivityRegKey flag. Its colour
            // is still saved from the button's BackColor, which the Load handler set from
            // Settings, so an unshown button writes back the stored colour unchanged.
            if (ActivityRegKey.bMultiDieHolderUsesRandomColors)
            {
                this.tablePanel3DViewer.Controls.Add(this.buttonObjectColorPresentation, 0, 1);
                this.tablePanel3DViewer.Controls.Add(this.labelObjectColorPresentation, 1, 1);
            }
            // Rows 2 and 3 are used even when row 1 is left out; the table keeps the cell
            // positions given here.
            this.tablePanel3DViewer.Controls.Add(this.buttonObjectColorRescan, 0, 2);
            this.tablePanel3DViewer.Controls.Add(this.labelObjectColorRescan, 1, 2);
            this.tablePanel3DViewer.Controls.Add(this.buttonRescanShadowColor, 0, 3);
            this.tablePanel3DViewer.Controls.Add(this.labelRescanShadowColor, 1, 3);

            // 
            // btnColor
            // 
            this.buttonObjectColor.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.buttonObjectColor.BackColor = System.Drawing.Color.White;
            this.buttonObjectColor.Name = "buttonObjectColor";
            this.buttonObjectColor.Size = new System.Drawing.Size(23, 23);
            this.buttonObjectColor.TabIndex = 4;
            this.buttonObjectColor.UseVisualStyleBackColor = false;
            // All four colour buttons share ButtonClick, which works on the sender, so each button
            // keeps its own colour.
            this.buttonObjectColor.Click += this.ButtonClick;
            // 
            // labelColor
            // 
            this.labelObjectColor.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.labelObjectColor.ImageAlign = ContentAlignment.MiddleLeft;
            this.labelObjectColor.Name = "labelObjectColor";
            this.labelObjectColor.Size = new System.Drawing.Size(195, 23);
            this.labelObjectColor.TabIndex = 5;
            this.labelObjectColor.Text = @"Object color";
            this.labelObjectColor.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnColorPresentation
            // 
            this.buttonObjectColorPresentation.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.buttonObjectColorPresentation.BackColor = System.Drawing.Color.White;
            this.buttonObjectColorPresentation.Name = "buttonObjectColorPresentation";
            this.buttonObjectColorPresentation.Size = new System.Drawing.Size(23, 23);
            this.buttonObjectColorPresentation.TabIndex = 4;
            this.buttonObjectColorPresentation.UseVisualStyleBackColor = false;
            this.buttonObjectColorPresentation.Click += this.ButtonClick;
            // 
            // labelColorPresentation
            // 
            this.labelObjectColorPresentation.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.labelObjectColorPresentation.ImageAlign = ContentAlignment.MiddleLeft;
            this.labelObjectColorPresentation.Name = "labelObjectColorPresentation";
            this.labelObjectColorPresentation.Size = new System.Drawing.Size(195, 23);
            this.labelObjectColorPresentation.TabIndex = 5;
            this.labelObjectColorPresentation.Text = @"Object color";
            this.labelObjectColorPresentation.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnColorrescan
            // 
            this.buttonObjectColorRescan.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.buttonObjectColorRescan.BackColor = System.Drawing.Color.Gray;
            this.buttonObjectColorRescan.Name = "buttonObjectColorRescan";
            this.buttonObjectColorRescan.Size = new System.Drawing.Size(23, 23);
            this.buttonObjectColorRescan.TabIndex = 4;
            this.buttonObjectColorRescan.UseVisualStyleBackColor = false;
            this.buttonObjectColorRescan.Click += this.ButtonClick;
            // 
            // labelColorrescan
            // 
            this.labelObjectColorRescan.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.labelObjectColorRescan.ImageAlign = ContentAlignment.MiddleLeft;
            this.labelObjectColorRescan.Name = "labelObjectColorRescan";
            this.labelObjectColorRescan.Size = new System.Drawing.Size(195, 23);
            this.labelObjectColorRescan.TabIndex = 5;
            this.labelObjectColorRescan.Text = @"Rescanned object color";
            this.labelObjectColorRescan.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnColorShadow.Rescan Text
            // 
            this.buttonRescanShadowColor.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.buttonRescanShadowColor.BackColor = System.Drawing.Color.Gray;
            this.buttonRescanShadowColor.Name = "buttonRescanShadowColor";
            this.buttonRescanShadowColor.Size = new System.Drawing.Size(23, 23);
            this.buttonRescanShadowColor.TabIndex = 4;
            this.buttonRescanShadowColor.UseVisualStyleBackColor = false;
            this.buttonRescanShadowColor.Click += this.ButtonClick;
            // 
            // labelColorShadow.Rescan Text
            // 
            this.labelRescanShadowColor.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.labelRescanShadowColor.ImageAlign = ContentAlignment.MiddleLeft;
            this.labelRescanShadowColor.Name = "labelRescanShadowColor";
            this.labelRescanShadowColor.Size = new System.Drawing.Size(195, 23);
            this.labelRescanShadowColor.TabIndex = 5;
            this.labelRescanShadowColor.Text = @"Shadow color";
            this.labelRescanShadowColor.TextAlign = ContentAlignment.MiddleLeft;
            //
            // labelExtraSmoothShading
            //
            this.labelExtraSmoothShading.Name = "labelExtraSmoothShading";
            this.labelExtraSmoothShading.Size = new System.Drawing.Size(140, 23);
            this.labelExtraSmoothShading.TabIndex = 7;
            this.labelExtraSmoothShading.Text = @"Smooth shading";
            //
            // labelValueExtraSmoothShading
            //
            this.labelExtraSmoothShadingValue.Name = "labelValueExtraSmoothShading";
            this.labelExtraSmoothShadingValue.RightToLeft = RightToLeft.No;
            this.labelExtraSmoothShadingValue.Size = new System.Drawing.Size(24, 12);
            this.labelExtraSmoothShadingValue.TabIndex = 13;
            this.labelExtraSmoothShadingValue.Text = @"100";
            this.labelExtraSmoothShadingValue.TextAlign = ContentAlignment.MiddleRight;
            //
            // trackBarExtraSmoothShading
            //
            this.trackBarExtraSmoothShading.AutoSize = false;
            // Maximum is left at the TrackBar default of 10, and ValueChanged shows ten times the
            // position, so the value label reads 0 to 100 in steps of 10.
            this.trackBarExtraSmoothShading.LargeChange = 1;
            this.trackBarExtraSmoothShading.Name = "trackBarExtraSmoothShading";
            this.trackBarExtraSmoothShading.Size = new System.Drawing.Size(250, 20);
            this.trackBarExtraSmoothShading.TabIndex = 6;
            this.trackBarExtraSmoothShading.TickFrequency = 10;
            this.trackBarExtraSmoothShading.TickStyle = TickStyle.None;
            // All three track bars share one handler that refreshes all three value labels at
            // once.
            this.trackBarExtraSmoothShading.ValueChanged += this.ValueChanged;
            //
            // labelReflectionBrightness
            //
            this.labelReflectionBrightness.Name = "labelReflectionBrightness";
            this.labelReflectionBrightness.Size = new System.Drawing.Size(140, 23);
            this.labelReflectionBrightness.TabIndex = 9;
            this.labelReflectionBrightness.Text = @"Reflection brightness";
            //
            // labelValueReflectionBrightness
            //
            this.labelReflectionBrightnessValue.Name = "labelValueReflectionBrightness";
            this.labelReflectionBrightnessValue.RightToLeft = RightToLeft.No;
            this.labelReflectionBrightnessValue.Size = new System.Drawing.Size(24, 12);
            this.labelReflectionBrightnessValue.TabIndex = 13;
            this.labelReflectionBrightnessValue.Text = @"100";
            this.labelReflectionBrightnessValue.TextAlign = ContentAlignment.MiddleRight;
            //
            // trackBarReflectionBrightness
            //
            this.trackBarReflectionBrightness.AutoSize = false;
            // Range 0 to 100 matches the division by 100 in UpdateRegistry and the multiplication
            // in the Load handler.
            this.trackBarReflectionBrightness.Maximum = 100;
            this.trackBarReflectionBrightness.Name = "trackBarReflectionBrightness";
            this.trackBarReflectionBrightness.Size = new System.Drawing.Size(250, 20);
            this.trackBarReflectionBrightness.TabIndex = 8;
            this.trackBarReflectionBrightness.TickStyle = TickStyle.None;
            this.trackBarReflectionBrightness.ValueChanged += this.ValueChanged;
            //
            // labelReflectionShining
            //
            this.labelReflectionShining.Name = "labelReflectionShining";
            this.labelReflectionShining.Size = new System.Drawing.Size(140, 23);
            this.labelReflectionShining.TabIndex = 11;
            this.labelReflectionShining.Text = @"Reflectivity";
            //
            // labelValueReflectionShining
            //
            this.labelReflectionShiningValue.Name = "labelValueReflectionShining";
            this.labelReflectionShiningValue.RightToLeft = RightToLeft.No;
            this.labelReflectionShiningValue.Size = new System.Drawing.Size(24, 12);
            this.labelReflectionShiningValue.TabIndex = 13;
            this.labelReflectionShiningValue.Text = @"100";
            this.labelReflectionShiningValue.TextAlign = ContentAlignment.MiddleRight;
            //
            // trackBarReflectionShining
            //
            this.trackBarReflectionShining.AutoSize = false;
            this.trackBarReflectionShining.Maximum = 100;
            this.trackBarReflectionShining.Name = "trackBarReflectionShining";
            this.trackBarReflectionShining.Size = new System.Drawing.Size(250, 20);
            this.trackBarReflectionShining.TabIndex = 10;
            this.trackBarReflectionShining.TickStyle = TickStyle.None;
            this.trackBarReflectionShining.ValueChanged += this.ValueChanged;
            // 
            // labelTransparenz
            //
            this.label3DTransparency.Name = "labelViewer3DObjectTransparency";
            this.label3DTransparency.Size = new System.Drawing.Size(112, 23);
            this.label3DTransparency.TabIndex = 15;
            this.label3DTransparency.Text = @"Transparency";
            //
            // numericUpDownTransparent
            //
            this.numericUpDown3DTransparency.DecimalPlaces = 1;
            this.numericUpDown3DTransparency.Maximum = 1;
            this.numericUpDown3DTransparency.Minimum = ((decimal)(0.1));
            this.numericUpDown3DTransparency.Increment = ((decimal)(0.1));
            this.numericUpDown3DTransparency.Name = "numericUpDownViewer3DObjectTransparency";
            this.numericUpDown3DTransparency.Size = new System.Drawing.Size(48, 20);
            this.numericUpDown3DTransparency.TabIndex = 14;
            this.numericUpDown3DTransparency.TextAlign = HorizontalAlignment.Right;
            this.numericUpDown3DTransparency.Value = ((decimal)(1));
            //
            // checkboxToggleMouseButtons
            //
            this.checkBoxToggleMouseButtons.Name = "checkBoxToggleMouseButtons";
            this.checkBoxToggleMouseButtons.Size = new System.Drawing.Size(209, 24);
            this.checkBoxToggleMouseButtons.TabIndex = 12;
            this.checkBoxToggleMouseButtons.Text = @"Toggle mouse buttons";
            //
            // checkbBoxMoveReduced
            //
            this.checkBoxMoveReduced.Name = "checkBoxMoveReduced";
            this.checkBoxMoveReduced.Size = new System.Drawing.Size(209, 24);
            this.checkBoxMoveReduced.TabIndex = 13;
            this.checkBoxMoveReduced.Text = @"Move objects in reduced quality";
            //
            // checkBoxHighQuality
            //
            this.checkBoxHighQuality.Name = "checkBoxHighQuality";
            this.checkBoxHighQuality.Size = new System.Drawing.Size(209, 24);
            this.checkBoxHighQuality.TabIndex = 14;
            this.checkBoxHighQuality.Text = @"Show scans in high resolution";
            // 
            // checkBoxShadow.Rescan Mode
            //
            this.checkBoxUseShadowRenderingInRescanMode.Name = "checkBoxUseShadowRenderingInRescanMode";
            this.checkBoxUseShadowRenderingInRescanMode.Size = new System.Drawing.Size(209, 24);
            this.checkBoxUseShadowRenderingInRescanMode.TabIndex = 14;
            this.checkBoxUseShadowRenderingInRescanMode.Text = @"Use scan shadows in rescan mode";

            // 
            // gb2DViewer
            // 
            this.groupBox2DViewer.Controls.Add(this.comboBox2DBrightness);
            this.groupBox2DViewer.Controls.Add(this.label2DBrightness);
            this.groupBox2DViewer.Controls.Add(this.checkBoxShowToothNumber);
            this.groupBox2DViewer.Location = new System.Drawing.Point(16, 16);
            this.groupBox2DViewer.Name = "gb2DViewer";
            this.groupBox2DViewer.Size = new System.Drawing.Size(280, 84);
            this.groupBox2DViewer.TabIndex = 7;
            this.groupBox2DViewer.TabStop = false;
            this.groupBox2DViewer.Text = @"2D Viewer";
            // 
            // comb_2dBrightness
            // 
            this.comboBox2DBrightness.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox2DBrightness.ItemHeight = 13;
            this.comboBox2DBrightness.Location = new System.Drawing.Point(101, 48);
            this.comboBox2DBrightness.Name = "comb_2dBrightness";
            this.comboBox2DBrightness.Size = new System.Drawing.Size(161, 21);
            this.comboBox2DBrightness.TabIndex = 3;
            // 
            // lbl_2DBrightness
            // 
            this.label2DBrightness.AutoSize = true;
            this.label2DBrightness.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2DBrightness.Location = new System.Drawing.Point(14, 51);
            this.label2DBrightness.Name = "lbl_2DBrightness";
            this.label2DBrightness.Size = new System.Drawing.Size(61, 13);
            this.label2DBrightness.TabIndex = 2;
            this.label2DBrightness.Text = @"Brightness:";
            // 
            // cbNumber
            // 
            this.checkBoxShowToothNumber.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxShowToothNumber.Location = new System.Drawing.Point(17, 22);
            this.checkBoxShowToothNumber.Name = "cbNumber";
            this.checkBoxShowToothNumber.Size = new System.Drawing.Size(193, 24);
            this.checkBoxShowToothNumber.TabIndex = 1;
            this.checkBoxShowToothNumber.Text = @"Show tooth number";

            // 
            // groupBoxGeneralSettings
            // 
            this.groupBoxGeneralSettings.Controls.Add(this.flowPanelGeneralSettings);
            this.groupBoxGeneralSettings.Location = new System.Drawing.Point(312, 16);
            this.groupBoxGeneralSettings.Size = new System.Drawing.Size(452, 541);
            this.groupBoxGeneralSettings.TabIndex = 6;
            this.groupBoxGeneralSettings.TabStop = false;
            // 
            // flowPanelGeneralSettings
            // 
            this.flowPanelGeneralSettings.Size = new System.Drawing.Size(432, 521);
            this.flowPanelGeneralSettings.Location = new System.Drawing.Point(10, 15);
            this.flowPanelGeneralSettings.FlowDirection = FlowDirection.TopDown;
            this.flowPanelGeneralSettings.WrapContents = false;
            this.flowPanelGeneralSettings.Padding = new Padding(0, 5, 3, 3);
            // Only these four checkboxes are added to the general flow panel.
            // LayoutGeneralSettingsItems also sets the tooth-number checkbox visible, but that one
            // lives in the 2D viewer group.
            this.flowPanelGeneralSettings.Controls.Add(this.checkBoxEnableStandby);
            this.flowPanelGeneralSettings.Controls.Add(this.checkBoxAllowCuttingOnPCMData);
            this.flowPanelGeneralSettings.Controls.Add(this.checkBoxShowCrosshairsInLiveView);
            this.flowPanelGeneralSettings.Controls.Add(this.checkBoxMove2ToothPresentPos);
            // 
            initGeneralSettingsCheckBox(checkBoxSaveDebugDataForCurrentSession);
            // Each call gives a checkbox the shared styling. Properties set right after a call,
            // such as TabIndex or ImeMode, are not touched by the helper.
            initGeneralSettingsCheckBox(checkBoxLogLevelTraceAllForCurrentSession);
            initGeneralSettingsCheckBox(checkBoxEnableStandby);
            this.checkBoxEnableStandby.TabIndex = 31;
            initGeneralSettingsCheckBox(checkBoxHighQuality);
            this.checkBoxHighQuality.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxHighQuality.TabIndex = 12;
            initGeneralSettingsCheckBox(checkBoxMoveReduced);
            this.checkBoxMoveReduced.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            initGeneralSettingsCheckBox(checkBoxFillGreatHoles);
            this.checkBoxFillGreatHoles.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxFillGreatHoles.TabIndex = 11;
            initGeneralSettingsCheckBox(checkBoxAllowCuttingOnPCMData);
            this.checkBoxAllowCuttingOnPCMData.TabIndex = 20;
            initGeneralSettingsCheckBox(checkBoxShowCrosshairsInLiveView);
            this.checkBoxShowCrosshairsInLiveView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            // Added to the panel but hidden. LayoutGeneralSettingsItems later hides every control
            // in the panel and does not list this one again.
            this.checkBoxShowCrosshairsInLiveView.Visible = false;
            initGeneralSettingsCheckBox(checkBoxMove2ToothPresentPos);
            this.checkBoxMove2ToothPresentPos.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            initGeneralSettingsCheckBox(checkBoxAutoMatching);
            this.checkBoxAutoMatching.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            initGeneralSettingsCheckBox(checkBoxCreateRegisteredVestibularMesh);
            this.checkBoxCreateRegisteredVestibularMesh.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            initGeneralSettingsCheckBox(checkBoxAlwaysEnterRescanModeAfterToothPresentation);
            initGeneralSettingsCheckBox(checkBoxScanWaxupFirst);
            initGeneralSettingsCheckBox(checkBoxScanMushbiteFirst);
            initGeneralSettingsCheckBox(checkBoxScanAestheticPlateFirst);
            initGeneralSettingsCheckBox(checkBoxMatchLayersAtOnce);
            initGeneralSettingsCheckBox(checkBoxUseBackgroundMatching);
            initGeneralSettingsCheckBox(checkBoxCreateStlFiles);
            initGeneralSettingsCheckBox(checkBoxUseShadowRenderingInRescanMode);
            initGeneralSettingsCheckBox(checkBoxAutoHideToolbar);
            initGeneralSettingsCheckBox(checkBoxIncludeNameInProjectFolder);
            initGeneralSettingsCheckBox(checkBoxEnableClipPlane);
            initGeneralSettingsCheckBox(checkBoxCutOutMultiDieHolderAutomatically);
            initGeneralSettingsCheckBox(checkboxPencilScanMode);
            initGeneralSettingsCheckBox(checkBoxToggleMouseButtons);
            initGeneralSettingsCheckBox(checkBoxCuttingFilter);
            initGeneralSettingsCheckBox(checkBoxShowToothNumber);

            // The panel holds the checkbox at its top left and, at 41 across and 20 down, a flow
            // panel of three label-and-selector pairs.
            this.customTransformPanel.Padding = new Padding(0);
            this.customTransformPanel.Size = new System.Drawing.Size(380, 46);
            this.customTransformPanel.Margin = new Padding(this.customTransformPanel.Margin.Left, 0, this.customTransformPanel.Margin.Right, 3);
            initGeneralSettingsCheckBox(customTransformCb);
            this.customTransformCb.Location = new System.Drawing.Point(0, 0);
            this.customTransformCb.CheckAlign = ContentAlignment.TopLeft;
            this.customTransformCb.CheckedChanged += this.customTransformationCheckedChanged;

            // Selectors are handled in X, Y, Z order, so the loop index i matches the output axis
            // each one controls.
            ComboBox[] cbs = new ComboBox[] { this.customTransformX, this.customTransformY, this.customTransformZ };
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Location = new System.Drawing.Point(41, 20);
            panel.Size = new System.Drawing.Size(400, 24);
            panel.FlowDirection = FlowDirection.LeftToRight;
            panel.WrapContents = false;
            for (int i = 0; i < cbs.Length; i++)
            {
                Label label = new Label();
                panel.Controls.Add(label);
                panel.Controls.Add(cbs[i]);
                cbs[i].DropDownStyle = ComboBoxStyle.DropDownList;
                cbs[i].Items.Add("X");
                cbs[i].Items.Add("-X");
                cbs[i].Items.Add("Y");
                cbs[i].Items.Add("-Y");
                cbs[i].Items.Add("Z");
                cbs[i].Items.Add("-Z");
                // Starts the i-th selector at index 2*i, that is X, Y and Z for i = 0, 1 and 2:
                // the identity mapping.
                cbs[i].SelectedIndex = 2 * i;
                cbs[i].Size = new System.Drawing.Size(35, 20);
                // The name and the label text come from the initial selection. The labels
                // therefore read X=, Y= and Z= and do not follow later changes of the selection.
                cbs[i].Name = "CustomTransformationSelector_" + (string)cbs[i].SelectedItem;
                cbs[i].Margin = new Padding(0, cbs[i].Margin.Top, cbs[i].Margin.Right, cbs[i].Margin.Bottom);
                label.Text = (string)cbs[i].SelectedItem + "=";
                label.Size = new System.Drawing.Size(21, cbs[i].Height);
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.Margin = new Padding(0, cbs[i].Margin.Top, 0, cbs[i].Margin.Bottom);
                label.Padding = new Padding(0);
                // The change handler is attached after the initial selection, so setting 0, 2 and
                // 4 here does not run the conflict resolution.
                cbs[i].SelectedIndexChanged += this.customTransformationChanged;
            }
            this.customTransformPanel.Controls.Add(panel);
            this.customTransformPanel.Controls.Add(this.customTransformCb);

            this.panelDefaultPlasterModelScanMode.Padding = new Padding(0);
            // The width copies groupBoxGeneralSettings, set above to 452. The panel itself is
            // placed in the workflow flow panel.
            this.panelDefaultPlasterModelScanMode.Size = new System.Drawing.Size(groupBoxGeneralSettings.Width, 55);
            initGeneralSettingsCheckBox(this.checkBoxUseDefaultPlasterModelScanmode);
            this.checkBoxUseDefaultPlasterModelScanmode.Location = new System.Drawing.Point(0, 0);
            // Keeps the label and combo enabled state in step with the checkbox; the Load handler
            // sets the same state directly after loading Checked.
            this.checkBoxUseDefaultPlasterModelScanmode.CheckedChanged += this.checkBoxUseDefaultPlasterModelScanmode_CheckedChanged;
            this.labelPlasterModelScanmode.AutoSize = true;
            this.labelPlasterModelScanmode.Location = new System.Drawing.Point(16, 36);
            this.labelPlasterModelScanmode.Size = new System.Drawing.Size(240, 17);
            this.comboBoxPlasterModelScanmode.AutoSize = true;
            this.comboBoxPlasterModelScanmode.Text = "";
            this.comboBoxPlasterModelScanmode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPlasterModelScanmode.ItemHeight = 13;
            this.comboBoxPlasterModelScanmode.Location = new System.Drawing.Point(190, 32);
            this.comboBoxPlasterModelScanmode.Size = new System.Drawing.Size(170, 17);
            this.panelDefaultPlasterModelScanMode.Controls.Add(this.checkBoxUseDefaultPlasterModelScanmode);
            this.panelDefaultPlasterModelScanMode.Controls.Add(this.labelPlasterModelScanmode);
            this.panelDefaultPlasterModelScanMode.Controls.Add(this.comboBoxPlasterModelScanmode);

            this.panelFullImpressionDefaultScanMode.Padding = new Padding(0);
            this.panelFullImpressionDefaultScanMode.Size = new System.Drawing.Size(groupBoxGeneralSettings.Width, 55);
            initGeneralSettingsCheckBox(this.checkBoxUseFullImpressionDefaultScanMode);
            this.checkBoxUseFullImpressionDefaultScanMode.Location = new System.Drawing.Point(0, 0);
            this.checkBoxUseFullImpressionDefaultScanMode.CheckedChanged += this.checkBoxUseFullImpressionDefaultScanMode_CheckedChanged;
            this.labelFullImpressionDefaultScanMode.AutoSize = true;
            this.labelFullImpressionDefaultScanMode.Location = new System.Drawing.Point(16, 36);
            this.labelFullImpressionDefaultScanMode.Size = new System.Drawing.Size(240, 17);
            this.comboBoxFullImpressionDefaultScanMode.AutoSize = true;
            this.comboBoxFullImpressionDefaultScanMode.Text = "";
            this.comboBoxFullImpressionDefaultScanMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFullImpressionDefaultScanMode.ItemHeight = 13;
            this.comboBoxFullImpressionDefaultScanMode.Location = new System.Drawing.Point(190, 32);
            this.comboBoxFullImpressionDefaultScanMode.Size = new System.Drawing.Size(170, 17);
            this.panelFullImpressionDefaultScanMode.Controls.Add(this.checkBoxUseFullImpressionDefaultScanMode);
            this.panelFullImpressionDefaultScanMode.Controls.Add(this.labelFullImpressionDefaultScanMode);
            this.panelFullImpressionDefaultScanMode.Controls.Add(this.comboBoxFullImpressionDefaultScanMode);

            this.panelDefaultPresentationMode.Padding = new Padding(0);
            this.panelDefaultPresentationMode.Size = new System.Drawing.Size(360, 21);
            Label labelDefaultPresentationMode = new Label();
            labelDefaultPresentationMode.Text = s_resources.DefaultPresentationMode;
            labelDefaultPresentationMode.Padding = new Padding(0);
            labelDefaultPresentationMode.Margin = new Padding(0);
            labelDefaultPresentationMode.Size = new System.Drawing.Size(150, 21);
            labelDefaultPresentationMode.TextAlign = ContentAlignment.MiddleLeft;
            this.comboBoxDefaultPresentationMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDefaultPresentationMode.ItemHeight = 13;
            this.comboBoxDefaultPresentationMode.Location = new System.Drawing.Point(190, 0);
            this.comboBoxDefaultPresentationMode.Size = new System.Drawing.Size(170, 17);
            // Fills and selects the presentation-mode list during construction, so
            // DeviceInfo.Current and Settings must already be usable when the dialog is created.
            this.populateDefaultPresentationModes(this.comboBoxDefaultPresentationMode);
            this.panelDefaultPresentationMode.Controls.Add(labelDefaultPresentationMode);
            this.panelDefaultPresentationMode.Controls.Add(this.comboBoxDefaultPresentationMode);

            this.panelDefaultProjectMode.Padding = new Padding(0);
            this.panelDefaultProjectMode.Size = new System.Drawing.Size(360, 21);
            Label labelDefaultProjectMode = new Label();
            labelDefaultProjectMode.Text = s_resources.CV_DefaultProjectMode;
            labelDefaultProjectMode.Padding = new Padding(0);
            labelDefaultProjectMode.Margin = new Padding(0);
            labelDefaultProjectMode.Size = new System.Drawing.Size(150, 21);
            labelDefaultProjectMode.TextAlign = ContentAlignment.MiddleLeft;
            this.comboBoxDefaultProjectMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDefaultProjectMode.ItemHeight = 13;
            this.comboBoxDefaultProjectMode.Location = new System.Drawing.Point(190, 0);
            this.comboBoxDefaultProjectMode.Size = new System.Drawing.Size(170, 17);
            this.panelDefaultProjectMode.Controls.Add(labelDefaultProjectMode);
            this.panelDefaultProjectMode.Controls.Add(this.comboBoxDefaultProjectMode);

            this.panelTextureScan.Padding = new Padding(0);
            this.panelTextureScan.Size = new System.Drawing.Size(360, 21);
            Label LabelTextureScan = new Label();
            LabelTextureScan.Padding = new Padding(0);
            LabelTextureScan.Margin = new Padding(0);
            LabelTextureScan.Size = new System.Drawing.Size(150, 21);
            LabelTextureScan.Name = "labelTextureScan";
            // The texture label's caption comes straight from resources, and its items are added
            // later in UseExeptText.
            LabelTextureScan.Text = s_resources.SelectedTextureScan;
            LabelTextureScan.TextAlign = ContentAlignment.MiddleLeft;
            LabelTextureScan.Visible = true;
            this.comboBoxTextureScan.Name = "cbUseTextureScan";
            this.comboBoxTextureScan.Size = new System.Drawing.Size(170, 17);
            this.comboBoxTextureScan.Text = "Enable texture scan";
            this.comboBoxTextureScan.ItemHeight = 13;
            this.comboBoxTextureScan.Location = new System.Drawing.Point(190, 0);
            this.comboBoxTextureScan.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxTextureScan.Visible = true;
            this.panelTextureScan.Controls.Add(LabelTextureScan);
            this.panelTextureScan.Controls.Add(this.comboBoxTextureScan);

            this.checkBoxHDScan.AutoSize = true;
            this.checkBoxHDScan.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxHDScan.Name = "cbHDScan";
            this.checkBoxHDScan.Size = new System.Drawing.Size(223, 194);
            // Attached during construction. When the Load handler checks the box (a change from
            // the default unchecked state), this handler writes the same high-resolution mode back
            // to Settings.
            this.checkBoxHDScan.CheckedChanged += this.cbHDScan_CheckedChanged;
            // 
            // groupBoxPlasterAppearance
            // 
            this.groupBoxPlasterAppearance.Controls.Add(this.radioButtonDarkPlaster);
            this.groupBoxPlasterAppearance.Controls.Add(this.radioButtonMiddlePlaster);
            this.groupBoxPlasterAppearance.Controls.Add(this.radioButtonBrightPlaster);
            this.groupBoxPlasterAppearance.Location = new System.Drawing.Point(16, 16);
            this.groupBoxPlasterAppearance.Name = "groupBox2";
            this.groupBoxPlasterAppearance.Size = new System.Drawing.Size(345, 90);
            this.groupBoxPlasterAppearance.TabIndex = 2;
            this.groupBoxPlasterAppearance.TabStop = false;
            this.groupBoxPlasterAppearance.Text = "Plaster Appearance";
            // 
            // rbGArtDunkel
            // 
            this.radioButtonDarkPlaster.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonDarkPlaster.Location = new System.Drawing.Point(16, 60);
            this.radioButtonDarkPlaster.Name = "rbGArtDunkel";
            this.radioButtonDarkPlaster.Size = new System.Drawing.Size(208, 24);
            this.radioButtonDarkPlaster.TabIndex = 2;
            this.radioButtonDarkPlaster.Text = "Dark";
            // 
            // rbGArtMittel
            // 
            this.radioButtonMiddlePlaster.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonMiddlePlaster.Location = new System.Drawing.Point(16, 38);
            this.radioButtonMiddlePlaster.Name = "rbGArtMittel";
            this.radioButtonMiddlePlaster.Size = new System.Drawing.Size(208, 24);
            this.radioButtonMiddlePlaster.TabIndex = 1;
            this.radioButtonMiddlePlaster.Text = "Middle";
            // 
            // rbGArtHell
            // 
            this.radioButtonBrightPlaster.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonBrightPlaster.Location = new System.Drawing.Point(16, 16);
            this.radioButtonBrightPlaster.Name = "rbGArtHell";
            this.radioButtonBrightPlaster.Size = new System.Drawing.Size(208, 24);
            this.radioButtonBrightPlaster.TabIndex = 0;
            this.radioButtonBrightPlaster.Text = "Bright";
            // 
            // tabInstallation
            // 
            this.tabPageInstallation.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabPageInstallation.BackColor = System.Drawing.Color.LightGray;
            this.tabPageInstallation.Controls.Add(this.groupBoxWorkingDirectory);
            this.tabPageInstallation.Controls.Add(this.groupBoxDentalNotation);
            this.tabPageInstallation.Controls.Add(this.groupBoxLanguage);
            this.tabPageInstallation.Controls.Add(this.groupBoxSupport);
            this.tabPageInstallation.Location = new System.Drawing.Point(0, 0);
            this.tabPageInstallation.Name = "tabInstallation";
            this.tabPageInstallation.Size = new System.Drawing.Size(6010, 4230);
            this.tabPageInstallation.TabIndex = 2;
            this.tabPageInstallation.Text = "  Installation";
            // 
            // groupBoxWorkingDirectory
            // 
            this.groupBoxWorkingDirectory.Location = new System.Drawing.Point(16, 16);
            this.groupBoxWorkingDirectory.Name = "groupBoxWorkingDirectory";
            this.groupBoxWorkingDirectory.Size = new System.Drawing.Size(450, 240);
            this.groupBoxWorkingDirectory.TabIndex = 5;
            this.groupBoxWorkingDirectory.TabStop = false;
            this.groupBoxWorkingDirectory.Text = @"Work Directory";
            this.groupBoxWorkingDirectory.Controls.Add(this.tablePanelWorkingDirectory);
            // 
            // tablePanelWorkingDirectory
            // 
            this.tablePanelWorkingDirectory.Size = new System.Drawing.Size(430, 220);
            this.tablePanelWorkingDirectory.Location = new System.Drawing.Point(10, 15);
            this.tablePanelWorkingDirectory.Padding = new Padding(0, 5, 3, 3);
            this.tablePanelWorkingDirectory.Controls.Add(this.textBoxWorkDir, 0, 0);
            this.tablePanelWorkingDirectory.Controls.Add(this.buttonSelectWorkingDirectory, 1, 0);
            this.tablePanelWorkingDirectory.Controls.Add(this.checkBoxIncludeNameInProjectFolder, 0, 2);
            this.tablePanelWorkingDirectory.Controls.Add(this.checkBoxCreateStlFiles, 0, 3);
            this.tablePanelWorkingDirectory.Controls.Add(this.customTransformPanel, 0, 4);
            // 
            // btn_ProjDir
            // 
            this.buttonSelectWorkingDirectory.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this.buttonSelectWorkingDirectory.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonSelectWorkingDirectory.Name = "btn_ProjDir";
            this.buttonSelectWorkingDirectory.Size = new System.Drawing.Size(30, 22);
            this.buttonSelectWorkingDirectory.TabIndex = 5;
            this.buttonSelectWorkingDirectory.Text = @"...";
            this.buttonSelectWorkingDirectory.Click += this.btn_ProjDir_Click;
            // 
            // tbWorkDir
            // 
            this.textBoxWorkDir.Name = "tbWorkDir";
            this.textBoxWorkDir.Size = new System.Drawing.Size(380, 20);
            this.textBoxWorkDir.TabIndex = 4;
            this.textBoxWorkDir.Text = @"C:";
            // 
            // groupBox_Country
            // 
            this.groupBoxDentalNotation.Controls.Add(this.comboBoxDentalNotation);
            this.groupBoxDentalNotation.Name = "groupBox_Country";
            this.groupBoxDentalNotation.Size = new System.Drawing.Size(450, 72);
            this.groupBoxDentalNotation.TabIndex = 13;
            this.groupBoxDentalNotation.TabStop = false;
            this.groupBoxDentalNotation.Text = @"Dental System";
            // 
            // comboBox_Zahnbezeichnung
            // 
            this.comboBoxDentalNotation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDentalNotation.ItemHeight = 13;
            // Placeholder entries; the Load handler clears them and adds the FDI and UNS
            // descriptions instead.
            this.comboBoxDentalNotation.Items.AddRange(new object[] { "UNS", "FDI" });
            this.comboBoxDentalNotation.Location = new System.Drawing.Point(16, 30);
            this.comboBoxDentalNotation.Name = "comboBox_Zahnbezeichnung";
            this.comboBoxDentalNotation.Size = new System.Drawing.Size(408, 21);
            this.comboBoxDentalNotation.TabIndex = 0;
            // 
            // groupBoxLanguage
            // 
            this.groupBoxLanguage.Controls.Add(this.comboBoxLanguage);
            this.groupBoxLanguage.Name = "groupBoxLanguage";
            this.groupBoxLanguage.Size = new System.Drawing.Size(450, 72);
            this.groupBoxLanguage.TabIndex = 11;
            this.groupBoxLanguage.TabStop = false;
            this.groupBoxLanguage.Text = @"Language";
            // 
            // cbLanguage
            // 
            this.comboBoxLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.ItemHeight = 13;
            this.comboBoxLanguage.Location = new System.Drawing.Point(16, 30);
            this.comboBoxLanguage.Name = "cbLanguage";
            this.comboBoxLanguage.Size = new System.Drawing.Size(408, 21);
            this.comboBoxLanguage.TabIndex = 9;
            // 
            // groupBoxSupport
            // 
            this.groupBoxSupport.Name = "groupBoxSupport";
            this.groupBoxSupport.Size = new System.Drawing.Size(450, 87);
            this.groupBoxSupport.TabIndex = 11;
            this.groupBoxSupport.TabStop = false;
            // The caption set here is replaced in UseExeptText with the support-tools text.
            this.groupBoxSupport.Text = @"Language";
            this.groupBoxSupport.Controls.Add(this.checkBoxSaveDebugDataForCurrentSession);
            this.groupBoxSupport.Controls.Add(this.checkBoxLogLevelTraceAllForCurrentSession);
            // 
            // checkBoxSaveDebugDataForCurrentSession
            // 
            this.checkBoxSaveDebugDataForCurrentSession.Location = new System.Drawing.Point(16, 32);
            this.checkBoxSaveDebugDataForCurrentSession.Name = "checkBoxSaveDebugDataForCurrentSession";

            // 
            // checkBoxLogLevelTraceAllForCurrentSession
            // 
            this.checkBoxLogLevelTraceAllForCurrentSession.Location = new System.Drawing.Point(16, 55);
            this.checkBoxLogLevelTraceAllForCurrentSession.Name = "checkBoxLogLevelTraceAllForCurrentSession";

            // tabScanner
            // 
            this.tabPageScanner.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabPageScanner.BackColor = System.Drawing.Color.LightGray;
            this.tabPageScanner.Controls.Add(this.comboBoxMotorParameterSet);
            this.tabPageScanner.Controls.Add(this.labelMotorParameterSet);
            this.tabPageScanner.Controls.Add(this.labelSecureRescanModeWedgeAngle);
            this.tabPageScanner.Controls.Add(this.numericUpDownSecureRescanModeWedgeAngle);
            this.tabPageScanner.Controls.Add(this.checkBoxSecureRescanMode);
            this.tabPageScanner.Location = new System.Drawing.Point(0, 0);
            this.tabPageScanner.Name = "tabScanner";
            this.tabPageScanner.Size = new System.Drawing.Size(6010, 4230);
            this.tabPageScanner.TabIndex = 3;
            // Hidden from the start. The Load handler hides it again on every opening, and only
            // the Ctrl+double-click reveals it.
            this.tabPageScanner.TabVisible = false;
            this.tabPageScanner.Text = "Scanner";
            // 
            // comboBoxMotorParameterSet
            // 
            this.comboBoxMotorParameterSet.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxMotorParameterSet.ItemHeight = 13;
            // Placeholder names; PopulateMotorParameterSetsComboBox replaces them in the Load
            // handler with the real set names.
            this.comboBoxMotorParameterSet.Items.AddRange(new object[] {
                "Standard",
                "Bright",
                "Dark"});
            this.comboBoxMotorParameterSet.Location = new System.Drawing.Point(151, 47);
            this.comboBoxMotorParameterSet.Name = "comboBoxMotorParameterSet";
            this.comboBoxMotorParameterSet.Size = new System.Drawing.Size(160, 21);
            this.comboBoxMotorParameterSet.TabIndex = 24;

            //
            // labelMotorParameterSet
            //
            this.labelMotorParameterSet.AutoSize = true;
            this.labelMotorParameterSet.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelMotorParameterSet.Location = new System.Drawing.Point(11, 50);
            this.labelMotorParameterSet.Name = "labelMotorParameterSet";
            this.labelMotorParameterSet.Size = new System.Drawing.Size(111, 13);
            this.labelMotorParameterSet.TabIndex = 23;
            this.labelMotorParameterSet.Text = @"Motor Parameter Set:";

            // 
            // labelSecureRescanModeWedgeAngle
            // 
            this.labelSecureRescanModeWedgeAngle.AutoSize = true;
            this.labelSecureRescanModeWedgeAngle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSecureRescanModeWedgeAngle.Location = new System.Drawing.Point(266, 16);
            this.labelSecureRescanModeWedgeAngle.Name = "labelSecureRescanModeWedgeAngle";
            this.labelSecureRescanModeWedgeAngle.Size = new System.Drawing.Size(111, 13);
            this.labelSecureRescanModeWedgeAngle.TabIndex = 22;
            this.labelSecureRescanModeWedgeAngle.Text = @"Secure Wedge Angle:";
            // 
            // numSecureRescanModeWedgeAngle
            // 
            this.numericUpDownSecureRescanModeWedgeAngle.Location = new System.Drawing.Point(431, 13);
            // The angle is limited to 10 through 120 with a default of 45. A stored angle outside
            // that range makes the assignment in the Load handler throw.
            this.numericUpDownSecureRescanModeWedgeAngle.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numericUpDownSecureRescanModeWedgeAngle.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownSecureRescanModeWedgeAngle.Name = "numSecureRescanModeWedgeAngle";
            this.numericUpDownSecureRescanModeWedgeAngle.Size = new System.Drawing.Size(48, 20);
            this.numericUpDownSecureRescanModeWedgeAngle.TabIndex = 21;
            this.numericUpDownSecureRescanModeWedgeAngle.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownSecureRescanModeWedgeAngle.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});

            // 
            // cbSecureRescanMode
            // 
            this.checkBoxSecureRescanMode.AutoSize = true;
            this.checkBoxSecureRescanMode.Location = new System.Drawing.Point(14, 15);
            this.checkBoxSecureRescanMode.Name = "cbSecureRescanMode";
            this.checkBoxSecureRescanMode.Size = new System.Drawing.Size(126, 17);
            this.checkBoxSecureRescanMode.TabIndex = 20;
            this.checkBoxSecureRescanMode.Text = @"Secure Rescan Mode";
            this.checkBoxSecureRescanMode.UseVisualStyleBackColor = true;

            //
            // ConfigurationView
            //
            this.AcceptButton = this.buttonOk;
            // Enter presses OK, which saves, and Escape presses Cancel.
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(794, 650);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.tabControlSettings);
            // A fixed, non-resizable tool window kept above other windows and absent from the
            // taskbar; the coordinates set in this method assume its client size of 794x650.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.TopMost = true;
            // All values are loaded when the form is first shown, not in the constructor.
            this.Load += this.ConfigurationView_Load;

            ((System.ComponentModel.ISupportInitialize)(this.tabControlSettings)).EndInit();

            // Must come last, after every property has been set, so that each container lays out
            // once with its final contents.
            this.ResumeControlLayouts();
        }

        /// <summary>
        /// Starts initialization on the ISupportInitialize controls and suspends layout on every
        /// container, with the form last. ResumeControlLayouts undoes the same list, so both must
        /// name the same controls or a container would stay suspended.
        /// </summary>
        private void SuspendControlLayouts()
        {
            ((System.ComponentModel.ISupportInitialize)(this.tabControlSettings)).BeginInit();
            this.tabPageScanParameters.SuspendLayout();
            this.groupBoxQuality.SuspendLayout();
            this.tablePanelQuality.SuspendLayout();
            this.groupBoxTextureMode.SuspendLayout();
            this.flowPanelTextureMode.SuspendLayout();
            this.groupBoxResolution.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCylinderBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCylinderTop)).BeginInit();
            this.tabPageProject.SuspendLayout();
            this.groupBoxWorkflow.SuspendLayout();
            this.flowPanelWorkflowSettings.SuspendLayout();
            this.groupBoxCuttingFilter.SuspendLayout();
            this.tablePanelCuttingFilter.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.groupBox3DViewer.SuspendLayout();
            this.tablePanel3DViewer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3DTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarReflectionShining)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarReflectionBrightness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarExtraSmoothShading)).BeginInit();
            this.groupBox2DViewer.SuspendLayout();
            this.groupBoxGeneralSettings.SuspendLayout();
            this.flowPanelGeneralSettings.SuspendLayout();
            this.groupBoxPlasterAppearance.SuspendLayout();
            this.tabPageInstallation.SuspendLayout();
            this.groupBoxWorkingDirectory.SuspendLayout();
            this.tablePanelWorkingDirectory.SuspendLayout();
            this.groupBoxDentalNotation.SuspendLayout();
            this.groupBoxLanguage.SuspendLayout();
            this.groupBoxSupport.SuspendLayout();
            this.tabPageScanner.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSecureRescanModeWedgeAngle)).BeginInit();
            this.SuspendLayout();
        }

        /// <summary>
        /// Resumes each container without an immediate layout and then lays it out once. It ends
        /// initialization on the numeric controls and track bars, so their deferred range checks
        /// run only after all their properties are set.
        /// </summary>
        private void ResumeControlLayouts()
        {
            this.tabPageScanParameters.ResumeLayout(false);
            this.groupBoxQuality.ResumeLayout(false);
            this.groupBoxQuality.PerformLayout();
            this.tablePanelQuality.ResumeLayout(false);
            this.tablePanelQuality.PerformLayout();
            this.groupBoxTextureMode.ResumeLayout(false);
            this.groupBoxTextureMode.PerformLayout();
            this.flowPanelTextureMode.ResumeLayout(false);
            this.flowPanelTextureMode.PerformLayout();
            this.groupBoxResolution.ResumeLayout(false);
            this.groupBoxResolution.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCylinderBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCylinderTop)).EndInit();
            this.tabPageProject.ResumeLayout(false);
            this.groupBoxWorkflow.ResumeLayout(false);
            this.groupBoxWorkflow.PerformLayout();
            this.flowPanelWorkflowSettings.ResumeLayout(false);
            this.flowPanelWorkflowSettings.PerformLayout();
            this.groupBoxCuttingFilter.ResumeLayout(false);
            this.groupBoxCuttingFilter.PerformLayout();
            this.tablePanelCuttingFilter.ResumeLayout(false);
            this.tablePanelCuttingFilter.PerformLayout();
            this.tabPageGeneral.ResumeLayout(false);
            this.groupBox3DViewer.ResumeLayout(false);
            this.groupBox3DViewer.PerformLayout();
            this.tablePanel3DViewer.ResumeLayout(false);
            this.tablePanel3DViewer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown3DTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarReflectionShining)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarReflectionBrightness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarExtraSmoothShading)).EndInit();
            this.groupBox2DViewer.ResumeLayout(false);
            this.groupBox2DViewer.PerformLayout();
            this.groupBoxGeneralSettings.ResumeLayout(false);
            this.groupBoxGeneralSettings.PerformLayout();
            this.flowPanelGeneralSettings.ResumeLayout(false);
            this.flowPanelGeneralSettings.PerformLayout();
            this.groupBoxPlasterAppearance.ResumeLayout(false);
            this.tabPageInstallation.ResumeLayout(false);
            this.groupBoxWorkingDirectory.ResumeLayout(false);
            this.groupBoxWorkingDirectory.PerformLayout();
            this.tablePanelWorkingDirectory.ResumeLayout(false);
            this.tablePanelWorkingDirectory.PerformLayout();
            this.groupBoxDentalNotation.ResumeLayout(false);
            this.groupBoxLanguage.ResumeLayout(false);
            this.groupBoxLanguage.PerformLayout();
            this.groupBoxSupport.ResumeLayout(false);
            this.groupBoxSupport.PerformLayout();
            this.tabPageScanner.ResumeLayout(false);
            this.tabPageScanner.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSecureRescanModeWedgeAngle)).EndInit();
            // The form resumes last, after all its children.
            this.ResumeLayout(false);
        }
        #endregion


        /// <summary>
        /// Rebuilds all eight quality spinners in turn; called from UseExeptText on every load and
        /// confirm.
        /// </summary>
        private void populateThinningDropDownLists()
        {
            // populate the drop-down lists for the thinning strengths
            populateThinningDropDownList(this.domainUpDownThinningStandard);
            populateThinningDropDownList(this.domainUpDownThinningOpposingJaw);
            populateThinningDropDownList(this.domainUpDownThinningWaxUp);
            populateThinningDropDownList(this.domainUpDownThinningBite);
            populateThinningDropDownList(this.domainUpDownThinningMarker);
            populateThinningDropDownList(this.domainUpDownThinningGingiva);
            populateThinningDropDownList(this.domainUpDownThinningSitu);
            populateThinningDropDownList(this.domainUpDownThinningImpression);
        }

        /// <summary>
        /// Refills a quality spinner with every ScanQuality type and then restores its selected
        /// index. The index, not the item, is kept, so the selection survives only while GetTypes
        /// returns the same order. On the first call the index is -1, and nothing is selected until
        /// the Load handler assigns SelectedItem.
        /// </summary>
        private void populateThinningDropDownList(System.Windows.Forms.DomainUpDown dropDownListToPopulate)
        {
            if (dropDownListToPopulate == null)
                return;

            int selectedIndex = dropDownListToPopulate.SelectedIndex;
            dropDownListToPopulate.Items.Clear();
            var quasiEnumerator = ScanQuality.GetTypes().GetEnumerator();
            while (quasiEnumerator.MoveNext())
            {
                dropDownListToPopulate.Items.Add(quasiEnumerator.Current);
            }
            dropDownListToPopulate.SelectedIndex = +selectedIndex;
        }

        /// <summary>
        /// Always adds EveryTooth; Every2ndTooth and the two multi-die modes are added only when
        /// the device offers them. It then selects the item whose Value equals the stored default.
        /// Example: a stored MultiDie on a device without that feature matches nothing, the list
        /// has no selection, and UpdateRegistry then leaves the stored mode unchanged. Because it
        /// only adds items, it relies on being called once.
        /// </summary>
        private void populateDefaultPresentationModes(ComboBox comboBoxDefaultPresentationMode)
        {
            comboBoxDefaultPresentationMode.Items.Add(new PresentationModeEnumValueWithDescription(PresentationType.EveryTooth));

            if (DeviceInfo.Current.Is2ndStumpAvailable)
                comboBoxDefaultPresentationMode.Items.Add(new PresentationModeEnumValueWithDescription(PresentationType.Every2ndTooth));

            if (DeviceInfo.Current.HasMultiDiePresentationFeature)
            {
                comboBoxDefaultPresentationMode.Items.Add(new PresentationModeEnumValueWithDescription(PresentationType.MultiDie));
                comboBoxDefaultPresentationMode.Items.Add(new PresentationModeEnumValueWithDescription(PresentationType.MultiDiePlus));
            }

            PresentationType pt = Settings.getDefaultPresentationMode();
            var quasiEnumerator = comboBoxDefaultPresentationMode.Items.GetEnumerator();
            while (quasiEnumerator.MoveNext())
            {
                PresentationModeEnumValueWithDescription el = (PresentationModeEnumValueWithDescription)quasiEnumerator.Current;
                if (el.Value == pt)
                {
                    // The loop stops at the first match; each mode is added at most once, so only
                    // one item can match.
                    comboBoxDefaultPresentationMode.SelectedItem = el;
                    break;
                }
            }
        }

        /// <summary>
        /// Binds the combo to a dictionary whose key is the ScanModeTypes value as an int and whose
        /// value is the displayed text. The all-in mode is offered only with that device feature.
        /// The stored mode is selected by rebuilding its KeyValuePair, which equals the bound item
        /// because the pair compares key and value. A stored mode not offered falls back to index
        /// 0, full impression, which UpdateRegistry then writes back.
        /// </summary>
        private void populateDefaultPlasterModelScanModes(ComboBox comboBox)
        {
            Dictionary<int, string> items = new Dictionary<int, string>();
            items.Add((int)ScanModeTypes.FullImpression, s_resources.PlasterModelScanmode_CompleteJaw);
            if (DeviceInfo.Current.HasAllInScanFeature)
                items.Add((int)ScanModeTypes.AllInScan, s_resources.PlasterModelScanmode_AllIn);

            // Binding through DataSource makes each item a KeyValuePair, which is why
            // UpdateRegistry casts SelectedItem to that type.
            comboBox.DataSource = new BindingSource(items, null);
            comboBox.DisplayMember = "Value";
            comboBox.ValueMember = "Key";

            int index = 0;
            if (items.ContainsKey((int)Settings.PlasterModelScanMode))
                index = comboBox.Items.IndexOf(new KeyValuePair<int, string>((int)Settings.PlasterModelScanMode, items[(int)Settings.PlasterModelScanMode]));

            comboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Offers a two-entry choice: the Yes text maps to FullImpressionInOcclusion, the No text
        /// to FullImpression. The same selection rule applies, with index 0, the first entry, as
        /// the fallback when the stored mode is neither.
        /// </summary>
        private void populateFullImpressionDefaultScanModeCombobox(ComboBox comboBox)
        {
            Dictionary<ScanModeTypes, string> items = new Dictionary<ScanModeTypes, string>();
            items.Add(ScanModeTypes.FullImpressionInOcclusion, s_resources.Yes);
            items.Add(ScanModeTypes.FullImpression, s_resources.NoButton);

            comboBox.DataSource = new BindingSource(items, null);
            comboBox.DisplayMember = "Value";
            comboBox.ValueMember = "Key";

            int index = 0;
            if (items.ContainsKey(Settings.FullImpressionDefaultScanMode))
                index = comboBox.Items.IndexOf(new KeyValuePair<ScanModeTypes, string>(Settings.FullImpressionDefaultScanMode, items[Settings.FullImpressionDefaultScanMode]));

            comboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Lists the four project modes under their localized names, keyed by the DentalJobType
        /// value as an int. A stored mode outside these four selects index 0, which UpdateRegistry
        /// would then save when the isResellerAG flag is off.
        /// </summary>
        private void populateDefaultProjectModes(ComboBox comboBox)
        {
            Dictionary<int, string> items = new Dictionary<int, string>();

            items.Add((int)DentalJobType.PatientLabel, s_resources.PatientLabel);
            items.Add((int)DentalJobType.MultiCase, s_resources.MultiCase);
            items.Add((int)DentalJobType.Universal, s_resources.ProjectMode_Universal);
            items.Add((int)DentalJobType.Orthodontic, s_resources.ProjectMode_Orthodontic);

            comboBox.DataSource = new BindingSource(items, null);
            comboBox.DisplayMember = "Value";
            comboBox.ValueMember = "Key";

            int index = 0;
            if (items.ContainsKey((int)Settings.DefaultProjectMode))
                index = comboBox.Items.IndexOf(new KeyValuePair<int, string>((int)Settings.DefaultProjectMode, items[(int)Settings.DefaultProjectMode]));

            comboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Sets the localized captions from s_resources and rebuilds the lists whose texts are
        /// localized. The quality spinners and the 2D brightness combo keep their selected index.
        /// The texture entries are added here, the third only when colour texture is supported. The
        /// Load handler calls it before selecting stored values in those lists, and UpdateRegistry
        /// calls it before reading them.
        /// </summary>
        private void UseExeptText()
        {
            // ----------------------------------
            // display text of exceptional fields
            // ----------------------------------
            labelExtraSmoothShading.Text = s_resources.EXTRA_SMOOTH_SHADING;
            labelReflectionBrightness.Text = s_resources.REFLECTION_BRIGHTNESS;
            labelReflectionShining.Text = s_resources.REFLECTION_SHINING;
            label3DTransparency.Text = s_resources.Transparency;
            checkBoxToggleMouseButtons.Text = s_resources.IGD_ROTATION;
            labelObjectColor.Text = s_resources.VIEWER3D_OBJECTCOLOR;
            labelObjectColorPresentation.Text = s_resources.MultiCaseOrMultiDie;
            labelObjectColorRescan.Text = s_resources.VIEWER3D_OBJECTCOLORRESCAN;
            labelRescanShadowColor.Text = s_resources.VIEWER3D_SHADOWCOLOR;
            customTransformCb.Text = s_resources.CUSTOM_TRANSFORM_DESCRIPTION;

            populateThinningDropDownLists();

            // The brightness list holds localized text, so it is rebuilt here. The index saved
            // first is restored afterwards and still means the same brightness, because the order
            // Standard, Bright, Dark is fixed.
            int vsi = comboBox2DBrightness.SelectedIndex;
            comboBox2DBrightness.Items.Clear();
            comboBox2DBrightness.Items.Add(s_resources.Standard);
            comboBox2DBrightness.Items.Add(s_resources.Bright);
            comboBox2DBrightness.Items.Add(s_resources.Dark);
            comboBox2DBrightness.SelectedIndex = vsi;

            labelThinningStandard.Text = s_resources.Standard;
            labelThinningOpposingJaw.Text = s_resources.Gegenkiefer;
            labelThinningWaxUp.Text = s_resources.WaxUp;
            labelThinningBite.Text = s_resources.Mushbite;
            labelThinningMarker.Text = s_resources.cb_Abutment;
            labelThinningSitu.Text = s_resources.Situ;
            labelThinningImpression.Text = s_resources.ImpressionTray;
            labelThinningGingiva.Text = s_resources.Gingiva;
            groupBoxResolution.Text = s_resources.CV_Resolution;
            groupBoxTextureMode.Text = s_resources.CV_gbTextureMode;

            checkboxPencilScanMode.Text = s_resources.CV_CheckPencilMode;

            checkBoxHDScan.Text = s_resources.CV_CheckHDScan;
            checkBoxAutoMatching.Text = s_resources.AUTOSTART_MATCHING;
            checkBoxCreateRegisteredVestibularMesh.Text = s_resources.CreateRegisteredVestibularMesh;
            checkBoxHighQuality.Text = s_resources.CV_cbHighQuality;
            checkBoxFillGreatHoles.Text = s_resources.CV_cbFillGreatHoles;
            checkBoxMoveReduced.Text = s_resources.CV_cbMoveReduced;
            checkBoxMove2ToothPresentPos.Text = s_resources.CV_cbMove2ToothPresentPos;
            radioButtonBrightPlaster.Text = s_resources.Bright;
            radioButtonMiddlePlaster.Text = s_resources.Middle;
            labelCylinderBottom.Text = s_resources.CV_CylBottom;
            checkBoxShowToothNumber.Text = s_resources.CV_cbNumber;
            checkBoxCuttingFilter.Text = s_resources.CuttingFilter;
            label2DBrightness.Text = s_resources.CV_lbl_2DBrightness;
            comboBoxLanguage.Text = s_resources.Language;
            radioButtonDarkPlaster.Text = s_resources.Dark;
            labelCylinderTop.Text = s_resources.CV_CylTop;
            buttonOk.Text = s_resources.OK_Button;
            buttonCancel.Text = s_resources.CancelButton;

            groupBoxDentalNotation.Text = s_resources.CV_gbCountry;
            groupBoxQuality.Text = s_resources.CV_MatchingQuality;
            groupBox2DViewer.Text = s_resources.CV_gb2DViewer;
            groupBox3DViewer.Text = s_resources.CV_gb3DViewer;
            groupBoxPlasterAppearance.Text = s_resources.CV_gbTypeOfPlaster;
            groupBoxWorkingDirectory.Text = s_resources.CV_gbProjectFolder;
            groupBoxGeneralSettings.Text = s_resources.CV_gbGeneralSettings;
            groupBoxLanguage.Text = s_resources.Language;
            groupBoxSupport.Text = s_resources.CV_gbSupportTools;

            Text = s_resources.SettingsDots;
            tabPageScanParameters.Text = s_resources.CV_PageScanParameters;
            this.tabPageProject.Text = s_resources.Project;
            this.groupBoxWorkflow.Text = s_resources.CV_gbWorkflow;
            this.groupBoxCuttingFilter.Text = s_resources.CuttingFilter;
            this.tabPageGeneral.Text = s_resources.CV_tpGeneral;
            tabPageInstallation.Text = s_resources.CV_tpInstallation;

            // The resource text is a format string whose placeholder receives the
            // multi-case/multi-die label.
            checkBoxCutOutMultiDieHolderAutomatically.Text = string.Format(s_resources.CV_CutMultiCaseHolderAutomatically, s_resources.MultiCaseOrMultiDie);
            checkBoxShowCrosshairsInLiveView.Text = s_resources.CrossHairs;
            checkBoxAlwaysEnterRescanModeAfterToothPresentation.Text = s_resources.CV_AlwaysSwitchToRescanModeAfterToothPresentation;
            checkBoxAllowCuttingOnPCMData.Text = s_resources.CV_AllowCuttingOnPCMData;
            checkBoxScanWaxupFirst.Text = s_resources.CV_ScanWaxupFirst;
            checkBoxScanAestheticPlateFirst.Text = s_resources.CV_ScanAestheticPlateFirst;
            checkBoxScanMushbiteFirst.Text = s_resources.CV_ScanMushbiteFirst;
            checkBoxMatchLayersAtOnce.Text = s_resources.MatchLayersAtOnce;
            checkBoxEnableStandby.Text = s_resources.checkBoxEnableStandby;
            checkBoxUseBackgroundMatching.Text = s_resources.UseBackgroundMatching;
            checkBoxUseShadowRenderingInRescanMode.Text = s_resources.CV_cbUseShadow;
            checkBoxAutoHideToolbar.Text = s_resources.checkBoxAutoHideToolbar;
            checkBoxIncludeNameInProjectFolder.Text = s_resources.IncludeNameInProjectFolder;
            checkBoxEnableClipPlane.Text = s_resources.EnableClipPlane;
            checkBoxCreateStlFiles.Text = s_resources.CV_rbOutputStl;
            checkBoxSaveDebugDataForCurrentSession.Text = s_resources.SaveDebugData;
            checkBoxLogLevelTraceAllForCurrentSession.Text = s_resources.LogLevelTraceAll;

            checkBoxUseDefaultPlasterModelScanmode.Text = s_resources.DefaultPlasterModelScanmode;
            labelPlasterModelScanmode.Text = s_resources.PlasterModelScanmode_Description;

            checkBoxUseFullImpressionDefaultScanMode.Text = s_resources.UseFullImpressionDefaultScanMode_CheckBoxDescription;
            labelFullImpressionDefaultScanMode.Text = s_resources.VestibularImpressionsAvailable;

            // Order defines the indexes: 0 disabled, 1 monochrome, 2 coloured. The Load handler
            // and UpdateRegistry rely on these numbers.
            this.comboBoxTextureScan.Items.Add(s_resources.Disabled);
            this.comboBoxTextureScan.Items.Add(s_resources.Monochrome);
            if (DeviceInfo.Current.isColorTextureSupported())
                this.comboBoxTextureScan.Items.Add(s_resources.Colored);
        }

        /// <summary>
        /// Hides every control in the general flow panel and shows four again. The tooth-number
        /// checkbox is in the 2D viewer group, so setting it visible does not touch the flow panel.
        /// The crosshairs checkbox, which is in the panel, stays hidden.
        /// </summary>
        private void LayoutGeneralSettingsItems()
        {
            foreach (var cb in this.flowPanelGeneralSettings.Controls)
            {
                ((Control)(cb)).Visible = false;
            }
            List<Control> controlsOfInterest = new List<Control>();
            controlsOfInterest.Add(this.checkBoxEnableStandby);
            controlsOfInterest.Add(this.checkBoxAllowCuttingOnPCMData);
            controlsOfInterest.Add(this.checkBoxMove2ToothPresentPos);
            controlsOfInterest.Add(this.checkBoxShowToothNumber);
            foreach (var cb in controlsOfInterest)
            {
                cb.Visible = true;
            }
        }
        /// <summary>
        /// Stacks the 3D viewer controls below the colour table, each one relative to the control
        /// above, so changing a height or removing a row moves everything below it. Example: with
        /// the table at Y 16 and height H, the smooth-shading label goes to 26+H, its value label
        /// to 28+H, its track bar to 39+H, and the next label to 60+H.
        /// </summary>
        private void Layout3dViewerItems()
        {
            bool flag = true;
            this.groupBox2DViewer.Visible = flag;

            this.labelExtraSmoothShading.Location = new System.Drawing.Point(15, this.tablePanel3DViewer.Location.Y + this.tablePanel3DViewer.Height + 10);
            this.labelExtraSmoothShadingValue.Location = new System.Drawing.Point(225, this.labelExtraSmoothShading.Location.Y + 2);
            this.trackBarExtraSmoothShading.Location = new System.Drawing.Point(10, this.labelExtraSmoothShading.Location.Y + 13);
            this.labelReflectionBrightness.Location = new System.Drawing.Point(15, this.trackBarExtraSmoothShading.Location.Y + 21);
            this.labelReflectionBrightnessValue.Location = new System.Drawing.Point(225, this.labelReflectionBrightness.Location.Y + 2);
            this.trackBarReflectionBrightness.Location = new System.Drawing.Point(10, this.labelReflectionBrightness.Location.Y + 13);
            this.labelReflectionShining.Location = new System.Drawing.Point(15, this.trackBarReflectionBrightness.Location.Y + 21);
            this.labelReflectionShiningValue.Location = new System.Drawing.Point(225, this.labelReflectionShining.Location.Y + 2);
            this.trackBarReflectionShining.Location = new System.Drawing.Point(10, this.labelReflectionShining.Location.Y + 13);

            // Each label is 23 high but its track bar starts 13 below the label's top, so the two
            // overlap by 10 pixels. Bringing the track bars to the front keeps them on top, where
            // they can be clicked.
            this.trackBarReflectionBrightness.BringToFront();
            this.trackBarReflectionShining.BringToFront();
            this.trackBarExtraSmoothShading.BringToFront();

            // Placed 5 pixels below the last track bar, whose height is fixed at 20 because
            // AutoSize is off.
            this.label3DTransparency.Location = new System.Drawing.Point(15, this.trackBarReflectionShining.Location.Y + this.trackBarReflectionShining.Height + 5);
            // Three pixels higher than the label, so the spinner's text lines up with the label
            // text.
            this.numericUpDown3DTransparency.Location = new System.Drawing.Point(205, this.label3DTransparency.Location.Y - 3);
            this.checkBoxToggleMouseButtons.Location = new System.Drawing.Point(16, this.label3DTransparency.Location.Y + this.label3DTransparency.Height);
            this.checkBoxMoveReduced.Location = new System.Drawing.Point(16, this.checkBoxToggleMouseButtons.Location.Y + this.checkBoxToggleMouseButtons.Height);
            this.checkBoxHighQuality.Location = new System.Drawing.Point(16, this.checkBoxMoveReduced.Location.Y + this.checkBoxMoveReduced.Height);
            this.checkBoxUseShadowRenderingInRescanMode.Location = new System.Drawing.Point(16, this.checkBoxHighQuality.Location.Y + this.checkBoxHighQuality.Height);
            // Positioned even when the toolbar checkbox was not added to this group; the position
            // matters only when the isResellerAG flag added it.
            this.checkBoxAutoHideToolbar.Location = new System.Drawing.Point(16, this.checkBoxUseShadowRenderingInRescanMode.Location.Y + this.checkBoxUseShadowRenderingInRescanMode.Height);
        }
        /// <summary>
        /// Sizes the working-directory group according to the isResellerAG flag and stacks the
        /// three groups below it with 16-pixel gaps. Example without the flag: working directory at
        /// Y 16 and height 170, so dental notation goes to 202, language to 290 and support to 378.
        /// With the flag, the 120-pixel group moves them up by 50.
        /// </summary>
        private void LayoutInstallationSettingsItems()
        {
            if (Settings.isResellerAG)
            {
                this.groupBoxWorkingDirectory.Size = new System.Drawing.Size(450, 120);
                this.tablePanelWorkingDirectory.Size = new System.Drawing.Size(430, 100);
            }
            else
            {
                this.groupBoxWorkingDirectory.Size = new System.Drawing.Size(450, 170);
                this.tablePanelWorkingDirectory.Size = new System.Drawing.Size(430, 150);
            }
            this.groupBoxDentalNotation.Location = new System.Drawing.Point(16, this.groupBoxWorkingDirectory.Location.Y + this.groupBoxWorkingDirectory.Height + 16);
            this.groupBoxLanguage.Location = new System.Drawing.Point(16, this.groupBoxDentalNotation.Location.Y + this.groupBoxDentalNotation.Height + 16);
            this.groupBoxSupport.Location = new System.Drawing.Point(16, this.groupBoxLanguage.Location.Y + this.groupBoxLanguage.Height + 16);

            // Hides everything in the directory table and then shows the listed controls. The text
            // box, browse button and STL checkbox always show; the name checkbox and axis-mapping
            // panel show only without the isResellerAG flag. The two support checkboxes sit in
            // groupBoxSupport and are only made visible here.
            foreach (var cb in this.tablePanelWorkingDirectory.Controls)
            {
                ((Control)(cb)).Visible = false;
            }
            List<Control> controlsOfInterest1 = new List<Control>();
            controlsOfInterest1.Add(this.textBoxWorkDir);
            controlsOfInterest1.Add(this.buttonSelectWorkingDirectory);
            controlsOfInterest1.Add(this.checkBoxSaveDebugDataForCurrentSession);
            controlsOfInterest1.Add(this.checkBoxLogLevelTraceAllForCurrentSession);
            controlsOfInterest1.Add(this.checkBoxCreateStlFiles);
            if (!Settings.isResellerAG)
                controlsOfInterest1.Add(this.checkBoxIncludeNameInProjectFolder);
            if (!Settings.isResellerAG)
                controlsOfInterest1.Add(this.customTransformPanel);
            foreach (var cb in controlsOfInterest1)
            {
                cb.Visible = true;
            }
        }
        /// <summary>
        /// Hides every workflow control and then shows those chosen by the product and device
        /// flags. The group is taller when the isResellerAG flag is set, to hold the scan-mode
        /// panels. The cutting-filter group is moved to sit below whichever size was chosen.
        /// </summary>
        private void LayoutWorkflowSettingsItems()
        {
            foreach (var cb in this.flowPanelWorkflowSettings.Controls)
            {
                ((Control)(cb)).Visible = false;
            }
            List<Control> controlsOfInterest2 = new List<Control>();
            if (Settings.isResellerAG)
            {
                this.groupBoxWorkflow.Size = new System.Drawing.Size(390, 300);
                this.flowPanelWorkflowSettings.Size = new System.Drawing.Size(370, 280);
                if (DeviceInfo.Current.HasAllInScanFeature)
                    controlsOfInterest2.Add(this.panelDefaultPlasterModelScanMode);
                controlsOfInterest2.Add(this.panelFullImpressionDefaultScanMode);
            }
            else
            {
                this.groupBoxWorkflow.Size = new System.Drawing.Size(390, 165);
                this.flowPanelWorkflowSettings.Size = new System.Drawing.Size(370, 145);
                controlsOfInterest2.Add(this.panelDefaultProjectMode);
            }
            // Keeps a 16-pixel gap below the workflow group, which starts at Y 16. Example: height
            // 165 puts the cutting filter at 197, and height 300 puts it at 332.
            this.groupBoxCuttingFilter.Location = new System.Drawing.Point(16, this.groupBoxWorkflow.Height + 32);

            // The presentation mode and the matching options that follow are shown with or without
            // the isResellerAG flag.
            controlsOfInterest2.Add(this.panelDefaultPresentationMode);
            controlsOfInterest2.Add(this.checkBoxAutoMatching);
            controlsOfInterest2.Add(this.checkBoxAlwaysEnterRescanModeAfterToothPresentation);
            // Listed unconditionally, but visible only if LayoutComponents added the checkbox to
            // the panel.
            controlsOfInterest2.Add(this.checkBoxCreateRegisteredVestibularMesh);
            if (Settings.isResellerAG)
                controlsOfInterest2.Add(this.checkBoxScanWaxupFirst);
            // The mushbite option needs both the ActivityRegKey flag and the isResellerAG flag.
            if (ActivityRegKey.bShowScanMushbiteFirstOption && Settings.isResellerAG)
                controlsOfInterest2.Add(this.checkBoxScanMushbiteFirst);
            // The aesthetic-plate option needs both the device's fixator capability and the
            // isResellerAG flag.
            if (DeviceInfo.Current.getCanUseFixatorForArticulation() && Settings.isResellerAG)
                controlsOfInterest2.Add(this.checkBoxScanAestheticPlateFirst);
            controlsOfInterest2.Add(this.checkBoxMatchLayersAtOnce);
            controlsOfInterest2.Add(this.checkBoxUseBackgroundMatching);
            foreach (var cb in controlsOfInterest2)
            {
                cb.Visible = true;
            }
        }
        /// <summary>
        /// Hides every control in the cutting-filter table and then shows the listed nine. Those
        /// are exactly the controls LayoutComponents placed in that table, so the list decides
        /// which of them appear.
        /// </summary>
        private void LayoutCuttingfilterSettingsItems()
        {
            foreach (var cb in this.tablePanelCuttingFilter.Controls)
            {
                ((Control)(cb)).Visible = false;
            }
            foreach (var cb in new List<Control>
                                { this.checkBoxCuttingFilter,
                                  this.labelCylinderTop,
                                  this.numericUpDownCylinderTop,
                                  this.labelCylinderTopUnit,
                                  this.labelCylinderBottom,
                                  this.numericUpDownCylinderBottom,
                                  this.labelCylinderBottomUnit,
                                  this.checkBoxEnableClipPlane,
                                  this.checkBoxCutOutMultiDieHolderAutomatically})
            {
                cb.Visible = true;
            }
        }
        /// <summary>
        /// Shrinks the quality group and hides its eight rows when the isResellerAG flag is set,
        /// leaving only the fill-holes checkbox. It shows the resolution group only when the sensor
        /// supports binning, hides pencil mode under the same flag, and positions the resolution
        /// group below the quality group.
        /// </summary>
        private void LayoutScanParameterItems()
        {
            // True when the isResellerAG flag is off; it drives the visibility of all eight
            // quality rows below.
            bool flag = Settings.isResellerAG ? false : true;

            if (Settings.isResellerAG)
            {
                this.groupBoxQuality.Size = new System.Drawing.Size(345, 72);
                this.tablePanelQuality.Size = new System.Drawing.Size(325, 52);

                // On the device type tested here, the standard quality is forced to very high and
                // written to Settings immediately. The Load handler fills the quality lists only
                // afterwards, in UseExeptText, and then selects Settings.StandardScanQuality, so
                // the value written to Settings here is what the spinner ends up showing.
                if (DeviceInfo.Current.IsSydedorMap600)
                {
                    Settings.StandardScanQuality = new VeryHighScanQuality();
                    this.domainUpDownThinningStandard.SelectedItem = (new VeryHighScanQuality());
                }
            }

            this.checkboxPencilScanMode.Visible = !Settings.isResellerAG;
            this.checkboxPencilScanMode.Margin = new Padding(5, 10, 0, 0);

            this.panelTextureScan.Visible= true;

            // Both the group and its checkbox depend on sensor binning support; without it the HD
            // option is not offered.
            this.groupBoxResolution.Visible = SO.SensorInfo.SensorProperties.Current.isBinningAvailable();
            this.checkBoxHDScan.Visible = SO.SensorInfo.SensorProperties.Current.isBinningAvailable();


            this.labelThinningStandard.Visible = flag;
            this.labelThinningStandard.TextAlign = ContentAlignment.MiddleLeft;
            this.labelThinningOpposingJaw.Visible = flag;
            this.labelThinningOpposingJaw.TextAlign = ContentAlignment.MiddleLeft;
            this.labelThinningWaxUp.Visible = flag;
            this.labelThinningWaxUp.TextAlign = ContentAlignment.MiddleLeft;
            this.labelThinningBite.Visible = flag;
            this.labelThinningBite.TextAlign = ContentAlignment.MiddleLeft;
            this.labelThinningMarker.Visible = flag;
            this.labelThinningMarker.TextAlign = ContentAlignment.MiddleLeft;
            this.labelThinningSitu.Visible = flag;
            this.labelThinningSitu.TextAlign = ContentAlignment.MiddleLeft;
            this.labelThinningGingiva.Visible = flag;
            this.labelThinningGingiva.TextAlign = ContentAlignment.MiddleLeft;
            this.labelThinningImpression.Visible = flag;
            this.labelThinningImpression.TextAlign = ContentAlignment.MiddleLeft;
            this.domainUpDownThinningStandard.Visible = flag;
            this.domainUpDownThinningOpposingJaw.Visible = flag;
            this.domainUpDownThinningWaxUp.Visible = flag;
            this.domainUpDownThinningBite.Visible = flag;
            this.domainUpDownThinningMarker.Visible = flag;
            this.domainUpDownThinningGingiva.Visible = flag;
            this.domainUpDownThinningSitu.Visible = flag;
            this.domainUpDownThinningImpression.Visible = flag;

            this.checkBoxFillGreatHoles.Margin = new Padding(0, 10, 0, 0);
            // Places the resolution group 16 pixels below the quality group. Example: 122 + 280 +
            // 16 = 418 at full size, or 122 + 72 + 16 = 210 when shrunk.
            this.groupBoxResolution.Location = new System.Drawing.Point(16, this.groupBoxQuality.Location.Y + this.groupBoxQuality.Size.Height + 16);
            this.checkBoxHDScan.Location = new System.Drawing.Point(16, 32);
        }

        /// <summary>
        /// Clamps a value into the spinner's range before assigning it, since assigning a value
        /// outside Minimum to Maximum throws. Example: with range 10 to 120, 130 becomes 120 and 5
        /// becomes 10.
        /// </summary>
        private static void setNumericUpDownValue(NumericUpDown ns, decimal val)
        {
            if (val > ns.Maximum)
                val = ns.Maximum;
            else if (val < ns.Minimum)
                val = ns.Minimum;
            ns.Value = val;
        }

        /// <summary>
        /// Makes sure the directory exists, creating it if needed (Directory.CreateDirectory also
        /// creates missing parent folders). On success it copies the path to the text box and
        /// m_workingDirectory. Any exception, such as an invalid path or denied access, is
        /// swallowed and yields false, with both left unchanged.
        /// </summary>
        private bool setWorkDir(string dir)
        {
            bool result = false;
            try
            {
                bool dirExists = Directory.Exists(dir);
                if (!dirExists)
                    dirExists = null != Directory.CreateDirectory(dir);
                result = dirExists;
                if (dirExists)
                {
                    textBoxWorkDir.Text = dir;
                    m_workingDirectory = dir;
                }
            }
            catch
            {
            }
            return result;
        }

        //---------------------------------
        // private ConfigurationView Methods Dialog
        //---------------------------------
        private void ConfigurationView_Load(Object sender, System.EventArgs e)
        {
            // The wait cursor is reset on both the normal and the error path below.
            Cursor = Cursors.WaitCursor;
            try
            {
                // The first page is already selected from LayoutComponents. Moving to page 1 first
                // makes the assignment of 0 an actual change of index rather than a repeat of the
                // current one.
                tabControlSettings.SelectedIndex = 1; // after adding new TabPage change index too
                tabControlSettings.SelectedIndex = 0;

                ActivityRegKey activityRegKey = new ActivityRegKey();

                cbCuttingFilter_CheckedChanged(null, null);

                // Only stored for now. setWorkDir, called further down, validates it and copies it
                // into the text box.
                m_workingDirectory = Settings.PathToProjectRepository.Path;
                checkBoxMove2ToothPresentPos.Checked = Settings.UseToothPresentationPosition;
                checkBoxShowToothNumber.Checked = Settings.IsToShowToothNumbers;
                checkboxPencilScanMode.Checked = Settings.PencilScanModeEnabled;

                // Replaces the placeholder items with the FDI and UNS descriptions. FindString
                // does a case-insensitive prefix match and returns -1, leaving nothing selected,
                // when the stored description starts no item.
                comboBoxDentalNotation.Items.Clear();
                comboBoxDentalNotation.Items.Add(new FDI().Description);
                comboBoxDentalNotation.Items.Add(new UNS().Description);
                comboBoxDentalNotation.SelectedIndex = comboBoxDentalNotation.FindString(Settings.DentalNotation.Description);

                // Cleared first and then checked for the two high quality levels. UpdateRegistry
                // applies the same pairing in reverse.
                checkBoxHighQuality.Checked = false;
                switch (Settings.ViewerPointSkippingFactor)
                {
                    case Settings.PointSkippingFactor.VeryGood:
                    case Settings.PointSkippingFactor.Good:
                        checkBoxHighQuality.Checked = true;
                        break;
                    default:
                        break;
                }
                checkBoxMoveReduced.Checked = Settings.IsToReduceViewDetailWhenRotating;
                checkBoxFillGreatHoles.Checked = Settings.IsToFillLargeHoles;

                checkBoxAlwaysEnterRescanModeAfterToothPresentation.Checked = Settings.IsToAlwaysSwitchToRescanModeAfterToothPresentation;
                // Also checked whenever the GUI is disabled, whatever the stored flag says;
                // confirming the dialog then stores true.
                checkBoxAutoMatching.Checked = Settings.IsToStartMatchingAutomatically || !Settings.IsGuiEnabled;
                checkBoxCreateRegisteredVestibularMesh.Checked = Settings.CreateRegisteredVestibularMesh;

                // The device reports the maximum top and bottom heights as a pair; the first item
                // caps the top spinner and the second the bottom spinner.
                numericUpDownCylinderTop.Maximum = (decimal)DeviceInfo.Current.CylinderCuttingTopBottomMax.Item1;
                numericUpDownCylinderBottom.Maximum = (decimal)DeviceInfo.Current.CylinderCuttingTopBottomMax.Item2;
                // A non-identity mapping checks the box and loads the three selectors. Each
                // assignment fires customTransformationChanged, which can rearrange the other
                // selectors while the earlier ones are being set. The identity mapping leaves the
                // selectors at X, Y, Z and disabled.
                if (!Settings.OutputTransformation.isDefaultAxisMapping(Settings.CustomMeshTransformation))
                {
                    this.customTransformCb.Checked = true;
                    this.customTransformX.Enabled = true;
                    this.customTransformY.Enabled = true;
                    this.customTransformZ.Enabled = true;
                    this.customTransformX.SelectedIndex = (int)Settings.CustomMeshTransformation.xAs;
                    this.customTransformY.SelectedIndex = (int)Settings.CustomMeshTransformation.yAs;
                    this.customTransformZ.SelectedIndex = (int)Settings.CustomMeshTransformation.zAs;
                }
                else
                {
                    this.customTransformCb.Checked = false;
                    this.customTransformX.Enabled = false;
                    this.customTransformY.Enabled = false;
                    this.customTransformZ.Enabled = false;
                }
                checkBoxShowCrosshairsInLiveView.Checked = Settings.AreCrosshairsToBeShownInLiveCamView;

                // The layout methods run before UseExeptText. They only show, hide and move
                // controls, and they read flags rather than list contents.
                LayoutGeneralSettingsItems();

                Layout3dViewerItems();

                LayoutWorkflowSettingsItems();

                LayoutCuttingfilterSettingsItems();

                LayoutInstallationSettingsItems();

                LayoutScanParameterItems();

                // Must come before the selections below: it creates the brightness, quality and
                // texture items those selections refer to.
                UseExeptText();

                // The stored delay is either a device shutter value or a PGRvalBRIGHTNESS value,
                // depending on whether the device has a 2D shutter, mirroring the branch in
                // UpdateRegistry.
                int cgv = (int)Settings.CameraShutterDelayInMicroseconds;
                if (DeviceInfo.Current.hasShutter2D())
                    comboBox2DBrightness.SelectedIndex = (int)GetIndexFromDeviceBrightness(cgv);
                else
                    comboBox2DBrightness.SelectedIndex = (int)GetIndexFromPGRBrightness((PGRvalBRIGHTNESS)cgv);

                // Checked exactly when the stored binning mode equals the high-resolution mode;
                // any other mode leaves it clear.
                checkBoxHDScan.Checked = Settings.CameraBinningMode.Equals(new HighResCameraMode());

                // The spinners were just filled by UseExeptText, so each can now be set to the
                // stored quality object.
                domainUpDownThinningStandard.SelectedItem = Settings.StandardScanQuality;
                domainUpDownThinningOpposingJaw.SelectedItem = Settings.OpposingJawScanQuality;
                domainUpDownThinningWaxUp.SelectedItem = Settings.WaxupScanQuality;
                domainUpDownThinningBite.SelectedItem = Settings.BiteScanQuality;
                domainUpDownThinningMarker.SelectedItem = Settings.MarkerScanQuality;
                domainUpDownThinningSitu.SelectedItem = Settings.SituScanQuality;
                domainUpDownThinningImpression.SelectedItem = Settings.ImpressionScanQuality;
                domainUpDownThinningGingiva.SelectedItem = Settings.GingivaScanQuality;

                // Reverses the division in UpdateRegistry. The int cast truncates, so 0.756
                // becomes 75, not 76.
                trackBarReflectionBrightness.Value = (int)(100.0 * Settings.ViewerObjectReflectionBrightness); // note the multiplicatiion by 100.0
                trackBarReflectionShining.Value = (int)(100.0 * Settings.ViewerObjectReflectionShiningFactor);  // note the multiplicatiion by 100.0

                checkBoxToggleMouseButtons.Checked = Settings.IsToEnableViewerIGD_MouseRotationMode;
                checkBoxAllowCuttingOnPCMData.Checked = Settings.IsToAllowCuttingOfIndividualMeasurements;
                checkBoxScanWaxupFirst.Checked = Settings.IsToScanWaxupFirst;
                checkBoxScanAestheticPlateFirst.Checked = Settings.IsToScanAestheticPlateFirst;
                checkBoxScanMushbiteFirst.Checked = Settings.ScanMushbiteFirst;
                checkBoxCutOutMultiDieHolderAutomatically.Checked = Settings.IsToCutOutMultiDieHolder;
                checkBoxMatchLayersAtOnce.Checked = Settings.IsToMatchAllLayersAtOnce;
                checkBoxEnableStandby.Checked = Settings.IsStandbyModeEnabled;
                checkBoxUseBackgroundMatching.Checked = Settings.IsToUseMatchingDuringScanning;
                checkBoxUseShadowRenderingInRescanMode.Checked = Settings.UseShadowRenderingInRescanMode;
                checkBoxAutoHideToolbar.Checked = Settings.AutoHideToolbar;
                checkBoxIncludeNameInProjectFolder.Checked = Settings.IncludeNameInProjectFolder;
                checkBoxEnableClipPlane.Checked = Settings.EnableClipPlane;
                checkBoxCreateStlFiles.Checked = (Settings.OutputMeshFormat.getType() == OutputFormatType.stl);

                // The dependent label and combo are enabled to match the checkbox, because setting
                // Checked fires the handler only when the state actually changes.
                checkBoxUseDefaultPlasterModelScanmode.Checked = Settings.UsePlasterModelScanMode;
                labelPlasterModelScanmode.Enabled = checkBoxUseDefaultPlasterModelScanmode.Checked;
                comboBoxPlasterModelScanmode.Enabled = checkBoxUseDefaultPlasterModelScanmode.Checked;

                checkBoxUseFullImpressionDefaultScanMode.Checked = Settings.UseFullImpressionDefaultScanMode;
                labelFullImpressionDefaultScanMode.Enabled = checkBoxUseFullImpressionDefaultScanMode.Checked;
                comboBoxFullImpressionDefaultScanMode.Enabled = checkBoxUseFullImpressionDefaultScanMode.Checked;

                // Refreshes the three value labels directly, since assigning a track bar the value
                // it already has does not raise ValueChanged.
                ValueChanged(null, null);
                // Examples with colour support: texture on and colour off gives index 1, both on
                // gives 2, texture off gives 0. Without colour support, a stored colour texture
                // shows as index 0, and the colour flag is cleared in Settings right away.
                if (DeviceInfo.Current.isColorTextureSupported())
                {
                    this.comboBoxTextureScan.SelectedIndex = (Settings.ScanTexture && !Settings.ScanColorTexture) ? 1 : Settings.ScanTexture && Settings.ScanColorTexture ? 2 : 0;
                }
                else
                {
                    this.comboBoxTextureScan.SelectedIndex = Settings.ScanTexture && !Settings.ScanColorTexture? 1 : 0;
                    Settings.ScanColorTexture = false;
                }

                // Filled here, after the stored scan and project modes are known, because each
                // selects its stored entry as it binds.
                populateDefaultPlasterModelScanModes(comboBoxPlasterModelScanmode);
                populateFullImpressionDefaultScanModeCombobox(comboBoxFullImpressionDefaultScanMode);
                populateDefaultProjectModes(comboBoxDefaultProjectMode);

                // The buttons' BackColor holds the colours until UpdateRegistry reads them back.
                buttonObjectColor.BackColor = Settings.ViewerObjectColor;
                buttonObjectColorPresentation.BackColor = Settings.ViewerSegmentationColor2;
                buttonObjectColorRescan.BackColor = Settings.ViewerRescanColor;
                buttonRescanShadowColor.BackColor = Settings.ViewerShadowColor;

                // Validates the loaded directory and copies it to the text box; if it cannot be
                // created, the text box keeps its default text.
                setWorkDir(m_workingDirectory);

                // Compared through Equals with fresh instances, so matching depends on how the
                // plaster types define equality; with no match no radio button is checked.
                if (Settings.propPlasterType.Equals(new BrightPlaster()))
                {
                    radioButtonBrightPlaster.Checked = true;
                }
                else if (Settings.propPlasterType.Equals(new StandardPlaster()))
                {
                    radioButtonMiddlePlaster.Checked = true;
                }
                else if (Settings.propPlasterType.Equals(new DarkPlaster()))
                {
                    radioButtonDarkPlaster.Checked = true;
                }

                // Lists each supported culture by its native name. The stored language is selected
                // by the same name, and the first entry is selected when it is not found.
                foreach (CultureInfo ci in s_resources.Settings.SupportedCultures)
                {
                    comboBoxLanguage.Items.Add(ci.NativeName);
                }
                comboBoxLanguage.SelectedIndex = comboBoxLanguage.Items.IndexOf(Settings.Language.NativeName);
                if (comboBoxLanguage.SelectedItem == null)
                {
                    comboBoxLanguage.SelectedIndex = 0;
                }

                // Hidden on every opening, so the scanner settings are written only if the page is
                // revealed again in this session.
                tabPageScanner.TabVisible = false;
                this.checkBoxSecureRescanMode.Checked = DeviceInfo.Current.isRescanModeSecure();
                // An angle outside the spinner's range of 10 to 120 makes this assignment throw,
                // which the catch below turns into the error message before closing the dialog.
                this.numericUpDownSecureRescanModeWedgeAngle.Value = Convert.ToDecimal(DeviceInfo.Current.getSecureRescanModeWedgeAngle());

                // Replaces the placeholder set names and selects the current device set.
                PopulateMotorParameterSetsComboBox(comboBoxMotorParameterSet);

                // Loaded last; UpdateRegistry compares the box against the stored flag to detect a
                // change.
                this.checkBoxLogLevelTraceAllForCurrentSession.Checked = Settings.LogLevelTraceAllForCurrentSession;
            }
            catch (Exception ex)
            {
                // Any failure while loading resets the cursor, reports the message and closes the
                // dialog without saving; the return skips the cursor reset below.
                Cursor = Cursors.Default;
                MessageBox.Show(string.Format("The following problem occurred when attempting to present the settings: {0}.\n\nThe settings window shall be closed.", ex.Message), "Error Presenting Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            // Reached only when loading succeeded.
            Cursor = Cursors.Default;
        }
        #region private ConfigurationView Methods

        //---------------------------------
        // private ConfigurationView Methods
        //---------------------------------
        #region Active Controls

        private void cbCuttingFilter_CheckedChanged(Object sender, System.EventArgs e)
        {

        }
        /// <summary>
        /// Writes the camera mode at once, not on OK, so the change stands even if the dialog is
        /// then cancelled. UpdateRegistry writes the same value again on OK.
        /// </summary>
        private void cbHDScan_CheckedChanged(Object sender, System.EventArgs e)
        {
            Settings.setHighResCameraMode(checkBoxHDScan.Checked);
        }

        // the axes that are used by the 3 mapped axes
        public static Settings.OutputTransformation.MappedAxis mapToPositiveAxis(Settings.OutputTransformation.MappedAxis axis)
        {
            // Drops the sign of an axis: X and -X give X, and likewise for Y and Z. The conflict
            // checks use it so that, for example, X and -X count as the same axis.
            switch (axis)
            {
                case Settings.OutputTransformation.MappedAxis.X:
                case Settings.OutputTransformation.MappedAxis.NegativeX:
                    return Settings.OutputTransformation.MappedAxis.X;
                case Settings.OutputTransformation.MappedAxis.Y:
                case Settings.OutputTransformation.MappedAxis.NegativeY:
                    return Settings.OutputTransformation.MappedAxis.Y;
                case Settings.OutputTransformation.MappedAxis.Z:
                case Settings.OutputTransformation.MappedAxis.NegativeZ:
                    return Settings.OutputTransformation.MappedAxis.Z;
            }
            // Any other value, including a -1 cast from an empty selection, is treated as Z.
            return Settings.OutputTransformation.MappedAxis.Z;
        }

        /// <summary>
        /// Enables the three selectors only while the box is checked. Clearing it resets them to X,
        /// Y and Z. Each reset fires customTransformationChanged, which may shift another selector
        /// on the way, but setting X first and then Y leaves only Z free, so the sequence always
        /// ends at the identity mapping.
        /// </summary>
        private void customTransformationCheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            this.customTransformX.Enabled = cb.Checked;
            this.customTransformY.Enabled = cb.Checked;
            this.customTransformZ.Enabled = cb.Checked;
            if (!cb.Checked)
            {
                this.customTransformX.SelectedIndex = 0;
                this.customTransformY.SelectedIndex = 2;
                this.customTransformZ.SelectedIndex = 4;
            }
        }

        /// <summary>
        /// Returns the first selector whose choice lies on the same axis as the given one, ignoring
        /// the sign of both, or null when none does.
        /// </summary>
        public static ComboBox otherSelectorWith(IList<ComboBox> selectors, Settings.OutputTransformation.MappedAxis axis)
        {
            axis = mapToPositiveAxis(axis);
            foreach (var cb in selectors)
            {
                Settings.OutputTransformation.MappedAxis otherAxis = mapToPositiveAxis((Settings.OutputTransformation.MappedAxis)cb.SelectedIndex);
                if (axis == otherAxis)
                {
                    return cb;
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the axis each selector is on, sign removed, in the order of the given selectors.
        /// </summary>
        public static IList<Settings.OutputTransformation.MappedAxis> enumerateAxis(IList<ComboBox> selectors)
        {
            IList<Settings.OutputTransformation.MappedAxis> result = new List<Settings.OutputTransformation.MappedAxis>();
            foreach (var cb in selectors)
            {
                result.Add(mapToPositiveAxis((Settings.OutputTransformation.MappedAxis)cb.SelectedIndex));
            }
            return result;
        }

        /// <summary>
        /// The three positive axes; the set difference in customTransformationChanged subtracts the
        /// axes in use from this list.
        /// </summary>
        public static IList<Settings.OutputTransformation.MappedAxis> allPositiveAxes()
        {
            return new List<Settings.OutputTransformation.MappedAxis> { Settings.OutputTransformation.MappedAxis.X, Settings.OutputTransformation.MappedAxis.Y, Settings.OutputTransformation.MappedAxis.Z };
        }

        /// <summary>
        /// Keeps the three selectors on three different axes. When the changed selector now shares
        /// an axis with another, that other selector is moved to the one axis nobody uses. Example:
        /// X=X, Y=Y, Z=Z and Y is changed to -X. The axis is X, which conflicts with the X
        /// selector; the axes in use by Z and Y are Z and X, so the free axis is Y and the X
        /// selector becomes Y.
        /// </summary>
        private void customTransformationChanged(object sender, System.EventArgs e)
        {
            ComboBox changedBox = (ComboBox)sender;
            Settings.OutputTransformation.MappedAxis axis = mapToPositiveAxis((Settings.OutputTransformation.MappedAxis)(changedBox.SelectedIndex));
            IList<ComboBox> others = new List<ComboBox> { this.customTransformX, this.customTransformY, this.customTransformZ };
            others.Remove(changedBox);
            ComboBox otherSel = otherSelectorWith(others, axis);
            if (null != otherSel)
            {
                others.Add(changedBox);
                // Before the change the three axes were distinct, so the two axes listed here
                // differ and exactly one positive axis is left.
                List<Settings.OutputTransformation.MappedAxis> conflictFreeAxes = new List<Settings.OutputTransformation.MappedAxis>(allPositiveAxes().Except(enumerateAxis(others)));
                // Assigning the index fires this handler again for the moved selector, which then
                // finds no conflict and stops. The moved selector gets the positive form of the
                // free axis, so any sign it had is reset.
                otherSel.SelectedIndex = (int)conflictFreeAxes[0];
            }
            
        }

        /// <summary>
        /// Enables the plaster scan-mode label and combo only while the box is checked; their
        /// selection is saved either way.
        /// </summary>
        private void checkBoxUseDefaultPlasterModelScanmode_CheckedChanged(object sender, System.EventArgs e)
        {
            this.labelPlasterModelScanmode.Enabled = this.checkBoxUseDefaultPlasterModelScanmode.Checked;
            this.comboBoxPlasterModelScanmode.Enabled = this.checkBoxUseDefaultPlasterModelScanmode.Checked;
        }

        /// <summary>
        /// Same pattern for the full-impression scan-mode controls.
        /// </summary>
        private void checkBoxUseFullImpressionDefaultScanMode_CheckedChanged(object sender, System.EventArgs e)
        {
            this.labelFullImpressionDefaultScanMode.Enabled = this.checkBoxUseFullImpressionDefaultScanMode.Checked;
            this.comboBoxFullImpressionDefaultScanMode.Enabled = this.checkBoxUseFullImpressionDefaultScanMode.Checked;
        }

        /// <summary>
        /// Only the text box changes here. The directory is validated and created by setWorkDir
        /// when OK is pressed, and a cancelled browser leaves the text untouched.
        /// </summary>
        private void btn_ProjDir_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.OK != folderBrowserDialog1.ShowDialog())
                return;
            textBoxWorkDir.Text = folderBrowserDialog1.SelectedPath;
        }

        /// <summary>
        /// Opens a colour picker preset to the clicked button's current colour. Only OK changes the
        /// button's BackColor, which UpdateRegistry later reads as the stored colour.
        /// </summary>
        private void ButtonClick(object sender, System.EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            Button button = (Button)sender;
            colorDialog.Color = button.BackColor;

            if (colorDialog.ShowDialog() == DialogResult.OK)
                button.BackColor = colorDialog.Color;
        }

        /// <summary>
        /// Refreshes all three value labels, whichever track bar changed. Smooth shading shows ten
        /// times its position, so position 7 reads 70; the other two show their position unchanged.
        /// </summary>
        private void ValueChanged(object sender, System.EventArgs e)
        {
            labelExtraSmoothShadingValue.Text = $"{10 * trackBarExtraSmoothShading.Value}";
            labelReflectionBrightnessValue.Text = $"{trackBarReflectionBrightness.Value}";
            labelReflectionShiningValue.Text = $"{trackBarReflectionShining.Value}";
        }
        #endregion

        /// <summary>
        /// ModifierKeys is read when the double-click arrives. Masking with Keys.Control accepts
        /// Ctrl combined with Shift or Alt as well.
        /// </summary>
        private void labelShowSecretConfigurations_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (((int)ModifierKeys & (int)Keys.Control) == (int)Keys.Control)
            {
                this.tabPageScanner.TabVisible = true;
            }
        }


        /// <summary>
        /// Saves in two steps, controls into the in-memory settings and then Settings to disk,
        /// before closing. UpdateRegistry has already saved DeviceInfo.
        /// </summary>
        private void btOK_Click(object sender, System.EventArgs e)
        {
            // save Settings
            UpdateRegistry();
            Settings.SaveToDisk();

            Close();
        }

        private void btCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Pushes the top up when it comes closer than 5 mm to the bottom. Example: bottom 3 and
        /// top set to 6 gives 6 &lt; 8, so the top becomes 8.
        /// </summary>
        private void nsTop_ValueChanged(object sender, System.EventArgs e)
        {
            if (numericUpDownCylinderTop.Value < numericUpDownCylinderBottom.Value + 5)
                numericUpDownCylinderTop.Value = numericUpDownCylinderBottom.Value + 5;
        }

        /// <summary>
        /// Pushes the bottom down instead when the bottom is raised too close to the top. Example:
        /// top 35 and bottom set to 32 gives 35 &lt; 37, so the bottom becomes 30. The assignment
        /// fires the top handler, which then finds the gap satisfied.
        /// </summary>
        private void nsBottom_ValueChanged(object sender, System.EventArgs e)
        {
            if (numericUpDownCylinderTop.Value < numericUpDownCylinderBottom.Value + 5)
                numericUpDownCylinderBottom.Value = numericUpDownCylinderTop.Value - 5;
        }
        #endregion
    }
}
