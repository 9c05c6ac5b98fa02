using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using ActivityGUIElements.FlatGUI.Layout;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// A flat panel: a filled header strip of FilledHeaderHeight in HeaderColor, borders, and a
    /// layout engine chosen by name (LayoutClassName, see LayoutFactory) from the theme.
    /// </summary>
    public class FlatPanel : Panel, IRoundRenderable, ILayoutableControl
    {
        private LayoutEngine myLayoutEngine;
        private string myLayoutClassName;
        private Borders myBorders = Borders.None;
        private BorderSizes myBorderSizes = BorderSizes.AllZero;
        private Color myBorderColor = Color.Black;

        public FlatPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.SupportsTransparentBackColor, true);
            HeaderColor = Color.Transparent;
        }

        #region look
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HeaderColor { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FilledHeaderHeight { get; set; }

        public Borders Borders
        {
            get => myBorders;
            set { myBorders = value; Invalidate(); }
        }

        public BorderSizes BorderSizes
        {
            get => myBorderSizes;
            set { myBorderSizes = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get => myBorderColor;
            set { myBorderColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (FilledHeaderHeight > 0 && HeaderColor.A > 0)
            {
                using (var brush = new SolidBrush(HeaderColor))
                {
                    e.Graphics.FillRectangle(brush, 0, 0, Width, FilledHeaderHeight);
                }
            }
            if (BorderSizes.AnyNonZeroAndPositive() && !Borders.HasFlag(Borders.None))
            {
                bool all = Borders.HasFlag(Borders.All);
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                    BorderColor, all || Borders.HasFlag(Borders.Left) ? BorderSizes.Left : 0, ButtonBorderStyle.Solid,
                    BorderColor, all || Borders.HasFlag(Borders.Top) ? BorderSizes.Top : 0, ButtonBorderStyle.Solid,
                    BorderColor, all || Borders.HasFlag(Borders.Right) ? BorderSizes.Right : 0, ButtonBorderStyle.Solid,
                    BorderColor, all || Borders.HasFlag(Borders.Bottom) ? BorderSizes.Bottom : 0, ButtonBorderStyle.Solid);
            }
        }
        #endregion

        #region placing of the children
        /// <summary>
        /// When set, the layout counts hidden children as if they were shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LayoutingIgnoresChildrenVisibility { get; set; }

        /// <summary>
        /// When set and no layout engine is named, the children are placed one below the other,
        /// the first at AutoPlaceFirstItem.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoPlaceItems { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point AutoPlaceFirstItem { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LayoutClassName
        {
            get => myLayoutClassName;
            set { myLayoutClassName = value; myLayoutEngine = null; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EquidistantLayout.LayoutDirections EqudistantLayoutDirection { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EquidistantLayout.LayoutCenterings EqudistantLayoutCentering { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlowDirection FlowDirection { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FixedDirectionFlowLayout.LayoutDirection FixedFlowDirection { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TableLayoutRowCount { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TableLayoutColumnCount { get; set; }

        /// <summary>
        /// The engine named by LayoutClassName, built with the arguments its constructor takes;
        /// the panel's own one when none is named.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (myLayoutEngine == null && !string.IsNullOrEmpty(LayoutClassName))
                {
                    myLayoutEngine = LayoutFactory.getLayouterByNameVararg(LayoutClassName, EqudistantLayoutDirection, EqudistantLayoutCentering)
                                     ?? LayoutFactory.getLayouterByNameVararg(LayoutClassName, FixedFlowDirection)
                                     ?? LayoutFactory.getLayouterByNameVararg(LayoutClassName, FlowDirection)
                                     ?? LayoutFactory.getLayouterByNameVararg(LayoutClassName, TableLayoutColumnCount, TableLayoutRowCount)
                                     ?? LayoutFactory.getLayouterByNameVararg(LayoutClassName);
                }
                return myLayoutEngine ?? base.LayoutEngine;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (AutoPlaceItems && string.IsNullOrEmpty(LayoutClassName))
            {
                var location = AutoPlaceFirstItem;
                foreach (Control child in Controls.Cast<Control>().Where(c => LayoutingIgnoresChildrenVisibility || c.Visible))
                {
                    child.Location = new Point(location.X + child.Margin.Left, location.Y + child.Margin.Top);
                    location.Y = child.Bottom + child.Margin.Bottom;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A thin vertical bar whose Thumb shows which part of the scrolled panel is in view.
    /// </summary>
    public class FlatVerticalScrollbar : FlatPanel
    {
        private readonly ScrollableControl myScrolled;

        public FlatVerticalScrollbar(ScrollableControl scrolled)
        {
            myScrolled = scrolled;
            Width = 6;
            Thumb = new Panel { BackColor = Color.White, Width = Width };
            Controls.Add(Thumb);
            myScrolled.Scroll += (_, e) => UpdateThumb();
            myScrolled.Layout += (_, e) => UpdateThumb();
        }

        public Control Thumb { get; }

        /// <summary>
        /// Scrolls the panel so that the control is in view.
        /// </summary>
        public void ScrollTo(Control control)
        {
            myScrolled.ScrollControlIntoView(control);
            UpdateThumb();
        }

        private void UpdateThumb()
        {
            int content = myScrolled.DisplayRectangle.Height;
            int view = myScrolled.ClientSize.Height;
            Visible = content > view && view > 0;
            if (!Visible)
            {
                return;
            }
            Height = view;
            Thumb.Height = Math.Max(10, view * view / content);
            Thumb.Top = -myScrolled.AutoScrollPosition.Y * view / content;
        }
    }

    /// <summary>
    /// A panel whose children stand one below the other, scrolled with a flat vertical scrollbar.
    /// </summary>
    public class FlatTopDownLayoutPanel : FlatPanel
    {
        private readonly LayoutEngine myTopDownLayout = new FixedDirectionFlowLayout(FixedDirectionFlowLayout.LayoutDirection.Vertical);

        public FlatTopDownLayoutPanel(bool autoScroll)
        {
            AutoScroll = autoScroll;
            VerticalScrollbar = new FlatVerticalScrollbar(this) { Name = GetType().Name + "VerticalScroll" };
        }

        public FlatVerticalScrollbar VerticalScrollbar { get; }

        public override LayoutEngine LayoutEngine => myTopDownLayout;
    }

    /// <summary>
    /// The bar of tool buttons beside the 3D viewer: its buttons stand in a row for LeftToRight
    /// or RightToLeft, else one below the other.
    /// </summary>
    public class FlatToolBar : FlatPanel
    {
        private readonly LayoutEngine myFlowLayout;

        public FlatToolBar(FlowDirection direction)
        {
            myFlowLayout = new FixedDirectionFlowLayout(direction == FlowDirection.LeftToRight || direction == FlowDirection.RightToLeft
                ? FixedDirectionFlowLayout.LayoutDirection.Horizontal : FixedDirectionFlowLayout.LayoutDirection.Vertical);
        }

        public override LayoutEngine LayoutEngine => myFlowLayout;
    }

    /// <summary>
    /// The info panel of the main window's wizard area (standard layout only).
    /// </summary>
    public class NewInfoPanel : FlatPanel
    {
    }

    /// <summary>
    /// The panel that holds the slide buttons of the main window.
    /// </summary>
    public class FlatButtonSlidePanel : FlatPanel
    {
        private FlatButtonSlideButton myToggleButton;
        private bool myCollapse;

        public FlatButtonSlidePanel(DockStyle side, string name)
        {
            Name = name;
            Dock = side;
            InnerPanel = new TableLayoutPanel { Name = name + "InnerPanel", Dock = DockStyle.Fill };
            base.Controls.Add(InnerPanel);
        }

        /// <summary>
        /// The panel's content goes into the cells of its table (InnerPanel).
        /// </summary>
        public new TableLayoutControlCollection Controls => InnerPanel.Controls;

        /// <summary>
        /// The table that holds the panel's buttons.
        /// </summary>
        public TableLayoutPanel InnerPanel { get; }

        /// <summary>
        /// The width of the toggle button along the panel's side.
        /// </summary>
        public int ButtonWidth { get; set; }

        /// <summary>
        /// The button at the panel's edge; a click on it slides the panel in or out.
        /// </summary>
        public FlatButtonSlideButton ToggleButton
        {
            get => myToggleButton;
            set
            {
                if (myToggleButton != null)
                {
                    myToggleButton.Click -= ToggleButton_Click;
                    base.Controls.Remove(myToggleButton);
                }
                myToggleButton = value;
                if (value != null)
                {
                    value.Width = ButtonWidth;
                    value.Dock = Dock == DockStyle.Left ? DockStyle.Right : DockStyle.Left;
                    value.Click += ToggleButton_Click;
                    base.Controls.Add(value);
                }
            }
        }

        /// <summary>
        /// When set only the toggle button shows.
        /// </summary>
        public bool Collapse
        {
            get => myCollapse;
            set
            {
                myCollapse = value;
                InnerPanel.Visible = !value;
                if (myToggleButton != null)
                {
                    myToggleButton.Toggled = !value;
                }
                PerformLayout();
            }
        }

        private void ToggleButton_Click(object sender, EventArgs e)
        {
            Collapse = !Collapse;
        }
    }
}
