/*
 * Keeps a set of filter characters as a duplicate-free string. It uses the set either to keep only
 * those characters from a text or to drop them, preserving the order of what remains. A null
 * filter becomes empty, and an empty filter leaves text unchanged.
 */
namespace SO_Text
{
	public class TextFilter
	{
		protected string myFilterCharacters;

		public TextFilter(string filter) { myFilterCharacters = (null == filter) ? "" : filter; }

		public TextFilter(char[] filterCharacters)
		{
			myFilterCharacters = (null == filterCharacters) ? "" : new string(filterCharacters);
		}

		public void AddToFilter(char[] filterCharactersToAdd)
		{
			if (null == filterCharactersToAdd)
				return;
			foreach (char c in filterCharactersToAdd)
				AddToFilter(c);
		}

		public void AddToFilter(char filterCharacterToAdd)
		{
			// Adding a character already present does nothing, so each character appears at most
			// once and RemoveFromFilter needs only one removal.
			if (0 > myFilterCharacters.IndexOf(filterCharacterToAdd))
				myFilterCharacters += filterCharacterToAdd.ToString();
		}

		public void RemoveFromFilter(char[] filterCharactersToRemove)
		{
			if (null == filterCharactersToRemove)
				return;
			foreach (char c in filterCharactersToRemove)
				RemoveFromFilter(c);
		}

		public void RemoveFromFilter(char filterCharacterToRemove)
		{
			int index = myFilterCharacters.IndexOf(filterCharacterToRemove);
			if (0 <= index)
				myFilterCharacters = myFilterCharacters.Remove(index, 1);
		}

		public char[] FilterCharacters { get { return (myFilterCharacters.ToCharArray()); } }

		/// <summary>
		/// Scans with IndexOfAny from just past each hit and appends the hit, so "a1b2" with a
		/// digit filter gives "12".
		/// </summary>
		public string ExtractFilterCharactersFrom(string org)
		{
			if ((null == org) || (1 > myFilterCharacters.Length))
				return org;
			string filteredText = "";
			int filterCharLoc = 0;
			char[] currentFilterCharacters = myFilterCharacters.ToCharArray();
			while (0 <= filterCharLoc)
			{
				filterCharLoc = org.IndexOfAny(currentFilterCharacters, filterCharLoc);
				if (0 <= filterCharLoc)
				{
					filteredText += org.Substring(filterCharLoc, 1);
					filterCharLoc++;
				}
			}
			return (filteredText);
		}

		public string RemoveFilterCharactersFrom(string org)
		{
			if ((null == org) || (1 > myFilterCharacters.Length))
				return org;
			string filteredText = "";
			int lastTokenLoc = -1;
			int filterCharLoc = 0;
			char[] currentFilterCharacters = myFilterCharacters.ToCharArray();
			while (0 <= filterCharLoc)
			{
				// Copies each stretch between hits and skips the hit itself; with a digit filter,
				// "a1b2c" yields "a", then "b", then "c".
				filterCharLoc = org.IndexOfAny(currentFilterCharacters, lastTokenLoc + 1);
				if (0 <= filterCharLoc)
					filteredText += org.Substring(lastTokenLoc + 1, filterCharLoc - 1 - lastTokenLoc);
				else
					filteredText += org.Substring(lastTokenLoc + 1);
				lastTokenLoc = filterCharLoc;
			}
			return (filteredText);
		}
	}
}
