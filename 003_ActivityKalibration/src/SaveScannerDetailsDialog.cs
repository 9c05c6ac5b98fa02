using System;
using System.Drawing;
using System.Windows.Forms;
using RalsaVia;
using BelvoVex;

namespace ActivityKalibration
{
    /// <summary>
    /// This is a form used for collecting calibration details from the user.
    /// </summary>
    internal sealed class SaveScannerDetailsDialog : Form
    {
        /// <summary>
        /// This constructor creates and initializes a new instance of the class.
        /// </summary>
        /// <param name="currentScanner">the scanner whose details are to be set</param>
        public SaveScannerDetailsDialog( ActivityControl.Scanner currentScanner )
        {
            // Cleared before InitializeComponent because the designer code wires TextChanged
            // handlers that call updateInterface, and the guard there must skip them until loading
            // has finished.
            myIsLoaded = false;
            InitializeComponent();
            myScanner = currentScanner;
        }

        /// <summary>
        /// This method creates and lays out the controls of this window.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSensorIDEEPROMValue = new Label();
            this.integralTextBoxSensorIDModelNum = new IntegralTextBox();
            this.integralTextBoxSensorIDRevision = new IntegralTextBox();
            this.integralTextBoxSensorIDProdNum = new IntegralTextBox();
            this.integralTextBoxSensorIDYear = new IntegralTextBox();
            this.labelSensorIDDash2 = new Label();
            this.labelSensorIDDash1 = new Label();
            this.labelSensorIDPeriod = new Label();
            this.labelSensorIDNew = new Label();
            this.labelSensorIDEEPROM = new Label();
            this.labelSensorIDPrefix = new Label();
            this.textBoxScannerHashesMatch = new TextBox();
            this.labelScannerCalPath = new Label();
            this.folderPathTextBoxCalibrationDir = new FolderPathTextBox();
            this.buttonScannerCalPathBrowse = new Button();
            this.buttonScannerUpdate = new Button();
            this.groupBoxSensorDetails = new GroupBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.groupBoxSensorDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSensorIDEEPROMValue
            // 
            this.labelSensorIDEEPROMValue.AutoSize = true;
            this.labelSensorIDEEPROMValue.BorderStyle = BorderStyle.Fixed3D;
            this.labelSensorIDEEPROMValue.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelSensorIDEEPROMValue.Location = new Point( 113, 84 );
            this.labelSensorIDEEPROMValue.Name = "labelSensorIDEEPROMValue";
            this.labelSensorIDEEPROMValue.Size = new Size( 175, 20 );
            this.labelSensorIDEEPROMValue.TabIndex = 132;
            this.labelSensorIDEEPROMValue.Text = "SO-202XX.XX-XX-XXXX";
            // 
            // integralTextBoxSensorIDModelNum
            // 
            this.integralTextBoxSensorIDModelNum.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.integralTextBoxSensorIDModelNum.Location = new Point( 151, 115 );
            this.integralTextBoxSensorIDModelNum.MaxLength = 2;
            this.integralTextBoxSensorIDModelNum.Name = "integralTextBoxSensorIDModelNum";
            this.integralTextBoxSensorIDModelNum.Size = new Size( 23, 24 );
            this.integralTextBoxSensorIDModelNum.TabIndex = 143;
            this.integralTextBoxSensorIDModelNum.TextChanged += new EventHandler( this.integralTextBoxSensorIDModelNum_TextChanged );
            // 
            // integralTextBoxSensorIDRevision
            // 
            this.integralTextBoxSensorIDRevision.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.integralTextBoxSensorIDRevision.Location = new Point( 181, 115 );
            this.integralTextBoxSensorIDRevision.MaxLength = 2;
            this.integralTextBoxSensorIDRevision.Name = "integralTextBoxSensorIDRevision";
            this.integralTextBoxSensorIDRevision.Size = new Size( 23, 24 );
            this.integralTextBoxSensorIDRevision.TabIndex = 145;
            this.integralTextBoxSensorIDRevision.TextChanged += new EventHandler( this.integralTextBoxSensorIDRevision_TextChanged );
            // 
            // integralTextBoxSensorIDProdNum
            // 
            this.integralTextBoxSensorIDProdNum.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.integralTextBoxSensorIDProdNum.Location = new Point( 248, 115 );
            this.integralTextBoxSensorIDProdNum.MaxLength = 4;
            this.integralTextBoxSensorIDProdNum.Name = "integralTextBoxSensorIDProdNum";
            this.integralTextBoxSensorIDProdNum.Size = new Size( 40, 24 );
            this.integralTextBoxSensorIDProdNum.TabIndex = 149;
            this.integralTextBoxSensorIDProdNum.TextChanged += new EventHandler( this.integralTextBoxSensorIDProdNo_TextChanged );
            // 
            // integralTextBoxSensorIDYear
            // 
            this.integralTextBoxSensorIDYear.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.integralTextBoxSensorIDYear.Location = new Point( 214, 115 );
            this.integralTextBoxSensorIDYear.MaxLength = 2;
            this.integralTextBoxSensorIDYear.Name = "integralTextBoxSensorIDYear";
            this.integralTextBoxSensorIDYear.Size = new Size( 23, 24 );
            this.integralTextBoxSensorIDYear.TabIndex = 147;
            this.integralTextBoxSensorIDYear.TextChanged += new EventHandler( this.integralTextBoxSensorIDYear_TextChanged );
            // 
            // labelSensorIDDash2
            // 
            this.labelSensorIDDash2.AutoSize = true;
            this.labelSensorIDDash2.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelSensorIDDash2.Location = new Point( 236, 118 );
            this.labelSensorIDDash2.Name = "labelSensorIDDash2";
            this.labelSensorIDDash2.Size = new Size( 14, 18 );
            this.labelSensorIDDash2.TabIndex = 148;
            this.labelSensorIDDash2.Text = "-";
            // 
            // labelSensorIDDash1
            // 
            this.labelSensorIDDash1.AutoSize = true;
            this.labelSensorIDDash1.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelSensorIDDash1.Location = new Point( 203, 118 );
            this.labelSensorIDDash1.Name = "labelSensorIDDash1";
            this.labelSensorIDDash1.Size = new Size( 14, 18 );
            this.labelSensorIDDash1.TabIndex = 146;
            this.labelSensorIDDash1.Text = "-";
            // 
            // labelSensorIDPeriod
            // 
            this.labelSensorIDPeriod.AutoSize = true;
            this.labelSensorIDPeriod.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelSensorIDPeriod.Location = new Point( 172, 118 );
            this.labelSensorIDPeriod.Name = "labelSensorIDPeriod";
            this.labelSensorIDPeriod.Size = new Size( 13, 18 );
            this.labelSensorIDPeriod.TabIndex = 144;
            this.labelSensorIDPeriod.Text = ".";
            // 
            // labelSensorIDNew
            // 
            this.labelSensorIDNew.AutoSize = true;
            this.labelSensorIDNew.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelSensorIDNew.Location = new Point( 16, 118 );
            this.labelSensorIDNew.Name = "labelSensorIDNew";
            this.labelSensorIDNew.Size = new Size( 42, 16 );
            this.labelSensorIDNew.TabIndex = 141;
            this.labelSensorIDNew.Text = "New:";
            // 
            // labelSensorIDEEPROM
            // 
            this.labelSensorIDEEPROM.AutoSize = true;
            this.labelSensorIDEEPROM.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelSensorIDEEPROM.Location = new Point( 16, 85 );
            this.labelSensorIDEEPROM.Name = "labelSensorIDEEPROM";
            this.labelSensorIDEEPROM.Size = new Size( 69, 16 );
            this.labelSensorIDEEPROM.TabIndex = 131;
            this.labelSensorIDEEPROM.Text = "EEPROM:";
            // 
            // labelSensorIDPrefix
            // 
            this.labelSensorIDPrefix.AutoSize = true;
            this.labelSensorIDPrefix.Font = new Font( "Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelSensorIDPrefix.Location = new Point( 95, 118 );
            this.labelSensorIDPrefix.Name = "labelSensorIDPrefix";
            this.labelSensorIDPrefix.Size = new Size( 59, 18 );
            this.labelSensorIDPrefix.TabIndex = 142;
            this.labelSensorIDPrefix.Text = "SO-202";
            // 
            // textBoxScannerHashesMatch
            // 
            this.textBoxScannerHashesMatch.BackColor = SystemColors.ButtonFace;
            this.textBoxScannerHashesMatch.BorderStyle = BorderStyle.None;
            this.textBoxScannerHashesMatch.Enabled = false;
            this.textBoxScannerHashesMatch.Location = new Point( 58, 169 );
            this.textBoxScannerHashesMatch.Multiline = true;
            this.textBoxScannerHashesMatch.Name = "textBoxScannerHashesMatch";
            this.textBoxScannerHashesMatch.ReadOnly = true;
            this.textBoxScannerHashesMatch.Size = new Size( 240, 48 );
            this.textBoxScannerHashesMatch.TabIndex = 151;
            this.textBoxScannerHashesMatch.TabStop = false;
            this.textBoxScannerHashesMatch.Text = "The EEPROM already reflects the current sensor parameters";
            this.textBoxScannerHashesMatch.TextAlign = HorizontalAlignment.Center;
            this.textBoxScannerHashesMatch.Visible = false;
            // 
            // labelScannerCalPath
            // 
            this.labelScannerCalPath.AutoSize = true;
            this.labelScannerCalPath.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelScannerCalPath.Location = new Point( 19, 27 );
            this.labelScannerCalPath.Name = "labelScannerCalPath";
            this.labelScannerCalPath.Size = new Size( 142, 16 );
            this.labelScannerCalPath.TabIndex = 111;
            this.labelScannerCalPath.Text = "Calibration data folder:";
            // 
            // folderPathTextBoxCalibrationDir
            // 
            this.folderPathTextBoxCalibrationDir.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.folderPathTextBoxCalibrationDir.Location = new Point( 19, 47 );
            this.folderPathTextBoxCalibrationDir.MaxLength = 255;
            this.folderPathTextBoxCalibrationDir.Name = "folderPathTextBoxCalibrationDir";
            this.folderPathTextBoxCalibrationDir.Size = new Size( 300, 21 );
            this.folderPathTextBoxCalibrationDir.TabIndex = 121;
            this.folderPathTextBoxCalibrationDir.Text = "D:\\Company\\Development\\Projects\\Data\\SO-20233.03-10-007\\";
            // 
            // buttonScannerCalPathBrowse
            // 
            this.buttonScannerCalPathBrowse.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.buttonScannerCalPathBrowse.Location = new Point( 325, 47 );
            this.buttonScannerCalPathBrowse.Name = "buttonScannerCalPathBrowse";
            this.buttonScannerCalPathBrowse.Size = new Size( 30, 22 );
            this.buttonScannerCalPathBrowse.TabIndex = 122;
            this.buttonScannerCalPathBrowse.Text = "...";
            this.buttonScannerCalPathBrowse.UseVisualStyleBackColor = true;
            this.buttonScannerCalPathBrowse.Click += new EventHandler( this.buttonScannerCalPathBrowse_Click );
            // 
            // buttonScannerUpdate
            // 
            this.buttonScannerUpdate.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.buttonScannerUpdate.Location = new Point( 91, 169 );
            this.buttonScannerUpdate.Name = "buttonScannerUpdate";
            this.buttonScannerUpdate.Size = new Size( 174, 48 );
            this.buttonScannerUpdate.TabIndex = 152;
            this.buttonScannerUpdate.Text = "&Update EEPROM";
            this.buttonScannerUpdate.UseVisualStyleBackColor = true;
            this.buttonScannerUpdate.Click += new EventHandler( this.buttonScannerUpdate_Click );
            // 
            // groupBoxSensorDetails
            // 
            this.groupBoxSensorDetails.Controls.Add( this.labelSensorIDEEPROM );
            this.groupBoxSensorDetails.Controls.Add( this.labelSensorIDNew );
            this.groupBoxSensorDetails.Controls.Add( this.labelSensorIDEEPROMValue );
            this.groupBoxSensorDetails.Controls.Add( this.labelSensorIDPeriod );
            this.groupBoxSensorDetails.Controls.Add( this.buttonScannerUpdate );
            this.groupBoxSensorDetails.Controls.Add( this.labelSensorIDPrefix );
            this.groupBoxSensorDetails.Controls.Add( this.integralTextBoxSensorIDProdNum );
            this.groupBoxSensorDetails.Controls.Add( this.labelSensorIDDash1 );
            this.groupBoxSensorDetails.Controls.Add( this.labelScannerCalPath );
            this.groupBoxSensorDetails.Controls.Add( this.labelSensorIDDash2 );
            this.groupBoxSensorDetails.Controls.Add( this.integralTextBoxSensorIDYear );
            this.groupBoxSensorDetails.Controls.Add( this.folderPathTextBoxCalibrationDir );
            this.groupBoxSensorDetails.Controls.Add( this.buttonScannerCalPathBrowse );
            this.groupBoxSensorDetails.Controls.Add( this.integralTextBoxSensorIDModelNum );
            this.groupBoxSensorDetails.Controls.Add( this.integralTextBoxSensorIDRevision );
            this.groupBoxSensorDetails.Controls.Add( this.textBoxScannerHashesMatch );
            this.groupBoxSensorDetails.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.groupBoxSensorDetails.Location = new Point( 12, 12 );
            this.groupBoxSensorDetails.Name = "groupBoxSensorDetails";
            this.groupBoxSensorDetails.Size = new Size( 366, 235 );
            this.groupBoxSensorDetails.TabIndex = 100;
            this.groupBoxSensorDetails.TabStop = false;
            this.groupBoxSensorDetails.Text = "Sensor Details";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ( (AnchorStyles) ( ( AnchorStyles.Bottom | AnchorStyles.Left ) ) );
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new Point( 95, 266 );
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size( 100, 32 );
            this.buttonOK.TabIndex = 211;
            this.buttonOK.Text = "&Speichern";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler( this.buttonOK_Click );
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ( (AnchorStyles) ( ( AnchorStyles.Bottom | AnchorStyles.Left ) ) );
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point( 201, 266 );
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size( 100, 32 );
            this.buttonCancel.TabIndex = 212;
            this.buttonCancel.Text = "&Nicht Speichern";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler( this.buttonCancel_Click );
            // 
            // SaveScannerDetailsDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size( 390, 314 );
            this.ControlBox = false;
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this.buttonOK );
            this.Controls.Add( this.groupBoxSensorDetails );
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveScannerDetailsDialog";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Save Sensor Details in EEPROM";
            this.Load += new EventHandler( this.SaveScannerDetailsDialog_Load );
            this.FormClosing += new FormClosingEventHandler( this.SaveScannerDetailsDialog_FormClosing );
            this.groupBoxSensorDetails.ResumeLayout( false );
            this.groupBoxSensorDetails.PerformLayout();
            this.ResumeLayout( false );
        }

        /// <summary>
        /// This is the method that is called when this window is loaded.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void SaveScannerDetailsDialog_Load( object sender, EventArgs e )
        {
            // loadForm sets the four number fields, which fires TextChanged while myIsLoaded is
            // still false, so those updates are skipped and this one call refreshes the controls
            // once everything is filled in.
            myIsLoaded = loadForm();
            updateInterface();
        }

        /// <summary>
        /// This method initializes this window controls based on the scanner EEPROM contents.
        /// </summary>
        /// <returns><c>true</c> once the window has been loaded</returns>
        private bool loadForm()
        {
            // get notified whenever the calibration folder changes
            folderPathTextBoxCalibrationDir.AddUpdateListener( new EventHandler( onCalibrationFolderTextBoxUpdated ) );
            folderPathTextBoxCalibrationDir.BrowsingPrompt = "Wählen Sie bitte den Ordner, wo die entsprechenden Kalibrationsdaten für den Sensor zu finden sind:";
            integralTextBoxSensorIDModelNum.DisplayPlaceHolderDigits();
            integralTextBoxSensorIDRevision.DisplayPlaceHolderDigits();
            integralTextBoxSensorIDYear.DisplayPlaceHolderDigits();
            integralTextBoxSensorIDProdNum.DisplayPlaceHolderDigits();

            // display the sensor ID currently stored in the EEPROM
            labelSensorIDEEPROMValue.Text = myScanner.GetEEPROMSensorID() != null
                                                ? myScanner.GetEEPROMSensorID().ToString()
                                                : ourInvalidEEPROMMessage;

            // start off with the last saved values, or the configured calibration directory
            FolderPath calibrationFolderPath = ourHashCalibrationFolderPath ??
                                               new FolderPath( Tools.SystemSettings.Instance.CalibrationDirectory );
            SO.SensorInfo.SensorID sensorID = null;
            try
            {
                if( calibrationFolderPath != null )
                {
                    // A cached sensor ID from an earlier successful write takes priority.
                    // Otherwise the ID is derived from the folder path, and if that throws,
                    // sensorID stays null.
                    sensorID = ourHashSensorID ?? new SO.SensorInfo.SensorID( calibrationFolderPath );
                }
            }
            catch( Exception )
            {
            }

            // check whether the scanner EEPROM already holds the matching characteristics
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The cached values are kept only if the characteristics stored in the scanner
                // equal the encoding of this sensor ID and folder. Otherwise the cache is dropped
                // and the dialog starts again from the configured calibration directory.
                if( myScanner.GetDongleBytes().Equals( SO.Licensing.DongleCharacteristics.Encode( sensorID, calibrationFolderPath ) ) )
                {
                    Cursor.Current = Cursors.Default;
                    ourHashSensorID = new ActivityControl.EEPROMSensorID( sensorID );
                    ourHashCalibrationFolderPath = calibrationFolderPath;
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    ourHashSensorID = null;
                    ourHashCalibrationFolderPath = null;
                    calibrationFolderPath = new FolderPath( Tools.SystemSettings.Instance.CalibrationDirectory );
                    sensorID = null;
                    try
                    {
                        // If the configured folder yields no sensor ID, sensorID stays null and
                        // the number fields keep their placeholder digits.
                        sensorID = new SO.SensorInfo.SensorID( calibrationFolderPath );
                    }
                    catch( Exception )
                    {
                    }
                }
            }
            catch
            {
                Cursor.Current = Cursors.Default;
                ourHashSensorID = null;
                ourHashCalibrationFolderPath = null;
                calibrationFolderPath = new FolderPath( Tools.SystemSettings.Instance.CalibrationDirectory );
                sensorID = null;
                try
                {
                    sensorID = new SO.SensorInfo.SensorID( calibrationFolderPath );
                }
                catch( Exception )
                {
                }
            }

            // show the resulting values on the screen
            if( sensorID != null )
            {
                updateSensorIDControls( sensorID );
            }
            folderPathTextBoxCalibrationDir.Text = calibrationFolderPath.ToString();
            folderPathTextBoxCalibrationDir.SelectionStart = folderPathTextBoxCalibrationDir.Text.Length - 1;
            folderPathTextBoxCalibrationDir.SelectionLength = 0;
            // These replace the designer's German captions, so the English texts are what the user
            // sees from load onward.
            buttonOK.Text = "&OK";
            buttonCancel.Text = "&Cancel";
            CenterToParent();
            return true;
        }

        /// <summary>
        /// This is the method that is called when the sensor ID model number changes.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void integralTextBoxSensorIDModelNum_TextChanged( object sender, EventArgs e )
        {
            updateInterface();
        }

        /// <summary>
        /// This is the method that is called when the sensor ID revision changes.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void integralTextBoxSensorIDRevision_TextChanged( object sender, EventArgs e )
        {
            updateInterface();
        }

        /// <summary>
        /// This is the method that is called when the sensor ID year changes.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void integralTextBoxSensorIDYear_TextChanged( object sender, EventArgs e )
        {
            updateInterface();
        }

        /// <summary>
        /// This is the method that is called when the sensor ID production number changes.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void integralTextBoxSensorIDProdNo_TextChanged( object sender, EventArgs e )
        {
            updateInterface();
        }

        /// <summary>
        /// This is the method that is called when the calibration folder browse button is clicked.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void buttonScannerCalPathBrowse_Click( object sender, EventArgs e )
        {
            folderPathTextBoxCalibrationDir.Browse();
        }

        /// <summary>
        /// This is the method that is called when the update EEPROM button is clicked.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void buttonScannerUpdate_Click( object sender, EventArgs e )
        {
            // ask for the password authorizing the EEPROM write access
            InputDialog passwordDialog = new InputDialog( "EEPROM Write Authorization",
                                                          "Please enter a password authorizing EEPROM write access:",
                                                          6u,
                                                          '*' );
            // Cancelling the password prompt leaves the scanner and the cached values unchanged.
            if( DialogResult.Cancel == passwordDialog.ShowDialog() )
            {
                return;
            }

            // write the sensor ID into the EEPROM, unless it is already there
            ActivityControl.EEPROMSensorID newSensorID = new ActivityControl.EEPROMSensorID( composeSensorID() );
            // The sensor ID is written only when it differs from the one already stored. The
            // password is passed on as typed; this dialog does not check it.
            if( !newSensorID.Equals( myScanner.GetEEPROMSensorID() ) )
            {
                try
                {
                    myScanner.WriteEEPROMSensorID( newSensorID, passwordDialog.Input );
                    labelSensorIDEEPROMValue.Text = newSensorID.ToString();
                }
                catch( Exception ex )
                {
                    MessageBox.Show( "ERROR: The sensor ID \"" + newSensorID + "\" FAILED to be written into the EEPROM:\n\n" + ex.Message,
                                     "Sensor ID EEPROM Write Failure",
                                     MessageBoxButtons.OK,
                                     MessageBoxIcon.Hand );
                    // If the ID write fails, the method returns before the characteristics are
                    // written, so the cache keeps its old state and closing will still warn.
                    return;
                }
            }

            // write the scanner characteristics into the EEPROM, unless they are already there
            if( !newSensorID.Equals( ourHashSensorID ) )
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    myScanner.WriteDongleBytes( SO.Licensing.DongleCharacteristics.Encode( newSensorID,
                                                                                          new FolderPath( folderPathTextBoxCalibrationDir.Text ) ),
                                                passwordDialog.Input );
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show( "The scanner characteristics were written successfully into the EEPROM",
                                     "Success",
                                     MessageBoxButtons.OK,
                                     MessageBoxIcon.Asterisk );
                    // The cache is updated only after a successful write. The close warning and
                    // the "already matches" display both depend on it.
                    ourHashSensorID = newSensorID;
                    ourHashCalibrationFolderPath = new FolderPath( folderPathTextBoxCalibrationDir.Text );
                }
                catch( Exception ex )
                {
                    // After a failed write the cache is left as it was, so the interface keeps
                    // offering the update button.
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show( "ERROR: The scanner characteristics FAILED to be written into the EEPROM:\n\n" + ex.Message,
                                     "Scanner Characteristics EEPROM Write Failure",
                                     MessageBoxButtons.OK,
                                     MessageBoxIcon.Hand );
                }
            }
            updateInterface();
        }
        
        /// <summary>
        /// This is the method that is called when this window OK button is clicked.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void buttonOK_Click( object sender, EventArgs e )
        {
            Close();
        }

        /// <summary>
        /// This is the method that is called when this window Cancel button is clicked.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void buttonCancel_Click( object sender, EventArgs e )
        {
            Close();
        }

        /// <summary>
        /// This is the method that is called right before this window is closed.
        /// </summary>
        /// <param name="sender">the control where the request originated from</param>
        /// <param name="e">the event arguments for the request</param>
        private void SaveScannerDetailsDialog_FormClosing( object sender, FormClosingEventArgs e )
        {
            // check whether the scanner details have been saved in the EEPROM
            if( ourHashSensorID == null || ourHashCalibrationFolderPath == null )
            {
                // Closing without a successful write is allowed only after the user confirms. The
                // dialog then returns Cancel whichever button was used.
                string message = "The scanner ID and calibration data hash has yet to be saved in the EEPROM." +
                                 "\n\nAre you sure that you want to close the window?";
                if( DialogResult.No == MessageBox.Show( message,
                                                        "Scanner Details Not Saved",
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question ) )
                {
                    // the user has opted for not closing yet, so the close request has to be canceled.
                    e.Cancel = true;
                    return;
                }
                // set this window dialog result to indicate that nothing was saved
                DialogResult = DialogResult.Cancel;
            }
            else
            {
                // set this window dialog result to indicate that a successful result was obtained
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// This method composes EEPROM sensor ID based on this window controls.
        /// </summary>
        /// <returns>the resulting EEPROM sensor ID</returns>
        private SO.SensorInfo.SensorID composeSensorID()
        {
            // The model field holds only the last two digits, and the "SO-202" prefix label stands
            // for the rest. For example, 33 becomes model number 20233.
            return new SO.SensorInfo.SensorID( (uint) ( 20200UL + integralTextBoxSensorIDModelNum.Value ),
                                               (uint) integralTextBoxSensorIDRevision.Value,
                                               (uint) integralTextBoxSensorIDYear.Value,
                                               (uint) integralTextBoxSensorIDProdNum.Value );
        }
        
        /// <summary>
        /// This method gets sensor ID from the calibration directory text box, if possible
        /// </summary>
        /// <returns>the sensor ID for the directory (<c>null</c> if not possible)</returns>
        private SO.SensorInfo.SensorID getSensorIdFromCalibrationDirectory()
        {
            try
            {
                // Any failure to derive an ID from the typed folder, including an empty or
                // malformed path, is reported as null instead of an exception.
                return new SO.SensorInfo.SensorID( folderPathTextBoxCalibrationDir.Text );
            }
            catch( Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// This method is called when the calibration folder text box is updated.
        /// </summary>
        /// <param name="sender">the object where the calling event originated</param>
        /// <param name="e">the event parameters</param>
        private void onCalibrationFolderTextBoxUpdated( object sender, EventArgs e )
        {
            // The fields are filled from the folder name only while all four are zero, so numbers
            // the user has typed are never overwritten by a change of folder.
            if( integralTextBoxSensorIDModelNum.Value == 0UL && // no sensor ID values have been provided so far
                integralTextBoxSensorIDRevision.Value == 0UL && 
                integralTextBoxSensorIDYear.Value == 0UL && 
                integralTextBoxSensorIDProdNum.Value == 0UL )
            {
                // get the sensor ID from the calibration directory name, if possible
                var sensorID = getSensorIdFromCalibrationDirectory();
                if( sensorID != null ) 
                {
                    // break down sensor ID parameters into their individual components
                    integralTextBoxSensorIDModelNum.Value = sensorID.ModelNumber - 20200U;
                    integralTextBoxSensorIDRevision.Value = sensorID.Revision;
                    integralTextBoxSensorIDYear.Value = sensorID.Year;
                    integralTextBoxSensorIDProdNum.Value = sensorID.ProductionNumber;
                }
            }
            updateInterface();
        }
        
        /// <summary>
        /// This method assumes proper sensor ID display within the sensor ID controls.
        /// </summary>
        /// <param name="sensorID">the new value for on-screen sensor ID</param>
        private void updateSensorIDControls( SO.SensorInfo.SensorID sensorID )
        {
            // break down sensor ID parameters into their individual components
            integralTextBoxSensorIDModelNum.Value = sensorID.ModelNumber - 20200U;
            integralTextBoxSensorIDRevision.Value = sensorID.Revision;
            integralTextBoxSensorIDYear.Value = sensorID.Year;
            integralTextBoxSensorIDProdNum.Value = sensorID.ProductionNumber;
        }

        /// <summary>
        /// This method updates the user interface based on internal states.
        /// </summary>
        private void updateInterface()
        {
            // do not update anything unless this window is loaded
            if( !myIsLoaded )
            {
                return;
            }

            // get sensor ID currently on the screen
            SO.SensorInfo.SensorID newSensorID = composeSensorID();
            bool sensorIdIsValid = newSensorID != null;
            bool newSensorIdIsHashed = sensorIdIsValid && 
                                       new ActivityControl.EEPROMSensorID( newSensorID ).Equals( 
                                               myScanner.GetEEPROMSensorID() );
            // The "New:" label is bold whenever the ID on screen differs from the one stored in
            // the scanner.
            labelSensorIDNew.Font = new Font( labelSensorIDNew.Font, 
                                              newSensorIdIsHashed ? FontStyle.Regular : FontStyle.Bold );
        
            // get calibration folder path currently on the screen
            FolderPath currentCalibrationFolderPath = null;
            try
            {
                // An invalid folder text leaves the path null. The folder comparison then fails
                // and the update button stays available.
                currentCalibrationFolderPath = new FolderPath( folderPathTextBoxCalibrationDir.Text );
            }
            catch
            {
                // nothing to be done since we already set it to null 
            }
            
            // make the update EEPROM button visible as needed
            bool hashesMatch = ourHashSensorID != null && ourHashSensorID.Equals( 
                                       new ActivityControl.EEPROMSensorID( newSensorID ) ) && 
                               ourHashCalibrationFolderPath.Equals( currentCalibrationFolderPath ) &&
                               newSensorIdIsHashed;
            // The update button and the "already matches" text share the same position, so exactly
            // one of them is shown at a time.
            buttonScannerUpdate.Visible = !hashesMatch;
            buttonScannerUpdate.Enabled = !hashesMatch;
            textBoxScannerHashesMatch.Visible = hashesMatch;

            // also, make available the OK and Cancel buttons as needed
            buttonOK.Enabled = hashesMatch;
            buttonCancel.Enabled = !hashesMatch;
            if( hashesMatch )
            {
                buttonOK.Text = "&Fertig";
            }
            
            // make sure the up dated controls get refreshed
            labelSensorIDNew.Invalidate();
            buttonScannerUpdate.Invalidate();
            textBoxScannerHashesMatch.Invalidate();
            buttonOK.Invalidate();
            buttonCancel.Invalidate();
        }

        private GroupBox groupBoxSensorDetails;
        private FolderPathTextBox folderPathTextBoxCalibrationDir;
        private Button buttonScannerCalPathBrowse;
        private Label labelSensorIDEEPROM;
        private Label labelSensorIDEEPROMValue;
        private Label labelSensorIDNew;
        private Label labelSensorIDPrefix;
        private IntegralTextBox integralTextBoxSensorIDModelNum;
        private Label labelSensorIDPeriod;
        private IntegralTextBox integralTextBoxSensorIDRevision;
        private Label labelSensorIDDash1;
        private IntegralTextBox integralTextBoxSensorIDYear;
        private Label labelSensorIDDash2;
        private IntegralTextBox integralTextBoxSensorIDProdNum;
        private Label labelScannerCalPath;
        private Button buttonScannerUpdate;
        private TextBox textBoxScannerHashesMatch;
        private Button buttonOK;
        private Button buttonCancel;

        private static readonly string ourInvalidEEPROMMessage = "<EEPROM value invalid>";
        /// <summary>
        /// These two cached values are static, so they outlive this dialog and are shared by every
        /// later instance in the process. They are always set and cleared together, which is what
        /// lets updateInterface and FormClosing treat a non-null ourHashSensorID as meaning the
        /// folder path is set too.
        /// </summary>
        private static ActivityControl.EEPROMSensorID ourHashSensorID = null;
        private static FolderPath ourHashCalibrationFolderPath = null;
        private readonly ActivityControl.Scanner myScanner;
        private bool      myIsLoaded;
    }
}
