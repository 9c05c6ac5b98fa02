/*
 * Shows a modal OK-only note telling the user that full dentures are not available with this scan
 * mode.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class NoFullDentureWithThisScanMode
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.DIALOG_TITLE_NOTE, s_resources.NoFullDentureWithThisScanMode)
                .ShowModal(owner);
        }
    }
}
