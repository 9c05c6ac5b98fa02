using System.Drawing;
using System.Linq;
using RaltaTor;

namespace SO_Drawing
{
    /// <summary>
    /// Represents a circular ButtonShape object that can be clicked or toggled.
    /// </summary>
    public class CircularButton : ButtonShape
    {
        /// <summary>
        /// This is the same object as myShape, kept typed as DrawnCircle so the radius can be read.
        /// The constructors' cast cannot fail because both pass a DrawnCircle.
        /// </summary>
        private DrawnCircle myCircleShape;

        /// <summary>
        /// Basic constructor to create a new CircularButton from scratch. Colors, etc. should be set manually after creation.
        /// </summary>
        public CircularButton() : base(new DrawnCircle(new Point2D(0,0), 2, null, null))
        {
            myCircleShape = (DrawnCircle)myShape;
        }
        /// <summary>
        /// Basic constructor to create a new CircularButton from a given DrawnCircle. Colors, etc. should be set manually after creation.
        /// </summary>
        /// <param name="baseShape">The DrawnCircle to use for this button's visual appearance.</param>
        public CircularButton(DrawnCircle baseShape) : base(baseShape)
        {
            myCircleShape = (DrawnCircle)myShape;
        }
        /// <summary>
        /// Gets or sets the radius in model space of this button.
        /// </summary>
        public float Radius
        {
            get
            {
                return myCircleShape.Radius;
            }
            set
            {
                myCircleShape.Radius = value;
            }
        }
        /// <summary>
        /// Returns the RectangleF object in model space for the surface area of this CircularButton.
        /// </summary>
        /// <returns>A RectangleF representing the surface area of this rectangle.</returns>
        public RectangleF SurfaceRectangle()
        {
            // This is the bounding square of the circle. For example, midpoint (10, 20) and radius
            // 5 give x 5, y 15, and width and height 10.
            return new RectangleF(((float)myShape.Midpoint.X - myCircleShape.Radius), ((float)myShape.Midpoint.Y - myCircleShape.Radius), 2 * myCircleShape.Radius, 2 * myCircleShape.Radius);
        }
        /// <summary>
        /// Draws the button to the screen. Overrides ButtonShape.
        /// </summary>
        /// <param name="surface">The surface to draw the shape to.</param>
        /// <param name="mousePos">The mouse position to use when determining button color modes.</param>
        override public void Draw(Graphics surface, Point mousePos)
        {
            //anti aliasing
            surface.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            DrawingMode preferredMode = determinePreferredDrawingMode(mousePos);
            Pen drawnEdgeMode = selectEdgePen(preferredMode);
            Brush drawnBackgroundMode = selectBackgroundBrush(preferredMode);

            RectangleF drawnRect = SurfaceRectangle();
            // A missing pen counts as zero width, so the fill then covers the full square.
            float borderThickness = (drawnEdgeMode != null) ? drawnEdgeMode.Width : 0;

            // Painting goes back to front: backdrop, then fill, then edge, so the edge lies on top
            // of the fill.
            if (SurfaceBackground != null)
            {
                RectangleF drawnSurfaceRect = drawnRect;
                // The backdrop reaches one unit past the circle on every side, so radius 5 gives a
                // 12 by 12 square.
                drawnSurfaceRect.Inflate(1, 1);
                surface.FillEllipse(SurfaceBackground, drawnSurfaceRect);
            }
            if (drawnBackgroundMode != null)
            {
                RectangleF drawnBackgroundRect = drawnRect;
                // This insets by half the pen width so the stroke, which is centred on the ellipse
                // path, stays inside the circle. The width is truncated to a whole number first.
                // Width 3 insets 1.5 per side and turns a 10 by 10 square into 7 by 7, while width
                // 2.5 insets only 1.
                drawnBackgroundRect.Inflate(((int)(-borderThickness) / 2f), ((int)(-borderThickness) / 2f));
                surface.FillEllipse(drawnBackgroundMode, drawnBackgroundRect);
            }
            if (drawnEdgeMode != null)
            {
                RectangleF drawnEdgeRect = drawnRect;
                // The edge uses the same inset as the fill, so the stroke's centre sits on the
                // fill boundary.
                drawnEdgeRect.Inflate(((int)(-borderThickness) / 2f), ((int)(-borderThickness) / 2f));
                surface.DrawEllipse(drawnEdgeMode, drawnEdgeRect);
            }
        }
    }
}
