using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ActivityKalibration;
using Xunit;

namespace Activity.Tests.Kalibration
{
    /// <summary>The service tool's forms on the scanner it connects to: the virtual one, with its fake motor card.</summary>
    public class KalibrationTests
    {
        private static readonly Lazy<ActivityControl.Scanner> s_scanner = new Lazy<ActivityControl.Scanner>(() =>
        {
            string xml = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "3D-Scanner", "VirtualScanner.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(xml));
            File.WriteAllText(xml, "<VirtualScanner><Enabled>true</Enabled><ScanBaseDirectory>" + Path.GetTempPath() + "</ScanBaseDirectory></VirtualScanner>");
            SO.ScannerInfo.DeviceInfo.CreateInstance(Tools.SystemSettings.Instance.CalibrationDirectory);
            var scanner = new ActivityControl.Scanner(true);
            Assert.Equal(ActivityControl.InitializationReport.InitializationState.AllInitializationsOkay, scanner.InitializeAll(new string[0]).State);
            return scanner;
        });

        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        [Fact]
        public void AxisToolMovesToTheTypedPositionWithoutError()
        {
            var axes = new AchsenTestToolForm(s_scanner.Value);
            Field<NumericUpDown>(axes, "nsCurrentPos").Value = 45;

            axes.GetType().GetMethod("btMovePos_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(axes, new object[] { axes, EventArgs.Empty });

            Assert.Equal("Move", Field<StatusBarPanel>(axes, "sbStatus").Text);
        }

        [Fact]
        public void LightTestEnablesTheBrightnessOfTheChosenLightOnly()
        {
            var light = new Lightshow(s_scanner.Value);

            Field<RadioButton>(light, "Light2D").Checked = true;

            Assert.True(Field<HScrollBar>(light, "scrollbar2DBrightness").Enabled);
            Assert.False(Field<HScrollBar>(light, "scrollbar3DBrightness").Enabled);
        }
    }
}
