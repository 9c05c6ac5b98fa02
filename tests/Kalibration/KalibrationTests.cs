/*
 * Drives the calibration service forms against the virtual scanner. Each test sets the forms'
 * private controls and calls their private click handlers through reflection, then reads the
 * outcome from other private controls or from the motor card's fields. The axis tests first reset
 * DeviceInfo to the program's calibration folder.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ActivityKalibration;
using Xunit;

namespace Activity.Tests.Kalibration
{
    /// <summary>The service tool's forms on the scanner it connects to: the virtual one, with its fake motor card.</summary>
    public class KalibrationTests
    {
        /// <summary>
        /// Reads a private instance field by name and casts it. For a name that does not exist,
        /// GetField returns null and the call throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        [Fact]
        public void AxisToolMovesToTheTypedPositionWithoutError()
        {
            var scanner = VirtualScanner.Scanner;
            // other tests read other calibration folders: the program's own is current, as at its start
            SO.ScannerInfo.DeviceInfo.CreateInstance(Tools.SystemSettings.Instance.CalibrationDirectory);
            var axes = new AchsenTestToolForm(scanner);
            // The position 45 is typed into the form's own control, which the move handler then
            // reads.
            Field<NumericUpDown>(axes, "nsCurrentPos").Value = 45;

            // The click handler is called directly with the form as its sender. Afterwards the
            // status panel must read "Move".
            axes.GetType().GetMethod("btMovePos_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(axes, new object[] { axes, EventArgs.Empty });

            Assert.Equal("Move", Field<StatusBarPanel>(axes, "sbStatus").Text);
        }

        [Fact]
        public void AxisToolListsTheCalibrationFolderSetAndSendsItToTheCard()
        {
            var scanner = VirtualScanner.Scanner;
            SO.ScannerInfo.DeviceInfo.CreateInstance(Tools.SystemSettings.Instance.CalibrationDirectory);
            // the firmware a VirtualScanner.xml names: its spin and wedge axes are motorized
            SO.ScannerInfo.DeviceInfo.Current.setScannerPropertiesAccordingToFirmware("7EC001", "");
            var card = Field<MotorControl.MotorControllerCard>(scanner, "m_motorControllerCard");
            // Axis 2's gear ratio and steps per revolution are zeroed first, so the values checked
            // after sending can only come from the sent parameter set.
            Field<double[]>(card, "myGearRatio")[2] = 0;
            Field<int[]>(card, "myStepsPerRev")[2] = 0;
            var axes = new AchsenTestToolForm(scanner);

            // Building the form must already select the parameter set that the calibration folder
            // lists.
            Assert.Equal("TMC5130", Field<ComboBox>(axes, "comboBoxMotorParameter").SelectedItem);
            axes.GetType().GetMethod("buttonSendMotorParameterSet_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(axes, new object[] { axes, EventArgs.Empty });

            // After sending, axis 2 must hold a gear ratio of 1.0 and 200 steps per revolution.
            Assert.Equal(1.0, Field<double[]>(card, "myGearRatio")[2]);
            Assert.Equal(200, Field<int[]>(card, "myStepsPerRev")[2]);
        }

        [Fact]
        public void LightTestEnablesTheBrightnessOfTheChosenLightOnly()
        {
            var light = new Lightshow(VirtualScanner.Scanner);

            // Checking the 2D light must enable only its own brightness bar, and the 3D bar must
            // stay disabled.
            Field<RadioButton>(light, "Light2D").Checked = true;

            Assert.True(Field<HScrollBar>(light, "scrollbar2DBrightness").Enabled);
            Assert.False(Field<HScrollBar>(light, "scrollbar3DBrightness").Enabled);
        }
    }
}
