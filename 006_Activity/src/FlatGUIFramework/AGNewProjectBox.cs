/*
 * AG variant of the new-project box. Texture, HD and camera scan mode choices are switched off by
 * overrides whose getters report nothing available and whose setters discard the value. Layout
 * centres a single view panel, which also hosts the OK and Cancel buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using SO;
using SO.ScannerInfo;
using SO.SensorInfo;

namespace FlatGUIFramework
{
    internal sealed class AGNewProjectBox : NewProjectBox
    {
        public AGNewProjectBox()
        {
            this.AutoSize = false;
            this.ConstructLayout();
            // ResumeLayout(true) forces a layout pass right after the controls are added.
            this.ResumeLayout(true);
        }

        /// <summary>
        /// This is fixed to false; together with Disabled and the empty setters below, any scan
        /// mode state pushed in by callers is dropped.
        /// </summary>
        public override bool SupportsTextureScanModeSelection
        {
            get { return false; }
        }

        public override TextureScanMode SelectedTextureScanMode
        {
            get { return TextureScanMode.Disabled; }
            set { }
        }

        public override IList<TextureScanMode> AvailableTextureScanModes
        {
            set {}
        }

        public override bool TextureScanModeAvailable
        {
            set {}
        }

        public override bool SupportsHDScanModeSelection(SensorProperties UnnamedParameter)
        {
            return false;
        }

        public override bool ShowHDScanModeSelection
        {
            set { }
        }

        public override bool ShowCameraScanModeSelection
        {
            set { }
        }

        protected override void ConstructLayout()
        {
            this.ToothBow.Anchor = AnchorStyles.None;
            this.ToothBow.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.TitleLabel.Text = NewProjectBox.s_resources.NewProject;

            this.ButtonProjectTypeMulticase.Text = NewProjectBox.s_resources.MultiDie_Preparation;
            // On MapFX devices the multicase button is enabled only when the Pro upgrade is
            // available; on other devices its Enabled state is left as it is.
            if (DeviceInfo.Current.IsCeramillMapFX)
            {
                this.ButtonProjectTypeMulticase.Enabled = DeviceInfo.Current.MapFxProUpgradeAvailable;
            }

            this.Controls.Add(this.ViewPanel);
            this.AddActionButton(this.ButtonOk);
            this.AddActionButton(this.ButtonCancel);
        }

        protected override void UpdateLayout()
        {
            if (this.ViewPanel != null)
            {
                // Minimum height is the panel height plus vertical padding. The panel is centred
                // using integer halves; for example, width 800 and panel width 401 give X 400 -
                // 200 = 200.
                this.MinimumSize = new Size(0, this.ViewPanel.Height + this.Padding.Top + this.Padding.Bottom);
                this.ViewPanel.Location = new Point(this.Width / 2 - this.ViewPanel.Width / 2, this.Height / 2 - this.ViewPanel.Height / 2);
            }
            
            base.UpdateLayout();
        }

        /// <summary>
        /// Action buttons are added to the view panel, so they move with it.
        /// </summary>
        protected override void AddActionButtonToLayout(Control button) => this.ViewPanel.Controls.Add(button);

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Layout is resumed with a forced pass whenever visibility changes.
            this.ResumeLayout(true);
        }

    }
}
