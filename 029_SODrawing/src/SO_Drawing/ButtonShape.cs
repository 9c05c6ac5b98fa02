using System.Drawing;
using System.Linq;
using RaltaTor;

namespace SO_Drawing
{
    /// <summary>
    /// Abstract class for customizable buttons.
    /// </summary>
    public abstract class ButtonShape
    {
        /// <summary>
        /// Possible drawing modes for a ButtonShape. Usually dependent on clicking, mouseovers, and other user interactions.
        /// </summary>
        protected enum DrawingMode
        {
            /// <summary>
            /// The values are listed in precedence order. determinePreferredDrawingMode picks the
            /// first one that applies, and the pen and brush lookups fall back down this list one
            /// step at a time when a style is null.
            /// </summary>
            Selected,
            Clicked,
            Highlighted,
            Normal
        }

        //the actual shape of the drawn button
        protected DrawnShape myShape;

        //colors that the borders and background should use when different interactions happen
        protected Pen myClickedEdgePen;
        protected Brush myClickedBackgroundBrush;
        protected Pen mySelectedEdgePen;
        protected Brush mySelectedBackgroundBrush;
        protected Brush mySurfaceBackgroundBrush;

        /// <summary>
        /// This is checked before everything else when choosing a mode, so a selected button shows
        /// its selected style even when IsSelectable is false.
        /// </summary>
        protected bool myIsSelected;//if button is a "toggle-menu" and can be "selected"/toggled
        protected bool myIsSelectable;//if button can be clicked/selected
        protected bool myIsMouseDown;

        /// <summary>
        /// Basic constructor to create a new ButtonShape from a given DrawnShape. Most colors, etc. should be set manually after creation.
        /// </summary>
        /// <param name="shape">The shape to make this button.</param>
        public ButtonShape(DrawnShape shape)
        {
            // The shape must not be null, and nothing here checks it. Midpoint, Edge, Background,
            // the highlighted styles and hit testing all forward to it. The button holds the same
            // object, so anyone else holding that shape sees the same changes.
            myShape = shape;
            // Clicked and selected styles start unset, so until they are assigned every mode falls
            // back to the highlighted or normal style of the shape.
            ClickedEdge = null;
            ClickedBackground = null;

            SelectedEdge = null;
            SelectedBackground = null;

            IsSelected = false;
            // Buttons start able to react to hover and press. Only IsSelected bypasses this flag.
            IsSelectable = true;
            IsMouseDown = false;
        }

        /// <summary>
        /// Gets the midpoint or "anchor" of the underlying shape in model space
        /// </summary>
        public Point2D Midpoint
        {
            get
            {
                return myShape.Midpoint;
            }
            set
            {
                myShape.Midpoint = value;
            }
        }
        /// <summary>
        /// Gets or sets whether this button is "selected" or in ON mode.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return myIsSelected;
            }
            set
            {
                myIsSelected = value;
            }
        }
        /// <summary>
        /// Gets or sets whether this button can be selected or clicked.
        /// </summary>
        public bool IsSelectable
        {
            get
            {
                return myIsSelectable;
            }
            set
            {
                myIsSelectable = value;
            }
        }
        /// <summary>
        /// Gets or sets whether the left mouse button is held down on this button.
        /// This should be automatically set by the expected mouse interactions.
        /// </summary>
        public bool IsMouseDown
        {
            get
            {
                return myIsMouseDown;
            }
            set
            {
                myIsMouseDown = value;
            }
        }
        /// <summary>
        /// Gets or sets the default <see cref="DrawnShape.Edge"/> of this button's underlying shape.
        /// </summary>
        public Pen Edge
        {
            get
            {
                return myShape.Edge;
            }
            set
            {
                myShape.Edge = value;
            }
        }
        /// <summary>
        /// Gets or sets the default <see cref="DrawnShape.Background"/> of this button's underlying shape.
        /// </summary>
        public Brush Background
        {
            get
            {
                return myShape.Background;
            }
            set
            {
                myShape.Background = value;
            }
        }
        /// <summary>
        /// Gets or sets the edge drawing mode for when this button is highlighted by a mouseover.
        /// If null, the normal procedure before highlighting is to record this button's edge and then to overwrite this with highlighted edge.
        /// </summary>
        public Pen HighlightedEdge
        {
            get
            {
                // This style is stored on the shape, not on the button, unlike the clicked and
                // selected styles.
                return myShape.HighlightedEdge;
            }
            set
            {
                myShape.HighlightedEdge = value;
            }
        }
        /// <summary>
        /// Gets or sets the background drawing mode for when this button is highlighted by a mouseover.
        /// If null, the normal procedure before highlighting is to record this button's background and then to overwrite this with highlighted background.
        /// </summary>
        public Brush HighlightedBackground
        {
            get
            {
                return myShape.HighlightedBackground;
            }
            set
            {
                myShape.HighlightedBackground = value;
            }
        }
        /// <summary>
        /// Gets or sets the edge drawing mode for when this button is clicked.
        /// If null, the normal procedure before clicking is to record this button's edge and then to overwrite this with clicked edge.
        /// </summary>
        public Pen ClickedEdge
        {
            get
            {
                return myClickedEdgePen;
            }
            set
            {
                myClickedEdgePen = value;
            }
        }
        /// <summary>
        /// Gets or sets the background drawing mode for when this button is clicked.
        /// If null, the normal procedure before clicking is to record this button's background and then to overwrite this with clicked background.
        /// </summary>
        public Brush ClickedBackground
        {
            get
            {
                return myClickedBackgroundBrush;
            }
            set
            {
                myClickedBackgroundBrush = value;
            }
        }
        /// <summary>
        /// Gets or sets the edge drawing mode for when this button is selected.
        /// If null, the normal procedure before clicking is to record this button's edge and then to overwrite this with selected edge.
        /// Will also overwrite highlighted edge, if highlighted edge is not null.
        /// </summary>
        public Pen SelectedEdge
        {
            get
            {
                return mySelectedEdgePen;
            }
            set
            {
                mySelectedEdgePen = value;
            }
        }
        /// <summary>
        /// Gets or sets the background drawing mode for when this button is selected.
        /// If null, the normal procedure before clicking is to record this button's background and then to overwrite this with selected background.
        /// Will also overwrite highlighted background, if highlighted background is not null.
        /// </summary>
        public Brush SelectedBackground
        {
            get
            {
                return mySelectedBackgroundBrush;
            }
            set
            {
                mySelectedBackgroundBrush = value;
            }
        }
        /// <summary>
        /// Gets or sets the background brush behind the shape region to make the shape "pop out".
        /// </summary>
        public Brush SurfaceBackground
        {
            get
            {
                return mySurfaceBackgroundBrush;
            }
            set
            {
                mySurfaceBackgroundBrush = value;
            }
        }
        /// <summary>
        /// Returns whether or not the given point is within the region of this shape (up to the point being transformed by the underlying shape's transform).
        /// </summary>
        /// <param name="pointToCheck">The point to check in screen space.</param>
        /// <returns>True if within screen space, else false.</returns>
        public bool IsScreenPointWithin(Point pointToCheck)
        {
            return myShape.IsScreenPointWithin(pointToCheck);
        }
        /// <summary>
        /// Determines what drawing mode should be used for the button next time it is drawn.
        /// Takes into account <see cref="IsSelectable"/> and <see cref="myIsSelected"/>, as well as <see cref="myIsMouseDown"/> and the position of the mouse with <paramref name="mousePos"/>.
        /// </summary>
        /// <param name="mousePos">The position of the mouse in screen space.</param>
        protected DrawingMode determinePreferredDrawingMode(Point mousePos)
        {
            // Selection wins over hover and press, and no hit test is done in that case.
            if (myIsSelected)
            {
                return DrawingMode.Selected;
            }
            else if (myIsSelectable)
            {
                // Only selectable buttons are hit-tested, so an unselectable button never shows as
                // clicked or highlighted.
                bool isPointWithin = myShape.IsScreenPointWithin(mousePos);

                // A press counts only while the pointer is over the shape. Holding the mouse
                // button down and moving off the shape gives Normal, not Highlighted.
                if (myIsMouseDown && isPointWithin)
                {
                    return DrawingMode.Clicked;
                }
                else if (isPointWithin)
                {
                    return DrawingMode.Highlighted;
                }
            }

            return DrawingMode.Normal;
        }
        /// <summary>
        /// Gets the correct Edge <see cref="Pen"/> for the given drawing mode.
        /// </summary>
        /// <param name="preferredMode">The mode to select the pen for.</param>
        /// <returns>The correct edge mode for the given drawing mode.</returns>
        protected Pen selectEdgePen(DrawingMode preferredMode)
        {
            switch (preferredMode)
            {
                case DrawingMode.Selected:
                    // The fallback chain is Selected, Clicked, Highlighted, then the default edge.
                    // For example, with only HighlightedEdge set, a selected button is outlined
                    // with HighlightedEdge. Each recursive call moves one step down the chain, so
                    // there are at most three calls. The result is null when Edge is also null,
                    // and callers must handle that.
                    return mySelectedEdgePen != null ? mySelectedEdgePen : selectEdgePen(DrawingMode.Clicked);
                case DrawingMode.Clicked:
                    return myClickedEdgePen != null ? myClickedEdgePen : selectEdgePen(DrawingMode.Highlighted);
                case DrawingMode.Highlighted:
                    // This step reads the forwarded properties, so it uses the shape's own
                    // highlighted and default pens.
                    return HighlightedEdge != null ? HighlightedEdge : Edge;
                default:
                    return Edge;
            }
        }
        /// <summary>
        /// Gets the correct Background <see cref="Brush"/> for the given drawing mode.
        /// </summary>
        /// <param name="preferredMode">The mode to select the brush for.</param>
        /// <returns>The correct background mode for the given drawing mode.</returns>
        protected Brush selectBackgroundBrush(DrawingMode preferredMode)
        {
            switch (preferredMode)
            {
                case DrawingMode.Selected:
                    // This follows the same chain as the edge pen but is resolved independently.
                    // One mode can therefore use its own edge with a fallback background, or the
                    // reverse.
                    return mySelectedBackgroundBrush != null ? mySelectedBackgroundBrush : selectBackgroundBrush(DrawingMode.Clicked);
                case DrawingMode.Clicked:
                    return myClickedBackgroundBrush != null ? myClickedBackgroundBrush : selectBackgroundBrush(DrawingMode.Highlighted);
                case DrawingMode.Highlighted:
                    return HighlightedBackground != null ? HighlightedBackground : Background;
                default:
                    return Background;
            }
        }
        /// <summary>
        /// Draws the button to the screen. Should be overwritten by derived classes.
        /// </summary>
        /// <param name="surface">The surface to draw the shape to.</param>
        /// <param name="mousePos">The mouse position to use when determining button color modes.</param>
        abstract public void Draw(Graphics surface, Point mousePos);
    }
}
