/*
 * Fills the abstract about dialog with the AG layout: an About title, a single OK action, and the
 * logo and text box placed inside the message panel below the message label.
 */
using System.Collections.Generic;
using ActivityControl.Actions;
using SO.Resources;

namespace FlatGUIFramework
{
    internal class AGAboutDialog : AboutDialog
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public AGAboutDialog()
        {
            this.SetTitle(s_resources.About);
            this.SetActions(new List<Action>(1) {new Action(s_resources.OK_Button, ActionType.Ok, true, false)});
            this.ConstructLayout();
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();
            var padding = this.GetPadding();
            var controlPoint = new System.Drawing.Point(padding.Left + this.AdditionalLeftTextPadding,
                padding.Top);
            // Title, message and buttons all receive the same padded start point. The logo and
            // text box are then positioned relative to the message label.
            this.LayoutTitle(controlPoint);
            this.LayoutMessage(controlPoint);
            this.LayoutActionButtons(controlPoint);
            if (this.PictureBoxLogo != null)
            {
                this.PictureBoxLogo.Location = new System.Drawing.Point(this.MessageLabel.Location.X, this.MessageLabel.Bottom);
            }

            if (this.TextBox != null)
            {
                // The text box sits right below the logo.
                this.TextBox.Location = new System.Drawing.Point(this.PictureBoxLogo.Location.X, this.PictureBoxLogo.Bottom);
                // Stretches the box to the right padding. For example, Width 600, left and right
                // padding 20 and extra text padding 10 give X 30 and a width of 550.
                this.TextBox.Width = this.Width - padding.Right - controlPoint.X;
            }
        }

        protected override void ConstructLayout()
        {
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.MessageLabelPanel);
            this.MessageLabelPanel.Controls.Add(this.PictureBoxLogo);
            this.MessageLabelPanel.Controls.Add(this.TextBox);
        }
    }
}
