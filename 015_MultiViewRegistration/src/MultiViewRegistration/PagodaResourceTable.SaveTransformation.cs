namespace MultiViewRegistration
{
    public partial class PagodaResourceTable
    {
        public partial class ObjectInfo
        {
            /// <summary>
            /// Saves m into the scan's PCM (cached and in its file): the PCM read again has its
            /// points where m puts them.
            /// </summary>
            public void SaveTransformation(int index, Matrix4f m)
            {
                if (m_pcmFileNames[index] != null)
                    MatchPCMsCommand.updateScanTrafoInPcmFile(this, index, m);
            }

            /// <summary>
            /// Moves an object of the scan-processing engine by m: its points are read, transformed
            /// and written back. An object the engine does not know is left alone.
            /// </summary>
            private static void TransformScanID(int id, Matrix4f m)
            {
                int numPts, numTris;
                if (AlneVik.Module1.PAGDLL_GetTriMeshInfo(id, out numPts, out numTris) != 0)
                    return;
                float[] pts = new float[3 * numPts];
                AlneVik.Module1.PAGDLL_GetTriMeshData(id, pts, new int[3 * numTris], null);
                for (int i = 0; i < numPts; i++)
                {
                    float x = pts[3 * i], y = pts[3 * i + 1], z = pts[3 * i + 2];
                    m.TransformV3D(ref x, ref y, ref z);
                    pts[3 * i] = x;
                    pts[3 * i + 1] = y;
                    pts[3 * i + 2] = z;
                }
                AlneVik.Module1.PAGDLL_SetTriMeshPoints(id, pts);
            }
        }
    }
}
