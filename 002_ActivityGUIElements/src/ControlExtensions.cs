using System.Windows.Forms;

namespace ActivityGUIElements
{
    /// <summary>
    /// Helpers for the controls of the settings dialogs.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Enables or disables every control inside the container, the container itself staying as it is.
        /// </summary>
        public static void EnableChildControls(this Control container, bool enable)
        {
            foreach (Control child in container.Controls)
            {
                child.Enabled = enable;
            }
        }
    }
}
