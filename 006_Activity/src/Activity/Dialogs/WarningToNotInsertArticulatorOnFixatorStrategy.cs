/*
 * Shows a modal OK-only warning that inserting an articulator with the fixator strategy may damage
 * the scanner.
 */
using SO.Resources;

namespace Activity.Dialogs
{
    public static class WarningToNotInsertArticulatorOnFixatorStrategy
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static void Show(System.Windows.Forms.Form owner)
        {
            FlatGUIFramework.GUIFactory.CreateOkButtonSelectionBox(s_resources.warning, s_resources.warning_articulator_with_fixator_strategy_may_damage_scanner)
                .ShowModal(owner);
        }
    }
}
