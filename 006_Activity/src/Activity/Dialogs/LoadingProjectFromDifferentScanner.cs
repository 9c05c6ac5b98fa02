/*
 * Warns that the project was created with a different scanner and that scanning with this one may
 * give invalid data. The project's scanner is the first message argument and this sensor's id is
 * the second. The raw selected action is returned.
 */
using System;
using System.Collections.Generic;
using ActivityControl.Actions;
using FlatGUIFramework;
using SO.Resources;
using Action = ActivityControl.Actions.Action;

namespace Activity.Dialogs
{
    public static class LoadingProjectFromDifferentScanner
    {
        public static ActionType Show(System.Windows.Forms.Form owner, string projectScannedWith, string sensorIdThisScanner)
        {
            var dialogActions = new List<Action>
            {
                new Action(ResourceManager.Instance.Continue, ActionType.ReloadNormally, true,  false),
                new Action(ResourceManager.Instance.CancelButton,  ActionType.Escape,        false, true)
            };
            SelectActionBox selectionBox = GUIFactory.CreateSelectionBox(
                ResourceManager.Instance.CREATED_WITH_DIFFERENT_SCANNER_TITLE,
                String.Format(ResourceManager.Instance.SCANNING_WITH_THIS_SCANNER_MIGHT_PRODUCE_INVALID_DATA, projectScannedWith,
                    sensorIdThisScanner),
                dialogActions);

            selectionBox.ShowModal(owner);
            // Continue comes back as ReloadNormally and Cancel as Escape, so the caller branches
            // on the action type itself.
            return (ActionType)selectionBox.SelectedAction;
        }


    }
}
