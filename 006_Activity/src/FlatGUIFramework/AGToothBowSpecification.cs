/*
 * A fixed IToothBowSpecification that returns constant integer tables and sizes. Each call to
 * UpperTeethInfo or LowerTeethInfo builds a new 48-element array, written as 16 rows of three
 * values. Callers may therefore change a returned array without affecting later calls. The Size
 * methods return constant width/height pairs.
 */
using System.Drawing;

namespace FlatGUIFramework
{
    sealed class AGToothBowSpecification : IToothBowSpecification
    {
        public int[] UpperTeethInfo()
        {
            return new int[] {
                    18,  29, 1160,
                    17,  22,  925,
                    16,  44,  681,
                    15, 111,  525,
                    14, 161,  352,
                    13, 256,  181,
                    12, 412,   69,
                    11, 587,    0,
                    21, 813,    0,
                    22,1023,   69,
                    23,1169,  182,
                    24,1263,  351,
                    25,1296,  523,
                    26,1321,  680,
                    27,1335,  925,
                    28,1343, 1160
            };
        }

        public int[] LowerTeethInfo()
        {
            // Same 48-value, three-per-row layout as the upper table.
            return new int[] {
                    38, 1350, 1492,
                    37, 1297, 1723,
                    36, 1237, 1952,
                    35, 1195, 2212,
                    34, 1147, 2402,
                    33, 1062, 2535,
                    32,  951, 2617,
                    31,  808, 2646,
                    41,  672, 2646,
                    42,  538, 2618,
                    43,  392, 2535,
                    44,  298, 2402,
                    45,  206, 2213,
                    46,  113, 1953,
                    47,   83, 1722,
                    48,   59, 1492
            };
        }

        /* For initialization of positions. */
        public Size MostRightTooth27()
        {
            return new Size(265, 264);
        }

        public Size MostBottomTooth31()
        {
            return new Size(138, 162);
        }

        /// <summary>
        /// Returns the constant 1619 by 2808 size.
        /// </summary>
        public Size DesignTimeSize()
        {
            return new Size(1619, 2808);
        }
    }
}
