using System.Windows.Forms;


using ActivityGUIElements.FlatGUI;


namespace FlatGUIFramework
{
    /// <summary>
    /// A flat tooltip class
    /// </summary>
    internal sealed class FlatTooltip: ToolTip
    {
        #region Constructor

        /// <summary>
        /// Sole constructor, disables default styling and draws all tooltips in a flat style
        /// </summary>
        public FlatTooltip()
        {
            // OwnerDraw must be set or the Draw event is never raised and the system style is
            // used.
            OwnerDraw = true;
            Draw += OnDraw;
        } 

        #endregion


        #region private methods

        /// <summary>
        /// The draw method for the tooltip, ignores any style information and
        /// just provides a classic black bordered flat tooltip
        /// </summary>
        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            // Order matters: background first, then border and text on top, or the background
            // would paint over them.
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText();
        }

        #endregion
    }
}
