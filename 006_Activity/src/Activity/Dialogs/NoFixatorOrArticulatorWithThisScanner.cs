/*
 * Shows a modal OK-only note telling the user that no fixator or articulator can be used with this
 * scanner.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class NoFixatorOrArticulatorWithThisScanner
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.DIALOG_TITLE_NOTE, s_resources.NoFixatorWithThisScanner)
                .ShowModal(owner);
        }
    }
}
