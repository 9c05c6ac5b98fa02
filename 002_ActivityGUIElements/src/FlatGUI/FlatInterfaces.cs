using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// Bordered controls that draw their own background colour.
    /// </summary>
    public interface IRoundRenderable : IBordered
    {
        Color BackColor { get; set; }
    }

    /// <summary>
    /// Bordered controls whose borders are drawn in the non-client area by Win32BasedBorderedControlConstructor.
    /// </summary>
    public interface IWin32BasedRoundRenderable : IBordered
    {
        void OnNonClientAreaPaint(PaintEventArgs pevent, Region clipRegion);

        void OnNonClientAreaCalcSize(ref Rectangle rect);
    }

    /// <summary>
    /// Controls whose wish to be visible is kept apart from their current visibility, so a layout
    /// can count a control that is hidden only because its parent is.
    /// </summary>
    public interface IVisibleRequestable
    {
        bool Visible { get; set; }

        bool VisibleRequested { get; }

        event EventHandler VisibleRequestedChanged;
    }

    /// <summary>
    /// Selectors that tell when they become selected or unselected.
    /// </summary>
    public interface ISignalingSelected
    {
        event Action<bool> SelectedChanged;
    }

    /// <summary>
    /// Where a popup menu is placed relative to the control that opens it.
    /// </summary>
    public enum PopupLocationAnchor
    {
        BottomLeft,
        BottomRight,
        TopLeft,
        TopRight
    }

    /// <summary>
    /// Menus that pop up beside a control.
    /// </summary>
    public interface IPopupMenu
    {
        Point LocationOffset { get; set; }

        PopupLocationAnchor LocationAnchor { get; set; }

        /// <summary>
        /// When set the menu stays open until it is hidden explicitly; otherwise a click on one of
        /// its items closes it.
        /// </summary>
        bool ExplicitHide { get; set; }

        void SignalMenuAvailableChanged(bool available);
    }
}

namespace ActivityGUIElements.FlatGUI.Layout
{
    /// <summary>
    /// Controls whose layout engine is chosen by name (LayoutFactory) from the theme.
    /// </summary>
    public interface ILayoutableControl
    {
        string LayoutClassName { get; set; }
        EquidistantLayout.LayoutDirections EqudistantLayoutDirection { get; set; }
        EquidistantLayout.LayoutCenterings EqudistantLayoutCentering { get; set; }
        FlowDirection FlowDirection { get; set; }
        FixedDirectionFlowLayout.LayoutDirection FixedFlowDirection { get; set; }
        int TableLayoutRowCount { get; set; }
        int TableLayoutColumnCount { get; set; }
    }
}
