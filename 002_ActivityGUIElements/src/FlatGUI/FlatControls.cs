/*
 * Builds the rest of the flat control set on top of FlatButton, FlatImageButton and FlatPanel.
 * Radio buttons, check boxes and image toggles reuse the Toggled state and its ToggledChanged
 * event, then add their own painting or icon and tooltip swapping after the base painting. A radio
 * group is a plain list shared by its buttons, and a button that becomes toggled untoggles the
 * rest through its handler. The text input box wraps a borderless TextBox and swaps border sets on
 * focus. The track bar, progress bar and tab control paint themselves, and the overlay is a dimmed
 * form placed over its owner's client area.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// How a FlatRadioButton shows its state.
    /// </summary>
    public enum RadioButtonType
    {
        /// <summary>A circle before the text, filled when chosen.</summary>
        Circle,
        /// <summary>The whole button in its toggled colours when chosen.</summary>
        Button
    }

    /// <summary>
    /// A flat radio button: of the buttons sharing a RadioButtonsGroup, the one clicked is toggled
    /// and the others are not.
    /// </summary>
    public class FlatRadioButton : FlatImageButton
    {
        /// <summary>
        /// The shared group list, or null; the RadioButtonsGroup setter keeps this button's
        /// membership in the list in step with it.
        /// </summary>
        private List<FlatRadioButton> myGroup;

        public FlatRadioButton()
        {
            // A radio button is a toggle button, but OnClick stops a chosen button that is in a
            // group from toggling itself off.
            IsToggleButton = true;
            Type = RadioButtonType.Circle;
            CircleBorderWidth = 1.5f;
            // Copied once here, so later changes to DrawingsColorNormal do not change the fill
            // colour.
            FillCircleColor = DrawingsColorNormal;
            // When this button becomes toggled, every other member of the group is untoggled.
            // Their own handlers then run with Toggled false and do nothing, so the chain ends
            // after one pass. Example: A is toggled and B is clicked; B toggles on, A is set to
            // false, and A's handler skips.
            ToggledChanged += (sender, e) =>
            {
                if (Toggled && myGroup != null)
                {
                    foreach (var other in myGroup.Where(b => b != this))
                    {
                        other.Toggled = false;
                    }
                }
            };
        }

        /// <summary>
        /// A new, empty group for RadioButtonsGroup.
        /// </summary>
        public static List<FlatRadioButton> CreateGroup() => new List<FlatRadioButton>();

        /// <summary>
        /// The buttons of which at most one is toggled; null for a button on its own.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<FlatRadioButton> RadioButtonsGroup
        {
            get => myGroup;
            set
            {
                // Leaves the old group first, so assigning the same list again keeps the button
                // listed only once, and assigning null takes it out of its group.
                myGroup?.Remove(this);
                myGroup = value;
                // Joining a group does not untoggle anyone; only a button that becomes toggled
                // clears the others.
                myGroup?.Add(this);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RadioButtonType Type { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FillCircleColor { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float CircleBorderWidth { get; set; }

        /// <summary>
        /// Another name for TextAlignment.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentAlignment TextAlign
        {
            get => TextAlignment;
            set => TextAlignment = value;
        }

        /// <summary>
        /// A chosen radio button stays chosen when clicked again.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            // For a chosen button in a group, IsToggleButton is off during base.OnClick, so the
            // click still raises Click but does not flip Toggled; a radio button on its own
            // toggles off like a check box.
            if (Toggled && myGroup != null)
            {
                IsToggleButton = false;
                base.OnClick(e);
                // Restored straight away, so the button toggles again when it is clicked while not
                // chosen.
                IsToggleButton = true;
                return;
            }
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // Button-type radio buttons show their state only through the toggled colours of the
            // base painting.
            if (Type != RadioButtonType.Circle)
            {
                return;
            }
            // The diameter is the height less the vertical padding, clamped to 6..16 pixels:
            // height 30 with padding 4 gives 16, and height 10 with padding 6 gives 6.
            int diameter = Math.Max(6, Math.Min(Height - Padding.Vertical, 16));
            // Shifted right by the pen width, because the pen draws centred on the outline and
            // would otherwise reach into the left padding; it is centred vertically in floats, so
            // an odd difference is not rounded.
            var circle = new RectangleF(Padding.Left + CircleBorderWidth, (Height - diameter) / 2f, diameter, diameter);
            pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Only the normal or the disabled drawings colour is used, not the current state
            // colour, so hover and press do not recolour the circle.
            using (var pen = new Pen(Enabled ? DrawingsColorNormal : DrawingsColorDisabled, CircleBorderWidth))
            {
                pevent.Graphics.DrawEllipse(pen, circle);
            }
            if (Toggled)
            {
                // Shrinks the circle by a quarter of the diameter on every side, leaving a dot
                // half as wide: diameter 16 gives an 8 pixel dot.
                circle.Inflate(-diameter / 4f, -diameter / 4f);
                using (var brush = new SolidBrush(FillCircleColor))
                {
                    pevent.Graphics.FillEllipse(brush, circle);
                }
            }
        }
    }

    /// <summary>
    /// A flat check box: a toggle button with a box that is ticked while Checked.
    /// </summary>
    public class FlatCheckBox : FlatImageButton
    {
        public FlatCheckBox()
        {
            // Checked is Toggled, so a click flips it through the base toggle logic.
            IsToggleButton = true;
            CheckBoxColor = Color.Black;
            // Transparent means there is no fill behind the tick; the alpha test in OnPaint skips
            // the fill.
            CheckBoxBackColorToggled = Color.Transparent;
            // Raised only when Toggled actually changes, because ToggledChanged is only raised
            // then.
            ToggledChanged += (sender, e) => CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color CheckBoxColor { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color CheckBoxBackColorToggled { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Checked
        {
            get => Toggled;
            set => Toggled = value;
        }

        public event EventHandler CheckedChanged;

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // The box side is the height less the vertical padding, clamped to 6..14: height 24
            // with padding 4 gives 14.
            int side = Math.Max(6, Math.Min(Height - Padding.Vertical, 14));
            var box = new Rectangle(Padding.Left + 1, (Height - side) / 2, side, side);
            if (Checked && CheckBoxBackColorToggled.A > 0)
            {
                using (var brush = new SolidBrush(CheckBoxBackColorToggled))
                {
                    pevent.Graphics.FillRectangle(brush, box);
                }
            }
            // The same pen draws both the box and the tick.
            using (var pen = new Pen(CheckBoxColor, 1.5f))
            {
                pevent.Graphics.DrawRectangle(pen, box);
                if (Checked)
                {
                    // Antialiasing is switched on only after the box is drawn, so the box edges
                    // stay crisp and only the tick is smoothed.
                    pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    // The tick is three points at fixed fractions of the side; for side 14 they
                    // sit at (2.8, 7), (5.9, 10.5) and (11.2, 3.5) from the box corner.
                    pevent.Graphics.DrawLines(pen, new[]
                    {
                        new PointF(box.Left + side * 0.2f, box.Top + side * 0.5f),
                        new PointF(box.Left + side * 0.42f, box.Top + side * 0.75f),
                        new PointF(box.Left + side * 0.8f, box.Top + side * 0.25f)
                    });
                }
            }
        }
    }

    /// <summary>
    /// A toggle button with one icon and tooltip while toggled and another while not.
    /// </summary>
    public class FlatToggleImageButton : FlatImageButton
    {
        private BelvoVex.FilePath mySelectedImagePath;
        private BelvoVex.FilePath myUnselectedImagePath;
        private string mySelectedToolTipText;
        private string myUnselectedToolTipText;

        public FlatToggleImageButton()
        {
            // A click flips Toggled, and the handler then swaps the icon and tooltip through
            // ShowState.
            IsToggleButton = true;
            ToggledChanged += (sender, e) => ShowState();
        }

        /// <summary>
        /// Each of these four setters reapplies the current state, so setting them in any order
        /// ends with the icon and tooltip that match Toggled.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BelvoVex.FilePath SelectedImagePath
        {
            get => mySelectedImagePath;
            set { mySelectedImagePath = value; ShowState(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BelvoVex.FilePath UnselectedImagePath
        {
            get => myUnselectedImagePath;
            set { myUnselectedImagePath = value; ShowState(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedToolTipText
        {
            get => mySelectedToolTipText;
            set { mySelectedToolTipText = value; ShowState(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string UnselectedToolTipText
        {
            get => myUnselectedToolTipText;
            set { myUnselectedToolTipText = value; ShowState(); }
        }

        private void ShowState()
        {
            var path = Toggled ? SelectedImagePath : UnselectedImagePath;
            // A null path or a missing file leaves the previous icon in place instead of clearing
            // it.
            if (path != null && path.FileExists())
            {
                PathToIcon = path;
            }
            // The tooltip is set whatever happened to the path, so null text for the current state
            // clears the tip.
            ToolTipText = Toggled ? SelectedToolTipText : UnselectedToolTipText;
        }
    }

    /// <summary>
    /// The toggle button at the edge of a FlatButtonSlidePanel: a parallelogram strip with a mark
    /// pointing the way the panel slides.
    /// </summary>
    public class FlatButtonSlideButton : FlatButton
    {
        public FlatButtonSlideButton()
        {
            // A click flips Toggled, which turns the direction mark the other way.
            IsToggleButton = true;
            ParalleloGramColor = Color.Gray;
            SideBorderColor = Color.DarkGray;
            ButtonBackColor = Color.Transparent;
            // Width is the slant added above and below on the left edge; Height is the height of
            // the right edge.
            PartialParallelogramSize = new Size(10, 40);
            DirectionMarkSize = new Size(6, 10);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size PartialParallelogramSize { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size DirectionMarkSize { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color ParalleloGramColor { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color SideBorderColor { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color ButtonBackColor { get; set; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Clears with ButtonBackColor unless it is fully transparent; otherwise with the
            // parent's back colour, or with this button's own BackColor when there is no parent.
            pevent.Graphics.Clear(ButtonBackColor.A > 0 ? ButtonBackColor : Parent?.BackColor ?? BackColor);
            int top = (Height - PartialParallelogramSize.Height) / 2;
            int slant = PartialParallelogramSize.Width;
            // The right edge runs from top to top plus height, and the left edge reaches the slant
            // further up and down, giving a trapezoid: Height 60 with size 10x40 gives (0,0),
            // (W,10), (W,50), (0,60).
            var body = new[]
            {
                new Point(0, top - slant), new Point(Width, top), new Point(Width, top + PartialParallelogramSize.Height),
                new Point(0, top + PartialParallelogramSize.Height + slant)
            };
            using (var brush = new SolidBrush(ParalleloGramColor))
            using (var pen = new Pen(SideBorderColor))
            {
                pevent.Graphics.FillPolygon(brush, body);
                // A one pixel line down the rightmost column, over the full height.
                pevent.Graphics.DrawLine(pen, Width - 1, 0, Width - 1, Height);
            }
            int midY = Height / 2;
            // The mark is centred horizontally: width 20 with a 6x10 mark gives x = 7.
            int x = (Width - DirectionMarkSize.Width) / 2;
            // Toggled points the tip left, with the tip at x; untoggled points it right, with the
            // tip at x plus the mark width. The tip sits on midY, and the other two corners lie
            // half the mark height above and below it.
            var mark = Toggled
                ? new[] { new Point(x + DirectionMarkSize.Width, midY - DirectionMarkSize.Height / 2), new Point(x, midY), new Point(x + DirectionMarkSize.Width, midY + DirectionMarkSize.Height / 2) }
                : new[] { new Point(x, midY - DirectionMarkSize.Height / 2), new Point(x + DirectionMarkSize.Width, midY), new Point(x, midY + DirectionMarkSize.Height / 2) };
            // DrawingsColor is the current-state colour from UpdateColors, so the mark follows
            // hover, press and disabled.
            using (var brush = new SolidBrush(DrawingsColor))
            {
                pevent.Graphics.FillPolygon(brush, mark);
            }
        }
    }

    /// <summary>
    /// A text box with flat borders: a flat panel around a borderless text box, with one border set
    /// while the text box has no focus and another while it has.
    /// </summary>
    public class FlatTextInputBox : FlatPanel
    {
        /// <summary>
        /// Fills the panel, so the panel's Padding alone decides how far in from the borders the
        /// text sits.
        /// </summary>
        private readonly TextBox myTextBox = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };

        public FlatTextInputBox()
        {
            // Both border sets default to no border.
            NormalBorderSizes = BorderSizes.AllZero;
            FocusedBorderSizes = BorderSizes.AllZero;
            NormalBorderColor = Color.Black;
            FocusedBorderColor = Color.Black;
            Controls.Add(myTextBox);
            // A focus change swaps in the focused or the normal border set, then recomputes
            // Padding so the text box stays inside the new widths.
            myTextBox.GotFocus += (sender, e) => { BorderSizes = FocusedBorderSizes; BorderColor = FocusedBorderColor; UpdatePadding(); };
            myTextBox.LostFocus += (sender, e) => { BorderSizes = NormalBorderSizes; BorderColor = NormalBorderColor; UpdatePadding(); };
            // Forwarded, so TextChanged and KeyPress handlers on this control receive the inner
            // text box's events.
            myTextBox.TextChanged += (sender, e) => OnTextChanged(e);
            myTextBox.KeyPress += (sender, e) => OnKeyPress(e);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BorderSizes NormalBorderSizes { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color NormalBorderColor { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BorderSizes FocusedBorderSizes { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color FocusedBorderColor { get; set; }

        /// <summary>
        /// Reads and writes the inner text box's text.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get => myTextBox.Text;
            set => myTextBox.Text = value;
        }

        public override Font Font
        {
            get => base.Font;
            // Copied to the inner text box so that it matches the panel; BackColor below does the
            // same.
            set { base.Font = value; myTextBox.Font = value; }
        }

        public override Color BackColor
        {
            get => base.BackColor;
            set { base.BackColor = value; myTextBox.BackColor = value; }
        }

        /// <summary>
        /// Hides the panel's own BorderStyle and sets the inner text box's border instead, which
        /// starts as None.
        /// </summary>
        public new BorderStyle BorderStyle
        {
            get => myTextBox.BorderStyle;
            set => myTextBox.BorderStyle = value;
        }

        public bool Multiline
        {
            get => myTextBox.Multiline;
            set => myTextBox.Multiline = value;
        }

        public bool ReadOnly
        {
            get => myTextBox.ReadOnly;
            set => myTextBox.ReadOnly = value;
        }

        public ScrollBars ScrollBars
        {
            get => myTextBox.ScrollBars;
            set => myTextBox.ScrollBars = value;
        }

        public HorizontalAlignment TextAlign
        {
            get => myTextBox.TextAlign;
            set => myTextBox.TextAlign = value;
        }

        public bool ShortcutsEnabled
        {
            get => myTextBox.ShortcutsEnabled;
            set => myTextBox.ShortcutsEnabled = value;
        }

        public void AppendText(string text) => myTextBox.AppendText(text);

        /// <summary>
        /// Keeps the text box inside the borders.
        /// </summary>
        private void UpdatePadding()
        {
            // A null BorderSizes counts as no border. Example: sizes 1, 2, 1, 2 give Padding(1, 2,
            // 1, 2), which pulls the docked text box in by those widths.
            var sizes = BorderSizes ?? BorderSizes.AllZero;
            Padding = new Padding(sizes.Left, sizes.Top, sizes.Right, sizes.Bottom);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Padding is refreshed before layout runs, so the docked text box is placed inside the
            // current border widths.
            UpdatePadding();
            base.OnLayout(levent);
        }
    }

    /// <summary>
    /// A flat track bar: a thin bar with a round handle that the mouse drags between Minimum and Maximum.
    /// </summary>
    public class FlatTrackBar : Control, ISupportInitialize
    {
        private int myMinimum;
        /// <summary>
        /// The range starts as 0..10, with Value 0.
        /// </summary>
        private int myMaximum = 10;
        private int myValue;
        private bool myDragging;
        private bool myMouseOver;

        public FlatTrackBar()
        {
            // Double buffered and fully user-painted, so repainting on every drag step does not
            // flicker.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.SupportsTransparentBackColor, true);
            HandleSize = 12f;
            HandleColor = Color.Gray;
            HandleColorMouseOver = Color.DarkGray;
            BarColor = Color.LightGray;
            LargeChange = 5;
        }

        public float HandleSize { get; set; }
        public Color HandleColor { get; set; }
        public Color HandleColorMouseOver { get; set; }
        public Color BarColor { get; set; }
        public int LargeChange { get; set; }

        public int Minimum
        {
            get => myMinimum;
            // Moving a limit pulls Value into the new range through the Value setter, which raises
            // ValueChanged if the value changes: Value 2 becomes 4 when Minimum is set to 4.
            set { myMinimum = value; Value = Math.Max(Value, value); Invalidate(); }
        }

        public int Maximum
        {
            get => myMaximum;
            // Likewise, Value 8 becomes 5 when Maximum is set to 5.
            set { myMaximum = value; Value = Math.Min(Value, value); Invalidate(); }
        }

        public int Value
        {
            get => myValue;
            set
            {
                // Out-of-range values throw rather than being clamped; the mouse handlers clamp
                // before they assign.
                if (value < Minimum || value > Maximum)
                {
                    throw new ArgumentOutOfRangeException(nameof(Value), value, "outside Minimum..Maximum");
                }
                // An equal value neither repaints nor raises ValueChanged.
                if (myValue != value)
                {
                    myValue = value;
                    Invalidate();
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// The designer sets Minimum, Maximum and Value between these two calls; nothing waits for them here.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
            // Repaints once the designer has set all the properties.
            Invalidate();
        }

        /// <summary>
        /// The pixels that the handle's left edge can travel: the width less the handle, at least 1
        /// so that no division by Travel is by zero. Width 112 with HandleSize 12 gives 100.
        /// </summary>
        private int Travel => Math.Max(1, Width - (int)HandleSize);

        /// <summary>
        /// Maps Value linearly onto 0..Travel. The product is computed in long so that a large
        /// range cannot overflow int, and an empty range puts the handle at 0. Range 0..10, Value 5
        /// and Travel 100 give 50.
        /// </summary>
        private int HandleLeft => Maximum == Minimum ? 0 : (int)((long)(Value - Minimum) * Travel / (Maximum - Minimum));

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var bar = new SolidBrush(BarColor))
            using (var handle = new SolidBrush(myMouseOver || myDragging ? HandleColorMouseOver : HandleColor))
            {
                // The bar is 3 pixels tall and runs from the handle's centre at the left end to
                // its centre at the right end.
                e.Graphics.FillRectangle(bar, HandleSize / 2, Height / 2f - 1, Travel, 3);
                e.Graphics.FillEllipse(handle, HandleLeft, (Height - HandleSize) / 2, HandleSize, HandleSize);
            }
        }

        private void MoveTo(int x)
        {
            // The pointer is taken as the handle's centre, then clamped to 0..Travel. With
            // HandleSize 12, Travel 100 and range 0..10, x = 56 gives position 50 and Value 5.
            int position = Math.Max(0, Math.Min(Travel, x - (int)(HandleSize / 2)));
            // Rounds to the nearest value; when Minimum is not above Maximum the result lies
            // within the range, so the Value setter accepts it.
            Value = Minimum + (int)Math.Round((double)position * (Maximum - Minimum) / Travel);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // The hit test uses x only, across the handle's width; a press on the handle starts a
            // drag without moving the handle.
            if (e.X >= HandleLeft && e.X <= HandleLeft + (int)HandleSize)
            {
                myDragging = true;
            }
            else
            {
                // A click beside the handle moves it by LargeChange towards the click.
                int step = e.X < HandleLeft ? -LargeChange : LargeChange;
                // Clamped so that the step stops at the ends: Value 8 with LargeChange 5 and
                // Maximum 10 becomes 10.
                Value = Math.Max(Minimum, Math.Min(Maximum, Value + step));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (myDragging)
            {
                // While dragging, every move sets Value; MoveTo clamps it to the ends.
                MoveTo(e.X);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Ends any drag and repaints, so the handle goes back to its plain colour unless the
            // pointer is still over it.
            myDragging = false;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The handle uses the mouse-over colour while the pointer is over the control or a
            // drag is running.
            myMouseOver = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            myMouseOver = false;
            Invalidate();
        }
    }

    /// <summary>
    /// A progress bar that the long operations (registration, correction scan, mesh combination)
    /// report their overall progress to, in percent.
    /// </summary>
    public interface IFlatProgressBar
    {
        void UpdateProgress(int valueInPercent);
    }

    /// <summary>
    /// A flat progress bar: the done part filled in ProgressColor, the Text written over it.
    /// </summary>
    public class FlatProgressBar : Control, IBordered, IFlatProgressBar
    {
        /// <summary>
        /// Always within 0..100, because UpdateProgress clamps.
        /// </summary>
        private int myProgress;

        public FlatProgressBar()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.SupportsTransparentBackColor, true);
            TextColor = Color.Black;
            ProgressColor = Color.SteelBlue;
            TextAlign = ContentAlignment.MiddleCenter;
            // All sides are bordered by default, but with zero widths no border is drawn until
            // BorderSizes is set.
            Borders = Borders.All;
            BorderSizes = BorderSizes.AllZero;
            BorderColor = Color.Black;
        }

        public Color TextColor { get; set; }
        public Color ProgressColor { get; set; }
        public ContentAlignment TextAlign { get; set; }
        public Borders Borders { get; set; }
        public BorderSizes BorderSizes { get; set; }
        public Color BorderColor { get; set; }

        public int Progress => myProgress;

        /// <summary>
        /// Shows the progress, clamped to 0..100 percent.
        /// </summary>
        public void UpdateProgress(int valueInPercent)
        {
            // Example: 130 shows as 100 and -5 as 0.
            myProgress = Math.Max(0, Math.Min(100, valueInPercent));
            Invalidate();
        }

        public void Reset()
        {
            UpdateProgress(0);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // The text is drawn in OnPaint, so a text change needs a repaint.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The fill and the text stay within this shrunken rectangle, while the border is drawn
            // over the full client rectangle.
            var inner = GUIUtils.ShrinkBy(ClientRectangle, BorderSizes, Borders);
            using (var brush = new SolidBrush(ProgressColor))
            {
                // The width is computed in integers: an inner width of 201 at 50 percent fills 100
                // pixels.
                e.Graphics.FillRectangle(brush, inner.Left, inner.Top, inner.Width * myProgress / 100, inner.Height);
            }
            // The border is drawn only when at least one width is above zero.
            if (BorderSizes.AnyNonZeroAndPositive())
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                    BorderColor, BorderSizes.Left, ButtonBorderStyle.Solid, BorderColor, BorderSizes.Top, ButtonBorderStyle.Solid,
                    BorderColor, BorderSizes.Right, ButtonBorderStyle.Solid, BorderColor, BorderSizes.Bottom, ButtonBorderStyle.Solid);
            }
            // Padding insets the text further inside the inner rectangle.
            var textArea = new Rectangle(inner.Left + Padding.Left, inner.Top + Padding.Top, inner.Width - Padding.Horizontal, inner.Height - Padding.Vertical);
            // Text is drawn last, so it shows over the filled part.
            TextRenderer.DrawText(e.Graphics, Text, Font, textArea, TextColor, FlatLabelFlags(TextAlign));
        }

        /// <summary>
        /// Maps a ContentAlignment to single-line text flags that add an ellipsis when the text
        /// does not fit; MiddleCenter and any unlisted value take the default, centred both ways.
        /// </summary>
        private static TextFormatFlags FlatLabelFlags(ContentAlignment alignment)
        {
            var flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            switch (alignment)
            {
                case ContentAlignment.TopLeft: return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter: return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight: return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleLeft: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
                case ContentAlignment.MiddleRight: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomLeft: return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case ContentAlignment.BottomCenter: return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomRight: return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
                default: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
            }
        }
    }

    /// <summary>
    /// A row of tab buttons of which one is selected, separated from what is below by a line.
    /// </summary>
    public class FlatTabControl<T> : Control where T : Control, ISignalingSelected
    {
        /// <summary>
        /// Docked to the top as one row that does not wrap; its height is TabsHeight.
        /// </summary>
        private readonly FlowLayoutPanel myButtonRow = new FlowLayoutPanel { Dock = DockStyle.Top, WrapContents = false, Margin = Padding.Empty };
        private int myTabsHeight = 30;

        public FlatTabControl()
        {
            var buttons = new ObservableCollection<T>();
            // Mirrors the collection into the row: added buttons join the row's controls and
            // removed ones leave it, so callers only need to touch TabButtons.
            buttons.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (T button in e.NewItems)
                    {
                        myButtonRow.Controls.Add(button);
                    }
                }
                if (e.OldItems != null)
                {
                    foreach (T button in e.OldItems)
                    {
                        myButtonRow.Controls.Remove(button);
                    }
                }
            };
            // Exposed as IList, but Add and Remove still act on the ObservableCollection and so
            // still raise CollectionChanged.
            TabButtons = buttons;
            myButtonRow.Height = myTabsHeight;
            Controls.Add(myButtonRow);
            SeparationBorderColor = Color.Gray;
        }

        /// <summary>
        /// The tab buttons, in the order they show.
        /// </summary>
        public IList<T> TabButtons { get; }

        public void RemoveButton(T button)
        {
            TabButtons.Remove(button);
        }

        public int TabsHeight
        {
            get => myTabsHeight;
            // The row height follows the new value; the separation line is drawn at this height on
            // the next paint.
            set { myTabsHeight = value; myButtonRow.Height = value; }
        }

        /// <summary>
        /// Zero, the default, draws no separation line.
        /// </summary>
        public int SeparationBorderSize { get; set; }

        public Color SeparationBorderColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (SeparationBorderSize > 0)
            {
                using (var brush = new SolidBrush(SeparationBorderColor))
                {
                    // The line starts directly below the button row, at y = TabsHeight, and spans
                    // the full width.
                    e.Graphics.FillRectangle(brush, 0, TabsHeight, Width, SeparationBorderSize);
                }
            }
        }
    }

    /// <summary>
    /// A borderless, half transparent dark form laid over its owner while a dialog is shown.
    /// </summary>
    public class FlatOverlay : Form
    {
        public FlatOverlay(Form owner)
        {
            // Borderless and kept off the taskbar, so only the dimming shows.
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            // Manual placement keeps the Bounds set below instead of a default start position.
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.Black;
            // Half transparent black dims whatever lies beneath the overlay.
            Opacity = 0.5;
            if (owner != null)
            {
                Owner = owner;
                // Covers the owner's client area in screen coordinates, leaving its title bar and
                // frame uncovered; without an owner the form keeps its default bounds.
                Bounds = owner.RectangleToScreen(owner.ClientRectangle);
            }
        }
    }
}
