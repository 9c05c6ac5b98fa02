/*
 * Draws a small box glyph on a flat button and toggles the parent window between maximized and
 * normal when clicked. Painting reads the parent Form's WindowState, while clicking sets
 * MonitoredFormWindowState, so the parent must be a WindowStateHandledForm.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ActivityGUIElements.FlatGUI;


namespace FlatGUIFramework
{
    /// <summary>
    /// A button sporting a up-to-down arrow
    /// </summary>
    internal sealed class MaximizeButton : FlatImageButton
    {
        #region Constructor

        /// <summary>
        /// Sole constructor
        /// </summary>
        public MaximizeButton()
        {
            Paint += OnPaint;
            Click += OnClicked;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Paints the maximize, or restore up-to-down arrow depending where the window is.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            // The box spans 30% of each side, starting at 35%, so it is centred: for a 20 by 20
            // button, x=y=7 and r=b=13.
            int wDelta = (int)(Width * 0.3);
            int hDelta = (int)(Height * 0.3);
            int x = (int)(Width * 0.35);
            int y = (int)(Height * 0.35);
            int r = x + wDelta;
            int b = y + hDelta;

            Pen p = new Pen(ForeColor, 1);

            // When maximized, the bottom edge is doubled; otherwise the top edge is, so the two
            // states look different.
            if (((Form)Parent).WindowState == FormWindowState.Maximized)
            {
                // in restore mode
                e.Graphics.DrawLine(p, x, y, r, y);
                e.Graphics.DrawLine(p, x, b, r, b);
                e.Graphics.DrawLine(p, x, b + 1, r, b + 1);
                e.Graphics.DrawLine(p, x, y, x, b);
                e.Graphics.DrawLine(p, r, y, r, b);
                return;
            }

            // in maximize mode
            e.Graphics.DrawLine(p, x, y, r, y);
            e.Graphics.DrawLine(p, x, y - 1, r, y - 1);
            e.Graphics.DrawLine(p, x, b, r, b);
            e.Graphics.DrawLine(p, x, y, x, b);
            e.Graphics.DrawLine(p, r, y, r, b);
        }

        private void OnClicked(object sender, EventArgs e)
        {            
            var parent = (WindowStateHandledForm)Parent;
            // From Maximized this goes to Normal; from Normal or Minimized it goes to Maximized.
            parent.MonitoredFormWindowState = parent.MonitoredFormWindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
        } 
        #endregion
    }
}
