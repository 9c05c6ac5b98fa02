namespace SO_Text
{
	/// <summary>
	/// Filter whose character set is the characters that may not stand in a path name.
	/// </summary>
	public class InvalidPathCharacterFilter : TextFilter
	{
		public InvalidPathCharacterFilter() : base(System.IO.Path.GetInvalidPathChars())
		{
		}

		public string RemoveInvalidPathCharacters(string pathToFilter)
		{
			return RemoveFilterCharactersFrom(pathToFilter);
		}
	}
}
