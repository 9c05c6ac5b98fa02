/*
 * Builds a nested layout of three AxSO_3DVControl viewers in code. splitContainer1 stacks its
 * panels one above the other, and its lower panel holds splitContainer2, which places two viewers
 * side by side. Each accessor returns the viewer in a fixed panel, so callers reach a view by its
 * role rather than by position.
 */
using AxSO_3DVCONTROLLib;
using System.Windows.Forms;

namespace SO.MvrTestApp
{
    /// <summary>
    /// Three 3D viewers: the vest scan on top, below it the upper and the lower jaw side by side.
    /// Collapsing the second panel of splitContainer1 leaves the vest scan view alone.
    /// </summary>
    public class TripleViewCtrl : UserControl
    {
        /// <summary>
        /// Public so that callers can set Panel2Collapsed, which hides both jaw views and the inner
        /// split container together.
        /// </summary>
        public SplitContainer splitContainer1;
        private readonly SplitContainer splitContainer2;
        private readonly AxSO_3DVControl axSO_3DVControl1;
        private readonly AxSO_3DVControl axSO_3DVControl2;
        private readonly AxSO_3DVControl axSO_3DVControl3;

        public TripleViewCtrl()
        {
            // Orientation.Horizontal makes the splitter bar horizontal, giving top and bottom
            // panels. Vertical on splitContainer2 gives left and right panels.
            splitContainer1 = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, Name = "splitContainer1" };
            splitContainer2 = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Vertical, Name = "splitContainer2" };
            axSO_3DVControl1 = new AxSO_3DVControl { Dock = DockStyle.Fill, Name = "axSO_3DVControl1" };
            axSO_3DVControl2 = new AxSO_3DVControl { Dock = DockStyle.Fill, Name = "axSO_3DVControl2" };
            axSO_3DVControl3 = new AxSO_3DVControl { Dock = DockStyle.Fill, Name = "axSO_3DVControl3" };
            splitContainer1.Panel1.Controls.Add(axSO_3DVControl1);
            splitContainer1.Panel2.Controls.Add(splitContainer2);
            splitContainer2.Panel1.Controls.Add(axSO_3DVControl2);
            splitContainer2.Panel2.Controls.Add(axSO_3DVControl3);
            Controls.Add(splitContainer1);
            Name = "TripleViewCtrl";
            Size = new System.Drawing.Size(764, 435);
        }

        public AxSO_3DVControl VestScanView()
        {
            return axSO_3DVControl1;
        }

        public AxSO_3DVControl UJView()
        {
            return axSO_3DVControl2;
        }

        public AxSO_3DVControl LJView()
        {
            return axSO_3DVControl3;
        }
    }
}
