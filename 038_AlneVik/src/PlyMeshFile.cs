/*
 * Wraps a MeshCli held in m_mesh and forwards each geometric edit (scale, transform, translate,
 * normal inversion, merge) straight to it, so the mesh is changed in place. getRawData reads the
 * mesh back into flat arrays: three ints per triangle, three floats per vertex and one colour per
 * vertex. Each mesh call is followed by GC.KeepAlive(this), which keeps this wrapper reachable
 * until that call has returned.
 */
using System;
using System.Collections.Generic;
using Tools;
using BelvoVex;
using RaltaTor;


namespace AlneVik
{
    public partial class PlyMeshFile : MeshFile
    {
        private MeshCli m_mesh;

        /// <summary>
        /// HasColor and IsMonochrome are read from the mesh once, here. getRawData asks the mesh
        /// again for colour rather than using the cached property.
        /// </summary>
        public PlyMeshFile(MeshCli mesh) : base(null)
        {
            this.m_mesh = mesh;
            this.HasColor = this.m_mesh.HasColor();
            this.IsMonochrome = this.m_mesh.IsMonochrome();
            GC.KeepAlive(this);
        }

        public override void scale(float scalingFactor, VertexCli referencePoint)
        {
            this.m_mesh.ScaleMesh(scalingFactor, referencePoint);

            GC.KeepAlive(this);
        }

        /// <summary>The trafo is in micrometres (a PCM's, or the registration's handed on), the mesh in millimetres.</summary>
        public override void transform(SimpleTrafo transformation)
        {
            // The trafo is placed between uniform scalings by 1000 and 0.001, so only its
            // translation changes scale. A 500 µm shift moves vertices by 0.5 mm, while rotations
            // act the same in either unit.
            this.m_mesh.Transform(SimpleTrafo.FromScaling(0.001, 0.001, 0.001) * transformation * SimpleTrafo.FromScaling(1000, 1000, 1000));

            GC.KeepAlive(this);
        }

        public override void translate(float tx, float ty, float tz)
        {
            this.m_mesh.TranslateMesh(new VertexCli(tx, ty, tz));

            GC.KeepAlive(this);
        }

        public virtual void invertNormals()
        {
            this.m_mesh.invertNormals();

            GC.KeepAlive(this);
        }

        /// <returns>Item1 is of size [3 * numberOfVertices]. Item3 can be null, if the mesh has no colors.</returns>
        public override ValueTuple<float[], int[], uint[]> getRawData()
        {
            int count;
            int i;
            float[] vertexArray;
            int triangleIndex;
            int[] triangles;
            int numOfVertices;
            List<float> vertices;
            uint[] colors;
            int numOfTriangles = this.m_mesh.NumTriangles();
            numOfVertices = (int)this.m_mesh.NumVertices();
            triangles = new int[numOfTriangles * 3];
            triangleIndex = 0;
            // With no triangles the loop is skipped and triangles stays an empty array.
            if (0 < numOfTriangles)
            {
                // count points at the third slot of the current triangle's triple. For triangle 1
                // it is 5, so slots 3, 4 and 5 are filled.
                count = 2;
                do
                {
                    ValueTuple<int, int, int> triang = this.m_mesh.GetTriangle((uint)triangleIndex);
                    triangles[count - 2] = triang.Item1;
                    triangles[count - 1] = triang.Item2;
                    triangles[count] = triang.Item3;
                    triangleIndex = triangleIndex + 1;
                    count = count + 3;
                }
                while (triangleIndex < numOfTriangles);
            }
            vertexArray = new float[numOfVertices * 3];
            colors = new uint[numOfVertices];
            // The list is read as flat x, y, z per vertex. index walks it in step with
            // vertexArray, so both use the same offsets.
            vertices = this.m_mesh.GetVerticesXYZ();
            i = 0;
            if (0 < numOfVertices)
            {
                int index = 2;
                do
                {
                    float x, y, z;
                    x = vertices[index - 2];
                    vertexArray[index - 2] = x;
                    y = vertices[index - 1];
                    vertexArray[index - 1] = y;
                    z = vertices[index];
                    vertexArray[index] = z;
                    // Colours are fetched for every vertex even when the mesh has none. The array
                    // is only replaced by null afterwards.
                    colors[i] = this.m_mesh.GetVertexColor((uint)i);
                    i = i + 1;
                    index = index + 3;
                }
                while (i < numOfVertices);
            }
            if (!this.m_mesh.HasColor())
            {
                colors = null;
            }
            ValueTuple<float[], int[], uint[]> result = new ValueTuple<float[], int[], uint[]>(vertexArray, triangles, colors);
            GC.KeepAlive(this);
            return result;
        }

        public override SO_PointCloud getVerticesAsPointCloud()
        {
            SO_PointCloud verticesAsPointCloud = this.m_mesh.getVerticesAsPointCloud();
            GC.KeepAlive(this);
            return verticesAsPointCloud;
        }

        public override MeshCli getMesh()
        {
            return this.m_mesh;
        }

        public virtual void merge(PlyMeshFile fileToMerge)
        {
            // A null fileToMerge throws NullReferenceException on the field access before Merge
            // runs.
            this.m_mesh.Merge(fileToMerge.m_mesh);

            GC.KeepAlive(this);
        }
    }
}
