/*
 * Identifies Unicode encodings in two ways: by comparing an encoding's runtime type against a
 * fixed set, or by matching the leading bytes of data against each set member's byte-order mark.
 * The set is built lazily once, and every read returns a fresh array.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace SO_Text
{
	public class EncodingHelper
	{
		private static List<Encoding> ourUnicodeEncodings;
		protected static Encoding[] UnicodeEncodings
		{
			get
			{
				if (ourUnicodeEncodings == null)
				{
					ourUnicodeEncodings = new List<Encoding>();
					ourUnicodeEncodings.Add(Encoding.UTF7);
					ourUnicodeEncodings.Add(Encoding.UTF8);
					ourUnicodeEncodings.Add(Encoding.Unicode);
					ourUnicodeEncodings.Add(Encoding.BigEndianUnicode);
					ourUnicodeEncodings.Add(Encoding.UTF32);
				}
				return (ourUnicodeEncodings.ToArray());
			}
		}

		public static bool IsUnicodeEncoding(Encoding encodingToCheck)
		{
			if (encodingToCheck == null)
				return (false);
			foreach (Encoding encoding in UnicodeEncodings)
				if (encoding.GetType().Equals(encodingToCheck.GetType()))
					return (true);
			return (false);
		}

		public static Encoding CheckForRecognizedPreamble(byte[] bytesToCheck)
		{
			if (bytesToCheck == null)
				return (null);
			byte[] encodingPreamble = null;
			int i;
			bool foundMatch;
			foreach (Encoding encoding in UnicodeEncodings)
				if (encoding != null)
				{
					encodingPreamble = encoding.GetPreamble();
					// Preambles shorter than two bytes are skipped, so an encoding with an empty
					// preamble never matches; the first match in list order wins.
					if ((bytesToCheck.Length >= encodingPreamble.Length) &&
						(encodingPreamble.Length >= 2))
					{
						foundMatch = true;
						for (i = 0; i < encodingPreamble.Length; i++)
							if (encodingPreamble[i] != bytesToCheck[i])
							{
								foundMatch = false;
								break;
							}
						if (foundMatch)
							return (encoding);
					}
				}
			return (null);
		}
	}
}
