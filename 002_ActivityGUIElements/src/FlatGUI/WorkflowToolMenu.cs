using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// Special menu (with additional useful methods) to hold a variable amount of controls that indicate a state (i.e active/inactive)
    /// </summary>
    public class WorkflowToolMenu<T> : FlatToolMenu, IWorkflowSelectionControl<T> where T : Control, ISignalingSelected, INamedSelectable
    {
        /// <summary>
        /// Keyed by the selector's SelectableName at the time it was added, so the menu holds at
        /// most one selector per name.
        /// </summary>
        private IDictionary<string, T> m_selectablesDictionary = new Dictionary<string, T>();

        /// <summary>
        /// Returns all of the workflow selectors in the selection control
        /// </summary>
        public List<T> Selectors
        { 
            get
            {
                // Built from the current child controls on every read, so any child of type T is
                // included and changing the returned list does not change the menu.
                return this.Controls.OfType<T>().ToList();
            }
        }

        /// <summary>
        /// Constructor which sets MenuChildStateTracker AvailableStyle to AT_LEAST_TWO_ACTIVE
        /// </summary>
        public WorkflowToolMenu()
        {
            m_childTracker.AvailableStyle = MenuChildStateTracker<FlatToolMenu>.AvailableStyles.AT_LEAST_TWO_ACTIVE;
        }

        /// <summary>
        /// Add a selector to selection control menu at runtime, unless a selector with the same name is already present
        /// </summary>
        /// <param name="selectable"> selector to add</param>
        public void AddNamedSelectableControl(T selectable, T referenceSelectable = null)
        {
            // A selector whose name is already registered is silently ignored and is never added
            // to Controls or given a close handler.
            if (!m_selectablesDictionary.ContainsKey(selectable.SelectableName()))
            {
                m_selectablesDictionary.Add(selectable.SelectableName(), selectable);
                Controls.Add(selectable);
                AddClickCloseHandler(selectable);
            }
        }

        /// <summary>
        ///  Remove a cotrol from the selection control
        /// </summary>
        /// <param name="selectable"> Control to remove</param>
        public void RemoveNamedSelectable(T selectable)
        {
            // The entry is found by the selector it holds, as its name may have changed since it
            // was added. Removing a selector that is not in the menu is harmless.
            var entry = m_selectablesDictionary.FirstOrDefault(a => a.Value == selectable);
            if (entry.Value != null)
                m_selectablesDictionary.Remove(entry.Key);
            Controls.Remove(selectable);
            RemoveClickCloseHandler(selectable);
        }

        /// <summary>
        /// Remove a cotrol from the selection control
        /// </summary>
        /// <param name="name"> Name of the control to remove</param>
        public void RemoveNamedSelectableByName(string name)
        {
            T selectable = GetNamedSelectableByName(name);
            if (selectable != null)
            {
                RemoveNamedSelectable(selectable);
            }
        }

        /// <summary>
        /// Get control by specified name
        /// </summary>
        /// <param name="name">name of the workflow selector to retrieve</param>
        public T GetNamedSelectableByName(string name)
        {
            // With no match, FirstOrDefault yields a default pair whose Value is null, so callers
            // get null. The comparison is case-sensitive, and a null name never matches.
            var ret = m_selectablesDictionary.FirstOrDefault(a => a.Value.SelectableName().Equals(name));
            return ret.Value;
        }
    }
}
