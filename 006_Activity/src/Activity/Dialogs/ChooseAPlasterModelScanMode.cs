/*
 * Asks the user to pick a plaster model scan mode when none is preselected, logging the question
 * and the answer to the Project logger. Only the all-in choice changes the mode; any other result
 * hands back the mode that was passed in.
 */
using ActivityControl.Actions;
using SO.Logging;
using SO.Resources;
using System.Collections.Generic;

namespace Activity.Dialogs
{
    public static class ChooseAPlasterModelScanMode
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static Tools.ScanModeTypes Show(System.Windows.Forms.Form owner, Tools.ScanModeTypes currentScanMode)
        {
            var logger = Logger.GetLogger("Project");

            logger.Info("Setting for scan mode is not preselected. Ask user for scan mode");

            var possibleActions = new List<Action>
            {
                new Action(s_resources.PlasterModelScanmode_CompleteJaw, ActionType.StandardScan, 3),
                new Action(s_resources.PlasterModelScanmode_AllIn, ActionType.AllInScan, 3)
            };

            FlatGUIFramework.SelectActionBox selectionBox = FlatGUIFramework.GUIFactory.CreateSelectionBox(s_resources.ChooseScanModeTitle,
                s_resources.ChooseScanModeMessage,
                possibleActions);
            selectionBox.ShowModal(owner);
            if (ActionType.AllInScan == (ActionType)selectionBox.SelectedAction)
            {
                logger.Info("User selected ScanModeTypes::AllIn");
                return Tools.ScanModeTypes.AllIn;
            }
            else
            {
                // The complete-jaw choice returns currentScanMode unchanged rather than a fixed
                // mode, and the log line records that passed-in value.
                logger.Info("User selected {0}", currentScanMode.ToString());
                return currentScanMode;
            }
        }
    }
}
