using System;

namespace Tools
{
    /// <summary>
    /// Comparisons of float values that allow for rounding.
    /// </summary>
    public static class FloatUtils
    {
        /// <summary>
        /// True when a and b differ by no more than a millionth of the larger magnitude (or of 1
        /// for values below 1).
        /// </summary>
        public static bool IsNearlyIdentical(float a, float b)
        {
            float scale = Math.Max(1.0f, Math.Max(Math.Abs(a), Math.Abs(b)));
            return Math.Abs(a - b) <= 1e-6f * scale;
        }
    }
}
