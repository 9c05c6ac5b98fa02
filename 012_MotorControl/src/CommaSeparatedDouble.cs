using System;

namespace MotorControl
{
    /// <summary>
    /// Extends the System.Double type to facilitate processing values that use locale specific strings
    /// For example, French locale uses the ',' as the decimal separator instead of '.'
    /// </summary>
    internal static class CommaSeparatedDouble
    {
        #region Constants

        /// <summary>
        /// Built once from a clone of the invariant culture, so parsing and formatting ignore the
        /// machine's regional settings; only the decimal separator differs from invariant.
        /// </summary>
        private static readonly System.Globalization.CultureInfo s_culture = new System.Func<System.Globalization.CultureInfo>(() =>
        {
            // Clone is required because InvariantCulture is read-only and setting its separator
            // directly would throw.
            var cultureInfoClone = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            cultureInfoClone.NumberFormat.NumberDecimalSeparator = ",";
            return cultureInfoClone;
        })();

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts the specifed string of the form "1,23" to a double value format 1,23
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ToDouble(string str)
        {
            return str != string.Empty
                ? Convert.ToDouble(str, s_culture)
                : 0.0;
        }

        /// <summary>
        /// Converts the specified double value to a string of the form "1,23"
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static string ToString(double d)
        {
            // For example, 1.23 becomes "1,23".
            return d.ToString(s_culture);
        }

        #endregion
    }
}
