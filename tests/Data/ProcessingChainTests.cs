/*
 * Covers ProcessingChain's XML round trip and its execution by ProcessingChainExecuter.
 * WriteSmallMesh and ImportThinExportChain are internal so that Processing3dAppTests can build the
 * same STL input and the same chain. In that chain the data has a (1, 2, 3) output translation,
 * and the jobs thin at 0.01 and then export to the given path. Tests either save the chain with
 * serializeToXml and reload it with fromXmlFile, or hand it straight to the executer. They then
 * inspect the chain state, the exported STL and, when progress goes to a file, the _progress.pcd
 * written next to the chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlneVik;
using BelvoVex;
using RaltaTor;
using Xunit;

namespace Activity.Tests.Data
{
    public class ProcessingChainTests : IDisposable
    {
        /// <summary>
        /// The unique folder per instance keeps parallel tests from reading each other's in.stl,
        /// out.stl or progress files.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));

        public ProcessingChainTests() { Directory.CreateDirectory(m_folder); }
        public void Dispose() { Directory.Delete(m_folder, true); }

        private string InFolder(string name) { return Path.Combine(m_folder, name); }

        /// <summary>A tetrahedron with one corner doubled a hair apart and a sliver between the two, written as binary STL.</summary>
        internal static void WriteSmallMesh(string path)
        {
            // Vertex 4 at (0.0001, 0, 0) lies 0.0001 from vertex 0, well inside the 0.01 thinning
            // tolerance of ImportThinExportChain.
            var vertices = new List<float> { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0.0001f, 0, 0 };
            // The triangles are three faces of the tetrahedron, face 4,3,2 on the doubled corner,
            // and the sliver 0,4,3; once vertex 4 joins vertex 0 the sliver becomes 0,0,3, which
            // has no area.
            var indices = new List<int> { 0, 2, 1, 0, 1, 3, 1, 2, 3, 4, 3, 2, 0, 4, 3 };
            // Every vertex gets colour 0, and the colour flag is false.
            var mesh = new MeshCli(vertices, new List<VertexCli>(), indices, new List<uint> { 0, 0, 0, 0, 0 }, false, false);
            // Normals are computed before saving because binary STL stores one normal per facet.
            mesh.UpdateTriangleNormals();
            new StlMeshFile(mesh).save(new FilePath(path));
        }

        internal static ProcessingChain ImportThinExportChain(string meshPath, string exportPath)
        {
            var chain = new ProcessingChain("DataTestChain", ImportMethod.FileImport);
            // The (1, 2, 3) translation lets the executer test find z = 1 + 3 = 4 in the export.
            chain.add3DData(new FilePath(meshPath), true, 1, SO_3DData.Classification.Initial, SimpleTrafo.FromTranslation(1, 2, 3), false);
            chain.addProcessingJob(new ProcessingJob_PagodaThinning(0.01f));
            chain.addProcessingJob(new ProcessingJob_Exporting(new FilePath(exportPath)));
            // Marks the jobs as started; the round-trip test checks that isJobsStarted survives
            // serialization.
            chain.startProcessingJobs();
            return chain;
        }

        [Fact]
        public void ChainSurvivesSerializeAndFromXmlFile()
        {
            var chain = ImportThinExportChain(InFolder("in.stl"), InFolder("out.stl"));
            // A transforming job is appended after the chain is built, so the round trip also
            // covers this job type and the order of the three jobs.
            chain.addProcessingJob(new ProcessingJob_SelnoTiaTransforming(SimpleTrafo.FromTranslation(4, 5, 6)));
            string file = InFolder("chain.pcd");
            chain.serializeToXml().Save(file);

            ProcessingChain loaded = ProcessingChain.fromXmlFile(new FilePath(file));

            Assert.Equal("DataTestChain", loaded.getName());
            Assert.Equal(ImportMethod.FileImport, loaded.getImportMethod());
            Assert.True(loaded.isJobsStarted());
            // The output path comes back as the chain name followed by _progress.pcd, placed in
            // the test folder.
            Assert.Equal(InFolder("DataTestChain_progress.pcd"), loaded.getPathToOutputFile().Path);
            Assert.Equal(1, loaded.count3DData());
            Assert.Equal(InFolder("in.stl"), loaded.get3DData(0).getFilePath().Path);
            Assert.Equal(SO_3DData.Classification.Initial, loaded.get3DData(0).getClassification());
            // Trafos are compared by their ToString text, so equal text counts as equal.
            Assert.Equal(chain.get3DData(0).getOutputTransformation().ToString(), loaded.get3DData(0).getOutputTransformation().ToString());
            Assert.Equal(3, loaded.countJobs());
            // Exact float equality holds here because the tolerance is written to XML and read
            // back unchanged.
            Assert.Equal(0.01f, ((ProcessingJob_PagodaThinning)loaded.getJob(0)).getTolerance());
            Assert.Equal(InFolder("out.stl"), ((ProcessingJob_Exporting)loaded.getJob(1)).getExportPath().Path);
            Assert.Equal(SimpleTrafo.FromTranslation(4, 5, 6).ToString(), ((ProcessingJob_SelnoTiaTransforming)loaded.getJob(2)).getTransformation().ToString());
        }

        [Fact]
        public void FileThatIsNoChainGivesNull()
        {
            // The root and Name elements open, but the root never closes, so parsing fails.
            File.WriteAllText(InFolder("broken.pcd"), "<ProcessingChain><Name>x</Name>");
            // The XML is well formed but holds a job element the reader does not know; the whole
            // chain comes back null instead of a chain with that job skipped.
            File.WriteAllText(InFolder("unknownjob.pcd"), "<ProcessingChain><Name>x</Name><ImportMethod>Pcm</ImportMethod><Jobs><JobDancing /></Jobs></ProcessingChain>");

            Assert.Null(ProcessingChain.fromXmlFile(new FilePath(InFolder("broken.pcd"))));
            Assert.Null(ProcessingChain.fromXmlFile(new FilePath(InFolder("unknownjob.pcd"))));
        }

        [Fact]
        public void ExecuterImportsThinsAndExportsTheMesh()
        {
            WriteSmallMesh(InFolder("in.stl"));
            var chain = ImportThinExportChain(InFolder("in.stl"), InFolder("out.stl"));

            // The executer runs every job before returning, and the outcome is read from the
            // chain's own progress event.
            new ProcessingChainExecuter().executeProcessingChain(chain);

            Assert.Equal(ProcessingState.Finished, chain.getProgressEvent().ChainState);
            var (vertices, indices, _) = new StlMeshFile(new FilePath(InFolder("out.stl"))).getRawData();
            // thinning joined the doubled corner, which drops the sliver that used both
            Assert.Equal(4, indices.Length / 3);
            // Four vertices are left because vertex 4 merged into vertex 0.
            Assert.Equal(4, vertices.Length / 3);
            Assert.Contains(4f, vertices); // moved by the data's output transformation (0,0,1) + (1,2,3)
        }

        [Fact]
        public void ChainStopsWithErrorWhenDataCantBeImported()
        {
            // This input file is never written, so the import job fails.
            var chain = ImportThinExportChain(InFolder("missing.stl"), InFolder("out.stl"));

            new ProcessingChainExecuter().executeProcessingChain(chain);

            Assert.Equal(ProcessingState.Error, chain.getProgressEvent().ChainState);
            // Nothing is exported once the import has failed.
            Assert.False(File.Exists(InFolder("out.stl")));
        }
    
        [Fact]
        public void ExecuterWritesProgressIntoTheChainsOutputFile()
        {
            WriteSmallMesh(InFolder("in.stl"));
            string file = InFolder("chain.pcd");
            ImportThinExportChain(InFolder("in.stl"), InFolder("out.stl")).serializeToXml().Save(file);
            var executer = new ProcessingChainExecuter();
            // File progress must be turned on before execution; the executer then writes the
            // progress as a chain file that fromXmlFile can read.
            executer.reportProgressViaFile(true);

            // The chain that runs is the one read back from disk, so its output path comes from
            // the saved file.
            var chain = ProcessingChain.fromXmlFile(new FilePath(file));
            executer.executeProcessingChain(chain);

            ProcessingChain written = ProcessingChain.fromXmlFile(new FilePath(InFolder("DataTestChain_progress.pcd")));
            Assert.Equal(ProcessingState.Finished, written.getProgressEvent().ChainState);
            // The chain progress reaches 100 at the Finished state.
            Assert.Equal(100, written.getProgressEvent().ChainProgress);
            // The progress file carries the state but no 3D data entries.
            Assert.Equal(0, written.count3DData());
            Assert.True(File.Exists(InFolder("out.stl")));
        }
    }
}
