/*
 * Confirms that the user really wants to start the project over. It returns true only when Start
 * over, tagged ActionType.Delete, is chosen; Cancel or any other result gives false.
 */
using ActivityControl.Actions;
using SO.Resources;

namespace Activity.Dialogs
{
    public static class ProjectReallyStartOverQuestion
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static bool Show(System.Windows.Forms.Form owner, bool isTelviRen)
        {
            var dialogActions = new System.Collections.Generic.List<Action>
            {
                new Action(s_resources.StartOver, ActionType.Delete, true,  false),
                new Action(s_resources.CancelButton, ActionType.Cancel, false, true)
            };
            FlatGUIFramework.SelectActionBox selectionBox = FlatGUIFramework.GUIFactory.CreateSelectionBox(s_resources.LoadProjectTitle, s_resources.ProjectReallyStartOver, dialogActions);

            // The width is set before ShowModal because ShowModal blocks until the box closes, so
            // a later change could not affect what the user sees.
            if (isTelviRen)
            {
                selectionBox.FixedWidth = 700;
            }

            selectionBox.ShowModal(owner);
            return (ActionType)selectionBox.SelectedAction == ActionType.Delete;
        }

    }
}
