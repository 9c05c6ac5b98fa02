namespace AlneVik {
	/// <summary>
	/// <para>This class interfaces the pagoda-processing dll file in such a way, that the functions contained can be
	/// accessed directly from C#.</para>
	/// </summary>
	public class PagodaInterfacer {
		/// <summary>
		/// Fills the holes of the current mesh up to the given area and border size; a failure is
		/// thrown as the matching PagodaProcessingException.
		/// </summary>
		public static void FillHoles(float maxAreaSize, int maxHoleBorderPoints) {
			PagodaProcessingException exception = PagodaProcessingException.FromReturnCode((PAGRetVal)Module1.PAGDLL_FillHoles(maxAreaSize, maxHoleBorderPoints));
			if (exception != null) throw exception;
		}
	}
}
