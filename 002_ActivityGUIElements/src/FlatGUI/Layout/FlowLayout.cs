using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace ActivityGUIElements.FlatGUI.Layout
{
    /// <summary>
    /// Uses the layout engine of a FlowLayoutPanel for any container. That engine reads the flow
    /// direction from the container it lays out, left to right for all but a FlowLayoutPanel, so
    /// the other directions take the primitive flow of the same name.
    /// </summary>
    internal sealed class FlowLayout : LayoutEngine
    {
        private readonly LayoutEngine flowLayoutPanelLayoutEngine;

        public FlowLayout(FlowDirection direction)
        {
            var flowLayoutPanel = new FlowLayoutPanel {FlowDirection = direction};

            flowLayoutPanelLayoutEngine = direction == FlowDirection.LeftToRight ? flowLayoutPanel.LayoutEngine
                : new PrimitiveFlowLayout((PrimitiveFlowLayout.FlowDirection)System.Enum.Parse(typeof(PrimitiveFlowLayout.FlowDirection), direction.ToString()));
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            flowLayoutPanelLayoutEngine.Layout(container, layoutEventArgs);
            return false;
        }
    }
}
