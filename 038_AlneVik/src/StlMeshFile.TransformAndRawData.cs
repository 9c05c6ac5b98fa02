/*
 * Works directly on the binary STL bytes in myByteBuffer: a triangle count at
 * ourAddressOfNumberOfTriangles, then per triangle a facet normal and three vertices as float
 * triples. transform rewrites those bytes in place and drops the cached mesh info. getRawData
 * builds an indexed mesh from the same bytes.
 */
using System;
using System.Collections.Generic;
using RaltaTor;

namespace AlneVik
{
    public partial class StlMeshFile
    {
        /// <summary>
        /// Transforms every vertex of the buffer and turns every facet normal with the rotation part.
        /// The trafo is in micrometres (a PCM's, or the registration's handed on), the mesh in millimetres.
        /// </summary>
        public override void transform(SimpleTrafo trans)
        {
            // The trafo is wrapped between scalings, so millimetres are multiplied by 1000,
            // transformed, then divided back. For example, a 500 µm translation moves x = 1 mm to
            // 1.5 mm. The uniform scaling leaves the rotation unchanged.
            trans = SimpleTrafo.FromScaling(0.001, 0.001, 0.001) * trans * SimpleTrafo.FromScaling(1000, 1000, 1000);
            int triangleCount = BitConverter.ToInt32(this.myByteBuffer, ourAddressOfNumberOfTriangles);
            float[] xyz = new float[3];
            for (int t = 0; t < triangleCount; t++)
            {
                int offset = ourAddressOfFirstTriangle + t * ourNumBytesPerTriangle;
                // Facet normals get only the rotation part and are written back into the
                // triangle's first 12 bytes.
                Vector3D normal = trans.getRotatedVector(new Vector3D(BitConverter.ToSingle(myByteBuffer, offset), BitConverter.ToSingle(myByteBuffer, offset + 4), BitConverter.ToSingle(myByteBuffer, offset + 8)));
                loadVertexIntoBuffer(new VertexCli(normal.X, normal.Y, normal.Z), myByteBuffer, offset);
                for (int v = 0; v < 3; v++)
                {
                    // Vertices follow the normal at offsets 12, 24 and 36 within the triangle.
                    int vertexOffset = offset + 12 + 12 * v;
                    for (int k = 0; k < 3; k++)
                        xyz[k] = BitConverter.ToSingle(myByteBuffer, vertexOffset + 4 * k);
                    trans.transformInPlace(xyz);
                    loadVertexIntoBuffer(new VertexCli(xyz[0], xyz[1], xyz[2]), myByteBuffer, vertexOffset);
                }
            }
            // Clearing myMeshInfo makes the bounds and means be calculated again for the moved
            // vertices.
            this.myMeshInfo = null;
        }

        public override SO_PointCloud getTriangleCentersAsPointCloud()
        {
            return this.getMesh().getTriangleCentersAsPointCloud();
        }

        /// <summary>
        /// Vertices that the facets share (same coordinates) are stored once; no colors.
        /// </summary>
        public override (float[] vertices, int[] indices, uint[] colors) getRawData()
        {
            int triangleCount = BitConverter.ToInt32(this.myByteBuffer, ourAddressOfNumberOfTriangles);
            // Vertices are merged only when all three coordinates are exactly equal, and they are
            // numbered by first appearance. For example, two triangles sharing an edge give 4
            // vertices and 6 indices.
            var indexOf = new Dictionary<(float, float, float), int>();
            var vertices = new List<float>();
            int[] indices = new int[3 * triangleCount];
            for (int t = 0; t < triangleCount; t++)
            {
                for (int v = 0; v < 3; v++)
                {
                    int vertexOffset = ourAddressOfFirstTriangle + t * ourNumBytesPerTriangle + 12 + 12 * v;
                    var key = (BitConverter.ToSingle(myByteBuffer, vertexOffset), BitConverter.ToSingle(myByteBuffer, vertexOffset + 4), BitConverter.ToSingle(myByteBuffer, vertexOffset + 8));
                    if (!indexOf.TryGetValue(key, out int index))
                    {
                        index = vertices.Count / 3;
                        indexOf[key] = index;
                        vertices.Add(key.Item1); vertices.Add(key.Item2); vertices.Add(key.Item3);
                    }
                    indices[3 * t + v] = index;
                }
            }
            return (vertices.ToArray(), indices, null);
        }
    }
}
