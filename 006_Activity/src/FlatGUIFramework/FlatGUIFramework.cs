/*
 * Supplies a fixed tooth-bow layout and a tooth button with preset styling.
 * SOToothBowSpecification answers every IToothBowSpecification query with hard-coded arrays and
 * sizes, so repeated calls build new but identical data. SOToothButtonLinked only passes its index
 * to ToothButtonLinked and sets its ButtonStyle flags.
 */
using System.Drawing;
using System.Windows.Forms;
using IOPath = System.IO.Path;
using System.IO;
using System.Runtime;
using System.Xml.Serialization;

using SIZE = System.Drawing.Size;
using Padding = System.Windows.Forms.Padding;

namespace FlatGUIFramework
{
    sealed internal class SOToothBowSpecification : IToothBowSpecification
    {
        #region IToothBowSpecification Members

        /// <summary>
        /// Returns one flat array of 16 groups of three values, so callers read it in steps of
        /// three; the first value of each group runs from 18 down to 11, then from 21 up to 28.
        /// </summary>
        public int[] UpperTeethInfo()
        {

            return new int[]

                           {
                               18, 101, 1208,
                               17, 110, 961,
                               16, 171, 684,
                               15, 240, 498,
                               14, 325, 316,
                               13, 473, 155,
                               12, 641, 75,
                               11, 826, 26,

                               21, 1088, 26,
                               22, 1345, 75,
                               23, 1465, 155,
                               24, 1548, 316,
                               25, 1661, 498,
                               26, 1648, 684,
                               27, 1721, 961,
                               28, 1767, 1208,
                           };
        }

        /// <summary>
        /// Uses the same three-value grouping as UpperTeethInfo, with first values from 38 down to
        /// 31, then from 41 up to 48; the third values mirror across the middle, for example 31 and
        /// 41 both have 2843.
        /// </summary>
        public int[] LowerTeethInfo()
        {

            return new int[]

                           {
                               38, 1753, 1560,
                               37, 1721, 1824,
                               36, 1628, 2093,
                               35, 1586, 2376,
                               34, 1520, 2559,
                               33, 1397, 2719,
                               32, 1243, 2826,
                               31, 1088, 2843,

                               41, 933, 2843,
                               42, 748, 2826,
                               43, 561, 2719,
                               44, 415, 2559,
                               45, 321, 2376,
                               46, 199, 2093,
                               47, 128, 1824,
                               48, 112, 1560
                           };
        }

        public SIZE MostRightTooth27()
        {
            return new SIZE(328, 235);
        }

        public SIZE MostBottomTooth31()
        {
            return new SIZE(144, 131);
        }

        /// <summary>
        /// Every second value in both arrays is below this width of 2160 (the largest is 1767), and
        /// every third value is below this height of 3000 (the largest is 2843).
        /// </summary>
        public SIZE DesignTimeSize()
        {
            return new SIZE(2160, 3000);
        }

        #endregion
    }

    sealed internal class SOToothButtonLinked : ToothButtonLinked
    {
        public SOToothButtonLinked(int ToothToRepresentIndex) :
            base(ToothToRepresentIndex)
        {
            // The flags are combined with bitwise OR into one ButtonStyle value, and this
            // assignment runs after the base constructor has returned.
            ButtonStyle = ToothButtonStyle.MultiplicativeRecoloring |
                          ToothButtonStyle.UnprocesesdInnerAreaImage |
                          ToothButtonStyle.NoForeColorOverlay |
                          ToothButtonStyle.WhiteBackgroundAsTransparent;
        }
    }
}
