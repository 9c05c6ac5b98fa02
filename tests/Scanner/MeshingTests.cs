using System;
using System.IO;
using System.Threading;
using AlneVik;
using BelvoVex;
using PcmStorage;
using SO.ApplicationSettings.Runtime;
using Xunit;

namespace Activity.Tests.Scanner
{
    public class MeshingTests
    {
        /// <summary>
        /// A measurement's meshing chain (scan, meshing, thinning by the settings' tolerance, export)
        /// run as the measurement runs it: the scanner's processing manager hands it to
        /// Processing3dApp, whose STL holds the triangles between the scanned points.
        /// </summary>
        [Fact]
        public void MeshingWritesAnStlTriangulatedFromTheScannedPoints()
        {
            var scanner = VirtualScanner.Scanner;
            string folder = Path.Combine(Path.GetTempPath(), "meshing-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var pcm = ScanWorkflowFactoryTests.WavyScan();
            pcm.Classification[210] = 255; // a point not measured: its four cells keep one triangle each
            pcm.Write(Path.Combine(folder, "scan.pcm"));
            var chain = new ProcessingChain("Case_UpperJaw", ImportMethod.IntersectBsp);
            chain.add3DData(new PcmFilePath(Path.Combine(folder, "scan.pcm")), abortOnError: true, skipFactor: 1,
                classification: SO_3DData.Classification.ClassifiedNone);
            chain.addProcessingJob(new ProcessingJob_PagodaPureMeshing(0.1f, 2.0f, false, 1000, 1, false));
            chain.addProcessingJob(new ProcessingJob_PagodaThinning(RuntimeSettings.Instance.ThinningTolerance));
            chain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(Path.Combine(folder, "mesh.stl"))));

            scanner.StartProcessing(chain);
            chain.startProcessingJobs();
            for (int wait = 0; wait < 600 && scanner.ProcessingManager.isChainAlive(chain); wait++)
                Thread.Sleep(100);

            Assert.Equal(19 * 19 * 2 - 4, new StlMeshFile(new FilePath(Path.Combine(folder, "mesh.stl"))).getRawData().indices.Length / 3);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Invert (the window's button, an impression's mesh after meshing) turns the meshed STL inside
        /// out: each triangle faces the other way. An STL is read without vertex normals.
        /// </summary>
        [Fact]
        public void InvertingAnStlMeshTurnsItsTrianglesRound()
        {
            string path = Path.Combine(Path.GetTempPath(), "invert-" + Guid.NewGuid().ToString("N") + ".stl");
            Data.ProcessingChainTests.WriteSmallMesh(path);
            float before = FirstTriangleFacing(path);

            MeshProcessor.InvertMesh(path);

            Assert.Equal(-before, FirstTriangleFacing(path), 4);
            File.Delete(path);
        }

        /// <summary>The z of the first triangle's normal (its winding).</summary>
        private static float FirstTriangleFacing(string path)
        {
            var (v, i, _) = new StlMeshFile(new FilePath(path)).getRawData();
            Func<int, int, float> c = (k, axis) => v[3 * i[k] + axis];
            return (c(1, 0) - c(0, 0)) * (c(2, 1) - c(0, 1)) - (c(1, 1) - c(0, 1)) * (c(2, 0) - c(0, 0));
        }
    }
}
