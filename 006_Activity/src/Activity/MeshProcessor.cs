using AlneVik;
using BelvoVex;
using SO.Logging;
using TorneLin;

namespace Activity
{
    /// <summary>
    /// Work on a measurement's mesh file.
    /// </summary>
    internal static class MeshProcessor
    {
        private static readonly Logger s_logger = Logger.GetLogger("Workflow");

        /// <summary>Turns the mesh inside out (its normals point the other way) and saves it in place.</summary>
        public static void InvertMesh(string meshFileName)
        {
            MeshFile file = MeshFileFactory.createFromFile(new FilePath(meshFileName));
            // getMesh hands out a copy: the inverted copy is saved, in the file's own format, with
            // its faces' normals (an STL is read without normals)
            MeshCli mesh = file.getMesh();
            mesh.invertNormals();
            mesh.UpdateTriangleNormals();
            (file is PlyMeshFile ? new PlyMeshFile(mesh) : (MeshFile)new StlMeshFile(mesh)).save(new FilePath(meshFileName));
        }

        /// <summary>An impression's mesh is the negative of the jaw: inverting it gives the jaw.</summary>
        public static void InvertImpressionMesh(string meshFileName, MeasurementDescription.MeasurementType type)
        {
            s_logger.Debug("Inverting impression mesh {0} ({1})", meshFileName, type);
            InvertMesh(meshFileName);
        }
    }
}
