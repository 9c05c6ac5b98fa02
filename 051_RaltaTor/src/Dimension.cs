/*
 * Throws an ArgumentException for zero or negative values; NaN passes because NaN <= 0 is false.
 */
using System;
namespace RaltaTor
{
    public static class Dimension
    {
        public static void EnforceDimensionPositive(double dimensionValue)
        {
            if (dimensionValue <= 0)
            {
                throw new ArgumentException(string.Format("The dimension value \"{0}\" is not positive",
                    dimensionValue));
            }
        }
    }
}
