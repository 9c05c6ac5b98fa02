/*
 * Lets the user choose between a plain full impression scan and a full impression in occlusion or
 * auto-articulation, and maps the chosen action to a scan mode.
 */
using ActivityControl.Actions;
using SO.Resources;
using System.Collections.Generic;

namespace Activity.Dialogs
{
    public static class ChooseAFullImpressionScanMode
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static Tools.ScanModeTypes Show(System.Windows.Forms.Form owner)
        {
            var possibleActions = new List<Action>
            {
                new Action(s_resources.FullImpression, ActionType.FullImpression),
                new Action(s_resources.FullImpressionInOcclusionOrAutoArticulation, ActionType.FullImpressionInOcclusion)
            };

            FlatGUIFramework.SelectActionBox selectionBox = FlatGUIFramework.GUIFactory.CreateSelectionBox(s_resources.ChooseScanModeTitle,
                s_resources.ChooseScanModeMessage,
                possibleActions);
            selectionBox.ShowModal(owner);

            // FullImpression maps to CompleteJaw; every other result, not only the occlusion
            // action, falls through to ImpressionAllIn.
            if (ActionType.FullImpression == (ActionType)selectionBox.SelectedAction)
            {
                return Tools.ScanModeTypes.CompleteJaw;
            }

            return Tools.ScanModeTypes.ImpressionAllIn;
        }
    }
}
