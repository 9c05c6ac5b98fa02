/*
 * Converts text into doubles and ints. Single values go through Double.TryParse with a culture.
 * Lists go through parseValues, which first strips everything but digits, signs, separators and
 * the value separator with a filter, then splits the rest and parses each piece. A failure
 * surfaces as a plain exception quoting the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SO_Text
{
	public class NumericalParser
	{
		public static double ParseFloatingPointValue(string numString) { return (ParseFloatingPointValue(numString, NumericalSerializer.Culture)); }

		/// <summary>
		/// Any separator other than a comma selects the en-US culture, so only "," and "." are told
		/// apart.
		/// </summary>
		public static double ParseFloatingPointValue(string numString, string decimalSeparator)
		{return (ParseFloatingPointValue(numString,
				new CultureInfo(("," == decimalSeparator) ? "de-DE" : "en-US"),
				NumberStyles.Any)
			);}

		public static double ParseFloatingPointValue(string numString, CultureInfo numericalCulture) { return(ParseFloatingPointValue(numString, numericalCulture, NumberStyles.Any)); }

		/// <summary>
		/// A failed parse raises a general Exception that quotes the input instead of returning a
		/// value.
		/// </summary>
		public static double ParseFloatingPointValue(string numString, CultureInfo numericalCulture, NumberStyles acceptedStyle)
		{
			double parsedDouble;
			if (!Double.TryParse(numString, acceptedStyle, numericalCulture, out parsedDouble))
				throw new Exception(String.Format("The text \"{0}\" could not be interpreted as a floating-point value", numString));
			return (parsedDouble);
		}

		public static int[] ParseAllIntegerValues(string expressionToParse, string valueSeparator)
		{return (ParseIntegerValues(expressionToParse, valueSeparator, -1));}

		/// <summary>
		/// Pieces are parsed as integers and cast back; a negative numValuesToParse parses every
		/// value.
		/// </summary>
		public static int[] ParseIntegerValues(string expressionToParse, string valueSeparator, int numValuesToParse)
		{
			double[] allDoubles = parseValues(expressionToParse, null, valueSeparator, numValuesToParse);
			List<int> allInts = new List<int>();
			foreach (double d in allDoubles)
				allInts.Add((int) d);
			return (allInts.ToArray());
		}

		public static double[] ParseAllFloatingPointValues(string expressionToParse, string decimalSeparator, string valueSeparator)
		{return (ParseAllFloatingPointValues(expressionToParse, decimalSeparator, valueSeparator, -1));}

		public static double[] ParseAllFloatingPointValues(string expressionToParse, string decimalSeparator, string valueSeparator, int numValuesToParse)
		{return (parseValues(expressionToParse, decimalSeparator, valueSeparator, numValuesToParse));}

		internal static double[] parseValues(string expressionToParse,
			string decimalSeparator,
			string valueSeparator,
			int numValuesToParse)
		{
			// Every nonzero count, including the -1 used to mean all values, needs a separator.
			if ((0 != numValuesToParse) && (null == valueSeparator))
				throw new Exception("A value separator must be supplied when parsing multiple values from text");

			List<double> allValues = new List<double>();
			if (null != expressionToParse)
			{
				expressionToParse = expressionToParse.Trim();

				bool hasDecimalSeparator = (null != decimalSeparator);

				CultureInfo culture = null;
				if (hasDecimalSeparator)
					culture = ("," == decimalSeparator)
						? CultureInfo.CreateSpecificCulture("de-DE")
						: CultureInfo.CreateSpecificCulture("en-US");

				DigitFilter currentFilter;
				// With a decimal separator, the float filter keeps digits, signs, and the decimal
				// and group separators. Without one, the integer filter keeps only the digits and
				// signs of the shared numerical culture.
				if (hasDecimalSeparator)
					currentFilter = new FloatFilter(culture.NumberFormat, false);
				else
					currentFilter = new IntegerFilter();
				// valueSeparator may be null when numValuesToParse is zero, since the check above
				// lets that combination through; the whole text is then one value.
				if (null != valueSeparator)
					currentFilter.AddToFilter(valueSeparator.ToCharArray());
				// Everything else, spaces and letters included, is dropped before splitting, so
				// "a1; b2" with separator ";" becomes "1;2".
				expressionToParse = currentFilter.ExtractFilterCharactersFrom(expressionToParse);
				if (0 < expressionToParse.Length)
				{
					int prevValueSeparatorLoc = -1;
					int valueSeparatorLoc, decSepLoc;
					do
					{
						if (hasDecimalSeparator && (decimalSeparator == valueSeparator))
						{
							decSepLoc = expressionToParse.IndexOf(decimalSeparator, prevValueSeparatorLoc + 1);
							if (0 > decSepLoc)
								break;
							// Where both separators are the same, the value separator is searched
							// only after the next decimal separator, so "1,5,2,5" splits into 1.5
							// and 2.5. A value without a decimal separator then ends the loop.
							valueSeparatorLoc = (null == valueSeparator) ? -1 : expressionToParse.IndexOf(valueSeparator, decSepLoc + 1);
						}
						else
						{
							valueSeparatorLoc = (null == valueSeparator) ? -1 : expressionToParse.IndexOf(valueSeparator, prevValueSeparatorLoc + 1);
						}
						// Each piece runs from just after the previous separator to the next one,
						// or to the end when none is left; in "1;2" the first pass takes index 0
						// with length 1.
						string substr = expressionToParse.Substring(prevValueSeparatorLoc + 1,
							((0 > valueSeparatorLoc) ? expressionToParse.Length : valueSeparatorLoc)
							- (prevValueSeparatorLoc) - 1).Trim();
						if (hasDecimalSeparator)
							allValues.Add(ParseFloatingPointValue(substr, culture));
						else
							allValues.Add(Math.Round((double) Convert.ToInt32(substr)));
						prevValueSeparatorLoc = valueSeparatorLoc;
					}while((0 <= prevValueSeparatorLoc) &&
					       (prevValueSeparatorLoc < (expressionToParse.Length - 1)) &&
					       ((0 > numValuesToParse) || allValues.Count < numValuesToParse));
				}
			}
			return (allValues.ToArray());
		}
	}
}
