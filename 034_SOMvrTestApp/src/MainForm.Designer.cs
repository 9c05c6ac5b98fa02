namespace SO.MvrTestApp
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ModePanel = new System.Windows.Forms.Panel();
            this.CB_SelectSlotBySlot = new System.Windows.Forms.CheckBox();
            this.CB_ExportTestCase = new System.Windows.Forms.CheckBox();
            this.BT_Extract = new System.Windows.Forms.Button();
            this.RB_SubtractionDie = new System.Windows.Forms.RadioButton();
            this.RB_AnyObjects = new System.Windows.Forms.RadioButton();
            this.BT_Subtract = new System.Windows.Forms.Button();
            this.CB_FlipImpressionScan = new System.Windows.Forms.CheckBox();
            this.CB_Resample = new System.Windows.Forms.CheckBox();
            this.RB_HybridScan = new System.Windows.Forms.RadioButton();
            this.CB_AutoFinalize = new System.Windows.Forms.CheckBox();
            this.CB_PLYMode = new System.Windows.Forms.CheckBox();
            this.RB_AllIn = new System.Windows.Forms.RadioButton();
            this.BT_Start = new System.Windows.Forms.Button();
            this.RB_MultiDie = new System.Windows.Forms.RadioButton();
            this.RB_CorrectionScan = new System.Windows.Forms.RadioButton();
            this.RB_VestScan = new System.Windows.Forms.RadioButton();
            this.MVRPanel = new System.Windows.Forms.Panel();
            this.CB_Plasticine = new System.Windows.Forms.CheckBox();
            this.BT_ExtractMDSlots = new System.Windows.Forms.Button();
            this.ModePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ModePanel
            // 
            this.ModePanel.Controls.Add(this.BT_ExtractMDSlots);
            this.ModePanel.Controls.Add(this.CB_Plasticine);
            this.ModePanel.Controls.Add(this.CB_SelectSlotBySlot);
            this.ModePanel.Controls.Add(this.CB_ExportTestCase);
            this.ModePanel.Controls.Add(this.BT_Extract);
            this.ModePanel.Controls.Add(this.RB_SubtractionDie);
            this.ModePanel.Controls.Add(this.RB_AnyObjects);
            this.ModePanel.Controls.Add(this.BT_Subtract);
            this.ModePanel.Controls.Add(this.CB_FlipImpressionScan);
            this.ModePanel.Controls.Add(this.CB_Resample);
            this.ModePanel.Controls.Add(this.RB_HybridScan);
            this.ModePanel.Controls.Add(this.CB_AutoFinalize);
            this.ModePanel.Controls.Add(this.CB_PLYMode);
            this.ModePanel.Controls.Add(this.RB_AllIn);
            this.ModePanel.Controls.Add(this.BT_Start);
            this.ModePanel.Controls.Add(this.RB_MultiDie);
            this.ModePanel.Controls.Add(this.RB_CorrectionScan);
            this.ModePanel.Controls.Add(this.RB_VestScan);
            this.ModePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ModePanel.Location = new System.Drawing.Point(0, 0);
            this.ModePanel.Name = "ModePanel";
            this.ModePanel.Size = new System.Drawing.Size(1102, 90);
            this.ModePanel.TabIndex = 0;
            // 
            // CB_SelectSlotBySlot
            // 
            this.CB_SelectSlotBySlot.AutoSize = true;
            this.CB_SelectSlotBySlot.Location = new System.Drawing.Point(792, 29);
            this.CB_SelectSlotBySlot.Margin = new System.Windows.Forms.Padding(2);
            this.CB_SelectSlotBySlot.Name = "CB_SelectSlotBySlot";
            this.CB_SelectSlotBySlot.Size = new System.Drawing.Size(128, 17);
            this.CB_SelectSlotBySlot.TabIndex = 15;
            this.CB_SelectSlotBySlot.Text = "Select MD slot-by-slot";
            this.CB_SelectSlotBySlot.UseVisualStyleBackColor = true;
            // 
            // CB_ExportTestCase
            // 
            this.CB_ExportTestCase.AutoSize = true;
            this.CB_ExportTestCase.Location = new System.Drawing.Point(665, 29);
            this.CB_ExportTestCase.Margin = new System.Windows.Forms.Padding(2);
            this.CB_ExportTestCase.Name = "CB_ExportTestCase";
            this.CB_ExportTestCase.Size = new System.Drawing.Size(116, 17);
            this.CB_ExportTestCase.TabIndex = 13;
            this.CB_ExportTestCase.Text = "Export as test case";
            this.CB_ExportTestCase.UseVisualStyleBackColor = true;
            // 
            // BT_Extract
            // 
            this.BT_Extract.Location = new System.Drawing.Point(959, 31);
            this.BT_Extract.Margin = new System.Windows.Forms.Padding(2);
            this.BT_Extract.Name = "BT_Extract";
            this.BT_Extract.Size = new System.Drawing.Size(114, 23);
            this.BT_Extract.TabIndex = 14;
            this.BT_Extract.Text = "Extract largest region";
            this.BT_Extract.UseVisualStyleBackColor = true;
            this.BT_Extract.Click += new System.EventHandler(this.BT_Extract_Click);
            // 
            // RB_SubtractionDie
            // 
            this.RB_SubtractionDie.AutoSize = true;
            this.RB_SubtractionDie.Location = new System.Drawing.Point(200, 28);
            this.RB_SubtractionDie.Name = "RB_SubtractionDie";
            this.RB_SubtractionDie.Size = new System.Drawing.Size(95, 17);
            this.RB_SubtractionDie.TabIndex = 6;
            this.RB_SubtractionDie.TabStop = true;
            this.RB_SubtractionDie.Text = "SubtractionDie";
            this.RB_SubtractionDie.UseVisualStyleBackColor = true;
            // 
            // RB_AnyObjects
            // 
            this.RB_AnyObjects.AutoSize = true;
            this.RB_AnyObjects.Location = new System.Drawing.Point(411, 7);
            this.RB_AnyObjects.Name = "RB_AnyObjects";
            this.RB_AnyObjects.Size = new System.Drawing.Size(80, 17);
            this.RB_AnyObjects.TabIndex = 5;
            this.RB_AnyObjects.TabStop = true;
            this.RB_AnyObjects.Text = "Any objects";
            this.RB_AnyObjects.UseVisualStyleBackColor = true;
            // 
            // BT_Subtract
            // 
            this.BT_Subtract.Location = new System.Drawing.Point(959, 3);
            this.BT_Subtract.Name = "BT_Subtract";
            this.BT_Subtract.Size = new System.Drawing.Size(114, 23);
            this.BT_Subtract.TabIndex = 12;
            this.BT_Subtract.Text = "Subtract PCMs...";
            this.BT_Subtract.UseVisualStyleBackColor = true;
            this.BT_Subtract.Click += new System.EventHandler(this.BT_Subtract_Click);
            // 
            // CB_FlipImpressionScan
            // 
            this.CB_FlipImpressionScan.AutoSize = true;
            this.CB_FlipImpressionScan.Location = new System.Drawing.Point(833, 7);
            this.CB_FlipImpressionScan.Name = "CB_FlipImpressionScan";
            this.CB_FlipImpressionScan.Size = new System.Drawing.Size(120, 17);
            this.CB_FlipImpressionScan.TabIndex = 11;
            this.CB_FlipImpressionScan.Text = "Flip impression scan";
            this.CB_FlipImpressionScan.UseVisualStyleBackColor = true;
            // 
            // CB_Resample
            // 
            this.CB_Resample.AutoSize = true;
            this.CB_Resample.Checked = true;
            this.CB_Resample.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CB_Resample.Location = new System.Drawing.Point(754, 7);
            this.CB_Resample.Name = "CB_Resample";
            this.CB_Resample.Size = new System.Drawing.Size(73, 17);
            this.CB_Resample.TabIndex = 10;
            this.CB_Resample.Text = "Resample";
            this.CB_Resample.UseVisualStyleBackColor = true;
            // 
            // RB_HybridScan
            // 
            this.RB_HybridScan.AutoSize = true;
            this.RB_HybridScan.Location = new System.Drawing.Point(324, 7);
            this.RB_HybridScan.Name = "RB_HybridScan";
            this.RB_HybridScan.Size = new System.Drawing.Size(81, 17);
            this.RB_HybridScan.TabIndex = 4;
            this.RB_HybridScan.Text = "Hybrid-scan";
            this.RB_HybridScan.UseVisualStyleBackColor = true;
            this.RB_HybridScan.CheckedChanged += new System.EventHandler(this.RB_HybridScan_CheckedChanged);
            // 
            // CB_AutoFinalize
            // 
            this.CB_AutoFinalize.AutoSize = true;
            this.CB_AutoFinalize.Location = new System.Drawing.Point(665, 7);
            this.CB_AutoFinalize.Name = "CB_AutoFinalize";
            this.CB_AutoFinalize.Size = new System.Drawing.Size(83, 17);
            this.CB_AutoFinalize.TabIndex = 9;
            this.CB_AutoFinalize.Text = "Auto-finalize";
            this.CB_AutoFinalize.UseVisualStyleBackColor = true;
            // 
            // CB_PLYMode
            // 
            this.CB_PLYMode.AutoSize = true;
            this.CB_PLYMode.Location = new System.Drawing.Point(500, 7);
            this.CB_PLYMode.Name = "CB_PLYMode";
            this.CB_PLYMode.Size = new System.Drawing.Size(75, 17);
            this.CB_PLYMode.TabIndex = 7;
            this.CB_PLYMode.Text = "PLY mode";
            this.CB_PLYMode.UseVisualStyleBackColor = true;
            // 
            // RB_AllIn
            // 
            this.RB_AllIn.AutoSize = true;
            this.RB_AllIn.Location = new System.Drawing.Point(270, 7);
            this.RB_AllIn.Name = "RB_AllIn";
            this.RB_AllIn.Size = new System.Drawing.Size(48, 17);
            this.RB_AllIn.TabIndex = 3;
            this.RB_AllIn.TabStop = true;
            this.RB_AllIn.Text = "All-In";
            this.RB_AllIn.UseVisualStyleBackColor = true;
            // 
            // BT_Start
            // 
            this.BT_Start.Location = new System.Drawing.Point(581, 3);
            this.BT_Start.Name = "BT_Start";
            this.BT_Start.Size = new System.Drawing.Size(75, 23);
            this.BT_Start.TabIndex = 8;
            this.BT_Start.Text = "Start";
            this.BT_Start.UseVisualStyleBackColor = true;
            this.BT_Start.Click += new System.EventHandler(this.BT_Start_Click);
            // 
            // RB_MultiDie
            // 
            this.RB_MultiDie.AutoSize = true;
            this.RB_MultiDie.Location = new System.Drawing.Point(200, 7);
            this.RB_MultiDie.Name = "RB_MultiDie";
            this.RB_MultiDie.Size = new System.Drawing.Size(63, 17);
            this.RB_MultiDie.TabIndex = 2;
            this.RB_MultiDie.TabStop = true;
            this.RB_MultiDie.Text = "MultiDie";
            this.RB_MultiDie.UseVisualStyleBackColor = true;
            // 
            // RB_CorrectionScan
            // 
            this.RB_CorrectionScan.AutoSize = true;
            this.RB_CorrectionScan.Location = new System.Drawing.Point(96, 7);
            this.RB_CorrectionScan.Name = "RB_CorrectionScan";
            this.RB_CorrectionScan.Size = new System.Drawing.Size(98, 17);
            this.RB_CorrectionScan.TabIndex = 1;
            this.RB_CorrectionScan.TabStop = true;
            this.RB_CorrectionScan.Text = "CorrectionScan";
            this.RB_CorrectionScan.UseVisualStyleBackColor = true;
            // 
            // RB_VestScan
            // 
            this.RB_VestScan.AutoSize = true;
            this.RB_VestScan.Checked = true;
            this.RB_VestScan.Location = new System.Drawing.Point(4, 7);
            this.RB_VestScan.Name = "RB_VestScan";
            this.RB_VestScan.Size = new System.Drawing.Size(71, 17);
            this.RB_VestScan.TabIndex = 0;
            this.RB_VestScan.TabStop = true;
            this.RB_VestScan.Text = "VestScan";
            this.RB_VestScan.UseVisualStyleBackColor = true;
            // 
            // MVRPanel
            // 
            this.MVRPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MVRPanel.Location = new System.Drawing.Point(0, 90);
            this.MVRPanel.Name = "MVRPanel";
            this.MVRPanel.Size = new System.Drawing.Size(1102, 300);
            this.MVRPanel.TabIndex = 1;
            // 
            // CB_Plasticine
            // 
            this.CB_Plasticine.AutoSize = true;
            this.CB_Plasticine.Checked = true;
            this.CB_Plasticine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CB_Plasticine.Location = new System.Drawing.Point(665, 52);
            this.CB_Plasticine.Name = "CB_Plasticine";
            this.CB_Plasticine.Size = new System.Drawing.Size(120, 17);
            this.CB_Plasticine.TabIndex = 16;
            this.CB_Plasticine.Text = "Plasticine fragments";
            this.CB_Plasticine.UseVisualStyleBackColor = true;
            // 
            // BT_ExtractMDSlots
            // 
            this.BT_ExtractMDSlots.Location = new System.Drawing.Point(959, 59);
            this.BT_ExtractMDSlots.Name = "BT_ExtractMDSlots";
            this.BT_ExtractMDSlots.Size = new System.Drawing.Size(114, 23);
            this.BT_ExtractMDSlots.TabIndex = 17;
            this.BT_ExtractMDSlots.Text = "Extract MD slots...";
            this.BT_ExtractMDSlots.UseVisualStyleBackColor = true;
            this.BT_ExtractMDSlots.Click += new System.EventHandler(this.BT_ExtractMDSlots_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1102, 390);
            this.Controls.Add(this.MVRPanel);
            this.Controls.Add(this.ModePanel);
            this.Name = "MainForm";
            this.Text = "MVRTestApp";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.ModePanel.ResumeLayout(false);
            this.ModePanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel ModePanel;
        private System.Windows.Forms.RadioButton RB_MultiDie;
        private System.Windows.Forms.RadioButton RB_CorrectionScan;
        private System.Windows.Forms.RadioButton RB_VestScan;
        private System.Windows.Forms.Panel MVRPanel;
        private System.Windows.Forms.Button BT_Start;
        private System.Windows.Forms.RadioButton RB_AllIn;
        private System.Windows.Forms.CheckBox CB_PLYMode;
        private System.Windows.Forms.CheckBox CB_AutoFinalize;
        private System.Windows.Forms.RadioButton RB_HybridScan;
        private System.Windows.Forms.CheckBox CB_FlipImpressionScan;
        private System.Windows.Forms.CheckBox CB_Resample;
        private System.Windows.Forms.Button BT_Subtract;
        private System.Windows.Forms.RadioButton RB_AnyObjects;
        private System.Windows.Forms.RadioButton RB_SubtractionDie;
        private System.Windows.Forms.Button BT_Extract;
        private System.Windows.Forms.CheckBox CB_ExportTestCase;
        private System.Windows.Forms.CheckBox CB_SelectSlotBySlot;
        private System.Windows.Forms.CheckBox CB_Plasticine;
        private System.Windows.Forms.Button BT_ExtractMDSlots;
    }
}
