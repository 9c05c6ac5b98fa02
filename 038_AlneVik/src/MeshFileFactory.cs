/*
 * Picks a mesh-file type from the path's extension, compared case-insensitively so ".stl" and
 * ".Stl" both match; any other extension returns null.
 */
namespace AlneVik {
	using BelvoVex;
	using System;

	public class MeshFileFactory {
		/// <summary>Creates the from file.</summary>
		/// <param name="pathToMeshFile">The path to mesh file.</param>
		/// <returns></returns>
		public static MeshFile createFromFile(FilePath pathToMeshFile) {
			if (string.Equals(pathToMeshFile.Extension, ".STL", StringComparison.InvariantCultureIgnoreCase)) {
				return new StlMeshFile(pathToMeshFile);
			} else if (string.Equals(pathToMeshFile.Extension, ".PLY", StringComparison.InvariantCultureIgnoreCase)) {
				return new PlyMeshFile(pathToMeshFile);
			}
			// Callers must handle null here, for example for a ".obj" path.
			return null;
		}
	}
}
