/*
 * Places the visible children of a container in one row or column. It starts at the corner of the
 * container's display rectangle and spreads the children out, so the space they leave over becomes
 * equal gaps between them. Centering works only across the layout direction: a vertical stack can
 * be centered horizontally, and a horizontal row can be centered vertically.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using ActivityGUIElements.FlatGUI.Layout.Utils;

namespace ActivityGUIElements.FlatGUI.Layout
{
    public sealed class EquidistantLayout : LayoutEngine
    {
        /// <summary>
        /// These are flags, so Horizontal and Vertical can be combined, but each takes effect only
        /// when it lies across the layout direction.
        /// </summary>
        [Flags]
        public enum LayoutCenterings
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2
        }

        public enum LayoutDirections
        {
            Horizontal,
            Vertical,
        }

        public LayoutDirections LayoutDirection { get; set; }
        public LayoutCenterings LayoutCentering { get; set; }

        public EquidistantLayout(LayoutDirections direction, LayoutCenterings centering)
        {
            LayoutDirection = direction;
            LayoutCentering = centering;
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {

            var parent = container as Control;
            var parentDisplayRectangle = parent.DisplayRectangle;

            var children = parent.Controls.Cast<Control>().Where(c => c.Visible).ToList();
            if (children.Count == 0)
                return false;


            var totalChildrenDimensions = LayoutUtils.TotalControlsSize(children);
            var maxChildDimensions = LayoutUtils.MaxControlsSize(children);


            Point currentPoint = parentDisplayRectangle.Location;

            // Centers against the size that LayoutUtils.MaxControlsSize reports; Math.Max keeps
            // the start at the edge when that size is larger than the display rectangle.
            if (LayoutCentering.HasFlag(LayoutCenterings.Horizontal) && LayoutDirections.Vertical == LayoutDirection)
            {
                currentPoint.X += Math.Max(0, (parentDisplayRectangle.Width  - maxChildDimensions.Width ) / 2);
            }

            if (LayoutCentering.HasFlag(LayoutCenterings.Vertical) && LayoutDirection == LayoutDirections.Horizontal)
            {
                currentPoint.Y += Math.Max(0, (parentDisplayRectangle.Height - maxChildDimensions.Height) / 2);
            }


            Size leftOver = Size.Subtract(parentDisplayRectangle.Size, totalChildrenDimensions);

            // With one child the divisor would be zero, so -1 is used instead. For example, 100 px
            // left over with one child gives 100 / -1 = -100, which Math.Max in the switch below
            // clamps to a gap of 0.
            int childrenCountKludged = children.Count - 1 == 0 ? -1 : children.Count - 1;

            Point offsetPoint = new Point();
            switch (LayoutDirection)
            {
                case LayoutDirections.Horizontal:
                    // Example: a width of 300 and three children totalling 240 leave 60, and 60
                    // split over 2 gaps gives 30 px each; a negative leftover, where the children
                    // overflow, gives 0.
                    offsetPoint.X = Math.Max(0, leftOver.Width  / childrenCountKludged);
                    break;
                case LayoutDirections.Vertical:
                    offsetPoint.Y = Math.Max(0, leftOver.Height / childrenCountKludged);
                    break;
            }

            var lastOffsetPoint = currentPoint;

            foreach (var child in children)
            {
                // The cursor moves past each child by its size with margin and then by the gap;
                // the gap added after the last child is never read.
                child.Location = lastOffsetPoint;

                if (LayoutDirection == LayoutDirections.Horizontal)
                {
                    lastOffsetPoint.X += child.SizeWithMargin().Width;
                }
                else if (LayoutDirections.Vertical == LayoutDirection)
                {
                    lastOffsetPoint.Y += child.SizeWithMargin().Height;
                }

                lastOffsetPoint.Offset(offsetPoint);
            }

            // Returning false tells the parent that no further layout pass is needed.
            return false;
        }
    }
}
