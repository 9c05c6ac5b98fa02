/*
 * Builds the About dialog. The constructor sets the title, builds the layout, then installs a
 * single OK action. ConstructLayout creates a centered header-body-footer layout holding the title
 * label, a top-down panel with the logo above the text box, and a right action area for the
 * buttons. The dialog resizes itself to that layout whenever the layout changes size. The layout
 * must exist before SetActions runs, because placing the OK button goes through
 * AddActionButtonToLayout, which writes into the layout's right action area.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using ActivityGUIElements.FlatGUI.Layout;
using ActivityGUIElements.FlatGUI.Layout.Utils;
using FlatGUIFramework;
using Action = ActivityControl.Actions.Action;

namespace FlatGUIFramework
{
    internal class SOAboutDialog : AboutDialog
    {
        private FlatLeftRightActionHeaderBodyFooter m_innerLayout;

        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        public SOAboutDialog()
        {
            SetTitle(s_resources.About);
            ConstructLayout();
            SetActions(new List<Action>(1)
            {
                new Action(s_resources.OK_Button, ActionType.Ok, true, false)
            });
        }

        protected override void AddActionButtonToLayout(Control button)
        {
            // Only the first button placed in the right action area has its right margin set to
            // zero. Later buttons keep the margins their customization gave them.
            if (m_innerLayout.RightActionArea.Controls.Count == 0)
            {
                button.Margin = new Padding(button.Margin.Left, button.Margin.Top, 0, button.Margin.Bottom);
            }
            m_innerLayout.RightActionArea.Controls.Add(button);
            UpdateLayout();
        }

        private void InnerLayoutSizeChanged(object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            // The dialog and the inner layout both grow and shrink automatically, so copying the
            // size keeps the dialog matched to its content.
            Size = m_innerLayout.Size;
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();
        }

        protected override void ConstructLayout()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            
            m_innerLayout = new FlatLeftRightActionHeaderBodyFooter();
            m_innerLayout.SizeChanged += InnerLayoutSizeChanged;
            m_innerLayout.AutoSize = true;
            m_innerLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_innerLayout.ContentCentering = Centering.Center;

            //// Title label
            m_innerLayout.TitleArea.Controls.Add(TitleLabel);

            // The top-down flow stacks the logo above the text box, in the order they are added
            // below. Zero margin and padding keep the panel flush inside the center area.
            FlowLayoutPanel textBoxAndLogo = new FlowLayoutPanel {
                Margin = new Padding(0),
                Padding = new Padding(0),
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
            };
            
            textBoxAndLogo.Controls.Add(PictureBoxLogo);
            textBoxAndLogo.Controls.Add(TextBox);

            m_innerLayout.CenterArea.Controls.Add(textBoxAndLogo);

            Controls.Add(m_innerLayout);
        }
  }
}
