using System.Collections.Generic;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// INamedSelectable interface has to be implemented by all menu elements that should serve as
    /// message selectors in the WorkflowSelectionControl
    /// </summary>
    public interface INamedSelectable
    {
        /// <summary>
        /// The name is the selector's identity in WorkflowToolMenu. A second selector with an equal
        /// name is ignored, and lookup and removal by name compare this value using case-sensitive
        /// string equality.
        /// </summary>
        string SelectableName();

        void SelectNamedSelectable();

        void SetSelected(bool selected);

        bool IsSelected();
    }

    
    /// <summary>
    /// Interface for test workflow selection control element
    /// The Workflow control contains all the available test workflows and
    /// it is responsible for control of their appearance
    /// </summary>
    public interface IWorkflowSelectionControl<T> : IControl where T : Control, ISignalingSelected, INamedSelectable
    {
        /// <summary>
        /// The method returns a collection of WorkFlow selector controls
        /// </summary>
        List<T> Selectors
        {
            // WorkflowToolMenu builds a fresh list on each read, so callers should not expect
            // changes to the list to alter the control.
            get;
        }

        /// <summary>
        /// Adds a selectable workflow named control to the GUI
        /// </summary>
        /// <param name="selectable">Selectable control that will be added to the workflow selection control</param>
        void AddNamedSelectableControl(T selectable, T referenceSelectable = default(T));

        /// <summary>
        /// Removes the provided selectable control from the Selection control 
        /// </summary>
        /// <param name="selectable">the control to remove</param>
        void RemoveNamedSelectable(T selectable);

        /// <summary>
        /// Removes the selectable control of provided name from the Selection control 
        /// </summary>
        /// <param name="name">name of the control to remove</param>
        void RemoveNamedSelectableByName(string name);

        /// <summary>
        /// Returns the selectable control by the given name if exists.
        /// </summary>
        /// <param name="name">Name of the workflow to return</param>
        /// <returns>workflow selection control with provided name, null otherwise</returns>
        T GetNamedSelectableByName(string name);
    }
}
