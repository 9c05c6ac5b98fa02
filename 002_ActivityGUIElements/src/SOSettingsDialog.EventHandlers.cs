/*
 * Event handlers for the settings dialog, which keep dependent controls enabled only while their
 * controlling checkbox or radio button allows it, fill path fields from folder and file pickers,
 * and validate on close. On an OK close each failed check shows its own message and cancels the
 * close, and UpdateSettings runs only if every check passed. A new company logo is copied into the
 * user resources folder and registered with CustomerSelectableImagesContainer at once. Touchscreen
 * image choices are only staged in m_touchscreenChangedCustomImages, where null marks a pending
 * reset, and SetTouchscreenCustomImageFile renders one chosen image into the user resources folder
 * and registers it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Records;
using SO.Resources;
using ActivityGUIElements.FlatGUI.ImageRendering;
using SO.ApplicationSettings.Properties;
using SO_Reflection;
using BelvoVex;
using Tools;
using Settings = SO.ApplicationSettings.Properties.Settings;
using Microsoft.WindowsAPICodePack.Dialogs;
using SO.ScannerInfo;

namespace ActivityGUIElements
{
	public partial class SOSettingsDialog : Form, ISettingsDialog
	{
		/// <summary>
		/// The three axis combos can be edited only while the override is checked;
		/// GetSelectedTransformationType does not read them when it is unchecked.
		/// </summary>
		private void checkBoxUseAxisProjectionSettings_CheckedChanged( object sender, EventArgs e )
		{
			comboBoxProjectXAxisOnto.Enabled = checkBoxUseAxisProjectionSettings.Checked;
			comboBoxProjectYAxisOnto.Enabled = checkBoxUseAxisProjectionSettings.Checked;
			comboBoxProjectZAxisOnto.Enabled = checkBoxUseAxisProjectionSettings.Checked;
		}

		private void buttonBrowseWorkFolder_Click(object sender, EventArgs e)
		{
			// The picker opens at whatever the text box holds, and the text box changes only on
			// OK, so cancelling keeps the previous value.
			CommonOpenFileDialog folderBrowserDialog = new CommonOpenFileDialog
				{
					IsFolderPicker = true,
					DefaultDirectory = textBoxWorkFolder.Text
				};

			if (
				folderBrowserDialog.ShowDialog() == CommonFileDialogResult.Ok) 
			{
				textBoxWorkFolder.Text = folderBrowserDialog.FileName;
			}
		}

		private void buttonBrowseCacheFolder_Click(object sender, EventArgs e)
		{
			CommonOpenFileDialog folderBrowserDialog = new CommonOpenFileDialog
			{
				IsFolderPicker = true,
				DefaultDirectory = textBoxCacheFolder.Text
			};

			if (
				folderBrowserDialog.ShowDialog() == CommonFileDialogResult.Ok)
			{
				textBoxCacheFolder.Text = folderBrowserDialog.FileName;
			}
		}

		/// <summary>
		/// Checks run only when the dialog is closing with OK; any other result closes without
		/// validating or saving.
		/// </summary>
		private void NewSettingsDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				try
				{
					FolderPath newWorkFolder = new FolderPath(textBoxWorkFolder.Text);

					// The work folder is tested only when it differs from the stored repository
					// path, so an unchanged path passes even if it is no longer writable.
					if (new FolderPath(Settings.Default.ProjectRepositoryExtendedPath.FullName) != newWorkFolder)
					{
						if(! FolderPath.IsAbsolutePath(newWorkFolder))
						{
							// A relative path is rejected by throwing, so it ends in the same
							// catch and message as a failed write test or a path the FolderPath
							// constructor refuses.
							throw new InvalidDataException();
						}

						SO_System.TestWritePermission(newWorkFolder);
					}
				}
				catch (Exception _)
				{
					MessageBox.Show(String.Format("The work folder {0} cannot be used", textBoxWorkFolder.Text), s_resources.InvalidPath, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}

				// The cache folder is checked only when the cache is in use.
				if (checkBoxUseCacheFolder.Checked)
				try
				{
					FolderPath newWorkFolder = new FolderPath(textBoxCacheFolder.Text);

					// Unlike the work folder, the cache folder gets no absolute-path check, only
					// the write test, and only when it differs from the stored FileCachePath.
					if (new FolderPath(Settings.Default.FileCachePath) != newWorkFolder)
					{
						SO_System.TestWritePermission(newWorkFolder);
					}
				}
				catch (Exception _)
				{
					MessageBox.Show(String.Format("The cache folder {0} cannot be used", textBoxCacheFolder.Text), s_resources.InvalidPath, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}

				// Null means the three combos do not name each axis exactly once; for example X,
				// X, Z gives "XXZ".
				if (GetSelectedTransformationType() == null)
				{
					MessageBox.Show(s_resources.ErrorInvalidTransformation, s_resources.DataOrientation, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}

				// Each check above can set Cancel on its own, so one close can show several
				// messages, but settings are written only when none failed.
				if (!e.Cancel)
				{
					UpdateSettings();
				}
			}
		}

		private void checkBoxUseCacheFolder_CheckedChanged( object sender, EventArgs e )
		{
			buttonBrowseCacheFolder.Enabled = checkBoxUseCacheFolder.Checked;
			textBoxCacheFolder.Enabled = checkBoxUseCacheFolder.Checked;
		}

		private void radioButtonTextureModeDisabled_ToggleChanged( object sender, bool toggled )
		{
			// Pencil marks can be chosen only while texture mode is not disabled.
			checkBoxTextureScanWithPencilMarks.Enabled = ! radioButtonTextureModeDisabled.Toggled;
		}

		private void SOSettingsDialog_Load( object sender, EventArgs e )
		{
			Screen screen = Screen.FromControl( this );
			// Centres the dialog horizontally from the working-area width and places its top edge
			// at y = 1.
			this.Location = new Point( screen.WorkingArea.Width / 2 - this.Width / 2, 1 );
		}

		private void buttonBrowseCompanyLogo_Click( object sender, EventArgs e )
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.InitialDirectory = Settings.Default.ProjectRepositoryExtendedPath.FullName;
			ofd.Filter = "Image files (*.jpg; *.png; *.svg)|*.jpg; *.png; *.svg";
			ofd.RestoreDirectory = true;
			ofd.Multiselect = false;

			if ( ofd.ShowDialog() == DialogResult.OK )
			{
				// Stops if the chosen file no longer exists by the time the dialog returns.
				if (!File.Exists(ofd.FileNames[0]))
				{
					return;
				}

				// Picking the logo that is already registered changes nothing.
				if (String.Equals(ofd.FileNames[0], CustomerSelectableImagesContainer.Instance.ImagePath(CustomerSelectableImagesContainer.ImageType.InteriorProjectorCompanyLogo).Path, StringComparison.InvariantCultureIgnoreCase))
				{
					return;
				}

				FilePath logoPath = new FilePath(ofd.FileNames[0]);
				// The copy keeps the source file name, so two logos with the same name in
				// different folders end up as the same destination file.
				String destPath = Path.Combine(ResourceDirectories.UserResourcesDir.Path, Path.GetFileName(logoPath.Path));

				if (!ResourceDirectories.UserResourcesDir.FolderExists())
				{
					// if path does not exist, no image has ever been changed and we have to create first
					Directory.CreateDirectory(ResourceDirectories.UserResourcesDir.Path);
				}
				
				// A file picked from the destination folder is already in place and is its own source.
				if (!String.Equals(Path.GetFullPath(logoPath.Path), Path.GetFullPath(destPath), StringComparison.InvariantCultureIgnoreCase))
				{
					// The old copy is deleted first, and Copy then runs with overwrite set.
					if( File.Exists( destPath) )
					{
						File.Delete( destPath );
					}
					File.Copy( logoPath.Path, destPath, true );
				}

				// The container is given the copied file, not the original, and the preview is
				// refreshed from it.
				CustomerSelectableImagesContainer.Instance.SetCustomImagePath(CustomerSelectableImagesContainer.ImageType.InteriorProjectorCompanyLogo, new FilePath(destPath));
				UpdateLogoForInteriorProjector();
			}
		}

		private void buttonResetCompanyLogo_Click( object sender, EventArgs e )
		{
			CustomerSelectableImagesContainer.Instance.SetCustomImagePath(CustomerSelectableImagesContainer.ImageType.InteriorProjectorCompanyLogo, null);
			UpdateLogoForInteriorProjector();
		}

		private void checkBoxShowTeethToKeep_CheckedChanged( object sender, EventArgs e )
		{
			buttonTeethToKeepColor.Enabled = checkBoxShowTeethToKeep.Checked;
			labelTeethToKeepColor.Enabled = checkBoxShowTeethToKeep.Checked;
		}

		private void checkBoxShowTeethToRemove_CheckedChanged( object sender, EventArgs e )
		{
			buttonTeethToRemoveColor.Enabled = checkBoxShowTeethToRemove.Checked;
			labelTeethToRemoveColor.Enabled = checkBoxShowTeethToRemove.Checked;
		}

		private void RadioThemesButtonToggled( object sender, bool toggled )
		{
			// The default theme radio maps to 0 and any other to 1, and this is compared with the
			// stored ThemeType; for example, default toggled with ThemeType 1 shows the restart
			// hint.
			bool themeChanged = ! (((radioButtonDefaultTheme.Toggled) ? 0 : 1) == (int)Settings.Default.ThemeType);
			labelRestartToActivateTheme.Location = new Point( panelThemes.Left, panelThemes.Bottom + 5 );
			labelRestartToActivateTheme.Visible = themeChanged;
		}

		private void trackBarIlluminatedCircleDiameter_ValueChanged( object sender, EventArgs e )
		{
			// "0.0#" always shows one decimal and a second only if needed; step 5 shows "3.5".
			labelProjectionSizeValue.Text = trackBarIlluminatedCircleDiameterStepToMillimeter( trackBarIlluminatedCircleDiameter.Value ).ToString("0.0#");
		}

		private int trackBarIlluminatedCircleDiameterMillimeterToStep( double mm )
		{
			// Gives half-millimetre steps: step = 2 × (mm − 1), truncated, then clamped to the
			// track bar range; 3.7 mm gives 5.4, then 5, which reads back as 3.5 mm.
			return Math.Max( trackBarIlluminatedCircleDiameter.Minimum, Math.Min( trackBarIlluminatedCircleDiameter.Maximum, (int)( 2.0 * (mm-1.0) ) ) );
		}

		private static double trackBarIlluminatedCircleDiameterStepToMillimeter( int step )
		{
			// Inverse of the conversion above: step 0 is 1.0 mm and each step adds 0.5 mm.
			return (double) step / 2.0 + 1.0;
		}

		private void TouchscreenSelectedImageTypeChanged( object sender, bool e )
		{
			UpdateImageForTouchscreen();
		}

		private CustomerSelectableImagesContainer.ImageType GetSelectedTouchscreenImageType()
		{
			if ( rbTouchscreenBackground.Toggled ) return CustomerSelectableImagesContainer.ImageType.ComplexTouchscreenBackground;
			if ( rbTouchscreenIdleScreen.Toggled ) return CustomerSelectableImagesContainer.ImageType.ComplexTouchscreenLogo;

			// Both browse and reset go through this, so neither radio being toggled makes them
			// throw.
			throw new ArgumentException( "One of the touchscreen image radio buttons must be toggled!" );
		}

		private void btnTouchscreenImageBrowse_Click( object sender, EventArgs e )
		{
			CustomerSelectableImagesContainer.ImageType imgType = GetSelectedTouchscreenImageType();

			CommonOpenFileDialog ofd = new CommonOpenFileDialog
			{
				EnsureFileExists = true
			};
			ofd.Filters.Add(new CommonFileDialogFilter("Image files", "*.jpg; *.png; *.svg"));

			if (ofd.ShowDialog() == CommonFileDialogResult.Ok)
			{
				// Only the original file path is staged here; the container is not changed yet.
				m_touchscreenChangedCustomImages[imgType] = ofd.FileName;
				UpdateImageForTouchscreen();
			}
		}

		private void btnTouchscreenImageReset_Click( object sender, EventArgs e )
		{
			CustomerSelectableImagesContainer.ImageType imgType = GetSelectedTouchscreenImageType();

			// A reset is staged as null only if there is a custom image to remove; otherwise any
			// staged choice is simply dropped, leaving nothing pending for this type.
			if ( CustomerSelectableImagesContainer.Instance.HasCustomImage( imgType ) )
			{
				m_touchscreenChangedCustomImages[imgType] = null;
			}
			else
			{
				m_touchscreenChangedCustomImages.Remove( imgType );
			}

			UpdateImageForTouchscreen();
		}

		private static void SetTouchscreenCustomImageFile( CustomerSelectableImagesContainer.ImageType type, String path )
		{
			// Null clears the custom image for the type.
			if ( path == null )
			{
				CustomerSelectableImagesContainer.Instance.SetCustomImagePath( type, null );
				return;
			}

			if ( ! File.Exists( path ) )
			{
				return; // Silently ignore non existant files.
			}

			// Images for the touchscreen are copied into the user resources directory.
			String touchscreenImgDir = Path.Combine( ResourceDirectories.UserResourcesDir.Path, "Touchscreen" );
			// The target name is the default image's file name, in a Touchscreen subfolder, so
			// each type keeps a single custom file that every new choice replaces.
			String newFilePath = Path.Combine( touchscreenImgDir, Path.GetFileName( CustomerSelectableImagesContainer.Instance.DefaultImagePath( type ).Value.Item2 ) );
			CustomerSelectableImagesContainer.Instance.SetCustomImagePath( type, new FilePath( newFilePath ) );

			// A source that is already the target file has been registered above and needs no new
			// rendering.
			if ( String.Equals( path, newFilePath, StringComparison.InvariantCultureIgnoreCase ) ) return;

			ImageRenderer imgRenderer = ImageRendererFactory.RendererForFullPath( new FilePath( path ) );

			// The source, whatever its format, is drawn at the touchscreen display resolution
			// before being saved to the target path.
			Bitmap bitmap = new Bitmap( imgRenderer.DrawImage( DeviceInfo.ComplexTouchscreenDisplayResolution, true ) );

			Directory.CreateDirectory( Path.GetDirectoryName( newFilePath ) );
			bitmap.Save( newFilePath );
		}

		private void flatTrackBarWaitingDuration_ValueChanged(object sender, EventArgs e)
		{
			labelValueWaitDuration.Text = flatTrackBarWaitingDuration.Value.ToString();
		}

		private MeshTransformation? GetSelectedTransformationType()
		{
		    // The combos list each axis as a pair: even indexes are positive and odd are negative,
		    // and indexes 0–1 are X, 2–3 are Y and 4–5 are Z.
		    bool IsNegative(ComboBox comboBox)
		    {
		        switch (comboBox.SelectedIndex)
		        {
		            case 0:
		            case 2:
		            case 4:
		                return false;
		            case 1:
		            case 3:
		            case 5:
		                return true;
		            default:
		                // Any other index, including −1 when nothing is selected, throws instead
		                // of returning a value.
		                throw new ArgumentOutOfRangeException("comboBox");
		        }
		    }

		    char GetChar(ComboBox comboBox)
		    {
		        switch (comboBox.SelectedIndex)
		        {
		            case 0:
		            case 1:
		                return 'X';
		            case 2:
		            case 3:
		                return 'Y';
		            case 4:
		            case 5:
		                return 'Z';
		            default:
		                throw new ArgumentOutOfRangeException("comboBox");
		        }
		    }

		    // When the override is unchecked, default(MeshTransformation) is returned without
		    // reading the combos.
		    if (!checkBoxUseAxisProjectionSettings.Checked)
				return default(MeshTransformation);

		    // For example, indexes 3, 0 and 4 give "YXZ" with negation flags true, false, false.
		    var transformation = $"{GetChar(comboBoxProjectXAxisOnto)}{GetChar(comboBoxProjectYAxisOnto)}{GetChar(comboBoxProjectZAxisOnto)}";
		    XyzTransformationTypes? transformationType;
			switch (transformation)
			{
				case "XYZ":
					transformationType = XyzTransformationTypes.XYZ;
					break;
				case "XZY":
					transformationType = XyzTransformationTypes.XZY;
					break;
				case "YXZ":
					transformationType = XyzTransformationTypes.YXZ;
					break;
				case "YZX":
					transformationType = XyzTransformationTypes.YZX;
					break;
				case "ZXY":
					transformationType = XyzTransformationTypes.ZXY;
					break;
				case "ZYX":
					transformationType = XyzTransformationTypes.ZYX;
					break;
				default:
					transformationType = null;
					break;
			}

			if (transformationType == null)
				return null;

		    return new MeshTransformation(
		        transformationType.Value,
                IsNegative( comboBoxProjectXAxisOnto ),
                IsNegative( comboBoxProjectYAxisOnto ),
                IsNegative( comboBoxProjectZAxisOnto ) );
		}

		/// <summary>
		/// The designer's components container is disposed only on an explicit Dispose, before the
		/// base Form releases its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
