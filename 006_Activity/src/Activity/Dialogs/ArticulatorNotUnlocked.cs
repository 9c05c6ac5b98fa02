/*
 * Shows a modal OK-only box over the owner form with the articulator-not-unlocked title and
 * message from the cached resource manager.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class ArticulatorNotUnlocked
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.ArticulatorNotUnlocked_DialogTitle, s_resources.ArticulatorNotUnlocked_DialogMessage)
                .ShowModal(owner);
        }
    }
}
