/*
 * Picks the mesh output format for a segment from the file extension of the target path.
 */
using BelvoVex;
using System;

namespace AlneVik
{
    public partial class ScanProcessor
    {
        private static string ourGenericLogFilenameStem = "ScanProcessingLog";
        private static string ourGenericMeshStem = "Mesh";

        public static int writeResultMesh(int segmentIdx, FilePath pathToModel)
        {
            // The check ignores case, so .ply and .PLY both go to PLY; any other extension, or
            // none, falls through to STL.
            if (String.Equals(pathToModel.Extension, ".PLY", StringComparison.InvariantCultureIgnoreCase)) {
                return writeResultMeshAsPLY(segmentIdx, pathToModel);
            }
            return writeResultMeshAsSTL(segmentIdx, pathToModel);
        }
    }
}
