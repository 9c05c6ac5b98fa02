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
    }
}
