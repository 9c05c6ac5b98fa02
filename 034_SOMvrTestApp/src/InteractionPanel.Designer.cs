namespace SO.MvrTestApp
{
    partial class InteractionPanel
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
            this.components = new System.ComponentModel.Container();
            this.LB_MsgLb = new System.Windows.Forms.Label();
            this.LB_Msg = new System.Windows.Forms.Label();
            this.BT_Restart = new System.Windows.Forms.Button();
            this.BT_Next = new System.Windows.Forms.Button();
            this.BT_Cancel = new System.Windows.Forms.Button();
            this.LB_StatusLb = new System.Windows.Forms.Label();
            this.LB_Status = new System.Windows.Forms.Label();
            this.LB_ProgressLb = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.LB_PCMCacheLb = new System.Windows.Forms.Label();
            this.LB_Cache = new System.Windows.Forms.Label();
            this.TM_CacheUpdate = new System.Windows.Forms.Timer(this.components);
            this.BT_UnloadAll = new System.Windows.Forms.Button();
            this.BT_Finalize = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LB_MsgLb
            // 
            this.LB_MsgLb.AutoSize = true;
            this.LB_MsgLb.Location = new System.Drawing.Point(13, 13);
            this.LB_MsgLb.Name = "LB_MsgLb";
            this.LB_MsgLb.Size = new System.Drawing.Size(53, 13);
            this.LB_MsgLb.TabIndex = 0;
            this.LB_MsgLb.Text = "Message:";
            // 
            // LB_Msg
            // 
            this.LB_Msg.AutoSize = true;
            this.LB_Msg.Location = new System.Drawing.Point(75, 13);
            this.LB_Msg.Name = "LB_Msg";
            this.LB_Msg.Size = new System.Drawing.Size(16, 13);
            this.LB_Msg.TabIndex = 1;
            this.LB_Msg.Text = "...";
            // 
            // BT_Restart
            // 
            this.BT_Restart.Location = new System.Drawing.Point(16, 143);
            this.BT_Restart.Name = "BT_Restart";
            this.BT_Restart.Size = new System.Drawing.Size(75, 23);
            this.BT_Restart.TabIndex = 9;
            this.BT_Restart.Text = "Restart";
            this.BT_Restart.UseVisualStyleBackColor = true;
            this.BT_Restart.Click += new System.EventHandler(this.BT_Restart_Click);
            // 
            // BT_Next
            // 
            this.BT_Next.Location = new System.Drawing.Point(98, 143);
            this.BT_Next.Name = "BT_Next";
            this.BT_Next.Size = new System.Drawing.Size(75, 23);
            this.BT_Next.TabIndex = 10;
            this.BT_Next.Text = "Next";
            this.BT_Next.UseVisualStyleBackColor = true;
            this.BT_Next.Click += new System.EventHandler(this.BT_Next_Click);
            // 
            // BT_Cancel
            // 
            this.BT_Cancel.Location = new System.Drawing.Point(180, 143);
            this.BT_Cancel.Name = "BT_Cancel";
            this.BT_Cancel.Size = new System.Drawing.Size(75, 23);
            this.BT_Cancel.TabIndex = 11;
            this.BT_Cancel.Text = "Cancel";
            this.BT_Cancel.UseVisualStyleBackColor = true;
            this.BT_Cancel.Click += new System.EventHandler(this.BT_Cancel_Click);
            // 
            // LB_StatusLb
            // 
            this.LB_StatusLb.AutoSize = true;
            this.LB_StatusLb.Location = new System.Drawing.Point(13, 45);
            this.LB_StatusLb.Name = "LB_StatusLb";
            this.LB_StatusLb.Size = new System.Drawing.Size(40, 13);
            this.LB_StatusLb.TabIndex = 2;
            this.LB_StatusLb.Text = "Status:";
            // 
            // LB_Status
            // 
            this.LB_Status.AutoSize = true;
            this.LB_Status.Location = new System.Drawing.Point(75, 45);
            this.LB_Status.Name = "LB_Status";
            this.LB_Status.Size = new System.Drawing.Size(16, 13);
            this.LB_Status.TabIndex = 3;
            this.LB_Status.Text = "...";
            // 
            // LB_ProgressLb
            // 
            this.LB_ProgressLb.AutoSize = true;
            this.LB_ProgressLb.Location = new System.Drawing.Point(13, 109);
            this.LB_ProgressLb.Name = "LB_ProgressLb";
            this.LB_ProgressLb.Size = new System.Drawing.Size(51, 13);
            this.LB_ProgressLb.TabIndex = 7;
            this.LB_ProgressLb.Text = "Progress:";
            this.LB_ProgressLb.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(78, 104);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(178, 23);
            this.progressBar.TabIndex = 8;
            this.progressBar.Visible = false;
            // 
            // LB_PCMCacheLb
            // 
            this.LB_PCMCacheLb.AutoSize = true;
            this.LB_PCMCacheLb.Location = new System.Drawing.Point(13, 77);
            this.LB_PCMCacheLb.Name = "LB_PCMCacheLb";
            this.LB_PCMCacheLb.Size = new System.Drawing.Size(41, 13);
            this.LB_PCMCacheLb.TabIndex = 4;
            this.LB_PCMCacheLb.Text = "Cache:";
            // 
            // LB_Cache
            // 
            this.LB_Cache.Location = new System.Drawing.Point(75, 77);
            this.LB_Cache.Name = "LB_Cache";
            this.LB_Cache.Size = new System.Drawing.Size(180, 24);
            this.LB_Cache.TabIndex = 5;
            this.LB_Cache.Text = "...";
            // 
            // TM_CacheUpdate
            // 
            this.TM_CacheUpdate.Enabled = true;
            this.TM_CacheUpdate.Interval = 500;
            this.TM_CacheUpdate.Tick += new System.EventHandler(this.TM_CacheUpdate_Tick);
            // 
            // BT_UnloadAll
            // 
            this.BT_UnloadAll.AutoSize = true;
            this.BT_UnloadAll.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BT_UnloadAll.Location = new System.Drawing.Point(262, 66);
            this.BT_UnloadAll.Name = "BT_UnloadAll";
            this.BT_UnloadAll.Size = new System.Drawing.Size(95, 23);
            this.BT_UnloadAll.TabIndex = 6;
            this.BT_UnloadAll.Text = "Unload all PCMs";
            this.BT_UnloadAll.UseVisualStyleBackColor = true;
            this.BT_UnloadAll.Click += new System.EventHandler(this.BT_UnloadAllPCMs_Click);
            // 
            // BT_Finalize
            // 
            this.BT_Finalize.Location = new System.Drawing.Point(262, 143);
            this.BT_Finalize.Name = "BT_Finalize";
            this.BT_Finalize.Size = new System.Drawing.Size(75, 23);
            this.BT_Finalize.TabIndex = 12;
            this.BT_Finalize.Text = "Finalize";
            this.BT_Finalize.UseVisualStyleBackColor = true;
            this.BT_Finalize.Click += new System.EventHandler(this.BT_Finalize_Click);
            // 
            // InteractionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(411, 180);
            this.Controls.Add(this.BT_Finalize);
            this.Controls.Add(this.BT_UnloadAll);
            this.Controls.Add(this.LB_Cache);
            this.Controls.Add(this.LB_PCMCacheLb);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.LB_ProgressLb);
            this.Controls.Add(this.LB_Status);
            this.Controls.Add(this.LB_StatusLb);
            this.Controls.Add(this.BT_Cancel);
            this.Controls.Add(this.BT_Next);
            this.Controls.Add(this.BT_Restart);
            this.Controls.Add(this.LB_Msg);
            this.Controls.Add(this.LB_MsgLb);
            this.Name = "InteractionPanel";
            this.Text = "InteractionPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label LB_MsgLb;
        private System.Windows.Forms.Label LB_Msg;
        private System.Windows.Forms.Button BT_Restart;
        public System.Windows.Forms.Button BT_Next;
        public System.Windows.Forms.Button BT_Cancel;
        private System.Windows.Forms.Label LB_StatusLb;
        public System.Windows.Forms.Label LB_Status;
        public System.Windows.Forms.Label LB_ProgressLb;
        public System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label LB_PCMCacheLb;
        private System.Windows.Forms.Label LB_Cache;
        private System.Windows.Forms.Timer TM_CacheUpdate;
        private System.Windows.Forms.Button BT_UnloadAll;
        public System.Windows.Forms.Button BT_Finalize;
    }
}
