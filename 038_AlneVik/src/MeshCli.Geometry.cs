/*
 * Geometry operations on a MeshCli whose vertices lie in a flat float list, x, y and z per vertex,
 * and whose triangles are index triples in m_indices. Transform moves vertices and turns normals,
 * and the two point-cloud builders produce SO_PointCloud objects of vertices or triangle centres
 * with normals. Subdivision grows the lists by appending a midpoint vertex and a second triangle,
 * keeping colors, normals and triangle normals aligned where they exist.
 */
using System;
using System.Collections.Generic;
using RaltaTor;

namespace AlneVik
{
    public partial class MeshCli
    {
        // Function to transform all vertices and vertex normals; face normals are computed again
        public void Transform(SimpleTrafo transformation)
        {
            transformation.transformInPlace(m_vertices);
            // Normals get only the rotation part, since a translation would change a direction.
            // Null entries are left as they are.
            if (m_vertexNormals != null)
            {
                for (int i = 0; i < m_vertexNormals.Count; i++)
                {
                    VertexCli n = m_vertexNormals[i];
                    if (n == null)
                        continue;
                    Vector3D rotated = transformation.getRotatedVector(new Vector3D(n.GetX(), n.GetY(), n.GetZ()));
                    m_vertexNormals[i] = new VertexCli((float)rotated.X, (float)rotated.Y, (float)rotated.Z);
                }
            }
            // Triangle normals are recomputed only when the list already has one per triangle. A
            // list of any other length is left untouched.
            if (m_triangleNormals.Count == NumTriangles())
                UpdateTriangleNormals();
        }

        // Function to get the mean of all vertices
        public VertexCli GeometricCenter()
        {
            // Sums are kept in double so rounding over many additions stays small. For example,
            // vertices (0,0,0) and (2,4,6) give (1,2,3). An empty mesh yields a parameterless
            // VertexCli.
            double x = 0, y = 0, z = 0;
            ulong count = NumVertices();
            for (int i = 0; i < (int)count; i++)
            {
                x += m_vertices[3 * i];
                y += m_vertices[3 * i + 1];
                z += m_vertices[3 * i + 2];
            }
            if (count == 0)
                return new VertexCli();
            return new VertexCli((float)(x / count), (float)(y / count), (float)(z / count));
        }

        /// <summary>
        /// The vertices with their normals; a mesh read without vertex normals (an STL) gives each
        /// vertex the mean direction of its triangles' normals.
        /// </summary>
        public SO_PointCloud getVerticesAsPointCloud()
        {
            var vertexNormals = m_vertexNormals;
            // Normals are built anew when none exist or their count does not match the vertices.
            // Each triangle normal is added to its three corners and the sums are normalized
            // below. A vertex used by no triangle keeps null and ends as a normalized
            // parameterless VertexCli.
            if (vertexNormals == null || vertexNormals.Count * 3 != m_vertices.Count)
            {
                vertexNormals = new List<VertexCli>(new VertexCli[m_vertices.Count / 3]);
                for (int t = 0; t < NumTriangles(); t++)
                {
                    VertexCli n = calculateTriangleNormal(m_indices[3 * t], m_indices[3 * t + 1], m_indices[3 * t + 2]);
                    for (int c = 0; c < 3; c++)
                        vertexNormals[m_indices[3 * t + c]] = (vertexNormals[m_indices[3 * t + c]] ?? new VertexCli()) + n;
                }
            }
            float[] normals = new float[m_vertices.Count];
            for (int i = 0; i < vertexNormals.Count; i++)
            {
                VertexCli n = VertexCli.Normalize(vertexNormals[i] ?? new VertexCli());
                normals[3 * i] = n.GetX(); normals[3 * i + 1] = n.GetY(); normals[3 * i + 2] = n.GetZ();
            }
            return new SO_PointCloud(m_vertices.ToArray(), normals);
        }

        public SO_PointCloud getTriangleCentersAsPointCloud()
        {
            int numTriangles = NumTriangles();
            float[] centers = new float[3 * numTriangles];
            float[] normals = new float[3 * numTriangles];
            for (int t = 0; t < numTriangles; t++)
            {
                for (int c = 0; c < 3; c++)
                    centers[3 * t + c] = (m_vertices[3 * m_indices[3 * t] + c] + m_vertices[3 * m_indices[3 * t + 1] + c] + m_vertices[3 * m_indices[3 * t + 2] + c]) / 3f;
                VertexCli n = calculateTriangleNormal(m_indices[3 * t], m_indices[3 * t + 1], m_indices[3 * t + 2]);
                normals[3 * t] = n.GetX(); normals[3 * t + 1] = n.GetY(); normals[3 * t + 2] = n.GetZ();
            }
            return new SO_PointCloud(centers, normals);
        }

        // Splits the longest edge of the triangle at its middle when it is longer than maxEdgeLength;
        // the triangle keeps one half, the other half is added at the end.
        private bool subdivideTriangleIfTooLarge(int triangleIndex, float maxEdgeLength)
        {
            int[] v = { m_indices[3 * triangleIndex], m_indices[3 * triangleIndex + 1], m_indices[3 * triangleIndex + 2] };
            int longest = -1;
            // Starting at maxEdgeLength means only a strictly longer edge counts, and on equal
            // lengths the first such edge wins. Example: edge lengths 3, 5 and 4 with
            // maxEdgeLength 4 pick edge 1, from v[1] to v[2].
            double longestLength = maxEdgeLength;
            for (int e = 0; e < 3; e++)
            {
                double length = distance(v[e], v[(e + 1) % 3]);
                if (length > longestLength)
                {
                    longestLength = length;
                    longest = e;
                }
            }
            if (longest < 0)
                return false;
            // a and b bound the split edge and c is the opposite corner. The halves (a, middle, c)
            // and (middle, b, c) keep the original winding order.
            int a = v[longest], b = v[(longest + 1) % 3], c = v[(longest + 2) % 3];
            // The midpoint gets the next free vertex index, read before its coordinates are
            // appended.
            int middle = (int)NumVertices();
            for (int k = 0; k < 3; k++)
                m_vertices.Add((m_vertices[3 * a + k] + m_vertices[3 * b + k]) / 2f);
            if (m_vertexColors != null)
                m_vertexColors.Add(m_vertexColors.Count > a ? m_vertexColors[a] : 0);
            // A midpoint normal is appended only when both end normals exist. Otherwise the normal
            // list gets no entry for the new vertex.
            if (m_vertexNormals != null && m_vertexNormals.Count > Math.Max(a, b) && m_vertexNormals[a] != null && m_vertexNormals[b] != null)
                m_vertexNormals.Add(VertexCli.Normalize(m_vertexNormals[a] + m_vertexNormals[b]));
            m_indices[3 * triangleIndex] = a;
            m_indices[3 * triangleIndex + 1] = middle;
            m_indices[3 * triangleIndex + 2] = c;
            m_indices.Add(middle);
            m_indices.Add(b);
            m_indices.Add(c);
            // Both halves get null triangle normals. A call splits once, so a half that is still
            // too large needs further calls.
            m_triangleNormals[triangleIndex] = null;
            m_triangleNormals.Add(null);
            return true;
        }

        private double distance(int a, int b)
        {
            double dx = m_vertices[3 * a] - m_vertices[3 * b];
            double dy = m_vertices[3 * a + 1] - m_vertices[3 * b + 1];
            double dz = m_vertices[3 * a + 2] - m_vertices[3 * b + 2];
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
