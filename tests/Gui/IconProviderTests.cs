/*
 * Checks which tab icon IconProvider picks: by default the icon of the measurement type, and with
 * IgnoreCurrentScanTab set the icon of the scan target, whose file must exist. The test belongs to
 * ProgramSettingsCollection, so xUnit does not run it in parallel with the other tests of that
 * collection.
 */
using System.IO;
using ActivityControl.Actions;
using ActivityGUIElements;
using Tools;
using Xunit;
using MeasurementType = TorneLin.MeasurementDescription.MeasurementType;

namespace Activity.Tests.Gui
{
    [Collection(nameof(ProgramSettingsCollection))]
    public class IconProviderTests
    {
        [Fact]
        public void TabIconComesFromTheMeasurementUnlessTheScanTabIsIgnored()
        {
            string folder = Path.Combine(Path.GetTempPath(), "IconProviderTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The current DeviceInfo instance is replaced with one over a new, empty temporary
            // folder before any icon is requested.
            SO.ScannerInfo.DeviceInfo.CreateInstance(folder);
            var args = new ActionEventArgs { ScanTarget = Target.UpperJaw };

            // The target (upper jaw) and the measurement (lower jaw) differ, so the two results
            // show which input decided the icon: first the measurement, then the target once the
            // scan tab is ignored.
            var measurementIcon = IconProvider.GetTabIconForProjection(args, MeasurementType.LowerJaw).Value;
            args.IgnoreCurrentScanTab = true;
            var targetIcon = IconProvider.GetTabIconForProjection(args, MeasurementType.LowerJaw).Value;

            Assert.Equal((ResourceDirectories.ImageSourceDirectory.ActivityTaskPanel, "LowerJaw_64x64.png"), measurementIcon);
            Assert.Equal((ResourceDirectories.ImageSourceDirectory.FrameworkResource, "TabIcons/UpperJaw.png"), targetIcon);
            Assert.True(File.Exists(ResourceDirectories.GetPath(targetIcon).Path));
        }
    }
}
