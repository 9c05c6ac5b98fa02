/*
 * A checkbox that always reports focus cues as shown and, while it has focus, draws a dotted black
 * rectangle over its fixed 17 by 17 area after the normal checkbox painting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace RalsaVia
{
    public class CheckBoxWithFocusCues : CheckBox
    {
        #region Constructors
        public CheckBoxWithFocusCues()
            : base()
        {
            AutoSize = false;
            Padding = new Padding(2, 2, 0, 0);
            Size = new Size(17, 17); // The default size
        }
        #endregion

        #region Overrides
        protected override bool ShowFocusCues
        {
            get
            {
                return true;
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            if (Focused)
            {
                Pen pen = new Pen(Color.Black);
                pen.DashStyle = DashStyle.Dot;
                // The rectangle is one pixel smaller than Size in each direction so its right and
                // bottom edges stay inside the control.
                pevent.Graphics.DrawRectangle(pen, new Rectangle(0, 0, 
                    Size.Width - 1, Size.Height - 1));
            }
        }
        #endregion
    }
}
