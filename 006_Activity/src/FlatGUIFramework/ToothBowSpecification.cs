using System.Drawing;

namespace FlatGUIFramework
{
    /// <summary>
    /// Layout data for a tooth bow: per-jaw tooth info, extreme tooth sizes, and the size the
    /// layout was designed at.
    /// </summary>
    public interface ToothBowSpecification
    {
        /// <summary>
        /// Get upper teeth info.
        /// </summary>
        int[] UpperTeethInfo();
        /// <summary>
        /// Get lower teeth info.
        /// </summary>
        int[] LowerTeethInfo();
        /// <summary>
        /// Size of the most right tooth.
        /// </summary>
        Size MostRightTooth27();
        /// <summary>
        /// Size of the most bottom tooth.
        /// </summary>
        Size MostBottomTooth31();

        /// <summary>
        /// Size the layout was designed for, which other sizes can be scaled against.
        /// </summary>
        Size DesignTimeSize();
    }
}
