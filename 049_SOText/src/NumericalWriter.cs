/*
 * Formats doubles with the shared numerical culture using a fixed pattern of eight decimal places,
 * so 1.5 becomes "1.50000000" under en-US.
 */
using System.Globalization;

namespace SO_Text
{
	public class NumericalWriter
	{
		public static string DoubleToString(double doubleVal)
		{
			return (string.Format(NumericalSerializer.Culture.NumberFormat, getNumberFormatString(), doubleVal));
		}

		private static NumberFormatInfo getNumberFormat()
		{
			NumberFormatInfo format = NumericalSerializer.Culture.NumberFormat;
			format.NumberDecimalDigits = ourNumDecimalPlaces;
			return (format);
		}

		private static string getNumberFormatString()
		{
			// The pattern is built on first use from ourNumDecimalPlaces and cached from then on.
			if (ourNumberFormatString == null)
			{
				ourNumberFormatString = @"{0:0.";
				for (int i = 0; i < ourNumDecimalPlaces; i++)
					ourNumberFormatString += "0";
				ourNumberFormatString += "}";
			}
			return (ourNumberFormatString);
		}
		private static string ourNumberFormatString = null;
		private static int ourNumDecimalPlaces = 8;
	}
}
