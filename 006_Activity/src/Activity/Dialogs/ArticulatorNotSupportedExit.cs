/*
 * Shows a modal OK-only box with the same articulator-not-supported title as the plain variant,
 * but with the message about switching to occlusion.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class ArticulatorNotSupportedExit
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.ArticulatorNotSupported_DialogTitle, s_resources.ArticulatorNotSupported_SwitchToOcclusion_DialogMessage)
                .ShowModal(owner);
        }
    }
}
