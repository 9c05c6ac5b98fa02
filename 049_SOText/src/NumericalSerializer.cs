/*
 * Holds the process-wide culture used by default for parsing, writing and digit filtering; it
 * starts as en-US and refuses null.
 */
using System;
using System.Globalization;

namespace SO_Text
{
	public class NumericalSerializer
	{
		public static CultureInfo Culture
		{
			set
			{
				if (null == value)
					throw new ArgumentNullException("The numerical culture must be valid");
				ourCulture = value;
			}
			get { return (ourCulture); }
		}

		private static CultureInfo ourCulture = new CultureInfo("en-US");
	}
}
