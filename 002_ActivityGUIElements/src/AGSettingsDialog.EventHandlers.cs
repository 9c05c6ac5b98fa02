/*
 * Event handlers for the settings dialog, covering its theme radio buttons, value trackbars, color
 * buttons, folder pickers and cache-folder toggle, plus two methods that swap designer buttons for
 * flat-styled ones. The folder text boxes filled by the browse handlers are read back by
 * NewSettingsDialog_FormClosing. On an OK close it validates the work and cache folders and calls
 * UpdateSettings only when neither check cancelled the close. A failed check keeps the dialog open
 * so the user can correct the path.
 */
using SO;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Properties;
using BelvoVex;

using System;

using SO_Reflection;

using ActivityGUIElements.FlatGUI;
using System.Collections.Generic;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.IO;

namespace ActivityGUIElements
{
    using Rectangle = System.Drawing.Rectangle;

    public partial class AGSettingsDialog : System.Windows.Forms.Form, ISettingsDialog
    {
        private void ReplaceCancelButton()
        {
            // The replacement keeps the old button's position and Cancel result, so closing with
            // it skips the OK-only validation in FormClosing.
            var newCancelButton = new FlatGUI.FlatImageButton { AutoSize = false };

            FlatGUI.Customization.Apply(
                "SettingsDialogButtonCancel",
                newCancelButton,
                s_resources.CancelButton,
                string.Empty);

            newCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            newCancelButton.Text = s_resources.CancelButton;
            newCancelButton.Location = this.buttonCancel.Location;
            panelBottomButtonBar.Controls.Add(newCancelButton);
            // The new button is added before the designer button is removed, so the bar is never
            // left without a cancel button.
            panelBottomButtonBar.Controls.Remove(this.buttonCancel);
        }

        private void ReplaceBrowseWorkDirButton()
        {
            var newBrowseButton = new FlatGUI.FlatImageButton { AutoSize = false};

            FlatGUI.Customization.Apply(
                nameof(Settings.Default.BrowseButtonTemplate),
                newBrowseButton,
                string.Empty,
                string.Empty);

            newBrowseButton.Text = string.Empty;
            newBrowseButton.Location = this.buttonBrowseWorkFolder.Location;
            newBrowseButton.Size = this.buttonBrowseWorkFolder.Size;

            // Reusing the existing click handler makes the flat button open the same folder picker
            // and fill textBoxWorkFolder.
            newBrowseButton.Click += buttonBrowseWorkFolder_Click;

            this.tabPageExport.Controls.Add(newBrowseButton);
            this.tabPageExport.Controls.Remove(this.buttonBrowseWorkFolder);
        }
        private void DomainUpDownMouseWheelHandler(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var ctrl = (System.Windows.Forms.DomainUpDown)sender;
            ((System.Windows.Forms.HandledMouseEventArgs)e).Handled = true;
            // A positive Delta steps up; zero or negative steps down.
            if (e.Delta > 0)
                ctrl.UpButton();
            else
                ctrl.DownButton();
        }

        private void RadioThemesButtonToggled(object sender, bool toggled)
        {
            // Each theme radio button carries its ThemeTypes value in Tag.
            var currentTheme = ((ThemeTypes)((FlatGUI.FlatRadioButton)sender).Tag);
            if (toggled)
            {
                // The hint shows only when the chosen theme differs from the saved ThemeType.
                // Reselecting the saved theme hides it again. Events for a button being untoggled
                // are ignored.
                var restartToActivateTheme = currentTheme != Settings.Default.ThemeType;
                this.labelRestartToActivateTheme.Location = new System.Drawing.Point(this.panelThemes.Left, this.panelThemes.Bottom + 5);
                this.labelRestartToActivateTheme.Visible = restartToActivateTheme;
            }
        }

        private void trackBarReflectionBrightness_ValueChanged(object sender, EventArgs e)
        {
            this.labelReflectionBrightnessValue.Text = trackBarReflectionBrightness.Value.ToString();
        }

        private void trackBarReflectivity_ValueChanged(object sender, EventArgs e)
        {
            this.labelReflectivityValue.Text = trackBarReflectivity.Value.ToString();
        }

        private void anyColorPickingButton_Clicked(object sender, EventArgs e)
        {
            var colorDialog = new System.Windows.Forms.ColorDialog();
            var button = ((System.Windows.Forms.Button)sender);
            // The picker opens on the button's current BackColor, and the button's BackColor is
            // where the chosen color is kept.
            colorDialog.Color = button.BackColor;
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                button.BackColor = colorDialog.Color;
            }
        }

        private void buttonBrowseWorkFolder_Click(object sender, EventArgs e)
        {
            var dialog = new CommonOpenFileDialog() { IsFolderPicker = true};
            // The picker starts at the typed path. The text box changes only when the user
            // confirms with Ok.
            dialog.DefaultDirectory = this.textBoxWorkFolder.Text;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                this.textBoxWorkFolder.Text = dialog.FileName;
            }

        }

        private void buttonBrowseCacheFolder_Click(object sender, EventArgs e)
        {
            var dialog = new CommonOpenFileDialog() { IsFolderPicker = true };
            dialog.DefaultDirectory = this.textBoxCacheFolder.Text;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                this.textBoxCacheFolder.Text = dialog.FileName;
            }
        }

        private void NewSettingsDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Validation runs only for an OK result, so Cancel or the window's close box closes
            // without checks or saving.
            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // check if repository folder path is valid
                try
                {
                    var repositoryFolder = new FolderPath(this.textBoxWorkFolder.Text);
                    // A path equal to the saved repository path is accepted without checks. Only a
                    // changed path must be absolute and pass the write-permission test.
                    if(new FolderPath(Settings.Default.ProjectRepositoryExtendedPath.FullName) != repositoryFolder)
                    {
                        if (!FolderPath.IsAbsolutePath(repositoryFolder))
                        {
                            throw new InvalidDataException();
                        }
                        else
                        {
                            SO_Reflection.SO_System.TestWritePermission(repositoryFolder);
                        }
                    }
                }
                catch(Exception) 
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("The work folder {0} cannot be used", this.textBoxWorkFolder.Text), s_resources.InvalidPath, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    e.Cancel = true;
                }

                // check if cache folder path is valid, only when the cache folder is in use
                if (this.checkBoxUseCacheFolder.Checked)
                try
                {
                    var cachingFolder = new FolderPath(this.textBoxCacheFolder.Text);
                    // As with the work folder, an unchanged cache path skips the write-permission
                    // test.
                    if (new FolderPath(Settings.Default.FileCachePath) != cachingFolder)
                    {
                        SO_System.TestWritePermission(cachingFolder);
                    }
                }
                catch(Exception) 
                {
                    System.Windows.Forms.MessageBox.Show(string.Format("The cache folder {0} cannot be used", this.textBoxCacheFolder.Text), s_resources.InvalidPath, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    e.Cancel = true;
                }

                // e.Cancel may already be set by either check, so settings are saved only when
                // both folders passed.
                if(!e.Cancel) UpdateSettings();
            }
        }

        private void checkBoxUseCacheFolder_CheckedChanged(object sender, EventArgs e)
        {
            // The controls stay enabled only while the box is checked, matching the condition
            // FormClosing uses for the cache-folder check.
            this.buttonBrowseCacheFolder.Enabled = this.checkBoxUseCacheFolder.Checked;
            this.textBoxCacheFolder.Enabled = this.checkBoxUseCacheFolder.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the components container and everything it holds only on explicit disposal,
            // then lets the base Form clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
