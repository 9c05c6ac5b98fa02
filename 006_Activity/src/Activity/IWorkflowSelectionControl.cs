/*
 * Contract for a control holding a list of tab buttons that callers add (optionally at an index),
 * remove, or find by name.
 */
using System.Collections.Generic;
using ActivityGUIElements.FlatGUI;

namespace Activity
{
    internal interface IWorkflowSelectionControl : IControl
    {
        List<Activity.Views.TabButton> TabButtons { get; }
        void AddTabButton(Activity.Views.TabButton tabButton, int? index = default);
        void RemoveTabButton(Activity.Views.TabButton tabButton);

        Activity.Views.TabButton GetTabButtonByName(string name);
    }
}
