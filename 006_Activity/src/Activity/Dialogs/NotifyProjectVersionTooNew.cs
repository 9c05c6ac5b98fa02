/*
 * Shows a modal box with only an OK button over the owner form, using the resource strings for the
 * project-load failure title and the newer-version message.
 */
using FlatGUIFramework;
using SO.Resources;
using System.Windows.Forms;
using Tools;

namespace Activity.Dialogs
{
    public class NotifyProjectVersionTooNew
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(Form owner, string abortText)
        {
            GUIFactory.CreateOkButtonSelectionBox(s_resources.ProjectLoadingFailedDueToErrorTitle, s_resources.PROJECT_CREATED_WITH_NEWER_VERSION).ShowModal(owner);
        }
    }
}
