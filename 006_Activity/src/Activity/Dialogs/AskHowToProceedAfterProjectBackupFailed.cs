/*
 * Asks how to proceed after a failed project backup. The modal box lists the caller-labelled
 * cancel action first and Continue second. It returns true only when Continue is chosen.
 */
using ActivityControl.Actions;
using SO.Resources;

namespace Activity.Dialogs
{
    public static class AskHowToProceedAfterProjectBackupFailed
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static bool Show(System.Windows.Forms.Form owner, string abortText)
        {
            // Create Action whether to continue.
            var abortContinue = new Action(s_resources.Continue, ActionType.ReloadNormally, false, false);

            var possibleActions = new System.Collections.Generic.List<Action>
            {
                new Action(abortText, ActionType.Cancel, true, true),
                abortContinue
            };

            FlatGUIFramework.SelectActionBox selectionBox = FlatGUIFramework.GUIFactory.CreateSelectionBox(s_resources.INFORMATION, string.Format(s_resources.PROJECT_BACKUP_FAILED), possibleActions);
            selectionBox.ShowModal(owner);

            return ((ActionType)selectionBox.SelectedAction == ActionType.ReloadNormally);
        }
    }
}
