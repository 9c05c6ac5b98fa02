/*
 * Base for selection boxes that add a combo box of TabVm destinations. The constructor creates the
 * combo before ConstructLayout is called, and CombineMeshSelection reads the chosen value back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using Activity.ViewModels.Osw;

namespace FlatGUIFramework
{
    internal abstract class CombineMeshSelectActionBox : SelectActionBox
    {
        protected CombineMeshSelectActionBox(Func<TabVm, string> tabNameFunc, TabVm preSelection, IList<TabVm> possibleSelections)
            : base()
        {
            var name = GetType().Name;
            // Control names come from the runtime type, so AGCombineMeshSelectActionBox yields
            // AGCombineMeshSelectActionBoxComboCombineMeshDestination.
            m_destinationMeshSelection = new FlatEnumBackedComboBox<TabVm>($"{name}ComboCombineMeshDestination", possibleSelections, preSelection, tabNameFunc, $"{name}ComboCombineMeshDestinationElement");

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ConstructLayout();
        }

        /// <summary>
        /// Yields null while the combo is unset.
        /// </summary>
        public TabVm CombineMeshSelection => m_destinationMeshSelection?.SelectedValue();

        protected FlatEnumBackedComboBox<TabVm> m_destinationMeshSelection { get; }
    }
}
