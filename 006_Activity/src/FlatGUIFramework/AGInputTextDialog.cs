/*
 * AG variant of the text input dialog. The title, message, initial text and validators pass to the
 * base, an OK/Cancel pair is added, and the input box is laid out directly under the message label
 * inside the message panel. keyPressValidator is optional and defaults to null.
 */
using System;
using System.Collections.Generic;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using Action = ActivityControl.Actions.Action;
using SO.Resources;

namespace FlatGUIFramework
{
    internal sealed class AGInputTextDialog : InputTextDialog
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public AGInputTextDialog(string title, string message, string inputText, Func<string, string> inputValidator,
            Func<char, bool> keyPressValidator = null)
            : base(title, message, inputText, inputValidator, keyPressValidator)
        {
            this.SetActions(new List<Action>(2)
            {
                new Action(s_resources.OK_Button, ActionType.Ok, true, false),
                new Action(s_resources.CancelButton, ActionType.Cancel, false, true)
            });
            // Auto sizing is off, so the dialog keeps the size assigned to it.
            base.AutoSize = false;
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();
            var padding = this.GetPadding();
            var controlPoint = new System.Drawing.Point(padding.Left + this.AdditionalLeftTextPadding, padding.Top);
            this.LayoutTitle(controlPoint);
            this.LayoutMessage(controlPoint);
            this.LayoutActionButtons(controlPoint);
            // Base layout runs first, then title, message and buttons from one padded start point,
            // and the input box is placed last, below the message label.
            if (this.TextInputBox != null)
            {
                this.TextInputBox.Location = new System.Drawing.Point(this.MessageLabel.Location.X, this.MessageLabel.Bottom);
            }
        }

        protected override void ConstructLayout()
        {
            // These keys use the SOSelectActionBox type name as prefix, unlike the combine-mesh
            // box, which uses SelectActionBox.
            string controlNamePrefix = typeof(SOSelectActionBox).Name;
            Customization.Apply(controlNamePrefix + this.TitleLabel.GetType().Name, this.TitleLabel);
            Customization.Apply(controlNamePrefix + this.MessageLabel.GetType().Name, this.MessageLabel);
            Customization.Apply(controlNamePrefix + this.SettingsButton.GetType().Name, (System.Windows.Forms.Control)this.SettingsButton);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.MessageLabelPanel);
            this.Controls.Add(this.SettingsButton);
            // The input box is a child of the message panel, so it moves with that panel.
            this.MessageLabelPanel.Controls.Add(this.TextInputBox);
        }

    }
}
