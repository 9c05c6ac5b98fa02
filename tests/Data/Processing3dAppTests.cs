/*
 * Runs processing chains through Processor the way Processing3dApp does. Each test builds a chain
 * in code and saves its XML as chain.pcd in a fresh temp folder. It then loads the file with
 * LoadChain, runs Execute, and reads back the written mesh or the progress file.
 * ImportAndExportPly is the shared path for the PLY and PCM cases, and the STL case borrows
 * WriteSmallMesh and ImportThinExportChain from ProcessingChainTests. The constructor creates the
 * folder and Dispose deletes it, so each test sees only its own files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlneVik;
using BelvoVex;
using SO.Processing3dApp;
using Xunit;

namespace Activity.Tests.Data
{
    public class Processing3dAppTests : IDisposable
    {
        /// <summary>
        /// The GUID in N format gives every test instance its own folder, so tests running in
        /// parallel never share chain.pcd or out files.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));

        public Processing3dAppTests() { Directory.CreateDirectory(m_folder); }
        /// <summary>
        /// Deleted recursively because the tests leave meshes, chain files and progress files in
        /// it.
        /// </summary>
        public void Dispose() { Directory.Delete(m_folder, true); }

        private string InFolder(string name) { return Path.Combine(m_folder, name); }

        [Fact]
        public void ProcessorRunsAChainFileAsProcessing3dAppDoes()
        {
            ProcessingChainTests.WriteSmallMesh(InFolder("in.stl"));
            // The chain goes to disk as XML because LoadChain takes a file path, the form in which
            // the app receives a chain.
            ProcessingChainTests.ImportThinExportChain(InFolder("in.stl"), InFolder("out.stl")).serializeToXml().Save(InFolder("chain.pcd"));
            var processor = new Processor(false);
            // With file progress on, the executer writes DataTestChain_progress.pcd into the
            // folder, and the assertion below reads it back as a chain.
            processor.ChainExecuter.reportProgressViaFile(true);

            processor.LoadChain(InFolder("chain.pcd"));
            processor.Execute();

            ProcessingChain progress = ProcessingChain.fromXmlFile(new FilePath(InFolder("DataTestChain_progress.pcd")));
            Assert.Equal(ProcessingState.Finished, progress.getProgressEvent().ChainState);
            // Five input triangles become four after thinning; indices hold three entries per
            // triangle, so 12 / 3 = 4.
            Assert.Equal(4, new StlMeshFile(new FilePath(InFolder("out.stl"))).getRawData().indices.Length / 3);
        }

        [Fact]
        public void ProcessorExportsAPlyImportedWithColourWithItsColours()
        {
            // One colour per vertex of the tetrahedron below; the export must give back this exact
            // list in this order.
            var colors = new List<uint> { 0xFF0000, 0x00FF00, 0x0000FF, 0x808080 };
            // Twelve floats are four xyz vertices (the origin and the three unit points), and
            // twelve indices form four triangles of a closed tetrahedron.
            var mesh = new MeshCli(new List<float> { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1 }, new List<VertexCli>(), new List<int> { 0, 2, 1, 0, 1, 3, 1, 2, 3, 0, 3, 2 }, colors, true, false);
            new PlyMeshFile(mesh).save(new FilePath(InFolder("in.ply")));

            // A zero translation leaves the vertices where they are, so only the colour path is
            // exercised; useColor true carries the colours into the chain's data.
            PlyMeshFile exported = ImportAndExportPly(new FilePath(InFolder("in.ply")), RaltaTor.SimpleTrafo.FromTranslation(0, 0, 0), true);

            // Item3 of the exported raw data is compared with the input colours element by
            // element.
            Assert.Equal(colors, exported.getRawData().Item3);
        }

        /// <summary>
        /// A PCM moved by its own trafo and by the output transformation (both in the file's
        /// micrometres, as the articulated meshing of the jaws hands them over) is exported in
        /// millimetres where the two put it.
        /// </summary>
        [Fact]
        public void ProcessorExportsAPcmWhereItsTrafosPutItInMillimetres()
        {
            // A 4 by 3 grid of 12 points, each with three coordinates in Xyz and one confidence
            // value.
            var pcm = new PcmStorage.PcmFile(4, 3);
            for (int i = 0; i < 12; i++)
            {
                // Point i lies at x = i % 4, y = i / 4, z = 5, so point 11 is (3, 2, 5); every
                // confidence is 1.
                pcm.Xyz[3 * i] = i % 4; pcm.Xyz[3 * i + 1] = i / 4; pcm.Xyz[3 * i + 2] = 5; pcm.Confidence[i] = 1;
            }
            // The entry at index 11 adds 100 to z, so z becomes 5 + 100 = 105 micrometres, which
            // is asserted as 0.105 mm.
            pcm.Trafo[11] = 100;
            pcm.Write(InFolder("scan.pcm"));

            // The output translation of 1000 along x is also in micrometres, so it adds exactly 1
            // mm to every x.
            float[] v = ImportAndExportPly(new PcmFilePath(InFolder("scan.pcm")), RaltaTor.SimpleTrafo.FromTranslation(1000, 0, 0), false).getRawData().Item1;

            // Point 0 goes to (0 + 1000, 0, 105) µm = (1, 0, 0.105) mm, and v[33..35] is point 11
            // at (3 + 1000, 2, 105) µm = (1.003, 0.002, 0.105) mm; rounding to six places absorbs
            // float error.
            Assert.Equal(new[] { 1, 0, 0.105, 1.003, 0.002, 0.105 }, new[] { v[0], v[1], v[2], v[33], v[34], v[35] }.Select(c => Math.Round(c, 6)));
        }

        /// <summary>A chain file that imports the file, moved by the output transformation, and exports out.ply, run as Processing3dApp runs it.</summary>
        private PlyMeshFile ImportAndExportPly(FilePath input, RaltaTor.SimpleTrafo outputTransformation, bool useColor)
        {
            // Each call writes chain.pcd and out.ply into the same folder, so a second call in one
            // test overwrites the first call's files.
            var chain = new ProcessingChain("PlyChain", ImportMethod.FileImport);
            chain.add3DData(input, true, 1, SO_3DData.Classification.Initial, outputTransformation, useColor);
            chain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(InFolder("out.ply"))));
            // Jobs are started before serializing, as in ImportThinExportChain, and the started
            // state is kept in the XML.
            chain.startProcessingJobs();
            chain.serializeToXml().Save(InFolder("chain.pcd"));
            var processor = new Processor(false);
            processor.LoadChain(InFolder("chain.pcd"));
            processor.Execute();
            // The export is read from disk right after Execute returns, so the test relies on
            // Execute having finished writing out.ply.
            return new PlyMeshFile(new FilePath(InFolder("out.ply")));
        }

        [Fact]
        public void ProcessorRefusesAFileThatIsNoChain()
        {
            // The XML stops inside Name without closing tags, so it cannot be parsed as a chain.
            File.WriteAllText(InFolder("broken.pcd"), "<ProcessingChain><Name>broken");

            // For a file like this ProcessingChain.fromXmlFile alone returns null, but Processor
            // turns the failure into an ArgumentException with this message.
            var e = Assert.Throws<ArgumentException>(() => new Processor(false).LoadChain(InFolder("broken.pcd")));
            Assert.Contains("failed to be interpreted as a valid processing chain", e.Message);
        }
    }
}
