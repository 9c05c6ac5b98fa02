using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ActivityControl;
using PcmStorage;
using Tools;
using Xunit;

namespace Activity.Tests.Scanner
{
    public class RescanTests
    {
        /// <summary>
        /// A rescan started in the scanner's 3D view, as the main window's rescan button starts it,
        /// rescans through the scanner: the virtual scanner's RESCAN.PCM ends in a file of the
        /// measurement, a rescan, shown in the view and handed on with its rescan group.
        /// </summary>
        [Fact]
        public void RescanReadsTheVirtualScannersRescanIntoTheMeasurement()
        {
            var scanner = VirtualScanner.Scanner;
            // the rescan follows a scan of the measurement (a one-view scan leaves a dummy object, whose files the view doesn't show)
            scanner.ScanObject = null;
            VirtualScanner.Enable();
            // the settings keys as the start leaves them (other tests load the settings file again)
            ActivityRegKey.InitClass(false, false);
            SO.ScannerInfo.DeviceInfo.CreateInstance(SystemSettings.Instance.CalibrationDirectory);
            var rescan = new PcmFile(2, 2) { Xyz = new float[] { 0, 0, 7, 1, 0, 7, 0, 1, 7, 1, 1, 7 } };
            rescan.Write(Path.Combine(VirtualScanner.BaseDirectory, "RESCAN.PCM"));
            string project = Path.Combine(Path.GetTempPath(), "rescan-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(project);
            var viewer = new Viewer3DControl();
            viewer.CreateControl();
            scanner.SetViewer3DControl(viewer);
            string file = null;
            int group = 0;
            viewer.rescanComplete += (rescanned, rescanGroup) => { file = rescanned; group = rescanGroup; };

            viewer.StartRescan(new ScanInfo(), Path.Combine(project, "Case_UpperJaw"), false, new[] { 0f }, null);
            // the window's thread goes on (the rescan shows its file in the view through it)
            for (int wait = 0; wait < 600 && (file == null || viewer.StatusInfo.GetPCMs().Count == 0); wait++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(100);
            }

            Assert.StartsWith(Path.Combine(project, "Case_UpperJaw_#R"), file);
            Assert.Equal(7, PcmFile.Read(file).Xyz[2]);
            Assert.True(group > 0);
            Assert.Equal(new List<string> { file }, viewer.StatusInfo.GetPCMs().ConvertAll(pcm => pcm.Path));
            Directory.Delete(project, true);
        }
    }
}
