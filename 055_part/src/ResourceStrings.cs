/// <summary>
/// Accessor of the code's hidden strings. Plain stand-in: each text is a placeholder made from its
/// number; nothing is decoded.
/// </summary>
public static class ResourceStrings
{
	public static string gle(int id)
	{
		return "[" + id.ToString() + "]";
	}

	public static string GetString(int id)
	{
		return gle(id);
	}
}
