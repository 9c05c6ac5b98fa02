namespace AlneVik {
	/// <summary>
	/// <para>This class interfaces the pagoda-processing dll file in such a way, that the functions contained can be
	/// accessed directly from C#.</para>
	/// </summary>
	public class PagodaInterfacer {
	}
}
