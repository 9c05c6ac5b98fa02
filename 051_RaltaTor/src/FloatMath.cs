using System;

namespace SO_Math
{
    /// <summary>
    /// Comparisons of floating point values with a tolerance, so that float rounding noise counts
    /// as zero.
    /// </summary>
    public static class FloatMath
    {
        /// <summary>
        /// Values whose magnitude is below this count as zero.
        /// </summary>
        public const double Tiny = 1e-6;

        /// <summary>
        /// Returns 0.0 for a value within the tiny band around zero, else the value itself.
        /// </summary>
        public static double TinyToZero(double value)
        {
            return Math.Abs(value) < Tiny ? 0.0 : value;
        }
    }
}
