/*
 * Shows a modal OK-only box, under the invalid-definition title, saying the chosen scan mode needs
 * both jaws defined.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class ScanModeRequiresBothJawsDefined
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.NEW_PROJECT_INVALID_DEFINITION, s_resources.MESSAGE_SCANMODE_REQUIRES_BOTH_JAWS_DEFINED)
                .ShowModal(owner);
        }
    }
}
