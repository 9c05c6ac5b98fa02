/*
 * Asks whether to continue loading a project, start it over or cancel, and returns the chosen
 * action as ReloadNormally, ReloadNewScanWorkflow or Escape. A conflict flag switches the message
 * and the first two button labels to the conflicting-definitions texts.
 */
using System.Collections.Generic;
using ActivityControl.Actions;
using SO.Resources;

namespace Activity.Dialogs
{
    public static class ProjectContinueOrStartOver
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static ActionType Show(System.Windows.Forms.Form owner, bool projectDefinitionConflict, string projectName)
        {
            // When there is a conflict the message takes no project name, so projectName is used
            // only when the flag is false.
            string projectLoadCancelMessage = projectDefinitionConflict
                ? s_resources.ConflictingProjectDefinitionsInfo
                : string.Format(s_resources.ProjectContinueOrStartOver, projectName);

            var dialogActions = new List<Action>
            {
                new Action(projectDefinitionConflict ? s_resources.ConflictingProjectDefinitionsContinue : s_resources.Continue, ActionType.ReloadNormally, true,  false),
                new Action(projectDefinitionConflict ? s_resources.ConflictingProjectDefinitionsRestart : s_resources.StartOver, ActionType.ReloadNewScanWorkflow, false,  false),
                new Action(s_resources.CancelButton,  ActionType.Escape,              false, true)
            };
            FlatGUIFramework.SelectActionBox selectionBox = FlatGUIFramework.GUIFactory.CreateSelectionBox(s_resources.LoadProjectTitle, projectLoadCancelMessage, dialogActions);
            selectionBox.ShowModal(owner);
            return (ActionType)selectionBox.SelectedAction;
        }
    }
}
