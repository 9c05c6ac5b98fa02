using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RaltaTor;

namespace SO_Drawing
{
    /// <summary>
    /// An abstract class for representing drawable shapes on the screen.
    /// </summary>
    public abstract class DrawnShape
    {
        //stores the point of "reference" for the shape. Most classes derived from the base will utilize this point for drawing purposes
        protected Point2D myMidpoint;

        //stores the default edge pen for the shape
        protected Pen myEdgePen;
        //stores the default background brush for the shape
        protected Brush myBackgroundBrush;

        //stores the edge highlightning pen for the shape
        protected Pen myHighlightedEdgePen;
        //stores the background highlighting brush for the shape
        protected Brush myHighlightedBackgroundBrush;

        //stores the cursor to be used when the mouse hovers over this shape
        protected Cursor myMouseOverCursor;

        /// <summary>
        /// A basic constructor that initializes a shape which can be edited later on.
        /// It is expected that many other properties will be required to be set manually after initialization.
        /// </summary>
        /// <param name="midpoint">The midpoint in model space this shape references.</param>
        /// <param name="edge">The default Pen to draw the edges with.</param>
        /// <param name="background">The default Brush to fill the background with.</param>
        public DrawnShape(Point2D midpoint, Pen edge, Brush background)
        {
            // The constructor goes through the setters, which do not check their values, so null
            // pens, brushes or midpoint are stored as given. Highlight styles and the cursor start
            // null.
            Midpoint = midpoint;
            Edge = edge;
            Background = background;
        }
        /// <summary>
        /// Gets or sets the Point2D midpoint in model space this shape references.
        /// </summary>
        public Point2D Midpoint
        {
            get
            {
                return myMidpoint;
            }
            set
            {
                myMidpoint = value;
            }
        }
        /// <summary>
        /// Gets or sets the default Pen this shape uses to draw its edges.
        /// </summary>
        public Pen Edge
        {
            get
            {
                // Pens and brushes are kept by reference and never disposed here. The caller owns
                // them and must keep them alive while the shape can be drawn. ButtonShape reads
                // and writes these same fields through its forwarding properties.
                return myEdgePen;
            }
            set
            {
                myEdgePen = value;
            }
        }
        /// <summary>
        /// Gets or sets the default Brush this shape uses to fill its background.
        /// </summary>
        public Brush Background
        {
            get
            {
                return myBackgroundBrush;
            }
            set
            {
                myBackgroundBrush = value;
            }
        }
        /// <summary>
        /// Gets or sets the Pen this shape uses to draw its edges when the mouse is hovering over it.
        /// If set to null (default), the normal edge will be drawn when hovering.
        /// </summary>
        public Pen HighlightedEdge
        {
            get
            {
                // Null means there is no separate hover style, and each derived class decides what
                // is drawn instead.
                return myHighlightedEdgePen;
            }
            set
            {
                myHighlightedEdgePen = value;
            }
        }
        /// <summary>
        /// Gets or sets the Brush this shape uses to fill its background when the mouse is hovering over it.
        /// If set to null (default), the normal background will be drawn when hovering.
        /// </summary>
        public Brush HighlightedBackground
        {
            get
            {
                return myHighlightedBackgroundBrush;
            }
            set
            {
                myHighlightedBackgroundBrush = value;
            }
        }
        /// <summary>
        /// Gets or sets the Cursor this shape uses when the mouse is hovering over it.
        /// </summary>
        public Cursor MouseOverCursor
        {
            get
            {
                return myMouseOverCursor;
            }
            set
            {
                myMouseOverCursor = value;
            }
        }
        /// <summary>
        /// Determines if the given screen Point is within the bounds of this drawable object.
        /// </summary>
        /// <param name="pointToCheck">The screen point to check.</param>
        /// <returns>A bool corresponding to whether or not that screen point is within bounds.</returns>
        public abstract bool IsScreenPointWithin(Point pointToCheck);
        /// <summary>
        /// Draws the object to the given Graphics surface.
        /// Checks the given screen Point mousePos to see if the drawing portion of the shape should be highlighted.
        /// </summary>
        /// <param name="surface">The Graphics surface to draw the object to.</param>
        /// <param name="mousePos">The screen Point of the mouse cursor.</param>
        public abstract void Draw(Graphics surface, Point mousePos);
    }
}
