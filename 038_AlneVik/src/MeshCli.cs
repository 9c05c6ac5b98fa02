using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace AlneVik
{
    // Mesh class
    public partial class MeshCli : IDisposable
    {
        // Constructor that fills the mesh Data
        public MeshCli(List<float> vertices, List<VertexCli> normals, List<int> indices, List<uint> colors, [MarshalAs(UnmanagedType.U1)] bool hasColor, [MarshalAs(UnmanagedType.U1)] bool isMonochrome)
        {
            // The lists passed in are stored as given, not copied, so callers that change them
            // later change this mesh too.
            m_vertexNormals = normals;
            m_vertices = vertices;
            m_vertexColors = colors;
            m_indices = indices;
            m_hasColor = hasColor;
            m_isMonochrome = isMonochrome;

            // Face normals start unset, one slot per triangle, and are filled only by
            // UpdateTriangleNormals; GetTriangleNormal returns null until then.
            m_triangleNormals = new List<VertexCli>();
            for (int i = 0; i < m_indices.Count / 3; i++)
            {
                m_triangleNormals.Add(null);
            }
            GC.KeepAlive(this);
        }
        // Constructor that copies another
        public MeshCli(MeshCli other)
        {
            // Copies the lists so edits to this mesh do not affect the source, but the VertexCli
            // normals inside them are shared with the source.
            m_vertexNormals = new List<VertexCli>(other.m_vertexNormals);
            m_vertices = new List<float>(other.m_vertices);
            m_vertexColors = new List<uint>(other.m_vertexColors);
            m_indices = new List<int>(other.m_indices);
            m_hasColor = other.m_hasColor;
            m_isMonochrome = other.m_isMonochrome;

            // Face normals of the source are not copied; they must be recomputed with
            // UpdateTriangleNormals.
            m_triangleNormals = new List<VertexCli>();
            for (int i = 0; i < m_indices.Count / 3; i++)
            {
                m_triangleNormals.Add(null);
            }
            GC.KeepAlive(this);
        }
        // Helper constructor that sets oll member vars to empty
        public MeshCli()
        {
            m_vertices = new List<float>();
            m_vertexNormals = new List<VertexCli>();
            m_vertexColors = new List<uint>();
            m_indices = new List<int>();
            m_triangleNormals = new List<VertexCli>();
        }

        #region IDisposable-Support
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion

        // Function to add a single vertex to the mesh
        public long AddVertex(VertexCli value)
        {
            // The new vertex index equals the count before adding, e.g. 4 vertices give index 4.
            ulong ret = NumVertices();
            m_vertices.Add(value.GetX());
            m_vertices.Add(value.GetY());
            m_vertices.Add(value.GetZ());
            // A colour entry is added per vertex to keep colours in step with positions, and a
            // zero normal (as GetVertexNormal gives for a vertex without one) where the mesh holds
            // vertex normals, so they do not fall behind the vertices.
            m_vertexColors.Add(0);
            if (m_vertexNormals?.Count > 0)
                m_vertexNormals.Add(new VertexCli());
            GC.KeepAlive(this);
            return (long)ret;
        }
        // Funciton to retrieve the number of vertices in the mesh
        public ulong NumVertices()
        {
            // Positions are stored flat as x, y, z triples, so 12 floats give 4 vertices; a
            // trailing partial triple is ignored.
            long ret = m_vertices.Count / 3;
            GC.KeepAlive(this);
            return (ulong)ret;
        }
        // Function to retrieve the number of triangles.
        public int NumTriangles()
        {
            int ret = m_indices.Count / 3;
            GC.KeepAlive(this);
            return ret;
        }
        // Function to retrieve the vertex positions of the mesh
        public List<float> GetVerticesXYZ()
        {
            // Returns the live list, so changes by the caller change the mesh.
            return m_vertices;
        }
        // Function to retrieve a single vertex by index
        public VertexCli GetVertex(uint index)
        {
            // An index past the end gives a default vertex instead of throwing.
            if (index >= NumVertices())
                return new VertexCli();
            index *= 3;                 //One vertex consits of three values
            VertexCli ret = new VertexCli(m_vertices[(int)index], m_vertices[(int)index + 1], m_vertices[(int)index + 2]);
            GC.KeepAlive(this);
            return ret;
        }
        // Function to retrieve the normal of a single vertex by index
        public VertexCli GetVertexNormal(uint index)
        {
            if (index >= m_vertexNormals.Count)
            {
                GC.KeepAlive(this);
                return new VertexCli();
            }
            VertexCli ret = m_vertexNormals[(int)index];
            GC.KeepAlive(this);
            return ret;
        }
        // Function to retrieve a vertex color by index
        public uint GetVertexColor(uint index)
        {
            // No range check here, unlike the other getters, so an index past the end throws.
            uint ret = m_vertexColors[(int)index];
            GC.KeepAlive(this);
            return ret;
        }
        // Function to retrieve the index array of the triangles
        public List<int> GetIndices()
        {
            return m_indices;
        }
        // Function to retrieve a single triangle by index
        public (int v0, int v1, int v2) GetTriangle(uint index)
        {
            // An index past the end gives (0, 0, 0), which cannot be told apart from a triangle
            // that really uses vertex 0 three times.
            if (index >= NumTriangles())
            {
                (int v0, int v1, int v2) ret = (0, 0, 0);
                GC.KeepAlive(this);
                return ret;
            }
            int i = (int)index * 3;
            (int v0, int v1, int v2) ret1 = (m_indices[i], m_indices[i + 1], m_indices[i + 2]);
            GC.KeepAlive(this);
            return ret1;
        }
        // Funciton to retrieve the normal of a single triangle by index
        public VertexCli GetTriangleNormal(uint index)
        {
            VertexCli ret = m_triangleNormals[(int)index];
            GC.KeepAlive(this);
            return ret;
        }
        // Function to retrieve the axis aligned bounding box of the mesh
        public RaltaTor.AxisAlignedBoundingBox AxisAlignedBoundingBox()
        {
            RaltaTor.Point3D min, max;
            min = new RaltaTor.Point3D(Single.PositiveInfinity, Single.PositiveInfinity, Single.PositiveInfinity);
            max = new RaltaTor.Point3D(Single.NegativeInfinity, Single.NegativeInfinity, Single.NegativeInfinity); ;
            // On an empty mesh the loop does not run and the box stays at +infinity min and
            // -infinity max.
            for (int i = 1; (ulong)i <= NumVertices(); i++)
            {
                min.X = Math.Min(min.X, m_vertices[(i - 1) * 3]);
                min.Y = Math.Min(min.Y, m_vertices[(i - 1) * 3 + 1]);
                min.Z = Math.Min(min.Z, m_vertices[(i - 1) * 3 + 2]);
                max.X = Math.Max(max.X, m_vertices[(i - 1) * 3]);
                max.Y = Math.Max(max.Y, m_vertices[(i - 1) * 3 + 1]);
                max.Z = Math.Max(max.Z, m_vertices[(i - 1) * 3 + 2]);
            }
            GC.KeepAlive(this);
            return new RaltaTor.AxisAlignedBoundingBox(min, max);
        }
        // Funciton to retrieve the mean length of the edges of all triangles
        public float CalcMeanEdgeLength()
        {
            double sum = 0;
            // Each triangle adds its three edge lengths, and the total is divided by three times
            // the triangle count, so shared edges are counted once per triangle that uses them.
            for (int i = 1; i <= NumTriangles(); i++)
            {
                int p0, p1, p2;
                p0 = m_indices[(i - 1) * 3];
                p1 = m_indices[(i - 1) * 3 + 1];
                p2 = m_indices[(i - 1) * 3 + 2];
                VertexCli v0, v1, v2;
                v0 = GetVertex((uint)p0);
                v1 = GetVertex((uint)p1);
                v2 = GetVertex((uint)p2);
                float a, b, c;
                c = (v0 - v1).GetLength();
                b = (v0 - v2).GetLength();
                a = (v1 - v2).GetLength();
                sum += a + b + c;
            }
            GC.KeepAlive(this);
            // With no triangles this divides zero by zero and returns NaN.
            return (float)(sum / ((float)NumTriangles() * 3));
        }
        // Funciton to append another mesh at the end of this
        public void Merge(MeshCli meshToMerge)
        {
            // The offset must be taken before appending, so the merged indices point past this
            // mesh's own vertices, e.g. 10 vertices here make index 0 of the other mesh become 10.
            int offset = (int)NumVertices();

            m_vertices.AddRange(meshToMerge.m_vertices);
            m_vertexColors.AddRange(meshToMerge.m_vertexColors);
            // A mesh read without vertex normals (STL) has none: then the merged mesh has none either.
            if (m_vertexNormals != null && meshToMerge.m_vertexNormals != null)
                m_vertexNormals.AddRange(meshToMerge.m_vertexNormals);
            else
                m_vertexNormals = null;
            // A copy is enumerated, so a mesh can be merged with itself.
            foreach (int item in meshToMerge.m_indices.ToArray())
            {
                m_indices.Add(item + offset);
            }
            // Face normal slots are appended in the same order as the triangles, keeping one slot
            // per triangle.
            m_triangleNormals.AddRange(meshToMerge.m_triangleNormals);
            GC.KeepAlive(this);
        }
        // Function to translate a mesh
        public void TranslateMesh(VertexCli value)
        {
            for (int i = 1; (ulong)i <= NumVertices(); i++)
            {
                var oldX = m_vertices[(i - 1) * 3];
                m_vertices[(i - 1) * 3] = (float)(value.GetX() + oldX);
                var oldY = m_vertices[(i - 1) * 3 + 1];
                m_vertices[(i - 1) * 3 + 1] = (float)(value.GetY() + oldY);
                var oldZ = m_vertices[(i - 1) * 3 + 2];
                m_vertices[(i - 1) * 3 + 2] = (float)(value.GetZ() + oldZ);
            }
            GC.KeepAlive(this);
        }
        // Function to scale a mesh
        public void ScaleMesh(float scalingFactor, VertexCli scalingReferencePoint)
        {
            // Without a reference point the mesh scales about its geometric center.
            if (scalingReferencePoint == null)
            {
                scalingReferencePoint = GeometricCenter();
            }
            // Moving the reference point to the origin first, then scaling, then moving back
            // scales about that point instead of about the origin.
            TranslateMesh(scalingReferencePoint * -1);
            ScaleMesh(scalingFactor);
            TranslateMesh(scalingReferencePoint);
        }
        // Funciton to scale a mesh
        public void ScaleMesh(float factor)
        {
            for (int i = 0; i < m_vertices.Count; i++)
            {
                // Scaling all coordinates about the origin, e.g. factor 2 moves (1, 2, 3) to (2,
                // 4, 6).
                m_vertices[i] = (float)(m_vertices[i] * factor);
            }
            GC.KeepAlive(this);
        }
        // Function to invert all normals of a mesh
        public void invertNormals()
        {
            // A mesh read without vertex normals (STL) has none to flip.
            var length = m_vertexNormals?.Count ?? 0;
            for (int i = 0; i < length; i++)
            {
                m_vertexNormals[i] *= -1;
            }
            var numTriangles = NumTriangles();
            for (int i = 1; i <= numTriangles; i++)
            {
                // Face normals not yet computed stay null and are skipped.
                if (m_triangleNormals[i - 1] != null)
                {
                    m_triangleNormals[i - 1] *= -1;
                }
                int tmp;
                // Swapping the second and third index reverses the winding, so it agrees with the
                // flipped normals.
                tmp = m_indices[(i - 1) * 3 + 1];
                m_indices[(i - 1) * 3 + 1] = m_indices[(i - 1) * 3 + 2];
                m_indices[(i - 1) * 3 + 2] = tmp;
            }
            GC.KeepAlive(this);
        }
        // Function to recursively subdivide all triangles which are larger than the specefied length
        public void Subdivide(float maxEdgeLength)
        {
            // NumTriangles is read on every pass because subdividing adds triangles.
            for (int i = 0; i < NumTriangles(); i++)
            {
                if (subdivideTriangleIfTooLarge(i, maxEdgeLength))
                {
                    // A split triangle's slot is checked again, so pieces keep being split until
                    // every edge is at most the limit.
                    i--;
                }
            }
        }
        // Function to update the normals of all triangles
        public void UpdateTriangleNormals()
        {
            for (int i = 1; i <= NumTriangles(); i++)
            {
                m_triangleNormals[i - 1] = calculateTriangleNormal(m_indices[(i - 1) * 3], m_indices[(i - 1) * 3 + 1], m_indices[(i - 1) * 3 + 2]);
            }
            GC.KeepAlive(this);
        }
        // Function to check if this mesh has color
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasColor()
        {
            return m_hasColor;
        }
        // Function to check if this mesh has monochromatic color
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsMonochrome()
        {
            return m_isMonochrome;
        }

        //Private helper function
        private VertexCli calculateTriangleNormal(int v0, int v1, int v2)
        {
            // Builds edges v1 - v0 and v2 - v0 and takes their cross product, so the normal
            // follows the counter-clockwise winding of v0, v1, v2.
            int index = 3 * v1;
            var tmpZ = m_vertices[index + 2];
            var tmpY = m_vertices[index + 1];
            var tmpX = m_vertices[index];
            int index2 = 3 * v0;
            VertexCli PointA = new VertexCli((float)(tmpX - m_vertices[index2]), (float)(tmpY - m_vertices[index2 + 1]), (float)(tmpZ - m_vertices[index2 + 2]));
            index = 3 * v2;
            tmpZ = m_vertices[index + 2];
            tmpY = m_vertices[index + 1];
            tmpX = m_vertices[index];
            VertexCli PointB = new VertexCli((float)(tmpX - m_vertices[index2]), (float)(tmpY - m_vertices[index2 + 1]), (float)(tmpZ - m_vertices[index2 + 2]));
            double A1F, A1G, A2F, A2G, A3F, A3G;
            A1F = PointA.GetY();
            A1G = PointA.GetZ();
            A2F = PointA.GetZ();
            A2G = PointA.GetX();
            A3F = PointA.GetX();
            A3G = PointA.GetY();
            // Normalising a zero cross product from a degenerate triangle depends on how
            // VertexCli.Normalize handles zero length.
            VertexCli ret = VertexCli.Normalize(new VertexCli((float)(A1F * PointB.GetZ() - A1G * PointB.GetY()),
                                                                 (float)(A2F * PointB.GetX() - A2G * PointB.GetZ()),
                                                                 (float)(A3F * PointB.GetY() - A3G * PointB.GetX())));
            GC.KeepAlive(this);
            return ret;
        }

        // Member variables
        private List<VertexCli> m_vertexNormals;
        private List<float> m_vertices;
        private List<uint> m_vertexColors;
        private List<int> m_indices;
        private List<VertexCli> m_triangleNormals;
        private bool m_hasColor;
        private bool m_isMonochrome;
    }
}
