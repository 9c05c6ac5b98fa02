using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActivityControl;
using AlneVik;
using BelvoVex;
using MelbeRix.Progress;
using PcmStorage;
using RaltaTor;
using SO_Data3D;
using Xunit;

namespace Activity.Tests.Data
{
    public class Data3DTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "Data3DTests_" + Guid.NewGuid().ToString("N"));

        public Data3DTests() { Directory.CreateDirectory(m_folder); }
        public void Dispose() { Directory.Delete(m_folder, true); }

        [Fact]
        public void MeasurementCutToAVolumeIsMeshedFromTheKeptPoints()
        {
            string path = Path.Combine(m_folder, "scan.pcm");
            new PcmFile(2, 1) { Xyz = new float[] { 0, 0, 0, 10, 0, 0 } }.Write(path);
            var measurement = new SO_Data3D.Measurement(new PcmFilePath(path), eSKIPVALUE.OFF, new MeasurementInstruction(0, 0, true));
            var pointcloud = new PointcloudMaybeMeshed();
            pointcloud.addMeasurement(measurement);

            measurement.cutToBoundingVolume(new BoundingSphere(new Point3D(0, 0, 0), 1));
            pointcloud.executeMeshing(new Progress());

            Assert.True(pointcloud.isMeshed());
            Assert.Equal(new float[] { 0, 0, 0 }, pointcloud.getMesh().createViewerMesh().Points);
        }

        /// <summary>
        /// A cloud its registration turns over (the All-In's upper jaw, scanned upside down on the plate,
        /// moved by ApplyTrafo) is meshed upside down, which sends it to the upper jaw's file.
        /// </summary>
        [Fact]
        public void ACloudTurnedOverByItsRegistrationIsMeshedUpsideDown()
        {
            string path = Path.Combine(m_folder, "scan.pcm");
            Scanner.ScanWorkflowFactoryTests.WavyScan().Write(path);
            var pointcloud = new PointcloudMaybeMeshed();
            pointcloud.addMeasurement(new SO_Data3D.Measurement(new PcmFilePath(path), eSKIPVALUE.OFF, new MeasurementInstruction(0, 0, true)));
            var turnedOver = new SimpleTrafo(new float[] { 1, 0, 0, 0, 0, -1, 0, 0, 0, 0, -1, 0, 0, 0, 0, 1 });

            pointcloud.transform(new System.Collections.Generic.List<SimpleTrafo> { turnedOver });
            pointcloud.executeMeshing(new Progress());

            Assert.True(pointcloud.getMesh().isUpsideDown());
        }

        /// <summary>
        /// Meshes of the internal mesh format (STL) are merged as the correction scan merges its mesh into the
        /// jaw's: read, merged and written back in their format (the reader took only PLY, and a mesh read
        /// without vertex normals could not be merged).
        /// </summary>
        [Fact]
        public void StlMeshesAreMergedAsTheCorrectionScanMergesThem()
        {
            string jaw = Square("jaw.stl", 0), correction = Square("correction.stl", 5);

            var merged = new PlyMeshFile(new FilePath(jaw));
            merged.merge(new PlyMeshFile(new FilePath(correction)));
            merged.save(new FilePath(jaw));

            Assert.Equal(4, new StlMeshFile(new FilePath(jaw)).getMesh().NumTriangles());
        }

        [Fact]
        public void AMeshMergedWithItselfHoldsItsTrianglesTwice()
        {
            var merged = new PlyMeshFile(new FilePath(Square("jaw.stl", 0)));
            int vertices = (int)merged.getMesh().NumVertices();

            merged.merge(merged);

            Assert.Equal(4, merged.getMesh().NumTriangles());
            Assert.Equal(merged.getMesh().GetTriangle(0).v0 + vertices, merged.getMesh().GetTriangle(2).v0);
        }

        [Fact]
        public void AVertexAddedBeforeAMergeKeepsTheMergedNormalsOnTheirVertices()
        {
            var mesh = new MeshCli(new List<float> { 0, 0, 0, 1, 0, 0, 0, 1, 0 }, new List<VertexCli> { new VertexCli(0, 0, 1), new VertexCli(0, 0, 1), new VertexCli(0, 0, 1) }, new List<int> { 0, 1, 2 }, new List<uint> { 0, 0, 0 }, false, false);
            var other = new MeshCli(new List<float> { 5, 0, 0, 6, 0, 0, 5, 1, 0 }, new List<VertexCli> { new VertexCli(1, 0, 0), new VertexCli(0, 1, 0), new VertexCli(0, 0, -1) }, new List<int> { 0, 1, 2 }, new List<uint> { 0, 0, 0 }, false, false);

            mesh.AddVertex(new VertexCli(2, 2, 2));
            mesh.Merge(other);

            Assert.Equal(5f, mesh.GetVertex(4).GetX());
            Assert.Equal(1f, mesh.GetVertexNormal(4).GetX());
            Assert.Equal(-1f, mesh.GetVertexNormal(6).GetZ());
        }

        /// <summary>An STL of two triangles, a 1 mm square at x.</summary>
        private string Square(string name, float x)
        {
            var mesh = new MeshCli(new List<float> { x, 0, 0, x + 1, 0, 0, x, 1, 0, x + 1, 1, 0 }, new List<VertexCli>(), new List<int> { 0, 1, 2, 1, 3, 2 }, new List<uint> { 0, 0, 0, 0 }, false, false);
            mesh.UpdateTriangleNormals();
            string path = Path.Combine(m_folder, name);
            new StlMeshFile(mesh).save(new FilePath(path));
            return path;
        }

        /// <summary>
        /// A view of a multi-die scan with dies in slots 1 and 2 of the holder is cut, as the scan cuts it, into
        /// one PCM per slot, in slot order ("" for a slot not scanned, as the slots' colouring reads them) and
        /// named after the view, so that the views of one scan keep their own files.
        /// </summary>
        [Fact]
        public void AMultiDieViewIsCutIntoAFileForEachDieNamedAfterTheView()
        {
            var holder = new ScanModeling.Objects.MultiDieHolder("SelnoTia12Slot");
            var view = new PcmFile(200, 100);
            for (int i = 0; i < 200 * 100; i++)
            {
                // 100 x 100 points 50 um apart round slot 1, then as many round slot 2 (micrometres)
                Point3D slot = holder.GetSlot(i % 200 < 100 ? 0 : 1).Location;
                view.Xyz[3 * i] = (float)(1000 * slot.X + 50 * (i % 100 - 50));
                view.Xyz[3 * i + 1] = (float)(1000 * slot.Y + 50 * (i / 200 - 50));
            }
            string path = Path.Combine(m_folder, "view.PCM");
            view.Write(path);
            holder.GetSlot(0).IsToBeScanned = holder.GetSlot(1).IsToBeScanned = true;

            string[] cut = ScanDataProcessing.PcmProcessing.MultiDieCutting(() => path, SimpleTrafo.getIdentityTransformationMatrix(), holder, true, float.NaN)();

            Assert.Equal(new[] { Path.Combine(m_folder, "view_Slot01.pcm"), Path.Combine(m_folder, "view_Slot02.pcm") }, cut.Take(2));
            Assert.Equal(new string[10].Select(_ => ""), cut.Skip(2));
            Assert.Equal(100 * 100, PcmFile.Read(cut[1]).CountValid());
        }

        /// <summary>
        /// A triangle keeps its corners when its normal is computed from them: the normal of the
        /// tilted triangle points up, and z inside it is still read from the corners' heights.
        /// </summary>
        [Fact]
        public void TriangleNormalLeavesTheCornersAsTheyWere()
        {
            var triangle = new CTriangle();
            triangle.Pts = new[] { new COnePoint(1, 1, 2), new COnePoint(5, 1, 6), new COnePoint(1, 5, 10) };

            triangle.Nrv = triangle.CalcTriNormalFromPoints();
            float z = 0;

            Assert.True(triangle.Nrv.m_fCZ > 0);
            Assert.True(triangle.CalcTrianglePointZ(2, 2, ref z, true));
            Assert.Equal(5, z, 4);
        }

        [Fact]
        public void EmptyMeshMovedTwiceReportsBothMoves()
        {
            var mesh = new Mesh((List<Mesh>)null);
            SimpleTrafo reported = null;
            mesh.TrafoChanged += (data, trafo) => reported = trafo;

            mesh.transform(SimpleTrafo.FromTranslation(1, 0, 0));
            mesh.transform(SimpleTrafo.FromTranslation(0, 2, 0));

            Assert.Equal(SimpleTrafo.FromTranslation(1, 2, 0).ToFloatArray(), reported.ToFloatArray());
        }
    }
}
