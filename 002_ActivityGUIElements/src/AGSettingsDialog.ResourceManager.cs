/*
 * Gives every settings dialog one static handle on the shared ResourceManager instance, taken once
 * when the class is first used.
 */
using ActivityGUIElements.FlatGUI;
using SO.ApplicationSettings.Oem;
using SO.Logging;
using SO.Resources;
using System.Windows.Forms;

namespace ActivityGUIElements
{
    public partial class AGSettingsDialog : Form , ISettingsDialog
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
    }
}
