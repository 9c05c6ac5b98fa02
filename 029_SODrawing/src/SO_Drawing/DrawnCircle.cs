using System.Drawing;
using SO_Shapes;
using RaltaTor;

namespace SO_Drawing
{
    /// <summary>
    /// A derived class for DrawnShape representing elliptical shapes.
    /// </summary>
    public class DrawnCircle : DrawnShape
    {
        //stores the radius of the circle in model space
        protected float myRadius;

        /// <summary>
        /// Basic constructor that should be used most of the time to create a custom drawn circle.
        /// The circle's width and height will be the same with each other.
        /// </summary>
        /// <param name="midpoint">The midpoint of the circle to model.</param>
        /// <param name="radius">The radius of the circle to model.</param>
        /// <param name="edge">The Pen to outline the circle with by default.</param>
        /// <param name="background">The Brush to fill the background of the circle with by default.</param>
        public DrawnCircle(Point2D midpoint, float radius, Pen edge, Brush background) : base(midpoint,edge,background)
        {
            // The field is assigned directly, so the Radius setter's check is not applied to the
            // value given here.
            myRadius = radius;
        }

        /// <summary>
        /// Gets or sets the radius of this circle.
        /// </summary>
        public virtual float Radius
        {
            get
            {
                return myRadius;
            }
            set
            {
                // The check runs before the field is changed.
                Dimension.EnforceDimensionPositive(value);
                myRadius = value;
            }
        }

        /// <summary>
        /// Tests whether the given screen point is inside the region of the circle.
        /// </summary>
        /// <param name="pointToCheck">The point to check in screen.</param>
        /// <returns>True if within, else false.</returns>
        public override bool IsScreenPointWithin(Point pointToCheck)
        {
            // The circle is built fresh from the current midpoint and radius on every call, so
            // moving or resizing takes effect on the next test. Screen coordinates are used as
            // model coordinates without any transform.
            Circle circle = new Circle(Midpoint, myRadius);
            return circle.IsPointInSurface(new Point2D(pointToCheck.X,pointToCheck.Y));
        }
        /// <summary>
        /// Draws the circle on the specified screen surface with consideration for the anchor point <see cref="Midpoint"/>.
        /// </summary>
        /// <param name="surface">The surface to draw on.</param>
        /// <param name="mousePos">The position of the mouse in screen space.</param>
        public override void Draw(Graphics surface, Point mousePos)
        {
            bool isPointWithin = false;
            // The hit test is only needed when a highlight style exists. Otherwise the shape
            // always draws with its normal styles.
            if(myHighlightedBackgroundBrush != null || myHighlightedEdgePen != null)
            {
                isPointWithin = IsScreenPointWithin(mousePos);
            }

            // Unlike in CircularButton, this square is not inset by the pen width, so half of the
            // stroke falls outside the radius.
            RectangleF drawnRect = new RectangleF((float)myMidpoint.X - myRadius, (float)myMidpoint.Y - myRadius, 2 * myRadius, 2 * myRadius);
            // The fill is drawn before the edge so the outline stays visible.
            Brush fillBrush = (isPointWithin && (myHighlightedBackgroundBrush != null)) ? myHighlightedBackgroundBrush : myBackgroundBrush;
            if (fillBrush != null)
            {
                surface.FillEllipse(fillBrush, drawnRect);
            }
            Pen outlinePen = (isPointWithin && (myHighlightedEdgePen != null)) ? myHighlightedEdgePen : myEdgePen;
            if (outlinePen != null)
            {
                surface.DrawEllipse(outlinePen, drawnRect);
            }
        }
    }
}
