using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace ActivityGUIElements.FlatGUI.Layout
{
    /// <summary>
    /// Uses the layout engine of a FlowLayoutPanel, created with the given direction, for any
    /// container.
    /// </summary>
    internal sealed class FlowLayout : LayoutEngine
    {
        private readonly LayoutEngine flowLayoutPanelLayoutEngine;

        public FlowLayout(FlowDirection direction)
        {
            var flowLayoutPanel = new FlowLayoutPanel {FlowDirection = direction};

            flowLayoutPanelLayoutEngine = flowLayoutPanel.LayoutEngine;
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            flowLayoutPanelLayoutEngine.Layout(container, layoutEventArgs);
            return false;
        }
    }
}
