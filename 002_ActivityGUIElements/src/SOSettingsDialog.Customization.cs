/*
 * Styles the settings dialog from named customization sections, ties its radio buttons into
 * exclusive groups, renders preview images for the interior projector logo and the touchscreen
 * image, and handles a few small control events. CustomizeDialog first styles the form itself and
 * then copies the form's resulting BackColor onto the tab pages, so the form's own Apply call has
 * to come before those copies. UpdateImageForTouchscreen reads and can prune
 * m_touchscreenChangedCustomImages, a map from image type to a pending path in which a null path
 * means a return to the default image. Its count decides whether the restart notice is shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using ActivityGUIElements.FlatGUI.ImageRendering;
using BelvoVex;
using Tools;
using SO_Resources;
using static SO_Resources.SO_Resources;
using System.IO;


namespace ActivityGUIElements
{
    public partial class SOSettingsDialog : Form, ISettingsDialog
    {
        #region Customization

        void CustomizeDialog()
        {
            // Styling the form first matters because the tab pages and title panel below copy
            // this.BackColor, so they pick up whatever back color the "SettingsDialog" section
            // gave the form.
            FlatGUI.Customization.Apply("SettingsDialog", this);

            // GetColorOrDefault passes in the control's current color as the fallback, so a key
            // that is missing from the section leaves the designer color unchanged.
            labelSettings.ForeColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "DialogTitleFontColor", labelSettings.ForeColor);

            panelBottomButtonBar.BackColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "ButtonBarBackColor", panelBottomButtonBar.BackColor);
            panelBottomBarBorder.BackColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "ButtonBarBorderBackColor", panelBottomBarBorder.BackColor);

            // GetColor is checked against null and cast, unlike the calls above. When
            // "BordersColor" is absent, none of the three border panels is touched, and they keep
            // their designer colors.
            var borderColor = FlatGUI.Customization.GetColor("SettingsDialog", "BordersColor");
            if (borderColor != null)
            {
                panelTopBorder.BackColor = (Color)borderColor;
                panelVerticalBorderLeft.BackColor = (Color)borderColor;
                panelVerticalRightBorder.BackColor = (Color)borderColor;
            }

            //adapt the colors of the contained controls
            tabControlSettings.BackColor = this.BackColor;
            // This is only the fallback for the title bar. The TitleBarBackColor lookup further
            // down overrides it, and it uses this value as its default.
            panelSettingsTitle.BackColor = this.BackColor;
            tabPageGeneral.BackColor = this.BackColor;
            tabPageProcessing.BackColor = this.BackColor;
            tabPageScanning.BackColor = this.BackColor;
            tabPageUxModule.BackColor = this.BackColor;
            tabPageAppearance.BackColor = this.BackColor;
            tabPageExport.BackColor = this.BackColor;
            tabPageTouchscreen.BackColor = this.BackColor;

            // Runs after the tab pages were matched to the form, so when no title bar color is
            // configured the title bar blends with the dialog background.
            panelSettingsTitle.BackColor = FlatGUI.Customization.GetColorOrDefault("SettingsDialog", "TitleBarBackColor", panelSettingsTitle.BackColor);

            // Both folder text boxes share the "SettingsDialogTextBox" section, so a change to
            // that section restyles both at once.
            FlatGUI.Customization.Apply("SettingsDialogTextBox", textBoxCacheFolder);
            FlatGUI.Customization.Apply("SettingsDialogTextBox", textBoxWorkFolder);

            // Each label on every tab is styled from the single "SettingsDialogLabel" section. A
            // label missing from this list keeps its designer look.
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelLanguage);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelDentalNotation);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelProjectMode);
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
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQuality);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQualityStandard);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQualityAntagonist);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQualityMushbite);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQualityImpressionTray);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQualityWaxUp);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQualityGingiva);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQualityAbutment);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelMatchingQualitySitu);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelCuttingTools);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelProcessingAdvanced);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelWorkFolder);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelCacheFolder);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelDataOrientation);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelXAxis);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelYAxis);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelZAxis);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelExportAdvanced);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelDiagnosticTools);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelProjectionSize);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelProjectionSizeHeader);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelProjectionSizeValue);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelToothIllumination);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelIlluminationColors);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelTeethToKeepColor);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelTeethToRemoveColor);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelCompanyLogo);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelOptimalCompanyLogoSize);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelBusyIndicator);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelAccessibility);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelWaitSequenceDuration);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelValueWaitDuration);
            FlatGUI.Customization.Apply("SettingsDialogLabel", labelWaitDurationTimeInSeconds);


            // Only the matching quality spinners use the "SettingsDialogDomainUpDown" section.
            // Their mouse wheel behaviour comes from DomainUpDownMouseWheelHandler below.
            FlatGUI.Customization.Apply("SettingsDialogDomainUpDown", domainUpDownMatchingQualityStandard);
            FlatGUI.Customization.Apply("SettingsDialogDomainUpDown", domainUpDownMatchingQualityAntagonist);
            FlatGUI.Customization.Apply("SettingsDialogDomainUpDown", domainUpDownMatchingQualityMushbite);
            FlatGUI.Customization.Apply("SettingsDialogDomainUpDown", domainUpDownMatchingQualityImpressionTray);
            FlatGUI.Customization.Apply("SettingsDialogDomainUpDown", domainUpDownMatchingQualityWaxUp);
            FlatGUI.Customization.Apply("SettingsDialogDomainUpDown", domainUpDownMatchingQualityGingiva);
            FlatGUI.Customization.Apply("SettingsDialogDomainUpDown", domainUpDownMatchingQualityAbutment);
            FlatGUI.Customization.Apply("SettingsDialogDomainUpDown", domainUpDownMatchingQualitySitu);

            // The trackbars are styled here, while the value labels next to them are filled by
            // their ValueChanged handlers.
            FlatGUI.Customization.Apply("SettingsDialogTrackBarTemplate", trackBarReflectionBrightness);
            FlatGUI.Customization.Apply("SettingsDialogTrackBarTemplate", trackBarReflectivity);

            // The radio buttons are styled here, but their mutual exclusion is set up separately
            // in CreateRadioButtonGroups.
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonDentalNotationUNS, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonDentalNotationFDI, "", "");

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPresentationModeSingleTooth, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPresentationModeSecondDie, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPresentationModeMultiDie, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPresentationModeMultiDiePlus, "", "");

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonTextureModeDisabled, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonTextureModeMonochrome, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonTextureModeColor, "", "");

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPlasterBright, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPlasterMedium, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonPlasterDark, "", "");

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonProjectModeMultiCase, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonProjectModeOrthodontics, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonProjectModePatient, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonProjectModeUniversal, "", "");

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonDefaultTheme, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonDarkTheme, "", "");

            // Every flat check box shares one template section. The "PCM" check box below gets an
            // extra tweak afterwards.
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxEnableStandBy, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxMoveToToothPresantionPosition, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxUseStandardMouseButtonAssignment, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxAlwaysDeletePcmFiles, "", "");
            // Clearing the glow flag with &= ~ after the template has been applied removes only
            // that bit and leaves every other Effects flag the template set. Doing it before Apply
            // could let the template set it again.
            checkBoxAlwaysDeletePcmFiles.Effects &= ~Effects.GlowOnMouseOver;
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxDisplayPointcloudWhileMoving, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowMeasurementInHighResolution, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowShadowInRescanMode, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowToothNumber, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowTeethToKeep, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowTeethToRemove, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxInteriorProjecterShowLogo, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxProjectBusyIndicator, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxTextureScanWithPencilMarks, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxHighResolutionScanning, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowVerificationStepAfterEachScan, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxAlwaysUseSecondaryCamera, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxUseCuttingPlane, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxCutoutMultiDieAdapterAutomatically, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxMatchLayersAtOnce, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxAllowCuttingOnMeasurements, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxMatchingDuringScanning, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxUseAxisProjectionSettings, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxUseCacheFolder, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxAlsoSaveMeshesAsStl, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxSaveDebugData, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxExtendedLogging, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxIncludePatientNameInProjectPath, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxCreateAdditionalVestibularMesh, "", "");

            // The browse buttons share one template, and both reset buttons share the
            // "ResetCustomImageSelectionButton" section.
            FlatGUI.Customization.Apply("BrowseButtonTemplate", buttonBrowseWorkFolder, "", "");
            FlatGUI.Customization.Apply("BrowseButtonTemplate", buttonBrowseCacheFolder, "", "");

            // The wait duration trackbar reuses the same template as the two reflection trackbars
            // above.
            FlatGUI.Customization.Apply("SettingsDialogTrackBarTemplate", trackBarIlluminatedCircleDiameter);
            FlatGUI.Customization.Apply("SettingsDialogTrackBarTemplate", flatTrackBarWaitingDuration);
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowTeethToKeep, "", "");
            FlatGUI.Customization.Apply("SettingsDialogsFlatCheckBoxTemplate", checkBoxShowTeethToRemove, "", "");
            FlatGUI.Customization.Apply("BrowseButtonTemplate", buttonBrowseCompanyLogo, "", "");
            FlatGUI.Customization.Apply("ResetCustomImageSelectionButton", buttonResetCompanyLogo, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonProjectedButtonsLeft, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", radioButtonProjectedButtonsRight, "", "");


            // The combo box and its drop-down menu are separate objects, so the menu needs its own
            // section to match.
            FlatGUI.Customization.Apply("SettingsDialogComboBox", comboBoxLanguage, "", "");
            FlatGUI.Customization.Apply("SettingsDialogComboBoxMenu", comboBoxLanguage.FlatComboBoxMenu);


            // Unlike the other buttons, OK and Cancel get their text from the localized resources
            // passed in here.
            FlatGUI.Customization.Apply("SettingsDialogButtonOk", buttonOk, s_resources.OK_Button, "");
            FlatGUI.Customization.Apply("SettingsDialogButtonCancel", buttonCancel, s_resources.CancelButton, "");


            // The touchscreen tab controls reuse the same label, browse, reset and radio button
            // sections as the projector logo controls.
            FlatGUI.Customization.Apply("SettingsDialogLabel", lblTouchscreenCustomization);
            FlatGUI.Customization.Apply("SettingsDialogLabel", lblTouchscreenOptimalSize);

            FlatGUI.Customization.Apply("BrowseButtonTemplate", btnTouchscreenImageBrowse, "", "");
            FlatGUI.Customization.Apply("ResetCustomImageSelectionButton", btnTouchscreenImageReset, "", "");

            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", rbTouchscreenBackground, "", "");
            FlatGUI.Customization.Apply("SettingsDialogRadioButtonTemplate", rbTouchscreenIdleScreen, "", "");
        }

        /// <summary>
        /// Draws the current projector logo into its picture box, puts a faint checkerboard behind
        /// it so transparent areas stay visible, and enables the reset button only when a logo path
        /// exists.
        /// </summary>
        void UpdateLogoForInteriorProjector()
        {
            // ImagePath returns null when there is nothing to show. In that case the picture box
            // keeps whatever image it already had.
            FilePath path = CustomerSelectableImagesContainer.Instance.ImagePath(CustomerSelectableImagesContainer.ImageType.InteriorProjectorCompanyLogo);
            if (path != null)
            {
                // The renderer draws the image at exactly the picture box size, and new Bitmap
                // copies that result into the Image property.
                ImageRenderer renderer = ImageRendererFactory.RendererForFullPath(path);
                pictureBoxCompanyLogo.Image = new Bitmap(renderer.DrawImage(pictureBoxCompanyLogo.Size, true));
            }

            // XOR with 0xffffff inverts the red, green and blue bytes and keeps alpha. For
            // example, a white back color (255,255,255) becomes black (0,0,0) and is then drawn at
            // alpha 20.
            Color backColor = Color.FromArgb(BackColor.ToArgb() ^ 0xffffff);
            SetCheckerBoardBackground(pictureBoxCompanyLogo, Color.FromArgb(20, backColor.R, backColor.G, backColor.B), 6);

            // Reset is only meaningful when a logo path was found above.
            buttonResetCompanyLogo.Enabled = path != null;
        }

        /// <summary>
        /// Draws a preview of the touchscreen image selected by the radio buttons. A pending change
        /// in m_touchscreenChangedCustomImages takes priority over the stored setting, and a null
        /// pending path stands for the default image.
        /// </summary>
        void UpdateImageForTouchscreen()
        {
            // As long as Apply() is called, we should have a valid selected image type
            CustomerSelectableImagesContainer.ImageType selectedImage = GetSelectedTouchscreenImageType();

            // We prefer pending settings changes to the actual current setting
            bool hasPendingSettingsChange = m_touchscreenChangedCustomImages.TryGetValue(selectedImage, out var pendingPath);
            // The path is resolved in three ways: a pending custom path is used as is, a pending
            // null becomes the default image under its resource directory, and no pending entry
            // falls back to the image currently stored in the container.
            string finalPath;
            if (hasPendingSettingsChange)
            {
                // null means to use default
                if (pendingPath is null)
                {
                    // The default lookup returns a directory key and a file name. The key is
                    // resolved to a real folder and then joined with the file name.
                    var (defaultImageDirectory, defaultImage) = CustomerSelectableImagesContainer.Instance.DefaultImagePath(selectedImage).Value;
                    finalPath = Path.Combine(ResourceDirectories.GetPath(defaultImageDirectory).Path, defaultImage);
                }
                else
                    finalPath = pendingPath;
            }
            else
            {
                // The null-conditional operator turns a missing stored image into a null
                // finalPath, which the assertion below reports.
                finalPath = CustomerSelectableImagesContainer.Instance.ImagePath(selectedImage)?.Path;
            }
            // Trace.Assert stays active in builds that define TRACE, so a path that could not be
            // resolved is reported rather than passed on to the renderer.
            Trace.Assert(finalPath != null);
            // If rendering fails, the catch below drops the pending entry but leaves the previous
            // preview image in place.
            try
            {
                // The renderer draws the image at exactly the preview box size, and the copy goes
                // into the box's Image property.
                ImageRenderer renderer = ImageRendererFactory.RendererForFullPath(new FilePath(finalPath));
                pbTouchscreenImage.Image = new Bitmap(renderer.DrawImage(pbTouchscreenImage.Size, true));
            }
            catch
            {
                // Image path changed on the file system or just not found. Reset to default result
                m_touchscreenChangedCustomImages.Remove(selectedImage);
            }

            // Reset is enabled only when the container holds a custom image and no pending change
            // already asks for the default. A pending reset (null path) therefore disables it,
            // while a pending custom path does not.
            btnTouchscreenImageReset.Enabled = CustomerSelectableImagesContainer.Instance.HasCustomImage(selectedImage) && (!hasPendingSettingsChange || pendingPath != null);
            // This runs after the catch, so an entry removed there no longer counts. The restart
            // notice shows while at least one pending change remains.
            lblTouchscreenRestartRequired.Visible = m_touchscreenChangedCustomImages.Count > 0;
        }

        /// <summary>
        /// Builds a 2·size square tile with the top-left and bottom-right size×size cells filled
        /// and the other two cells left transparent, then tiles it over the box. With size 6 that
        /// gives a 12×12 tile of 6-pixel squares.
        /// </summary>
        static void SetCheckerBoardBackground(PictureBox box, Color col, int size)
        {
            // A new Bitmap starts fully transparent, so only the two filled cells carry color and
            // the box's own back color shows through the others.
            Bitmap bmp = new Bitmap(size * 2, size * 2);
            using (var brush = new SolidBrush(col))
            {
                using (var gfx = Graphics.FromImage(bmp))
                {
                    gfx.FillRectangle(brush, 0, 0, size, size);
                    gfx.FillRectangle(brush, size, size, size, size);
                }
            }
            // The brush and graphics objects are disposed by the using blocks, but the bitmap
            // itself stays in use as the background image.
            box.BackgroundImage = bmp;
            box.BackgroundImageLayout = ImageLayout.Tile;
        }

        /// <summary>
        /// Creates eight groups. Each list returned by CreateGroup is shared by the buttons
        /// assigned to it, so checking one button affects only the other buttons in the same list,
        /// and buttons in different groups stay independent.
        /// </summary>
        void CreateRadioButtonGroups()
        {
            // SOLHDNESCANSW-15619:
            // FlatRadioButton initially had the boolean "Checked" property which now has been migrated to the flags property.
            // Since the cancel action of the settings dialog will restore the settings to the initial state, causing the sections to be redrawn,
            // the flag due to instanciation will be lost.
            // Instanciation of the group will induce the settings dialog to check the previously selected radio button of the setting in the respective group

            List<FlatRadioButton> groupA = FlatRadioButton.CreateGroup();
            // Dental notation choice: FDI and UNS.
            radioButtonDentalNotationFDI.RadioButtonsGroup = groupA;
            radioButtonDentalNotationUNS.RadioButtonsGroup = groupA;

            List<FlatRadioButton> groupB = FlatRadioButton.CreateGroup();
            // Presentation mode choice: single tooth, second die, multi die and multi die plus.
            radioButtonPresentationModeSingleTooth.RadioButtonsGroup = groupB;
            radioButtonPresentationModeSecondDie.RadioButtonsGroup = groupB;
            radioButtonPresentationModeMultiDie.RadioButtonsGroup = groupB;
            radioButtonPresentationModeMultiDiePlus.RadioButtonsGroup = groupB;

            List<FlatRadioButton> groupC = FlatRadioButton.CreateGroup();
            // Texture mode choice: disabled, monochrome and color.
            radioButtonTextureModeDisabled.RadioButtonsGroup = groupC;
            radioButtonTextureModeMonochrome.RadioButtonsGroup = groupC;
            radioButtonTextureModeColor.RadioButtonsGroup = groupC;

            List<FlatRadioButton> groupD = FlatRadioButton.CreateGroup();
            // Plaster appearance choice: bright, medium and dark.
            radioButtonPlasterBright.RadioButtonsGroup = groupD;
            radioButtonPlasterMedium.RadioButtonsGroup = groupD;
            radioButtonPlasterDark.RadioButtonsGroup = groupD;

            List<FlatRadioButton> groupE = FlatRadioButton.CreateGroup();
            // Project mode choice: multi case, orthodontics, patient and universal.
            radioButtonProjectModeMultiCase.RadioButtonsGroup = groupE;
            radioButtonProjectModeOrthodontics.RadioButtonsGroup = groupE;
            radioButtonProjectModePatient.RadioButtonsGroup = groupE;
            radioButtonProjectModeUniversal.RadioButtonsGroup = groupE;

            List<FlatRadioButton> groupF = FlatRadioButton.CreateGroup();
            // Side on which the projected buttons appear.
            radioButtonProjectedButtonsLeft.RadioButtonsGroup = groupF;
            radioButtonProjectedButtonsRight.RadioButtonsGroup = groupF;

            List<FlatRadioButton> groupG = FlatRadioButton.CreateGroup();
            // Theme choice: default and dark.
            radioButtonDefaultTheme.RadioButtonsGroup = groupG;
            radioButtonDarkTheme.RadioButtonsGroup = groupG;

            List<FlatRadioButton> groupH = FlatRadioButton.CreateGroup();
            // This group drives GetSelectedTouchscreenImageType, which UpdateImageForTouchscreen
            // uses to pick which image to preview.
            rbTouchscreenBackground.RadioButtonsGroup = groupH;
            rbTouchscreenIdleScreen.RadioButtonsGroup = groupH;
        }

        #endregion

        #region Events
        /// <summary>
        /// Moves a spinner exactly one item per wheel event, whatever the size of the delta. A
        /// positive delta steps up, and a delta of zero or less steps down.
        /// </summary>
        private void DomainUpDownMouseWheelHandler(object sender, MouseEventArgs e)
        {
            // The handler assumes it is attached only to DomainUpDown controls, and the cast below
            // assumes WinForms supplies HandledMouseEventArgs for wheel events.
            DomainUpDown thisControl = (DomainUpDown)sender;
            ((HandledMouseEventArgs)e).Handled = true;

            // Setting Handled first stops the control's default wheel handling, so only the single
            // step below is applied.
            if (e.Delta > 0)
            {
                thisControl.UpButton();
            }
            else
            {
                thisControl.DownButton();
            }
        }

        /// <summary>
        /// Shows or hides the five logo controls together, so the label, preview and both buttons
        /// never appear separately.
        /// </summary>
        private void ShowCustomLogoForProjectorSection(bool show)
        {
            labelOptimalCompanyLogoSize.Visible = show;
            buttonResetCompanyLogo.Visible = show;
            buttonBrowseCompanyLogo.Visible = show;
            pictureBoxCompanyLogo.Visible = show;
            labelCompanyLogo.Visible = show;
        }

        /// <summary>
        /// Mirrors the trackbar position as an integer in the label beside it, keeping the number
        /// in step while the slider is dragged.
        /// </summary>
        private void trackBarReflectionBrightness_ValueChanged(object sender, EventArgs e)
        {
            labelReflectionBrightnessValue.Text = trackBarReflectionBrightness.Value.ToString();
        }

        /// <summary>
        /// Same pattern as the brightness trackbar, for reflectivity.
        /// </summary>
        private void trackBarReflectivity_ValueChanged(object sender, EventArgs e)
        {
            labelReflectivityValue.Text = trackBarReflectivity.Value.ToString();
        }

        /// <summary>
        /// Shared click handler for the color buttons. The dialog opens on the button's current
        /// back color, and that back color is replaced only when the user confirms with OK.
        /// </summary>
        private void anyColorPickingButton_Clicked(object sender, EventArgs e)
        {
            ColorDialog colorDlg = new ColorDialog();
            // The sender is cast to Button, so this handler assumes it is attached only to Button
            // controls.
            Button caller = (Button)sender;
            colorDlg.Color = caller.BackColor;
            if (colorDlg.ShowDialog() == DialogResult.OK)
            {
                // The chosen color is kept in the button's own BackColor, and closing the dialog
                // with Cancel leaves it unchanged.
                caller.BackColor = colorDlg.Color;
            }
            
        }
        #endregion
    }
}
