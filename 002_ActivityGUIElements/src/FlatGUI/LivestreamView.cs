using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// The live camera picture of the scanner in a dialog.
    /// </summary>
    public class LivestreamView : UserControl
    {
        /// <summary>
        /// When set the picture keeps the control's height and takes the width its aspect ratio gives.
        /// </summary>
        public bool AspectRatioFixedHeight { get; set; }
    }

    /// <summary>
    /// The control with which the user picks the scan height in the live picture.
    /// </summary>
    public class HeightSelectionControl : Control
    {
        public System.Drawing.Color SymbolMouseDownColor { get; set; }
        public System.Drawing.Color SymbolMouseUpColor { get; set; }
        public System.Drawing.Color SymbolMouseHoverColor { get; set; }
        public System.Drawing.Color HeightLineColor { get; set; }
        public System.Drawing.Color InvalidHeightLineColor { get; set; }
        public System.Drawing.Color DisabledColor { get; set; }
        public bool DrawDisabledMask { get; set; }
        public bool ShowActivationHint { get; set; }
    }
}
