/*
 * Builds one numbered slot button for each slot of the holder. It then places the buttons by
 * scaling the holder's slot circles, which are given relative to an origin, to fit the control and
 * centring them on it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RaltaTor;

namespace SO_DentalControls
{
    /// <summary>
    /// The holder that MultiDieSelectionControl shows, and the placing of its slots.
    /// </summary>
    public sealed partial class MultiDieSelectionControl
    {
        private float myScale = 1f;

        public MultiDieSelectionControl(VisualizedMultiDieHolder holder)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
            Holder = holder;
            // Buttons are numbered 1 to SlotCount and take the control's Font as it is at
            // construction. PlaceSlots indexes Holder.SlotCircles by these positions, so the
            // holder must supply at least SlotCount circles.
            SlotCircles = Enumerable.Range(0, holder.SlotCount)
                .Select(i => new MultiDieSlotButton((uint)(i + 1)) { IndexFont = Font })
                .ToArray();
            SlotSelectedColors = new Color[holder.SlotCount];
        }

        public VisualizedMultiDieHolder Holder { get; }

        /// <summary>
        /// Places the slot buttons: the holder's circles, scaled so the holder fills the control,
        /// around the control's centre.
        /// </summary>
        partial void PlaceSlots()
        {
            // Extent is the farthest reach of any circle along either axis; with no circles it is
            // 1.
            float extent = Holder.SlotCircles.Select(c => Math.Max(Math.Abs(c.Midpoint.X), Math.Abs(c.Midpoint.Y)) + c.Radius)
                .DefaultIfEmpty(1f).Max();
            // A zero extent keeps scale 1 and avoids division by zero. For example, extent 20 in a
            // 200x100 control gives 100 / 40 = 2.5.
            myScale = extent > 0 ? Math.Min(Width, Height) / (2f * extent) : 1f;
            for (int i = 0; i < SlotCircles.Length; i++)
            {
                var circle = Holder.SlotCircles[i];
                // Continuing that example, a circle at (10, -4) with radius 3 lands at (125, 40)
                // with radius 7.5.
                SlotCircles[i].Midpoint = new Point2D(Width / 2f + circle.Midpoint.X * myScale, Height / 2f + circle.Midpoint.Y * myScale);
                SlotCircles[i].Radius = circle.Radius * myScale;
            }
        }

    }
}
