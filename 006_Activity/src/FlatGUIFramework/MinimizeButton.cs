using System;
using System.Windows.Forms;
using System.Drawing;
using ActivityGUIElements.FlatGUI;


namespace FlatGUIFramework
{
    /// <summary>
    /// A simple button bearing a go-to-bottom arrow
    /// </summary>
    internal sealed class MinimizeButton : FlatImageButton
    {
        #region Constructor

        /// <summary>
        /// Sole constructor
        /// </summary>
        public MinimizeButton()
        {
            Paint += OnPaint;
            Click += OnClicked;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Paints a line at the bottom as a go-to-bottom icon
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            int wDelta = (int)(Width * 0.3);
            int hDelta = (int)(Height * 0.3);

            int x = (int)(Width * 0.35);
            // Draws one line 55 percent down the button. For a 40 by 30 button: from x 14 to 26 at
            // y 16.
            int y = (int)(Height - Height * 0.45);
            int r = x + wDelta;

            Pen p = new Pen(ForeColor, 1);
            e.Graphics.DrawLine(p, x, y, r, y);
        }

        /// <summary>
        /// The parent must be a WindowStateHandledForm; the minimize goes through its monitored
        /// state property.
        /// </summary>
        private void OnClicked(object sender, EventArgs e)
        {
            ((WindowStateHandledForm)Parent).MonitoredFormWindowState = FormWindowState.Minimized;
        } 
        #endregion
    }
}
