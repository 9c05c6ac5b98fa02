using System;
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
        public void ProcessorRefusesAFileThatIsNoChain()
        {
            File.WriteAllText(InFolder("broken.pcd"), "<ProcessingChain><Name>broken");

            var e = Assert.Throws<ArgumentException>(() => new Processor(false).LoadChain(InFolder("broken.pcd")));
            Assert.Contains("failed to be interpreted as a valid processing chain", e.Message);
        }
    }
}
