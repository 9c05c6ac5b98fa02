/*
 * Extends the digit filter to the other characters of a written floating-point number. It adds the
 * format's signs, decimal separator and group separator, plus a lowercase 'e' when exponents are
 * requested.
 */
using System.Globalization;

namespace SO_Text
{
	public class FloatFilter : DigitFilter
	{
		public FloatFilter(NumberFormatInfo format, bool accountForExponentialValues) : base(format)
		{addSpecialCharactersToFilter(accountForExponentialValues);}

		public FloatFilter(bool accountForExponentialValues) : base()
		{addSpecialCharactersToFilter(accountForExponentialValues);}

		public string ExtractFloatCharacters(string org) { return (ExtractFilterCharactersFrom(org)); }
		public string RemoveFloatCharacters(string org) { return (RemoveFilterCharactersFrom(org)); }

		/// <summary>
		/// Multi-character sign or separator strings are added character by character, and the base
		/// filter ignores duplicates.
		/// </summary>
		private void addSpecialCharactersToFilter(bool accountForExponentialValues)
		{
			AddToFilter(myNumberFormat.NegativeSign.ToCharArray());
			AddToFilter(myNumberFormat.PositiveSign.ToCharArray());
			AddToFilter(myNumberFormat.NumberDecimalSeparator.ToCharArray());
			AddToFilter(myNumberFormat.NumberGroupSeparator.ToCharArray());
			if (accountForExponentialValues)
				AddToFilter('e');
		}
	}
}
