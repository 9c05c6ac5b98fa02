/*
 * Tab view model contract: name a selectable, select it, and set or query selection.
 */
namespace Activity.ViewModels
{
    public interface ITabVm
    {
        string SelectableName();
        void SelectNamedSelectable();
        void SetSelected(bool selected);
        bool IsSelected();
    }
}
