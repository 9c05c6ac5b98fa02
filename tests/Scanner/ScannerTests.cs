using System;
using System.IO;
using System.Threading;
using ActivityControl;
using SO;
using Xunit;

namespace Activity.Tests.Scanner
{
    public class ScannerTests
    {
        [Fact]
        public void MovePlanningVisitsAllPositionsOnTheShortestOpenPath()
        {
            // Four positions on a line at 0, 3, 1 and 2; moving costs the distance.
            double[] position = { 0, 3, 1, 2 };
            BewegungsPlaner.motiontime = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    BewegungsPlaner.motiontime[i * 4 + j] = (float)System.Math.Abs(position[i] - position[j]);
            var order = new sbyte[4];

            Assert.Equal(0, BewegungsPlaner.find_best_permutation(4, ref order));
            Assert.Equal(new sbyte[] { 0, 2, 3, 1 }, order);
            Assert.Null(BewegungsPlaner.motiontime);
        }

        /// <summary>
        /// Two measurements a few degrees either side of zero (spin -6 and 4, wedge -4 and 2, as a
        /// strategy may plan them) are merged at -1 degree, i.e. 359, and not on the opposite side.
        /// </summary>
        [Fact]
        public void MeasurementsEitherSideOfZeroAreMergedBetweenThem()
        {
            var strategy = new StrategyInformation("Test");
            var below = new MeasurementInformation(new MotorControl.AxesInformation(0, 0, -4, -6, new double[] { 0, 0, -6, -4 }), strategy);
            var above = new MeasurementInformation(new MotorControl.AxesInformation(0, 0, 2, 4, new double[] { 0, 0, 4, 2 }), strategy);

            var merged = MeasurementInformation.Combine(below, above);

            Assert.Equal(359, merged.Target.Axis[2], 6);
            Assert.Equal(359, merged.Target.Axis[3], 6);
            Assert.Equal(359, merged.Target.spin, 6);
            Assert.Equal(359, merged.Target.wedge, 6);
        }

        private sealed class Operation : DependencyGraphItem
        {
            public int Order;
            private static int s_counter;

            public Operation(string name, params DependencyGraphItem[] dependencies) : base(name, name)
            {
                foreach (var dependency in dependencies)
                    AddDependency(dependency);
                OperationFinished += item => { };
            }

            protected override void TriggerWork()
            {
                Order = Interlocked.Increment(ref s_counter);
                FinishedWork();
            }
        }

        [Fact]
        public void ScanWorkflowGraphRunsTheScansBeforeTheOperationsOnThem()
        {
            var scan = new Operation("scan");
            var mesh = new Operation("mesh", scan);
            var finalize = new Operation("finalize", mesh);
            var graph = new DependencyGraph(finalize, new System.Collections.Generic.List<DependencyGraphItem> { scan });
            var finished = new ManualResetEventSlim();
            graph.ExecutionFinished += finished.Set;

            graph.StartExecution();

            Assert.True(finished.Wait(5000));
            Assert.True(scan.Order < mesh.Order && mesh.Order < finalize.Order);
        }

        // The flag file lies at LocalApplicationData/3D-Scanner/VirtualScanner.xml, a folder of
        // the test run (see TestAssembly).
        private static readonly string s_virtualScannerXml = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "3D-Scanner", "VirtualScanner.xml");

        static ScannerTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s_virtualScannerXml));
        }

        private static bool ReadFlag(string virtualScannerXml)
        {
            if (virtualScannerXml == null)
                File.Delete(s_virtualScannerXml);
            else
                File.WriteAllText(s_virtualScannerXml, virtualScannerXml);
            return VirtualScannerUtils.ReadVirtualScannerEnabledFlag();
        }

        [Fact]
        public void VirtualScannerIsEnabledByAValidVirtualScannerXml()
        {
            Assert.True(ReadFlag("<VirtualScanner><Enabled>true</Enabled><ScanBaseDirectory>/tmp</ScanBaseDirectory></VirtualScanner>"));
        }

        [Fact]
        public void VirtualScannerStaysOffWhenTheFileBreaksTheSchemaOrIsMissing()
        {
            Assert.False(ReadFlag("<VirtualScanner><Enabled>true</Enabled><Camera>0</Camera></VirtualScanner>"));
            Assert.False(ReadFlag(null));
        }

        /// <summary>
        /// The scanner's start compares the EEPROM sensor ID with the calibration folder's: the virtual
        /// scanner's ID is the folder's, so no mismatch is logged.
        /// </summary>
        [Fact]
        public void StartLogsNoSensorIdMismatchForTheMatchingFolder()
        {
            Assert.NotNull(VirtualScanner.Scanner);
            Assert.Contains("Sensor ID from SO folder", VirtualScanner.InitializationLog);
            Assert.DoesNotContain("SensorId in EEPROM", VirtualScanner.InitializationLog);
        }

        /// <summary>
        /// The virtual scanner has no service position, so the axes can't be moved to a tooth: the
        /// move says so rather than going on to the elevator and the motors' power.
        /// </summary>
        [Fact]
        public void ToothPresentationMoveReportsAxesThatCouldNotBeMoved()
        {
            Assert.Throws<MotorControl.MotorException>(() => VirtualScanner.Scanner.Move2ToothPresentationPosition(7, 0));
        }
    }
}
