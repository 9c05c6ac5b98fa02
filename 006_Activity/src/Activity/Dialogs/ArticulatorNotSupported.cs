/*
 * Shows a modal OK-only box over the owner form with the articulator-not-supported title and
 * message, read through a cached resource manager instance.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class ArticulatorNotSupported
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
        
        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.ArticulatorNotSupported_DialogTitle, s_resources.ArticulatorNotSupported_DialogMessage)
                .ShowModal(owner);
        }
    }
}
