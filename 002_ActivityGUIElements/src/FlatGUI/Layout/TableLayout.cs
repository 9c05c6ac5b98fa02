/*
 * Lays out a container with the layout engine taken from a TableLayoutPanel built with the given
 * column and row counts; the panel serves only to supply that engine.
 */
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace ActivityGUIElements.FlatGUI.Layout
{
    internal sealed class TableLayout : LayoutEngine
    {
        private readonly LayoutEngine tableLayoutPanelLayoutEngine;

        public TableLayout(int columns, int rows)
        {
            var tableLayoutPanel = new TableLayoutPanel {ColumnCount = columns, RowCount = rows};
            tableLayoutPanelLayoutEngine = tableLayoutPanel.LayoutEngine;
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            // The borrowed engine's result is dropped, and returning false tells the parent that
            // no further layout is needed.
            tableLayoutPanelLayoutEngine.Layout(container, layoutEventArgs);
            return false;
        }
    }
}
