/*
 * Static string helpers for file-name cleanup, line compression, prefix and membership tests,
 * ASCII checks and numbered names; each method stands alone.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SO_Text
{
	public class TextUtilities
	{
		public static string sanitizeText(string input)
		{
			// The platform's invalid file-name characters are regex-escaped and placed in one
			// character class, so every occurrence is deleted.
			string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
			Regex rgx = new Regex(string.Format("[{0}]", invalidChars));
			return rgx.Replace(input, "");
		}
		
		public static string onlyKeepAsciiLettersNumbersUnderscoresAndDashes(string input)
		{
			return Regex.Replace(input, @"[^a-zA-Z0-9_\-]", "");
		}
		
		/// <summary>
		/// Joins lines so that about maxLines rows remain. With 10 lines and maxLines 3, jump is 4,
		/// giving rows of 4, 4 and 2 lines.
		/// </summary>
		public static string CompressTextToLineCount (string text, int maxLines)
		{
			if (String.IsNullOrEmpty(text) || String.IsNullOrWhiteSpace(text))
			{
				return "";
			}
			
			if (!text.Contains("\n"))
			{
				return text; // zero or one line
			}
			
			// Splitting on '\n' leaves any '\r' at the line ends, and a trailing newline adds one
			// more, empty, line.
			List<string> lines = new List<string>(text.Split('\n'));
			
			int numLines = lines.Count;

			int jump = (int) Math.Ceiling((double)numLines / maxLines);
			
			if (numLines <= maxLines)
			{
				return text; // less than the maximum allowed number of lines
			}
			
			string compressedString = "";
			int currentIteration = 0;
			while (currentIteration < numLines) 
			{
				compressedString += lines[currentIteration];
				currentIteration += 1;
				// A newline follows every jump-th line and a space follows the rest, so the result
				// always ends with a separator.
				if ((currentIteration) % jump == 0)
				{
					compressedString += "\n";
				}
				else
				{
					compressedString += " ";
				}
			}
			
			return compressedString;
		}
		
		/// <summary>
		/// Uses ordinal equality; null entries are skipped, and a null array or search string gives
		/// false.
		/// </summary>
		public static bool Contains(string[] expressionsToSearchAmongst, string expressionToSearchFor)
		{
			if ((null == expressionsToSearchAmongst) || (null == expressionToSearchFor))
				return (false);
			foreach (string expression in expressionsToSearchAmongst)
				if ((null != expression) && (expression == expressionToSearchFor))
					return (true);
			return (false);
		}

		/// <summary>
		/// A case-sensitive prefix test; an empty stem never matches.
		/// </summary>
		public static bool HasStem(string expression, string stemToMatch)
		{
			if ((null == expression) || (null == stemToMatch))
				return (false);
			if (1 > stemToMatch.Length)
				return (false);
			if (expression.Length < stemToMatch.Length)
				return (false);
			return (expression.Substring(0, stemToMatch.Length).Equals(stemToMatch));
		}

		/// <summary>
		/// Returns false as soon as a character above 127 is found, and true otherwise, including
		/// for an empty string.
		/// </summary>
		public static bool HasNonAsciiCharacter(string stringToCheck)
		{
			foreach (char c in stringToCheck.ToCharArray())
				if (127 < ((int) c))
					return (false);
			return (true);
		}

		public static bool IsAsciiCharacter(char charToCheck) { return ((int) charToCheck <= 127); }

		public static bool IsPrintableAsciiCharacter(char charToCheck)
		{return ((' ' <= charToCheck) && (127 >= ((int) charToCheck)));}

		/// <summary>
		/// The suffix goes before the last dot, so "data.csv" with n of 2 gives "data_0.csv" and
		/// "data_1.csv"; without a dot, it is appended.
		/// </summary>
		public static string[] CreateNamesWithSuffix(string nameStem, int n)
		{
			string[] names = new string[n];
			int insertionIndex = nameStem.LastIndexOf(".");
			if (0 > insertionIndex)
				insertionIndex = nameStem.Length;
			for (int i = 0; i < names.Length; i++)
				names[i] = nameStem.Insert(insertionIndex, "_" + i.ToString());
			return (names);
		}

		public static string FirstLetterToUpper(string str)
		{
			// Strings of length 0 or 1 are upper-cased whole, and null stays null.
			if (str?.Length > 1)
				return char.ToUpper(str[0]) + str.Substring(1);

			return str?.ToUpper();
		}
	}
}
