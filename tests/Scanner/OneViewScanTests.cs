/*
 * Runs a one-view 3D scan on the virtual scanner and checks that it reports an existing PCM file.
 * A placeholder PCM in the scanner's base folder and a custom strategy named OneView with a single
 * measurement instruction are written first. MeasurementFinished captures the reported path, and
 * the scan thread is joined before the assertion.
 */
using System;
using System.IO;
using ActivityControl;
using MelbeRix.Progress;
using ScanModeling.Objects;
using Tools;
using Xunit;

namespace Activity.Tests.Scanner
{
    public class OneViewScanTests
    {
        [Fact]
        public void OneViewOnTheVirtualScannerEndsInItsPcmFile()
        {
            var scanner = VirtualScanner.Scanner;
            VirtualScanner.Enable();
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            string dir = VirtualScanner.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(dir, "out"));
            // The content is only three bytes, because the test checks only that the reported file
            // exists.
            File.WriteAllBytes(Path.Combine(dir, "2026-01-01-120000_view_#A000000000000_OneView__0.PCM"), new byte[] { 1, 2, 3 });
            File.WriteAllText(Path.Combine(ResourceDirectories.ResourcesDir.Path, "Strategy_custom.xml"),
                "<Strategies><Strategy><Name>OneView</Name><MeasurementInstructions>[{\"spinAngle\":0,\"visibleToUser\":true,\"wedgeAngle\":45}]</MeasurementInstructions></Strategy></Strategies>");
            string pcm = null;
            // Item1 of the event argument is the path of the finished measurement's PCM file.
            scanner.MeasurementFinished += (sender, measurement) => pcm = measurement.Item1;

            scanner.Scanning.StartPure3DScan(new ScanInfo { ScanStrategy = "OneView" }, new DummyScanObject(Path.Combine(dir, "out", "view")) { ScanStrategy = "OneView" }, new Progress());
            // Joining the thread ensures the event has already run before pcm is read.
            scanner.Scanning.ScanningThread.Join();
            // The custom strategy file is removed before asserting, but only when the scan itself
            // does not throw.
            File.Delete(Path.Combine(ResourceDirectories.ResourcesDir.Path, "Strategy_custom.xml"));

            Assert.True(File.Exists(pcm), pcm);
        }
    }
}
