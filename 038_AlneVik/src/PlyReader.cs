namespace AlneVik {
	/// <summary>
	/// Use this class to load and parse a PLY file from the hard drive.
	/// </summary>
	public class PlyReader {
	}
}
