/*
 * Lays out a panel as a three-row table (title, center, action) whose rows share one width and
 * whose own size is always recomputed from content rather than taken from callers. The constructor
 * builds the table and wires size and layout events; any child resize triggers relayout of the
 * areas. Layout of the title or center area re-centers its contents and calls SetBoundsCore, which
 * forces width and height from GetPreferredSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using ActivityGUIElements.FlatGUI.Layout.Utils;

namespace ActivityGUIElements.FlatGUI
{
  public class FlatHeaderBodyFooterPanel : FlatPanel
  {
    public TableLayoutPanel InnerLayoutPanel { get; } = new TableLayoutPanel();

    public FlatPanel CenterArea { get; protected set; } = new FlatPanel();
    public FlatPanel TitleArea { get; protected set; } = new FlatPanel();
    public FlatPanel ActionArea { get; protected set; } = new FlatPanel();

    private int _titleAreaHeight       = 30;
    private int _actionAreaHeight       = 30;
    private Centering _contentCentering = Centering.None;

    public int TitleAreaHeight
    {
      get => _titleAreaHeight;
      // Min and max height are both pinned to the value, keeping the existing width limits, so the
      // title row stays exactly this tall.
      set
      {
        _titleAreaHeight = value;

        TitleArea.MinimumSize = new Size(TitleArea.MinimumSize.Width, value);
        TitleArea.MaximumSize = new Size(TitleArea.MaximumSize.Width, value);
        TitleArea.Height = value;

        ResumeLayout(true);
      }
    }

    public int ActionAreaHeight
    {
      get => _actionAreaHeight;
      set
      {
        // Same pinning as TitleAreaHeight; GetPreferredSize and SetBoundsCore subtract this height
        // when sizing the center row.
        _actionAreaHeight = value;

        ActionArea.MinimumSize = new Size(ActionArea.MinimumSize.Width, value);
        ActionArea.MaximumSize = new Size(ActionArea.MaximumSize.Width, value);
        ActionArea.Height = value;

        ResumeLayout(true);
      }
    }

    public Centering ContentCentering
    {
      get => _contentCentering;
      set
      {
        // Read in CenterArea_Layout, so the new centering takes effect on the next layout pass.
        _contentCentering = value;
        ResumeLayout(true);
      }
    }

    public FlatHeaderBodyFooterPanel() : this(null)
    { }
    public FlatHeaderBodyFooterPanel(string name)
    {
      string panName = typeof(FlatHeaderBodyFooterPanel).Name;
      Name = string.IsNullOrEmpty(name) ? panName : name;

      CenterArea.Name = panName + "CenterArea" + typeof(FlatPanel).Name;
      TitleArea.Name = panName + "TitleArea" + typeof(FlatPanel).Name;
      ActionArea.Name = panName + "ActionArea" + typeof(FlatPanel).Name;
      Customization.Apply(CenterArea);
      Customization.Apply(TitleArea);
      Customization.Apply(ActionArea);
     
     
        // These names derive from this panel's resolved Name, so they replace the type-based names
        // set above.
        CenterArea.Name = Name + "CenterArea" + typeof(FlatPanel).Name;
        TitleArea.Name = Name + "TitleArea" + typeof(FlatPanel).Name;
        ActionArea.Name = Name + "ActionArea" + typeof(FlatPanel).Name;
        Customization.Apply(CenterArea);
        Customization.Apply(TitleArea);
        Customization.Apply(ActionArea);

        Customization.Apply(nameof(FlatHeaderBodyFooterPanel), this);
        Customization.Apply(this);

      // With Dock and Anchor off, table cells do not stretch the areas; their widths and heights
      // come only from SetBoundsCore and the height setters.
      CenterArea.Dock = DockStyle.None;
      CenterArea.Anchor = AnchorStyles.None;

      TitleArea.Dock = DockStyle.None;
      TitleArea.Anchor = AnchorStyles.None;

      ActionArea.Dock = DockStyle.None;
      ActionArea.Anchor = AnchorStyles.None;

      InnerLayoutPanel.RowCount = 3;
      InnerLayoutPanel.ColumnCount = 1;
      InnerLayoutPanel.AutoSize = true;
      InnerLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      InnerLayoutPanel.Padding = new Padding(0);
      InnerLayoutPanel.Margin = new Padding(0);
      InnerLayoutPanel.Controls.Add(TitleArea, 0, 0);
      InnerLayoutPanel.Controls.Add(CenterArea, 0, 1);
      InnerLayoutPanel.Controls.Add(ActionArea, 0, 2);
      Controls.Add(InnerLayoutPanel);

      CenterArea.Layout += CenterArea_Layout;
      TitleArea.Layout += TitleArea_Layout;

      TitleArea.SizeChanged += ChildSizeChanged_Handler;
      CenterArea.SizeChanged += ChildSizeChanged_Handler;
      ActionArea.SizeChanged += ChildSizeChanged_Handler;
      InnerLayoutPanel.SizeChanged += ChildSizeChanged_Handler;

      AutoSizeMode = AutoSizeMode.GrowAndShrink;
      AutoSize = true;
    }

    /// <summary>
    /// Any area or table resize re-lays out all three areas, whose Layout handlers then reapply
    /// this panel's bounds.
    /// </summary>
    void ChildSizeChanged_Handler(object sender, EventArgs e)
    {
      TitleArea.PerformLayout();
      ActionArea.PerformLayout();

      CenterArea.PerformLayout();
    }
    void TitleArea_Layout(object sender, LayoutEventArgs e)
    {
      PerformLayout();
      TitleArea.CenterContents(Centering.Vertical);
      // The passed width and height are ignored by the override, which sizes from content instead.
      SetBoundsCore(Location.X, Location.Y, Width, Height, BoundsSpecified.All);
    }

    void CenterArea_Layout(object sender, LayoutEventArgs e)
    {
      PerformLayout();
      CenterArea.CenterContents(ContentCentering);
      SetBoundsCore(Location.X, Location.Y, Width, Height, BoundsSpecified.All);
    }

    static Size BoundedPreferredSize(Control control)
    {
      return (control.GetPreferredSize(Size.Empty).ClampByControlLimits(control));
    }
    public override Size GetPreferredSize(Size proposedSize)
    {
      // Widest clamped preferred width among the three rows, or 0 if the table has no controls.
      var prefColumnWidth = InnerLayoutPanel.Controls.Cast<Control>()
                                            .Select(a => BoundedPreferredSize(a).Width)
                                            .DefaultIfEmpty().Max();

      Size internalContSize = new Size();
      if (CenterArea.HasVisibleControls())
        internalContSize = CenterArea.Controls.UnifiedControlRects().Size;

      Size centerAreaSize = Size.Add(internalContSize, CenterArea.Padding.Size);

      // The proposed size is ignored. Example: content 200x100 with padding 5 on each side gives a
      // 210x110 center; with a title row preferring 250 wide and both fixed heights at 30, the
      // result is 250x170.
      return new Size(Math.Max(prefColumnWidth, centerAreaSize.Width),
                      centerAreaSize.Height + ActionAreaHeight + TitleAreaHeight);
    }

    /// <summary>
    /// Width and height arguments are discarded in favor of the preferred size, so callers cannot
    /// stretch or shrink this panel.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      SuspendLayout();
      PerformLayout();
      var prefSize = GetPreferredSize(Size.Empty);

      foreach (Control control in InnerLayoutPanel.Controls)
      {
        control.SuspendLayout();
        control.Width = prefSize.Width;
      }

      // The center row takes whatever height remains after the fixed title and action heights.
      CenterArea.Height = prefSize.Height - ActionAreaHeight - TitleAreaHeight;

      // BoundsSpecified.Size is added so the computed size is applied even when the caller only
      // specified a location.
      base.SetBoundsCore(x, y, prefSize.Width, prefSize.Height, specified | BoundsSpecified.Size);

      // Each child's layout was suspended before resizing; resuming here lets them lay out once at
      // their final widths.
      foreach (Control control in InnerLayoutPanel.Controls)
      {
        control.ResumeLayout();
      }

      ResumeLayout();
    }
  }
}
