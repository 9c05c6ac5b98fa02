/*
 * Fills the action area of a header-body-footer panel with a left-aligned and a right-aligned flow
 * of action controls, separated by a fill panel. Any control added to or removed from either side
 * starts a layout pass. OnLayout sizes each side to exactly the width of its visible children. It
 * then sets the action area's minimum width to the sum of both sides, the gap and the padding.
 */
using System.Drawing;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI.Layout.Utils;

namespace ActivityGUIElements.FlatGUI
{
    public sealed class FlatLeftRightActionHeaderBodyFooter : FlatHeaderBodyFooterPanel
    {
        public FlatLeftRightActionHeaderBodyFooter(string name)
            : base(name)
        {
            var type = typeof(FlatLeftRightActionHeaderBodyFooter);

            string designTimeName = type.Name;

            Name = string.IsNullOrEmpty(name) ? designTimeName : name;

            // Applies the customization registered under the type name, and then the one for this
            // instance.
            Customization.Apply(designTimeName, this);

            Customization.Apply(this);

            var leftActionArea = new FlowLayoutPanel
            {
                BackColor = Color.Transparent,
                FlowDirection = FlowDirection.LeftToRight,
                Dock = DockStyle.Left,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            LeftActionArea = leftActionArea;
            var rightActionArea = new FlowLayoutPanel
            {
                BackColor = Color.Transparent,
                FlowDirection = FlowDirection.RightToLeft,
                Dock = DockStyle.Right,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            RightActionArea = rightActionArea;
            // Docked Fill and added to ActionArea before the two sides. WinForms docks controls in
            // reverse order of addition, so this panel is laid out last and takes whatever width
            // the sides leave.
            m_middleFillDummy = new Panel
            {
                BackColor = Color.Transparent,
                Dock = DockStyle.Fill,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };

            ActionArea.Controls.Add(m_middleFillDummy);
            ActionArea.Controls.Add(LeftActionArea);
            ActionArea.Controls.Add(RightActionArea);



            // Each change to the contents of a side needs a new width calculation for both sides
            // and the action area.
            RightActionArea.ControlAdded += (a, b) =>
            {
                PerformLayout();
            };
            RightActionArea.ControlRemoved += (a, b) =>
            {
                PerformLayout();
            };
            LeftActionArea.ControlAdded += (a, b) =>
            {
                PerformLayout();
            };
            LeftActionArea.ControlRemoved += (a, b) =>
            {
                PerformLayout(); 
            };
        }

        public FlatLeftRightActionHeaderBodyFooter()
            : this(null)
        {
        }

        public Control RightActionArea { get; }
        public Control LeftActionArea { get; }

        private int m_gapBetweenActionAreaAndToolArea;
        public int GapBetweenActionAreaAndToolArea
        {
            get => m_gapBetweenActionAreaAndToolArea;
            set
            {
                m_gapBetweenActionAreaAndToolArea = value;
                // Calls ResumeLayout(true) so that a layout pass runs at once with the new gap.
                ResumeLayout(true);
            }
        }

        private readonly Control m_middleFillDummy;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

        
            // Returns early when there is no action area height, or when the base constructor lays
            // out before the side panels are assigned.
            if (ActionAreaHeight == 0) return;
            if (LeftActionArea == null||RightActionArea==null) return;

            LeftActionArea.SuspendLayout();
            RightActionArea.SuspendLayout();

            LeftActionArea.Height = ActionAreaHeight;
            RightActionArea.Height = ActionAreaHeight;

            var leftSize = LayoutUtils.TotalControlsSizeVisible(LeftActionArea.Controls);
            var rightSize = LayoutUtils.TotalControlsSizeVisible(RightActionArea.Controls);

            // The height used is the larger of the action area's client height and
            // ActionAreaHeight, so the sides fill the full strip.
            var maxHeight = System.Math.Max(LayoutUtils.FixedClientSize(ActionArea).Height, ActionAreaHeight);

            // The gap is kept only when the left side shows something. With an empty left side,
            // the right actions may move up to the left edge of the free space.
            m_middleFillDummy.MinimumSize = LayoutUtils.HasVisibleControls(LeftActionArea) ? new Size(GapBetweenActionAreaAndToolArea, maxHeight) : new Size(0, maxHeight);

            // Setting the minimum, maximum and size to the same value fixes each side at the width
            // of its visible children.
            LeftActionArea.MinimumSize =  new Size(leftSize.Width, maxHeight);
            LeftActionArea.MaximumSize = new Size(leftSize.Width, maxHeight);
            LeftActionArea.Size = new Size(leftSize.Width, maxHeight);
     
            RightActionArea.MinimumSize = new Size(rightSize.Width, maxHeight);
            RightActionArea.MaximumSize = new Size(rightSize.Width, maxHeight);
            RightActionArea.Size = new Size(rightSize.Width, maxHeight);
            // Example: left 80, right 120, gap 10 and padding 4 + 4 give a minimum width of 218
            // for ActionArea.
            int actionAreaWidth = LeftActionArea.Width + RightActionArea.Width + m_middleFillDummy.MinimumSize.Width + ActionArea.Padding.Left + ActionArea.Padding.Right;

            ActionArea.MinimumSize = new Size(actionAreaWidth, ActionAreaHeight);
            LeftActionArea.ResumeLayout();
            RightActionArea.ResumeLayout();

            // Applies the panel's current bounds again now that the minimum size of the action
            // area has changed.
            SetBoundsCore(Location.X, Location.Y, Width, Height, BoundsSpecified.All);
        }
    }
}
