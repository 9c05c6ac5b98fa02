/*
 * Provides a manual test window for the scanner's Elevator, Spin and Wedge axes. An operator can
 * jog one axis at a time to fixed grid positions or to a typed value. The window can also run a
 * batch test, either an editable list of Spin/Wedge/Elevator targets or a number of random
 * positions. Motor parameter sets can be chosen and sent to the controller. Every motor command
 * runs on the UI thread, and Application.DoEvents keeps the status label repainting. The shared
 * bMoved flag stops radio-button events that the code raises itself from moving the motors again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ActivityControl;
using MotorControl;
using Tools;
using SO.ScannerInfo;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using static MotorControl.MotorControllerCard;
using System.Globalization;
using SO.Logging;
using System.Linq;
using System.Text;
using Logger = SO.Logging.Logger;

namespace ActivityKalibration
{
    internal sealed class AchsenTestToolForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Dictionary keys for the test-program steps. They are a separate numbering from m_iAchse,
        /// where 1 is Elevator, 2 Spin and 3 Wedge.
        /// </summary>
        private const int SpinAxis = 2;
        private const int WedgeAxis = 3;
        private const int ElevatorAxis = 4;

        /// <summary>
        /// Steps run by the "Testprogramm" mode, in list order. Each step holds SpinAxis and
        /// WedgeAxis, and holds ElevatorAxis only when the device has a motorized elevator.
        /// </summary>
        private List<Dictionary<int, double>> m_testProgram = DefaultProgram();

        private readonly Scanner m_scanner;
        private readonly MotorController m_Motor;
        /// <summary>
        /// Currently selected jog axis: 1 Elevator, 2 Spin, 3 Wedge. It indexes rbW and
        /// AxesPosition.Axis, and it picks the step size (5 for axis 1, 30 otherwise).
        /// </summary>
        private int m_iAchse;
        /// <summary>
        /// Re-entrancy guard. While it is true, rbW_CheckedChanged and btMovePos_Click issue no
        /// motor command, so radio buttons checked from code do not start a move.
        /// </summary>
        private bool bMoved;
        private System.Windows.Forms.Button buttonSendMotorParameterSet;
        /// <summary>
        /// Last position button chosen per axis, indexed by m_iAchse. btPrev/btNext read its Text
        /// as the current position.
        /// </summary>
        private readonly System.Windows.Forms.RadioButton[] rbW;
        private System.Windows.Forms.ComboBox comboBoxMotorParameter;
        private System.Windows.Forms.GroupBox groupBoxMotorParameter;
        private System.Windows.Forms.Button buttonMotorConfigOeffnen;
        private System.Windows.Forms.GroupBox groupBoxTestPrograms;
        private System.Windows.Forms.Button buttonTestStarten;
        private System.Windows.Forms.Button buttonMotorConfigReload;
        private System.Windows.Forms.Label labelStatusTest;
        private System.Windows.Forms.StatusBar mainstatus;
        private System.Windows.Forms.StatusBarPanel sbLabel;
        private System.Windows.Forms.StatusBarPanel sbStatus;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbA2;
        private System.Windows.Forms.RadioButton rbA3;
        private System.Windows.Forms.RadioButton rbA4;
        private System.Windows.Forms.Button btReferenz;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Button btPrev;
        private System.Windows.Forms.RadioButton rb0;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rb30;
        private System.Windows.Forms.RadioButton rb60;
        private System.Windows.Forms.RadioButton rb90;
        private System.Windows.Forms.RadioButton rb210;
        private System.Windows.Forms.RadioButton rb180;
        private System.Windows.Forms.RadioButton rb150;
        private System.Windows.Forms.RadioButton rb120;
        private System.Windows.Forms.RadioButton rb330;
        private System.Windows.Forms.RadioButton rb300;
        private System.Windows.Forms.RadioButton rb270;
        private System.Windows.Forms.RadioButton rb240;
        private System.Windows.Forms.NumericUpDown nsCurrentPos;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbTestProgramWedge;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbTestProgramSpin;
        private System.Windows.Forms.Label lblTestProgramElevatorUnit;
        private System.Windows.Forms.RadioButton rbTestProgram;
        private System.Windows.Forms.Panel panelProgram;
        private System.Windows.Forms.Label lblTestProgramElevator;
        private System.Windows.Forms.Panel panelRandom;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbRandomWedgeEnd;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbRandomWedgeStart;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbRandomSpinEnd;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbRandomSpinStart;
        private System.Windows.Forms.Label lblRandomElevatorUnit;
        private System.Windows.Forms.TextBox tbRandomElevatorEnd;
        private System.Windows.Forms.Label lblRandomElevatorMinus;
        private System.Windows.Forms.TextBox tbRandomElevatorStart;
        private System.Windows.Forms.CheckBox cbRandomWedge;
        private System.Windows.Forms.CheckBox cbRandomSpin;
        private System.Windows.Forms.CheckBox cbRandomElevator;
        private System.Windows.Forms.RadioButton rbRandomMoves;
        private System.Windows.Forms.Label lblTestProgramWedge;
        private System.Windows.Forms.Label lblTestProgramSpin;
        private System.Windows.Forms.Label lblFinalTestProgram;
        private System.Windows.Forms.TextBox tbTestProgramElevator;
        private System.Windows.Forms.Button btnAddTestProgramStep;
        private System.Windows.Forms.Button btnDefaultProgram;
        private System.Windows.Forms.Button btnDeleteProgram;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudRandomMoveCount;
        private System.Windows.Forms.ProgressBar pbTestProgram;
        private System.Windows.Forms.Button btMovePos;

        public AchsenTestToolForm(Scanner Scanner)
        {
            this.m_scanner = Scanner;
            this.m_Motor = this.m_scanner.GetMotor();

            // The controls must exist before the handler call and the elevator-related Enabled
            // settings below.
            InitializeComponent();

            this.rbW = new System.Windows.Forms.RadioButton[4];
            this.rbW[0] = rb0;
            this.rbW[1] = rb0;
            this.rbW[2] = rb0;
            this.rbW[3] = rb0;
            // Runs the Elevator setup directly, so the range, labels and m_iAchse are set without
            // a user click. bMoved is true so that checking the stored button starts no move.
            bMoved = true;

            rbA2_CheckedChanged(this, new System.EventArgs());
            bMoved = false;

            PopulateMotorParameterSetsComboBox(comboBoxMotorParameter);

            // Without a motorized elevator, the random-move elevator option is unchecked and its
            // inputs are greyed out. The test-program elevator box is greyed out as well.
            cbRandomElevator.Checked = DeviceInfo.Current.hasMotorizedElevator();
            cbRandomElevator.Enabled = DeviceInfo.Current.hasMotorizedElevator();
            tbRandomElevatorStart.Enabled = DeviceInfo.Current.hasMotorizedElevator();
            lblRandomElevatorMinus.Enabled = DeviceInfo.Current.hasMotorizedElevator();
            tbRandomElevatorEnd.Enabled = DeviceInfo.Current.hasMotorizedElevator();
            lblRandomElevatorUnit.Enabled = DeviceInfo.Current.hasMotorizedElevator();

            lblTestProgramElevator.Enabled = DeviceInfo.Current.hasMotorizedElevator();
            tbTestProgramElevator.Enabled = DeviceInfo.Current.hasMotorizedElevator();
            lblTestProgramElevatorUnit.Enabled = DeviceInfo.Current.hasMotorizedElevator();

            FillTestProgramTextBox(m_testProgram);
            // Re-validates the step inputs on every edit, so the "+" button is enabled only when
            // TryCreateTestProgramAxesPosition can build a step.
            tbTestProgramElevator.TextChanged += EnableAddButtonIfPositionValid;
            tbTestProgramSpin.TextChanged += EnableAddButtonIfPositionValid;
            tbTestProgramWedge.TextChanged += EnableAddButtonIfPositionValid;
        }

        /// <summary>
        /// Designer-style layout code. The CheckedChanged wiring here routes all twelve position
        /// buttons to rbW_CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainstatus = new System.Windows.Forms.StatusBar();
            this.sbLabel = new System.Windows.Forms.StatusBarPanel();
            this.sbStatus = new System.Windows.Forms.StatusBarPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbA4 = new System.Windows.Forms.RadioButton();
            this.rbA3 = new System.Windows.Forms.RadioButton();
            this.rbA2 = new System.Windows.Forms.RadioButton();
            this.btReferenz = new System.Windows.Forms.Button();
            this.btNext = new System.Windows.Forms.Button();
            this.btPrev = new System.Windows.Forms.Button();
            this.rb0 = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rb330 = new System.Windows.Forms.RadioButton();
            this.rb300 = new System.Windows.Forms.RadioButton();
            this.btMovePos = new System.Windows.Forms.Button();
            this.rb270 = new System.Windows.Forms.RadioButton();
            this.nsCurrentPos = new System.Windows.Forms.NumericUpDown();
            this.rb240 = new System.Windows.Forms.RadioButton();
            this.rb210 = new System.Windows.Forms.RadioButton();
            this.rb180 = new System.Windows.Forms.RadioButton();
            this.rb150 = new System.Windows.Forms.RadioButton();
            this.rb120 = new System.Windows.Forms.RadioButton();
            this.rb90 = new System.Windows.Forms.RadioButton();
            this.rb60 = new System.Windows.Forms.RadioButton();
            this.rb30 = new System.Windows.Forms.RadioButton();
            this.buttonSendMotorParameterSet = new System.Windows.Forms.Button();
            this.comboBoxMotorParameter = new System.Windows.Forms.ComboBox();
            this.groupBoxMotorParameter = new System.Windows.Forms.GroupBox();
            this.buttonMotorConfigReload = new System.Windows.Forms.Button();
            this.buttonMotorConfigOeffnen = new System.Windows.Forms.Button();
            this.groupBoxTestPrograms = new System.Windows.Forms.GroupBox();
            this.pbTestProgram = new System.Windows.Forms.ProgressBar();
            this.rbTestProgram = new System.Windows.Forms.RadioButton();
            this.panelProgram = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnAddTestProgramStep = new System.Windows.Forms.Button();
            this.btnDefaultProgram = new System.Windows.Forms.Button();
            this.btnDeleteProgram = new System.Windows.Forms.Button();
            this.lblTestProgramWedge = new System.Windows.Forms.Label();
            this.lblTestProgramSpin = new System.Windows.Forms.Label();
            this.lblTestProgramElevator = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tbTestProgramWedge = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbTestProgramSpin = new System.Windows.Forms.TextBox();
            this.lblTestProgramElevatorUnit = new System.Windows.Forms.Label();
            this.tbTestProgramElevator = new System.Windows.Forms.TextBox();
            this.lblFinalTestProgram = new System.Windows.Forms.Label();
            this.panelRandom = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.nudRandomMoveCount = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.tbRandomWedgeEnd = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbRandomWedgeStart = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbRandomSpinEnd = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbRandomSpinStart = new System.Windows.Forms.TextBox();
            this.lblRandomElevatorUnit = new System.Windows.Forms.Label();
            this.tbRandomElevatorEnd = new System.Windows.Forms.TextBox();
            this.lblRandomElevatorMinus = new System.Windows.Forms.Label();
            this.tbRandomElevatorStart = new System.Windows.Forms.TextBox();
            this.cbRandomWedge = new System.Windows.Forms.CheckBox();
            this.cbRandomSpin = new System.Windows.Forms.CheckBox();
            this.cbRandomElevator = new System.Windows.Forms.CheckBox();
            this.rbRandomMoves = new System.Windows.Forms.RadioButton();
            this.labelStatusTest = new System.Windows.Forms.Label();
            this.buttonTestStarten = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.sbLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbStatus)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nsCurrentPos)).BeginInit();
            this.groupBoxMotorParameter.SuspendLayout();
            this.groupBoxTestPrograms.SuspendLayout();
            this.panelProgram.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelRandom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRandomMoveCount)).BeginInit();
            this.SuspendLayout();
            // 
            // mainstatus
            // 
            this.mainstatus.Location = new System.Drawing.Point(0, 459);
            this.mainstatus.Name = "mainstatus";
            this.mainstatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sbLabel,
            this.sbStatus});
            this.mainstatus.Size = new System.Drawing.Size(684, 22);
            this.mainstatus.TabIndex = 0;
            // 
            // sbLabel
            // 
            this.sbLabel.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
            this.sbLabel.Name = "sbLabel";
            this.sbLabel.Text = "Status";
            // 
            // sbStatus
            // 
            this.sbStatus.Name = "sbStatus";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbA4);
            this.groupBox1.Controls.Add(this.rbA3);
            this.groupBox1.Controls.Add(this.rbA2);
            this.groupBox1.Controls.Add(this.btReferenz);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(104, 180);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Achse";
            // 
            // rbA4
            // 
            this.rbA4.Location = new System.Drawing.Point(8, 64);
            this.rbA4.Name = "rbA4";
            this.rbA4.Size = new System.Drawing.Size(88, 24);
            this.rbA4.TabIndex = 3;
            this.rbA4.Text = "Wedge";
            this.rbA4.CheckedChanged += new System.EventHandler(this.rbA4_CheckedChanged);
            // 
            // rbA3
            // 
            this.rbA3.Location = new System.Drawing.Point(8, 40);
            this.rbA3.Name = "rbA3";
            this.rbA3.Size = new System.Drawing.Size(88, 24);
            this.rbA3.TabIndex = 2;
            this.rbA3.Text = "Spin";
            this.rbA3.CheckedChanged += new System.EventHandler(this.rbA3_CheckedChanged);
            // 
            // rbA2
            // 
            this.rbA2.Location = new System.Drawing.Point(8, 16);
            this.rbA2.Name = "rbA2";
            this.rbA2.Size = new System.Drawing.Size(88, 24);
            this.rbA2.TabIndex = 4;
            this.rbA2.Text = "Elevator";
            this.rbA2.CheckedChanged += new System.EventHandler(this.rbA2_CheckedChanged);
            // 
            // btReferenz
            // 
            this.btReferenz.Location = new System.Drawing.Point(8, 118);
            this.btReferenz.Name = "btReferenz";
            this.btReferenz.Size = new System.Drawing.Size(88, 49);
            this.btReferenz.TabIndex = 2;
            this.btReferenz.Text = "Referenzfahrt";
            this.btReferenz.Click += new System.EventHandler(this.btReferenz_Click);
            // 
            // btNext
            // 
            this.btNext.Location = new System.Drawing.Point(84, 118);
            this.btNext.Name = "btNext";
            this.btNext.Size = new System.Drawing.Size(66, 23);
            this.btNext.TabIndex = 3;
            this.btNext.Text = ">>";
            this.btNext.Click += new System.EventHandler(this.btNext_Click);
            // 
            // btPrev
            // 
            this.btPrev.Location = new System.Drawing.Point(8, 118);
            this.btPrev.Name = "btPrev";
            this.btPrev.Size = new System.Drawing.Size(70, 23);
            this.btPrev.TabIndex = 4;
            this.btPrev.Text = "<<";
            this.btPrev.Click += new System.EventHandler(this.btPrev_Click);
            // 
            // rb0
            // 
            this.rb0.Location = new System.Drawing.Point(8, 16);
            this.rb0.Name = "rb0";
            this.rb0.Size = new System.Drawing.Size(48, 24);
            this.rb0.TabIndex = 5;
            this.rb0.Text = "  0";
            this.rb0.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rb330);
            this.groupBox2.Controls.Add(this.rb300);
            this.groupBox2.Controls.Add(this.btMovePos);
            this.groupBox2.Controls.Add(this.rb270);
            this.groupBox2.Controls.Add(this.nsCurrentPos);
            this.groupBox2.Controls.Add(this.rb240);
            this.groupBox2.Controls.Add(this.rb210);
            this.groupBox2.Controls.Add(this.btNext);
            this.groupBox2.Controls.Add(this.btPrev);
            this.groupBox2.Controls.Add(this.rb180);
            this.groupBox2.Controls.Add(this.rb150);
            this.groupBox2.Controls.Add(this.rb120);
            this.groupBox2.Controls.Add(this.rb90);
            this.groupBox2.Controls.Add(this.rb60);
            this.groupBox2.Controls.Add(this.rb30);
            this.groupBox2.Controls.Add(this.rb0);
            this.groupBox2.Location = new System.Drawing.Point(120, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(180, 180);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Position";
            // 
            // rb330
            // 
            this.rb330.Location = new System.Drawing.Point(104, 88);
            this.rb330.Name = "rb330";
            this.rb330.Size = new System.Drawing.Size(48, 24);
            this.rb330.TabIndex = 16;
            this.rb330.Text = "330";
            this.rb330.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // rb300
            // 
            this.rb300.Location = new System.Drawing.Point(104, 64);
            this.rb300.Name = "rb300";
            this.rb300.Size = new System.Drawing.Size(48, 24);
            this.rb300.TabIndex = 15;
            this.rb300.Text = "300";
            this.rb300.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // btMovePos
            // 
            this.btMovePos.Location = new System.Drawing.Point(84, 144);
            this.btMovePos.Name = "btMovePos";
            this.btMovePos.Size = new System.Drawing.Size(66, 23);
            this.btMovePos.TabIndex = 8;
            this.btMovePos.Text = "Move";
            this.btMovePos.Click += new System.EventHandler(this.btMovePos_Click);
            // 
            // rb270
            // 
            this.rb270.Location = new System.Drawing.Point(104, 40);
            this.rb270.Name = "rb270";
            this.rb270.Size = new System.Drawing.Size(48, 24);
            this.rb270.TabIndex = 14;
            this.rb270.Text = "270";
            this.rb270.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // nsCurrentPos
            // 
            this.nsCurrentPos.Location = new System.Drawing.Point(8, 147);
            this.nsCurrentPos.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.nsCurrentPos.Name = "nsCurrentPos";
            this.nsCurrentPos.Size = new System.Drawing.Size(70, 20);
            this.nsCurrentPos.TabIndex = 7;
            // 
            // rb240
            // 
            this.rb240.Location = new System.Drawing.Point(104, 16);
            this.rb240.Name = "rb240";
            this.rb240.Size = new System.Drawing.Size(48, 24);
            this.rb240.TabIndex = 13;
            this.rb240.Text = "240";
            this.rb240.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // rb210
            // 
            this.rb210.Location = new System.Drawing.Point(56, 88);
            this.rb210.Name = "rb210";
            this.rb210.Size = new System.Drawing.Size(48, 24);
            this.rb210.TabIndex = 12;
            this.rb210.Text = "210";
            this.rb210.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // rb180
            // 
            this.rb180.Location = new System.Drawing.Point(56, 64);
            this.rb180.Name = "rb180";
            this.rb180.Size = new System.Drawing.Size(48, 24);
            this.rb180.TabIndex = 11;
            this.rb180.Text = "180";
            this.rb180.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // rb150
            // 
            this.rb150.Location = new System.Drawing.Point(56, 40);
            this.rb150.Name = "rb150";
            this.rb150.Size = new System.Drawing.Size(48, 24);
            this.rb150.TabIndex = 10;
            this.rb150.Text = "150";
            this.rb150.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // rb120
            // 
            this.rb120.Location = new System.Drawing.Point(56, 16);
            this.rb120.Name = "rb120";
            this.rb120.Size = new System.Drawing.Size(48, 24);
            this.rb120.TabIndex = 9;
            this.rb120.Text = "120";
            this.rb120.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // rb90
            // 
            this.rb90.Location = new System.Drawing.Point(8, 88);
            this.rb90.Name = "rb90";
            this.rb90.Size = new System.Drawing.Size(48, 24);
            this.rb90.TabIndex = 8;
            this.rb90.Text = " 90";
            this.rb90.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // rb60
            // 
            this.rb60.Location = new System.Drawing.Point(8, 64);
            this.rb60.Name = "rb60";
            this.rb60.Size = new System.Drawing.Size(48, 24);
            this.rb60.TabIndex = 7;
            this.rb60.Text = " 60";
            this.rb60.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // rb30
            // 
            this.rb30.Location = new System.Drawing.Point(8, 40);
            this.rb30.Name = "rb30";
            this.rb30.Size = new System.Drawing.Size(48, 24);
            this.rb30.TabIndex = 6;
            this.rb30.Text = " 30";
            this.rb30.CheckedChanged += new System.EventHandler(this.rbW_CheckedChanged);
            // 
            // buttonSendMotorParameterSet
            // 
            this.buttonSendMotorParameterSet.Location = new System.Drawing.Point(6, 44);
            this.buttonSendMotorParameterSet.Name = "buttonSendMotorParameterSet";
            this.buttonSendMotorParameterSet.Size = new System.Drawing.Size(138, 26);
            this.buttonSendMotorParameterSet.TabIndex = 9;
            this.buttonSendMotorParameterSet.Text = "MotorParameter senden";
            this.buttonSendMotorParameterSet.Click += new System.EventHandler(this.buttonSendMotorParameterSet_Click);
            // 
            // comboBoxMotorParameter
            // 
            this.comboBoxMotorParameter.FormattingEnabled = true;
            this.comboBoxMotorParameter.Location = new System.Drawing.Point(6, 19);
            this.comboBoxMotorParameter.Name = "comboBoxMotorParameter";
            this.comboBoxMotorParameter.Size = new System.Drawing.Size(138, 21);
            this.comboBoxMotorParameter.TabIndex = 10;
            // 
            // groupBoxMotorParameter
            // 
            this.groupBoxMotorParameter.Controls.Add(this.buttonMotorConfigReload);
            this.groupBoxMotorParameter.Controls.Add(this.buttonMotorConfigOeffnen);
            this.groupBoxMotorParameter.Controls.Add(this.comboBoxMotorParameter);
            this.groupBoxMotorParameter.Controls.Add(this.buttonSendMotorParameterSet);
            this.groupBoxMotorParameter.Location = new System.Drawing.Point(8, 194);
            this.groupBoxMotorParameter.Name = "groupBoxMotorParameter";
            this.groupBoxMotorParameter.Size = new System.Drawing.Size(292, 75);
            this.groupBoxMotorParameter.TabIndex = 11;
            this.groupBoxMotorParameter.TabStop = false;
            this.groupBoxMotorParameter.Text = "MotorParameter";
            // 
            // buttonMotorConfigReload
            // 
            this.buttonMotorConfigReload.Location = new System.Drawing.Point(150, 44);
            this.buttonMotorConfigReload.Name = "buttonMotorConfigReload";
            this.buttonMotorConfigReload.Size = new System.Drawing.Size(136, 26);
            this.buttonMotorConfigReload.TabIndex = 12;
            this.buttonMotorConfigReload.Text = "MotorConfig.txt laden";
            this.buttonMotorConfigReload.Click += new System.EventHandler(this.buttonMotorConfigReload_Click);
            // 
            // buttonMotorConfigOeffnen
            // 
            this.buttonMotorConfigOeffnen.Location = new System.Drawing.Point(150, 17);
            this.buttonMotorConfigOeffnen.Name = "buttonMotorConfigOeffnen";
            this.buttonMotorConfigOeffnen.Size = new System.Drawing.Size(136, 26);
            this.buttonMotorConfigOeffnen.TabIndex = 11;
            this.buttonMotorConfigOeffnen.Text = "MotorConfig.txt editieren";
            this.buttonMotorConfigOeffnen.Click += new System.EventHandler(this.buttonMotorConfigOeffnen_Click);
            // 
            // groupBoxTestPrograms
            // 
            this.groupBoxTestPrograms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTestPrograms.Controls.Add(this.pbTestProgram);
            this.groupBoxTestPrograms.Controls.Add(this.rbTestProgram);
            this.groupBoxTestPrograms.Controls.Add(this.panelProgram);
            this.groupBoxTestPrograms.Controls.Add(this.panelRandom);
            this.groupBoxTestPrograms.Controls.Add(this.rbRandomMoves);
            this.groupBoxTestPrograms.Controls.Add(this.labelStatusTest);
            this.groupBoxTestPrograms.Controls.Add(this.buttonTestStarten);
            this.groupBoxTestPrograms.Location = new System.Drawing.Point(306, 12);
            this.groupBoxTestPrograms.Name = "groupBoxTestPrograms";
            this.groupBoxTestPrograms.Size = new System.Drawing.Size(365, 441);
            this.groupBoxTestPrograms.TabIndex = 12;
            this.groupBoxTestPrograms.TabStop = false;
            this.groupBoxTestPrograms.Text = "Test Programme";
            // 
            // pbTestProgram
            // 
            this.pbTestProgram.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbTestProgram.Location = new System.Drawing.Point(9, 376);
            this.pbTestProgram.Name = "pbTestProgram";
            this.pbTestProgram.Size = new System.Drawing.Size(345, 23);
            this.pbTestProgram.TabIndex = 34;
            // 
            // rbTestProgram
            // 
            this.rbTestProgram.AutoSize = true;
            this.rbTestProgram.Location = new System.Drawing.Point(9, 114);
            this.rbTestProgram.Name = "rbTestProgram";
            this.rbTestProgram.Size = new System.Drawing.Size(92, 17);
            this.rbTestProgram.TabIndex = 33;
            this.rbTestProgram.Text = "Testprogramm";
            this.rbTestProgram.UseVisualStyleBackColor = true;
            this.rbTestProgram.CheckedChanged += new System.EventHandler(this.rbTestProgram_CheckedChanged);
            // 
            // panelProgram
            // 
            this.panelProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelProgram.Controls.Add(this.panel3);
            this.panelProgram.Controls.Add(this.lblFinalTestProgram);
            this.panelProgram.Enabled = false;
            this.panelProgram.Location = new System.Drawing.Point(6, 137);
            this.panelProgram.Name = "panelProgram";
            this.panelProgram.Size = new System.Drawing.Size(351, 233);
            this.panelProgram.TabIndex = 32;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.btnAddTestProgramStep);
            this.panel3.Controls.Add(this.btnDefaultProgram);
            this.panel3.Controls.Add(this.btnDeleteProgram);
            this.panel3.Controls.Add(this.lblTestProgramWedge);
            this.panel3.Controls.Add(this.lblTestProgramSpin);
            this.panel3.Controls.Add(this.lblTestProgramElevator);
            this.panel3.Controls.Add(this.label7);
            this.panel3.Controls.Add(this.tbTestProgramWedge);
            this.panel3.Controls.Add(this.label9);
            this.panel3.Controls.Add(this.tbTestProgramSpin);
            this.panel3.Controls.Add(this.lblTestProgramElevatorUnit);
            this.panel3.Controls.Add(this.tbTestProgramElevator);
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(351, 63);
            this.panel3.TabIndex = 32;
            // 
            // btnAddTestProgramStep
            // 
            this.btnAddTestProgramStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddTestProgramStep.Location = new System.Drawing.Point(128, 17);
            this.btnAddTestProgramStep.Margin = new System.Windows.Forms.Padding(0);
            this.btnAddTestProgramStep.Name = "btnAddTestProgramStep";
            this.btnAddTestProgramStep.Size = new System.Drawing.Size(26, 26);
            this.btnAddTestProgramStep.TabIndex = 3;
            this.btnAddTestProgramStep.Text = "+";
            this.btnAddTestProgramStep.UseVisualStyleBackColor = true;
            this.btnAddTestProgramStep.Click += new System.EventHandler(this.btnAddTestProgramStep_Click);
            // 
            // btnDefaultProgram
            // 
            this.btnDefaultProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDefaultProgram.Location = new System.Drawing.Point(226, 6);
            this.btnDefaultProgram.Name = "btnDefaultProgram";
            this.btnDefaultProgram.Size = new System.Drawing.Size(122, 23);
            this.btnDefaultProgram.TabIndex = 4;
            this.btnDefaultProgram.Text = "Standard-Programm";
            this.btnDefaultProgram.UseVisualStyleBackColor = true;
            this.btnDefaultProgram.Click += new System.EventHandler(this.btnDefaultProgram_Click);
            // 
            // btnDeleteProgram
            // 
            this.btnDeleteProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteProgram.Location = new System.Drawing.Point(226, 35);
            this.btnDeleteProgram.Name = "btnDeleteProgram";
            this.btnDeleteProgram.Size = new System.Drawing.Size(122, 23);
            this.btnDeleteProgram.TabIndex = 5;
            this.btnDeleteProgram.Text = "Programm Löschen";
            this.btnDeleteProgram.UseVisualStyleBackColor = true;
            this.btnDeleteProgram.Click += new System.EventHandler(this.btnDeleteProgram_Click);
            // 
            // lblTestProgramWedge
            // 
            this.lblTestProgramWedge.AutoSize = true;
            this.lblTestProgramWedge.Location = new System.Drawing.Point(3, 44);
            this.lblTestProgramWedge.Name = "lblTestProgramWedge";
            this.lblTestProgramWedge.Size = new System.Drawing.Size(42, 13);
            this.lblTestProgramWedge.TabIndex = 16;
            this.lblTestProgramWedge.Text = "Wedge";
            // 
            // lblTestProgramSpin
            // 
            this.lblTestProgramSpin.AutoSize = true;
            this.lblTestProgramSpin.Location = new System.Drawing.Point(3, 24);
            this.lblTestProgramSpin.Name = "lblTestProgramSpin";
            this.lblTestProgramSpin.Size = new System.Drawing.Size(28, 13);
            this.lblTestProgramSpin.TabIndex = 15;
            this.lblTestProgramSpin.Text = "Spin";
            // 
            // lblTestProgramElevator
            // 
            this.lblTestProgramElevator.AutoSize = true;
            this.lblTestProgramElevator.Location = new System.Drawing.Point(3, 4);
            this.lblTestProgramElevator.Name = "lblTestProgramElevator";
            this.lblTestProgramElevator.Size = new System.Drawing.Size(46, 13);
            this.lblTestProgramElevator.TabIndex = 0;
            this.lblTestProgramElevator.Text = "Elevator";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(98, 44);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(25, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "deg";
            // 
            // tbTestProgramWedge
            // 
            this.tbTestProgramWedge.Location = new System.Drawing.Point(56, 41);
            this.tbTestProgramWedge.Name = "tbTestProgramWedge";
            this.tbTestProgramWedge.Size = new System.Drawing.Size(40, 20);
            this.tbTestProgramWedge.TabIndex = 2;
            this.tbTestProgramWedge.Text = "0";
            this.tbTestProgramWedge.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(98, 24);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(25, 13);
            this.label9.TabIndex = 10;
            this.label9.Text = "deg";
            // 
            // tbTestProgramSpin
            // 
            this.tbTestProgramSpin.Location = new System.Drawing.Point(56, 21);
            this.tbTestProgramSpin.Name = "tbTestProgramSpin";
            this.tbTestProgramSpin.Size = new System.Drawing.Size(40, 20);
            this.tbTestProgramSpin.TabIndex = 1;
            this.tbTestProgramSpin.Text = "0";
            this.tbTestProgramSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblTestProgramElevatorUnit
            // 
            this.lblTestProgramElevatorUnit.AutoSize = true;
            this.lblTestProgramElevatorUnit.Location = new System.Drawing.Point(98, 4);
            this.lblTestProgramElevatorUnit.Name = "lblTestProgramElevatorUnit";
            this.lblTestProgramElevatorUnit.Size = new System.Drawing.Size(23, 13);
            this.lblTestProgramElevatorUnit.TabIndex = 6;
            this.lblTestProgramElevatorUnit.Text = "mm";
            // 
            // tbTestProgramElevator
            // 
            this.tbTestProgramElevator.Location = new System.Drawing.Point(56, 1);
            this.tbTestProgramElevator.Name = "tbTestProgramElevator";
            this.tbTestProgramElevator.Size = new System.Drawing.Size(40, 20);
            this.tbTestProgramElevator.TabIndex = 0;
            this.tbTestProgramElevator.Text = "0";
            this.tbTestProgramElevator.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblFinalTestProgram
            // 
            this.lblFinalTestProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFinalTestProgram.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFinalTestProgram.Location = new System.Drawing.Point(0, 64);
            this.lblFinalTestProgram.Name = "lblFinalTestProgram";
            this.lblFinalTestProgram.Size = new System.Drawing.Size(348, 169);
            this.lblFinalTestProgram.TabIndex = 0;
            this.lblFinalTestProgram.Text = "<Test programm>";
            // 
            // panelRandom
            // 
            this.panelRandom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelRandom.Controls.Add(this.label1);
            this.panelRandom.Controls.Add(this.nudRandomMoveCount);
            this.panelRandom.Controls.Add(this.label5);
            this.panelRandom.Controls.Add(this.tbRandomWedgeEnd);
            this.panelRandom.Controls.Add(this.label6);
            this.panelRandom.Controls.Add(this.tbRandomWedgeStart);
            this.panelRandom.Controls.Add(this.label3);
            this.panelRandom.Controls.Add(this.tbRandomSpinEnd);
            this.panelRandom.Controls.Add(this.label4);
            this.panelRandom.Controls.Add(this.tbRandomSpinStart);
            this.panelRandom.Controls.Add(this.lblRandomElevatorUnit);
            this.panelRandom.Controls.Add(this.tbRandomElevatorEnd);
            this.panelRandom.Controls.Add(this.lblRandomElevatorMinus);
            this.panelRandom.Controls.Add(this.tbRandomElevatorStart);
            this.panelRandom.Controls.Add(this.cbRandomWedge);
            this.panelRandom.Controls.Add(this.cbRandomSpin);
            this.panelRandom.Controls.Add(this.cbRandomElevator);
            this.panelRandom.Location = new System.Drawing.Point(9, 42);
            this.panelRandom.Name = "panelRandom";
            this.panelRandom.Size = new System.Drawing.Size(348, 66);
            this.panelRandom.TabIndex = 31;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(217, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Anzahl";
            // 
            // nudRandomMoveCount
            // 
            this.nudRandomMoveCount.Location = new System.Drawing.Point(220, 29);
            this.nudRandomMoveCount.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudRandomMoveCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudRandomMoveCount.Name = "nudRandomMoveCount";
            this.nudRandomMoveCount.Size = new System.Drawing.Size(61, 20);
            this.nudRandomMoveCount.TabIndex = 9;
            this.nudRandomMoveCount.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(167, 44);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(25, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "deg";
            // 
            // tbRandomWedgeEnd
            // 
            this.tbRandomWedgeEnd.Location = new System.Drawing.Point(125, 41);
            this.tbRandomWedgeEnd.Name = "tbRandomWedgeEnd";
            this.tbRandomWedgeEnd.Size = new System.Drawing.Size(40, 20);
            this.tbRandomWedgeEnd.TabIndex = 8;
            this.tbRandomWedgeEnd.Text = "90";
            this.tbRandomWedgeEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(115, 44);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(10, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "-";
            // 
            // tbRandomWedgeStart
            // 
            this.tbRandomWedgeStart.Location = new System.Drawing.Point(74, 41);
            this.tbRandomWedgeStart.Name = "tbRandomWedgeStart";
            this.tbRandomWedgeStart.Size = new System.Drawing.Size(40, 20);
            this.tbRandomWedgeStart.TabIndex = 7;
            this.tbRandomWedgeStart.Text = "0";
            this.tbRandomWedgeStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(167, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(25, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "deg";
            // 
            // tbRandomSpinEnd
            // 
            this.tbRandomSpinEnd.Location = new System.Drawing.Point(125, 21);
            this.tbRandomSpinEnd.Name = "tbRandomSpinEnd";
            this.tbRandomSpinEnd.Size = new System.Drawing.Size(40, 20);
            this.tbRandomSpinEnd.TabIndex = 6;
            this.tbRandomSpinEnd.Text = "360";
            this.tbRandomSpinEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(115, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(10, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "-";
            // 
            // tbRandomSpinStart
            // 
            this.tbRandomSpinStart.Location = new System.Drawing.Point(74, 21);
            this.tbRandomSpinStart.Name = "tbRandomSpinStart";
            this.tbRandomSpinStart.Size = new System.Drawing.Size(40, 20);
            this.tbRandomSpinStart.TabIndex = 5;
            this.tbRandomSpinStart.Text = "0";
            this.tbRandomSpinStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblRandomElevatorUnit
            // 
            this.lblRandomElevatorUnit.AutoSize = true;
            this.lblRandomElevatorUnit.Location = new System.Drawing.Point(167, 4);
            this.lblRandomElevatorUnit.Name = "lblRandomElevatorUnit";
            this.lblRandomElevatorUnit.Size = new System.Drawing.Size(23, 13);
            this.lblRandomElevatorUnit.TabIndex = 6;
            this.lblRandomElevatorUnit.Text = "mm";
            // 
            // tbRandomElevatorEnd
            // 
            this.tbRandomElevatorEnd.Location = new System.Drawing.Point(125, 1);
            this.tbRandomElevatorEnd.Name = "tbRandomElevatorEnd";
            this.tbRandomElevatorEnd.Size = new System.Drawing.Size(40, 20);
            this.tbRandomElevatorEnd.TabIndex = 4;
            this.tbRandomElevatorEnd.Text = "50";
            this.tbRandomElevatorEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblRandomElevatorMinus
            // 
            this.lblRandomElevatorMinus.AutoSize = true;
            this.lblRandomElevatorMinus.Location = new System.Drawing.Point(115, 4);
            this.lblRandomElevatorMinus.Name = "lblRandomElevatorMinus";
            this.lblRandomElevatorMinus.Size = new System.Drawing.Size(10, 13);
            this.lblRandomElevatorMinus.TabIndex = 4;
            this.lblRandomElevatorMinus.Text = "-";
            // 
            // tbRandomElevatorStart
            // 
            this.tbRandomElevatorStart.Location = new System.Drawing.Point(74, 1);
            this.tbRandomElevatorStart.Name = "tbRandomElevatorStart";
            this.tbRandomElevatorStart.Size = new System.Drawing.Size(40, 20);
            this.tbRandomElevatorStart.TabIndex = 3;
            this.tbRandomElevatorStart.Text = "0";
            this.tbRandomElevatorStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cbRandomWedge
            // 
            this.cbRandomWedge.AutoSize = true;
            this.cbRandomWedge.Checked = true;
            this.cbRandomWedge.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRandomWedge.Location = new System.Drawing.Point(3, 43);
            this.cbRandomWedge.Name = "cbRandomWedge";
            this.cbRandomWedge.Size = new System.Drawing.Size(61, 17);
            this.cbRandomWedge.TabIndex = 2;
            this.cbRandomWedge.Text = "Wedge";
            this.cbRandomWedge.UseVisualStyleBackColor = true;
            // 
            // cbRandomSpin
            // 
            this.cbRandomSpin.AutoSize = true;
            this.cbRandomSpin.Checked = true;
            this.cbRandomSpin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRandomSpin.Location = new System.Drawing.Point(3, 23);
            this.cbRandomSpin.Name = "cbRandomSpin";
            this.cbRandomSpin.Size = new System.Drawing.Size(47, 17);
            this.cbRandomSpin.TabIndex = 1;
            this.cbRandomSpin.Text = "Spin";
            this.cbRandomSpin.UseVisualStyleBackColor = true;
            // 
            // cbRandomElevator
            // 
            this.cbRandomElevator.AutoSize = true;
            this.cbRandomElevator.Checked = true;
            this.cbRandomElevator.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRandomElevator.Location = new System.Drawing.Point(3, 3);
            this.cbRandomElevator.Name = "cbRandomElevator";
            this.cbRandomElevator.Size = new System.Drawing.Size(65, 17);
            this.cbRandomElevator.TabIndex = 0;
            this.cbRandomElevator.Text = "Elevator";
            this.cbRandomElevator.UseVisualStyleBackColor = true;
            // 
            // rbRandomMoves
            // 
            this.rbRandomMoves.AutoSize = true;
            this.rbRandomMoves.Checked = true;
            this.rbRandomMoves.Location = new System.Drawing.Point(9, 19);
            this.rbRandomMoves.Name = "rbRandomMoves";
            this.rbRandomMoves.Size = new System.Drawing.Size(162, 17);
            this.rbRandomMoves.TabIndex = 30;
            this.rbRandomMoves.TabStop = true;
            this.rbRandomMoves.Text = "Zufällige Positionen anfahren";
            this.rbRandomMoves.UseVisualStyleBackColor = true;
            this.rbRandomMoves.CheckedChanged += new System.EventHandler(this.rbRandomMoves_CheckedChanged);
            // 
            // labelStatusTest
            // 
            this.labelStatusTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelStatusTest.AutoSize = true;
            this.labelStatusTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStatusTest.ForeColor = System.Drawing.Color.DodgerBlue;
            this.labelStatusTest.Location = new System.Drawing.Point(87, 414);
            this.labelStatusTest.Name = "labelStatusTest";
            this.labelStatusTest.Size = new System.Drawing.Size(61, 13);
            this.labelStatusTest.TabIndex = 29;
            this.labelStatusTest.Text = "TestStatus:";
            // 
            // buttonTestStarten
            // 
            this.buttonTestStarten.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonTestStarten.Location = new System.Drawing.Point(9, 405);
            this.buttonTestStarten.Name = "buttonTestStarten";
            this.buttonTestStarten.Size = new System.Drawing.Size(75, 30);
            this.buttonTestStarten.TabIndex = 0;
            this.buttonTestStarten.Text = "Start Test";
            this.buttonTestStarten.UseVisualStyleBackColor = true;
            this.buttonTestStarten.Click += new System.EventHandler(this.startTest_Click);
            // 
            // AchsenTestToolForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(684, 481);
            this.Controls.Add(this.groupBoxTestPrograms);
            this.Controls.Add(this.groupBoxMotorParameter);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.mainstatus);
            this.MinimumSize = new System.Drawing.Size(700, 520);
            this.Name = "AchsenTestToolForm";
            this.Text = "AchsenTestTool";
            ((System.ComponentModel.ISupportInitialize)(this.sbLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbStatus)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nsCurrentPos)).EndInit();
            this.groupBoxMotorParameter.ResumeLayout(false);
            this.groupBoxTestPrograms.ResumeLayout(false);
            this.groupBoxTestPrograms.PerformLayout();
            this.panelProgram.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panelRandom.ResumeLayout(false);
            this.panelRandom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRandomMoveCount)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The button texts are parsed as the target values by rbW_CheckedChanged and
        /// btPrev/btNext, so these labels are the 30-degree grid (0–330) actually moved to.
        /// </summary>
        private void setToDegree()
        {
            this.rb330.Text      = "330";
            this.rb300.Text      = "300";
            this.rb270.Text      = "270";
            this.rb240.Text      = "240";
            this.rb210.Text      = "210";
            this.rb180.Text      = "180";
            this.rb150.Text      = "150";
            this.rb120.Text      = "120";
            this.rb90.Text      = "90";
            this.rb60.Text      = "60";
            this.rb30.Text      = "30";
            this.rb0.Text      = "0";
        }

        /// <summary>
        /// Relabels the same twelve buttons to a 5 mm grid (0–55) for the Elevator. Button k still
        /// maps to k*5, matching SetCurrentRB's divisor of 5.
        /// </summary>
        private void setToMillimeter()
        {
            this.rb330.Text      = "55";
            this.rb300.Text      = "50";
            this.rb270.Text      = "45";
            this.rb240.Text      = "40";
            this.rb210.Text      = "35";
            this.rb180.Text      = "30";
            this.rb150.Text      = "25";
            this.rb120.Text      = "20";
            this.rb90.Text      = "15";
            this.rb60.Text      = "10";
            this.rb30.Text      = "5";
            this.rb0.Text      = "0";
        }

        /// <summary>
        /// Runs on the UI thread, so the window stays busy until the loop ends. DoEvents after each
        /// status update lets the label repaint between blocking moves.
        /// </summary>
        private void startTest_Click(object sender, System.EventArgs e)
        {
            this.labelStatusTest.Text = "starting test...";
            this.labelStatusTest.Invalidate();
            System.Windows.Forms.Application.DoEvents();

            if (rbTestProgram.Checked)
            {
                // Each step is wrapped in its own try, so a failed move shows "Error" in the
                // status bar and the loop goes on with the next step.
                for (int i = 0; i < m_testProgram.Count; i++)
                {
                    Dictionary<int, double> pos = m_testProgram[i];
                    try
                    {
                        string statusText = string.Format("Iteration: {0} - Pos {1}", i + 1, TestProgramPositionString(pos));
                        this.labelStatusTest.Text = statusText;
                        Logger.GetLogger("Test").Info(statusText);
                        this.labelStatusTest.Invalidate();
                        System.Windows.Forms.Application.DoEvents();
                        // Carrier and ExCenter are sent as 0. Every step holds SpinAxis and
                        // WedgeAxis, because both DefaultProgram and
                        // TryCreateTestProgramAxesPosition always add them.
                        m_Motor.MoveToPositionCESW(0, 0, pos[SpinAxis], pos[WedgeAxis]);
                        if (pos.ContainsKey(ElevatorAxis))
                            m_Motor.MoveElevatorToPosition(pos[ElevatorAxis]);
                    }
                    catch
                    {
                        sbStatus.Text = "Error";
                    }
                    // Progress as a percentage of steps done. For the seven-step default program,
                    // after step 3 this gives (int)(300/7.0) = 42.
                    pbTestProgram.Value = (int)(100 * (i + 1) / (double)m_testProgram.Count);
                    Refresh();
                }
            }
            else
            {
                Random random = new System.Random();
                for (int i = 0; i < nudRandomMoveCount.Value; i++)
                {
                    // Starts from the current position on each iteration, so an unchecked axis
                    // keeps its present value and is re-sent unchanged.
                    AxesPosition iPos = m_Motor.GetCurrentPosition();
                    string statusText = string.Format("Iteration: {0} - ", i);
                    if (cbRandomSpin.Checked)
                    {
                        // Random.Next excludes the upper bound, so with 0 and 360 the spin target
                        // is an integer from 0 to 359. int.Parse requires whole-number text in
                        // these boxes.
                        iPos.Spin = random.Next(int.Parse(tbRandomSpinStart.Text), int.Parse(tbRandomSpinEnd.Text));
                        statusText += string.Format("Spin: {0} ", iPos.Spin);
                    }
                    if (cbRandomWedge.Checked)
                    {
                        iPos.Wedge = random.Next(int.Parse(tbRandomWedgeStart.Text), int.Parse(tbRandomWedgeEnd.Text));
                        statusText += string.Format("Wedge: {0} ", iPos.Wedge);
                    }
                    // The elevator target is kept separate, because it goes through
                    // MoveElevatorToPosition and not the four-axis move.
                    double targetEX = 0;
                    if (cbRandomElevator.Checked)
                    {
                        targetEX = random.Next(int.Parse(tbRandomElevatorStart.Text), int.Parse(tbRandomElevatorEnd.Text));
                        statusText += string.Format("Elevator: {0} ", targetEX);
                    }
                    this.labelStatusTest.Text = statusText;
                    Logger.GetLogger("Test").Info(statusText);
                    this.labelStatusTest.Invalidate();
                    System.Windows.Forms.Application.DoEvents();
                    m_Motor.MoveToPositionCESW(iPos.Carrier, iPos.ExCenter, iPos.Spin, iPos.Wedge);
                    if (cbRandomElevator.Checked)
                        m_Motor.MoveElevatorToPosition(targetEX);
                    // Same percentage as above, based on the chosen move count. With 10 moves,
                    // iteration i=4 gives 50.
                    pbTestProgram.Value = (int)(100 * (i + 1) / (double)nudRandomMoveCount.Value);
                    Refresh();
                }
            }
            // Runs after either mode finishes. " - OK" is then appended to whatever status text
            // the last iteration left.
            m_scanner.MoveToServicePosition();

            this.pbTestProgram.Value = 0;

            this.labelStatusTest.Text = this.labelStatusTest.Text + " - OK";
            this.labelStatusTest.Invalidate();
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Spin setup: all twelve grid buttons are active and the range is 0–360 degrees. Checking
        /// the stored button under bMoved restores the axis's last selection without moving.
        /// </summary>
        private void rbA3_CheckedChanged(object sender, System.EventArgs e)
        {
            this.rb0.Enabled    = true;
            this.rb30.Enabled   = true;
            this.rb60.Enabled   = true;
            this.rb90.Enabled   = true;
            this.rb120.Enabled  = true;
            this.rb180.Enabled  = true;
            this.rb150.Enabled  = true;
            this.rb210.Enabled  = true;
            this.rb330.Enabled  = true;
            this.rb300.Enabled  = true;
            this.rb270.Enabled  = true;
            this.rb240.Enabled  = true;
            this.nsCurrentPos.Maximum = new decimal(360);
            this.nsCurrentPos.Minimum = new decimal(0);
            // This is axis index 2 in the jog numbering, which rbW, SetCurrentRB and the move
            // dispatch in rbW_CheckedChanged all use.
            this.m_iAchse        = 2;
            this.bMoved          = true;
            this.rbW[this.m_iAchse].Checked = true;

            this.bMoved          = false;
            this.setToDegree();            
        }

        /// <summary>
        /// Elevator setup: the value box allows 0–110 and the buttons are relabelled in
        /// millimetres.
        /// </summary>
        private void rbA2_CheckedChanged(object sender, System.EventArgs e)
        {
            this.rb0.Enabled    = true;
            this.rb30.Enabled   = true;
            this.rb60.Enabled   = true;
            this.rb90.Enabled   = true;
            this.rb120.Enabled  = true;
            this.rb180.Enabled  = true;
            this.rb150.Enabled  = true;
            this.rb210.Enabled  = true;
            this.rb330.Enabled  = true;
            this.rb300.Enabled  = true;
            this.rb270.Enabled  = true;
            this.rb240.Enabled  = true;
            this.nsCurrentPos.Maximum = new decimal(110);
            this.nsCurrentPos.Minimum = new decimal(0);
            this.m_iAchse        = 1;
            this.bMoved          = true;
            this.rbW[this.m_iAchse].Checked = true;
                
            this.bMoved          = false;
            this.setToMillimeter();
        }

        /// <summary>
        /// Wedge setup: only the 0–120 buttons stay enabled, matching the value-box range of -7 to
        /// 120.
        /// </summary>
        private void rbA4_CheckedChanged(object sender, System.EventArgs e)
        {
            this.rb0.Enabled    = true;
            this.rb30.Enabled   = true;
            this.rb60.Enabled   = true;
            this.rb90.Enabled   = true;
            this.rb120.Enabled  = true;
            this.rb180.Enabled  = false;
            this.rb150.Enabled  = false;
            this.rb210.Enabled  = false;
            this.rb330.Enabled  = false;
            this.rb300.Enabled  = false;
            this.rb270.Enabled  = false;
            this.rb240.Enabled  = false;
            this.nsCurrentPos.Maximum = new decimal(120);
            this.nsCurrentPos.Minimum = new decimal(-7);
            this.m_iAchse        = 3;
            this.bMoved          = true;
            this.rbW[this.m_iAchse].Checked = true;

            this.bMoved          = false;            
            this.setToDegree();
        }

        private void btReferenz_Click(object sender, System.EventArgs e)
        {
            ESOC_Achsen achse = default(ESOC_Achsen);
            // Maps m_iAchse to the reference axis. Any other value leaves no axis (0).
            switch(this.m_iAchse)
            {
                case 1:
                    achse = ESOC_Achsen.SOCA_ACHSE_1;
                    break;
                
                case 2:
					achse = ESOC_Achsen.SOCA_ACHSE_2;
					break;

                case 3:
					achse = ESOC_Achsen.SOCA_ACHSE_3;
					break;
            }
            this.m_scanner.Referenz(achse);
        }
            
        /// <summary>
        /// Runs for every position button on any Checked change. The button that raised the event
        /// becomes the axis's current choice in rbW, and its text is the target.
        /// </summary>
        private void rbW_CheckedChanged(object sender, System.EventArgs e)
        {
            if(! this.bMoved)
            {
                this.sbStatus.Text = "Move";
                this.bMoved = true;
                this.rbW[this.m_iAchse] = (System.Windows.Forms.RadioButton)sender;
                try
                {
                    // Parses the button label, for example "270" on Spin or "45" on Elevator. A
                    // non-numeric label throws into the catch below and shows "Error".
                    int wert = System.Convert.ToInt16(this.rbW[this.m_iAchse].Text);
                    this.nsCurrentPos.Value = wert;

                    AxesPosition IPos = m_Motor.GetCurrentPosition();
                    // Only the selected axis index of the current position is overwritten. The
                    // move call below then passes the other axes back at their present values.
                    IPos.Axis[this.m_iAchse] = wert;
                    // Dispatch by axis: 1 uses the elevator command, 3 uses MoveToPositionHW with
                    // Spin and Wedge, and any other index uses MoveToPositionTEH with Carrier,
                    // ExCenter and Spin.
                    if(this.m_iAchse == 1)
                        this.m_Motor.MoveElevatorToPosition(wert);
                    else if(this.m_iAchse == 3)
                        this.m_Motor.MoveToPositionHW(IPos.Spin, IPos.Wedge);
                    else
                        this.m_Motor.MoveToPositionTEH(IPos.Carrier, IPos.ExCenter, IPos.Spin);
                }
                catch
                {
                    this.sbStatus.Text = "Error";
                }
                // Cleared only after the move returns or fails, so a nested CheckedChanged from
                // the same click does nothing.
                this.bMoved = false;
            }

        }

        /// <summary>
        /// Checks the grid button nearest below wert, using integer division by the axis step. On
        /// Spin, 100/30 = 3 selects rb90; on Elevator, 47/5 = 9 selects rb270 (labelled 45).
        /// Quotients of 12 or more fall into default and select rb0. Negative values down to -29
        /// truncate to 0 and also select rb0.
        /// </summary>
        private void SetCurrentRB(int wert)
        {
            // If the chosen button was not checked before, checking it here raises
            // rbW_CheckedChanged, which moves the axis unless bMoved is set.
            switch((int)wert / (this.m_iAchse == 1 ? 5 : 30))
            {
                case 0:
                    this.rb0.Checked = true;
                    break;
                case 1:
                     this.rb30.Checked   = true;
                     break;
                case 2:
                     this.rb60.Checked   = true;
                     break;
                case 3:
                     this.rb90.Checked   = true;
                     break;
                case 4:
                     this.rb120.Checked  = true;
                     break;
                case 5:
                     this.rb150.Checked  = true;
                     break;
                case 6:
                     this.rb180.Checked  = true;
                     break;
                case 7:
                     this.rb210.Checked  = true;
                     break;
                case 8:
                     this.rb240.Checked  = true;
                     break;
                case 9:
                     this.rb270.Checked  = true;
                     break;
                case 10:
                     this.rb300.Checked  = true;
                     break;
                case 11:
                     this.rb330.Checked  = true;
                     break;
                default:
                     this.rb0.Checked   = true;
                     break;
            }
        }
        /// <summary>
        /// Moves to the typed value, which may lie between grid points. bMoved is set before
        /// SetCurrentRB, so the radio button only follows the value and starts no second move.
        /// </summary>
        private void btMovePos_Click(object sender, System.EventArgs e)
        {
            if(! this.bMoved)
            {
                this.bMoved = true;
                this.sbStatus.Text = "Move";
                try
                {
                    AxesPosition IPos = m_Motor.GetCurrentPosition();
                    IPos.Axis[this.m_iAchse] = (double)this.nsCurrentPos.Value;
                    this.SetCurrentRB((int)this.nsCurrentPos.Value);
                    if(this.m_iAchse == 1)
                        this.m_Motor.MoveElevatorToPosition((int)this.nsCurrentPos.Value);
                    else if(this.m_iAchse == 3)
                        this.m_Motor.MoveToPositionHW(IPos.Spin, IPos.Wedge);
                    else
                        this.m_Motor.MoveToPositionTEH(IPos.Carrier, IPos.ExCenter, IPos.Spin);
                }
                catch
                {
                    this.sbStatus.Text = "Error";
                }
                this.bMoved = false;
            }
        }

        /// <summary>
        /// Steps one grid point down from the last selected button and wraps below 0 to the range
        /// maximum. On Wedge from "0" this gives -30, then 120, then rb120. The move itself comes
        /// from the CheckedChanged that SetCurrentRB triggers.
        /// </summary>
        private void btPrev_Click(object sender, System.EventArgs e)
        {
            int wert = System.Convert.ToInt16(this.rbW[this.m_iAchse].Text)-(this.m_iAchse== 1?5:30);
            if(wert < 0)
                wert = (int)this.nsCurrentPos.Maximum;
            this.SetCurrentRB(wert);
        }

        /// <summary>
        /// Steps one grid point up and wraps past the maximum to 0. On Wedge from "120" this gives
        /// 150, which exceeds 120, so it becomes 0 and selects rb0.
        /// </summary>
        private void btNext_Click(object sender, System.EventArgs e)
        {
            int wert = System.Convert.ToInt16(this.rbW[this.m_iAchse].Text)+(this.m_iAchse== 1?5:30);
            if(wert > (int)this.nsCurrentPos.Maximum)
                wert = 0;
            this.SetCurrentRB(wert);
        }

        private void buttonMotorConfigOeffnen_Click(object sender, System.EventArgs e)
        {
            // The file is looked up only in the calibration directory and opened in Notepad for
            // editing. Reloading the list is a separate button.
            string FullPath = SystemSettings.Instance.CalibrationDirectory;
            FullPath += "\\" + "MotorConfig.txt";
            if (File.Exists(FullPath))
            {
                Process.Start("notepad.exe", FullPath);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("MotorConfig.txt nicht gefunden/vorhanden!");
            }
        }

        private void buttonSendMotorParameterSet_Click(object sender, System.EventArgs e)
        {
            // SelectedItem is null when nothing is selected. The null check below covers that case
            // and any name FromName does not return a set for.
            var motorParameterSet = MotorParameterSet.FromName((string)comboBoxMotorParameter.SelectedItem);
            if (motorParameterSet == null)
            {
                System.Windows.Forms.MessageBox.Show("A motor parameter set must be selected to be sent to the motor controller"
                    , "No Motor Parameter Set Selected", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // SendMotorParameter takes no argument, so the chosen set is stored on the shared
            // DeviceInfo first. The order of these two calls matters.
            DeviceInfo.Current.propMotorParameterSet = motorParameterSet;

            m_scanner.SendMotorParameter();
        }

        private void buttonMotorConfigReload_Click(object sender, System.EventArgs e)
        {
            PopulateMotorParameterSetsComboBox(comboBoxMotorParameter);
        }

        private void rbRandomMoves_CheckedChanged(object sender, EventArgs e)
        {
            // Both mode radio buttons raise CheckedChanged when the selection flips. Each handler
            // sets the two panels opposite to each other, so the result is the same either way.
            panelRandom.Enabled = rbRandomMoves.Checked;
            panelProgram.Enabled = !rbRandomMoves.Checked;
        }

        private void rbTestProgram_CheckedChanged(object sender, EventArgs e)
        {
            panelProgram.Enabled = rbTestProgram.Checked;
            panelRandom.Enabled = !rbTestProgram.Checked;
        }

        private void EnableAddButtonIfPositionValid(object sender, EventArgs args)
        {
            btnAddTestProgramStep.Enabled = TryCreateTestProgramAxesPosition() != null;
        }

        /// <summary>
        /// Returns null if any required box fails to parse. Parsing uses the invariant culture with
        /// NumberStyles.Float, so "12.5" is accepted and "12,5" is rejected. The elevator value is
        /// required and stored only on devices with a motorized elevator; otherwise that box is
        /// ignored.
        /// </summary>
        private Dictionary<int, double> TryCreateTestProgramAxesPosition()
        {
            if (!double.TryParse(tbTestProgramSpin.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double spinAngle))
                return null;
            if (!double.TryParse(tbTestProgramWedge.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double wedgeAngle))
                return null;

            var testProgramAxesPosition = new Dictionary<int, double>
            {
                { SpinAxis, spinAngle },
                { WedgeAxis, wedgeAngle }
            };
            
            if (DeviceInfo.Current.hasMotorizedElevator())
            {
                if (!double.TryParse(tbTestProgramElevator.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double elevatorValue))
                    return null;
                testProgramAxesPosition.Add(ElevatorAxis, elevatorValue);
            }

            return testProgramAxesPosition;
        }

        private void btnAddTestProgramStep_Click(object sender, EventArgs e)
        {
            var testProgramAxesPosition = TryCreateTestProgramAxesPosition();
            // This verifies that the button is only enabled when valid values are entered
            Trace.Assert(testProgramAxesPosition != null);
            m_testProgram.Add(testProgramAxesPosition);
            FillTestProgramTextBox(m_testProgram);
        }

        private void btnDefaultProgram_Click(object sender, EventArgs e)
        {
            // Replaces the list with a fresh copy, so earlier added steps are dropped. Later
            // additions do not change the static default.
            m_testProgram = DefaultProgram();
            FillTestProgramTextBox(m_testProgram);
        }

        private void btnDeleteProgram_Click(object sender, EventArgs e)
        {
            m_testProgram = new List<Dictionary<int, double>>();
            FillTestProgramTextBox(m_testProgram);
        }

        /// <summary>
        /// One line per step, in program order. An empty program leaves the label blank.
        /// </summary>
        private void FillTestProgramTextBox(List<Dictionary<int, double>> testProgram)
        {
            var builder = new StringBuilder();
            foreach (var testProgramAxesPosition in testProgram)
            {
                builder.AppendLine(TestProgramPositionString(testProgramAxesPosition));
            }

            lblFinalTestProgram.Text = builder.ToString();
        }

        /// <summary>
        /// Orders entries by axis key (Spin, Wedge, Elevator) and right-aligns whole-number values
        /// in width 3. For example, {2:0, 3:30} becomes "Spin:   0, Wedge:  30".
        /// </summary>
        private static string TestProgramPositionString(Dictionary<int, double> pos)
        {
            return string.Join(", ",
                pos
                    .OrderBy(a => a.Key)
                    .Select(axisPos => string.Format("{0}: {1,3:N0}", AxisNumberToName(axisPos.Key), axisPos.Value)));
        }

        private static string AxisNumberToName(int axis)
        {
            switch (axis)
            {
                case SpinAxis: return "Spin";
                case WedgeAxis: return "Wedge";
                case ElevatorAxis: return "Elevator";
                default: return "Unknown";
            }
        }
        
        /// <summary>
        /// Seven Spin/Wedge steps with no ElevatorAxis entry, so running the default program never
        /// sends an elevator move. It sweeps Wedge 0→90 at Spin 0, turns Spin to 180 at Wedge 90,
        /// then returns through Wedge 45 to 0.
        /// </summary>
        private static List<Dictionary<int, double>> DefaultProgram()
        {
            return new List<Dictionary<int, double>>(7)
            {
                new Dictionary<int, double> { {SpinAxis, 0 }, {WedgeAxis, 0 } },
                new Dictionary<int, double> { {SpinAxis, 0 }, {WedgeAxis, 30 } },
                new Dictionary<int, double> { {SpinAxis, 0 }, {WedgeAxis, 60 } },
                new Dictionary<int, double> { {SpinAxis, 0 }, {WedgeAxis, 90 } },
                new Dictionary<int, double> { {SpinAxis, 180 }, {WedgeAxis, 90 } },
                new Dictionary<int, double> { {SpinAxis, 0 }, {WedgeAxis, 45 } },
                new Dictionary<int, double> { {SpinAxis, 0 }, {WedgeAxis, 0 } },
            };
        }

        /// <summary>
        /// Lists the names of the defined sets, then the custom sets, skipping null entries. The
        /// list is then sorted and the set currently stored on DeviceInfo is selected.
        /// </summary>
        public static void PopulateMotorParameterSetsComboBox(System.Windows.Forms.ComboBox comboBoxToFill)
        {
            if (comboBoxToFill == null)
                return;

            comboBoxToFill.Items.Clear();

            foreach (MotorParameterSet parameterSet in MotorParameterSet.DefinedSets)
            {
                if (parameterSet == null)
                    continue;
                comboBoxToFill.Items.Add(parameterSet.Name);
            }

            foreach (MotorParameterSet parameterSet in MotorParameterSet.CustomSets)
            {
                if (parameterSet == null)
                    continue;
                comboBoxToFill.Items.Add(parameterSet.Name);
            }

            comboBoxToFill.Sorted = true;
            // Runs after sorting, so the index points into the sorted list. If the current set's
            // name is not listed, IndexOf returns -1 and nothing is selected.
            comboBoxToFill.SelectedIndex = comboBoxToFill.Items.IndexOf(DeviceInfo.Current.propMotorParameterSet.Name);
        }
    }
}
