using System.Reflection;
using System.Threading;
using Xunit;

namespace Activity.Tests.Main
{
    public class StartTests
    {
        /// <summary>
        /// The start lets only one copy run: while one holds the single-instance lock, a second
        /// start does not get it (and hands its command line over instead).
        /// </summary>
        [Fact]
        public void SecondStartDoesNotGetTheSingleInstanceLock()
        {
            Assert.True(SingleInstance.tryAcquire());
            try
            {
                bool secondStartAcquired = true;
                var secondStart = new Thread(() => secondStartAcquired = SingleInstance.tryAcquire());
                secondStart.Start();
                secondStart.Join();
                Assert.False(secondStartAcquired);
            }
            finally
            {
                SingleInstance.m_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The first copy (holding the single-instance lock) keeps a dental project on its command line for its
        /// own window to open, instead of handing it over.
        /// </summary>
        [Fact]
        public void FirstCopyKeepsTheDentalProjectOnItsCommandLine()
        {
            Assert.True(SingleInstance.tryAcquire());
            try
            {
                string project = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Case9.dentalproject");
                bool isToTerminate = false;
                MainWindow.InterpretCommandLineArguments(new[] { "Activity.exe", project }, ref isToTerminate);

                var kept = (BelvoVex.FilePath)typeof(MainWindow).GetField("myStartupDentalProjectFile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Equal(project, kept.Path);
            }
            finally
            {
                SingleInstance.m_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// At start the scanner's EEPROM sensor ID is checked against the calibration folder's name:
        /// the same ID matches, another one does not.
        /// </summary>
        [Fact]
        public void EepromSensorIdIsCheckedAgainstTheCalibrationFolder()
        {
            var check = typeof(MainWindow).GetMethod("EEPROMSensorIdMatchesCalibrationFolder", BindingFlags.NonPublic | BindingFlags.Static);
            var eepromId = new ActivityControl.EEPROMSensorID(new IxbeLix.SO_SensorID(2023302100451ul));
            object[] args = { eepromId, "/calibration/SO-2023302100451/", null };
            Assert.True((bool)check.Invoke(null, args));
            args = new object[] { eepromId, "/calibration/SO-2023302100452/", null };
            Assert.False((bool)check.Invoke(null, args));
        }
    }
}
