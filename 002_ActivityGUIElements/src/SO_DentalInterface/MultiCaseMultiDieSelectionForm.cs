using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Forms;
using ScanModeling;
using ScanModeling.Objects;
using SO_Shapes;
using MelbeRix;
using RaltaTor;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
// these namespaces are addressed here because
// the Point class of System.Windows vs System.Drawing can cause 
// problems.
using RectangleF = System.Drawing.RectangleF;
using Rectangle = System.Drawing.Rectangle;

namespace SO_DentalInterface
{
    /// <summary>
    /// Shared values for the multi-die slot selection.
    /// </summary>
    public static class MultiCaseMultiDieSelectionForm
    {
        /// <summary>
        /// Slot numbers are drawn in black here, unlike the white default of the slot button.
        /// </summary>
        public static Color ControlSlotIndexColor => Color.Black;
    }
}
