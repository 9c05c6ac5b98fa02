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
    }
}
