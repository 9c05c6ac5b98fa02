/*
 * Paints a button made of an icon from an ImageRenderer, multi-line text, an optional triangular
 * indicator, an optional circle around the icon and translucent darkening overlays. OnPaint runs
 * the drawing steps in a fixed order: focus border, circle, icon, text, indicator, then darkening.
 * Each step is switched by the Effects flags or by DrawingFlags, and SuspendDrawing stops painting
 * entirely. Most property setters store a value and invalidate, but the Effects setter calls
 * UpdateColors instead. When AutoSize is on, the preferred size is built from the icon position,
 * the measured text, padding, indicator room and borders; CollapsedSize and UnCollapsedSize ask
 * for it with the collapse state forced.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using ActivityGUIElements.FlatGUI.ImageRendering;
using BelvoVex;
using SO_Drawing;
using ActivityGUIElements.FlatGUI.Layout.Utils;



namespace ActivityGUIElements.FlatGUI
{
  public class FlatImageButton : FlatButton, ICollapsableControl
  {
    #region utils

    /// <summary>
    /// Edge length in pixels of the indicator triangle's square box. GetPreferredSize also reserves
    /// 2*size of width and at least 2*size of height for it.
    /// </summary>
    private int m_indicatorSize = 5;
    private Corners m_indicatorLocation = Corners.BottomRight;
    /// <summary>
    /// Transparent makes DrawMenuIndicator return at once, so no indicator shows until a colour is
    /// set, even when the DrawMenuIndicator effect is on.
    /// </summary>
    private Color m_menuIndicatorColor = Color.Transparent;
    private Point m_menuIndicatorOffset = Point.Empty;
    private IndicatorDirections m_indicatorDirection = IndicatorDirections.Down;
    private bool m_collapsed;

    /// <summary>
    /// Direction the indicator's apex points; AngleForIndicatorDirection turns each into a rotation
    /// of the downward-pointing base triangle.
    /// </summary>
    public enum IndicatorDirections        
    {
      Up,
      Left,
      Right,
      Down,
    }

    public enum Corners
    {
      TopLeft,
      TopRight,
      BottomLeft,
      BottomRight
    }

    /// <summary>
    /// Bit values that switch off or add parts of OnPaint; combine them with |. NoBaseClassDrawing
    /// skips every later step, whatever the other bits say.
    /// </summary>
    [Flags]
    public enum DrawEffects
    {
      None                        = 0,
      NoBaseClassDarkening        = 1,
      NoBaseClassDrawing          = 2,
      NoBaseClassIconDrawing      = 16,
      NoBaseClassTextDrawing      = 4,
      DarkenMouseOver             = 8,
    }

    /// <summary>
    /// Used as-is for the icon's top-left when no centering effect is set; with centering it
    /// becomes an offset from the padding corner.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PointF IconLocation {
      get;
      set;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IconRecoloring {
      get;
      set;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color IconColorToBeReplaced {
      get;
      set;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color SurroundingCircleColor {
      get;
      set;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color SurroundingCircleFillColorMouseOver {
      get;
      set;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color SurroundingCircleFillColorMouseDown {
      get;
      set;
    }

    /// <summary>
    /// Passed unchanged to Image2D.ReplaceOneColor when IconRecoloring is on without
    /// MultiplicativeRecoloring.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public uint IconRecoloringTolerance {
      get;
      set;
    }

    /// <summary>
    /// Used as the alpha of the darkening colour, so it has to stay within 0..255 or Color.FromArgb
    /// throws.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int DarkenStrength {
      get;
      set;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Size IconSizeToBe {
      get;
      set;
    }

    /// <summary>
    /// Pixels added between drawn text lines, on top of each line's measured height.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public float LineSpacing {
      get;
      set;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int IndicatorSize
    {
      get { return m_indicatorSize; }
      set
      {
        if (m_indicatorSize != value)
        {
          m_indicatorSize = value;
          Invalidate();
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Collapse
    {
      get { return m_collapsed; }
      set
      {
        m_collapsed = value;
        Invalidate();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Corners IndicatorLocation
    {
      get { return m_indicatorLocation; }
      set
      {
        if (m_indicatorLocation != value)
        {
          m_indicatorLocation = value;
          Invalidate();
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color IndicatorColor
    {
      get { return m_menuIndicatorColor; }
      set
      {
        if (m_menuIndicatorColor != value)
        {
          m_menuIndicatorColor = value;
          Invalidate();
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Point IndicatorOffset
    {
      get { return m_menuIndicatorOffset; }
      set
      {
        if (m_menuIndicatorOffset != value)
        {
          m_menuIndicatorOffset = value;
          Invalidate();
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IndicatorDirections IndicatorDirection
    {
      get { return m_indicatorDirection; }
      set
      {
        if (m_indicatorDirection != value)
        {
          m_indicatorDirection = value;
          Invalidate();
        }
      }
    }

    Effects _effects = Effects.NoEffects;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Effects Effects
    {
      get
      {
        return _effects;
      }
      set
      {
        _effects = value;
        UpdateColors();
      }
    }

    private DrawEffects m_drawingFlags;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DrawEffects DrawingFlags
    {
      get
      {
        return m_drawingFlags;
      }
      set
      {
        m_drawingFlags = value;
        Invalidate();
      }
    }

    #endregion

    #region enums

    #endregion

    /// <summary>
    /// InitializeComponent must run first so the components container exists before the defaults in
    /// Initialize are set.
    /// </summary>
    public FlatImageButton() : base()
    {
      InitializeComponent();
      Initialize();
    }

    private ImageRenderer m_iconImageRenderer;
    private FilePath m_pathToIcon;
    private string m_buttonText;

    /// <summary>
    /// A null value clears the path but keeps the current ImageRenderer and does not repaint. A
    /// non-null value builds a renderer through the factory, whose setter already invalidates.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FilePath PathToIcon
    {
      get { return m_pathToIcon; }
      set
      {
        m_pathToIcon = value;
        if (m_pathToIcon != null)
        {
          ImageRenderer = ImageRendererFactory.RendererForFullPath(m_pathToIcon);
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Hides Control.Text with new, not override, so code holding the button as a Control still
    /// reaches base.Text, which the ButtonText setter keeps empty.
    /// </summary>
    public new string Text
    {
      get { return ButtonText; }
      set { ButtonText = value; }
    }

    /// <summary>
    /// Stores the text with every "\r" removed, keeps null as null and clears base.Text so the base
    /// class has no text of its own to show.
    /// </summary>
    public override string ButtonText
    {
      get { return m_buttonText; }
      set
      {
        base.Text = "";
        m_buttonText = value == null ? value : value.Replace("\r", "");
        
        // With FitHeightToText the height follows the text measured at the current width plus
        // vertical TextPadding. For example, a 28-pixel text height with padding 3 and 3 gives 34,
        // raised to 40 if MinimumSize.Height is 40. Height is only assigned when it differs.
        if (Effects.HasFlag(Effects.FitHeightToText))
        {
          var textSizeF = GetTextMeasurements(Width);
          int suggestedHeight = (int)(textSizeF.Height + this.TextPadding.Top + this.TextPadding.Bottom);
          if (suggestedHeight < this.MinimumSize.Height)
          {
            suggestedHeight = this.MinimumSize.Height;
          }
          if (Height != suggestedHeight)
          {
            Height = suggestedHeight;
          }
        }

        Invalidate();
      }
    }

    /// <summary>
    /// The collapsed argument lets CollapsedSize and UnCollapsedSize ask for either layout without
    /// touching Collapse. proposedSize is only used on the non-AutoSize path.
    /// </summary>
    private Size GetPreferredSize(Size proposedSize, bool collapsed)
    {
      if(!AutoSize)
      {
        return base.GetPreferredSize(proposedSize);
      }

      // The icon size under IconResizeToControl comes from the client size, which is what is being
      // computed here, so autosizing is refused.
      if(this.Effects.HasFlag(Effects.IconResizeToControl))
      {
        throw new InvalidOperationException("Cannot autosize a FlatImageButton that has \"IconResizeToControl\" set");
      }

      Rectangle iconRect = new Rectangle(0,0,0,0);

      // A MaximumSize width of 0 means no limit, so the text is measured as wide as int.MaxValue
      // allows.
      int widthLimit = MaximumSize.Width > 0 ? MaximumSize.Width : int.MaxValue;
      var textSize = GetTextDisplayRectangle(widthLimit, true);;
      
      if(ImageRenderer != null)
      {        
        Size myIconSize = ImageRenderer.Size;
        // Under IconResize the preferred size takes IconSizeToBe even when it is empty, whereas
        // CalculateIconSize falls back to the renderer size in that case.
        if(this.Effects.HasFlag(Effects.IconResize))
        {
          myIconSize = IconSizeToBe;
        }
        // The icon size is passed as the layout size, so centering adds nothing and only the
        // padding offset and IconLocation move the icon.
        PointF iconPosition = CalculateIconLocation(myIconSize,myIconSize);

        iconRect = new Rectangle(Point.Round(iconPosition), myIconSize);
      }

      var preferred = iconRect;
      if(!collapsed)
      {
        preferred = Rectangle.Union(iconRect,textSize);
      }

      // Adding the union's left and top turns the far corner into a size measured from the origin.
      // For example, an icon at (0,0,16,16) and text at (2,4,50,14) unite to (0,0,52,18), padding
      // 3 on each side gives 58x24, and IndicatorSize 5 keeps height at max(10,24)=24 and widens
      // it to 68 before borders and clamping.
      Size minimum = Size.Add( preferred.Size, new Size(preferred.Left, preferred.Top) );
      minimum = Size.Add( minimum, Padding.Size );
      minimum.Height = Math.Max( 2*IndicatorSize,minimum.Height );
      minimum.Width += 2*IndicatorSize;
      minimum = Size.Add(minimum, BorderSizes.ToSize(Borders));

      return minimum.ClampByControlLimits(this);
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
      return GetPreferredSize(proposedSize, Collapse);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ImageRenderer ImageRenderer
    {
      get { return m_iconImageRenderer; }
      set
      {
        m_iconImageRenderer = value;
        Invalidate();
      }
    }
  

    #region overrides - "System.Windows.Forms.Control"

    /// <summary>
    /// Assigns most backing fields directly, not through their setters, so no renderer factory call
    /// or UpdateColors runs during construction.
    /// </summary>
    protected void Initialize()
    {

      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      
      m_buttonText      = "";
      m_pathToIcon      = null;

      IconLocation      = new Point(0,0);
      TextAlignment     = ContentAlignment.MiddleCenter;
      _effects          = Effects.NoEffects;
      Behavior          = Behavior.Normal;
      IconRecoloring    = false;
      IconColorToBeReplaced = Color.White;

      SurroundingCircleColor = Color.Transparent;
      SurroundingCircleFillColorMouseOver = Color.Transparent;
      SurroundingCircleFillColorMouseDown = Color.Transparent;

      IconRecoloringTolerance = 1;


      // Derives the bold font from whatever Font is current at construction.
      Font = new Font(Font, FontStyle.Bold);
      LineSpacing = 4;

      m_iconImageRenderer = null;
      DarkenStrength = 200;
    }

    /// <summary>
    /// Under RoundedCorner the border takes the background colour, so it blends into the face.
    /// </summary>
    public override void UpdateColors()
    {
      base.UpdateColors();

      if (Effects.HasFlag(Effects.RoundedCorner))
      {
        BorderColor = BackColor;
      }
    }

    /// <summary>
    /// Uses the parent's background colour at the given alpha, or a mid grey when there is no
    /// parent. It is the non-ProperAlphaBlendingDarkening path of GetCloakColor and the fixed-alpha
    /// colour of the split effect.
    /// </summary>
    private Color GetBogusCloakColor(int strength)
    {
      Color plusColor = Color.FromArgb(strength, 100, 100, 100);
      if(Parent != null)
      {
        Color bgColorParent = Parent.BackColor;
        plusColor = Color.FromArgb(strength, bgColorParent.R, bgColorParent.G, bgColorParent.B);
      }
      return plusColor;
    }

    /// <summary>
    /// With ProperAlphaBlendingDarkening the cloak is this button's own BackColor at DarkenStrength
    /// alpha, or at 75 when HorizontalColorSplit is also set. Otherwise it is the parent colour
    /// from GetBogusCloakColor at DarkenStrength.
    /// </summary>
    private Color GetCloakColor()
    {
      int alpha = DarkenStrength;
      Color plusColor = Color.FromArgb(alpha,100,100,100);

      Color outColor;
      if (Effects.HasFlag(Effects.ProperAlphaBlendingDarkening))
      {
        if(Effects.HasFlag(Effects.HorizontalColorSplit))
        {
          alpha = 75;
        }
        outColor = Color.FromArgb(alpha, BackColor);
      } else
      {
        return GetBogusCloakColor(alpha);
      }
      return outColor;
    }


    /// <summary>
    /// The base triangle points down in screen coordinates, and GDI+ rotates clockwise for positive
    /// angles. So 0 keeps Down, 180 gives Up, 90 turns the apex to the left and -90 to the right.
    /// </summary>
    private static float AngleForIndicatorDirection(IndicatorDirections direction)
    {
      float angle;
      switch(direction)
      {
        case IndicatorDirections.Up:
          angle = 180;
          break;

        case IndicatorDirections.Left:
          angle = 90;
          break;
          
        case IndicatorDirections.Right:
          angle = -90;
          break;

        case IndicatorDirections.Down:
          angle = 0;
          break;

        default:          
          throw new NotImplementedException( string.Format("unhandled case {0}", direction) );
      }
      return angle;
    }

    protected void DrawMenuIndicator(PaintEventArgs pevent)
    {
      if (IndicatorColor == Color.Transparent)
      {
        return;
      }
      Point p1,p2,p3;
      p1 = new Point(0,0);
      p2 = new Point(IndicatorSize,0);
      // Base triangle in an IndicatorSize square: top edge from (0,0) to (S,0), apex at (S/2,S)
      // truncated, e.g. (2,5) for S=5.
      p3 = new Point((int)(IndicatorSize * 0.5f),IndicatorSize);

      var angle = AngleForIndicatorDirection(IndicatorDirection);

      Point[] triangle = new Point[] { p1, p2, p3 };

      Point offset = new Point();
      // Picks the square's top-left. The right corners align with DisplayRectangle.Right and the
      // bottom ones with DisplayRectangle.Bottom, while the left corners use x=0. For example,
      // DisplayRectangle (2,2,96,26) with S=5 gives (93,23) for BottomRight, before
      // IndicatorOffset is added.
      switch (IndicatorLocation)
      {
        case Corners.TopLeft:
          offset = new Point(0,DisplayRectangle.Top);
          break;
        case Corners.TopRight:
          offset = new Point(DisplayRectangle.Right - IndicatorSize,DisplayRectangle.Top);
          break;
        case Corners.BottomLeft:
          offset = new Point(0,DisplayRectangle.Bottom - IndicatorSize);
          break;
        case Corners.BottomRight:
          offset = new Point(DisplayRectangle.Right - IndicatorSize,DisplayRectangle.Bottom - IndicatorSize);
          break;
      }

      offset.Offset(IndicatorOffset);

      // Moves to the square's corner and then to its centre, rotates and moves back, so the
      // triangle turns about the square's centre and stays inside the same square. Save and
      // Restore keep these transforms away from later drawing.
      var oldState = pevent.Graphics.Save();      
      pevent.Graphics.TranslateTransform(offset.X, offset.Y);
      pevent.Graphics.TranslateTransform(IndicatorSize * 0.5f,IndicatorSize * 0.5f);
      pevent.Graphics.RotateTransform(angle);
      pevent.Graphics.TranslateTransform(-(IndicatorSize * 0.5f),-(IndicatorSize * 0.5f));
      pevent.Graphics.FillPolygon(new SolidBrush(IndicatorColor), triangle);      
      pevent.Graphics.Restore(oldState);
    }

    protected void DrawDarkenEffect(PaintEventArgs pevent)
    {
      pevent.Graphics.SmoothingMode = SmoothingMode.Default;
      // HorizontalColorSplit covers the left half when toggled and the right half otherwise, at a
      // fixed alpha of 150. It takes precedence over DarkenOnNotSelected, which darkens the whole
      // face when not toggled.
      if (Effects.HasFlag(Effects.HorizontalColorSplit))
      {
        if (Toggled)
        {
          pevent.Graphics.FillRectangle(new SolidBrush(GetBogusCloakColor(150)), 0,0,Width / 2, Height);
        } else
        {
          pevent.Graphics.FillRectangle(new SolidBrush(GetBogusCloakColor(150)), Width / 2, 0,Width / 2, Height);
        }
        
      } else if (Effects.HasFlag(Effects.DarkenOnNotSelected) && !Toggled)
      {
        pevent.Graphics.FillRectangle(new SolidBrush(GetCloakColor()), 0, 0, Width, Height);
      }

      // The mouse-over and disabled overlays are separate checks, so they can stack on top of the
      // split or unselected darkening.
      if (IsMouseOver && Enabled && DrawingFlags.HasFlag(DrawEffects.DarkenMouseOver))
      {
        pevent.Graphics.FillRectangle(new SolidBrush(GetCloakColor()), ClientRectangle);
      }

      if (!Enabled && Effects.HasFlag(Effects.DarkenOnDisabled))
      {
        pevent.Graphics.FillRectangle(new SolidBrush(GetCloakColor()), ClientRectangle);
      }
    }

    /// <summary>
    /// Positions the text block by TextAlignment within either the measured text height or the
    /// display height. With vertical centering, height 30, padding 2 and 2 and text height 14, y =
    /// 2 + (30-2-2)/2 - 7 = 8. An alignment that matches none of the three cases leaves the start
    /// at (0,0).
    /// </summary>
    private Rectangle GetTextDisplayRectangle(int widthLimit, bool useMeasuredHeightLimit)
    {
      var textSize = GetTextMeasurements(widthLimit);
      Point started = new Point();
      float heightlimit = useMeasuredHeightLimit ? textSize.Height : DisplayRectangle.Height;
      if (FlatGUIService.IsAlignmentToTop(TextAlignment))
      {
        started = new Point(TextPadding.Left, TextPadding.Top);
      } else if(FlatGUIService.IsAlignmentToVerticalCenter(TextAlignment))
      {
        started.X = TextPadding.Left;
        started.Y = (int)(TextPadding.Top + ((int)heightlimit - TextPadding.Top - TextPadding.Bottom) / 2 - textSize.Height / 2f);
      } else if(FlatGUIService.IsAlignmentToBottom(TextAlignment))
      {
        started = new Point(TextPadding.Left, (int)(heightlimit - TextPadding.Bottom - textSize.Height));
      }
      Size rightBottomPadding = new Size(TextPadding.Right, TextPadding.Bottom);
      // The width and height add only right and bottom padding, because the left and top padding
      // are already in the start point.
      return new Rectangle(started, Size.Add(Size.Ceiling(textSize), rightBottomPadding));
    }

    protected PointF CalculateIconLocation(Size layoutSize, Size iconSize)
    {
      PointF position = IconLocation;

      bool centerH = this.Effects.HasFlag(Effects.IconCenteredHAndOffset);
      bool centerV = this.Effects.HasFlag(Effects.IconCenteredVAndOffset);
      // IconCenteredAndOffset turns on both axes at once.
      if(this.Effects.HasFlag(Effects.IconCenteredAndOffset))
      {
        centerH = true;
        centerV = true;
      }

      if(centerH || centerV)
      {
        // When centering, IconLocation becomes an offset from the padding corner. For example,
        // layout 100x30, icon 16x16, IconLocation (0,0) and padding 2 give (2+50-8, 2+15-8) =
        // (44,9). The halving of the layout size is integer division.
        PointF offset = PointF.Add(position, new SizeF(Padding.Left,Padding.Top));
        SizeF addedByCentering = new Size();
        if(centerH)
        {
          addedByCentering.Width = layoutSize.Width / 2 - iconSize.Width / 2f;
        }
        if(centerV)
        {
          addedByCentering.Height = layoutSize.Height / 2 - iconSize.Height / 2f;
        }
        position = PointF.Add(offset, addedByCentering);
      }

      return position;
    }


    private bool m_drawingSuspended;

    /// <summary>
    /// Until ResumeDrawing the button keeps what it showed and paints no changes.
    /// </summary>
    public void SuspendDrawing()
    {
      m_drawingSuspended = true;
    }

    public void ResumeDrawing()
    {
      m_drawingSuspended = false;
      Invalidate();
    }

    public bool IsDrawingSuspended() => m_drawingSuspended;

    /// <summary>
    /// Shows or enables the button as its Behavior says: DisableInsteadOfHide keeps it shown and
    /// only enables it, HideInsteadOfDisable only shows or hides it, otherwise it is enabled.
    /// </summary>
    public void BehaviorHideOrDisable(bool enable)
    {
      if (Behavior.HasFlag(Behavior.DisableInsteadOfHide))
      {
        Enabled = enable;
        Visible = true;
      }
      else if (Behavior.HasFlag(Behavior.HideInsteadOfDisable))
      {
        Visible = enable;
      }
      else
      {
        Enabled = enable;
      }
    }

    /// <summary>
    /// Returning before base.OnPaint means nothing is painted at all while suspended, base drawing
    /// included.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pevent)
    {
      if (m_drawingSuspended)
      {
        return;
      }
      base.OnPaint(pevent);
      // The base class still paints, but every step that follows is skipped.
      if(DrawingFlags.HasFlag(DrawEffects.NoBaseClassDrawing))
      {
        return;
      }

      pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
      pevent.Graphics.CompositingQuality = CompositingQuality.HighQuality;
      pevent.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

      if(Effects.HasFlag(Effects.ShowFocusBorder))
      {
        DrawFocusBorder(pevent);
      }

      if(Effects.HasFlag(Effects.SurroundingCircleAroundIcon))
      {
        DrawSurroundingCircle(pevent);
      }

      if(!DrawingFlags.HasFlag(DrawEffects.NoBaseClassIconDrawing))
      {
        DrawIcon(pevent);
      }

      if(!DrawingFlags.HasFlag(DrawEffects.NoBaseClassTextDrawing))
      {
        DrawText(pevent);
      }

      if (Effects.HasFlag(Effects.DrawMenuIndicator))
      {
        DrawMenuIndicator(pevent);
      }

      if (!DrawingFlags.HasFlag(DrawEffects.NoBaseClassDarkening))
      {
        DrawDarkenEffect(pevent);
      }
    }

    protected void DrawFocusBorder(PaintEventArgs pevent)
    {
      // Draws two nested 1-pixel frames only for the toggled state. GDI+ outlines cover width+1
      // pixels, so Width-1 keeps the outer frame inside the control and the inner frame sits one
      // pixel further in.
      if (Toggled)
      {
        Pen focusPen = new Pen(ForeColor, 1);
        pevent.Graphics.DrawRectangle(focusPen, 0, 0, Width - 1, Height - 1);
        pevent.Graphics.DrawRectangle(focusPen, 1, 1, Width - 3, Height - 3);
      }
    }

    protected void DrawSurroundingCircle(PaintEventArgs pevent)
    {
      // The circle's rectangle is derived from the renderer's size, so there is nothing to place
      // without one.
      if(ImageRenderer == null)
      {
        return;
      }

      // The mouse-down or toggled fill goes first and the mouse-over fill is painted over it, then
      // a 3-pixel outline in SurroundingCircleColor.
      if(IsMouseDown || Toggled)
      {
        pevent.Graphics.FillEllipse( new SolidBrush( SurroundingCircleFillColorMouseDown), GetSurroundingCircleRectangle() );
      }

      if(IsMouseOver)
      {
        pevent.Graphics.FillEllipse( new SolidBrush( SurroundingCircleFillColorMouseOver), GetSurroundingCircleRectangle() );
      }

      pevent.Graphics.DrawEllipse( new Pen(SurroundingCircleColor, 3), GetSurroundingCircleRectangle() );
    }

    protected void DrawIcon(PaintEventArgs pevent)
    {
      if (ImageRenderer != null)
      {        
        // The image goes through its transforms in a fixed order: render at the computed size,
        // invert, recolour by multiply or by single-colour replacement with ForeColor, add
        // ForeColor glow on hover, and cut alpha to 0.2 when disabled.
        Image scaledImage = ImageRenderer.DrawImage(CalculateIconSize());

        if(Effects.HasFlag(Effects.InvertIconColors))
        {
          scaledImage = Image2D.InvertRgb(scaledImage);
        }

        if (IconRecoloring)
        {
          if (Effects.HasFlag(Effects.MultiplicativeRecoloring))
          {
            scaledImage = Image2D.ColorMultiply(scaledImage, ForeColor);
          } else
          {
            scaledImage = Image2D.ReplaceOneColor(scaledImage, IconColorToBeReplaced, IconRecoloringTolerance, true, ForeColor, true);
          }
        }

        if(IsMouseOver && Effects.HasFlag(Effects.GlowOnMouseOver))
        {
          scaledImage = Image2D.AddColor(scaledImage, ForeColor);
        }

        if (!Enabled && Effects.HasFlag(Effects.DarkenIconOnDisabled))
        {
          scaledImage = Image2D.MultiplyAlphaChannel(scaledImage, 0.2);
        }

        // Placement uses the final image size, so centering follows whatever size the renderer
        // returned.
        var destPoint = CalculateIconLocation(DisplayRectangle.Size, scaledImage.Size);
        pevent.Graphics.DrawImage(scaledImage, destPoint);
      }
    }

    protected void DrawText(PaintEventArgs pevent)
    {
      if (m_buttonText != null && m_buttonText != "" && !Collapse)
      {
        // Only non-empty entries are drawn. Each one goes into a rectangle as wide as the padded
        // display and as tall as the whole display, starting at lineRectangle.Y.
        string[] lines = m_buttonText.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

        var textRect = GetTextDisplayRectangle(Width, false);

        int availableTextWidth = DisplayRectangle.Width - TextPadding.Left - TextPadding.Right;
        Rectangle lineRectangle = new Rectangle(textRect.Location, 
                                                new Size(availableTextWidth, DisplayRectangle.Height) );
        TextFormatFlags flags = FlatGUIService.CreateTextFormatFlags(TextAlignment);
        flags |= TextFormatFlags.Default;
        // VerticalCenter is cleared because each line's rectangle spans the full display height;
        // centred text would land mid-button instead of at that line's Y.
        flags &= ~TextFormatFlags.VerticalCenter;
        for (int i = 0; i < lines.Length; i++)
        {
          string line = lines[i];
          if (line.Length > 0)
          {
            Size SingleLinelimit = new Size(availableTextWidth, 0);
            var preferred = Size.Ceiling(TextRenderer.MeasureText(pevent.Graphics, line, Font, SingleLinelimit, flags));
            TextRenderer.DrawText(pevent.Graphics, line, Font, lineRectangle, TextColor, flags);
            // Advances by the line's measured height plus LineSpacing. For example, height 15 and
            // spacing 4 move the next line down 19 pixels.
            lineRectangle.Y += (int)(preferred.Height + LineSpacing);
          }

        }
      }
    }
    /// <summary>
    /// Uses IconLocation as given, not the centred position. It extends 5 pixels beyond the icon on
    /// each side, e.g. an icon 20 wide at (10,10) gives (5,5,30,30). Both sides are taken from the
    /// renderer's width.
    /// </summary>
    protected RectangleF GetSurroundingCircleRectangle()
    {
      PointF iconPoint = IconLocation;
      iconPoint = PointF.Subtract(iconPoint,new Size(5,5));
      Size iconSize = new Size(ImageRenderer.Size.Width + 10, ImageRenderer.Size.Width + 10);
      return new RectangleF(iconPoint, iconSize);
    }

    /// <summary>
    /// Width and height are one pixel less than the icon, matching GDI+ outlines that cover width+1
    /// pixels.
    /// </summary>
    protected RectangleF CalculateIconRectangle()
    {
      var scaledSize = CalculateIconSize();

      var destPoint = CalculateIconLocation(DisplayRectangle.Size, scaledSize);
      return new RectangleF(destPoint.X, destPoint.Y, scaledSize.Width - 1, scaledSize.Height - 1);
    }

    /// <summary>
    /// A non-empty IconSizeToBe under IconResize wins and returns early. Otherwise
    /// IconResizeToControl stretches to the client size, and failing both the renderer's own size
    /// is kept. No renderer gives 0x0.
    /// </summary>
    protected Size CalculateIconSize()
    {
      var size = new Size(0, 0);
      if (ImageRenderer == null)
      {
        return size;
      }

      size = ImageRenderer.Size;
      if (Effects.HasFlag(Effects.IconResize))
      {
        if (!IconSizeToBe.IsEmpty)
        {
          size = IconSizeToBe;
          return size;
        }
      }

      if (Effects.HasFlag(Effects.IconResizeToControl))
      {
        size = new Size(ClientRectangle.Width, ClientRectangle.Height);
      }

      return size;
    }

    /// <summary>
    /// Applies the disabled and unselected darkening to the non-client area as well. Here the
    /// unselected case also requires IsToggleButton, which DrawDarkenEffect does not check.
    /// </summary>
    public override void OnNonClientAreaPaint(PaintEventArgs pevent, Region clipRegion)
    {
      base.OnNonClientAreaPaint(pevent, clipRegion);

      if (!Enabled && Effects.HasFlag(Effects.DarkenOnDisabled))
      {
        pevent.Graphics.FillRectangle(new SolidBrush(GetCloakColor()), pevent.ClipRectangle);
      }

      if(Effects.HasFlag(Effects.DarkenOnNotSelected) && IsToggleButton && !Toggled)
      {        
        pevent.Graphics.FillRectangle(new SolidBrush(GetCloakColor()), pevent.ClipRectangle);
      } 

    }

    /// <summary>
    /// Empty on purpose so the control does not paint its default background in this step.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
    }


    /// <summary>
    /// Null text measures as 0x0. Each entry's measured size is added component-wise, so both width
    /// and height accumulate. The width available to each line is widthLimit minus the horizontal
    /// TextPadding.
    /// </summary>
    protected SizeF GetTextMeasurements(int widthLimit)
    {
      if (m_buttonText == null)
      {
        return new SizeF();
      }
      string[] lines = m_buttonText.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
      
      
      TextFormatFlags flags = FlatGUIService.CreateTextFormatFlags(TextAlignment);

      int availableTextWidth = widthLimit - TextPadding.Left - TextPadding.Right;
      Size SingleLinelimit = new Size(availableTextWidth, 0);
      SizeF measured = new SizeF();
      for (int i = 0; i < lines.Length; i++)
      {
        string line = lines[i];
        if (line.Length > 0)
        {
          measured += TextRenderer.MeasureText(line, Font, SingleLinelimit, flags);
        } else
        {
          measured += new SizeF(0,LineSpacing);
        }
        

      }
      return measured;
    }
  #endregion

    /// <summary>
    /// Preferred size with the text left out; subject to the same AutoSize and IconResizeToControl
    /// rules as GetPreferredSize.
    /// </summary>
    public Size CollapsedSize 
    { 
      get 
      {
        return GetPreferredSize(Size.Empty, true);
      }
    }

    public Size UnCollapsedSize 
    { 
      get 
      {
        return GetPreferredSize(Size.Empty, false);
      }
    }
  // dispose
    protected override void Dispose ( bool disposing )
    {
      // Disposes the container created in InitializeComponent before the base class releases its
      // own resources.
      if ( disposing && components != null )
      {
        components.Dispose ();
      }

      base.Dispose ( disposing );
    }

    #region Designer-Code

    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent ( )
    {
      this . components = new System.ComponentModel.Container ();
    }

    #endregion
  }
}
