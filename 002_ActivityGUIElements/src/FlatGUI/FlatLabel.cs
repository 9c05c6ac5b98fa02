/*
 * Draws a label whose borders sit in the Win32 non-client area, outside the text area. Every
 * window message goes to a Win32BasedBorderedControlConstructor helper, which is given this
 * control's base and default window procedures and paint callbacks. The border, colour, enable and
 * parent-colour changes ask that helper to recompute or repaint the frame. The label also tracks
 * the visibility last requested, separately from Visible, and offers its own enabled flag that
 * swaps the text colour.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    public class FlatLabel : Label, IVisibleRequestable, IWin32BasedRoundRenderable, IBordered
    {
        public event EventHandler VisibleRequestedChanged;
        /// <summary>
        /// Created first in the constructor, because the BorderColor setter called later there
        /// already uses it.
        /// </summary>
        private readonly Win32BasedBorderedControlConstructor<FlatLabel> UtilityConstructor;
        /// <summary>
        /// Explicit interface member that passes straight through to Control.Visible.
        /// </summary>
        bool IVisibleRequestable.Visible { get { return this.Visible; } set { this.Visible = value; } }
        private bool m_VisibleRequested;
        /// <summary>
        /// Holds the value last passed to SetVisibleCore. It can stay true while Visible reads
        /// false, for example when a parent is hidden. The change event fires only on a real
        /// change.
        /// </summary>
        public bool VisibleRequested
        {
            get => m_VisibleRequested;
            private set
            {
                if (m_VisibleRequested != value)
                {
                    m_VisibleRequested = value;
                    VisibleRequestedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private Borders _borders = Borders.None;
        public Borders Borders
        {
            get => _borders;
            // There is no equality check here, so every assignment makes the non-client area be
            // measured again (border widths may change the client size), then repaints the frame
            // and the client area.
            set
            {
                _borders = value;
                UtilityConstructor.TriggerNonClientAreaSizeUpdate();
                UtilityConstructor.TriggerNonClientAreaRepaint();
                Invalidate();
            }
        }

        private BorderSizes _borderSizes = BorderSizes.AllZero;
        public BorderSizes BorderSizes
        {
            get => _borderSizes;
            set
            {
                _borderSizes = value;
                UtilityConstructor.TriggerNonClientAreaSizeUpdate();
                UtilityConstructor.TriggerNonClientAreaRepaint();
                Invalidate();
            }
        }

        private Color _borderColor;
        public virtual Color BorderColor 
        { 
            get => _borderColor;
            set
            {
                // Compares with the current colour so that setting the same colour again skips the
                // repaint. In the constructor the field still holds the default colour, so Black
                // counts as a change.
                if (value == BorderColor) return;
                _borderColor = value;
                UtilityConstructor.TriggerNonClientAreaRepaint();
            }
        }


        public FlatLabel()
        {
            UtilityConstructor = new Win32BasedBorderedControlConstructor<FlatLabel>(this,
                base.WndProc,
                DefWndProc,
                OnPaintBackground,
                InvokePaint,
                InvokePaintBackground);

            InitializeComponent();
            // Zero padding and margin, and no auto-sizing, so the label's size is set only by its
            // bounds and the border widths.
            Padding = new Padding(0, 0, 0, 0);
            Margin = new Padding(0, 0, 0, 0);
            AutoSize = false;
            BorderColor = Color.Black;
            VisibleRequested = true;
            // Both text colours start as the initial ForeColor, so toggling Enabled shows no
            // change until a caller sets them.
            TextColorNormal = ForeColor;
            TextColorDisabled = ForeColor;
        }
        public Color TextColorNormal { get; set; }
        public Color TextColorDisabled { get; set; }
        private bool m_enabled = true;

        /// <summary>
        /// Hides Control.Enabled instead of overriding it. It only stores the flag and, on a real
        /// change, swaps ForeColor between the two text colours; the base Enabled and
        /// OnEnabledChanged are not involved.
        /// </summary>
        public bool Enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled != value)
                {
                    ForeColor = value ? TextColorNormal : TextColorDisabled;
                }
                m_enabled = value;
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            // Recorded before the base call so that VisibleRequestedChanged handlers run before
            // the window's visibility actually changes.
            VisibleRequested = value;
            base.SetVisibleCore(value);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Sets the text hint before the base Label draws the text, so that drawing uses it.
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            base.OnPaint(e);
        }
        public virtual void OnNonClientAreaPaint(PaintEventArgs pevent, Region clipRegion)
        {
            UtilityConstructor.OnNonClientAreaPaint(pevent, clipRegion);
        }
        public void OnNonClientAreaCalcSize(ref Rectangle rect)
        {
            UtilityConstructor.OnNonClientAreaCalcSize(ref rect);
        }

        /// <summary>
        /// The base is not called directly. The helper received base.WndProc in the constructor and
        /// decides when to forward each message to it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            UtilityConstructor.WndProcHandler(ref m);
        }
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UtilityConstructor.TriggerNonClientAreaRepaint();
        }
        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            // The frame is repainted too, since the border drawing may depend on the parent's back
            // colour.
            UtilityConstructor.TriggerNonClientAreaRepaint();
            Invalidate();
        }

        #region Code from designer



        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        #endregion
    }
}
