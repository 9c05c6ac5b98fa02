using System;
using System.Globalization;
using System.IO;
using System.Text;
using BelvoVex;

namespace AlneVik
{
    public partial class PlyMeshFile
    {
        /// <summary>
        /// Reads the mesh of a PLY file, or of a binary STL file (the internal mesh format, which the
        /// correction scan and the registration of meshes read through this class).
        /// </summary>
        public PlyMeshFile(FilePath pathToMesh) : base(pathToMesh)
        {
            this.m_mesh = IsStl(pathToMesh) ? new StlMeshFile(pathToMesh).getMesh() : PlyReader.read(pathToMesh);
            this.HasColor = this.m_mesh.HasColor();
            this.IsMonochrome = this.m_mesh.IsMonochrome();
        }

        /// <summary>
        /// Writes an ASCII PLY file: vertices with their colors when the mesh has colors, then the
        /// triangles; a path ending in .stl gets a binary STL file (without colors).
        /// </summary>
        public override void save(FilePath path)
        {
            if (IsStl(path))
            {
                // an STL holds the faces' normals
                this.m_mesh.UpdateTriangleNormals();
                new StlMeshFile(this.m_mesh).save(path);
                this.myPathToMeshFile = path;
                return;
            }
            var (vertices, indices, colors) = this.getRawData();
            bool withColor = this.HasColor && colors != null;
            var text = new StringBuilder();
            text.Append("ply\nformat ascii 1.0\n");
            text.AppendFormat(CultureInfo.InvariantCulture, "element vertex {0}\nproperty float x\nproperty float y\nproperty float z\n", vertices.Length / 3);
            if (withColor)
                text.Append("property uchar red\nproperty uchar green\nproperty uchar blue\n");
            text.AppendFormat(CultureInfo.InvariantCulture, "element face {0}\nproperty list uchar int vertex_indices\nend_header\n", indices.Length / 3);
            for (int i = 0; i < vertices.Length / 3; i++)
            {
                text.AppendFormat(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R}", vertices[3 * i], vertices[3 * i + 1], vertices[3 * i + 2]);
                if (withColor)
                    text.AppendFormat(CultureInfo.InvariantCulture, " {0} {1} {2}", (colors[i] >> 16) & 0xFF, (colors[i] >> 8) & 0xFF, colors[i] & 0xFF);
                text.Append('\n');
            }
            for (int t = 0; t < indices.Length / 3; t++)
                text.AppendFormat(CultureInfo.InvariantCulture, "3 {0} {1} {2}\n", indices[3 * t], indices[3 * t + 1], indices[3 * t + 2]);
            File.WriteAllText(path.Path, text.ToString(), Encoding.ASCII);
            this.myPathToMeshFile = path;
        }

        private static bool IsStl(FilePath path)
        {
            return string.Equals(path.Extension, ".STL", StringComparison.InvariantCultureIgnoreCase);
        }

        public override SO_PointCloud getTriangleCentersAsPointCloud()
        {
            return this.m_mesh.getTriangleCentersAsPointCloud();
        }
    }
}
