namespace SO.MvrTestApp
{
    partial class DoubleViewCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DoubleViewCtrl));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.axSO_3DVControl1 = new AxSO_3DVCONTROLLib.AxSO_3DVControl();
            this.axSO_3DVControl2 = new AxSO_3DVCONTROLLib.AxSO_3DVControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axSO_3DVControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axSO_3DVControl2)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.axSO_3DVControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.axSO_3DVControl2);
            this.splitContainer1.Size = new System.Drawing.Size(764, 435);
            this.splitContainer1.SplitterDistance = 205;
            this.splitContainer1.TabIndex = 0;
            // 
            // axSO_3DVControl1
            // 
            this.axSO_3DVControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axSO_3DVControl1.Enabled = true;
            this.axSO_3DVControl1.Location = new System.Drawing.Point(0, 0);
            this.axSO_3DVControl1.Name = "axSO_3DVControl1";
            this.axSO_3DVControl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axSO_3DVControl1.OcxState")));
            this.axSO_3DVControl1.Size = new System.Drawing.Size(764, 205);
            this.axSO_3DVControl1.TabIndex = 0;
            // 
            // axSO_3DVControl2
            // 
            this.axSO_3DVControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axSO_3DVControl2.Enabled = true;
            this.axSO_3DVControl2.Location = new System.Drawing.Point(0, 0);
            this.axSO_3DVControl2.Name = "axSO_3DVControl2";
            this.axSO_3DVControl2.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axSO_3DVControl2.OcxState")));
            this.axSO_3DVControl2.Size = new System.Drawing.Size(764, 226);
            this.axSO_3DVControl2.TabIndex = 0;
            // 
            // DoubleViewCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "DoubleViewCtrl";
            this.Size = new System.Drawing.Size(764, 435);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axSO_3DVControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axSO_3DVControl2)).EndInit();
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.SplitContainer splitContainer1;
        private AxSO_3DVCONTROLLib.AxSO_3DVControl axSO_3DVControl1;
        private AxSO_3DVCONTROLLib.AxSO_3DVControl axSO_3DVControl2;
    }
}
