/*
 * Copies the state of the settings dialog's controls into application settings: most values go to
 * Properties.Settings.Default, while the diagnostics options go to the runtime settings instance
 * and a logging helper. Each radio group is mapped through a chain of conditionals that ends in a
 * fallback value, so a group with nothing toggled still yields a setting. After the scalar
 * settings, pending touchscreen image changes are applied and the image container is refreshed.
 * RegisterExtraHandlers attaches one mouse-wheel handler to the same eight quality pickers that
 * UpdateSettings reads.
 */
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.Resources;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Properties = SO.ApplicationSettings.Properties;


namespace ActivityGUIElements
{
    public partial class SOSettingsDialog : Form, ISettingsDialog
    {
        /// <summary>
        /// Reads every control from top to bottom and overwrites the matching setting, so any
        /// setting whose control has not been initialised gets that control's current value. The
        /// only settings it leaves untouched are the cache path when the cache is disabled, and
        /// whatever the touchscreen loop does not cover.
        /// </summary>
        private void UpdateSettings()
        {
            // GENERAL

            // ProjectMode
            Properties.Settings.Default.DefaultProjectType = radioButtonProjectModePatient.Toggled
                ? DentalJobTypes.PatientBased
                : radioButtonProjectModeMultiCase.Toggled
                    ? DentalJobTypes.Multicase
                    : radioButtonProjectModeOrthodontics.Toggled
                        ? DentalJobTypes.Orthodontic
                        : radioButtonProjectModeUniversal.Toggled
                            ? DentalJobTypes.Universal
                            : DentalJobTypes.PatientBased;

            // Notation
            Properties.Settings.Default.DentalNotationType = radioButtonDentalNotationUNS.Toggled
                ? DentalNotationTypes.UNS
                : DentalNotationTypes.FDI;

            // The language is matched by the culture's native name against the combo box text,
            // ignoring case under the current culture. If no supported culture matches,
            // FirstOrDefault yields the default value and that is stored as the language.
            Properties.Settings.Default.Language = s_resources.Settings.SupportedCultures.FirstOrDefault(c =>
                string.Equals(c.NativeName, comboBoxLanguage.Text, StringComparison.CurrentCultureIgnoreCase));

            // This local helper is used by the SCAN section below. If the selected item is not a
            // MatchingQualityItem, including when nothing is selected, it returns
            // ScanQualityTypes.Normal.
            static ScanQualityTypes GetSelection(System.Windows.Forms.DomainUpDown domainUpDown)
                => domainUpDown.SelectedItem is MatchingQualityItem matchingQualityItem ? matchingQualityItem.ScanQualityType : ScanQualityTypes.Normal;

            Properties.Settings.Default.EnableStandby = checkBoxEnableStandBy.Checked;

            Properties.Settings.Default.EnableToothPresentationPosition = checkBoxMoveToToothPresantionPosition.Checked;

            // The checked state is stored directly as the Igd rotation mode flag.
            Properties.Settings.Default.EnableViewerIgdMouseRotationMode = checkBoxUseStandardMouseButtonAssignment.Checked;

            Properties.Settings.Default.EnableDeletePcmWhenProjectFinished = checkBoxAlwaysDeletePcmFiles.Checked;

            // INSPECTION

            Properties.Settings.Default.ViewerObjectColor = buttonObjectColor.BackColor;

            // Colours are taken from each button's BackColor. The stored colour is whatever that
            // property holds at this moment, and the multi-die button feeds the segmentation
            // colour.
            Properties.Settings.Default.ViewerSegmentationColor = buttonMultiDieColor.BackColor;

            Properties.Settings.Default.ViewerRescanColor = buttonRescanObjectColor.BackColor;

            Properties.Settings.Default.ViewerShadowColor = buttonShadowColor.BackColor;

            // Checking the point-cloud-while-moving box sets the reduce-details-while-rotating
            // flag.
            Properties.Settings.Default.EnableReduceDetailsRotating = checkBoxDisplayPointcloudWhileMoving.Checked;

            Properties.Settings.Default.EnableShadowRenderingRescanMode = checkBoxShowShadowInRescanMode.Checked;

            Properties.Settings.Default.EnableShowToothNumbers = checkBoxShowToothNumber.Checked;

            Properties.Settings.Default.EnableShowMeasurementHighRes = checkBoxShowMeasurementInHighResolution.Checked;

            Properties.Settings.Default.EnableIlluminateTeethToKeep = checkBoxShowTeethToKeep.Checked;

            Properties.Settings.Default.EnableIlluminateTeethToRemove = checkBoxShowTeethToRemove.Checked;

            Properties.Settings.Default.TeethToKeepColor = buttonTeethToKeepColor.BackColor;

            Properties.Settings.Default.TeethToRemoveColor = buttonTeethToRemoveColor.BackColor;

            Properties.Settings.Default.EnableInteriorProjectorLogo = checkBoxInteriorProjecterShowLogo.Checked;

            // The converted track bar value is halved before it is stored as the radius. For
            // example, a helper result of 8 stores 4.0.
            Properties.Settings.Default.IlluminateTeethCircleRadius = trackBarIlluminatedCircleDiameterStepToMillimeter(trackBarIlluminatedCircleDiameter.Value) / 2.0;

            Properties.Settings.Default.EnableMeshingAnimation = checkBoxProjectBusyIndicator.Checked;

            // EXTERIOR PROJECTOR
            Properties.Settings.Default.ProjectedButtonAlignmentType = radioButtonProjectedButtonsRight.Toggled
                ? ProjectedButtonAlignmentTypes.Right
                : ProjectedButtonAlignmentTypes.Left;

            // VIEWER
            Properties.Settings.Default.ViewerObjectReflectionBrightness = trackBarReflectionBrightness.Value / 100.0;

            // As with brightness, the track bar value is divided by 100.0, so a value of 75 is
            // stored as 0.75.
            Properties.Settings.Default.ViewerObjectReflectionShiningFactor = trackBarReflectivity.Value / 100.0;

            // The single-tooth button maps to EveryTooth. If no button in this group is toggled,
            // the result falls back to Every2ndTooth, the same value the second-die button gives.
            Properties.Settings.Default.DefaultPresentationType = radioButtonPresentationModeSingleTooth.Toggled
                ? DefaultPresentationTypes.EveryTooth
                : radioButtonPresentationModeSecondDie.Toggled
                    ? DefaultPresentationTypes.Every2ndTooth
                    : radioButtonPresentationModeMultiDie.Toggled
                        ? DefaultPresentationTypes.MultiDie
                        : radioButtonPresentationModeMultiDiePlus.Toggled
                            ? DefaultPresentationTypes.MultiDiePlus
                            : DefaultPresentationTypes.Every2ndTooth;

            // The medium button maps to PlasterTypes.Standard, which is also the fallback when no
            // plaster button is toggled.
            Properties.Settings.Default.PlasterType = radioButtonPlasterBright.Toggled
                ? PlasterTypes.Bright
                : radioButtonPlasterMedium.Toggled
                    ? PlasterTypes.Standard
                    : radioButtonPlasterDark.Toggled
                        ? PlasterTypes.Dark
                        : PlasterTypes.Standard;

            // This line must run before the next one, which reads the value just stored. Disabled
            // gives no texture and no colour, monochrome gives texture without colour, and any
            // other choice gives both.
            Properties.Settings.Default.EnableScanTexture = !radioButtonTextureModeDisabled.Toggled;
            Properties.Settings.Default.EnableScanColorTexture = Properties.Settings.Default.EnableScanTexture && !radioButtonTextureModeMonochrome.Toggled;

            Properties.Settings.Default.EnablePencilScanMode = checkBoxTextureScanWithPencilMarks.Checked;

            Properties.Settings.Default.EnableVerificationAfterScan = checkBoxShowVerificationStepAfterEachScan.Checked;

            Properties.Settings.Default.DefaultCameraScanType = checkBoxAlwaysUseSecondaryCamera.Checked
                ? DefaultCameraScanTypes.AllAvailable
                : DefaultCameraScanTypes.PrimaryOnly;

            Properties.Settings.Default.CameraBinningType = checkBoxHighResolutionScanning.Checked
                ? CameraBinningTypes.HighResolution
                : CameraBinningTypes.LowResolution;

            // The narrowing cast to ushort happens in the default unchecked context, so a track
            // bar value outside 0..65535 would wrap around instead of throwing.
            Properties.Settings.Default.TimerArticulatorScan = (ushort)flatTrackBarWaitingDuration.Value;

            // SCAN
            Properties.Settings.Default.StandardScanQualityType = GetSelection(domainUpDownMatchingQualityStandard);
            // Each picker goes through GetSelection, so an unset picker stores Normal. Some
            // control names differ from their settings: Antagonist feeds the opposing jaw setting,
            // Mushbite the bite setting and Abutment the marker setting.
            Properties.Settings.Default.OpposingJawScanQualityType = GetSelection(domainUpDownMatchingQualityAntagonist);
            Properties.Settings.Default.WaxupScanQualityType = GetSelection(domainUpDownMatchingQualityWaxUp);
            Properties.Settings.Default.BiteScanQualityType = GetSelection(domainUpDownMatchingQualityMushbite);
            Properties.Settings.Default.MarkerScanQualityType = GetSelection(domainUpDownMatchingQualityAbutment);
            Properties.Settings.Default.GingivaScanQualityType = GetSelection(domainUpDownMatchingQualityGingiva);
            Properties.Settings.Default.SituScanQualityType = GetSelection(domainUpDownMatchingQualitySitu);
            Properties.Settings.Default.ImpressionScanQualityType = GetSelection(domainUpDownMatchingQualityImpressionTray);

            Properties.Settings.Default.EnableClipPlane = checkBoxUseCuttingPlane.Checked;

            Properties.Settings.Default.EnableCutOutMultiDieAdapter = checkBoxCutoutMultiDieAdapterAutomatically.Checked;

            Properties.Settings.Default.EnableMatchAllLayersAtOnce = checkBoxMatchLayersAtOnce.Checked;

            Properties.Settings.Default.EnableMatchingDuringScanning = checkBoxMatchingDuringScanning.Checked;

            Properties.Settings.Default.EnableCuttingIndividualMeasurements = checkBoxAllowCuttingOnMeasurements.Checked;

            // DIRECTORIES
            Properties.Settings.Default.ProjectRepositoryExtendedPath = new DirectoryInfo(textBoxWorkFolder.Text);

            // The cache path below is stored only when the cache is enabled, as only then was it checked.
            Properties.Settings.Default.EnableFileCache = checkBoxUseCacheFolder.Checked;

            // When the cache is unchecked, the earlier FileCachePath stays as it was rather than
            // being cleared.
            if (checkBoxUseCacheFolder.Checked)
                Properties.Settings.Default.FileCachePath = new DirectoryInfo(textBoxCacheFolder.Text);

            // MESH TRANSFORMATION
            Properties.Settings.Default.MeshTransformation = GetSelectedTransformationType() ?? default;

            // A single value is stored: STL when the box is checked, otherwise PLY.
            Properties.Settings.Default.OutputFormatType = checkBoxAlsoSaveMeshesAsStl.Checked
                ? OutputFormatTypes.STL
                : OutputFormatTypes.PLY;

            Properties.Settings.Default.EnableCreateRegisteredVestibularMesh = checkBoxCreateAdditionalVestibularMesh.Checked;

            Properties.Settings.Default.EnableNameInProjectPath = checkBoxIncludePatientNameInProjectPath.Checked;

            // DIAGNOSTICS
            SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.SaveDebugData = checkBoxSaveDebugData.Checked;

            // Unlike the other options, debug data and extended logging are written through
            // RuntimeSettings.Instance and this helper, not through Properties.Settings.Default.
            SettingsInterfaceHelpers.setTraceAllForLogging(checkBoxExtendedLogging.Checked);

            // THEME
            Properties.Settings.Default.ThemeType = radioButtonDefaultTheme.Toggled ? ThemeTypes.Dark : ThemeTypes.Light;

            // TOUCHSCREEN customization
            foreach (var entry in m_touchscreenChangedCustomImages)
                SetTouchscreenCustomImageFile(entry.Key, entry.Value);

            // update image changes immediately
            CustomerSelectableImagesContainer.Instance.UpdateSettings();
        }

        /// <summary>
        /// Every picker receives the same handler. Calling this method again adds a second
        /// subscription to each event, so it should run once per dialog instance.
        /// </summary>
        private void RegisterExtraHandlers()
        {// prevent accidential value change per mouse wheel
            domainUpDownMatchingQualityStandard.MouseWheel += DomainUpDownMouseWheelHandler;
            domainUpDownMatchingQualityAntagonist.MouseWheel += DomainUpDownMouseWheelHandler;
            domainUpDownMatchingQualityWaxUp.MouseWheel += DomainUpDownMouseWheelHandler;
            domainUpDownMatchingQualityMushbite.MouseWheel += DomainUpDownMouseWheelHandler;
            domainUpDownMatchingQualityAbutment.MouseWheel += DomainUpDownMouseWheelHandler;
            domainUpDownMatchingQualitySitu.MouseWheel += DomainUpDownMouseWheelHandler;
            domainUpDownMatchingQualityImpressionTray.MouseWheel += DomainUpDownMouseWheelHandler;
            domainUpDownMatchingQualityGingiva.MouseWheel += DomainUpDownMouseWheelHandler;
        }
    }
}
