/*
 * Extends the digit filter with the number format's negative and positive sign characters, so
 * extraction keeps signed integer text; no separators are added.
 */
using System.Globalization;

namespace SO_Text
{
	public class IntegerFilter : DigitFilter
	{
		public IntegerFilter() : base() { addSignsToFilter(); }
		public IntegerFilter(NumberFormatInfo format) : base(format) { addSignsToFilter(); }

		public string ExtractIntegerCharacters(string org) { return (ExtractFilterCharactersFrom(org)); }
		public string RemoveIntegerCharacters(string org) { return (RemoveFilterCharactersFrom(org)); }

		private void addSignsToFilter()
		{
			AddToFilter(myNumberFormat.NegativeSign.ToCharArray());
			AddToFilter(myNumberFormat.PositiveSign.ToCharArray());
		}
	}
}
