using System;
using System.IO;
using AxesModul;
using PcmStorage;
using RaltaTor;
using SO.ScannerInfo;
using Tools;
using UnitsNet;
using Xunit;
using Point3D = MathNet.Spatial.Euclidean.Point3D;
using Ray3D = MathNet.Spatial.Euclidean.Ray3D;
using Vector3D = MathNet.Spatial.Euclidean.Vector3D;

namespace Activity.Tests.Scanner
{
    public class CalibrationTests
    {
        /// <summary>
        /// The calibration body as the sensor sees it from above (1024 x 768 points 75 µm apart, in
        /// micrometres): on a plate 20 mm up, a cylinder of radius 5 mm and height 9.95 mm, and two
        /// half spheres of radius 5 mm on 4 mm stems, 52.5 mm apart and 29 mm from the cylinder;
        /// the body scaled by scale, its points moved by motion (millimetres).
        /// </summary>
        internal static PcmFile CalibrationBody(double scale, SimpleTrafo motion)
        {
            var pcm = new PcmFile(1024, 768);
            for (int i = 0; i < 1024 * 768; i++)
            {
                double x = (i % 1024 - 511.5) * 75 / scale, y = (383.5 - i / 1024) * 75 / scale, z = 0;
                Func<double, double, double> r2 = (cx, cy) => (x - cx) * (x - cx) + (y - cy) * (y - cy);
                if (r2(0, 6000) < 25e6)
                    z = 9950;
                foreach (double cx in new[] { -26250.0, 26250.0 })
                    if (r2(cx, -6326) < 25e6)
                        z = 4000 + Math.Sqrt(25e6 - r2(cx, -6326));
                var p = motion.getTransformedVector((float)(x * scale / 1000), (float)(y * scale / 1000), (float)((20000 + z * scale) / 1000), 1);
                for (int k = 0; k < 3; k++)
                    pcm.Xyz[3 * i + k] = 1000 * p[k];
                pcm.Confidence[i] = 1;
            }
            return pcm;
        }

        /// <summary>The virtual scanner's scan of the body for a file of the service folder.</summary>
        private static void Serve(PcmFile body, params string[] names)
        {
            Directory.CreateDirectory(Path.Combine(VirtualScanner.BaseDirectory, "Service"));
            foreach (string name in names)
                body.Write(Path.Combine(VirtualScanner.BaseDirectory, "Service", name));
        }

        /// <summary>The axis calibration's scans: at zero, and turned about each axis of the given
        /// axes (carrier, excenter, spin, wedge: point and direction) by its calibration angle.</summary>
        private static void ServeAxisScans(double[][] points, Vector3D[] directions)
        {
            Serve(CalibrationBody(1, SimpleTrafo.getIdentityTransformationMatrix()), "AxisCalibration0.pcm", "AxisCalibration2.pcm");
            foreach (int i in new[] { 1, 3, 4 })
            {
                int axis = i == 1 ? 0 : i - 1;
                double[] p = points[axis];
                var d = directions[axis].Normalize();
                var turn = SimpleTrafo.FromTranslation(p[0], p[1], p[2]) * new SimpleTrafo((float)d.X, (float)d.Y, (float)d.Z, (float)AxesFuncs.StdCalMotorAngle.Axis[axis])
                    * SimpleTrafo.FromTranslation(-p[0], -p[1], -p[2]);
                Serve(CalibrationBody(1, turn), $"AxisCalibration{i}.pcm");
            }
        }

        private static ActivityControl.Scanner StartScanner()
        {
            var scanner = VirtualScanner.Scanner;
            VirtualScanner.Enable();
            // the calibration folder's settings and the virtual scanner's lateral resolution, as the start leaves them (other tests load their own)
            ActivityRegKey.InitClass(false, false);
            SO.SensorInfo.SensorProperties.Current.Load(SystemSettings.Instance.CalibrationDirectory, "");
            SO.SensorInfo.SensorProperties.Current.setLateralResolution(0.061f);
            DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            scanner.Axes.RecreateAxesModelOnNextUse();
            return scanner;
        }

        /// <summary>The scanner with every scan of a full run served, of a body 2 % small, and the reference values set.</summary>
        private static ActivityControl.Scanner StartCalibrationOfABodyTwoPercentSmall(out FineMatrix fineMatrix)
        {
            var scanner = StartScanner();
            Serve(CalibrationBody(0.98, SimpleTrafo.getIdentityTransformationMatrix()), "Zx1_0.pcm", "Zx2_0.pcm", "Zy1_0.pcm", "Zy2_0.pcm", "calobj0.pcm", "calobj1.pcm");
            fineMatrix = scanner.Axes.GetCurrentFineMatrix();
            double[][] axes = { fineMatrix.Carrier, fineMatrix.Excenter, fineMatrix.Spin, fineMatrix.Wedge };
            ServeAxisScans(Array.ConvertAll(axes, t => new[] { t[3], t[7], t[11] }), Array.ConvertAll(axes, t => new Vector3D(t[2], t[6], t[10])));
            DeviceInfo.Current.Correction.Reference = new SO.ScannerInfo.ReferenceObject(Length.FromMillimeters(52.5), Length.FromMillimeters(9.95));
            return scanner;
        }

        /// <summary>
        /// Axis calibration as the calibration box starts it, on the virtual scanner's scans of a
        /// body 2 % smaller than the reference: the sensor step measures the sphere distance and the
        /// cylinder height in the four scans, the axis step registers the turned scans, the mesh
        /// step meshes the calibration scans into calobj.stl and measures it; Scanner.xml keeps the
        /// sensor and mesh scale factors that make the body's size the reference's.
        /// </summary>
        [Fact]
        public void CalibrationSavesTheScaleFactorsMeasuredOnTheBody()
        {
            var scanner = StartCalibrationOfABodyTwoPercentSmall(out var fineMatrix);
            var correction = DeviceInfo.Current.Correction.Clone();

            Assert.True(scanner.PerformScannerCalibration(false));

            DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            var saved = DeviceInfo.Current.Correction;
            Assert.Equal(1 / 0.98, saved.Sensors[0].ScaleFactorX, 3);
            Assert.Equal(1 / 0.98, saved.Sensors[0].ScaleFactorY, 3);
            Assert.Equal(1 / 0.98, saved.Sensors[0].ScaleFactorZ, 3);
            Assert.Equal(1 / 0.98, saved.MeshScaleFactor, 3);
            DeviceInfo.Current.Correction = correction;
            scanner.Axes.SetAndSaveFineMatrix(fineMatrix);
        }

        /// <summary>
        /// Cancel pressed while the sensor step works out its distances: the run stops before the
        /// axis step, fails, and leaves Scanner.xml as it was.
        /// </summary>
        [Fact]
        public void CancelDuringTheSensorStepFailsTheRunAndSavesNothing()
        {
            var scanner = StartCalibrationOfABodyTwoPercentSmall(out _);
            string scannerXml = Path.Combine(SystemSettings.Instance.CalibrationDirectory, "Scanner.xml");
            byte[] before = File.ReadAllBytes(scannerXml);
            EventHandler cancel = (sender, e) => { if (((ActivityControl.IntEventArgs)e).wert == 10) scanner.SetAbort(); };
            scanner.ScannerCalibrationProgress += cancel;

            Assert.False(scanner.PerformScannerCalibration(false));

            scanner.ScannerCalibrationProgress -= cancel;
            Assert.Equal(before, File.ReadAllBytes(scannerXml));
        }

        /// <summary>
        /// The axis step on scans turned about axes a degree or so off the axes model: each axis of
        /// the fine matrix the step sets is the one the body was turned about.
        /// </summary>
        [Fact]
        public void AxisCalibrationFindsTheAxesTheScansWereTurnedAbout()
        {
            var scanner = StartScanner();
            var previousAxes = scanner.Axes.GetCurrentFineMatrix();
            // the model: the carrier and the spin upright, through (5, 0, 0) and the origin, the wedge along x 15 mm up
            var identity = SimpleTrafo.getIdentityTransformationMatrix().toDoubleArray();
            scanner.Axes.SetAndSaveFineMatrix(new FineMatrix
            {
                Carrier = new double[] { 1, 0, 0, 5, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }, Excenter = identity, Spin = identity,
                Wedge = new double[] { 0, 0, 1, 0, 1, 0, 0, 0, 0, 1, 0, 15, 0, 0, 0, 1 },
            });
            double[][] points = { new[] { 5.0, 0, 0 }, new double[3], new double[3], new[] { 0, 0.5, 15.0 } };
            var directions = new[] { new Vector3D(0.02, 0, 1), new Vector3D(0, 0, 1), new Vector3D(0, 0.01, 1), new Vector3D(1, 0.02, 0.01) };
            ServeAxisScans(points, directions);

            Assert.True(scanner.AxisCalibration());

            foreach (int axis in new[] { 0, 2, 3 })
            {
                var found = new SimpleTrafo(DeviceInfo.Current.AxesTrafos[axis]);
                var axisLine = new Ray3D(new Point3D(points[axis][0], points[axis][1], points[axis][2]), directions[axis]);
                Assert.True(new Vector3D(found[2], found[6], found[10]).AngleTo(directions[axis]).Degrees < 0.1, $"axis {axis}");
                Assert.True(axisLine.ShortestLineTo(new Point3D(found[3], found[7], found[11])).Length < 0.1, $"axis {axis}");
            }
            scanner.Axes.SetAndSaveFineMatrix(previousAxes);
        }
    }
}
