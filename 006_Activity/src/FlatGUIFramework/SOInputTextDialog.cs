/*
 * Builds a text-input dialog on top of InputTextDialog that offers a Cancel and an OK action.
 * ConstructLayout places the controls in a FlatLeftRightActionHeaderBodyFooter: the title goes on
 * top, the message panel holding the text box goes in the center, the settings button goes on the
 * left, and the action buttons go on the right. AddActionButtonToLayout and ClearAction both
 * dereference m_innerLayout, so they rely on ConstructLayout having already created it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SO.Resources;
using ActivityGUIElements.FlatGUI;
using ActivityControl.Actions;
using Action = ActivityControl.Actions.Action;

namespace FlatGUIFramework
{
    /// <summary>
    /// Represents a scan observe specific input text dialog
    /// that offers a text input and a settings button
    /// </summary>
    internal sealed class SOInputTextDialog : InputTextDialog
    {
        public SOInputTextDialog(string title, string message, string inputText,
            Func<string, string> inputValidator, Func<char, bool> keyPressValidator = null) :
            base(title, message, inputText, inputValidator, keyPressValidator)
        {
            // Cancel is listed before OK; the two actions differ only in their action type and in
            // the third flag, which is true for OK.
            SetActions(actions: new List<Action>()
            {
                new Action(
                    s_resources.CancelButton,
                    ActionType.Cancel,
                    false,
                    false),
                new Action(
                    s_resources.OK_Button,
                    ActionType.Continue,
                    true,
                    false)
            });
        }

        protected override void AddActionButtonToLayout(Control button)
        {
            // Only a button added to an empty right area gets a zero right margin. After
            // ClearAction empties the area, the next button added is treated as the first again.
            if(m_innerLayout.RightActionArea.Controls.Count == 0)
            {
                //this will apply the right margin for the first action button
                button.Margin = new Padding(button.Margin.Left, button.Margin.Top, 0, button.Margin.Bottom);
            }

            m_innerLayout.RightActionArea.Controls.Add(button);
            UpdateLayout();
        }

        protected override void ConstructLayout()
        {
            const string s_layout_customization_class = nameof(SOSelectActionBox);

            m_innerLayout = new FlatLeftRightActionHeaderBodyFooter();
            // The inner layout auto-sizes to its content, and this handler makes the dialog follow
            // it on every size change.
            m_innerLayout.SizeChanged +=
                (_, _) =>
                {
                    Size = m_innerLayout.Size;
                };

            // The keys use the SOSelectActionBox prefix, so this dialog reads the same
            // customization entries as that box. A label type named X gives the key
            // "SOSelectActionBoxX".
            Customization.Apply(s_layout_customization_class + TitleLabel.GetType().Name, TitleLabel);
            Customization.Apply(s_layout_customization_class + MessageLabel.GetType().Name, MessageLabel);
            Customization.Apply(s_layout_customization_class + SettingsButton.GetType().Name, (System.Windows.Forms.Control)SettingsButton);

            // Putting the text box inside the message panel shows it in the center area together
            // with the message.
            MessageLabelPanel.Controls.Add(TextInputBox);
            m_innerLayout.TitleArea.Controls.Add(TitleLabel);
            m_innerLayout.CenterArea.Controls.Add(MessageLabelPanel);
            m_innerLayout.LeftActionArea.Controls.Add(SettingsButton);

            m_innerLayout.AutoSize = true;
            m_innerLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            Controls.Add(m_innerLayout);
        }

        protected override void ClearAction()
        {
            // Both the button list and the right-area controls are cleared, so the next
            // AddActionButtonToLayout sees an empty area.
            ActionButtons.Clear();
            m_innerLayout.RightActionArea.Controls.Clear();
        }

        private FlatLeftRightActionHeaderBodyFooter m_innerLayout;
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
    }
}
