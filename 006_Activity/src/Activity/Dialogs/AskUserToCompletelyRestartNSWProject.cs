/*
 * Confirms a full restart of the project in a modal box with Start over and Cancel actions. It
 * returns true only when Start over, tagged ReloadNewScanWorkflow, is picked; Cancel maps to
 * Escape and gives false.
 */
using ActivityControl.Actions;
using SO.Resources;

namespace Activity.Dialogs
{
    public static class AskUserToCompletelyRestartNSWProject
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static bool Show(System.Windows.Forms.Form owner)
        {
            var dialogActions = new System.Collections.Generic.List<Action>
            {
                new Action(s_resources.StartOver, ActionType.ReloadNewScanWorkflow, 1),
                new Action(s_resources.CancelButton, ActionType.Escape, 2)
            };
            FlatGUIFramework.SelectActionBox selectionBox = FlatGUIFramework.GUIFactory.CreateSelectionBox(s_resources.LoadProjectTitle, s_resources.ProjectReallyStartOver, dialogActions);
            selectionBox.ShowModal(owner);
            return ActionType.ReloadNewScanWorkflow == (ActionType)selectionBox.SelectedAction;
        }
    }
}
