using System;
using System.Windows.Forms;

using ActivityGUIElements.FlatGUI;

namespace FlatGUIFramework
{
    /// <summary>
    /// A picture button linking it's behavior to a toplevel toolstrip item
    /// </summary>
    internal sealed class FlatImageButtonLinked : FlatImageButton
    {
        /// <summary> The toolstrip item this button is linked to </summary>
        private ToolStripItem myMasterControl;

        /// <summary> Constructor </summary>
        public FlatImageButtonLinked()
        {
            myMasterControl = null;
        }

        /// <summary> link this to master </summary>
        public void LinkTo(ToolStripItem master)
        {
            LinkTo(master, true, true, true);
        }

        /// <summary> link visible/enabled/state to master </summary>
        public void LinkTo(ToolStripItem master, bool LinkVisibleProperty, bool LinkEnabledProperty, bool LinkCheckStateProperty)
        {
            // Only the last master is kept, but handlers from an earlier LinkTo stay attached to
            // the old item.
            myMasterControl = master;

            // The master's own visibility (Available) is followed: its Visible is false while it
            // sits on no shown tool strip, as the 3D view's buttons do.
            if (LinkVisibleProperty)
            {
                myMasterControl.VisibleChanged += OnMasterVisibleChanged;

                // DisableInsteadOfHide keeps the button shown and greys it out when the master is
                // hidden or disabled.
                if ((Behavior & ActivityGUIElements.FlatGUI.Behavior.DisableInsteadOfHide) != 0)
                {
                    Enabled = myMasterControl.Enabled && myMasterControl.Available;
                    Visible = true;
                }
                else if ((Behavior & ActivityGUIElements.FlatGUI.Behavior.HideInsteadOfDisable) != 0)
                {
                    Visible = myMasterControl.Enabled;
                }
                else
                {
                    Enabled = myMasterControl.Enabled;
                    Visible = myMasterControl.Available;
                }
            }

            if (LinkEnabledProperty)
            {
                myMasterControl.EnabledChanged += OnMasterEnabledChanged;
            }

            if (LinkCheckStateProperty)
            {
                // The exact type is compared, so subclasses of these two item types never forward
                // their check state.
                if (myMasterControl.GetType() == typeof(ToolStripButton))
                {
                    (myMasterControl as ToolStripButton).CheckStateChanged += OnMasterCheckStateChanged;
                }

                if (myMasterControl.GetType() == typeof(ToolStripMenuItem))
                {
                    (myMasterControl as ToolStripMenuItem).CheckStateChanged += OnMasterCheckStateChanged;
                }
            }
        }

        /// <summary>
        /// Applies the same three Behavior rules as LinkTo, so enable changes stay consistent with
        /// the initial state.
        /// </summary>
        private void OnMasterEnabledChanged(object sender, EventArgs e)
        {
            if ((Behavior & ActivityGUIElements.FlatGUI.Behavior.DisableInsteadOfHide) != 0)
            {
                Enabled = myMasterControl.Enabled && myMasterControl.Available;
            }
            else if ((Behavior & ActivityGUIElements.FlatGUI.Behavior.HideInsteadOfDisable) != 0)
            {
                Visible = myMasterControl.Enabled;
            }
            else
            {
                Enabled = myMasterControl.Enabled;
            }
        }

        /// <summary>
        /// HideInsteadOfDisable has no branch of its own here, so a visibility change copies the
        /// master's Visible even in that mode.
        /// </summary>
        private void OnMasterVisibleChanged(object sender, EventArgs e)
        {
            if ((Behavior & ActivityGUIElements.FlatGUI.Behavior.DisableInsteadOfHide) != 0)
            {
                Enabled = myMasterControl.Enabled && myMasterControl.Available;
            }
            else
            {
                Visible = myMasterControl.Available;
            }
        }

        private void OnMasterCheckStateChanged(object sender, EventArgs e)
        {
            CheckState st = CheckState.Unchecked;
            if (myMasterControl.GetType() == typeof(ToolStripButton))
            {
                st = (myMasterControl as ToolStripButton).CheckState;
            }

            if (myMasterControl.GetType() == typeof(ToolStripMenuItem))
            {
                st = (myMasterControl as ToolStripMenuItem).CheckState;
            }

            // Non-toggle buttons ignore check state; the explicit Invalidate and Update repaint at
            // once with the new colors.
            if (IsToggleButton)
            {
                Toggled = (st == CheckState.Checked);
                UpdateColors();
                Invalidate();
                Update();
            }
        }

        // delegate to real mouse item...
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Clicks are forwarded so the menu item's own handlers do the work; an unlinked button
            // only runs its base click.
            myMasterControl?.PerformClick();
        }
    }
}
