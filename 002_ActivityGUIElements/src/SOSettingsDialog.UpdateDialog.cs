/*
 * Fills every control of the settings dialog from stored values: persisted Settings.Default,
 * RuntimeSettings.Instance, DeviceInfo and SensorProperties. It then hides, disables or removes
 * parts of the dialog according to the connected device's hardware and activated features. It only
 * reads settings here and writes none back. All values are loaded first and the device and feature
 * restrictions run afterwards, so a restriction can override a value loaded earlier, such as
 * forcing the cutting plane checkbox off on So Mini.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ActivityControl;
using ActivityGUIElements.FlatGUI;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings.Records;
using SO.ApplicationSettings.Runtime;
using SO.SensorInfo;
using UnitsNet;
using Color = System.Drawing.Color;
using DialogResult = System.Windows.Forms.DialogResult;
using SO.ScannerInfo;
using Size = System.Drawing.Size;
using Tools;
using Settings = SO.ApplicationSettings.Properties.Settings;


namespace ActivityGUIElements
{
    public partial class SOSettingsDialog : Form, ISettingsDialog
    {
        /// <summary>
        /// Sets the controls in a fixed order: plain value copies first, then derived enabled and
        /// visible states that read controls set just before, then hardware and feature gating, and
        /// finally the touchscreen image refresh.
        /// </summary>
        private void UpdateDialog()
        {
            // Picks the first MatchingQualityItem whose ScanQualityType equals the stored type. If
            // no item matches, FirstOrDefault yields null and that null is assigned. Cast throws
            // if any item in the list is not a MatchingQualityItem.
            void SelectItem(DomainUpDown domainUpDown,
                            ScanQualityTypes scanQualityType)
                => domainUpDown.SelectedItem = domainUpDown.Items.Cast<MatchingQualityItem>().FirstOrDefault(item => item.ScanQualityType == scanQualityType);

            // Each radio is toggled by an equality test, so at most one of the four is on; a
            // project type outside these four leaves all of them off.
            radioButtonProjectModePatient.Toggled = Settings.Default.DefaultProjectType == DentalJobTypes.PatientBased;
            radioButtonProjectModeMultiCase.Toggled = Settings.Default.DefaultProjectType == DentalJobTypes.Multicase;
            radioButtonProjectModeOrthodontics.Toggled = Settings.Default.DefaultProjectType == DentalJobTypes.Orthodontic;
            radioButtonProjectModeUniversal.Toggled = Settings.Default.DefaultProjectType == DentalJobTypes.Universal;

            radioButtonDentalNotationUNS.Toggled = Settings.Default.DentalNotationType == DentalNotationTypes.UNS;
            radioButtonDentalNotationFDI.Toggled = Settings.Default.DentalNotationType == DentalNotationTypes.FDI;

            checkBoxEnableStandBy.Checked = Settings.Default.EnableStandby;
            checkBoxMoveToToothPresantionPosition.Checked = Settings.Default.EnableToothPresentationPosition;
            checkBoxUseStandardMouseButtonAssignment.Checked = Settings.Default.EnableViewerIgdMouseRotationMode;
            checkBoxAlwaysDeletePcmFiles.Checked = Settings.Default.EnableDeletePcmWhenProjectFinished;
            buttonObjectColor.BackColor = Settings.Default.ViewerObjectColor;
            buttonMultiDieColor.BackColor = Settings.Default.ViewerSegmentationColor;
            buttonRescanObjectColor.BackColor = Settings.Default.ViewerRescanColor;
            buttonShadowColor.BackColor = Settings.Default.ViewerShadowColor;
            checkBoxDisplayPointcloudWhileMoving.Checked = Settings.Default.EnableReduceDetailsRotating;
            checkBoxShowShadowInRescanMode.Checked = Settings.Default.EnableShadowRenderingRescanMode;
            checkBoxShowToothNumber.Checked = Settings.Default.EnableShowToothNumbers;
            checkBoxShowMeasurementInHighResolution.Checked = Settings.Default.EnableShowMeasurementHighRes;

            // The stored factor is scaled to a 0-100 style step and truncated by the int cast, so
            // 0.657 becomes 65; the label shows that truncated step, not the stored fraction.
            trackBarReflectionBrightness.Value = (int)(100 * Settings.Default.ViewerObjectReflectionBrightness);
            labelReflectionBrightnessValue.Text = trackBarReflectionBrightness.Value.ToString();
            trackBarReflectivity.Value = (int)(100 * Settings.Default.ViewerObjectReflectionShiningFactor);
            labelReflectivityValue.Text = trackBarReflectivity.Value.ToString();

            // The presentation mode comes from PresentationTypeExtension rather than directly from
            // Settings.Default; as with the project type, only a matching value toggles a radio.
            var defaultPresentationModeActivated = PresentationTypeExtension.GetDefaultPresentationModeActivated();
            radioButtonPresentationModeSingleTooth.Toggled = defaultPresentationModeActivated == PresentationType.EveryTooth;
            radioButtonPresentationModeSecondDie.Toggled = defaultPresentationModeActivated == PresentationType.Every2ndTooth;
            radioButtonPresentationModeMultiDie.Toggled = defaultPresentationModeActivated == PresentationType.MultiDie;
            radioButtonPresentationModeMultiDiePlus.Toggled = defaultPresentationModeActivated == PresentationType.MultiDiePlus;

            radioButtonPlasterBright.Toggled = Settings.Default.PlasterType == PlasterTypes.Bright;
            radioButtonPlasterMedium.Toggled = Settings.Default.PlasterType == PlasterTypes.Standard;
            radioButtonPlasterDark.Toggled = Settings.Default.PlasterType == PlasterTypes.Dark;

            // Two stored flags map onto three modes. EnableScanColorTexture only counts when
            // EnableScanTexture is true, so texture off with colour on still shows Disabled.
            radioButtonTextureModeDisabled.Toggled = !Settings.Default.EnableScanTexture;
            radioButtonTextureModeMonochrome.Toggled = Settings.Default.EnableScanTexture && !Settings.Default.EnableScanColorTexture;
            radioButtonTextureModeColor.Toggled = Settings.Default.EnableScanTexture && Settings.Default.EnableScanColorTexture;
            // Only the enabled state depends on device support; the toggled state above still
            // follows the stored flags.
            radioButtonTextureModeColor.Enabled = DeviceInfo.Current.isColorTextureSupported();
            checkBoxTextureScanWithPencilMarks.Checked = Settings.Default.EnablePencilScanMode;
            // Reads the Toggled value set at the start of this block, so it must stay after those
            // assignments; pencil mode is editable only while some texture mode is on.
            checkBoxTextureScanWithPencilMarks.Enabled = !radioButtonTextureModeDisabled.Toggled;

            checkBoxShowVerificationStepAfterEachScan.Checked = DeviceInfo.VerificationAfterScan;
            checkBoxAlwaysUseSecondaryCamera.Checked = SO.ApplicationSettings.Properties.Settings.Default.DefaultCameraScanType == DefaultCameraScanTypes.AllAvailable;
            // The secondary camera option is shown only when the sensor reports more than one
            // camera; its checked state is still loaded.
            checkBoxAlwaysUseSecondaryCamera.Visible = SensorProperties.Current.getCameraInfo().Length > 1;
            // High resolution counts as checked only when binning is available, whatever
            // CameraBinningType holds, and the checkbox and its label are hidden without binning.
            checkBoxHighResolutionScanning.Checked = SensorProperties.Current.isBinningAvailable() && Settings.Default.CameraBinningType== CameraBinningTypes.HighResolution;
            checkBoxHighResolutionScanning.Visible = SensorProperties.Current.isBinningAvailable();
            labelResolution.Visible = SensorProperties.Current.isBinningAvailable();

            // The same stored timer value feeds both the label and the track bar. The panel is
            // hidden without a detachable spin axis, but the values are loaded anyway.
            labelValueWaitDuration.Text = Settings.Default.TimerArticulatorScan.ToString();
            flatTrackBarWaitingDuration.Value = Settings.Default.TimerArticulatorScan;
            panelArticulatorScanWaitingDuration.Visible = DeviceInfo.Current.HasDetachableSpinAxis;

            // Each scan kind has its own selector and stored quality type, and all of them go
            // through SelectItem.
            SelectItem(domainUpDownMatchingQualityStandard, Settings.Default.StandardScanQualityType);
            SelectItem(domainUpDownMatchingQualityAntagonist, Settings.Default.OpposingJawScanQualityType);
            SelectItem(domainUpDownMatchingQualityWaxUp, Settings.Default.WaxupScanQualityType);
            SelectItem(domainUpDownMatchingQualityMushbite, Settings.Default.BiteScanQualityType);
            SelectItem(domainUpDownMatchingQualityAbutment, Settings.Default.MarkerScanQualityType);
            SelectItem(domainUpDownMatchingQualitySitu, Settings.Default.SituScanQualityType);
            SelectItem(domainUpDownMatchingQualityImpressionTray, Settings.Default.ImpressionScanQualityType);
            SelectItem(domainUpDownMatchingQualityGingiva, Settings.Default.GingivaScanQualityType);

            checkBoxUseCuttingPlane.Checked = Settings.Default.EnableClipPlane;
            checkBoxCutoutMultiDieAdapterAutomatically.Checked = Settings.Default.EnableCutOutMultiDieAdapter;
            checkBoxMatchLayersAtOnce.Checked = Settings.Default.EnableMatchAllLayersAtOnce;
            checkBoxMatchingDuringScanning.Checked = DeviceInfo.MatchingDuringScanning;
            checkBoxAllowCuttingOnMeasurements.Checked = Settings.Default.EnableCuttingIndividualMeasurements;

            // Both folder paths are shown as full names. The cache path text is filled even when
            // caching is off, while the text box and browse button follow the checkbox.
            textBoxWorkFolder.Text = Settings.Default.ProjectRepositoryExtendedPath.FullName;
            checkBoxUseCacheFolder.Checked = Settings.Default.EnableFileCache;
            textBoxCacheFolder.Text = Settings.Default.FileCachePath.FullName;
            buttonBrowseCacheFolder.Enabled = checkBoxUseCacheFolder.Checked;
            textBoxCacheFolder.Enabled = checkBoxUseCacheFolder.Checked;

            // A non-default mesh transformation counts as axis projection in use. The three combos
            // are enabled only then, but their indices are set either way.
            checkBoxUseAxisProjectionSettings.Checked = !Settings.Default.MeshTransformation.IsDefault;
            comboBoxProjectXAxisOnto.Enabled = checkBoxUseAxisProjectionSettings.Checked;
            comboBoxProjectYAxisOnto.Enabled = checkBoxUseAxisProjectionSettings.Checked;
            comboBoxProjectZAxisOnto.Enabled = checkBoxUseAxisProjectionSettings.Checked;
            // The X, Y and Z combos share one index layout: 0/1 is X, 2/3 is Y, 4/5 is Z, and the
            // odd index is the negative direction. The index is 2 * target axis + (negative ? 1 :
            // 0). For example, ZXY with IsNegativeX selects 5 (-Z).
            comboBoxProjectXAxisOnto.SelectedIndex = Settings.Default.MeshTransformation.XyzTransformationType switch
            {
                XyzTransformationTypes.YXZ or XyzTransformationTypes.YZX => Settings.Default.MeshTransformation.IsNegativeX ? 3 : 2,
                XyzTransformationTypes.ZXY or XyzTransformationTypes.ZYX => Settings.Default.MeshTransformation.IsNegativeX ? 5 : 4,
                _ => Settings.Default.MeshTransformation.IsNegativeX ? 1 : 0
            };
            // The Y combo shows where Y is sent: YXZ and ZXY send it to X (0/1), XZY and YZX to Z
            // (4/5), and the rest leave it on Y (2/3). For example, XZY with IsNegativeY selects 5
            // (-Z).
            comboBoxProjectYAxisOnto.SelectedIndex = Settings.Default.MeshTransformation.XyzTransformationType switch
            {
                XyzTransformationTypes.YXZ or XyzTransformationTypes.ZXY => Settings.Default.MeshTransformation.IsNegativeY ? 1 : 0,
                XyzTransformationTypes.XZY or XyzTransformationTypes.YZX => Settings.Default.MeshTransformation.IsNegativeY ? 5 : 4,
                _ => Settings.Default.MeshTransformation.IsNegativeY ? 3 : 2
            };
            // Z takes the one axis that X and Y do not use. For YZX the free axis is X, so
            // 0/1; for XZY it is Y, so 2/3. The default case, Z to Z, covers the identity
            // types.
            comboBoxProjectZAxisOnto.SelectedIndex = Settings.Default.MeshTransformation.XyzTransformationType switch
            {
                XyzTransformationTypes.YZX or XyzTransformationTypes.ZYX => Settings.Default.MeshTransformation.IsNegativeZ ? 1 : 0,
                XyzTransformationTypes.XZY or XyzTransformationTypes.ZXY => Settings.Default.MeshTransformation.IsNegativeZ ? 3 : 2,
                _ => Settings.Default.MeshTransformation.IsNegativeZ ? 5 : 4
            };

            // Only the exact value OutputFormatTypes.STL checks this box; any other output format
            // leaves it unchecked.
            checkBoxAlsoSaveMeshesAsStl.Checked = Settings.Default.OutputFormatType == OutputFormatTypes.STL;
            checkBoxCreateAdditionalVestibularMesh.Checked = Settings.Default.EnableCreateRegisteredVestibularMesh;
            checkBoxIncludePatientNameInProjectPath.Checked = Settings.Default.EnableNameInProjectPath;
            // These two come from the runtime settings instance, not from the persisted
            // Settings.Default.
            checkBoxSaveDebugData.Checked = RuntimeSettings.Instance.SaveDebugData;
            checkBoxExtendedLogging.Checked = RuntimeSettings.Instance.LogLevelTraceAll;

            checkBoxInteriorProjecterShowLogo.Checked = Settings.Default.EnableInteriorProjectorLogo;

            // Tooth illumination settings are shown only when the device has both the interior 3D
            // sensor and the interior projector.
            panelToothIlluminationSettings.Visible = DeviceInfo.Current.HasInterior3DSensor && DeviceInfo.Current.HasInteriorProjector;

            checkBoxShowTeethToKeep.Checked = Settings.Default.EnableIlluminateTeethToKeep;
            checkBoxShowTeethToRemove.Checked = Settings.Default.EnableIlluminateTeethToRemove;
            // Both asserts check that the track bar's end steps, converted to millimetres, match
            // twice the device's minimum and maximum illumination radius within 0.1 mm; the bar
            // works in diameter while the device and settings store a radius.
            Trace.Assert(Math.Abs(trackBarIlluminatedCircleDiameterStepToMillimeter(trackBarIlluminatedCircleDiameter.Minimum) - 2 * DeviceInfo.MinMaxToothIlluminationRadius.Item1.Millimeters) <= 0.1);
            Trace.Assert(Math.Abs(trackBarIlluminatedCircleDiameterStepToMillimeter(trackBarIlluminatedCircleDiameter.Maximum) - 2 * DeviceInfo.MinMaxToothIlluminationRadius.Item2.Millimeters) <= 0.1);
            // The stored radius is doubled to a diameter before conversion to a step. The label
            // converts the step back, so it shows the step-rounded diameter formatted with "0.0#",
            // for example 7 as "7.0" and 7.25 as "7.25".
            trackBarIlluminatedCircleDiameter.Value = trackBarIlluminatedCircleDiameterMillimeterToStep(2 * Settings.Default.IlluminateTeethCircleRadius);
            labelProjectionSizeValue.Text = trackBarIlluminatedCircleDiameterStepToMillimeter(trackBarIlluminatedCircleDiameter.Value).ToString("0.0#");
            buttonTeethToKeepColor.BackColor = Settings.Default.TeethToKeepColor;
            // Each colour button and its label are enabled only while the matching illumination
            // checkbox is checked.
            buttonTeethToKeepColor.Enabled = checkBoxShowTeethToKeep.Checked;
            labelTeethToKeepColor.Enabled = checkBoxShowTeethToKeep.Checked;
            buttonTeethToRemoveColor.BackColor = Settings.Default.TeethToRemoveColor;
            buttonTeethToRemoveColor.Enabled = checkBoxShowTeethToRemove.Checked;
            labelTeethToRemoveColor.Enabled = checkBoxShowTeethToRemove.Checked;

            checkBoxProjectBusyIndicator.Checked = Settings.Default.EnableMeshingAnimation;
            radioButtonProjectedButtonsLeft.Toggled = Settings.Default.ProjectedButtonAlignmentType == ProjectedButtonAlignmentTypes.Left;
            radioButtonProjectedButtonsRight.Toggled = Settings.Default.ProjectedButtonAlignmentType == ProjectedButtonAlignmentTypes.Right;
            
            // Whole tab pages are removed, not hidden, when the device lacks the interior
            // projector or the complex touchscreen display.
            if (!DeviceInfo.Current.HasInteriorProjector)
                tabControlSettings.Controls.Remove(tabPageUxModule);
            if (!DeviceInfo.Current.HasComplexTouchscreenDisplay)
                tabControlSettings.Controls.Remove(tabPageTouchscreen);
            ShowCustomLogoForProjectorSection(SystemSettings.Instance.AllowCustomProjectorLogo);
            // With one theme or none the panel is hidden. Otherwise any ThemeType other than
            // Default toggles the dark theme radio.
            if (Customization.AvailableThemes.Count <= 1)
                panelThemes.Visible = false;
            else
            {
                var isDefault = Settings.Default.ThemeType == ThemeTypes.Default;
                radioButtonDefaultTheme.Toggled = isDefault;
                radioButtonDarkTheme.Toggled = !isDefault;
            }

            // On So Mini without comfort mode, several options are disabled, and the verification
            // step and cutting plane are forced off in the dialog. This overwrites the values
            // loaded above, which is why the block comes after them.
            if (DeviceInfo.Current.IsSoMini && !DeviceInfo.Current.SoMiniComfortModeAvailable)
            {
                labelScanningAdvanced.Enabled = false;
                checkBoxShowVerificationStepAfterEachScan.Enabled = false;
                checkBoxShowVerificationStepAfterEachScan.Toggled = false;
                panelCacheFolder.EnableChildControls(false);
                panelTextureMode.EnableChildControls(false);
                panelThemes.EnableChildControls(false);
                checkBoxUseCuttingPlane.Enabled = false;
                checkBoxUseCuttingPlane.Toggled = false;  //cutting plane currently not working on So Mini
                radioButtonProjectModeUniversal.Enabled = false;
            }

            //Disable multiDie controls when not activated:
            if (!DeviceInfo.Current.ActivatedFeatures.MultiDiePresentationFeature)
            {
                // Without the multi-die presentation feature, both multi-die modes are disabled
                // but keep whatever toggled state was loaded.
                radioButtonPresentationModeMultiDie.Enabled = false;
                radioButtonPresentationModeMultiDiePlus.Enabled = false;
            }

            //Disable multiCase controls when not activated:
            if (!DeviceInfo.Current.ActivatedFeatures.MultiCaseFeature)
            {
                radioButtonProjectModeMultiCase.Enabled = false;
            }

            // The adapter cutout option is turned off only when both the multi-case and the
            // multi-die presentation features are missing; either one alone keeps it available.
            if (!DeviceInfo.Current.ActivatedFeatures.MultiCaseFeature && !DeviceInfo.Current.ActivatedFeatures.MultiDiePresentationFeature)
            {
                //Multidie feature is not available at all
                checkBoxCutoutMultiDieAdapterAutomatically.Enabled = false;
                checkBoxCutoutMultiDieAdapterAutomatically.Toggled = false;
            }

            // The touchscreen image is updated last, after every control above has been set.
            UpdateImageForTouchscreen();

        }
    }
}
