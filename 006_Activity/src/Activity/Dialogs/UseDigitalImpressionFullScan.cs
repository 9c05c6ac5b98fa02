/*
 * Shows a modal OK-only note advising the user to use the digital impression full scan.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class UseDigitalImpressionFullScan
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.DIALOG_TITLE_NOTE, s_resources.UseDigitalImpressionFullScan)
                .ShowModal(owner);
        }
    }
}
