/*
 * A circular slot button that hides its normal, highlighted, clicked and selected edges by giving
 * each a transparent zero-width pen, then draws its index number centred on its midpoint on top of
 * the base drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SO_Drawing;
using RaltaTor;
namespace SO_DentalControls
{
    public sealed class MultiDieSlotButton:CircularButton
    {
        public MultiDieSlotButton(uint index) {
            Index = index;
            // With no font set, Draw skips the index label, so a caller must assign IndexFont for
            // the number to appear.
            IndexFont = null;
            IndexColor = Color.White;
            base.Edge = new Pen(Color.Transparent, 0f);
            base.HighlightedEdge = new Pen(Color.Transparent, 0f);
            base.ClickedEdge = new Pen(Color.Transparent, 0f);
            base.SelectedEdge = new Pen(Color.Transparent, 0f);
        }

        public uint Index { get; }
        public Font IndexFont { get; set; }
        public Color IndexColor { get; set; }


        public override void Draw(Graphics surface, Point mousePos)
        {
            var locationX = Midpoint.X;
            var locationY = Midpoint.Y;
            

            surface.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            base.Draw(surface, mousePos);
            // draw the corresponding digit
            if (IndexFont != null)
            {
                // Subtracting half the measured size centres the text on the midpoint; e.g. a
                // 10x14 label at (50,50) is drawn from (45,43).
                var labelSize = surface.MeasureString(Index.ToString(), IndexFont);
                surface.DrawString(Index.ToString(), IndexFont, new SolidBrush(IndexColor), locationX - (labelSize.Width / 2), locationY - (labelSize.Height / 2));
            }
        }
    }
}
