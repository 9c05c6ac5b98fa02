/*
 * Lays out every child of a container, hidden ones too, in rows or columns that wrap at the client
 * rectangle. There are four directions, and the flow starts from the corner they point away from.
 * Layout walks the children in collection order, moving a cursor by the previous child's size.
 * When that step would pass the client edge, the cursor wraps to the opposite edge of the next row
 * or column.
 */
using ActivityGUIElements.FlatGUI.Layout.Utils;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace ActivityGUIElements.FlatGUI.Layout
{
    internal sealed class PrimitiveFlowLayout : LayoutEngine
    {
        /// <summary>
        /// xDir and yDir are 1 or -1 and pick the corner the flow starts from; for example, (1, -1)
        /// gives the bottom-left, and any other pair falls back to the top-left.
        /// </summary>
        private static Point GetStartPoint(Control control, int xDir, int yDir)
        {
            if (xDir == 1 && yDir == 1)
            {
                return control.ClientRectangle.Location;
            }

            if (xDir == 1 && yDir == -1)
            {
                return new Point(control.ClientRectangle.Left, control.ClientRectangle.Bottom);
            }

            if (xDir == -1 && yDir == 1)
            {
                return new Point(control.ClientRectangle.Right, control.ClientRectangle.Top);
            }

            if (xDir == -1 && yDir == -1)
            {
                return new Point(control.ClientRectangle.Right, control.ClientRectangle.Bottom);
            }

            return control.ClientRectangle.Location;
        }

        /// <summary>
        /// The values are single bits; the HasFlag checks in Layout set the axis signs, while its
        /// switch matches only these exact values.
        /// </summary>
        public enum FlowDirection
        {
            TopDown = 0b0001,
            LeftToRight = 0b0010,
            RightToLeft = 0b0100,
            BottomUp = 0b1000
        }

        public PrimitiveFlowLayout(FlowDirection direction)
        {
            _direction = direction;
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            var control = container as Control;
            var firstRun = true;
            var clipRectangle = control.ClientRectangle;

            var latestKnownControlSize = new Size();
            var lastlyAssumedControlSize = new Size();

            int xDir = 1;
            int yDir = 1;

            // With RightToLeft or BottomUp the cursor marks a child's right or bottom edge, so the
            // placement below subtracts the child's width or height.
            if (_direction.HasFlag(FlowDirection.RightToLeft))
            {
                xDir = -1;
            }

            if (_direction.HasFlag(FlowDirection.BottomUp))
            {
                yDir = -1;
            }

            var point = GetStartPoint(control, xDir, yDir);


            foreach (Control child in control.Controls)
            {
                // The first child goes at the start corner as is; each later child steps from the
                // previous child's position by that child's size.
                if (!firstRun)
                {
                    switch (_direction)
                    {
                        case FlowDirection.LeftToRight:
                            // Example with a client width of 100 and children 40 wide: the second
                            // child goes to x 40, the third to 80 because 80 is not past 100, and
                            // the fourth sees 80 + 40 = 120 > 100 and wraps to x 0 one row down.
                            if (point.X + latestKnownControlSize.Width > clipRectangle.Right)
                            {
                                // The row step is lastlyAssumedControlSize, which is built from
                                // every child so far through LayoutUtils.SizeMax and is not reset
                                // on a wrap.
                                point = new Point(clipRectangle.Left, point.Y + lastlyAssumedControlSize.Height);
                            }
                            else
                            {
                                point.Offset(latestKnownControlSize.Width, 0);
                            }

                            break;
                        case FlowDirection.RightToLeft:
                            if (point.X - latestKnownControlSize.Width < clipRectangle.Left)
                            {
                                point = new Point(clipRectangle.Right, point.Y + lastlyAssumedControlSize.Height);
                            }
                            else
                            {
                                point.Offset(-latestKnownControlSize.Width, 0);
                            }

                            break;
                        case FlowDirection.TopDown:
                            if (point.Y + latestKnownControlSize.Height > clipRectangle.Bottom)
                            {
                                // Columns always advance to the right, for TopDown and BottomUp
                                // alike.
                                point = new Point(point.X + lastlyAssumedControlSize.Width, clipRectangle.Top);
                            }
                            else
                            {
                                point.Offset(0, latestKnownControlSize.Height);
                            }

                            break;
                        case FlowDirection.BottomUp:
                            if (point.Y - latestKnownControlSize.Height < clipRectangle.Top)
                            {
                                point = new Point(point.X + lastlyAssumedControlSize.Width, clipRectangle.Bottom);
                            }
                            else
                            {
                                point.Offset(0, -latestKnownControlSize.Height);
                            }

                            break;
                    }
                }

                // This is updated before the child is placed, so the child's own size is already
                // in the step used when a later child wraps.
                lastlyAssumedControlSize = LayoutUtils.SizeMax(lastlyAssumedControlSize, child.Size);

                // Example: RightToLeft with the cursor at x 200 and a child 50 wide puts the
                // child's left edge at 150.
                child.Location = new Point(xDir == 1 ? point.X : point.X - child.Width,
                    yDir == 1 ? point.Y : point.Y - child.Height);
                latestKnownControlSize = child.Size;
                firstRun = false;
            }

            // Returning false tells the parent that no further layout pass is needed.
            return false;
        }

        private readonly FlowDirection _direction;
    }
}
