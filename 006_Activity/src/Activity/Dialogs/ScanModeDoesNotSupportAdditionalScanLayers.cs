/*
 * Shows a modal OK-only note saying that this scan mode's projects allow no additional scan
 * layers.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class ScanModeDoesNotSupportAdditionalScanLayers
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.DIALOG_TITLE_NOTE, s_resources.MESSAGE_NO_ADDITIONAL_SCANS_IN_NEWSCANWORKFLOW_PROJECTS)
                .ShowModal(owner);
        }
    }
}
