/*
 * Asks in a modal box, titled with the information text, whether to back up the project and
 * continue opening it. The message is formatted with the backup name, and the caller supplies the
 * label of the cancel action. Returns true only when the backup-and-continue action is picked.
 */
using ActivityControl.Actions;
using SO.Resources;

namespace Activity.Dialogs
{
    public static class AskContinueUpgradeProject
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static bool Show(System.Windows.Forms.Form owner, string abortText, string projectBackupName)
        {
            // Create Action whether to continue.
            var abortContinue = new Action(s_resources.PROJECT_UPDATE_CANNOT_OPEN_WITH_OLDER_VERSION_AGAIN_BACKUP_AND_CONTINUE, ActionType.ReloadNormally, false, false);

            var possibleActions = new System.Collections.Generic.List<Action>
            {
                abortContinue,
                new Action(abortText, ActionType.Cancel, true, true)
            };

            FlatGUIFramework.SelectActionBox selectionBox = FlatGUIFramework.GUIFactory.CreateSelectionBox(s_resources.INFORMATION, string.Format(s_resources.PROJECT_UPDATE_CANNOT_OPEN_WITH_OLDER_VERSION_AGAIN, projectBackupName), possibleActions);
            selectionBox.ShowModal(owner);

            // Choosing the Cancel action, or any other result, yields false.
            return ((ActionType)selectionBox.SelectedAction == ActionType.ReloadNormally);
        }
    }
}
