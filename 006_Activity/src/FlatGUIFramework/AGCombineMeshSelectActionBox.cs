/*
 * Builds the AG variant of the combine-mesh selection box. The base receives the naming function,
 * the preselection and the choices. This class adds the title, the message and an OK/Cancel pair,
 * and places the destination mesh selector under the message label. Layout runs through the
 * UpdateLayout and ConstructLayout overrides.
 */
using Activity.ViewModels.Osw;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using SO.Resources;
using System;
using System.Collections.Generic;
using Action = ActivityControl.Actions.Action;

namespace FlatGUIFramework
{
    internal class AGCombineMeshSelectActionBox : CombineMeshSelectActionBox
    {
        public AGCombineMeshSelectActionBox(string title, string message,
            Func<TabVm, string> measurementNameFunc,
            TabVm preSelection,
            IList<TabVm> possibleSelections)
            : base(measurementNameFunc, preSelection, possibleSelections)
        {
            this.SetTitle(title);
            this.SetMessage(message);
            this.SetActions(new List<Action>(2)
            {
                new Action(ResourceManager.Instance.OK_Button, ActionType.Ok,     true, false),
                new Action(ResourceManager.Instance.CancelButton,  ActionType.Cancel, false, true)
            });
            // Auto sizing is switched off, so the box keeps the size it is given.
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
            // The selector is positioned only if it exists; it then sits at the message label's
            // left edge, directly below the label's bottom.
            if (this.m_destinationMeshSelection != null)
            {
                this.m_destinationMeshSelection.Location = new System.Drawing.Point(this.MessageLabel.Location.X, this.MessageLabel.Bottom);
            }
        }

        protected override void ConstructLayout()
        {
            // Customization keys are the SelectActionBox type name plus each control's runtime
            // type name. For example, a title label of type X is looked up as SelectActionBoxX, so
            // these settings are shared with any box that uses that prefix.
            string controlNamePrefix = typeof(SelectActionBox).Name;
            Customization.Apply(controlNamePrefix + this.TitleLabel.GetType().Name, this.TitleLabel);
            Customization.Apply(controlNamePrefix + this.MessageLabel.GetType().Name, this.MessageLabel);
            Customization.Apply(controlNamePrefix + this.SettingsButton.GetType().Name, (System.Windows.Forms.Control)this.SettingsButton);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.MessageLabelPanel);
            this.Controls.Add(this.SettingsButton);
            // The selector goes into the message panel, not directly onto the form.
            this.MessageLabelPanel.Controls.Add(this.m_destinationMeshSelection);
        }
    }
}
