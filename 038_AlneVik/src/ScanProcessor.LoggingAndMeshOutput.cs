/*
 * Controls the static processing log and writes result meshes, read from the scan engine through
 * Module1, to STL or PLY files. Engine and file errors come back as PAGRetVal codes cast to int
 * rather than as exceptions. Once a log file is set, each written mesh adds a line to it.
 */
using BelvoVex;
using System;
using System.Collections.Generic;
using System.IO;

namespace AlneVik
{
    public partial class ScanProcessor
    {
        private static FilePath ourLogFile;

        /// <summary>
        /// Switches the processing log on (1) or off (0); a log file that can't be written gives
        /// WRITE_RESULT_FAILED.
        /// </summary>
        public static int enableLogging(int enable, FilePath pathToLogFile)
        {
            // 0 clears the log path, and any other value enables logging.
            if (enable == 0)
            {
                ourLogFile = null;
                return (int)PAGRetVal.OK;
            }
            try
            {
                // Appending a line first proves the file is writable. On failure the previous log
                // setting stays in place.
                File.AppendAllText(pathToLogFile.Path, string.Format("{0:u} {1} enabled{2}", DateTime.Now, ourGenericLogFilenameStem, Environment.NewLine));
            }
            catch (Exception)
            {
                return (int)PAGRetVal.WRITE_RESULT_FAILED;
            }
            ourLogFile = pathToLogFile;
            return (int)PAGRetVal.OK;
        }

        public static int writeResultMeshAsSTL(int segmentIdx, FilePath pathToModel)
        {
            return writeResultMesh(segmentIdx, pathToModel, mesh => new StlMeshFile(mesh));
        }

        public static int writeResultMeshAsPLY(int segmentIdx, FilePath pathToModel)
        {
            return writeResultMesh(segmentIdx, pathToModel, mesh => new PlyMeshFile(mesh));
        }

        /// <summary>
        /// Reads the mesh from the scan processor (segment -1: the selected result) and saves it.
        /// </summary>
        private static int writeResultMesh(int segmentIdx, FilePath pathToModel, Func<MeshCli, MeshFile> toFile)
        {
            int numPts, numTris;
            // The first call gives the counts that size the buffers, and the second call fills
            // them.
            int retVal = Module1.PAGDLL_GetTriMeshInfo(segmentIdx, out numPts, out numTris);
            if (retVal != (int)PAGRetVal.OK)
                return retVal;
            float[] points = new float[3 * numPts];
            int[] triangles = new int[3 * numTris];
            uint[] colors = new uint[numPts];
            retVal = Module1.PAGDLL_GetTriMeshData(segmentIdx, points, triangles, colors);
            if (retVal != (int)PAGRetVal.OK)
                return retVal;
            // colors stays all 0 where the engine's mesh carries none.
            MeshCli mesh = new MeshCli(new List<float>(points), new List<VertexCli>(), new List<int>(triangles), new List<uint>(colors), Array.Exists(colors, c => c != 0), false);
            // Triangle normals are computed before saving because the engine data carries none.
            mesh.UpdateTriangleNormals();
            try
            {
                toFile(mesh).save(pathToModel);
            }
            catch (IOException)
            {
                return (int)PAGRetVal.WRITE_RESULT_FAILED;
            }
            catch (UnauthorizedAccessException)
            {
                return (int)PAGRetVal.WRITE_RESULT_FAILED;
            }
            if (ourLogFile != null)
                File.AppendAllText(ourLogFile.Path, string.Format("{0:u} {1} written: {2} ({3} triangles){4}", DateTime.Now, ourGenericMeshStem, pathToModel.Path, numTris, Environment.NewLine));
            return (int)PAGRetVal.OK;
        }
    }
}
