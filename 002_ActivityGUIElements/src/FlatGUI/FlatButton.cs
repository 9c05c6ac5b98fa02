/*
 * Implements a flat Windows Forms button whose background, text and drawings colours follow its
 * state. The mouse handlers and the Enabled change handler update IsMouseOver and IsMouseDown and
 * then call UpdateColors. UpdateColors picks one colour set by a fixed priority, writes it into
 * BackColor, TextColor and DrawingsColor, and invalidates. Clicking a toggle button flips Toggled,
 * and the Toggled setter itself re-runs UpdateColors and raises ToggledChanged. Borders are drawn
 * outside the client area: every window message goes to a helper built in the constructor, and the
 * border properties ask that helper to recompute and repaint the non-client area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// A flat button: one colour set for the background, the drawings and the text per state
    /// (normal, mouse over, mouse down, toggled, disabled), optional toggle behaviour, a tooltip
    /// and borders drawn around the client area.
    /// </summary>
    public class FlatButton : Button, IRoundRenderable, IWin32BasedRoundRenderable
    {
        /// <summary>
        /// Built once in the constructor from this button's base message handler and paint
        /// callbacks; WndProc and all border sizing and painting are forwarded to it.
        /// </summary>
        private readonly Win32BasedBorderedControlConstructor<FlatButton> UtilityConstructor;
        /// <summary>
        /// Created by this button and disposed in Dispose.
        /// </summary>
        private readonly ToolTip myToolTip = new ToolTip();
        /// <summary>
        /// Keeps the text exactly as it was set, even when empty, while the tooltip itself is given
        /// null for null or empty text.
        /// </summary>
        private string myToolTipText;
        /// <summary>
        /// Backing field for Toggled; it is only changed through the Toggled setter, so every
        /// change repaints and raises ToggledChanged.
        /// </summary>
        private bool myToggled;
        private Borders myBorders = Borders.None;
        private BorderSizes myBorderSizes = BorderSizes.AllZero;
        private Color myBorderColor = Color.Black;

        public FlatButton()
        {
            // base.WndProc gives the helper the default message handling, because this class's own
            // WndProc override does nothing but forward to the helper.
            UtilityConstructor = new Win32BasedBorderedControlConstructor<FlatButton>(this,
                base.WndProc, DefWndProc, OnPaintBackground, InvokePaint, InvokePaintBackground);
            SetStyle(UtilityConstructor.ControlStylesFlags(), true);
            FlatStyle = FlatStyle.Flat;
            // Zero, so the built-in flat border is not drawn; the visible borders come from
            // Borders, BorderSizes and BorderColor in the non-client area.
            FlatAppearance.BorderSize = 0;
            Behavior = Behavior.Normal;
            // Every state colour starts as the current BackColor or ForeColor, so an unstyled
            // button looks the same in every state; BackColor itself is overwritten from these
            // state colours on each UpdateColors call.
            BackColorNormal = BackColorMouseOver = BackColorMouseDown = BackColorToggled = BackColor;
            BackColorDisabled = BackColor;
            TextColorNormal = TextColorMouseOver = TextColorMouseDown = TextColorToggled = TextColorDisabled = ForeColor;
            DrawingsColorNormal = DrawingsColorMouseOver = DrawingsColorMouseDown = DrawingsColorToggled = DrawingsColorDisabled = ForeColor;
            // Seeds the current-state colours before any UpdateColors call, so painting never sees
            // them unset.
            TextColor = DrawingsColor = ForeColor;
            TextPadding = Padding.Empty;
        }

        #region state
        /// <summary>
        /// A set of flags; NoMouseOverColorSwitch makes UpdateColors ignore the mouse-over state,
        /// so hovering shows the normal colours.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Behavior Behavior { get; set; }

        /// <summary>
        /// A toggle button flips Toggled on each click; a plain button is never toggled by a click.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsToggleButton { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Toggled
        {
            get => myToggled;
            set
            {
                // Assigning the same value does nothing, so ToggledChanged fires only on a real
                // change and the radio-group handler that reacts to it cannot loop.
                if (myToggled != value)
                {
                    myToggled = value;
                    // Colours are updated before the event is raised, so handlers already see the
                    // toggled colours.
                    UpdateColors();
                    ToggledChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// Both go through Toggled, so the repaint and the event still happen, and only when the
        /// state actually changes.
        /// </summary>
        public void SetToggled() => Toggled = true;

        public void SetUntoggled() => Toggled = false;

        public event EventHandler<bool> ToggledChanged;

        /// <summary>
        /// Set only by the mouse overrides below; subclasses can read these two flags while
        /// painting.
        /// </summary>
        protected bool IsMouseOver { get; private set; }

        protected bool IsMouseDown { get; private set; }

        /// <summary>
        /// What the dialog returns when this button closes it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActionResult { get; set; }
        #endregion

        #region colours
        /// <summary>
        /// The state colour sets read by UpdateColors; changing one of them does not repaint until
        /// UpdateColors next runs.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackColorNormal { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackColorMouseOver { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackColorMouseDown { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BackColorToggled { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Color BackColorDisabled { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextColorNormal { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextColorMouseOver { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextColorMouseDown { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextColorToggled { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextColorDisabled { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DrawingsColorNormal { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DrawingsColorMouseOver { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DrawingsColorMouseDown { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DrawingsColorToggled { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DrawingsColorDisabled { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color? BorderColorDisabled { get; set; }

        /// <summary>
        /// The text colour of the current state.
        /// </summary>
        protected Color TextColor { get; private set; }

        /// <summary>
        /// The drawings colour of the current state.
        /// </summary>
        protected Color DrawingsColor { get; private set; }

        /// <summary>
        /// Picks the colours of the current state: disabled, mouse down, toggled, mouse over or normal.
        /// </summary>
        public virtual void UpdateColors()
        {
            // Priority is disabled, then mouse down, toggled, mouse over, normal. A pressed
            // toggled button shows the mouse-down colours, and a disabled button always shows the
            // disabled colours whatever the mouse does.
            bool mouseOver = IsMouseOver && !Behavior.HasFlag(Behavior.NoMouseOverColorSwitch);
            if (!Enabled)
            {
                BackColor = BackColorDisabled;
                TextColor = TextColorDisabled;
                DrawingsColor = DrawingsColorDisabled;
            }
            else if (IsMouseDown)
            {
                BackColor = BackColorMouseDown;
                TextColor = TextColorMouseDown;
                DrawingsColor = DrawingsColorMouseDown;
            }
            else if (Toggled)
            {
                BackColor = BackColorToggled;
                TextColor = TextColorToggled;
                DrawingsColor = DrawingsColorToggled;
            }
            else if (mouseOver)
            {
                BackColor = BackColorMouseOver;
                TextColor = TextColorMouseOver;
                DrawingsColor = DrawingsColorMouseOver;
            }
            else
            {
                BackColor = BackColorNormal;
                TextColor = TextColorNormal;
                DrawingsColor = DrawingsColorNormal;
            }
            // Pins the base flat button's own hover and press colours to the chosen colour, so
            // Windows Forms does not paint its own shade over it.
            FlatAppearance.MouseOverBackColor = BackColor;
            FlatAppearance.MouseDownBackColor = BackColor;
            // TextColor and DrawingsColor are only read during painting, so a repaint is needed
            // for them to show.
            Invalidate();
        }
        #endregion

        #region text
        /// <summary>
        /// Reads and writes Text; it is virtual, so subclasses may override it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ButtonText
        {
            get => Text;
            set => Text = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ToolTipText
        {
            get => myToolTipText;
            set
            {
                myToolTipText = value;
                // Null and empty text both reach the tooltip as null.
                myToolTip.SetToolTip(this, string.IsNullOrEmpty(value) ? null : value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Padding TextPadding { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentAlignment TextAlignment { get; set; }
        #endregion

        #region borders
        public Borders Borders
        {
            get => myBorders;
            set
            {
                myBorders = value;
                // Changing which sides have borders changes the size of the non-client area, so
                // the size is recalculated before the repaint.
                UtilityConstructor.TriggerNonClientAreaSizeUpdate();
                UtilityConstructor.TriggerNonClientAreaRepaint();
            }
        }

        public BorderSizes BorderSizes
        {
            get => myBorderSizes;
            set
            {
                myBorderSizes = value;
                UtilityConstructor.TriggerNonClientAreaSizeUpdate();
                UtilityConstructor.TriggerNonClientAreaRepaint();
            }
        }

        public Color BorderColor
        {
            get => myBorderColor;
            set
            {
                myBorderColor = value;
                // A colour change leaves the border widths alone, so only a repaint is needed;
                // FlatAppearance.BorderColor is kept in step although its BorderSize stays zero.
                FlatAppearance.BorderColor = value;
                UtilityConstructor.TriggerNonClientAreaRepaint();
            }
        }

        /// <summary>
        /// Border painting and non-client size calculation are both forwarded to the helper.
        /// </summary>
        public virtual void OnNonClientAreaPaint(PaintEventArgs pevent, Region clipRegion)
        {
            UtilityConstructor.OnNonClientAreaPaint(pevent, clipRegion);
        }

        public void OnNonClientAreaCalcSize(ref Rectangle rect)
        {
            UtilityConstructor.OnNonClientAreaCalcSize(ref rect);
        }

        protected override void WndProc(ref Message m)
        {
            // Every message, including the default handling, passes through the helper, which was
            // given base.WndProc in the constructor.
            UtilityConstructor.WndProcHandler(ref m);
        }
        #endregion

        #region mouse
        protected override void OnMouseEnter(EventArgs e)
        {
            // The state is set before UpdateColors and before the base handler, so MouseEnter
            // handlers already see the new colours.
            IsMouseOver = true;
            UpdateColors();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            IsMouseOver = false;
            // Mouse down is cleared as well, so a button that the pointer leaves while the left
            // button is held does not keep its pressed colours.
            IsMouseDown = false;
            UpdateColors();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Only the left mouse button counts as pressed; a right-button press leaves the
            // pressed colours off.
            IsMouseDown = mevent.Button == MouseButtons.Left;
            UpdateColors();
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            IsMouseDown = false;
            UpdateColors();
            base.OnMouseUp(mevent);
        }

        protected override void OnClick(EventArgs e)
        {
            if (IsToggleButton)
            {
                // Flipped before base.OnClick, so Click handlers already see the new Toggled
                // value.
                Toggled = !Toggled;
            }
            base.OnClick(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateColors();
            // Invalidate only covers the client area, so the borders outside it are repainted
            // separately.
            UtilityConstructor.TriggerNonClientAreaRepaint();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip was created by this button, so it is disposed along with it.
                myToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
