using System;
using System.IO;
using ActivityControl;
using AlneVik;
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
    }
}
