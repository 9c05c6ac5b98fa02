using System.Windows.Forms;

namespace FlatGUIFramework
{
    /// <summary>
    /// A table layout control with auto-sizing enabled
    /// </summary>
    internal sealed class MinimalTableLayout : TableLayoutPanel
    {
        #region Constructors

        /// <summary>
        /// Instantiates a panel that is auto-sized
        /// </summary>
        public MinimalTableLayout()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        /// <summary>
        /// Instantiates a panel with a given number of rows and columns and forwards
        /// all other constructor parameters to the base class
        /// </summary>
        /// <param name="rows">The number of rows</param>
        /// <param name="columns">The number of columns</param>
        /// <remarks>
        /// Every negative number is ignored leaving the layout as is
        /// </remarks>
        public MinimalTableLayout(int rows, int columns) : this()
        {
            // Negative counts leave the existing value; 0 is applied.
            if (rows > -1)
            {
                RowCount = rows;
            }
            if (columns > -1)
            {
                ColumnCount = columns;
            }
        }

        #endregion
    }
}
