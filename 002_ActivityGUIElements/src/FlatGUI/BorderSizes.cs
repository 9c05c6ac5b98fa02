using System.Drawing;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// The width of each of the four borders of a control, in pixels.
    /// </summary>
    public class BorderSizes
    {
        public BorderSizes()
        {
        }

        public BorderSizes(int all) : this(all, all, all, all)
        {
        }

        public BorderSizes(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        /// <summary>
        /// A new instance on each read, so a control changing its sizes does not change another's.
        /// </summary>
        public static BorderSizes AllZero => new BorderSizes(0);

        public bool AnyNonZeroAndPositive()
        {
            return Left > 0 || Top > 0 || Right > 0 || Bottom > 0;
        }

        /// <summary>
        /// The room the drawn borders take: the widths of the left and right, and the heights of the
        /// top and bottom borders that the given selection draws.
        /// </summary>
        public Size ToSize(Borders borders)
        {
            if (borders.HasFlag(Borders.None))
            {
                return Size.Empty;
            }
            bool all = borders.HasFlag(Borders.All);
            int width = (all || borders.HasFlag(Borders.Left) ? Left : 0) + (all || borders.HasFlag(Borders.Right) ? Right : 0);
            int height = (all || borders.HasFlag(Borders.Top) ? Top : 0) + (all || borders.HasFlag(Borders.Bottom) ? Bottom : 0);
            return new Size(width, height);
        }
    }

    /// <summary>
    /// Directions in which contents or a box are centered.
    /// </summary>
    [System.Flags]
    public enum Centering
    {
        None = 1,
        Horizontal = 2,
        Vertical = 4,
        Center = Horizontal | Vertical
    }
}
