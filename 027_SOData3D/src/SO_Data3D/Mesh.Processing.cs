using System;
using System.Collections.Generic;
using System.Linq;
using ActivityControl;
using ActivityControlNative;
using AlneVik;
using MelbeRix.Progress;
using RaltaTor;

namespace SO_Data3D
{
    using Module1 = AlneVik.Module1;

    public partial class Mesh
    {
        /// <summary>
        /// Hands the mesh to the processing engine; returns its id there, -1 for an empty mesh.
        /// </summary>
        private int addToPagoda()
        {
            if (this.m_data == null)
                return -1;
            float[] points = this.m_data.GetVerticesXYZ().ToArray();
            int[] triangles = this.m_data.GetIndices().ToArray();
            uint[] colors = this.m_data.HasColor() ? Enumerable.Range(0, points.Length / 3).Select(i => this.m_data.GetVertexColor((uint)i)).ToArray() : null;
            int id;
            Module1.PAGDLL_AddMeshData(points.Length / 3, triangles.Length / 3, points, triangles, colors, out id);
            this.m_pagodaId = id;
            return id;
        }

        // The processing engine meshes what it holds: one meshing at a time.
        private static readonly object s_meshingLock = new object();

        /// <summary>
        /// Meshes the scans as the processing chain does: each is handed to the processing engine
        /// as a scan (its grid, placed by its transformation, in millimetres), the engine meshes
        /// them with the merge radius and the result mesh becomes this mesh.
        /// </summary>
        private void createMeshFromMeasurements(IList<Measurement> scans, float mergeRadiusFactor, Progress progress)
        {
            float[] points;
            int[] triangles;
            uint[] colors;
            lock (s_meshingLock)
            {
                var parameters = new PagodaProcessorParameters();
                parameters.setMergeRadius(mergeRadiusFactor);
                new PagodaProcessor().setParameters(parameters);
                var ids = new List<int>();
                try
                {
                    foreach (Measurement scan in scans)
                    {
                        if (progress.getAbortRequested())
                            return;
                        ids.Add(scan.addScanToPagoda());
                    }
                    if (ids.Count == 0 || Module1.PAGDLL_ExecuteMeshing() != 0 || Module1.PAGDLL_GetTriMeshInfo(-1, out int numPts, out int numTris) != 0 || numPts == 0)
                        return;
                    points = new float[3 * numPts];
                    triangles = new int[3 * numTris];
                    colors = new uint[numPts];
                    Module1.PAGDLL_GetTriMeshData(-1, points, triangles, colors);
                }
                finally
                {
                    foreach (int id in ids)
                        Module1.PAGDLL_RemoveScanData(id);
                }
            }
            // colors stays all 0 where the scans carry none.
            this.m_data = new MeshCli(new List<float>(points), new List<VertexCli>(), new List<int>(triangles), new List<uint>(colors), Array.Exists(colors, c => c != 0), false);
            this.m_data.UpdateTriangleNormals();
            this.m_pagodaId = this.addToPagoda();
        }

        /// <summary>
        /// Removes the triangles of this mesh under the cut masks or behind the clip plane; returns
        /// how many points they left unused.
        /// </summary>
        public virtual int CutData(ViewerCutMask[] cutMasks, ClipPlaneDef clipPlane)
        {
            if (this.m_data == null)
                return 0;
            List<float> vertices = this.m_data.GetVerticesXYZ();
            var cut = new bool[vertices.Count / 3];
            for (int i = 0; i < cut.Length; i++)
            {
                float x = vertices[3 * i], y = vertices[3 * i + 1], z = vertices[3 * i + 2];
                cut[i] = cutMasks.Any(mask => mask.Cuts(x, y, z)) || (clipPlane != null
                    && (x - clipPlane.center.X) * clipPlane.normal.X + (y - clipPlane.center.Y) * clipPlane.normal.Y + (z - clipPlane.center.Z) * clipPlane.normal.Z < 0);
            }
            List<int> indices = this.m_data.GetIndices();
            var kept = new List<int>();
            for (int t = 0; t + 2 < indices.Count; t += 3)
                if (!cut[indices[t]] && !cut[indices[t + 1]] && !cut[indices[t + 2]])
                    kept.AddRange(new[] { indices[t], indices[t + 1], indices[t + 2] });
            int removed = indices.Distinct().Count() - kept.Distinct().Count();
            if (kept.Count == indices.Count)
                return 0;
            Module1.PAGDLL_DeleteObject(this.m_pagodaId);
            this.m_data = new MeshCli(vertices, new List<VertexCli>(), kept, this.m_data.HasColor() ? Enumerable.Range(0, cut.Length).Select(i => this.m_data.GetVertexColor((uint)i)).ToList() : new List<uint>(new uint[cut.Length]), this.m_data.HasColor(), this.m_data.IsMonochrome());
            this.m_pagodaId = this.addToPagoda();
            this.OnGeometryChanged();
            return removed;
        }

        public virtual ViewerMesh createViewerMesh()
        {
            if (this.m_data == null)
                return null;
            uint[] colors = this.m_data.HasColor() ? Enumerable.Range(0, (int)this.m_data.NumVertices()).Select(i => this.m_data.GetVertexColor((uint)i)).ToArray() : null;
            return new ViewerMesh(this.m_data.GetVerticesXYZ().ToArray(), this.m_data.GetIndices().ToArray(), colors, SimpleTrafo.getIdentityTransformationMatrix().ToFloatArray());
        }

        /// <summary>
        /// Has the processing engine close the holes of this mesh up to the given area.
        /// </summary>
        public void fillHoles(float maxArea, Progress progress)
        {
            if (this.m_data != null)
            {
                int result = Module1.PAGDLL_FillHoles(maxArea, 0);
                Mesh.log.Debug("fillHoles: result {0}", new object[] { result });
            }
            progress.completeProgress();
        }

        /// <summary>
        /// Has the processing engine measure how far the upper jaw reaches into the lower one.
        /// </summary>
        public static void removeJawCollision(Mesh lowerJaw, Mesh upperJaw, Progress progress)
        {
            if (lowerJaw == null || upperJaw == null || lowerJaw.m_data == null || upperJaw.m_data == null)
                return;
            int result = Module1.PAGDLL_RemoveJawCollision(0f, out float penetration, out int lowerPoints, out int upperPoints);
            Mesh.log.Debug("removeJawCollision: result {0}, penetration {1}, collision points lower {2} upper {3}", new object[] { result, penetration, lowerPoints, upperPoints });
            progress.completeProgress();
        }
    }
}
