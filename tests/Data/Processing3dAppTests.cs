using System;
using System.Collections.Generic;
using System.IO;
using AlneVik;
using BelvoVex;
using SO.Processing3dApp;
using Xunit;

namespace Activity.Tests.Data
{
    public class Processing3dAppTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));

        public Processing3dAppTests() { Directory.CreateDirectory(m_folder); }
        public void Dispose() { Directory.Delete(m_folder, true); }

        private string InFolder(string name) { return Path.Combine(m_folder, name); }

        [Fact]
        public void ProcessorRunsAChainFileAsProcessing3dAppDoes()
        {
            ProcessingChainTests.WriteSmallMesh(InFolder("in.stl"));
            ProcessingChainTests.ImportThinExportChain(InFolder("in.stl"), InFolder("out.stl")).serializeToXml().Save(InFolder("chain.pcd"));
            var processor = new Processor(false);
            processor.ChainExecuter.reportProgressViaFile(true);

            processor.LoadChain(InFolder("chain.pcd"));
            processor.Execute();

            ProcessingChain progress = ProcessingChain.fromXmlFile(new FilePath(InFolder("DataTestChain_progress.pcd")));
            Assert.Equal(ProcessingState.Finished, progress.getProgressEvent().ChainState);
            Assert.Equal(4, new StlMeshFile(new FilePath(InFolder("out.stl"))).getRawData().indices.Length / 3);
        }

        [Fact]
        public void ProcessorExportsAPlyImportedWithColourWithItsColours()
        {
            var colors = new List<uint> { 0xFF0000, 0x00FF00, 0x0000FF, 0x808080 };
            var mesh = new MeshCli(new List<float> { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1 }, new List<VertexCli>(), new List<int> { 0, 2, 1, 0, 1, 3, 1, 2, 3, 0, 3, 2 }, colors, true, false);
            new PlyMeshFile(mesh).save(new FilePath(InFolder("in.ply")));
            var chain = new ProcessingChain("ColourChain", ImportMethod.FileImport);
            chain.add3DData(new FilePath(InFolder("in.ply")), true, 1, SO_3DData.Classification.Initial, RaltaTor.SimpleTrafo.FromTranslation(0, 0, 0), true);
            chain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(InFolder("out.ply"))));
            chain.startProcessingJobs();
            chain.serializeToXml().Save(InFolder("chain.pcd"));
            var processor = new Processor(false);

            processor.LoadChain(InFolder("chain.pcd"));
            processor.Execute();

            Assert.Equal(colors, new PlyMeshFile(new FilePath(InFolder("out.ply"))).getRawData().Item3);
        }

        [Fact]
        public void ProcessorRefusesAFileThatIsNoChain()
        {
            File.WriteAllText(InFolder("broken.pcd"), "<ProcessingChain><Name>broken");

            var e = Assert.Throws<ArgumentException>(() => new Processor(false).LoadChain(InFolder("broken.pcd")));
            Assert.Contains("failed to be interpreted as a valid processing chain", e.Message);
        }
    }
}
