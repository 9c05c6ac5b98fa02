/*
 * Filters text down to, or away from, the native digit characters of a number format. The format
 * defaults to the shared numerical culture's at construction time, and subclasses add further
 * characters through the same protected format.
 */
using System.Globalization;

namespace SO_Text
{
	public class DigitFilter : TextFilter
	{
		protected NumberFormatInfo myNumberFormat;

		public DigitFilter() : base("")
		{
			myNumberFormat = NumericalSerializer.Culture.NumberFormat;
			addDigitsToFilter();
		}

		public DigitFilter(NumberFormatInfo format) : base("")
		{
			myNumberFormat = format;
			addDigitsToFilter();
		}

		public string ExtractDigits(string org)
		{
			return ExtractFilterCharactersFrom(org);
		}

		public string RemoveDigits(string org)
		{
			return RemoveFilterCharactersFrom(org);
		}

		public bool HasDigits(string textToCheck)
		{
			// Every character currently in the filter counts, so characters added by subclasses,
			// such as signs, also make this true.
			return (0 <= textToCheck.IndexOfAny(myFilterCharacters.ToCharArray()));
		}

		protected void addDigitsToFilter()
		{
			foreach (string digit in myNumberFormat.NativeDigits)
				AddToFilter(digit.ToCharArray());
		}
	}
}
